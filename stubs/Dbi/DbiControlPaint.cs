// Stand-in for Dbi.Drawing.DbiControlPaint of the Dbi library: plain fills and borders,
// written from the calls of ScheduleActiveXCtrl.SchedulerControl.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dbi.Drawing
{
    public static class DbiControlPaint
    {
        /// <summary>
        /// Solid fills with the first colour; GradientH_To runs from the first colour at the left
        /// to the second at the right. Empty colours draw nothing.
        /// </summary>
        public static void DrawBackground(Graphics graphics, Rectangle rect, Color color, Color colorTo, enumFillType fillType)
        {
            if (rect.Width <= 0 || rect.Height <= 0 || color.IsEmpty)
            {
                return;
            }
            if (fillType == enumFillType.enumFillType_GradientH_To && !colorTo.IsEmpty && colorTo != color)
            {
                using (Brush brush = new LinearGradientBrush(new Rectangle(rect.X - 1, rect.Y, rect.Width + 2, rect.Height), color, colorTo, LinearGradientMode.Horizontal))
                {
                    graphics.FillRectangle(brush, rect);
                }
                return;
            }
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Curved: rounded corners; Custom: corners cut by 2 px; otherwise a plain rectangle.
        /// </summary>
        public static void DrawBorder(Graphics graphics, enumBorderType borderType, Color color, Rectangle rect)
        {
            if (rect.Width <= 1 || rect.Height <= 1 || color.IsEmpty || color.A == 0)
            {
                return;
            }
            int r = rect.Right - 1;
            int b = rect.Bottom - 1;
            using (Pen pen = new Pen(color))
            {
                switch (borderType)
                {
                    case enumBorderType.enumBorderType_Curved:
                        using (GraphicsPath path = new GraphicsPath())
                        {
                            int d = Math.Min(6, Math.Min(rect.Width, rect.Height) - 1);
                            path.AddArc(rect.X, rect.Y, d, d, 180, 90);
                            path.AddArc(r - d, rect.Y, d, d, 270, 90);
                            path.AddArc(r - d, b - d, d, d, 0, 90);
                            path.AddArc(rect.X, b - d, d, d, 90, 90);
                            path.CloseFigure();
                            graphics.DrawPath(pen, path);
                        }
                        break;
                    case enumBorderType.enumBorderType_Custom:
                        graphics.DrawPolygon(pen, new Point[]
                        {
                            new Point(rect.X + 2, rect.Y), new Point(r - 2, rect.Y), new Point(r, rect.Y + 2), new Point(r, b - 2),
                            new Point(r - 2, b), new Point(rect.X + 2, b), new Point(rect.X, b - 2), new Point(rect.X, rect.Y + 2),
                        });
                        break;
                    default:
                        graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        break;
                }
            }
        }
    }
}
