using System;
using System.IO;
using P = DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace SelleNo
{
    /// <summary>
    /// Paket, Formatvorlagen, Tabelle der gemeinsamen Texte und Arbeitsblatt der .xlsx-Datei.
    /// </summary>
    public partial class SolroFen_Excel_XLSX
    {
        protected P.SharedStringTablePart _SharedStringTablePart1;

        /// <summary>
        /// Füllt _Columns, _Rows, _CellStyles und _StringTable; wird von der abgeleiteten Klasse überschrieben.
        /// </summary>
        protected virtual void InsertContent()
        {
        }

        /// <summary>
        /// Erstellt die Datei unter path.
        /// </summary>
        protected void CreatePackage(string path)
        {
            // The package is written to path when it is disposed at the end of the using block.
            using (P.SpreadsheetDocument package = P.SpreadsheetDocument.Create(path, D.SpreadsheetDocumentType.Workbook))
            {
                // InsertContent runs first because CreateParts builds the styles and shared
                // strings from _CellStyles and _StringTable.
                InsertContent();
                CreateParts(package);
                SetPackageProperties(package);
            }
        }

        private void CreateParts(P.SpreadsheetDocument document)
        {
            P.WorkbookPart workbookPart1 = document.AddWorkbookPart();

            // The styles part is built before the worksheet part because it assigns StyleIndex to
            // each registered style, which the sheet content can then use.
            P.WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<P.WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            _SharedStringTablePart1 = workbookPart1.AddNewPart<P.SharedStringTablePart>("rId4");
            GenerateSharedStringTablePart1Content(_SharedStringTablePart1);

            // The workbook's sheet entry points to this part through "rId1", so both ids must stay
            // equal. The printer settings "rId1" below belongs to the worksheet part and does not
            // collide with it.
            P.WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<P.WorksheetPart>("rId1");
            // Druckereinstellungen, auf die PageSetup des Blatts mit "rId1" verweist
            P.SpreadsheetPrinterSettingsPart printerSettingsPart1 = worksheetPart1.AddNewPart<P.SpreadsheetPrinterSettingsPart>("rId1");
            printerSettingsPart1.FeedData(new MemoryStream(new byte[0]));
            GenerateWorksheetPart1Content(worksheetPart1);

            X.Workbook workbook1 = new X.Workbook();
            // Declares the r prefix that the r:id attribute of Sheet.Id is written with.
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            X.Sheets sheets1 = new X.Sheets();
            // Id must match the relationship id of the worksheet part.
            sheets1.Append(new X.Sheet() { Name = "Plancontrol", SheetId = 1U, Id = "rId1" });
            workbook1.Append(sheets1);
            workbookPart1.Workbook = workbook1;
        }

        private void GenerateSharedStringTablePart1Content(P.SharedStringTablePart sharedStringTablePart1)
        {
            // Item i becomes shared string index i, so cells refer to a text by its position in
            // _StringTable.
            X.SharedStringTable sharedStringTable1 = new X.SharedStringTable() { Count = (UInt32)_StringTable.Count, UniqueCount = (UInt32)_StringTable.Count };
            foreach (string text in _StringTable)
            {
                X.SharedStringItem item = new X.SharedStringItem();
                // A null text is stored as an empty item so the following indexes do not shift.
                // Preserve keeps leading and trailing spaces.
                item.Append(new X.Text(text ?? "") { Space = D.SpaceProcessingModeValues.Preserve });
                sharedStringTable1.Append(item);
            }
            sharedStringTablePart1.SharedStringTable = sharedStringTable1;
        }

        /// <summary>
        /// Eine Schrift, eine Füllung und ein Zellformat je registriertem Stil; StyleIndex zeigt auf das Zellformat.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(P.WorkbookStylesPart workbookStylesPart1)
        {
            X.Stylesheet stylesheet1 = new X.Stylesheet();

            X.Fonts fonts1 = new X.Fonts();
            fonts1.Append(new X.Font(new X.FontSize() { Val = 11D }, new X.FontName() { Val = "Calibri" }));

            X.Fills fills1 = new X.Fills();
            // Fills 0 (none) and 1 (gray125) are the two entries the spreadsheet format reserves,
            // so registered fills start at index 2.
            fills1.Append(new X.Fill(new X.PatternFill() { PatternType = X.PatternValues.None }));
            fills1.Append(new X.Fill(new X.PatternFill() { PatternType = X.PatternValues.Gray125 }));

            X.Borders borders1 = new X.Borders();
            // Border 0 has no lines. Border 1, thin on all four sides, is shared by every
            // registered style.
            borders1.Append(new X.Border(new X.LeftBorder(), new X.RightBorder(), new X.TopBorder(), new X.BottomBorder(), new X.DiagonalBorder()));
            borders1.Append(new X.Border(
                new X.LeftBorder(new X.Color() { Indexed = 64U }) { Style = X.BorderStyleValues.Thin },
                new X.RightBorder(new X.Color() { Indexed = 64U }) { Style = X.BorderStyleValues.Thin },
                new X.TopBorder(new X.Color() { Indexed = 64U }) { Style = X.BorderStyleValues.Thin },
                new X.BottomBorder(new X.Color() { Indexed = 64U }) { Style = X.BorderStyleValues.Thin },
                new X.DiagonalBorder()));

            X.CellStyleFormats cellStyleFormats1 = new X.CellStyleFormats();
            cellStyleFormats1.Append(new X.CellFormat() { NumberFormatId = 0U, FontId = 0U, FillId = 0U, BorderId = 0U });

            X.CellFormats cellFormats1 = new X.CellFormats();
            // Cell format 0 is the default, so registered styles are numbered from 1.
            cellFormats1.Append(new X.CellFormat() { NumberFormatId = 0U, FontId = 0U, FillId = 0U, BorderId = 0U, FormatId = 0U });

            uint index = 1;
            foreach (SolroFen_ExcelStyle style in _CellStyles)
            {
                X.Font font = new X.Font();
                if (style.CellFont != null && style.CellFont.Bold)
                    font.Append(new X.Bold());
                if (style.CellFont != null && style.CellFont.Italic)
                    font.Append(new X.Italic());
                // Without a font the style falls back to 9 pt Arial, not to the 11 pt Calibri of
                // font 0.
                font.Append(new X.FontSize() { Val = style.CellFont != null ? style.CellFont.SizeInPoints : 9D });
                font.Append(TranslateColor(style.FontColor));
                font.Append(new X.FontName() { Val = style.CellFont != null ? style.CellFont.Name : "Arial" });
                fonts1.Append(font);

                X.PatternFill patternFill = new X.PatternFill() { PatternType = X.PatternValues.Solid };
                patternFill.Append(TranslateForeground(style.BackgroundColor));
                patternFill.Append(new X.BackgroundColor() { Indexed = 64U });
                fills1.Append(new X.Fill(patternFill));

                X.Alignment alignment = new X.Alignment() { Horizontal = style.HAlign, Vertical = style.VAlign, WrapText = true };
                if (style.VerticalOrientation)
                    alignment.TextRotation = 90U;

                // The ids point to the element just appended, so each style gets its own font and
                // fill. For the first style FontId is 1 and FillId is 2.
                X.CellFormat cellFormat = new X.CellFormat()
                {
                    NumberFormatId = 0U,
                    FontId = (UInt32)(fonts1.ChildElements.Count - 1),
                    FillId = (UInt32)(fills1.ChildElements.Count - 1),
                    BorderId = 1U,
                    FormatId = 0U,
                    ApplyFont = true,
                    ApplyFill = true,
                    ApplyBorder = true,
                    ApplyAlignment = true
                };
                cellFormat.Append(alignment);
                cellFormats1.Append(cellFormat);

                // StyleIndex equals the position in cellFormats1: the first style gets 1 and the
                // second gets 2.
                style.StyleIndex = index++;
            }

            // Counts are set after the loop so they include the font, fill and format added for
            // each style.
            fonts1.Count = (UInt32)fonts1.ChildElements.Count;
            fills1.Count = (UInt32)fills1.ChildElements.Count;
            borders1.Count = (UInt32)borders1.ChildElements.Count;
            cellStyleFormats1.Count = (UInt32)cellStyleFormats1.ChildElements.Count;
            cellFormats1.Count = (UInt32)cellFormats1.ChildElements.Count;

            X.CellStyles cellStyles1 = new X.CellStyles() { Count = 1U };
            cellStyles1.Append(new X.CellStyle() { Name = "Standard", FormatId = 0U, BuiltinId = 0U });

            // The append order follows the element sequence the stylesheet schema requires.
            // Reordering it produces an invalid file.
            stylesheet1.Append(fonts1);
            stylesheet1.Append(fills1);
            stylesheet1.Append(borders1);
            stylesheet1.Append(cellStyleFormats1);
            stylesheet1.Append(cellFormats1);
            stylesheet1.Append(cellStyles1);

            workbookStylesPart1.Stylesheet = stylesheet1;
        }
    }
}
