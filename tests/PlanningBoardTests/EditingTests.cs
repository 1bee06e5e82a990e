/*
 * Edits the board the way a user would and checks what the grid handler reports: cell edits, edits
 * of several rows or a whole group, checkbox toggles, folding groups, the reference picker, and
 * booking and moving appointments. Mouse input is simulated by calling the grid's protected
 * Control handlers through reflection, at points worked out from column widths and row heights.
 * Each test subscribes to a GridHandler event that stores the reported cell or values for the
 * asserts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelleNo;
using SourceGrid;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>Cell edits, folding, reference picker, appointments, as the grid reports them.</summary>
    public class EditingTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets a fresh
        /// board in its own temporary folder.
        /// </summary>
        private readonly FormLoader _loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
        private Grid Grid { get { return _loader.GridHandler.MainForm.GetGridControl(); } }

        /// <summary>Centre of a cell in grid-client coordinates (board not scrolled).</summary>
        private Point Centre(int row, int col, int dx = 0)
        {
            // Widths are read through header row 2 and heights through column 1, which are present
            // in every row and column. Centre(4, 6) is the summed widths of columns 0 to 5 plus
            // half of column 6, and likewise for the rows. dx shifts the point sideways inside the
            // cell.
            int x = Enumerable.Range(0, col).Sum(c => Grid[2, c].Column.Width);
            int y = Enumerable.Range(0, row).Sum(r => Grid[r, 1].Row.Height);
            return new Point(x + Grid[2, col].Column.Width / 2 + dx, y + Grid[row, 1].Row.Height / 2);
        }

        private void Mouse(string method, Point p, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            // OnClick and OnDoubleClick take plain EventArgs. The other handlers get
            // MouseEventArgs with the button, click count and position, and a wheel delta of 0.
            object args = method == "OnClick" || method == "OnDoubleClick"
                ? (object)EventArgs.Empty
                : new MouseEventArgs(button, clicks, p.X, p.Y, 0);
            // The protected method is looked up on Control, but the call dispatches virtually, so
            // the grid's own overrides handle the input.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new[] { args });
        }

        private void Click(Point p)
        {
            // Down, up, then click, in the order Windows delivers a real click.
            Mouse("OnMouseDown", p);
            Mouse("OnMouseUp", p);
            Mouse("OnClick", p);
        }

        [Fact]
        public void TextEdit_OneRow_RaisesUpdateAttributeWithTheValue()
        {
            SolroFen_GridCell updated = null;
            _loader.GridHandler.EvtUpdateSolroFenAttribute += cell => updated = cell;

            // Setting Value through the grid's indexer goes through the same edit path as typing,
            // and the event is raised before the setter returns.
            Grid[5, 2].Value = "Maier";

            Assert.Equal("Maier", updated.Value.DisplayName);
            // The reported cell belongs to the very row object held by column 0 of that grid row.
            Assert.Same(((SolroFen_Row)Grid[5, 0]).GridRow, updated.PidGridRow);
        }

        [Fact]
        public void IntEdit_DropsEverythingButDigits()
        {
            SolroFen_GridCell updated = null;
            _loader.GridHandler.EvtUpdateSolroFenAttribute += cell => updated = cell;

            // Letters are removed both from what the cell shows and from the value that is
            // reported.
            Grid[5, 3].Value = "4a2";

            Assert.Equal("42", Grid[5, 3].Value);
            Assert.Equal("42", updated.Value.Value);
        }

        [Fact]
        public void Edit_WithTwoRowsSelected_RaisesMultiRowEdit()
        {
            List<SolroFen_GridRow> rows = null;
            PitAttributeValueHolder got = new PitAttributeValueHolder();
            bool single = false;
            _loader.GridHandler.EvtUpdateSolroFenAttribute += cell => single = true;
            _loader.GridHandler.EvtMultiRowEditSolroFen += (value, list, col) => { got.Text = value.DisplayName; got.Col = col; rows = list; };

            // dragging from Albers to Meier selects both rows
            Mouse("OnMouseDown", Centre(4, 6));
            Mouse("OnMouseMove", Centre(5, 6));
            Mouse("OnMouseUp", Centre(5, 6));
            Grid[4, 6].Value = "fertig";

            Assert.False(single);
            Assert.Equal("fertig", got.Text);
            Assert.Equal(6, got.Col);
            // The rows are reported in grid order. CellList[2] is the name column.
            Assert.Equal(new[] { "Albers", "Meier" }, rows.Select(r => r.CellList[2].Value.DisplayName).ToArray());
        }

        /// <summary>
        /// A mutable box that the event lambdas fill in. Only the field names match the test's
        /// needs.
        /// </summary>
        private class PitAttributeValueHolder
        {
            public string Text;
            public int Col;
        }

        [Fact]
        public void CheckboxDoubleClick_TogglesAndReportsTheBool()
        {
            SolroFen_GridCell updated = null;
            _loader.GridHandler.EvtUpdateSolroFenAttribute += cell => updated = cell;
            Point p = Centre(5, 5);

            // The checkbox starts as true, as BoardTests shows. Down, up and a double-click toggle
            // it once, to false.
            Mouse("OnMouseDown", p);
            Mouse("OnMouseUp", p);
            Mouse("OnDoubleClick", p);

            Assert.Equal(false, Grid[5, 5].Value);
            Assert.Equal(false, updated.Value.Value);
        }

        [Fact]
        public void GroupCheckboxEdit_AnsweredYes_EditsTheWholeGroup()
        {
            PitAttributeValueHolder got = new PitAttributeValueHolder();
            SolroFen_GridRowGroup group = null;
            _loader.GridHandler.EvtMultiEditSolroFen += (value, rowGroup, col) => { got.Text = value.Value.ToString(); got.Col = col; group = rowGroup; };
            Point p = Centre(3, 5);

            // The confirmation dialog is answered Yes before the gesture that opens it, because
            // the dialog would block the call that shows it.
            SortGroupTests.OnDialog<Form>(box => box.DialogResult = DialogResult.Yes);
            Mouse("OnMouseDown", p);
            Mouse("OnMouseUp", p);
            Mouse("OnDoubleClick", p);

            // The group checkbox sets every row of the group to true. The group is reported
            // together with its column.
            Assert.Equal("True", got.Text);
            Assert.Equal(5, got.Col);
            Assert.Equal("Montage", group.GroupName);
        }

        [Fact]
        public void GroupComboboxCleared_AnsweredYes_EditsTheWholeGroupWithAnEmptyValue()
        {
            string got = null;
            _loader.GridHandler.EvtMultiEditSolroFen += (value, rowGroup, col) => got = value.DisplayName;
            SortGroupTests.OnDialog<Form>(box => box.DialogResult = DialogResult.Yes);

            // Clearing a group combobox is reported as an empty display name, not as null.
            Grid[3, 6].Value = null;

            Assert.Equal("", got);
        }

        [Fact]
        public void ClickOnGroupCell_FoldsAndUnfoldsTheGroup_KeepingColumnWidths()
        {
            // Column 2 is widened first, so the test can see that rebuilding the rows on fold
            // keeps a width the user set.
            Grid.Columns[2].Width = 150;
            Click(Centre(3, 0));
            // Folding "Montage" hides its three rows: 10 rows become 7, and the next group moves
            // up to row 4.
            Assert.Equal(7, Grid.RowsCount);
            Assert.Equal("Vertrieb", Grid[4, 1].Value);
            Assert.Equal(150, Grid.Columns[2].Width);

            Click(Centre(3, 0));
            Assert.Equal(10, Grid.RowsCount);
        }

        [Fact]
        public void ClickOnReferenceIcon_AsksTheHostToSelectAnEntity()
        {
            SolroFen_GridCell asked = null;
            _loader.GridHandler.EvtSelectEntityDialogSolroFen += cell => asked = cell;
            // paint once: the view keeps the icon rectangle of the last paint
            using (Bitmap bmp = new Bitmap(2000, 400))
            using (Graphics g = Graphics.FromImage(bmp))
                Grid.PaintRange(g, new SourceGrid.Range(0, 0, Grid.RowsCount - 1, Grid.ColumnsCount - 1), Point.Empty);

            // Moves right by half the column width minus 8, so the point lies 8 pixels inside the
            // right edge of the reference cell, where the icon is drawn.
            Point icon = Centre(5, 7, Grid[5, 7].Column.Width / 2 - 8);
            Mouse("OnMouseDown", icon);
            Mouse("OnMouseUp", icon);

            Assert.Equal("Halle 7", asked.Value.DisplayName);
        }

        [Fact]
        public void LeftClickOnEmptySlot_BooksTheDefaultAppointmentType()
        {
            SolroFen_GridCell updated = null;
            _loader.GridHandler.EvtUpdateSolroFenAttribute += cell => updated = cell;

            // Slot 0 of the first "Montage" row is empty, so a plain left click books the type
            // marked IsDefault.
            Click(Centre(4, 9));

            Assert.Equal("U", Grid[4, 9].Value);
            Assert.Equal("U", updated.Value.DisplayName);
            // The reported value is the slot's date as text, the same form MakeRow uses for
            // time-scale cells.
            Assert.Equal(_loader.GridDescription.TimeScale._DateTimeList[0].ToString(), updated.Value.Value);
        }

        [Fact]
        public void DragAppointment_RaisesMoveWithTheNewSlotDate()
        {
            SolroFen_GridCell from = null, to = null;
            _loader.GridHandler.EvtMoveAppointment += (o, n) => { from = o; to = n; };

            // Dragging from column 9 to column 11 moves the appointment from slot 0 to slot 2. The
            // drop cell then carries slot 2's date.
            Mouse("OnMouseDown", Centre(5, 9));
            Mouse("OnMouseMove", Centre(5, 11));
            Mouse("OnMouseUp", Centre(5, 11));

            Assert.Equal("U", from.Value.DisplayName);
            Assert.Equal(_loader.GridDescription.TimeScale._DateTimeList[2], to.Value.Value);
            Assert.Same(from.PidGridRow, to.PidGridRow);
        }
    }
}
