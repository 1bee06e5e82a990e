// Stand-in for SourceGrid's cell views (SourceGrid.Cells.Views): a view paints one cell, first the
// background (BackColor or the Background element) and grid line, then the content through
// OnDrawContent, which draws the text by default and which the product's views override. Written from
// the callers in 008_SelleNo.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace SourceGrid.Cells.Views
{
    public interface IView
    {
        Color BackColor { get; set; }

        Color ForeColor { get; set; }

        Font Font { get; set; }

        DevAge.Drawing.ContentAlignment TextAlignment { get; set; }
    }

    public class Cell : IView
    {
        private static readonly Pen GridLinePen = new Pen(Color.FromArgb(208, 208, 208));

        private readonly TextGDI _text = new TextGDI();

        public Cell()
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        /// <summary>
        /// Null draws in the grid's font.
        /// </summary>
        public Font Font { get; set; }

        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; }

        public bool WordWrap { get; set; }

        /// <summary>
        /// When set, drawn instead of the BackColor fill.
        /// </summary>
        public IVisualElement Background { get; set; }

        public ElementsDrawMode ElementsDrawMode { get; set; }

        /// <summary>
        /// The text of the cell being drawn: display string, font and colour, filled before OnDrawContent.
        /// </summary>
        public IText ElementText { get { return _text; } }

        /// <summary>
        /// Paints the cell into rect (grid-client or export coordinates).
        /// </summary>
        internal void DrawCell(GraphicsCache graphics, object value, Font defaultFont, RectangleF rect)
        {
            VisualElementBase element = Background as VisualElementBase;
            if (element != null)
                element.Draw(graphics, rect);
            else if (Background != null)
                Background.Draw(graphics.Graphics, rect);
            else
            {
                graphics.Graphics.FillRectangle(graphics.BrushsCache.GetBrush(BackColor), rect);
                graphics.Graphics.DrawLine(GridLinePen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                graphics.Graphics.DrawLine(GridLinePen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
            }

            _text.Value = value == null ? "" : value.ToString();
            _text.Font = Font != null ? Font : defaultFont;
            _text.ForeColor = ForeColor;
            DevAge.Drawing.Utilities.ApplyAlignment(_text.StringFormat, TextAlignment, WordWrap);

            OnDrawContent(graphics, new RectangleF(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
        }

        /// <summary>
        /// Draws the text inside a small padding.
        /// </summary>
        protected virtual void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            area.Inflate(-2, -1);
            _text.Draw(graphics, area);
        }
    }

    public class ColumnHeader : Cell
    {
        public ColumnHeader()
        {
            BackColor = SystemColors.Control;
            Background = new DevAge.Drawing.VisualElements.ColumnHeader();
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }
    }

    public class RowHeader : Cell
    {
        /// <summary>
        /// Shared by every RowHeader cell that keeps its first view.
        /// </summary>
        public static readonly RowHeader Default = new RowHeader();

        public RowHeader()
        {
            BackColor = SystemColors.Control;
            Background = new DevAge.Drawing.VisualElements.RowHeader();
        }
    }

    /// <summary>
    /// Draws a check box ticked for the value true.
    /// </summary>
    public class CheckBox : Cell
    {
        public CheckBox()
        {
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        protected override void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            int size = 13;
            int x = (int)(area.X + (area.Width - size) / 2);
            int y = (int)(area.Y + (area.Height - size) / 2);
            ButtonState state = ElementText.Value == "True" ? ButtonState.Checked : ButtonState.Normal;
            ControlPaint.DrawCheckBox(graphics.Graphics, x, y, size, size, state | ButtonState.Flat);
        }
    }
}
