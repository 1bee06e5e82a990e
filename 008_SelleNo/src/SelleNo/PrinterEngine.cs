using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SelleNo
{
    /// <summary>
    /// Druckt das Grid (mit Kopfzeilen) seitenweise unter einer Überschrift.
    /// </summary>
    public class PrinterEngine
    {
        private string _Caption = "";
        private Bitmap _GridImage;
        private int _PrintedHeight;

        public PrinterEngine(string caption)
        {
            _Caption = caption ?? "";
        }

        public PrintDocument PrintGrid(SourceGrid.Grid grid)
        {
            // Das ganze Grid als Bild, wie es auch der Bildexport erzeugt
            SourceGrid.Exporter.Image exporter = new SourceGrid.Exporter.Image();
            // The grid is exported once, when the document is built. Later grid changes are not
            // printed.
            _GridImage = exporter.Export(grid, new SourceGrid.Range(0, 0, grid.RowsCount - 1, grid.ColumnsCount - 1));

            PrintDocument document = new PrintDocument();
            document.DocumentName = _Caption;
            // Landscape gives the wide grid image more width before it has to be scaled down.
            document.DefaultPageSettings.Landscape = true;
            document.BeginPrint += new PrintEventHandler(document_BeginPrint);
            document.PrintPage += new PrintPageEventHandler(document_PrintPage);
            return document;
        }

        void document_BeginPrint(object sender, PrintEventArgs e)
        {
            // Reset for every print run, so printing after a preview starts again at the top.
            _PrintedHeight = 0;
        }

        /// <summary>
        /// Überschrift oben, darunter der nächste Streifen des Gridbilds, auf die Seitenbreite verkleinert.
        /// </summary>
        void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle bounds = e.MarginBounds;
            float top = bounds.Top;
            using (Font captionFont = new Font("Arial", 12, FontStyle.Bold))
            {
                e.Graphics.DrawString(_Caption, captionFont, Brushes.Black, bounds.Left, top);
                top += captionFont.GetHeight(e.Graphics) + 10;
            }

            // The image is never scaled up, and Math.Max avoids division by zero. A 2000 px wide
            // image on a 1000 px margin width prints at scale 0.5.
            float scale = Math.Min(1f, (float)bounds.Width / Math.Max(1, _GridImage.Width));
            // The space left below the caption, in image pixels. At scale 0.5, 600 px of space
            // takes a 1200 px slice.
            int sliceHeight = (int)((bounds.Bottom - top) / scale);
            // At least one pixel, so every page advances and printing ends.
            sliceHeight = Math.Max(1, Math.Min(sliceHeight, _GridImage.Height - _PrintedHeight));

            RectangleF dest = new RectangleF(bounds.Left, top, _GridImage.Width * scale, sliceHeight * scale);
            RectangleF src = new RectangleF(0, _PrintedHeight, _GridImage.Width, sliceHeight);
            e.Graphics.DrawImage(_GridImage, dest, src, GraphicsUnit.Pixel);

            _PrintedHeight += sliceHeight;
            // More pages follow while image rows remain, and each repeats the caption.
            e.HasMorePages = _PrintedHeight < _GridImage.Height;
        }
    }

    /// <summary>
    /// Druckvorschau des Plancontrols.
    /// </summary>
    public class PrintForm : PrintPreviewDialog
    {
        public PrintForm()
        {
            Text = "Druckvorschau";
            Width = 900;
            Height = 700;
        }
    }
}
