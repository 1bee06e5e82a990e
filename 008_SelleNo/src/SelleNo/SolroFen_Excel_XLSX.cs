/*
 * Turns an in-memory table model of columns, rows, cells and styles into the sheet XML of an Open
 * XML spreadsheet. The subclass fills the protected lists _Columns, _Rows, _CellStyles and
 * _StringTable, and GenerateWorksheetPart1Content then walks them to build column widths, rows
 * with outline levels, shared-string cells and merge ranges. Each cell's text is written as its
 * position among the shared string items, which GetSharedStringId finds by a linear search. The
 * Translate helpers turn a System.Drawing color into the six-digit hex RGB value that spreadsheet
 * color elements take. SetPackageProperties writes fixed core properties onto the package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using P = DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml;
using X = DocumentFormat.OpenXml.Spreadsheet;
using M = System.Windows.Media;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace SelleNo
{
    public partial class SolroFen_Excel_XLSX
    {
        #region Objects

        /// <summary>
        /// Distinct cell texts in first-seen order; AddStringToTable appends only texts that are
        /// not yet present.
        /// </summary>
        protected List<string> _StringTable = new List<string>();
        /// <summary>
        /// One entry per sheet column, from left to right; an entry's position plus one becomes
        /// that column's Min and Max.
        /// </summary>
        protected List<SolroFen_ExcelColumn> _Columns = new List<SolroFen_ExcelColumn>();
        /// <summary>
        /// Rows in sheet order; an entry's position plus one becomes the sheet row number.
        /// </summary>
        protected List<SolroFen_ExcelRow> _Rows = new List<SolroFen_ExcelRow>();
        /// <summary>
        /// Styles shared by all cells with equal formatting, so many cells can point at one entry.
        /// </summary>
        protected List<SolroFen_ExcelStyle> _CellStyles = new List<SolroFen_ExcelStyle>();

        /// <summary>
        /// Formatting of a cell; StyleIndex is the value copied into every cell that uses this
        /// style, an index into the workbook's cell formats.
        /// </summary>
        protected class SolroFen_ExcelStyle
        {
            public Color FontColor = Color.Black;
            public Color BackgroundColor = Color.White;
            public Font CellFont { get; set; }
            public X.HorizontalAlignmentValues HAlign { get; set; }
            public X.VerticalAlignmentValues VAlign { get; set; }
            public string Name { get; set; }
            public UInt32 StyleIndex { get; set; }
            /// <summary>
            /// When set on any cell of sheet row 1, that row's height becomes the model row's
            /// Height minus 30.
            /// </summary>
            public bool VerticalOrientation { get; set; }
        }
        protected class SolroFen_ExcelColumn
        {
            public double Width { get; set; }
        }
        protected class SolroFen_ExcelCell
        {
            public string CellValue { get; set; }
            public string CellReference { get; set; }
            /// <summary>
            /// Bottom-right reference of the cell's area, e.g. "D3"; it equals CellReference for a
            /// single cell, otherwise a merge from CellReference to this reference is emitted.
            /// </summary>
            public string RangeSpan { get; set; }
            public SolroFen_ExcelStyle Style { get; set; }
            public bool IsGroup { get; set; }
        }
        protected class SolroFen_ExcelRow
        {
            private List<SolroFen_ExcelCell> _Cells = new List<SolroFen_ExcelCell>();
            public List<SolroFen_ExcelCell> Cells
            {
                get { return _Cells; }
            }
            public int Height { get; set; }
            /// <summary>
            /// A group row starts an outline: every non-group row after the first group row gets
            /// outline level 1.
            /// </summary>
            public bool IsGroupRow { get; set; }
        }

        #endregion

        // Insert the Worksheet object. Takes a list of cells and fills the 
        // sheet.
        // Textual values are stored in the Shared String Table 
        // and the Cell.Value contains the ordinal of the item in the string table.
        private void GenerateWorksheetPart1Content(P.WorksheetPart worksheetPart1)
        {
            X.Worksheet worksheet1 = new X.Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            X.SheetViews sheetViews1 = new X.SheetViews();
            X.SheetView sheetView1 = new X.SheetView() { TabSelected = true, WorkbookViewId = 0U };
            sheetViews1.Append(sheetView1);
            X.SheetFormatProperties sheetFormatProperties1 = new X.SheetFormatProperties() { BaseColumnWidth = 10U, DefaultRowHeight = 15D };
            X.SheetData sheetData1 = new X.SheetData();
            X.Columns cols = new X.Columns();
            uint loopIndex = 1;

            foreach (SolroFen_ExcelColumn column in _Columns)
            {
                // Each column element covers exactly one column, so Min and Max are both its
                // 1-based position; the width is measured in characters.
                X.Column col = new X.Column() { Min = loopIndex, Max = loopIndex, Width = column.Width, CustomWidth = true };
                cols.Append(col);
                loopIndex++;
            }
            
            uint rowIndex = 1;
            // Once a group row has been seen this stays true, so rows before the first group row
            // are never outlined and group rows themselves never are.
            bool foundSubRow = false;

            X.MergeCells mergeCells = new X.MergeCells();

            foreach (SolroFen_ExcelRow row in _Rows)
            {
                X.Row excelRow = null;
                if (row.IsGroupRow)
                {
                    excelRow = new X.Row() { RowIndex = rowIndex, CustomHeight = true };
                    foundSubRow = true;
                }
                else
                {
                    if (foundSubRow)
                    {
                        excelRow = new X.Row() { RowIndex = rowIndex, OutlineLevel = 1, CustomHeight = true };
                    }
                    else
                    {
                        excelRow = new X.Row() { RowIndex = rowIndex, CustomHeight = true };
                    }
                }
                // Every row starts at 15 points; only the vertical header case below changes this.
                excelRow.Height = 15D;
                foreach (SolroFen_ExcelCell cell in row.Cells)
                {
                    X.Cell excelCell = new X.Cell();
                    excelCell.CellReference = cell.CellReference;
                    excelCell.StyleIndex = cell.Style.StyleIndex;
                    excelCell.DataType = X.CellValues.SharedString;
                    X.CellValue excelCellValue = new X.CellValue();
                    // The cell stores the zero-based shared string index as text, not the string
                    // itself.
                    excelCellValue.Text = GetSharedStringId(cell.CellValue).ToString();
                    excelCell.Append(excelCellValue);
                    excelRow.Append(excelCell);
                    if (cell.Style.VerticalOrientation)
                    {
                        // Only on sheet row 1 does a vertically oriented cell change the height: a
                        // model row Height of 100 gives 70, and later rows keep 15.
                        if (rowIndex == 1)
                        {
                            excelRow.Height = row.Height - 30;
                        }
                    }
                    // A cell at B3 with RangeSpan D3 adds the merge "B3:D3"; a single cell has
                    // both values equal and adds nothing.
                    if (cell.RangeSpan != cell.CellReference)
                    {
                        X.MergeCell mergeCell = new X.MergeCell() { Reference = cell.CellReference + ":" + cell.RangeSpan };
                        mergeCells.Append(mergeCell);
                    }
                }
                sheetData1.Append(excelRow);
                rowIndex++;
            }
           

            X.PageMargins pageMargins1 = new X.PageMargins() { Left = 0.7D, Right = 0.7D, Top = 0.787401575D, Bottom = 0.787401575D, Header = 0.3D, Footer = 0.3D };
            X.PageSetup pageSetup1 = new X.PageSetup() { PaperSize = 9U, Orientation = X.OrientationValues.Portrait, HorizontalDpi = 300U, VerticalDpi = 300U, Id = "rId1" };

            // The children are appended in the sequence the worksheet schema requires: views,
            // format properties, columns, data, merges, margins and page setup. Reordering them
            // breaks that sequence. The schema forbids an empty merge list, so it is left out
            // when no cell spans several columns or rows.
            worksheet1.Append(sheetViews1);
            worksheet1.Append(sheetFormatProperties1);
            worksheet1.Append(cols);
            worksheet1.Append(sheetData1);
            if (mergeCells.HasChildren)
                worksheet1.Append(mergeCells);
            worksheet1.Append(pageMargins1);
            worksheet1.Append(pageSetup1);

            // Assigning the tree replaces any worksheet already held by the part.
            worksheetPart1.Worksheet = worksheet1;
        }

        #region Set Extended File Properties
        private void SetPackageProperties(D.Packaging.OpenXmlPackage document)
        {
            // Writes fixed core properties; RoundtripKind keeps the trailing "Z" of the timestamp,
            // so it is stored as UTC.
            document.PackageProperties.Modified = System.Xml.XmlConvert.ToDateTime("2013-07-01T13:27:07Z", System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
            document.PackageProperties.LastModifiedBy = "Jan Beispiel ";
        }
        #endregion

        #region Locate and Add Text Strings in the Shared String Table
        /**
         * Locate the string in the shared string table and
         * return the index of the string in the table,
         * or -1 if it is not there.
         */

        private int GetSharedStringId(string cellText)
        {
            // Returns the zero-based position of the first item whose inner text equals cellText.
            // The scan is linear on every call, so the cost grows with table size times cell
            // count.
            // Set up a counter to keep track of where in the loop we are.
            int currentID = 0;
            // Counts every SharedStringItem in document order, the same zero-based order that cell
            // values refer to; the first equal inner text wins, so a duplicated item resolves to
            // its lowest index.
            foreach (X.SharedStringItem s in _SharedStringTablePart1.SharedStringTable.Elements<X.SharedStringItem>())
            {
                
                if (s.InnerText == cellText)
                {
                    // Return the counter we've built up so far.
                    return currentID;
                }
                currentID++;
            }
            // If the string does not exist, return -1.
            return -1;
        }
        /// <summary>
        /// Keeps _StringTable free of duplicates with a linear scan; a repeated text, the empty
        /// string included, is ignored and the order of first insertion is kept.
        /// </summary>
        protected void AddStringToTable(string text)
        {
            bool match = false;
            foreach (string existing in _StringTable)
            {
                if (existing == text)
                {
                    match = true;
                    break;
                }
            }
            if (!match)
            {
                _StringTable.Add(text);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilding the color with FromArgb drops any known-color name, so ToHtml returns
        /// "#RRGGBB" and not a name such as "White"; stripping "#" leaves six hex digits, e.g.
        /// White becomes "FFFFFF". The alpha channel is not part of the result.
        /// </summary>
        private X.ForegroundColor TranslateForeground(System.Drawing.Color fillColor)
        {
            X.ForegroundColor foregroundColor1 = new X.ForegroundColor()
            {
                Rgb = new DocumentFormat.OpenXml.HexBinaryValue()
                {
                    Value = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B)).Replace("#", "")
                }
            };
            return foregroundColor1;
        }
        /// <summary>
        /// Same conversion as TranslateForeground, wrapped in a background color element.
        /// </summary>
        private X.BackgroundColor TranslateBackground(System.Drawing.Color fillColor)
        {
            X.BackgroundColor backgroundColor1 = new X.BackgroundColor()
            {
                Rgb = new DocumentFormat.OpenXml.HexBinaryValue()
                {
                    Value = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B)).Replace("#", "")
                }
            };
            return backgroundColor1;
        }
        /// <summary>
        /// Same conversion as TranslateForeground, wrapped in a plain color element.
        /// </summary>
        private X.Color TranslateColor(System.Drawing.Color fillColor)
        {
            X.Color backgroundColor = new X.Color()
            {
                Rgb = new DocumentFormat.OpenXml.HexBinaryValue()
                {
                    Value = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B)).Replace("#", "")
                }
            };
            return backgroundColor;
        }
    }
}
