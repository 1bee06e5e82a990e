/*
 * Exports the contents of a SourceGrid grid into the spreadsheet model of SolroFen_Excel_XLSX. The
 * constructor takes the grid from the handler's main form and calls CreatePackage with the target
 * path. InsertContent converts pixel column widths to character widths and builds the column
 * letters from A to ZZ. It then walks every grid position row by row: the top-left cell of each
 * span gets its text, style and merge range, and every other position gets an empty single-cell
 * entry with its own style. FindRegisteredStyle removes duplicate styles by reusing an entry of
 * _CellStyles when the colors, font, alignment and orientation all match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using P = DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml;
using X = DocumentFormat.OpenXml.Spreadsheet;
using M = System.Windows.Media;
using System.Windows.Forms;
using System.Drawing;

namespace SelleNo
{
    class SolroFen_Plancontrol_Excel_XLSX : SolroFen_Excel_XLSX
    {
        SourceGrid.Grid _Grid;
        SolroFen_GridHandler _handler;
        string _FilePath = "";

        /// <summary>
        /// Column letters by zero-based grid column: 0 gives "A", 25 "Z", 26 "AA" and 52 "BA".
        /// </summary>
        List<string> _AlphaList = new List<string>();
        public SolroFen_Plancontrol_Excel_XLSX(string path, SolroFen_GridHandler gridHandler)
        {
            _FilePath = path;
            _handler = gridHandler;
            _Grid = _handler.MainForm.GetGridControl();
            CreatePackage(_FilePath);

        }
        protected override void InsertContent()
        {
            for (int columnIndex = 0; columnIndex < _Grid.ColumnsCount; columnIndex++)
            {
                SolroFen_ExcelColumn solrofenColumn = new SolroFen_ExcelColumn();
                // Calculate Width in Number of Characters
                double width = _Grid[0, columnIndex].Column.Width / _Grid.Font.Size;
                if (_Grid[0, columnIndex].Column.Width > 0)
                {
                    width++;
                }
                solrofenColumn.Width = width;
                _Columns.Add(solrofenColumn);
            }
            char[] letters = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            string alpha = "";
            int letterIndex = 0;
            int prefixIndex = 0;
            for (int columnIndex = 0; columnIndex < _Grid.ColumnsCount; columnIndex++)
            {
                _AlphaList.Add(alpha + letters[letterIndex]);
                letterIndex++;
                // After Z the prefix advances, giving A to Z, then AA to AZ, then BA and so on;
                // the prefix letter is read at prefixIndex before prefixIndex is incremented.
                if (letterIndex == letters.Length)
                {
                    letterIndex = 0;
                    // prefixIndex counts the prefixes already used. The wrap after ZZ throws, so the column
                    // count must stay below 702 (26 + 26 × 26).
                    if (prefixIndex < 26)
                    {
                        alpha = letters[prefixIndex++].ToString();
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("Maximale Anzahl an Spalten erreicht.");
                    }
                }
            }
            int startRow = 0;
            // Every grid row is exported, the last one included.
            for (int rowIndex = startRow; rowIndex < _Grid.RowsCount; rowIndex++)
            {
                SolroFen_ExcelRow solrofenRow = new SolroFen_ExcelRow();
                // A collapsed group cell in column 0 marks the whole row as a group row for
                // outlining.
                if (_Grid[rowIndex, 0].GetType() == typeof(SolroFen_GridDisplayGroupCellCollapsed))
                {
                    solrofenRow.IsGroupRow = true;
                }
                else
                {
                    solrofenRow.IsGroupRow = false;
                }
                // The height is used only for the vertical header height on sheet row 1.
                solrofenRow.Height = _Grid[rowIndex, 0].Row.Height;

                for (int columnIndex = 0; columnIndex < _Grid.ColumnsCount; columnIndex++)
                {
                    SourceGrid.Cells.ICell cell = _Grid[rowIndex, columnIndex];
                    string rangeRef = "";
                    // Only the top-left position of a span is exported with content; a position
                    // covered by a span reports a Range.Start in another row or column.
                    if (cell.Range.Start.Row == rowIndex)
                    {
                        if (cell.Range.Start.Column == columnIndex)
                        {
                            
                            SolroFen_ExcelCell solrofenCell = new SolroFen_ExcelCell();
                            SolroFen_ExcelStyle style = GetStyle(cell);
                            string cellValue = System.Convert.ToString(cell.Value);
                            // The text of a collapsed group cell in column 0 is replaced by an
                            // empty string, and that empty string is still added to the table.
                            if (columnIndex == 0)
                            {
                                if (_Grid[rowIndex, columnIndex].GetType() == typeof(SolroFen_GridDisplayGroupCellCollapsed))
                                {
                                    cellValue = "";
                                }
                            }
                            AddStringToTable(cellValue);
                            // RangeSpan is the bottom-right corner: for grid row 2, column 1 with
                            // ColumnSpan 3 and RowSpan 2, the letter is _AlphaList[3] = "D" and
                            // the row is 2 + 2 = 4, giving "D4" against CellReference "B3".
                            if (cell.ColumnSpan > 1)
                            {
                                rangeRef = _AlphaList[columnIndex + cell.ColumnSpan - 1];
                            }
                            else
                            {
                                rangeRef = _AlphaList[columnIndex];
                            }
                            if (cell.RowSpan > 1)
                            {
                                rangeRef = rangeRef + (rowIndex + cell.RowSpan).ToString();
                            }
                            else
                            {
                                rangeRef = rangeRef + (rowIndex + 1).ToString();
                            }
                            solrofenCell.Style = style;
                            solrofenCell.RangeSpan = rangeRef;
                            solrofenCell.CellValue = cellValue;
                            // Grid rows and columns are zero-based and sheet rows one-based, hence
                            // rowIndex + 1.
                            solrofenCell.CellReference = _AlphaList[columnIndex] + (rowIndex + 1).ToString();
                            solrofenRow.Cells.Add(solrofenCell);
                            continue;
                        }
                    }
                    
                    // A position inside another cell's span gets an empty entry whose RangeSpan
                    // equals its CellReference, so no extra merge is produced; it still carries
                    // the style of its own grid cell.
                    SolroFen_ExcelCell solrofenEmptyCell = new SolroFen_ExcelCell();
                    solrofenEmptyCell.Style = GetStyle(cell);
                    solrofenEmptyCell.RangeSpan = _AlphaList[columnIndex] + (rowIndex + 1).ToString();

                    solrofenEmptyCell.CellValue = "";
                    solrofenEmptyCell.CellReference = _AlphaList[columnIndex] + (rowIndex + 1).ToString();
                    solrofenRow.Cells.Add(solrofenEmptyCell);
                }
                _Rows.Add(solrofenRow);
            }
        }
        /// <summary>
        /// Returns the style registered for a grid cell or registers a new one; the search over
        /// _CellStyles is linear and returns the first match.
        /// </summary>
        private SolroFen_ExcelStyle FindRegisteredStyle(SourceGrid.Cells.ICell cell)
        {
            System.Drawing.Color fontColor = cell.View.ForeColor;
            System.Drawing.Color backColor = cell.View.BackColor;
            System.Drawing.Font font = cell.View.Font;
            // A cell view without its own font falls back to the grid font.
            if (font == null)
            {
                font = _Grid.Font;
            }
            // Both axes default to centre. The three Left and three Right values set the
            // horizontal alignment, and the three Bottom and three Top values set the vertical
            // one: TopLeft gives Left and Top, while MiddleCenter keeps Center and Center.
            X.HorizontalAlignmentValues hAlign = X.HorizontalAlignmentValues.Center;
            if (cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.BottomLeft || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.MiddleLeft || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.TopLeft)
            {
                hAlign = X.HorizontalAlignmentValues.Left;
            }
            if (cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.BottomRight || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.MiddleRight || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.TopRight)
            {
                hAlign = X.HorizontalAlignmentValues.Right;
            }
            X.VerticalAlignmentValues vAlign = X.VerticalAlignmentValues.Center;
            if (cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.BottomLeft || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.BottomRight || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.BottomCenter)
            {
                vAlign = X.VerticalAlignmentValues.Bottom;
            }
            if (cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.TopLeft || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.TopRight || cell.View.TextAlignment == DevAge.Drawing.ContentAlignment.TopCenter)
            {
                vAlign = X.VerticalAlignmentValues.Top;
            }
            // Look for a matching style
            
            Orientation orientation = _handler.GridDescription.GetColumnDescription(cell.Column.Index).Orientation;
            bool verticalOrientation = false;
            if (cell.GetType() == typeof(SourceGrid.Cells.ColumnHeader))
            {
                verticalOrientation = orientation == Orientation.VERTICAL;
            }
            foreach (SolroFen_ExcelStyle s in _CellStyles)
            {
                // Fonts are matched on name and size only, so a bold font and a regular font of
                // the same name and size share one style.
                if (s.BackgroundColor == backColor &&
                     s.FontColor == fontColor &&
                     s.CellFont.Name == font.Name &&
                     s.CellFont.Size == font.Size &&
                     hAlign == s.HAlign &&
                     vAlign == s.VAlign &&
                     verticalOrientation == s.VerticalOrientation)
                {
                    return s;
                }
            }
            // Nothing found, create and register a new style
            SolroFen_ExcelStyle newStyle = new SolroFen_ExcelStyle();
            newStyle.BackgroundColor = backColor;
            newStyle.FontColor = fontColor;
            newStyle.CellFont = font;
            newStyle.HAlign = hAlign;
            newStyle.VAlign = vAlign;
            newStyle.VerticalOrientation = verticalOrientation;

            _CellStyles.Add(newStyle);

            return newStyle;
        }

        /// <summary>
        /// Every branch gets the style from FindRegisteredStyle, whatever the cell type or text;
        /// the result is returned only when it is not null.
        /// </summary>
        private SolroFen_ExcelStyle GetStyle(SourceGrid.Cells.ICell cell)
        {
            string cellValue = System.Convert.ToString(cell.Value);
            SolroFen_ExcelStyle style = null;
            if (cell.GetType() == typeof(SolroFen_GridDisplayCalandarItemCell))
            {
                if (cellValue.Trim() == "")
                {
                    style = FindRegisteredStyle(cell);
                }
                else
                {
                    style = FindRegisteredStyle(cell);
                }
            }
            else
            {
                style = FindRegisteredStyle(cell);
            }
            if (style == null)
                throw new NullReferenceException();
            return style;
        }
    }
}
