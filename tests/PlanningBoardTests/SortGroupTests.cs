/*
 * Drives the board's sort and group features end to end. Each test opens a board through
 * BoardDriver, then either arms a callback that fills in the SortGroupDialog once the handler
 * shows it, or assigns sort columns on the grid description and reloads. NamesInOrder reads the
 * resulting row order: it keeps the grid rows whose column-0 cell is a SolroFen_Row and takes the
 * value in column 2 of each. OnDialog has to be armed before SortData or GroupData is called,
 * because those calls block while the modal dialog is open, and only the timer's ticks, pumped by
 * the dialog's own message loop, can act on it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SelleNo;
using SourceGrid;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>The sort and group dialogs reorder the board.</summary>
    public class SortGroupTests
    {
        /// <summary>
        /// Runs action on the first open dialog of type T once the handler has shown it modally.
        /// </summary>
        internal static void OnDialog<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, so its handler runs inside the modal
            // dialog's message loop while the opening call is still blocked; it polls every 200 ms
            // until the form appears.
            Timer timer = new Timer() { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Ticks that fire before the dialog is open find nothing and return, and the timer
                // keeps running for the next try.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null)
                    return;
                // Stopping before the action runs keeps a later tick from acting on the same
                // dialog a second time, for example while PerformClick is closing it.
                timer.Stop();
                action(dialog);
            };
            timer.Start();
        }

        private static string[] NamesInOrder(Grid grid)
        {
            // The type test on column 0 drops every row whose first cell is not a SolroFen_Row, so
            // the array holds only those rows, in display order.
            return Enumerable.Range(0, grid.RowsCount)
                .Where(i => grid[i, 0] is SolroFen_Row)
                .Select(i => (string)grid[i, 2].Value).ToArray();
        }

        [Fact]
        public void SortDialog_HoursDescending_ReordersRowsInsideGroups()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            Grid grid = loader.GridHandler.MainForm.GetGridControl();

            // Only the hours column stays checked, its second subitem is switched to the
            // descending text, and OK then confirms the dialog.
            OnDialog<SortGroupDialog>(dialog =>
            {
                foreach (ListViewItem item in dialog.listColumns.Items)
                    item.Checked = item.Text == "Stunden";
                ListViewItem hours = dialog.listColumns.Items.Cast<ListViewItem>().First(i => i.Text == "Stunden");
                hours.SubItems[1].Text = "absteigend";
                dialog.buttonOK.PerformClick();
            });
            loader.GridHandler.SortData();

            // The choice is stored as a single sort item with ID 3, and SortAsk false stands for
            // the descending direction picked in the dialog.
            Assert.Equal("3", loader.GridDescription.SortColumns.Single().ItemID);
            Assert.False(loader.GridDescription.SortColumns.Single().SortAsk);
            // Montage: 40, 38, "" ; Vertrieb: 30, 20
            Assert.Equal(new[] { "Meier", "Albers", "Zorn", "Berger", "Schulz" }, NamesInOrder(grid));
        }

        [Fact]
        public void GroupDialog_GroupsByStatus()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            Grid grid = loader.GridHandler.MainForm.GetGridControl();

            OnDialog<SortGroupDialog>(dialog =>
            {
                dialog.listColumns.Items.Cast<ListViewItem>().First(i => i.Text == "Status").Checked = true;
                dialog.buttonOK.PerformClick();
            });
            loader.GridHandler.GroupData();

            // Status is stored as the single group item with ID 6 and produces three row groups;
            // row 3 of column 6 holds the status value the test expects there.
            Assert.Equal("6", loader.GridDescription.GroupColumns.Single().ItemID);
            Assert.Equal(3, loader.GridHandler.RowGroups.Count);
            Assert.Equal("fertig", grid[3, 6].Value);
            Assert.Equal(new[] { "Schulz", "Berger", "Meier", "Albers", "Zorn" }, NamesInOrder(grid));
        }

        [Fact]
        public void Sort_FirstSortColumnOutsideObjectColumns_IsSkipped()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            // The first item's ID 9 lies outside the object columns. The expected order is
            // therefore the one that item 2 descending gives on its own.
            loader.GridDescription.SortColumns = new[]
            {
                new SortGroupItem() { ItemID = "9", SortAsk = true },
                new SortGroupItem() { ItemID = "2", SortAsk = false }
            };

            // ReloadGrid rebuilds the grid so that the assigned sort columns take effect before
            // the order is read back.
            loader.GridHandler.ReloadGrid();

            Assert.Equal(new[] { "Zorn", "Meier", "Albers", "Schulz", "Berger" }, NamesInOrder(loader.GridHandler.MainForm.GetGridControl()));
        }
    }
}
