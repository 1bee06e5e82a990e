// Stand-in for dbiSchedule of the Dbi scheduling library. This file: plain drawing of the
// list, the ruler, colour areas, rows, bars and links, on screen and on a printed page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using Dbi.Drawing;
using Dbi.WinControl;

namespace Dbi.WinControl.Schedule
{
    public partial class dbiSchedule
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                UpdateScrollBars();
                PaintSchedule(e.Graphics, ScreenView());
                PaintDragAndTip(e.Graphics);
            }
            catch (Exception ex)
            {
                RaiseControlError(ex);
            }
        }

        private static bool IsSet(Color color)
        {
            return !color.IsEmpty && color.A != 0;
        }

        private static Color Pick(Color color, Color fallback)
        {
            return IsSet(color) ? color : fallback;
        }

        private static string FormatTime(DateTime time, string sFormat)
        {
            if (string.IsNullOrEmpty(sFormat))
            {
                sFormat = "d";
            }
            // A custom format of one letter needs a leading % to not be read as a standard one.
            if (sFormat.Length == 1 && "dDfFgGmMoOrRsStTuUyY".IndexOf(sFormat[0]) < 0)
            {
                sFormat = "%" + sFormat;
            }
            return time.ToString(sFormat, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Draws the whole schedule with its top left corner at 0,0 of the graphics.
        /// </summary>
        internal void PaintSchedule(Graphics g, View view)
        {
            dbiScheduleObject schedule = Schedule;
            Rectangle timeline = new Rectangle(view.ListWidth, 0, Math.Max(0, view.Width - view.ListWidth), view.Bottom);
            using (Brush back = new SolidBrush(Pick(schedule.BackColor, BackColor)))
            {
                g.FillRectangle(back, 0, 0, view.Width, view.Bottom);
            }
            Dictionary<dbiTimeBarItem, Rectangle> barRects = new Dictionary<dbiTimeBarItem, Rectangle>();
            Region oldClip = g.Clip;
            g.SetClip(new Rectangle(timeline.X, view.Top, timeline.Width, Math.Max(0, view.Bottom - view.Top)));
            PaintDays(g, view, timeline);
            foreach (dbiCustomArea area in m_CustomAreas)
            {
                PaintArea(g, view, area, view.Top, view.Bottom - view.Top);
            }
            foreach (Row row in Rows(view))
            {
                PaintRowTimeline(g, view, row, barRects);
            }
            PaintLinks(g, barRects);
            if (CurrentTimeLine)
            {
                int x = view.XOf(DateTime.Now);
                using (Pen pen = new Pen(CurrentTimeColor))
                {
                    g.DrawLine(pen, x, view.Top, x, view.Bottom);
                }
            }
            g.Clip = oldClip;
            PaintRuler(g, view, timeline);
            PaintList(g, view);
            g.DrawLine(SystemPens.ControlDark, view.ListWidth - 1, 0, view.ListWidth - 1, view.Bottom);
        }

        /// <summary>
        /// Weekend days, then the time lines every TimeLineBreak units.
        /// </summary>
        private void PaintDays(Graphics g, View view, Rectangle timeline)
        {
            dbiScheduleObject schedule = Schedule;
            DateTime last = view.TimeAt(timeline.Right);
            if (IsSet(schedule.WeekendColor))
            {
                using (Brush brush = new SolidBrush(schedule.WeekendColor))
                {
                    for (DateTime day = view.First.Date; day < last; day = day.AddDays(1))
                    {
                        if (m_WeekendDays.Contains(day.DayOfWeek))
                        {
                            int x1 = view.XOf(day);
                            g.FillRectangle(brush, x1, view.Top, view.XOf(day.AddDays(1)) - x1, view.Bottom - view.Top);
                        }
                    }
                }
            }
            if (schedule.DisplayTimeLines)
            {
                using (Pen pen = new Pen(Pick(schedule.TimeLineColor, SystemColors.ControlLight)))
                {
                    foreach (KeyValuePair<int, DateTime> unit in Units(view, timeline, Math.Max(1, schedule.TimeLineBreak)))
                    {
                        int x = view.XOf(unit.Value);
                        g.DrawLine(pen, x, view.Top, x, view.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// The units from the schedule's Start that begin inside the timeline, every nStep
        /// units: unit index and its time.
        /// </summary>
        private IEnumerable<KeyValuePair<int, DateTime>> Units(View view, Rectangle timeline, int nStep)
        {
            DateTime start = Schedule.Start;
            int nFirst = (int)Math.Floor((view.TimeAt(timeline.Left) - start).TotalHours / view.HoursPerUnit);
            nFirst -= ((nFirst % nStep) + nStep) % nStep;
            for (int nUnit = nFirst; ; nUnit += nStep)
            {
                DateTime time = start.AddHours(nUnit * view.HoursPerUnit);
                if (view.XOf(time) >= timeline.Right)
                {
                    yield break;
                }
                yield return new KeyValuePair<int, DateTime>(nUnit, time);
            }
        }

        private void PaintArea(Graphics g, View view, dbiCustomArea area, int nTop, int nHeight)
        {
            int x1 = view.XOf(area.Start);
            int x2 = view.XOf(area.End);
            if (x2 > x1 && nHeight > 0)
            {
                enumFillType fillType = (area.FillType == enumFillType.enumFillType_Unknown) ? enumFillType.enumFillType_Solid : area.FillType;
                DbiControlPaint.DrawBackground(g, new Rectangle(x1, nTop, x2 - x1, nHeight), area.BackColor, Pick(area.BackColorTo, area.BackColor), fillType);
            }
        }

        private void PaintRowTimeline(Graphics g, View view, Row row, Dictionary<dbiTimeBarItem, Rectangle> barRects)
        {
            dbiScheduleItem item = row.Node as dbiScheduleItem;
            Rectangle rowRect = new Rectangle(view.ListWidth, row.Top, view.Width - view.ListWidth, row.Height);
            if (AlternateColor && AlternateItems > 0)
            {
                Color color = ((row.Index / AlternateItems) % 2 == 0) ? AltColorEven : AltColorOdd;
                if (IsSet(color))
                {
                    using (Brush brush = new SolidBrush(color))
                    {
                        g.FillRectangle(brush, rowRect);
                    }
                }
            }
            if (item == null)
            {
                return;
            }
            foreach (dbiCustomArea area in item.CustomAreas)
            {
                PaintArea(g, view, area, row.Top, row.Height);
            }
            if (HorzGridLines)
            {
                Color gridColor = Pick(item.HorzGridColor, Pick(Schedule.ScheduleLineColor, SystemColors.ControlLight));
                using (Pen pen = new Pen(gridColor, Math.Max(1, item.HorzGridWidth)))
                {
                    g.DrawLine(pen, rowRect.Left, rowRect.Bottom - 1, rowRect.Right, rowRect.Bottom - 1);
                }
            }
            foreach (dbiTimeBarItem bar in item.TimeBars)
            {
                Rectangle rect = BarRect(view, bar, row);
                barRects[bar] = rect;
                if (rect.Right < view.ListWidth || rect.Left > view.Width)
                {
                    continue;
                }
                PaintBar(g, bar, rect);
            }
        }

        private void PaintBar(Graphics g, dbiTimeBarItem bar, Rectangle rect)
        {
            if (UserDrawnBar != null)
            {
                UserDrawnBar(this, new UserDrawnBarEventArgs { Graphics = g, Rect = rect, TimeBarItem = bar });
            }
            dbiTimeBarStyle style = (bar.Style >= 0 && bar.Style < m_TimeBarStyles.Count) ? m_TimeBarStyles[bar.Style] : null;
            Color back = Pick(bar.BackColor, (style != null) ? Pick(style.BackColor, TimeBarBackColor) : TimeBarBackColor);
            Color backTo = Pick(bar.BackColorTo, (style != null) ? Pick(style.BackColorTo, TimeBarBackColorTo) : TimeBarBackColorTo);
            Color fore = Pick(bar.ForeColor, SystemColors.ControlText);
            Color border = Pick(bar.BorderColor, (style != null) ? Pick(style.BorderColor, TimeBarBorderColor) : TimeBarBorderColor);
            if (bar.IsSelected)
            {
                back = BarSelectBackColor;
                backTo = Pick(BarSelectBackColorTo, back);
                fore = BarSelectForeColor;
                border = Pick(BarSelectBorderColor, border);
            }
            if (bar.FillType == enumFillType.enumFillType_Hatch && !bar.IsSelected)
            {
                using (Brush brush = new HatchBrush(bar.HatchStyle, backTo, back))
                {
                    g.FillRectangle(brush, rect);
                }
            }
            else
            {
                enumFillType fillType = (bar.FillType == enumFillType.enumFillType_Unknown || bar.FillType == enumFillType.enumFillType_Hatch) ? enumFillType.enumFillType_Solid : bar.FillType;
                DbiControlPaint.DrawBackground(g, rect, back, backTo, fillType);
            }
            enumBorderType borderType = (TimeBarBorderType == enumBorderType.enumBorderType_Unknown) ? bar.BorderType : TimeBarBorderType;
            DbiControlPaint.DrawBorder(g, borderType, border, rect);
            if (!string.IsNullOrEmpty(bar.Text))
            {
                Font font = ((style != null) ? style.Font : null) ?? TimeBarFont ?? Font;
                Rectangle textRect = rect;
                if (style != null)
                {
                    textRect.Offset(style.TextOffset);
                }
                StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.Alignment = (bar.TextAlign == dbiTimeBarItem.enumTextAlign.enumTextAlign_Center) ? StringAlignment.Center
                    : (bar.TextAlign == dbiTimeBarItem.enumTextAlign.enumTextAlign_Right) ? StringAlignment.Far : StringAlignment.Near;
                using (Brush brush = new SolidBrush(fore))
                {
                    g.DrawString(bar.Text, font, brush, textRect, format);
                }
            }
            if (UserDrawnBarAfter != null)
            {
                UserDrawnBarAfter(this, new UserDrawnBarAfterEventArgs { Graphics = g, Rect = rect, TimeBarItem = bar, MapArea = false });
            }
        }

        /// <summary>
        /// A link runs from the right end of its first bar to the left end of the second, with an
        /// arrow head.
        /// </summary>
        private void PaintLinks(Graphics g, Dictionary<dbiTimeBarItem, Rectangle> barRects)
        {
            using (Pen pen = new Pen(SystemColors.ControlDarkDark))
            {
                pen.CustomEndCap = new AdjustableArrowCap(4, 4);
                foreach (dbiLinkItem link in m_Links)
                {
                    Rectangle from;
                    Rectangle to;
                    if (!barRects.TryGetValue(link.TimeBarFrom, out from) || !barRects.TryGetValue(link.TimeBarTo, out to))
                    {
                        continue;
                    }
                    int xMid = from.Right + 6;
                    Point[] points =
                    {
                        new Point(from.Right, from.Top + from.Height / 2),
                        new Point(xMid, from.Top + from.Height / 2),
                        new Point(xMid, to.Top + to.Height / 2),
                        new Point(to.Left, to.Top + to.Height / 2),
                    };
                    g.DrawLines(pen, points);
                }
            }
        }

        /// <summary>
        /// The ruler's upper line names the day (hour type), week (WeekText) or month (the
        /// others); the lower line labels the units, each label passed through ValuePoint.
        /// </summary>
        private void PaintRuler(Graphics g, View view, Rectangle timeline)
        {
            dbiScheduleObject schedule = Schedule;
            Font font = RulerFontOrDefault;
            int nLine = view.Top / 2;
            Rectangle ruler = new Rectangle(timeline.X, 0, timeline.Width, view.Top);
            if (ruler.Width <= 0 || ruler.Height <= 0)
            {
                return;
            }
            Color back = Pick(schedule.RulerBackColor, SystemColors.Control);
            DbiControlPaint.DrawBackground(g, ruler, back, Pick(schedule.RulerBackColorTo, back), enumFillType.enumFillType_GradientH_To);
            Region oldClip = g.Clip;
            g.SetClip(ruler);
            using (Brush text = new SolidBrush(Pick(schedule.RulerForeColor, SystemColors.ControlText)))
            using (Pen line = new Pen(Pick(schedule.RulerLineColor, SystemColors.ControlDark)))
            {
                g.DrawLine(line, ruler.Left, nLine, ruler.Right, nLine);
                g.DrawLine(line, ruler.Left, ruler.Bottom - 1, ruler.Right, ruler.Bottom - 1);
                // Upper line.
                DateTime last = view.TimeAt(timeline.Right);
                DateTime group = GroupStart(view.TimeAt(timeline.Left));
                while (group < last)
                {
                    DateTime next = NextGroup(group);
                    int x1 = view.XOf(group);
                    int x2 = view.XOf(next);
                    g.DrawLine(line, x1, 0, x1, nLine);
                    g.DrawString(GroupText(group), font, text, new RectangleF(Math.Max(x1, ruler.Left) + 2, 2, Math.Max(0, x2 - Math.Max(x1, ruler.Left) - 2), nLine - 2));
                    group = next;
                }
                // Lower line: one label every TimeLineBreak units, more apart if they would not fit.
                int nStep = Math.Max(1, schedule.TimeLineBreak);
                int nLabelWidth = (int)g.MeasureString(HourUnits ? "00:00" : "00", font).Width + 4;
                while (nStep * view.Distance < nLabelWidth && nStep < 100000)
                {
                    nStep *= 2;
                }
                int nDivisions = Math.Max(1, schedule.RulerDivisions);
                foreach (KeyValuePair<int, DateTime> unit in Units(view, timeline, 1))
                {
                    int x = view.XOf(unit.Value);
                    if (view.Distance / nDivisions >= 3)
                    {
                        for (int nDivision = 1; nDivision < nDivisions; ++nDivision)
                        {
                            int xd = x + nDivision * view.Distance / nDivisions;
                            g.DrawLine(line, xd, ruler.Bottom - 3, xd, ruler.Bottom);
                        }
                    }
                    if (unit.Key % nStep != 0)
                    {
                        continue;
                    }
                    g.DrawLine(line, x, nLine, x, ruler.Bottom);
                    ValuePointEventArgs e = new ValuePointEventArgs();
                    e.Value = unit.Key;
                    e.CurrentTime = unit.Value;
                    e.Text = UnitText(unit.Value);
                    if (ValuePoint != null)
                    {
                        ValuePoint(this, e);
                    }
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    RectangleF labelRect = new RectangleF(x + 2, nLine + 2, nStep * view.Distance - 2, view.Top - nLine - 2);
                    if (schedule.RulerAlign == dbiScheduleObject.enumRulerAlign.enumRulerAlign_HourCenter)
                    {
                        format.Alignment = StringAlignment.Center;
                        labelRect = new RectangleF(x, nLine + 2, view.Distance, view.Top - nLine - 2);
                    }
                    g.DrawString(e.Text ?? string.Empty, font, text, labelRect, format);
                }
            }
            g.Clip = oldClip;
        }

        private DateTime GroupStart(DateTime time)
        {
            switch (Schedule.TimeType)
            {
                case enumTimeType.enumTimeType_Hour:
                    return time.Date;
                case enumTimeType.enumTimeType_WeekText:
                    int nBack = ((int)time.DayOfWeek - (int)Schedule.FirstDayOfWeek + 7) % 7;
                    return time.Date.AddDays(-nBack);
                default:
                    return new DateTime(time.Year, time.Month, 1);
            }
        }

        private DateTime NextGroup(DateTime group)
        {
            switch (Schedule.TimeType)
            {
                case enumTimeType.enumTimeType_Hour:
                    return group.AddDays(1);
                case enumTimeType.enumTimeType_WeekText:
                    return group.AddDays(7);
                default:
                    return group.AddMonths(1);
            }
        }

        private string GroupText(DateTime group)
        {
            dbiScheduleObject schedule = Schedule;
            bool bMonth = schedule.TimeType != enumTimeType.enumTimeType_Hour && schedule.TimeType != enumTimeType.enumTimeType_WeekText;
            if (!bMonth)
            {
                return FormatTime(group, schedule.DateFormat);
            }
            string sMonth = (MonthNames != null && MonthNames.Length >= 12) ? MonthNames[group.Month - 1] : CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(group.Month);
            if (schedule.MonthFormat == dbiScheduleObject.enumMonthFormat.enumMonthFormat_First_Short && sMonth.Length > 0)
            {
                sMonth = sMonth.Substring(0, 1);
            }
            if (schedule.YearFormat == dbiScheduleObject.enumYearFormat.enumYearFormat_Short)
            {
                return sMonth + " " + group.ToString("yy");
            }
            return (schedule.TimeType == enumTimeType.enumTimeType_ShortSCWeekText) ? sMonth : sMonth + " " + group.Year;
        }

        private string UnitText(DateTime time)
        {
            dbiScheduleObject schedule = Schedule;
            if (schedule.TimeType == enumTimeType.enumTimeType_Hour)
            {
                return FormatTime(time, schedule.TimeFormat);
            }
            if (schedule.TimeType == enumTimeType.enumTimeType_WeekText)
            {
                string[] names = (DayNames != null && DayNames.Length >= 7) ? DayNames : CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
                return names[(int)time.DayOfWeek] + " " + time.Day;
            }
            return time.Day.ToString();
        }

        /// <summary>
        /// The list: the ruler title and the column headers above, then a row per node with its
        /// text in the first column, indented by level, with a box for nodes with children.
        /// </summary>
        private void PaintList(Graphics g, View view)
        {
            Rectangle list = new Rectangle(0, 0, view.ListWidth, view.Bottom);
            if (list.Width <= 0)
            {
                return;
            }
            Region oldClip = g.Clip;
            g.SetClip(list);
            Font font = ListFontOrDefault;
            int nLine = view.Top / 2;
            g.FillRectangle(SystemBrushes.Control, 0, 0, list.Width, view.Top);
            if (!string.IsNullOrEmpty(Schedule.RulerTitle))
            {
                g.DrawString(Schedule.RulerTitle, RulerFontOrDefault, SystemBrushes.ControlText, 2, 2);
            }
            int x = -view.ListScroll;
            foreach (dbiColumnItem column in Columns)
            {
                Rectangle header = new Rectangle(x, nLine, column.Width, view.Top - nLine);
                if (header.Width > 0)
                {
                    Color back = Pick(column.BackColor, SystemColors.Control);
                    DbiControlPaint.DrawBackground(g, header, back, Pick(column.BackColorTo, back), enumFillType.enumFillType_GradientH_To);
                    g.DrawRectangle(SystemPens.ControlDark, header.X, header.Y, header.Width - 1, header.Height - 1);
                    using (Brush brush = new SolidBrush(Pick(column.ForeColor, SystemColors.ControlText)))
                    {
                        g.DrawString(column.Text ?? string.Empty, font, brush, new RectangleF(header.X + 2, header.Y + 2, header.Width - 4, header.Height - 2));
                    }
                }
                x += column.Width;
            }
            foreach (Row row in Rows(view))
            {
                PaintListRow(g, view, row, font);
            }
            g.Clip = oldClip;
        }

        private void PaintListRow(Graphics g, View view, Row row, Font font)
        {
            dbiScheduleItem item = row.Node as dbiScheduleItem;
            int x = -view.ListScroll;
            for (int nColumn = 0; nColumn < Math.Max(1, Columns.Count); ++nColumn)
            {
                dbiColumnItem column = (Columns.Count > 0) ? Columns[nColumn] : null;
                int nWidth = (column != null) ? column.Width : view.ListWidth;
                Rectangle cell = new Rectangle(x, row.Top, nWidth, row.Height);
                Color back = (column != null) ? Pick(column.Format.BackColor, SystemColors.Window) : SystemColors.Window;
                Color backTo = (column != null) ? Pick(column.Format.BackColorTo, back) : back;
                Color fore = (column != null) ? Pick(column.Format.ForeColor, SystemColors.WindowText) : SystemColors.WindowText;
                if (item != null && IsSet(item.BackColor))
                {
                    back = backTo = item.BackColor;
                }
                if (item != null && IsSet(item.ForeColor))
                {
                    fore = item.ForeColor;
                }
                if (item != null && item.Selected)
                {
                    back = SelectedBackColor;
                    backTo = Pick(SelectedBackColorTo, back);
                    fore = SelectedForeColor;
                }
                DbiControlPaint.DrawBackground(g, cell, back, backTo, enumFillType.enumFillType_GradientH_To);
                g.DrawLine(SystemPens.ControlLight, cell.Left, cell.Bottom - 1, cell.Right, cell.Bottom - 1);
                if (nColumn == 0 && item != null)
                {
                    int nIndent = row.Node.Level * 14 + 2;
                    if (row.Node.Items.Count > 0)
                    {
                        Rectangle box = new Rectangle(cell.X + nIndent, cell.Y + (cell.Height - 9) / 2, 8, 8);
                        g.DrawRectangle(SystemPens.ControlDark, box);
                        g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                        if (!row.Node.IsExpanded)
                        {
                            g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                        }
                    }
                    nIndent += 12;
                    Font itemFont = item.Font ?? (item.Header ? new Font(font, FontStyle.Bold) : font);
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    using (Brush brush = new SolidBrush(fore))
                    {
                        g.DrawString(item.Text ?? string.Empty, itemFont, brush, new RectangleF(cell.X + nIndent, cell.Y, Math.Max(0, cell.Width - nIndent), cell.Height), format);
                    }
                }
                x += nWidth;
            }
        }
    }
}
