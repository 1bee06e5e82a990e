// Stand-in for dbiSchedule of the Dbi scheduling library: a WinForms control with a list of
// rows at the left and a timeline of time bars at the right, written from the calls of
// ScheduleActiveXCtrl.SchedulerControl. This file: settings, collections, geometry, scrolling.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dbi.WinControl;

namespace Dbi.WinControl.Schedule
{
    public partial class dbiSchedule : DbiListControl
    {
        public delegate void EventAfterTimeBarDropHandler(object sender, AfterTimeBarDropEventArgs e);
        public delegate void EventAfterTimeBarInsertedHandler(object sender, AfterTimeBarInsertedEventArgs e);
        public delegate void EventAfterTimeBarLinkedHandler(object sender, AfterTimeBarLinkedEventArgs e);
        public delegate void EventAfterTimeBarMovedHandler(object sender, AfterTimeBarMovedEventArgs e);
        public delegate void EventAfterTimeBarRemovedHandler(object sender, AfterTimeBarRemovedEventArgs e);
        public delegate void EventAfterTimeBarSizedHandler(object sender, AfterTimeBarSizedEventArgs e);
        public delegate void EventAfterTimeBarUnlinkedHandler(object sender, AfterTimeBarUnlinkedEventArgs e);
        public delegate void EventBeforeTimeBarDropHandler(object sender, BeforeTimeBarDropEventArgs e);
        public delegate void EventBeforeTimeBarInsertHandler(object sender, BeforeTimeBarInsertEventArgs e);
        public delegate void EventBeforeTimeBarLinkHandler(object sender, BeforeTimeBarLinkEventArgs e);
        public delegate void EventBeforeTimeBarMoveHandler(object sender, BeforeTimeBarMoveEventArgs e);
        public delegate void EventBeforeTimeBarRemoveHandler(object sender, BeforeTimeBarRemoveEventArgs e);
        public delegate void EventBeforeTimeBarSelectHandler(object sender, BeforeTimeBarSelectEventArgs e);
        public delegate void EventBeforeTimeBarSizeHandler(object sender, BeforeTimeBarSizeEventArgs e);
        public delegate void EventBeforeTimeBarUnlinkHandler(object sender, BeforeTimeBarUnlinkEventArgs e);
        public delegate void EventBeforeToolTipsHandler(object sender, BeforeToolTipsEventArgs e);
        public delegate void EventControlErrorHandler(object sender, ControlErrorEventArgs e);
        public delegate void EventListClickHandler(object sender, ListClickEventArgs e);
        public delegate void EventListDoubleClickHandler(object sender, ListDoubleClickEventArgs e);
        public delegate void EventScrollBufferResizeHandler(object sender, ScrollBufferResizeArgs e);
        public delegate void EventTimeBarClickHandler(object sender, TimeBarClickEventArgs e);
        public delegate void EventTimeBarDoubleClickHandler(object sender, TimeBarDoubleClickEventArgs e);
        public delegate void EventTimeBarSizingHandler(object sender, TimeBarSizingEventArgs e);
        public delegate void EventUserDrawnBarHandler(object sender, UserDrawnBarEventArgs e);
        public delegate void EventUserDrawnBarAfterHandler(object sender, UserDrawnBarAfterEventArgs e);
        public delegate void EventValuePointHandler(object sender, ValuePointEventArgs e);

        public event EventAfterTimeBarDropHandler AfterTimeBarDrop;
        public event EventAfterTimeBarInsertedHandler AfterTimeBarInserted;
        public event EventAfterTimeBarLinkedHandler AfterTimeBarLinked;
        public event EventAfterTimeBarMovedHandler AfterTimeBarMoved;
        public event EventAfterTimeBarRemovedHandler AfterTimeBarRemoved;
        public event EventAfterTimeBarSizedHandler AfterTimeBarSized;
        public event EventAfterTimeBarUnlinkedHandler AfterTimeBarUnlinked;
        public event EventBeforeTimeBarDropHandler BeforeTimeBarDrop;
        public event EventBeforeTimeBarInsertHandler BeforeTimeBarInsert;
        public event EventBeforeTimeBarLinkHandler BeforeTimeBarLink;
        public event EventBeforeTimeBarMoveHandler BeforeTimeBarMove;
        public event EventBeforeTimeBarRemoveHandler BeforeTimeBarRemove;
        public event EventBeforeTimeBarSelectHandler BeforeTimeBarSelect;
        public event EventBeforeTimeBarSizeHandler BeforeTimeBarSize;
        public event EventBeforeTimeBarUnlinkHandler BeforeTimeBarUnlink;
        public event EventBeforeToolTipsHandler BeforeToolTips;
        public event EventControlErrorHandler ControlError;
        public event EventListClickHandler ListClick;
        public event EventListDoubleClickHandler ListDoubleClick;
        public event EventScrollBufferResizeHandler ScrollBufferResize;
        public event EventTimeBarClickHandler TimeBarClick;
        public event EventTimeBarDoubleClickHandler TimeBarDoubleClick;
        public event EventTimeBarSizingHandler TimeBarSizing;
        public event EventUserDrawnBarHandler UserDrawnBar;
        public event EventUserDrawnBarAfterHandler UserDrawnBarAfter;
        public event EventValuePointHandler ValuePoint;

        private readonly HScrollBar m_HScrollBarList = new HScrollBar();
        private readonly HScrollBar m_HScrollBarSchedule = new HScrollBar();
        private readonly VScrollBar m_VScrollBar = new VScrollBar();
        private readonly List<DayOfWeek> m_WeekendDays = new List<DayOfWeek> { DayOfWeek.Saturday, DayOfWeek.Sunday };
        private readonly TimeBarStyleCollection m_TimeBarStyles = new TimeBarStyleCollection();
        private readonly CustomAreaCollection m_CustomAreas = new CustomAreaCollection();
        private readonly LinkItemCollection m_Links = new LinkItemCollection();
        private readonly ScheduleObjectCollection m_Schedules;
        private readonly dbiScheduleObject m_EmptySchedule = new dbiScheduleObject();
        private int m_nTimeDistance = 60;
        private bool m_bUpdatingScrollBars;
        private int m_nLastBufferUnits = -1;
        private int m_nLastVisibleUnits = -1;

        public dbiSchedule()
        {
            m_Schedules = new ScheduleObjectCollection(this);
            m_TimeBarStyles.m_Changed = ContentChanged;
            m_CustomAreas.m_Changed = ContentChanged;
            m_Links.m_Changed = ContentChanged;
            // The order is part of the contract: list bar, schedule bar, vertical bar.
            Controls.Add(m_HScrollBarList);
            Controls.Add(m_HScrollBarSchedule);
            Controls.Add(m_VScrollBar);
            m_HScrollBarList.ValueChanged += delegate { Invalidate(); };
            m_HScrollBarSchedule.ValueChanged += delegate { Invalidate(); };
            m_VScrollBar.ValueChanged += delegate { Invalidate(); };
            BackColor = SystemColors.Window;
        }

        #region Behaviour and colours kept for the host
        public bool AllowResizeBars { get; set; } = true;
        public bool AllowVertMoves { get; set; } = true;
        public bool AllowHorzMoves { get; set; } = true;
        public bool AllowNewBars { get; set; } = true;
        /// <summary>
        /// Moved and sized bar edges snap to GridFrequency minutes.
        /// </summary>
        public bool SnapToGrid { get; set; }
        public bool PrintFitToPage { get; set; }
        public bool AlternateColor { get; set; }
        public bool AutoDuplicate { get; set; }
        public bool CurrentTimeLine { get; set; }
        public bool HorzGridLines { get; set; } = true;
        public bool TextIntoView { get; set; }
        public bool TipsOnCreateBar { get; set; } = true;
        public bool TipsOnOverBar { get; set; }
        /// <summary>
        /// Pixels per unit when printing; 0 prints at TimeDistance.
        /// </summary>
        public int PrintTimeDistance { get; set; }
        /// <summary>
        /// Rows per colour band when AlternateColor is set.
        /// </summary>
        public int AlternateItems { get; set; } = 1;
        /// <summary>
        /// Minutes of the grid used by SnapToGrid.
        /// </summary>
        public int GridFrequency { get; set; } = 15;
        public int RulerSelectOffset { get; set; }
        public int ItemHeightOffset { get; set; } = 4;
        public Color TipsForeColor { get; set; } = SystemColors.InfoText;
        public Color TipsBackColor { get; set; } = SystemColors.Info;
        public Color TipsBackColorTo { get; set; } = SystemColors.Info;
        public Color TipsBorderColor { get; set; }
        public Color BarSelectForeColor { get; set; } = SystemColors.HighlightText;
        public Color BarSelectBackColor { get; set; } = SystemColors.Highlight;
        public Color BarSelectBackColorTo { get; set; } = SystemColors.Highlight;
        public Color BarSelectBorderColor { get; set; }
        public Color SelectedForeColor { get; set; } = SystemColors.HighlightText;
        public Color SelectedBackColor { get; set; } = SystemColors.Highlight;
        public Color SelectedBackColorTo { get; set; } = SystemColors.Highlight;
        public Color SelectedBorderColor { get; set; }
        public Color AltColorEven { get; set; }
        public Color AltColorOdd { get; set; }
        public Color CurrentTimeColor { get; set; } = Color.Red;
        public Color CurrentTimeColorTo { get; set; }
        public Color GuideSelectColor { get; set; }
        public Color HeaderColor { get; set; }
        public Color MaskColor { get; set; }
        public Color RulerSelectColor { get; set; }
        public Color TimeBarBackColor { get; set; } = Color.SteelBlue;
        public Color TimeBarBackColorTo { get; set; } = Color.SteelBlue;
        public Color TimeBarBorderColor { get; set; } = Color.Black;
        public Color ItemHeaderColor { get; set; }
        public Font TimeBarFont { get; set; }
        public Font TipsFont { get; set; }
        public Font PreColumnFont { get; set; }
        public Font BodyFont { get; set; }
        public Font HeaderFont { get; set; }
        public Font SelectedFont { get; set; }
        public Font TitleFont { get; set; }
        public Font PrintFont { get; set; }
        public string[] DayNames { get; set; }
        public string[] MonthNames { get; set; }
        /// <summary>
        /// Printed before the page number in the footer.
        /// </summary>
        public string PrintPageText { get; set; }
        public string PrintTitle { get; set; }
        public string PrintSubTitle { get; set; }
        public ContentAlignment PrintFooterAlign { get; set; } = ContentAlignment.BottomRight;
        public ContentAlignment PrintTitleAlign { get; set; } = ContentAlignment.TopCenter;
        /// <summary>
        /// A bar drawn with the mouse shorter than this is not created.
        /// </summary>
        public TimeSpan MinBarTime { get; set; }
        public enumEditMode EditMode { get; set; }
        public enumPrintReportType PrintReportType { get; set; }
        public enumBorderType TimeBarBorderType { get; set; }
        public enumItemHeightType ItemHeightType { get; set; }
        #endregion

        #region Collections
        public List<DayOfWeek> WeekendDays
        {
            get { return m_WeekendDays; }
        }

        public TimeBarStyleCollection TimeBarStyles
        {
            get { return m_TimeBarStyles; }
        }

        /// <summary>
        /// Colour areas over all rows.
        /// </summary>
        public CustomAreaCollection CustomAreas
        {
            get { return m_CustomAreas; }
        }

        public LinkItemCollection Links
        {
            get { return m_Links; }
        }

        public ScheduleObjectCollection Schedules
        {
            get { return m_Schedules; }
        }
        #endregion

        /// <summary>
        /// Pixels per unit: per hour for the hour type, per day for the others.
        /// </summary>
        public int TimeDistance
        {
            get { return m_nTimeDistance; }
            set { m_nTimeDistance = value; ContentChanged(); }
        }

        /// <summary>
        /// The first visible unit, counted from the schedule object's Start. A position past
        /// the range is clamped, so reading it back tells whether it was taken.
        /// </summary>
        public int SchedScrollValue
        {
            get
            {
                UpdateScrollBars();
                return m_HScrollBarSchedule.Value;
            }
            set
            {
                UpdateScrollBars();
                int nValue = Math.Max(0, Math.Min(value, MaxScrollValue(m_HScrollBarSchedule)));
                if (m_HScrollBarSchedule.Value != nValue)
                {
                    m_HScrollBarSchedule.Value = nValue;
                }
            }
        }

        /// <summary>
        /// The first visible row, counted in visible nodes.
        /// </summary>
        public int VertScrollValue
        {
            get
            {
                UpdateScrollBars();
                return m_VScrollBar.Value;
            }
            set
            {
                UpdateScrollBars();
                int nValue = Math.Max(0, Math.Min(value, MaxScrollValue(m_VScrollBar)));
                if (m_VScrollBar.Value != nValue)
                {
                    m_VScrollBar.Value = nValue;
                }
            }
        }

        /// <summary>
        /// The units the horizontal scroll range spans: the schedule object's Start to End.
        /// </summary>
        public int ScrollHorzBuffer
        {
            get
            {
                UpdateScrollBars();
                return BufferUnits();
            }
        }

        #region Geometry
        internal dbiScheduleObject Schedule
        {
            get { return (m_Schedules.Count > 0) ? m_Schedules[0] : m_EmptySchedule; }
        }

        internal bool HourUnits
        {
            get { return Schedule.TimeType == enumTimeType.enumTimeType_Hour; }
        }

        internal double HoursPerUnit
        {
            get { return HourUnits ? 1.0 : 24.0; }
        }

        internal int Distance
        {
            get { return Math.Max(1, m_nTimeDistance); }
        }

        internal Font ListFontOrDefault
        {
            get { return ListFont ?? Font; }
        }

        internal Font RulerFontOrDefault
        {
            get { return Schedule.RulerFont ?? Font; }
        }

        /// <summary>
        /// The x coordinate where the timeline begins: right of the list.
        /// </summary>
        public int ScheduleXCoor()
        {
            return ListWidth;
        }

        public int RulerHeight()
        {
            return 2 * RulerFontOrDefault.Height + 6;
        }

        internal int RowHeight(dbiNodeItem node)
        {
            return ListFontOrDefault.Height + 2 * ItemHeightOffset + Math.Max(0, node.HeightOffset);
        }

        private int RowsBottom
        {
            get { return ClientSize.Height - SystemInformation.HorizontalScrollBarHeight; }
        }

        internal List<dbiNodeItem> VisibleNodes()
        {
            List<dbiNodeItem> nodes = new List<dbiNodeItem>();
            dbiNodeItem node = (Items.Count > 0) ? Items[0] : null;
            while (node != null)
            {
                nodes.Add(node);
                node = node.NextVisibleNode();
            }
            return nodes;
        }

        public bool IsVScrollVisible()
        {
            int nHeight = 0;
            foreach (dbiNodeItem node in VisibleNodes())
            {
                nHeight += RowHeight(node);
            }
            return nHeight > RowsBottom - RulerHeight();
        }

        private int TimelineWidth()
        {
            int nWidth = ClientSize.Width - ScheduleXCoor();
            if (IsVScrollVisible())
            {
                nWidth -= SystemInformation.VerticalScrollBarWidth;
            }
            return Math.Max(0, nWidth);
        }

        private int BufferUnits()
        {
            double dUnits = (Schedule.End - Schedule.Start).TotalHours / HoursPerUnit;
            return Math.Max(0, (int)Math.Ceiling(dUnits));
        }

        private int VisibleUnits()
        {
            return Math.Max(1, TimelineWidth() / Distance);
        }

        internal DateTime FirstVisibleTime()
        {
            return Schedule.Start.AddHours(SchedScrollValue * HoursPerUnit);
        }

        /// <summary>
        /// The screen layout: rows start below the ruler at the first visible row, the timeline
        /// right of the list at the first visible unit.
        /// </summary>
        internal View ScreenView()
        {
            View view = new View();
            view.First = FirstVisibleTime();
            view.Distance = Distance;
            view.HoursPerUnit = HoursPerUnit;
            view.ListWidth = ListWidth;
            view.ListScroll = m_HScrollBarList.Value;
            view.Width = ScheduleXCoor() + TimelineWidth();
            view.Top = RulerHeight();
            view.Bottom = RowsBottom;
            view.FirstNode = VertScrollValue;
            return view;
        }

        /// <summary>
        /// The timeline part in control coordinates, ruler included.
        /// </summary>
        internal Rectangle ScheduleArea()
        {
            return new Rectangle(ScheduleXCoor(), 0, TimelineWidth(), RowsBottom);
        }

        public DateTime DateTimeAt(int x)
        {
            return ScreenView().TimeAt(x);
        }

        public dbiScheduleItem ItemAt(int x, int y)
        {
            View view = ScreenView();
            foreach (Row row in Rows(view))
            {
                if (y >= row.Top && y < row.Top + row.Height)
                {
                    return row.Node as dbiScheduleItem;
                }
            }
            return null;
        }

        /// <summary>
        /// The bars of the row at the point whose drawn area holds the point.
        /// </summary>
        public TimeBarItemCollection TimeBarsAt(int x, int y)
        {
            TimeBarItemCollection bars = new TimeBarItemCollection(null);
            View view = ScreenView();
            if (x < ScheduleXCoor())
            {
                return bars;
            }
            foreach (Row row in Rows(view))
            {
                dbiScheduleItem item = row.Node as dbiScheduleItem;
                if (item != null && y >= row.Top && y < row.Top + row.Height)
                {
                    foreach (dbiTimeBarItem bar in item.TimeBars)
                    {
                        if (BarRect(view, bar, row).Contains(x, y))
                        {
                            bars.Add(bar);
                        }
                    }
                }
            }
            return bars;
        }

        internal void LayoutScheduleBars(ScheduleBarCollection scheduleBars)
        {
            View view = ScreenView();
            int nAreaX = ScheduleXCoor();
            foreach (Row row in Rows(view))
            {
                dbiScheduleItem item = row.Node as dbiScheduleItem;
                if (item == null)
                {
                    continue;
                }
                foreach (dbiTimeBarItem bar in item.TimeBars)
                {
                    Rectangle rect = BarRect(view, bar, row);
                    if (rect.Right > nAreaX && rect.Left < view.Width)
                    {
                        rect.X -= nAreaX;
                        scheduleBars.Add(new dbiScheduleBar { TimeBar = bar, Area = rect });
                    }
                }
            }
        }

        internal IEnumerable<Row> Rows(View view)
        {
            List<dbiNodeItem> nodes = VisibleNodes();
            int y = view.Top;
            for (int index = Math.Max(0, view.FirstNode); index < nodes.Count && y < view.Bottom; ++index)
            {
                Row row = new Row();
                row.Node = nodes[index];
                row.Index = index;
                row.Top = y;
                row.Height = RowHeight(nodes[index]);
                y += row.Height;
                yield return row;
            }
        }

        /// <summary>
        /// A bar spans its times; vertically its style places it, or it fills the row less 4 px
        /// above and below.
        /// </summary>
        internal Rectangle BarRect(View view, dbiTimeBarItem bar, Row row)
        {
            int x1 = view.XOf(bar.Start);
            int x2 = Math.Max(x1 + 1, view.XOf(bar.End));
            int nTop = row.Top + 4;
            int nHeight = row.Height - 8;
            if (bar.Style >= 0 && bar.Style < m_TimeBarStyles.Count)
            {
                dbiTimeBarStyle style = m_TimeBarStyles[bar.Style];
                nTop = row.Top + style.VerticalOffset;
                nHeight = style.BarHeight;
            }
            return new Rectangle(x1, nTop, x2 - x1, Math.Max(1, nHeight));
        }
        #endregion

        #region Scrolling
        private static int MaxScrollValue(ScrollBar bar)
        {
            return Math.Max(0, bar.Maximum - bar.LargeChange + 1);
        }

        private static void SetRange(ScrollBar bar, int nMaximum, int nLargeChange)
        {
            if (bar.Maximum != nMaximum)
            {
                bar.Maximum = nMaximum;
            }
            if (bar.LargeChange != nLargeChange)
            {
                bar.LargeChange = nLargeChange;
            }
            int nMaxValue = MaxScrollValue(bar);
            if (bar.Value > nMaxValue)
            {
                bar.Value = nMaxValue;
            }
        }

        /// <summary>
        /// Sizes and places the three scroll bars for the current rows, range and distance, and
        /// raises ScrollBufferResize when the range or the visible units changed.
        /// </summary>
        private void UpdateScrollBars()
        {
            if (m_bUpdatingScrollBars)
            {
                return;
            }
            m_bUpdatingScrollBars = true;
            try
            {
                int nBarHeight = SystemInformation.HorizontalScrollBarHeight;
                int nBarWidth = SystemInformation.VerticalScrollBarWidth;
                int nRulerHeight = RulerHeight();
                bool bVertVisible = IsVScrollVisible();
                int nRowHeight = ListFontOrDefault.Height + 2 * ItemHeightOffset;
                int nRows = VisibleNodes().Count;
                SetRange(m_VScrollBar, Math.Max(0, nRows - 1), Math.Max(1, (RowsBottom - nRulerHeight) / Math.Max(1, nRowHeight)));
                m_VScrollBar.Visible = bVertVisible;
                m_VScrollBar.SetBounds(ClientSize.Width - nBarWidth, nRulerHeight, nBarWidth, Math.Max(0, RowsBottom - nRulerHeight));

                int nBufferUnits = BufferUnits();
                int nVisibleUnits = VisibleUnits();
                SetRange(m_HScrollBarSchedule, Math.Max(0, nBufferUnits - 1), Math.Max(1, Math.Min(nVisibleUnits, Math.Max(1, nBufferUnits))));
                m_HScrollBarSchedule.SetBounds(ScheduleXCoor(), RowsBottom, TimelineWidth(), nBarHeight);

                int nColumnsWidth = 0;
                foreach (dbiColumnItem column in Columns)
                {
                    nColumnsWidth += column.Width;
                }
                SetRange(m_HScrollBarList, Math.Max(0, nColumnsWidth - 1), Math.Max(1, ListWidth));
                m_HScrollBarList.SetBounds(0, RowsBottom, ListWidth, nBarHeight);

                if (nBufferUnits != m_nLastBufferUnits || nVisibleUnits != m_nLastVisibleUnits)
                {
                    m_nLastBufferUnits = nBufferUnits;
                    m_nLastVisibleUnits = nVisibleUnits;
                    if (ScrollBufferResize != null)
                    {
                        ScrollBufferResizeArgs e = new ScrollBufferResizeArgs();
                        e.HorzBufferVisible = nBufferUnits > nVisibleUnits;
                        e.HorzScrollRight = MaxScrollValue(m_HScrollBarSchedule);
                        ScrollBufferResize(this, e);
                    }
                }
            }
            finally
            {
                m_bUpdatingScrollBars = false;
            }
        }

        /// <summary>
        /// Scrolls so that the unit holding dateTime, moved by nOffset units, is the first one.
        /// </summary>
        public void ScrollToDateTime(DateTime dateTime, short nOffset)
        {
            SchedScrollValue = (int)((dateTime - Schedule.Start).TotalHours / HoursPerUnit) + nOffset;
        }

        internal override void ContentChanged()
        {
            if (!m_bUpdatingScrollBars)
            {
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
            Invalidate();
        }

        public void InvalidateControl()
        {
            Invalidate();
        }
        #endregion

        /// <summary>
        /// The place of the drawn schedule: pixels per unit, first time, list width and the
        /// rows' vertical extent. The screen and the printed page each make one.
        /// </summary>
        internal struct View
        {
            public DateTime First;
            public int Distance;
            public double HoursPerUnit;
            public int ListWidth;
            public int ListScroll;
            public int Width;
            public int Top;
            public int Bottom;
            public int FirstNode;

            public int XOf(DateTime time)
            {
                double dUnits = (time - First).TotalHours / HoursPerUnit;
                double x = ListWidth + dUnits * Distance;
                return (int)Math.Max(-100000, Math.Min(100000, Math.Floor(x)));
            }

            public DateTime TimeAt(int x)
            {
                return First.AddHours((x - ListWidth) * HoursPerUnit / Distance);
            }
        }

        internal struct Row
        {
            public dbiNodeItem Node;
            public int Index;
            public int Top;
            public int Height;
        }
    }
}
