/*
 * Test helpers that stand in for the host application of the planning board. Open reads the user
 * settings, then the layout, and sets up the time scale. It then registers the two appointment
 * types, turns each text row into a grid row with MakeRow, builds the cells and sets up the
 * toolbar. ShowAndClose shows the finished board and runs a callback once while it is on screen.
 * The layout comes from the Data folder next to the test assembly, and CopyLayout and NewTempDir
 * give each test its own files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SelleNo;
using SolroFen_Framework.Basic;

namespace PlanningBoardTests
{
    /// <summary>
    /// Plays the host of the planning board: layout, user settings, appointment types, rows from
    /// Data/rows.txt, cells, toolbar.
    /// </summary>
    public static class BoardDriver
    {
        /// <summary>
        /// Folder named "Data" beside the compiled test assembly, so it moves with the build output
        /// and not with the working directory.
        /// </summary>
        public static string DataDir
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(BoardDriver).Assembly.Location), "Data"); }
        }

        public static string Layout { get { return Path.Combine(DataDir, "board.xml"); } }

        /// <summary>
        /// Copies the layout into dir, so a test may change or save it.
        /// </summary>
        public static string CopyLayout(string dir)
        {
            // The copy keeps the name board.xml. Overwrite is on, so copying twice into the same
            // folder replaces the earlier copy.
            string path = Path.Combine(dir, "board.xml");
            File.Copy(Layout, path, true);
            return path;
        }

        public static string NewTempDir()
        {
            // The Guid in "N" format is 32 hex digits with no hyphens, so each call gets a fresh
            // folder and tests don't share user settings or output files.
            string dir = Path.Combine(Path.GetTempPath(), "pbtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// When rows is null, the rows from Data/rows.txt are used. If the layout can't be read, an
        /// InvalidOperationException is thrown instead of a half-built loader being returned.
        /// </summary>
        public static FormLoader Open(string layoutPath, string userDir, IEnumerable<string[]> rows = null)
        {
            FormLoader loader = new FormLoader();
            loader.LoadUserConfiguration(userDir, layoutPath);
            if (!loader.LoadForm(layoutPath))
                throw new InvalidOperationException("layout not read: " + layoutPath);
            // MakeRow reads the date list of the time scale for every time-scale column, so the
            // time scale is set up here, before any rows are added.
            loader.InitTimeScale();
            // The appointment types are registered before the cells are built. "U" is the default
            // type, and a plain left click on an empty slot books it. Gold is its cell colour on
            // the board.
            loader.GridDescription.AddContextMenuItem(new AppointmentContextMenuItem() { ID = 1, Item = "U", DisplayName = "Urlaub", BackColor = Color.Gold, IsDefault = true });
            loader.GridDescription.AddContextMenuItem(new AppointmentContextMenuItem() { ID = 2, Item = "S", DisplayName = "Schulung", BackColor = Color.LightGreen });
            foreach (string[] fields in rows ?? ReadRows(Path.Combine(DataDir, "rows.txt")))
            {
                loader.AddDataRowNewVersion(MakeRow(loader.GridDescription, fields));
            }
            // Cells are built only after all rows have been added. Grouping and sorting are then
            // done over the full set.
            loader.LoadCells();
            loader.GridHandler.SetupToolMenu();
            return loader;
        }

        /// <summary>
        /// Fields are split on ';' and not trimmed. A line counts as a comment only when '#' is its
        /// very first character; an indented '#' line is read as data.
        /// </summary>
        public static List<string[]> ReadRows(string path)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim() == "" || line.StartsWith("#"))
                    continue;
                rows.Add(line.Split(';'));
            }
            return rows;
        }

        /// <summary>
        /// One cell per layout column, as the host builds it: bool for checkboxes, "name|sort" for
        /// references, "slot:item,..." for the time-scale columns.
        /// </summary>
        public static SolroFen_GridRow MakeRow(GridDescription gd, string[] fields)
        {
            // Field i fills object column i. The field right after the object columns lists
            // appointments as "slot:item" pairs joined by commas. For example, with 9 object
            // columns, field 9 = "0:U" puts "U" into the first week column.
            SolroFen_GridRow row = new SolroFen_GridRow();
            int objectColumns = gd.ObjectColumnDescriptionList.Count;
            Dictionary<int, string> appointments = new Dictionary<int, string>();
            if (fields.Length > objectColumns && fields[objectColumns].Trim() != "")
            {
                foreach (string part in fields[objectColumns].Split(','))
                {
                    string[] p = part.Split(':');
                    // A slot that appears twice keeps its last item. A part without ':' or with a
                    // slot that isn't a number throws.
                    appointments[int.Parse(p[0])] = p[1];
                }
            }
            for (int j = 0; j < objectColumns + gd.DataColumnDescriptionList.Count; j++)
            {
                ColumnDescription cd = gd.GetColumnDescription(j);
                // Data columns never take text from the fields. Missing object fields become "".
                string text = j < objectColumns && j < fields.Length ? fields[j] : "";
                PitAttributeValue value;
                switch (cd.PitAttributeType)
                {
                    case PitAttributeType.BOOL:
                        // The value is true only for the exact text "True". The raw text stays as
                        // the display name.
                        value = new PitAttributeValue(text == "True", text);
                        break;
                    case PitAttributeType.REFERENCE:
                        // "Halle 7|3" shows "Halle 7" and uses "3" as the sort value. Without '|',
                        // the sort value is "".
                        string[] r = text.Split('|');
                        value = new PitAttributeValue(r[0], r[0]);
                        value.ReferenceSortAttributeValue = r.Length > 1 ? r[1] : "";
                        break;
                    case PitAttributeType.TIMESCALE:
                        // Time-scale columns follow the object columns, so data column j -
                        // objectColumns is the slot index. With 9 object columns, j = 10 is slot
                        // 1.
                        int slot = j - objectColumns;
                        string item;
                        appointments.TryGetValue(slot, out item);
                        value = new PitAttributeValue(gd.TimeScale._DateTimeList[slot].ToString(), item ?? "");
                        // Only slots listed in the appointment field are marked as stored. The
                        // others carry the slot date with an empty display name.
                        value.IsInDB = item != null;
                        break;
                    default:
                        value = new PitAttributeValue(text, text);
                        break;
                }
                // Each cell points back to its row. The tests later compare this reference with
                // the row held by column 0 of the grid.
                row.CellList.Add(new SolroFen_GridCell() { PidGridRow = row, Value = value });
            }
            return row;
        }

        /// <summary>
        /// Opens the board modally, as the host does, runs whileShown after the given delay and
        /// closes it.
        /// </summary>
        public static void ShowAndClose(FormLoader loader, int delayMs, Action<TestFormGrid> whileShown)
        {
            TestFormGrid form = loader.GridHandler.MainForm;
            // A Windows Forms timer ticks on the UI thread, so the callback can touch the form
            // while the modal loop runs. Because the timer starts on Shown, the delay counts from
            // the moment the form is visible.
            Timer timer = new Timer() { Interval = delayMs };
            timer.Tick += (s, e) =>
            {
                // The timer is stopped first, so the callback and Close run just once even if
                // another tick is queued.
                timer.Stop();
                if (whileShown != null)
                    whileShown(form);
                form.Close();
            };
            form.Shown += (s, e) => timer.Start();
            // Returns only after the timer's handler has closed the form.
            loader.ShowForm();
        }
    }
}
