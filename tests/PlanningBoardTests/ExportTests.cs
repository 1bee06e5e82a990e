/*
 * Exports the board to a spreadsheet, a print document and an image, then inspects the output
 * files. The spreadsheet writer is an internal type, found by name through reflection; its
 * constructor does the whole export to a path for a given GridHandler. The sheets are read with
 * the OpenXml SDK and checked for cell texts, merges, outline levels, styles and validity.
 * Printing runs the PrintDocument callbacks by reflection on a bitmap page, so no printer is
 * needed.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using X = DocumentFormat.OpenXml.Spreadsheet;
using SelleNo;
using SourceGrid;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>Excel export, print document and image export.</summary>
    public class ExportTests
    {
        [Fact]
        public void ExcelExport_WritesCellsMergesAndGroupOutline()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            string path = Path.Combine(BoardDriver.NewTempDir(), "export.xlsx");

            // the worker of the Excel button, without opening the file afterwards
            Type engine = typeof(FormLoader).Assembly.GetType("SelleNo.SolroFen_Plancontrol_Excel_XLSX");
            Activator.CreateInstance(engine, BindingFlags.Public | BindingFlags.Instance, null, new object[] { path, loader.GridHandler }, null);

            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(path, false))
            {
                WorkbookPart wb = doc.WorkbookPart;
                string[] strings = wb.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>().Select(s => s.InnerText).ToArray();
                X.Worksheet sheet = wb.WorksheetParts.First().Worksheet;
                // Looks up a cell by its reference and reads its value as an index into the
                // shared-string table, so only cells stored as shared strings can be read this
                // way.
                Func<string, string> text = r => strings[int.Parse(sheet.Descendants<X.Cell>().First(c => c.CellReference == r).CellValue.Text)];

                // Grid row r becomes sheet row r + 1, and grid column c becomes the c-th letter.
                // For example, grid[5,2] becomes C6 and grid[5,9] becomes J6.
                Assert.Equal("Name", text("C1"));
                Assert.Equal("Montage", text("B4"));
                Assert.Equal("Meier", text("C6"));
                Assert.Equal("U", text("J6"));
                Assert.Equal("Schulz", text("C10"));
                // Column 0's header spans the three header rows, so it is written as one merged
                // range.
                Assert.Contains(sheet.Descendants<X.MergeCell>(), m => m.Reference == "A1:A3");
                // Sheet row 6 is a data row inside a group. It sits one level deep in the outline,
                // so the group can be folded in the spreadsheet.
                Assert.Equal(1, sheet.Descendants<X.Row>().First(r => r.RowIndex == 6).OutlineLevel.Value);
                Assert.True(wb.WorkbookStylesPart.Stylesheet.CellFormats.Count > 1);
            }
        }

        [Fact]
        public void ExcelExport_WithoutSpannedCells_WritesAValidSheet()
        {
            string dir = BoardDriver.NewTempDir();
            string layout = BoardDriver.CopyLayout(dir);
            // without a time scale: one header row, no cell spanning rows or columns
            File.WriteAllText(layout, Regex.Replace(File.ReadAllText(layout), "<EnableTimeScale>.*?</TimeScale>|<DataColumnDescriptionList>.*?</DataColumnDescriptionList>", "", RegexOptions.Singleline));
            FormLoader loader = BoardDriver.Open(layout, dir);
            string path = Path.Combine(dir, "export.xlsx");

            Type engine = typeof(FormLoader).Assembly.GetType("SelleNo.SolroFen_Plancontrol_Excel_XLSX");
            Activator.CreateInstance(engine, BindingFlags.Public | BindingFlags.Instance, null, new object[] { path, loader.GridHandler }, null);

            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(path, false))
            {
                WorksheetPart sheet = doc.WorkbookPart.WorksheetParts.First();
                // Only validation errors in the worksheet part count. The descriptions are
                // collected so that a failure shows them.
                Assert.Empty(new OpenXmlValidator().Validate(doc).Where(e => e.Part.Uri == sheet.Uri).Select(e => e.Description));
            }
        }

        [Fact]
        public void PrintDocument_DrawsCaptionAndGridPages()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            PrintDocument document = new PrinterEngine("Einsatzplan").PrintGrid(loader.GridHandler.MainForm.GetGridControl());

            using (Bitmap page = new Bitmap(1100, 850))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // A 1000 x 750 printable area with a 50-pixel margin on an 1100 x 850 page, drawn
                // into the bitmap.
                PrintPageEventArgs args = new PrintPageEventArgs(g, new Rectangle(50, 50, 1000, 750), new Rectangle(0, 0, 1100, 850), document.DefaultPageSettings);
                // Begin-print runs before the page callback, as PrintDocument.Print would do, so
                // the document can set up its page state first.
                typeof(PrintDocument).GetMethod("OnBeginPrint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(document, new object[] { new PrintEventArgs() });
                typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(document, new object[] { args });

                // The whole board fits on this single page.
                Assert.False(args.HasMorePages);
                // grid lines or cell colours below the caption
                Assert.Contains(Enumerable.Range(0, 300).Select(y => page.GetPixel(60, 80 + y).ToArgb()), c => c != Color.White.ToArgb());
            }
        }

        [Fact]
        public void ExportToImage_SavesTheWholeGridAsPng()
        {
            FormLoader loader = BoardDriver.Open(BoardDriver.Layout, BoardDriver.NewTempDir());
            Grid grid = loader.GridHandler.MainForm.GetGridControl();
            string path = Path.Combine(BoardDriver.NewTempDir(), "board.png");

            loader.GridHandler.ExportToImage(path, "PNG");

            using (Image image = Image.FromFile(path))
            {
                // The image must be exactly as wide as all columns together, not only the visible
                // part of the grid.
                int width = Enumerable.Range(0, grid.ColumnsCount).Sum(c => grid[2, c].Column.Width);
                Assert.Equal(width, image.Width);
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
            }
        }
    }
}
