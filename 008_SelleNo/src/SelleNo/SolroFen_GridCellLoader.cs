/*
 * Rebuilds the grid from the handler's row groups, so GridHandler must be set before Load. A
 * PitCellLoader run with an empty PitData creates the header rows, fixed rows and columns. Column
 * widths are then chosen, the grid is resized to the visible rows and filled group by group. Each
 * group adds its group row from GetGroupCell and, if expanded, its data rows from GetDataCell,
 * which pick a cell class by the column's PitAttributeType. _HeaderRows and _AppliedWidths carry
 * state from one Load to the next, and FitColumnCells returns at once until Load has set _Grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SourceGrid;

namespace SelleNo
{
    /// <summary>
    /// Befüllt das Grid aus den Gruppen und Zeilen des SolroFen_GridHandler:
    /// Kopfzeilen je nach Zeitskalenformat, dann je Gruppe die Gruppenzeile und ihre Datenzeilen.
    /// </summary>
    public class SolroFen_GridCellLoader
    {
        private SolroFen_GridHandler _GridHandler;
        private Grid _Grid;
        /// <summary>
        /// Number of header rows, set on each Load from the header loader's result; FitColumnCells
        /// measures only the rows below it.
        /// </summary>
        private int _HeaderRows = 1;
        /// <summary>
        /// User widths applied at the last Load; while it is null, currentWidths stays null, so the
        /// first Load takes the user widths.
        /// </summary>
        private List<int> _AppliedWidths = null;

        public SolroFen_GridHandler GridHandler
        {
            get { return _GridHandler; }
            set { _GridHandler = value; }
        }

        public SolroFen_GridCellLoader()
        {
        }

        /// <summary>
        /// Lädt das Grid komplett neu.
        /// </summary>
        public void Load()
        {
            _Grid = _GridHandler.MainForm.GetGridControl();
            GridDescription gd = _GridHandler.GridDescription;
            // Grid columns are the object columns followed by the data columns, e.g. 3 object and
            // 10 data columns give 13.
            int columns = gd.ObjectColumnDescriptionList.Count + gd.DataColumnDescriptionList.Count;

            // Breiten vor dem Neuladen, damit ein Neuladen (Sortieren, Aufklappen) die vom Benutzer
            // gezogenen Breiten behält
            int[] currentWidths = null;
            // Widths are kept only after an earlier Load and only if the column count is
            // unchanged, since otherwise the indices would not match the new columns.
            if (_AppliedWidths != null && _Grid.ColumnsCount == columns)
            {
                currentWidths = new int[columns];
                for (int j = 0; j < columns; j++)
                    currentWidths[j] = _Grid.Columns[j].Width;
            }

            // Kopfzeilen (1, 2 oder 3 je nach Zeitskala), fixierte Zeilen/Spalten und Spaltenbreiten
            PitCellLoader headerLoader = new PitCellLoader(_Grid);
            headerLoader.GridDescription = gd;
            headerLoader.PitData = new PitData();
            headerLoader.Load();
            // Whatever rows the header loader leaves are counted as header rows; data rows start
            // right below them.
            _HeaderRows = _Grid.RowsCount;

            // Spaltenbreiten aus den Benutzereinstellungen, wenn sie neu sind (Öffnen, Standardeinstellungen),
            // sonst die bisherigen Breiten
            List<int> userWidths = _GridHandler.GridUserDescription != null ? _GridHandler.GridUserDescription.ColumnWidths : new List<int>();
            // If the settings equal those applied last time, the widths the user dragged are kept;
            // new settings (opening, defaults) or a first Load apply the settings instead. Entries
            // of zero or less and missing entries leave the width set by the header loader.
            if (currentWidths == null || !userWidths.SequenceEqual(_AppliedWidths))
            {
                for (int j = 0; j < userWidths.Count && j < columns; j++)
                {
                    if (userWidths[j] > 0)
                        _Grid.Columns[j].Width = userWidths[j];
                }
            }
            else
            {
                for (int j = 0; j < columns; j++)
                    _Grid.Columns[j].Width = currentWidths[j];
            }
            // A copy is stored so that an in-place change to the settings list still compares as
            // different on the next Load.
            _AppliedWidths = new List<int>(userWidths);

            // Nur sichtbare Zeilen zählen: zugeklappte Gruppen zeigen nur ihre Gruppenzeile
            int rowcount = _HeaderRows;
            // Example: 2 header rows, group A with 3 rows expanded and group B with 5 rows
            // collapsed give 2 + 1 + 3 + 1 = 7 rows.
            foreach (SolroFen_GridRowGroup group in _GridHandler.RowGroups)
            {
                rowcount++;
                if (!group.Collapsed)
                    rowcount += group.GridRows.Count;
            }
            _Grid.Redim(rowcount, columns);

            int gridRow = _HeaderRows;
            // Counts data rows, hidden ones included, so a row's number doesn't change when an
            // earlier group is collapsed; with A (3 rows) and collapsed B (5 rows), the next
            // group's first row is number 9.
            int rowNumber = 0;
            foreach (SolroFen_GridRowGroup group in _GridHandler.RowGroups)
            {
                // Cells beyond the column count are ignored; columns without a cell stay as Redim
                // left them.
                for (int col_idx = 0; col_idx < group.Row.CellList.Count && col_idx < columns; col_idx++)
                {
                    _Grid[gridRow, col_idx] = GetGroupCell(group.Row.CellList[col_idx], gd.GetColumnDescription(col_idx), col_idx);
                }
                gridRow++;

                if (group.Collapsed)
                {
                    rowNumber += group.GridRows.Count;
                    continue;
                }

                foreach (SolroFen_GridRow row in group.GridRows)
                {
                    rowNumber++;
                    for (int col_idx = 0; col_idx < row.CellList.Count && col_idx < columns; col_idx++)
                    {
                        _Grid[gridRow, col_idx] = GetDataCell(row, col_idx, gd.GetColumnDescription(col_idx), rowNumber, gd.ShowRowNumber);
                    }
                    gridRow++;
                }
            }

            // Runs after every row is filled, because FitColumnCells measures all rows below the
            // header.
            for (int j = 0; j < columns; j++)
            {
                FitColumnCells(j, false);
            }
            _Grid.Invalidate();
        }

        /// <summary>
        /// Builds one cell of a group row: column 0 gets the collapse cell, other columns a group
        /// cell of the column's attribute type; a non-bool value in a BOOL column shows as false.
        /// </summary>
        private SourceGrid.Cells.ICell GetGroupCell(SolroFen_GridCell cell, ColumnDescription cd, int col_idx)
        {
            // Spalte 0 der Gruppenzeile klappt die Gruppe auf und zu
            if (col_idx == 0)
                return new SolroFen_GridDisplayGroupCellCollapsed(cell.Value.DisplayName, cell);

            switch (cd.PitAttributeType)
            {
                case PitAttributeType.BOOL:
                    SolroFen_GridDisplayGroupCheckboxCell checkboxCell = new SolroFen_GridDisplayGroupCheckboxCell(cell, cd);
                    // der Doppelklick schaltet einen bool-Wert um
                    checkboxCell.Value = cell.Value.Value is bool ? cell.Value.Value : false;
                    return checkboxCell;
                case PitAttributeType.REFERENCE:
                    return new SolroFen_GridDisplayGroupReferenceCell(cell, cd);
                case PitAttributeType.COMBOBOX:
                    return new SolroFen_GridDisplayGroupComboboxCell(cell, cd);
                case PitAttributeType.TIMESCALE:
                    return new SolroFen_GridDisplayGroupCalandarItemCell(cell, cd, col_idx);
                default:
                    return new SolroFen_GridDisplayGroupTextCell(cell, cd);
            }
        }

        /// <summary>
        /// Column 0 gets a SolroFen_Row holding the data row, which Grid.GetSelectedRows reads to
        /// map selected grid rows back to data rows; other columns get a cell by attribute type.
        /// </summary>
        private SourceGrid.Cells.ICell GetDataCell(SolroFen_GridRow row, int col_idx, ColumnDescription cd, int rowNumber, bool showRowNumber)
        {
            SolroFen_GridCell cell = row.CellList[col_idx];

            // Spalte 0 ist der Zeilenkopf der Datenzeile
            if (col_idx == 0)
            {
                // With ShowRowNumber the header shows the running number from Load, otherwise the
                // display name of the row's first cell.
                string text = showRowNumber ? rowNumber.ToString() : cell.Value.DisplayName;
                return new SolroFen_Row(text) { GridRow = row };
            }

            switch (cd.PitAttributeType)
            {
                case PitAttributeType.BOOL:
                    return new SolroFen_GridDisplayCheckboxCell(cell, cd);
                case PitAttributeType.REFERENCE:
                    return new SolroFen_GridDisplayReferenceCell(cell, cd);
                case PitAttributeType.COMBOBOX:
                    return new SolroFen_GridDisplayComboboxCell(cell, cd);
                case PitAttributeType.TIMESCALE:
                    return new SolroFen_GridDisplayCalandarItemCell(cell, cd, col_idx);
                default:
                    return new SolroFen_GridDisplayTextCell(cell, cd);
            }
        }

        /// <summary>
        /// Passt die Zeilenhöhen an den umbrochenen Inhalt der Spalte an (nur bei ContentWordWrap).
        /// </summary>
        public void FitColumnCells(int col, bool isUserAction)
        {
            // Out-of-range columns and a grid that has not been loaded are ignored.
            if (_Grid == null || col < 0 || col >= _Grid.ColumnsCount)
                return;

            ColumnDescription cd = _GridHandler.GridDescription.GetColumnDescription(col);
            // Only columns with both word wrap and autosize are fitted.
            if (cd == null || !cd.ContentWordWrap || !cd.ContentAutosize)
                return;

            using (Graphics gr = _Grid.CreateGraphics())
            {
                for (int i = _HeaderRows; i < _Grid.RowsCount; i++)
                {
                    SourceGrid.Cells.ICell cell = _Grid[i, col];
                    if (cell == null || cell.Value == null)
                        continue;
                    // The text is measured wrapped to the current column width, so a narrower
                    // column gives taller text.
                    SizeF size = gr.MeasureString(cell.Value.ToString(), cd.DefaultDataItemView.CellFont, cell.Column.Width);
                    // Heights only grow, never shrink: a measured height of 31.6 gives 31 + 4 =
                    // 35, so a row of 20 becomes 35 and a row of 40 stays.
                    if (cell.Row.Height < (int)size.Height + 4)
                        cell.Row.Height = (int)size.Height + 4;
                }
            }
        }
    }
}
