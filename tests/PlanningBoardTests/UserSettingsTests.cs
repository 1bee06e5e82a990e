/*
 * Checks the per-user view state of the board. Column widths, sorting and window state are written
 * to a user file in the given folder when the main form closes, and FormLoader reads them back on
 * the next open. The tests build the form either through BoardDriver.Open or step by step, calling
 * LoadUserConfiguration before LoadForm, then InitTimeScale and LoadMainForm. The last test
 * presses the load-defaults toolbar button through ToolBar's non-public OnButtonClick, answers the
 * confirmation through SortGroupTests.OnDialog, and expects the widths back at their layout
 * values.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelleNo;
using SourceGrid;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>View state saved on close and restored on open; load defaults.</summary>
    public class UserSettingsTests
    {
        [Fact]
        public void Close_WritesUserFile_AndNextOpenRestoresWidthsAndSorting()
        {
            string dir = BoardDriver.NewTempDir();
            string layout = BoardDriver.CopyLayout(dir);
            FormLoader first = BoardDriver.Open(layout, dir);
            // A descending sort on item 3 is set before the close so that the second open can
            // check it was saved.
            first.GridDescription.SortColumns = new[] { new SortGroupItem() { ItemID = "3", SortAsk = false } };

            // The callback runs while the form is shown; the widened column and the normal window
            // state are what the close has to persist.
            BoardDriver.ShowAndClose(first, 300, form =>
            {
                form.GetGridControl()[0, 2].Column.Width = 150;
                form.WindowState = FormWindowState.Normal;
            });

            // The user file lands under this fixed name in the folder that was passed to Open.
            string userFile = dir + "\\PLANNINGBOARD_board.xml";
            Assert.True(File.Exists(userFile));

            FormLoader second = BoardDriver.Open(layout, dir);
            Grid grid = second.GridHandler.MainForm.GetGridControl();
            // The reloaded user description carries version 1, the width of 150 set before the
            // close, and the fullscreen flag false that follows from the normal window state.
            Assert.Equal(1, second.GridUserDescription_.Version);
            Assert.Equal(150, second.GridUserDescription_.ColumnWidths[2]);
            // a layout width equal to the grid's default width is saved too
            Assert.Equal(50, second.GridUserDescription_.ColumnWidths[3]);
            Assert.Equal(150, grid[0, 2].Column.Width);
            Assert.Equal("3", second.GridDescription.SortColumns[0].ItemID);
            Assert.False(second.GridUserDescription_.IsMainFormFullscreen);
        }

        [Fact]
        public void MainForm_ClosedInNormalState_ReopensWithTheSameSize()
        {
            string dir = BoardDriver.NewTempDir();
            System.Drawing.Size[] sizes = new System.Drawing.Size[2];
            // Both rounds use the same folder, so the second LoadUserConfiguration reads what the
            // first form wrote when it closed.
            for (int i = 0; i < 2; i++)
            {
                FormLoader loader = new FormLoader();
                loader.LoadUserConfiguration(dir, BoardDriver.Layout);
                loader.LoadForm(BoardDriver.Layout);
                loader.InitTimeScale();
                MainForm form = loader.LoadMainForm();
                form.Show();
                // DoEvents lets the shown window process its pending messages before ClientSize is
                // read.
                Application.DoEvents();
                sizes[i] = form.ClientSize;
                form.Close();
            }

            // the second window opens with the size the first one stored on close
            Assert.Equal(sizes[0], sizes[1]);
        }

        [Fact]
        public void MainForm_FirstLoad_KeepsTheLayoutWidths_AlsoInAMonthScale()
        {
            // No LoadUserConfiguration call is made here, so only the layout's own widths apply,
            // as on a first load.
            FormLoader loader = new FormLoader();
            loader.LoadForm(BoardDriver.Layout);
            // The month scale and an extra text column with its own initial width are added before
            // InitTimeScale, so the time columns are built for months.
            loader.GridDescription.TimeScale.ScaleFormat = TimeScaleFormat.MONTH_YEAR;
            loader.GridDescription.DataColumnDescriptionList.Add(new ColumnDescription() { Ident = "N", DisplayName = "Notiz", PitAttributeType = PitAttributeType.TEXT, InitialColumnWidth = 120 });
            loader.InitTimeScale();
            Grid grid = loader.LoadMainForm().GetGrid();

            // every month column has the time scale's width, the text column its own
            int first = loader.GridDescription.ObjectColumnDescriptionList.Count;
            // The columns from the object column count up to the one before last are the month
            // columns, each expected at width 28; the appended text column is last, with its 120.
            Assert.All(Enumerable.Range(first, grid.ColumnsCount - first - 1), j => Assert.Equal(28, grid.Columns[j].Width));
            Assert.Equal(120, grid.Columns[grid.ColumnsCount - 1].Width);
        }

        [Fact]
        public void LoadDefaultsButton_ResetsWidthsToTheLayout()
        {
            string dir = BoardDriver.NewTempDir();
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, dir);
            // widened in the session, while the user widths still equal the layout's
            loader.GridHandler.MainForm.GetGridControl().Columns[2].Width = 150;
            // without sort and group buttons: 0-4 row commands, 5 separator, 6 Excel, 7 print, 8 separator, 9 load defaults
            ToolBar toolBar = loader.GridHandler.MainForm.Controls.OfType<ToolBar>().Single();
            // Ten buttons confirm that no sort or group buttons are present, and both the
            // load-defaults and the Excel buttons must be enabled.
            Assert.Equal(10, toolBar.Buttons.Count);
            Assert.True(toolBar.Buttons[9].Enabled);
            Assert.True(toolBar.Buttons[6].Enabled);

            // The button handler blocks while its confirmation box is shown, so the answer Yes is
            // set from the timer.
            SortGroupTests.OnDialog<Form>(box => box.DialogResult = DialogResult.Yes);
            // OnButtonClick is non-public, so reflection raises the toolbar's click event as a
            // press on button 9 would.
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(toolBar.Buttons[9]) });

            // Both the stored user width and the live column return to the layout's 90, although
            // column 2 had been widened only in the grid.
            Assert.Equal(90, loader.GridUserDescription_.ColumnWidths[2]);
            Assert.Equal(90, loader.GridHandler.MainForm.GetGridControl()[0, 2].Column.Width);
        }
    }
}
