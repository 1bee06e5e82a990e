/*
 * Saves a SourceGrid grid to a file, either as an image of every cell or as an HTML page. The
 * image path picks its encoding from a string, while the HTML path exports into memory and then
 * writes that text to the file.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using SourceGrid;
using SourceGrid.Exporter;
using System.Windows.Forms;

namespace SelleNo
{
    public class SolroFenExporter
    {
        public void PrintAsImage(SourceGrid.Grid grid, string absPath, string imageFormat)
        {
            SourceGrid.Exporter.Image gridImage = new SourceGrid.Exporter.Image();
            // The range runs from cell (0,0) to the last row and column, so it covers the whole
            // grid.
            Bitmap bitmap = gridImage.Export(grid, new SourceGrid.Range(0, 0, grid.Rows.Count - 1, grid.Columns.Count - 1));
            ImageFormat format = ImageFormat.Bmp;
            // Matching is case-sensitive, so "png" or null falls to the default and saves a BMP.
            switch(imageFormat)
            {
                case "JPEG":
                    format = ImageFormat.Jpeg;
                    break;
                case "PNG":
                    format = ImageFormat.Png;
                    break;
                default:
                    format = ImageFormat.Bmp;
                    break;
            }
            bitmap.Save(absPath,format);
            bitmap.Dispose();
        }

        public void PrintAsHtml(SourceGrid.Grid grid, string absPath)
        {
            System.IO.Stream stream = new MemoryStream();
            SourceGrid.Exporter.HTML htmlexp = new SourceGrid.Exporter.HTML(SourceGrid.Exporter.ExportHTMLMode.HTMLAndBody, absPath, absPath, stream);
            htmlexp.Export(grid);
            // Rewinds after the export so ReadToEnd reads from the start rather than the end.
            stream.Position = 0;
            using (TextReader tr = new StreamReader(stream))
            {
                File.WriteAllText(absPath, tr.ReadToEnd());
            }
        }
    }
}
