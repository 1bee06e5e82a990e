// Stand-in for SourceGrid's exporters (SourceGrid.Exporter): Image draws a range of the grid into a
// bitmap, HTML writes the grid as a table with its colours, fonts and spans. Written from the callers
// in 008_SelleNo (SolroFenExporter, PrinterEngine).
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;

namespace SourceGrid.Exporter
{
    public class Image
    {
        public Image()
        {
        }

        /// <summary>
        /// The cells of the range (headers included when inside it) as they are drawn on screen,
        /// unscrolled and without selection.
        /// </summary>
        public Bitmap Export(GridVirtual grid, Range rangeToExport)
        {
            Size size = grid.RangeSize(rangeToExport);
            Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                grid.PaintRange(graphics, rangeToExport, Point.Empty);
            }
            return bitmap;
        }
    }

    public enum ExportHTMLMode
    {
        /// <summary>A whole page: html and body around the table.</summary>
        HTMLAndBody
    }

    public class HTML
    {
        private readonly ExportHTMLMode _mode;
        private readonly Stream _stream;

        /// <summary>
        /// The cells are written as text; the file and image paths are not needed for that.
        /// </summary>
        public HTML(ExportHTMLMode mode, string tempPath, string imagesPath, Stream stream)
        {
            _mode = mode;
            _stream = stream;
        }

        /// <summary>
        /// Writes the grid to the stream, which stays open.
        /// </summary>
        public void Export(GridVirtual grid)
        {
            StreamWriter writer = new StreamWriter(_stream, new UTF8Encoding(false), 4096, true);
            if (_mode == ExportHTMLMode.HTMLAndBody)
                writer.WriteLine("<html><head><meta charset=\"utf-8\"></head><body>");
            writer.WriteLine("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\" style=\"border-collapse:collapse\">");
            for (int r = 0; r < grid.RowsCount; r++)
            {
                writer.Write("<tr style=\"height:" + grid.Rows[r].Height + "px\">");
                for (int c = 0; c < grid.ColumnsCount; c++)
                {
                    Cells.Cell cell = grid.GetCell(r, c);
                    if (cell == null)
                    {
                        writer.Write("<td></td>");
                        continue;
                    }
                    // A spanning cell is written once, at its start.
                    if (cell.Row.Index != r || cell.Column.Index != c)
                        continue;
                    writer.Write("<td");
                    if (cell.ColumnSpan > 1)
                        writer.Write(" colspan=\"" + cell.ColumnSpan + "\"");
                    if (cell.RowSpan > 1)
                        writer.Write(" rowspan=\"" + cell.RowSpan + "\"");
                    writer.Write(" style=\"width:" + grid.RangeSize(cell.Range).Width + "px");
                    Cells.Views.IView view = cell.View;
                    if (view != null)
                    {
                        Font font = view.Font != null ? view.Font : grid.Font;
                        // A header element paints the background in its own colour.
                        Cells.Views.Cell cellView = view as Cells.Views.Cell;
                        DevAge.Drawing.VisualElements.HeaderBase header = cellView == null ? null : cellView.Background as DevAge.Drawing.VisualElements.HeaderBase;
                        Color back = header != null ? header.BackColor : view.BackColor;
                        writer.Write(";background-color:" + HtmlColor(back) + ";color:" + HtmlColor(view.ForeColor));
                        writer.Write(";font-family:" + font.FontFamily.Name + ";font-size:" + font.SizeInPoints.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt");
                        if (font.Bold)
                            writer.Write(";font-weight:bold");
                        writer.Write(";text-align:" + (DevAge.Drawing.Utilities.IsLeft(view.TextAlignment) ? "left" : DevAge.Drawing.Utilities.IsRight(view.TextAlignment) ? "right" : "center"));
                        writer.Write(";vertical-align:" + (DevAge.Drawing.Utilities.IsTop(view.TextAlignment) ? "top" : DevAge.Drawing.Utilities.IsBottom(view.TextAlignment) ? "bottom" : "middle"));
                    }
                    writer.Write("\">");
                    string text = cell.Value == null ? "" : cell.Value.ToString();
                    writer.Write(WebUtility.HtmlEncode(text).Replace("\r\n", "<br>").Replace("\n", "<br>"));
                    writer.Write("</td>");
                }
                writer.WriteLine("</tr>");
            }
            writer.WriteLine("</table>");
            if (_mode == ExportHTMLMode.HTMLAndBody)
                writer.WriteLine("</body></html>");
            writer.Flush();
        }

        private static string HtmlColor(Color color)
        {
            return ColorTranslator.ToHtml(Color.FromArgb(color.ToArgb()));
        }
    }
}
