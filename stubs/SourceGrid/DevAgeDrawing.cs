// Stand-in for DevAge's drawing helpers (DevAge.Drawing and DevAge.Drawing.VisualElements), the base
// classes the vendored VisualElements files and the grid views draw with. Written from the callers in
// 008_SelleNo (views, vendored Image/DropDownButton, PitCellLoader.RotatedTextEx).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DevAge.Drawing
{
    /// <summary>
    /// Supplies the alignment and style enums and the drawing bases the grid draws with.
    /// VisualElementBase.Draw wraps the Graphics in a GraphicsCache for one paint; its BrushsCache
    /// hands out one SolidBrush per colour and disposes them all when the paint ends, and each
    /// subclass paints in OnDraw. TextGDI and the header backgrounds are the only elements here
    /// that paint, and MeasureHelper ignores its GraphicsCache and measures nothing.
    /// </summary>
    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public enum BackgroundColorStyle
    {
        /// <summary>Raised header look.</summary>
        None,
        /// <summary>Flat fill in BackColor.</summary>
        Solid
    }

    public enum ElementsDrawMode
    {
        /// <summary>The background covers the whole cell and the content is drawn over it.</summary>
        Covering
    }

    public enum ButtonStyle
    {
        Normal,
        Hot,
        Pressed,
        Disabled,
        Focus,
        NormalDefault
    }

    /// <summary>
    /// One solid brush per colour for the time of a paint.
    /// </summary>
    public class BrushsCache : IDisposable
    {
        private readonly Dictionary<System.Drawing.Color, SolidBrush> _brushes = new Dictionary<System.Drawing.Color, SolidBrush>();

        public System.Drawing.Brush GetBrush(System.Drawing.Color color)
        {
            SolidBrush brush;
            if (!_brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                _brushes.Add(color, brush);
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in _brushes.Values)
                brush.Dispose();
            _brushes.Clear();
        }
    }

    /// <summary>
    /// The Graphics of one paint with its brush cache.
    /// </summary>
    public class GraphicsCache : IDisposable
    {
        private readonly System.Drawing.Graphics _graphics;
        private readonly BrushsCache _brushs = new BrushsCache();

        public GraphicsCache(System.Drawing.Graphics graphics)
        {
            _graphics = graphics;
        }

        public System.Drawing.Graphics Graphics { get { return _graphics; } }

        public BrushsCache BrushsCache { get { return _brushs; } }

        public void Dispose()
        {
            _brushs.Dispose();
        }
    }

    /// <summary>
    /// Measuring context over a GraphicsCache; only the vendored elements name it.
    /// </summary>
    public class MeasureHelper : IDisposable
    {
        public MeasureHelper(GraphicsCache graphics)
        {
        }

        public void Dispose()
        {
        }
    }

    public static class Utilities
    {
        public static bool IsLeft(ContentAlignment a)
        {
            return a == ContentAlignment.TopLeft || a == ContentAlignment.MiddleLeft || a == ContentAlignment.BottomLeft;
        }

        public static bool IsRight(ContentAlignment a)
        {
            return a == ContentAlignment.TopRight || a == ContentAlignment.MiddleRight || a == ContentAlignment.BottomRight;
        }

        public static bool IsTop(ContentAlignment a)
        {
            return a == ContentAlignment.TopLeft || a == ContentAlignment.TopCenter || a == ContentAlignment.TopRight;
        }

        public static bool IsBottom(ContentAlignment a)
        {
            return a == ContentAlignment.BottomLeft || a == ContentAlignment.BottomCenter || a == ContentAlignment.BottomRight;
        }

        /// <summary>
        /// A greyed copy of the image on the given background colour.
        /// </summary>
        public static System.Drawing.Image CreateDisabledImage(System.Drawing.Image image, System.Drawing.Color background)
        {
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(background);
                ControlPaint.DrawImageDisabled(g, image, 0, 0, background);
            }
            return bitmap;
        }

        /// <summary>
        /// Layout of a text inside its area for the given alignment and wrapping.
        /// </summary>
        internal static void ApplyAlignment(StringFormat format, ContentAlignment a, bool wordWrap)
        {
            format.Alignment = IsLeft(a) ? StringAlignment.Near : IsRight(a) ? StringAlignment.Far : StringAlignment.Center;
            format.LineAlignment = IsTop(a) ? StringAlignment.Near : IsBottom(a) ? StringAlignment.Far : StringAlignment.Center;
            format.FormatFlags = wordWrap ? 0 : StringFormatFlags.NoWrap;
            format.Trimming = wordWrap ? StringTrimming.Word : StringTrimming.EllipsisCharacter;
        }
    }
}

namespace DevAge.Drawing.VisualElements
{
    public interface IImage
    {
    }

    public interface IText
    {
        string Value { get; set; }

        System.Drawing.Font Font { get; set; }

        System.Drawing.Color ForeColor { get; set; }
    }

    /// <summary>
    /// Base of the drawable elements: Draw hands a GraphicsCache to OnDraw.
    /// </summary>
    [Serializable]
    public abstract class VisualElementBase : IVisualElement
    {
        public VisualElementBase()
        {
        }

        public VisualElementBase(VisualElementBase other)
        {
            Bounds = other.Bounds;
        }

        public RectangleF Bounds { get; set; }

        public bool CanSetBounds { get { return true; } }

        public bool IsSizeDynamic { get { return false; } }

        /// <summary>
        /// The element's bounds moved into the source rectangle; empty bounds take the whole rectangle.
        /// </summary>
        public RectangleF GetScreenBounds(SizeF referenceValue, RectangleF sourceRectangle)
        {
            if (Bounds.IsEmpty)
                return sourceRectangle;
            return new RectangleF(sourceRectangle.X + Bounds.X, sourceRectangle.Y + Bounds.Y, Bounds.Width, Bounds.Height);
        }

        public void Draw(System.Drawing.Graphics graphics, RectangleF clipRectangle)
        {
            using (GraphicsCache cache = new GraphicsCache(graphics))
            {
                OnDraw(cache, clipRectangle);
            }
        }

        internal void Draw(GraphicsCache graphics, RectangleF area)
        {
            OnDraw(graphics, area);
        }

        protected virtual void OnDraw(GraphicsCache graphics, RectangleF area)
        {
        }

        /// <summary>
        /// No element here overrides this, so measured content is always empty in this stub, unlike
        /// DevAge, whose elements measure their content.
        /// </summary>
        protected virtual SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {
            return SizeF.Empty;
        }

        public abstract object Clone();
    }

    /// <summary>
    /// A text drawn with GDI+ DrawString in its StringFormat.
    /// </summary>
    [Serializable]
    public class TextGDI : VisualElementBase, IText
    {
        private System.Drawing.StringFormat _format = new System.Drawing.StringFormat();

        public TextGDI()
        {
            ForeColor = System.Drawing.Color.Black;
        }

        public TextGDI(TextGDI other)
            : base(other)
        {
            Value = other.Value;
            Font = other.Font;
            ForeColor = other.ForeColor;
            _format = (System.Drawing.StringFormat)other._format.Clone();
        }

        public string Value { get; set; }

        public System.Drawing.Font Font { get; set; }

        public System.Drawing.Color ForeColor { get; set; }

        public System.Drawing.StringFormat StringFormat
        {
            get { return _format; }
            set { _format = value; }
        }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            if (string.IsNullOrEmpty(Value) || Font == null)
                return;
            graphics.Graphics.DrawString(Value, Font, graphics.BrushsCache.GetBrush(ForeColor), area, _format);
        }

        public override object Clone()
        {
            return new TextGDI(this);
        }
    }

    /// <summary>
    /// Header background: BackColor flat (Solid) or raised, with a darker right and bottom edge.
    /// </summary>
    [Serializable]
    public abstract class HeaderBase : VisualElementBase
    {
        protected HeaderBase()
        {
            BackColor = SystemColors.Control;
        }

        protected HeaderBase(HeaderBase other)
            : base(other)
        {
            BackColor = other.BackColor;
            BackgroundColorStyle = other.BackgroundColorStyle;
        }

        public System.Drawing.Color BackColor { get; set; }

        public BackgroundColorStyle BackgroundColorStyle { get; set; }

        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            System.Drawing.Graphics g = graphics.Graphics;
            g.FillRectangle(graphics.BrushsCache.GetBrush(BackColor), area);
            float right = area.Right - 1;
            float bottom = area.Bottom - 1;
            if (BackgroundColorStyle != BackgroundColorStyle.Solid)
            {
                g.DrawLine(SystemPens.ControlLightLight, area.Left, area.Top, right, area.Top);
                g.DrawLine(SystemPens.ControlLightLight, area.Left, area.Top, area.Left, bottom);
            }
            g.DrawLine(SystemPens.ControlDark, right, area.Top, right, bottom);
            g.DrawLine(SystemPens.ControlDark, area.Left, bottom, right, bottom);
        }
    }

    [Serializable]
    public class ColumnHeader : HeaderBase
    {
        public ColumnHeader()
        {
        }

        public ColumnHeader(ColumnHeader other)
            : base(other)
        {
        }

        public override object Clone()
        {
            return new ColumnHeader(this);
        }
    }

    [Serializable]
    public class RowHeader : HeaderBase
    {
        public RowHeader()
        {
        }

        public RowHeader(RowHeader other)
            : base(other)
        {
        }

        public override object Clone()
        {
            return new RowHeader(this);
        }
    }

    /// <summary>
    /// Base of the drop-down button element: the state it is drawn in.
    /// </summary>
    [Serializable]
    public abstract class DropDownButtonBase : VisualElementBase
    {
        public DropDownButtonBase()
        {
        }

        public DropDownButtonBase(DropDownButtonBase other)
            : base(other)
        {
            Style = other.Style;
        }

        public ButtonStyle Style { get; set; }
    }
}
