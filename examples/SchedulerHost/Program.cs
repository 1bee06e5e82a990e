/*
 * Hosts SchedulerControl in a WinForms window. The constructor docks the control and builds the
 * menu. OnLoad registers the form's handle with the control and fills it with halls, machines,
 * bars, links and colour bands, and OnShown replays the command-line commands. Menu entries and
 * commands share Run, which derives each new view from the currently visible range. The control
 * talks back through custom window messages that WndProc answers, handing out keys from
 * m_nNextBarKey for bars the control creates.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ScheduleActiveXCtrl;

namespace SchedulerHost
{
    /// <summary>
    /// Plays the ActiveX container of SchedulerControl: hosts it, hands it the form's window,
    /// fills it through its public methods and answers its window messages in WndProc.
    /// Arguments name menu commands run after the form is shown: zoomin, zoomout, left, right,
    /// all, write=FILE.
    /// </summary>
    public class HostForm : Form
    {
        private readonly SchedulerControl m_Scheduler = new SchedulerControl();
        private readonly string[] m_Commands;
        /// <summary>
        /// Starts at 1000, above the bar keys 101 to 105 set in OnLoad; WndProc post-increments it,
        /// so new bars get 1000, 1001 and so on.
        /// </summary>
        private int m_nNextBarKey = 1000;

        public HostForm(string[] commands)
        {
            m_Commands = commands;
            Text = "SchedulerHost";
            Width = 1000;
            Height = 520;
            m_Scheduler.Dock = DockStyle.Fill;
            Controls.Add(m_Scheduler);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("Datei");
            file.DropDownItems.Add("Speichern als XML...", null, delegate { SaveXml(); });
            file.DropDownItems.Add("Drucken...", null, delegate { m_Scheduler.PrintSchedule(); });
            file.DropDownItems.Add("Druckvorschau...", null, delegate { m_Scheduler.PrintPreview(); });
            file.DropDownItems.Add("Leeren", null, delegate { m_Scheduler.ClearSchedule(); });
            ToolStripMenuItem view = new ToolStripMenuItem("Ansicht");
            // View entries go through Run, the same path the command-line arguments take.
            view.DropDownItems.Add("Vergrößern", null, delegate { Run("zoomin"); });
            view.DropDownItems.Add("Verkleinern", null, delegate { Run("zoomout"); });
            view.DropDownItems.Add("Nach links", null, delegate { Run("left"); });
            view.DropDownItems.Add("Nach rechts", null, delegate { Run("right"); });
            view.DropDownItems.Add("Alles", null, delegate { Run("all"); });
            menu.Items.Add(file);
            menu.Items.Add(view);
            // Added after the scheduler, the menu is docked first, so the Fill-docked scheduler
            // takes the space below it instead of lying underneath it.
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The form's handle exists by the time OnLoad runs; it is registered before
            // InitControl and before any data is added.
            m_Scheduler.SetSubclassHwnd(Handle);
            m_Scheduler.InitControl();
            DateTime monday = new DateTime(2026, 12, 14);
            m_Scheduler.SetDateStart(monday);
            m_Scheduler.SetDateEnd(monday.AddDays(14));
            m_Scheduler.SetTimeType(0);
            m_Scheduler.SetSchedulerSize(ScheduleActiveXCtrl.SizeType.e_100Prc);
            // Colour values above int.MaxValue need unchecked to fit the int parameters.
            m_Scheduler.SetWeekendColor(unchecked((int)0xFFEEEEEE));
            m_Scheduler.SetSetupTimeColor(unchecked((int)0xFFFFD700));
            m_Scheduler.SetFollowUptimeColor(unchecked((int)0xFF90EE90));
            m_Scheduler.AddColumn("Maschine", 160);
            m_Scheduler.SetListWidth(160);
            // Items are keyed by IntPtr; a zero parent makes a top-level row, machines 11 to 13
            // and 21 to 22 hang under halls 1 and 2, and the halls are marked as headers.
            m_Scheduler.AddItem("Halle 1", (IntPtr)1, IntPtr.Zero);
            m_Scheduler.SetItemHeader((IntPtr)1, true);
            m_Scheduler.AddItem("Presse 1", (IntPtr)11, (IntPtr)1);
            m_Scheduler.AddItem("Presse 2", (IntPtr)12, (IntPtr)1);
            m_Scheduler.AddItem("Fräse", (IntPtr)13, (IntPtr)1);
            m_Scheduler.AddItem("Halle 2", (IntPtr)2, IntPtr.Zero);
            m_Scheduler.SetItemHeader((IntPtr)2, true);
            m_Scheduler.AddItem("Drehbank", (IntPtr)21, (IntPtr)2);
            m_Scheduler.AddItem("Lackierung", (IntPtr)22, (IntPtr)2);
            // Bar times are hour offsets from the start date; 30 to 40 hours falls on the second
            // day, 06:00 to 16:00.
            AddBar((IntPtr)11, (IntPtr)101, monday.AddHours(7), monday.AddHours(11), "Auftrag 4711", unchecked((int)0xFF4682B4));
            AddBar((IntPtr)12, (IntPtr)102, monday.AddHours(12), monday.AddHours(16), "Auftrag 4712", unchecked((int)0xFFCD5C5C));
            AddBar((IntPtr)13, (IntPtr)103, monday.AddHours(9), monday.AddHours(14), "Auftrag 4713", unchecked((int)0xFF6B8E23));
            AddBar((IntPtr)21, (IntPtr)104, monday.AddHours(30), monday.AddHours(40), "Auftrag 4714", unchecked((int)0xFF9370DB));
            AddBar((IntPtr)22, (IntPtr)105, monday.AddHours(15), monday.AddHours(17), "Auftrag 4715", unchecked((int)0xFFDAA520));
            m_Scheduler.SetBarSetupTimes((IntPtr)101, 30, 60);
            m_Scheduler.AddLink((IntPtr)101, (IntPtr)102);
            m_Scheduler.AddColorBar(monday.AddHours(12), monday.AddHours(13), unchecked((int)0xFFFFE4E1), unchecked((int)0xFFFFB6C1), IntPtr.Zero);
            m_Scheduler.AddColorBar(monday.AddHours(6), monday.AddHours(8), unchecked((int)0xFFE0FFFF), unchecked((int)0xFF87CEEB), (IntPtr)22);
            // Opens on 06:00 to 18:00 of the first day, the 12-hour span that Run's zoom and
            // scroll start from.
            m_Scheduler.SetView(monday.AddHours(6), monday.AddHours(18), false);
            m_Scheduler.EnsureVisible((IntPtr)11, true);
        }

        private void AddBar(IntPtr itemKey, IntPtr barKey, DateTime start, DateTime end, string text, int backColor)
        {
            // The bar is created under its key first, then given its text and colours by that key.
            m_Scheduler.AddTimeBar(itemKey, start, end, barKey);
            m_Scheduler.SetBarProperties(barKey, start, end, text, 1, 0, unchecked((int)0xFF000000), backColor, unchecked((int)0xFFFFFFFF));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // OnShown comes after OnLoad, so the commands act on the filled schedule; an unknown
            // command is ignored by Run.
            foreach (string command in m_Commands)
            {
                Run(command);
            }
        }

        /// <summary>
        /// Zoom halves or doubles the visible span around its middle; scrolling moves it by half.
        /// </summary>
        private void Run(string command)
        {
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            m_Scheduler.GetVisibleRange(ref start, ref end);
            TimeSpan span = end - start;
            // With 06:00 to 18:00 visible, span is 12 hours and middle 12:00: zoomin shows 09:00
            // to 15:00, zoomout 00:00 to 24:00, left scrolls to 00:00 and right to 12:00.
            DateTime middle = start + new TimeSpan(span.Ticks / 2);
            switch (command)
            {
                case "zoomin":
                    m_Scheduler.SetView(middle - new TimeSpan(span.Ticks / 4), middle + new TimeSpan(span.Ticks / 4), false);
                    break;
                case "zoomout":
                    m_Scheduler.SetView(start - new TimeSpan(span.Ticks / 2), end + new TimeSpan(span.Ticks / 2), false);
                    break;
                case "left":
                    m_Scheduler.TimeScroll(start - new TimeSpan(span.Ticks / 2), 0);
                    break;
                case "right":
                    m_Scheduler.TimeScroll(middle, 0);
                    break;
                case "all":
                    m_Scheduler.SetView(m_Scheduler.GetDateStart(), m_Scheduler.GetDateEnd(), false);
                    break;
                default:
                    if (command.StartsWith("write="))
                    {
                        // Substring(6) drops the "write=" prefix, leaving the file name.
                        m_Scheduler.WriteFile(command.Substring(6));
                    }
                    break;
            }
        }

        private void SaveXml()
        {
            // The dialog is disposed when the block ends; a cancelled dialog writes nothing.
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML|*.xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_Scheduler.WriteFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The control's notifications (1025 to 1093). Every Before* and drag question is
        /// allowed, a bar made by the user gets the next key, and translation keys lose their
        /// «…» prefix.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Messages outside the control's range go to the base form; those inside are answered
            // here and never reach it, and unlisted ones get 0 from the default case.
            if (m.Msg < 1025 || m.Msg > 1093)
            {
                base.WndProc(ref m);
                return;
            }
            switch (m.Msg)
            {
                case 1026:
                    // WParam points at a BarInfo; a zero key gets the next free key as the result,
                    // any other key gets 0.
                    BarInfo inserted = Marshal.PtrToStructure<BarInfo>(m.WParam);
                    m.Result = (inserted.iBarKey == IntPtr.Zero) ? (IntPtr)m_nNextBarKey++ : IntPtr.Zero;
                    break;
                case 1032:
                    BarInfo dropped = Marshal.PtrToStructure<BarInfo>(m.WParam);
                    // The new key is written back into the caller's structure in place without
                    // freeing its old contents, and 1 is returned.
                    dropped.iBarKey = (IntPtr)m_nNextBarKey++;
                    Marshal.StructureToPtr(dropped, m.WParam, false);
                    m.Result = (IntPtr)1;
                    break;
                case 1042:
                    // lParam is 1 for a selected bar; then 0 allows deselecting it.
                    m.Result = (m.LParam == IntPtr.Zero) ? (IntPtr)1 : IntPtr.Zero;
                    break;
                case 1033:
                case 1040:
                case 1041:
                case 1043:
                case 1058:
                case 1077:
                case 1078:
                case 1091:
                case 1093:
                    m.Result = (IntPtr)1;
                    break;
                case 1072:
                case 1073:
                    // Both answer with the Copy drag effect as its int value.
                    m.Result = (IntPtr)(int)DragDropEffects.Copy;
                    break;
                case 1088:
                    // WParam is a UTF-16 buffer and LParam its size in characters. With
                    // «k»Speichern and a size of 5, the text after » is cut to 4 characters plus a
                    // terminator, writing Spei. Text without » leaves the buffer as it is.
                    string text = Marshal.PtrToStringUni(m.WParam);
                    int nKeyEnd = text.IndexOf('»');
                    if (nKeyEnd >= 0)
                    {
                        text = text.Substring(nKeyEnd + 1);
                        int nMax = Math.Min(text.Length, (int)m.LParam - 1);
                        char[] chars = (text.Substring(0, nMax) + "\0").ToCharArray();
                        Marshal.Copy(chars, 0, m.WParam, chars.Length);
                    }
                    break;
                default:
                    m.Result = IntPtr.Zero;
                    break;
            }
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Visual styles are enabled before the form is created; the arguments become its
            // command list.
            Application.EnableVisualStyles();
            Application.Run(new HostForm(args));
        }
    }
}
