// Stand-in for dbiSchedule of the Dbi scheduling library. This file: mouse, keyboard and
// drop handling and the events they raise. A left press on a bar raises TimeBarClick and
// BeforeTimeBarSelect; dragging its middle moves it (DragStatus reports Sizing meanwhile),
// dragging an edge sizes it (TimeBarSizing on each move), dragging over a row's empty part
// draws a new bar, and dragging with Ctrl from one bar to another links or unlinks them. On
// release the Before* event is raised, then the change is made and the After* event raised.
// Delete removes the selected bars.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Dbi.Drawing;
using Dbi.WinControl;

namespace Dbi.WinControl.Schedule
{
    public partial class dbiSchedule
    {
        private enum DragMode
        {
            None,
            Move,
            SizeStart,
            SizeEnd,
            Create,
            Link,
        }

        private DragMode m_DragMode = DragMode.None;
        private bool m_bDragMoved;
        private Point m_DragOrigin;
        private dbiTimeBarItem m_DragBar;
        private dbiScheduleItem m_DragItem;
        private dbiScheduleItem m_DragTargetItem;
        private DateTime m_DragStart;
        private DateTime m_DragEnd;
        private Point m_DragPoint;
        private string m_sTip;

        /// <summary>
        /// Sizing while a bar is being dragged to a new place, None otherwise.
        /// </summary>
        public enumDragStatus DragStatus()
        {
            return (m_DragMode == DragMode.Move && m_bDragMoved) ? enumDragStatus.enumDragStatus_Sizing : enumDragStatus.enumDragStatus_None;
        }

        /// <summary>
        /// Asks the handlers whether the bar may change its selection to bSelect and applies it.
        /// </summary>
        public void FireBeforeTimeBarSelect(dbiTimeBarItem timeBar, dbiScheduleItem item, int nBarIndex, bool bSelect)
        {
            BeforeTimeBarSelectEventArgs e = new BeforeTimeBarSelectEventArgs { BarIndex = nBarIndex, ScheduleItem = item, TimeBarItem = timeBar };
            if (BeforeTimeBarSelect != null)
            {
                BeforeTimeBarSelect(this, e);
            }
            if (e.AllowSelect)
            {
                timeBar.IsSelected = bSelect;
            }
        }

        private void RaiseControlError(Exception ex)
        {
            if (ControlError != null)
            {
                ControlError(this, new ControlErrorEventArgs { Error = ex.HResult, Message = ex.Message });
            }
        }

        private DateTime Snap(DateTime time)
        {
            if (!SnapToGrid || GridFrequency <= 0)
            {
                return time;
            }
            double dMinutes = Math.Round((time - Schedule.Start).TotalMinutes / GridFrequency) * GridFrequency;
            return Schedule.Start.AddMinutes(dMinutes);
        }

        private static bool Editable(dbiScheduleItem item, dbiTimeBarItem bar)
        {
            return !item.ReadOnly && (bar == null || !bar.ReadOnly);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            try
            {
                dbiScheduleItem item = ItemAt(e.X, e.Y);
                if (item == null)
                {
                    return;
                }
                if (e.X < ScheduleXCoor())
                {
                    ListMouseDown(item, e);
                    return;
                }
                TimeBarItemCollection bars = TimeBarsAt(e.X, e.Y);
                if (bars.Count > 0)
                {
                    dbiTimeBarItem bar = bars[bars.Count - 1];
                    int nIndex = item.TimeBars.IndexOf(bar);
                    if (TimeBarClick != null)
                    {
                        TimeBarClick(this, new TimeBarClickEventArgs { BarIndex = nIndex, ScheduleItem = item, TimeBarItem = bar, X = e.X, Y = e.Y, Button = e.Button });
                    }
                    if (e.Button != MouseButtons.Left)
                    {
                        return;
                    }
                    FireBeforeTimeBarSelect(bar, item, nIndex, !bar.IsSelected);
                    BeginDrag(item, bar, e);
                }
                else if (e.Button == MouseButtons.Left && AllowNewBars && Editable(item, null) && (item.MaxTimeBars <= 0 || item.TimeBars.Count < item.MaxTimeBars))
                {
                    m_DragMode = DragMode.Create;
                    m_DragItem = item;
                    m_DragOrigin = e.Location;
                    m_DragStart = m_DragEnd = Snap(DateTimeAt(e.X));
                }
            }
            catch (Exception ex)
            {
                RaiseControlError(ex);
            }
        }

        private void ListMouseDown(dbiScheduleItem item, MouseEventArgs e)
        {
            int nBoxLeft = item.Level * 14 + 2 - m_HScrollBarList.Value;
            if (item.Items.Count > 0 && e.X >= nBoxLeft && e.X < nBoxLeft + 10)
            {
                if (item.IsExpanded)
                {
                    item.Collapse();
                }
                else
                {
                    item.Expand();
                }
                return;
            }
            item.Selected = !item.Selected;
            OnChange(new ChangeEventArgs { Item = item });
            if (ListClick != null)
            {
                ListClick(this, new ListClickEventArgs { ScheduleItem = item });
            }
        }

        private void BeginDrag(dbiScheduleItem item, dbiTimeBarItem bar, MouseEventArgs e)
        {
            m_DragItem = m_DragTargetItem = item;
            m_DragBar = bar;
            m_DragOrigin = e.Location;
            m_DragStart = bar.Start;
            m_DragEnd = bar.End;
            m_bDragMoved = false;
            Rectangle rect = TimeBarsAreaOf(item, bar);
            if ((ModifierKeys & Keys.Control) != 0)
            {
                m_DragMode = DragMode.Link;
            }
            else if (!Editable(item, bar))
            {
                m_DragMode = DragMode.None;
            }
            else if (AllowResizeBars && e.X <= rect.Left + 3)
            {
                m_DragMode = DragMode.SizeStart;
            }
            else if (AllowResizeBars && e.X >= rect.Right - 4)
            {
                m_DragMode = DragMode.SizeEnd;
            }
            else if (AllowHorzMoves || AllowVertMoves)
            {
                m_DragMode = DragMode.Move;
            }
        }

        private Rectangle TimeBarsAreaOf(dbiScheduleItem item, dbiTimeBarItem bar)
        {
            View view = ScreenView();
            foreach (Row row in Rows(view))
            {
                if (row.Node == item)
                {
                    return BarRect(view, bar, row);
                }
            }
            return Rectangle.Empty;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (m_DragMode != DragMode.None && e.Button == MouseButtons.Left)
                {
                    DragTo(e);
                }
            }
            catch (Exception ex)
            {
                RaiseControlError(ex);
            }
            base.OnMouseMove(e);
        }

        private void DragTo(MouseEventArgs e)
        {
            m_bDragMoved |= (e.X != m_DragOrigin.X) || (e.Y != m_DragOrigin.Y);
            m_DragPoint = e.Location;
            TimeSpan delta = DateTimeAt(e.X) - DateTimeAt(m_DragOrigin.X);
            BeforeToolTipsEventArgs tips = null;
            switch (m_DragMode)
            {
                case DragMode.Move:
                    if (AllowHorzMoves)
                    {
                        m_DragStart = Snap(m_DragBar.Start + delta);
                        m_DragEnd = m_DragStart + (m_DragBar.End - m_DragBar.Start);
                    }
                    dbiScheduleItem target = ItemAt(e.X, e.Y);
                    m_DragTargetItem = (AllowVertMoves && target != null && !target.ReadOnly) ? target : m_DragItem;
                    tips = EditTips();
                    break;
                case DragMode.SizeStart:
                case DragMode.SizeEnd:
                    if (m_DragMode == DragMode.SizeStart)
                    {
                        m_DragStart = Snap(m_DragBar.Start + delta);
                        if (m_DragStart > m_DragEnd)
                        {
                            m_DragStart = m_DragEnd;
                        }
                    }
                    else
                    {
                        m_DragEnd = Snap(m_DragBar.End + delta);
                        if (m_DragEnd < m_DragStart)
                        {
                            m_DragEnd = m_DragStart;
                        }
                    }
                    if (TimeBarSizing != null)
                    {
                        TimeBarSizing(this, new TimeBarSizingEventArgs { BarIndex = m_DragItem.TimeBars.IndexOf(m_DragBar), ScheduleItem = m_DragItem, TimeBarItem = m_DragBar, Start = m_DragStart, End = m_DragEnd });
                    }
                    tips = EditTips();
                    break;
                case DragMode.Create:
                    m_DragEnd = Snap(DateTimeAt(e.X));
                    if (TipsOnCreateBar)
                    {
                        DateTime start = (m_DragStart < m_DragEnd) ? m_DragStart : m_DragEnd;
                        DateTime end = (m_DragStart < m_DragEnd) ? m_DragEnd : m_DragStart;
                        tips = new BeforeToolTipsEventArgs { TipsType = enumTipsType.enumTipsType_CreateBar, BarIndex = -1, ScheduleItem = m_DragItem };
                        tips.Text = "From : " + start.ToString("g") + "\nTo : " + end.ToString("g");
                    }
                    break;
            }
            m_sTip = null;
            if (tips != null)
            {
                if (BeforeToolTips != null)
                {
                    BeforeToolTips(this, tips);
                }
                if (tips.Display)
                {
                    m_sTip = tips.Text;
                }
            }
            Invalidate();
        }

        private BeforeToolTipsEventArgs EditTips()
        {
            BeforeToolTipsEventArgs tips = new BeforeToolTipsEventArgs { TipsType = enumTipsType.enumTipsType_EditEnd, BarIndex = m_DragItem.TimeBars.IndexOf(m_DragBar), ScheduleItem = m_DragItem, TimeBarItem = m_DragBar };
            tips.Text = "From : " + m_DragStart.ToString("g") + "\nTo : " + m_DragEnd.ToString("g") + "\nChange : " + (m_DragEnd - m_DragStart).ToString();
            return tips;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left && m_bDragMoved || m_DragMode == DragMode.Create)
                {
                    EndDrag(e);
                }
            }
            catch (Exception ex)
            {
                RaiseControlError(ex);
            }
            m_DragMode = DragMode.None;
            m_bDragMoved = false;
            m_DragBar = null;
            m_sTip = null;
            Invalidate();
            base.OnMouseUp(e);
        }

        private void EndDrag(MouseEventArgs e)
        {
            switch (m_DragMode)
            {
                case DragMode.Move:
                    if (m_DragStart == m_DragBar.Start && m_DragTargetItem == m_DragItem)
                    {
                        return;
                    }
                    BeforeTimeBarMoveEventArgs move = new BeforeTimeBarMoveEventArgs { ScheduleItemFrom = m_DragItem, ScheduleItemTo = m_DragTargetItem, TimeBarItem = m_DragBar, Vertical = m_DragTargetItem != m_DragItem, BarIndex = m_DragItem.TimeBars.IndexOf(m_DragBar) };
                    if (BeforeTimeBarMove != null)
                    {
                        BeforeTimeBarMove(this, move);
                    }
                    if (!move.AllowMove)
                    {
                        return;
                    }
                    m_DragBar.Start = m_DragStart;
                    m_DragBar.End = m_DragEnd;
                    if (move.Vertical)
                    {
                        m_DragItem.TimeBars.RemoveAt(m_DragItem.TimeBars.IndexOf(m_DragBar));
                        m_DragTargetItem.TimeBars.Add(m_DragBar);
                    }
                    if (AfterTimeBarMoved != null)
                    {
                        AfterTimeBarMoved(this, new AfterTimeBarMovedEventArgs { ScheduleItemFrom = m_DragItem, ScheduleItemTo = m_DragTargetItem, TimeBarItem = m_DragBar, Vertical = move.Vertical, BarIndex = m_DragTargetItem.TimeBars.IndexOf(m_DragBar) });
                    }
                    break;
                case DragMode.SizeStart:
                case DragMode.SizeEnd:
                    int nIndex = m_DragItem.TimeBars.IndexOf(m_DragBar);
                    BeforeTimeBarSizeEventArgs size = new BeforeTimeBarSizeEventArgs { BarIndex = nIndex, ScheduleItem = m_DragItem, TimeBarItem = m_DragBar, Start = m_DragStart, End = m_DragEnd };
                    if (BeforeTimeBarSize != null)
                    {
                        BeforeTimeBarSize(this, size);
                    }
                    if (size.AllowSize)
                    {
                        m_DragBar.Start = m_DragStart;
                        m_DragBar.End = m_DragEnd;
                        if (AfterTimeBarSized != null)
                        {
                            AfterTimeBarSized(this, new AfterTimeBarSizedEventArgs { BarIndex = nIndex, ScheduleItem = m_DragItem, TimeBarItem = m_DragBar });
                        }
                    }
                    break;
                case DragMode.Create:
                    DateTime start = (m_DragStart < m_DragEnd) ? m_DragStart : m_DragEnd;
                    DateTime end = (m_DragStart < m_DragEnd) ? m_DragEnd : m_DragStart;
                    if (end - start < MinBarTime || end == start)
                    {
                        return;
                    }
                    InsertBar(m_DragItem, new dbiTimeBarItem { Start = start, End = end }, null);
                    break;
                case DragMode.Link:
                    dbiScheduleItem item = ItemAt(e.X, e.Y);
                    TimeBarItemCollection bars = TimeBarsAt(e.X, e.Y);
                    if (item != null && bars.Count > 0 && bars[bars.Count - 1] != m_DragBar)
                    {
                        LinkOrUnlink(m_DragBar, bars[bars.Count - 1]);
                    }
                    break;
            }
        }

        /// <summary>
        /// BeforeTimeBarInsert (or BeforeTimeBarDrop for a drop), then the bar is added and
        /// AfterTimeBarInserted (then AfterTimeBarDrop) raised.
        /// </summary>
        private void InsertBar(dbiScheduleItem item, dbiTimeBarItem bar, DragEventArgs drgevent)
        {
            if (drgevent == null)
            {
                BeforeTimeBarInsertEventArgs insert = new BeforeTimeBarInsertEventArgs { BarIndex = -1, ScheduleItem = item, TimeBarItem = bar };
                if (BeforeTimeBarInsert != null)
                {
                    BeforeTimeBarInsert(this, insert);
                }
                if (!insert.AllowInsert)
                {
                    return;
                }
            }
            else
            {
                BeforeTimeBarDropEventArgs drop = new BeforeTimeBarDropEventArgs { BarIndex = -1, ScheduleItem = item, TimeBarItem = bar, drgevent = drgevent };
                if (BeforeTimeBarDrop != null)
                {
                    BeforeTimeBarDrop(this, drop);
                }
                if (!drop.AllowDrop)
                {
                    return;
                }
            }
            int nIndex = item.TimeBars.Add(bar);
            if (AfterTimeBarInserted != null)
            {
                AfterTimeBarInserted(this, new AfterTimeBarInsertedEventArgs { BarIndex = nIndex, ScheduleItem = item, TimeBarItem = bar, WasDropped = drgevent != null });
            }
            if (drgevent != null && AfterTimeBarDrop != null)
            {
                AfterTimeBarDrop(this, new AfterTimeBarDropEventArgs { BarIndex = nIndex, ScheduleItem = item, TimeBarItem = bar, drgevent = drgevent });
            }
        }

        private void LinkOrUnlink(dbiTimeBarItem from, dbiTimeBarItem to)
        {
            int nLink = m_Links.LinkIndex(from, to);
            if (nLink >= 0)
            {
                dbiLinkItem link = m_Links[nLink];
                BeforeTimeBarUnlinkEventArgs unlink = new BeforeTimeBarUnlinkEventArgs { Link = link };
                if (BeforeTimeBarUnlink != null)
                {
                    BeforeTimeBarUnlink(this, unlink);
                }
                if (unlink.AllowUnlink)
                {
                    m_Links.RemoveAt(nLink);
                    if (AfterTimeBarUnlinked != null)
                    {
                        AfterTimeBarUnlinked(this, new AfterTimeBarUnlinkedEventArgs { Link = link });
                    }
                }
                return;
            }
            dbiLinkItem newLink = new dbiLinkItem(from, to);
            BeforeTimeBarLinkEventArgs linkArgs = new BeforeTimeBarLinkEventArgs { Link = newLink };
            if (BeforeTimeBarLink != null)
            {
                BeforeTimeBarLink(this, linkArgs);
            }
            if (linkArgs.AllowLink)
            {
                m_Links.Add(newLink);
                if (AfterTimeBarLinked != null)
                {
                    AfterTimeBarLinked(this, new AfterTimeBarLinkedEventArgs { Link = newLink });
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            dbiScheduleItem item = ItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }
            if (e.X < ScheduleXCoor())
            {
                if (ListDoubleClick != null)
                {
                    ListDoubleClick(this, new ListDoubleClickEventArgs { ScheduleItem = item });
                }
                return;
            }
            TimeBarItemCollection bars = TimeBarsAt(e.X, e.Y);
            if (bars.Count > 0 && TimeBarDoubleClick != null)
            {
                dbiTimeBarItem bar = bars[bars.Count - 1];
                TimeBarDoubleClick(this, new TimeBarDoubleClickEventArgs { BarIndex = item.TimeBars.IndexOf(bar), ScheduleItem = item, TimeBarItem = bar });
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }
            List<KeyValuePair<dbiScheduleItem, dbiTimeBarItem>> selected = new List<KeyValuePair<dbiScheduleItem, dbiTimeBarItem>>();
            foreach (dbiNodeItem node in VisibleNodes())
            {
                dbiScheduleItem item = node as dbiScheduleItem;
                if (item == null)
                {
                    continue;
                }
                foreach (dbiTimeBarItem bar in item.TimeBars)
                {
                    if (bar.IsSelected && Editable(item, bar))
                    {
                        selected.Add(new KeyValuePair<dbiScheduleItem, dbiTimeBarItem>(item, bar));
                    }
                }
            }
            foreach (KeyValuePair<dbiScheduleItem, dbiTimeBarItem> pair in selected)
            {
                int nIndex = pair.Key.TimeBars.IndexOf(pair.Value);
                BeforeTimeBarRemoveEventArgs remove = new BeforeTimeBarRemoveEventArgs { BarIndex = nIndex, ScheduleItem = pair.Key, TimeBarItem = pair.Value };
                if (BeforeTimeBarRemove != null)
                {
                    BeforeTimeBarRemove(this, remove);
                }
                if (remove.AllowRemoval)
                {
                    pair.Key.TimeBars.RemoveAt(nIndex);
                    if (AfterTimeBarRemoved != null)
                    {
                        AfterTimeBarRemoved(this, new AfterTimeBarRemovedEventArgs { BarIndex = nIndex, ScheduleItem = pair.Key });
                    }
                }
            }
        }

        /// <summary>
        /// A drop on the list raises DropList for the row; a drop on a row's timeline makes a
        /// bar of one unit at the drop point.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            try
            {
                Point point = PointToClient(new Point(drgevent.X, drgevent.Y));
                dbiScheduleItem item = ItemAt(point.X, point.Y);
                if (item == null)
                {
                    return;
                }
                if (point.X < ScheduleXCoor())
                {
                    OnDropList(new DropListEventArgs { Item = item });
                    return;
                }
                DateTime start = Snap(DateTimeAt(point.X));
                InsertBar(item, new dbiTimeBarItem { Start = start, End = start.AddHours(HoursPerUnit) }, drgevent);
            }
            catch (Exception ex)
            {
                RaiseControlError(ex);
            }
        }

        /// <summary>
        /// The dragged bar's new place as a dashed outline, and the tip text beside the mouse.
        /// </summary>
        private void PaintDragAndTip(Graphics g)
        {
            if (m_DragMode == DragMode.None || !m_bDragMoved && m_DragMode != DragMode.Create)
            {
                return;
            }
            View view = ScreenView();
            foreach (Row row in Rows(view))
            {
                dbiScheduleItem target = (m_DragMode == DragMode.Move) ? m_DragTargetItem : m_DragItem;
                if (row.Node == target && m_DragMode != DragMode.Link)
                {
                    DateTime start = (m_DragStart < m_DragEnd) ? m_DragStart : m_DragEnd;
                    DateTime end = (m_DragStart < m_DragEnd) ? m_DragEnd : m_DragStart;
                    int x1 = view.XOf(start);
                    using (Pen pen = new Pen(SystemColors.ControlText) { DashStyle = DashStyle.Dash })
                    {
                        g.DrawRectangle(pen, x1, row.Top + 3, Math.Max(1, view.XOf(end) - x1), row.Height - 7);
                    }
                }
            }
            if (m_DragMode == DragMode.Link)
            {
                g.DrawLine(SystemPens.ControlText, m_DragOrigin, m_DragPoint);
            }
            if (!string.IsNullOrEmpty(m_sTip))
            {
                Font font = TipsFont ?? Font;
                SizeF size = g.MeasureString(m_sTip, font);
                Rectangle rect = new Rectangle(m_DragPoint.X + 12, m_DragPoint.Y + 12, (int)size.Width + 6, (int)size.Height + 4);
                DbiControlPaint.DrawBackground(g, rect, TipsBackColor, Pick(TipsBackColorTo, TipsBackColor), enumFillType.enumFillType_GradientH_To);
                using (Pen pen = new Pen(Pick(TipsBorderColor, SystemColors.InfoText)))
                using (Brush brush = new SolidBrush(TipsForeColor))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                    g.DrawString(m_sTip, font, brush, rect.X + 3, rect.Y + 2);
                }
            }
        }
    }
}
