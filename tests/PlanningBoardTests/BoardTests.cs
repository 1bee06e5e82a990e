/*
 * Checks the board as a grid: header rows and week columns, groups with their sorted rows, the
 * cell class used for each column type, and colours and widths taken from the layout. Other tests
 * cover loading without user settings, a missing layout, an unreadable user-settings file, and
 * CanSave turning false when a field is empty. Each board gets its own temporary folder, so no
 * settings carry over from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelleNo;
using SourceGrid;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>The board built from a layout and rows, and the error paths of loading.</summary>
    public class BoardTests
    {
        [Fact]
        public void Board_FromLayoutAndRows_ShowsHeadersGroupsAndEveryCellType()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            Grid grid = loader.GridHandler.MainForm.GetGridControl();
            GridDescription gd = loader.GridDescription;
            // Each entry of the third header line is one week column, so the grid width depends on
            // how many weeks the time scale covers.
            int weeks = gd.TimeScale._lineC.Count;

            // 3 header rows (week format), 2 groups, 5 rows; 9 object columns + one per week
            Assert.Equal(9 + weeks, grid.ColumnsCount);
            // 3 header rows, then one row per group and one per data row: 3 + 2 + 5 = 10.
            Assert.Equal(3 + 2 + 5, grid.RowsCount);
            Assert.Equal("Stunden", grid[0, 3].Value);
            // The first and third header lines of the time scale show up as grid header rows 0 and
            // 2 over the first week column (column 9).
            Assert.Equal(gd.TimeScale._lineA[0].Value, grid[0, 9].Value);
            Assert.Equal(gd.TimeScale._lineC[0].Value, grid[2, 9].Value);

            // group "Montage" first, its rows sorted by name; then "Vertrieb"
            Assert.IsType<SolroFen_GridDisplayGroupCellCollapsed>(grid[3, 0]);
            Assert.Equal("Montage", grid[3, 1].Value);
            Assert.Equal(new[] { "Albers", "Meier", "Zorn" }, new[] { grid[4, 2].Value, grid[5, 2].Value, grid[6, 2].Value });
            Assert.Equal("Vertrieb", grid[7, 1].Value);
            Assert.Equal(new[] { "Berger", "Schulz" }, new[] { grid[8, 2].Value, grid[9, 2].Value });

            // row "Meier": every cell type
            Assert.IsType<SolroFen_Row>(grid[5, 0]);
            Assert.IsType<SolroFen_GridDisplayTextCell>(grid[5, 2]);
            Assert.Equal("40", grid[5, 3].Value);
            Assert.Equal(true, grid[5, 5].Value);
            Assert.IsType<SolroFen_GridDisplayCheckboxCell>(grid[5, 5]);
            Assert.IsType<SolroFen_GridDisplayComboboxCell>(grid[5, 6]);
            Assert.IsType<SolroFen_GridDisplayReferenceCell>(grid[5, 7]);
            Assert.Equal("Halle 7", grid[5, 7].Value);
            Assert.IsType<SolroFen_GridDisplayTextCell>(grid[5, 8]);
            Assert.IsType<SolroFen_GridDisplayCalandarItemCell>(grid[5, 9]);
            // "U" comes from the appointment field in rows.txt for slot 0. Gold is the colour of
            // the "U" type that BoardDriver.Open registers.
            Assert.Equal("U", grid[5, 9].Value);
            Assert.Equal(System.Drawing.Color.Gold.ToArgb(), grid[5, 9].View.BackColor.ToArgb());
            // The group row uses a group variant of each cell class. These are the cells that edit
            // the whole group at once.
            Assert.IsType<SolroFen_GridDisplayGroupCheckboxCell>(grid[3, 5]);
            Assert.IsType<SolroFen_GridDisplayGroupComboboxCell>(grid[3, 6]);
            Assert.IsType<SolroFen_GridDisplayGroupReferenceCell>(grid[3, 7]);
            Assert.IsType<SolroFen_GridDisplayGroupCalandarItemCell>(grid[3, 9]);

            // the expanded week columns keep the header and cell views and the width of the layout
            ColumnDescription week = gd.GetColumnDescription(10);
            Assert.Equal(System.Drawing.Color.LightGray.ToArgb(), week.ColumnDescriptionView.BackColor.ToArgb());
            Assert.Equal(System.Drawing.Color.White.ToArgb(), week.DefaultDataItemView.BackColor.ToArgb());
            Assert.Equal(28, grid[2, 10].Column.Width);
        }

        [Fact]
        public void LoadForm_MissingLayout_ReadsNothingAndBuildsNoBoard()
        {
            FormLoader loader = new FormLoader();
            string missing = Path.Combine(BoardDriver.NewTempDir(), "missing.xml");

            // the window needs a layout: without one nothing is built
            Assert.False(loader.LoadForm(missing));
            Assert.Null(loader.GridDescription);
            Assert.False(loader.LoadConfigurationForm(missing));
        }

        [Fact]
        public void LoadFormXmlText_WithoutUserSettings_ShowsTheBoard()
        {
            FormLoader loader = new FormLoader();
            // Loads the layout from XML text and never calls LoadUserConfiguration. No rows are
            // added, so the board has only header cells.
            Assert.True(loader.LoadFormXmlText(File.ReadAllText(BoardDriver.Layout)));
            loader.InitTimeScale();
            loader.LoadCells();
            bool shown = false;
            BoardDriver.ShowAndClose(loader, 100, form => shown = true);
            // shown is set inside the timer callback, and ShowForm returns only after that
            // callback has closed the form.
            Assert.True(shown);
        }

        [Fact]
        public void TimeScale_MonthOfAColumn_InWeekAndMonthFormat()
        {
            // from Monday 28 December 2026: one week starting in December, two in January
            GridTimeScale ts = new GridTimeScale() { StartDate = new DateTime(2026, 12, 28), EndDate = new DateTime(2027, 1, 12) };
            // Column items are column indices as strings. In week format each index is a week, so
            // the three weeks give months 12, 1, 1.
            Assert.Equal(new[] { 12, 1, 1 }, new[] { "0", "1", "2" }.Select(ts.GetMonthFromColumnItem));
            // The format is switched on the same object, so the same indices now mean months and
            // the range covers two of them.
            ts.ScaleFormat = TimeScaleFormat.MONTH_YEAR;
            Assert.Equal(new[] { 12, 1 }, new[] { "0", "1" }.Select(ts.GetMonthFromColumnItem));
        }

        [Fact]
        public void LoadUserConfiguration_UnreadableUserFile_IsIgnored()
        {
            string dir = BoardDriver.NewTempDir();
            // Truncated XML is written under the file name the user settings are read from. The
            // backslash join ties this path to Windows.
            File.WriteAllText(dir + "\\PLANNINGBOARD_board.xml", "<GridUserDescription><ColumnWidths>kaputt");

            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, dir);

            // Open must not throw. The settings keep their default Version of -1 and the column
            // width from the layout.
            Assert.Equal(-1, loader.GridUserDescription_.Version);
            Assert.Equal(90, loader.GridUserDescription_.ColumnWidths[1]);
        }

        [Fact]
        public void CanSave_IsFalseWhileARequiredColumnIsEmpty()
        {
            List<string[]> rows = BoardDriver.ReadRows(Path.Combine(BoardDriver.DataDir, "rows.txt"));
            // The first board is built from the unchanged rows. MakeRow copies the texts into new
            // values, so the later change to the list doesn't reach this board.
            Assert.True(BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir(), rows).CanSave(0));

            // Clears column 2 of the second data line, so one row now has an empty field in that
            // column.
            rows[1][2] = "";
            Assert.False(BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir(), rows).CanSave(0));
        }
    }
}
