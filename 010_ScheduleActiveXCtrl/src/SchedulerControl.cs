/*
 * Wraps a schedule grid (m_theSchedule) as a COM-visible control. The host calls public methods
 * keyed by IntPtr values to build rows, time bars, links, color areas and scale settings, and the
 * wrapper keeps lookups from those keys to the grid's objects. Grid events are packed into
 * BarInfo, ClickInfo, DragInfo or ScrollInfo structs and sent with SendMessage to Hwnd under
 * custom message numbers. The host's return values decide whether the grid may insert, move, size,
 * select, link or drop. Scroll requests the grid cannot apply yet are retried by timers, and
 * SetView derives a scale and pixels per unit from a date range. InitControl must run after
 * construction to find the grid's scroll bars and wire the timers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.ComponentModel;


using SolroFen.Frontend.Controls.DotNetActiveX;
using Dbi;
using Dbi.WinControl.Schedule;
using Dbi.PIM;
using Dbi.WinControl;

namespace ScheduleActiveXCtrl
{
    /// <summary>
    /// COM registration for the wrapper. ClassInterfaceType.None means no class interface is
    /// generated, so COM clients reach the control only through ISchedulerInterface. The GUID and
    /// ProgId are the identity the host registers and creates it by, so changing either breaks
    /// existing registrations.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B29D6CCD-B4F5-4BFC-8A50-22BFD5A0B222")]
    [ProgId("ScheduleActiveXCtrl.SchedulerControl")]
    [Description("-- ActiveX Wrapper for DBI .NET Scheduling Control --")]
    public class SchedulerControl : ActiveXUserControl, ISchedulerInterface
    {
        #region Member
        /// <summary>
        /// Tooltip text for a bar being created. It is set by SetTipsText, normally while the host
        /// handles the BeforeToolTips message, and is shown only when the host answers 1 and the
        /// text is not empty.
        /// </summary>
        private string m_sTooltipText;
        /// <summary>
        /// Ruler label exchange buffer. ValuePoint stores the grid's label here before sending its
        /// message, and the host may read it with GetRulerText and replace it with SetRulerText
        /// during that synchronous call. ValuePoint copies it back when the host answers 1.
        /// </summary>
        private string m_sRulerText;
        /// <summary>
        /// Row the wrapper treats as current. It is written by SetSelectedItem, OnTimeBarSelect and
        /// ItemSelect, reset by ClearSelectedItems and ClearSchedule, and read by
        /// GetSelectedItemKey.
        /// </summary>
        private dbiScheduleItem m_SelectedScheduleItem = null;
        /// <summary>
        /// Bar most recently selected through OnTimeBarSelect. It is cleared when that bar is
        /// deselected or deleted and by ClearTimeBars, so GetSelectedBarKey returns IntPtr.Zero
        /// once the bar is gone.
        /// </summary>
        private dbiTimeBarItem m_SelectedTimeBar = null;
        /// <summary>
        /// Bar pressed with the left button in TimeBarClick. SchedulerMouseMove reports drags of
        /// it, TimeBarSizing falls back to it when the event carries no bar, and SchedulerMouseUp
        /// clears it.
        /// </summary>
        private dbiTimeBarItem m_ClickedTimeBar = null;
        /// <summary>
        /// Drawn rectangle of m_ClickedTimeBar, captured at click time by TimeBarArea.
        /// SchedulerBarMoving adds the horizontal mouse distance to its X to find the proposed new
        /// left edge.
        /// </summary>
        Rectangle m_ClickedTimeBarArea;
        /// <summary>
        /// Position and button of the last mouse-down on the grid. SchedulerMouseClick drops clicks
        /// that end elsewhere, and SchedulerMouseMove and SchedulerBarMoving measure movement from
        /// it.
        /// </summary>
        ClickInfo m_lastMouseDownInfo;
        /// <summary>
        /// Lookup from host bar key to bar. The same key sits in the bar's BarData tag, so
        /// AddTimeBar, SetBarData, DeleteTimeBar and BeforeTimeBarRemove update both sides
        /// together.
        /// </summary>
        private TimeBarMap m_TimebarMap = null;
        /// <summary>
        /// Lookup from host item key to row, holding child rows as well as top-level ones. The key
        /// is also kept in each row's Tag, which the event handlers cast back to IntPtr for their
        /// messages.
        /// </summary>
        private ItemMap m_ItemMap = null;
        /// <summary>
        /// Rows in the order AddItem created them, so GetItemKey can turn a position into a key.
        /// ClearSchedule empties it together with m_ItemMap.
        /// </summary>
        private ItemVector m_ItemList = null;
        /// <summary>
        /// Font handed over by SetFont. The Font property getter returns it instead of the base
        /// control's font.
        /// </summary>
        private Font m_Font = null;
        /// <summary>
        /// Fill color of the setup part at the start of a bar, painted by UserDrawnBarAfter. It is
        /// Color.Empty, the default, until SetSetupTimeColor is called.
        /// </summary>
        private Color m_SetupTimeColor = default;
        /// <summary>
        /// Fill color of the follow-up part at the end of a bar, painted by UserDrawnBarAfter. It
        /// is Color.Empty until SetFollowUptimeColor is called.
        /// </summary>
        private Color m_FollowUptimeColor = default;
        #endregion
#pragma warning disable 169
        #region Addins
        /// <summary>
        /// Link index saved by BeforeTimeBarUnLink. AfterTimeBarUnLinked reports it and then resets
        /// it to -1, taking the index from here rather than from the link list.
        /// </summary>
        private int m_nUnlinkIndex = -1;
        /// <summary>
        /// Grid's list scroll bar, taken in InitControl as the first HScrollBar among the grid's
        /// child controls.
        /// </summary>
        private HScrollBar m_HScrollBarList;
        /// <summary>
        /// Grid's schedule scroll bar, the second HScrollBar found by InitControl. It stays null if
        /// the grid has only one, and then its Scroll and ValueChanged handlers are not attached.
        /// </summary>
        private HScrollBar m_HScrollBarSchedule;
        /// <summary>
        /// First VScrollBar among the grid's child controls. VertScroll, GetVisibleItems and
        /// GetScheduleWidthInPixel read it, so InitControl must have run first.
        /// </summary>
        private VScrollBar m_VScrollBarSchedule;
        /// <summary>
        /// Retries horizontal scrolls the grid did not accept. Each tick calls OnDelayedTimeScroll,
        /// which stops the timer and restarts it only if the retry fails again.
        /// </summary>
        private Timer m_HorScrollTimer = new Timer();
        /// <summary>
        /// Retries EnsureVisible requests that could not run yet; each tick calls
        /// OnDelayedVertScroll.
        /// </summary>
        private Timer m_VertScrollTimer = new Timer();
        /// <summary>
        /// Target time of a pending delayed horizontal scroll. It is meaningful only while
        /// m_bDelayedScrollTimeValid is true, since DateTime has no empty value.
        /// </summary>
        private DateTime m_DelayedScrollTime;
        private bool m_bDelayedScrollTimeValid;
        /// <summary>
        /// Whether the pending vertical scroll should put m_DelayedVertScrollItem at the top of the
        /// view.
        /// </summary>
        private bool m_bDelayedVertScrollOnTop;
        /// <summary>
        /// Scroll position last requested but refused by the grid, or -1 when none is pending.
        /// SetHorzSchedScroll sets it and TryRepairHorzScrollValue retries it.
        /// GetHorzSchedScroll(true) reports it, so callers see where the view is headed.
        /// </summary>
        private int m_nVirtualHorizontalScrollValue = -1;
        /// <summary>
        /// Row a delayed EnsureVisible is waiting to show; null when nothing is pending.
        /// </summary>
        private dbiScheduleItem m_DelayedVertScrollItem = null;

        // Drag and Scroll
        private Timer m_dragScrollTimer = new Timer();
        /// <summary>
        /// Edge the pointer was near at the last DragOver, chosen by HandleAutoScroll and acted on
        /// by OnDragScrollTimerTick.
        /// </summary>
        private ScrollSide m_ssScrollDirection = ScrollSide.eNoSide;
        /// <summary>
        /// Vertical and horizontal scroll values captured when drag scrolling was armed. The tick
        /// steps only when the value is unchanged, so a scroll that already happened since then is
        /// not added to.
        /// </summary>
        private int m_uiLastVScrollValue = 0;
        private int m_uiLastHScrollValue = 0;

        // Is dragging of a timebar allowed
        private bool m_bAllowMoving = false;
        /// <summary>
        /// Host's answer to the last TimeBarSizing message; while it is false, BeforeTimeBarSize
        /// refuses resizing without asking again. m_bAllowMoving plays the same role for moves and
        /// is filled from the BarDragEnter and BarDragOver answers in SchedulerBarMoving.
        /// </summary>
        private bool m_bAllowSizing = false;
        /// <summary>
        /// True from the first SchedulerBarMoving report of a drag until mouse up. The first report
        /// therefore goes out as BarDragEnter and the rest as BarDragOver.
        /// </summary>
        private bool m_bBarDragging = false;
        /// <summary>
        /// Current zoom step. It is written by SetScaleInfo and SetSchedulerSize, read by
        /// GetSizeType, and used as SetView's starting value.
        /// </summary>
        private SizeType m_SizeType = SizeType.e_100Prc;
        #endregion
#pragma warning restore 
        /// <summary>
        /// Component container, disposed by Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region constructor and dispose
        /// <summary>
        /// Builds the grid and its schedule object and creates the empty lookups. The grid's scroll
        /// bars and the timer handlers are hooked up only by InitControl, which the host has to
        /// call afterwards.
        /// </summary>
        public SchedulerControl()
        {
            InitializeComponent();
            m_TimebarMap = new TimeBarMap();
            m_ItemList = new ItemVector();
            m_ItemMap = new ItemMap();
            m_ClickedTimeBarArea = new Rectangle();
        }

        /// <summary>
        /// SendMessage is declared three times with different parameter types. SendMessage returns
        /// only after the receiving window procedure has handled the message, so a pointer to a
        /// struct on the caller's stack stays valid for the whole exchange and the receiver can
        /// write results back into it. Such a pointer is only meaningful inside this process.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern unsafe int SendClickInfo(HandleRef hwnd, uint wMsg, ClickInfo* wParam, int lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern unsafe int SendBarInfo(HandleRef hwnd, uint wMsg, BarInfo* wParam, IntPtr lParam);
        /// <summary>
        /// The StringBuilder is marshaled as a writable wide-character buffer, so the receiver can
        /// replace its text in place. lParam carries the buffer capacity.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendStringMessage(HandleRef hwnd, uint wMsg, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder wParam, int lParam);

        /// <summary>
        /// HandleRef ties the raw handle to m_theSchedule, so the grid stays alive until the call
        /// that receives it returns. The HandleRef overload does the actual work.
        /// </summary>
        public void SetSubclassHwnd(IntPtr i_SubclassHwnd)
        {
            SetSubclassHwnd(new HandleRef(m_theSchedule, i_SubclassHwnd));
        }


        /// <summary>
        /// Message numbers sent to Hwnd, one per grid event. They start just above 1024, where
        /// private window messages begin. The host must use the same numbers, so changing one
        /// breaks its handling.
        /// </summary>
        private static uint Scheduler_AfterTimeBarDrop = 1025;
        private static uint Scheduler_AfterTimeBarInserted = 1026;
        private static uint Scheduler_AfterTimeBarLinked = 1027;
        private static uint Scheduler_AfterTimeBarMoved = 1028;
        private static uint Scheduler_AfterTimeBarRemoved = 1029;
        private static uint Scheduler_AfterTimeBarSized = 1030;
        private static uint Scheduler_AfterTimeBarUnlinked = 1031;
        private static uint Scheduler_BeforeTimeBarDrop = 1032;
        private static uint Scheduler_BeforeTimeBarInsert = 1033;
        private static uint Scheduler_BeforeTimeBarMove = 1040;
        private static uint Scheduler_BeforeTimeBarRemove = 1041;
        private static uint Scheduler_BeforeTimeBarSelect = 1042;
        private static uint Scheduler_BeforeTimeBarSize = 1043;
        private static uint Scheduler_BeforeToolTips = 1044;
        private static uint Scheduler_ControlError = 1045;
        private static uint Scheduler_ListDoubleClick = 1046;
        private static uint Scheduler_ListClick = 1047;
        private static uint Scheduler_ScrollBufferResize = 1048;
        private static uint Scheduler_TimeBarClick = 1056;
        private static uint Scheduler_TimeBarDoubleClick = 1057;
        private static uint Scheduler_TimeBarSizing = 1058;
        private static uint Scheduler_ValuePoint = 1059;
        private static uint Scheduler_ItemSelect = 1060;
        private static uint Scheduler_DropList = 1061;
        private static uint Scheduler_KeyDown = 1063;
        private static uint Scheduler_MouseClick = 1064;
        private static uint Scheduler_TimeBarSelected = 1065;
        private static uint Scheduler_DragEnter = 1072;
        private static uint Scheduler_DragOver = 1073;
        private static uint Scheduler_BeforeTimeBarLink = 1077;
        private static uint Scheduler_BeforeTimeBarUnLink = 1078;
        private static uint Scheduler_HorizontalListScroll = 1079;
        private static uint Scheduler_HorizontalScheduleScroll = 1080;
        private static uint Scheduler_GetTranslatedText = 1088;
        private static uint Scheduler_DragDrop = 1089;
        private static uint Scheduler_DragLeave = 1090;
        private static uint Scheduler_BarDragOver = 1091;
        private static uint Scheduler_BarDragLeave = 1092;
        private static uint Scheduler_BarDragEnter = 1093;
        /// <summary>
        /// Row height in pixels used to turn a row's HeightOffset into extra rows. For example, an
        /// offset of 52 counts as 2 more rows in GetItemPos and GetVisibleItems.
        /// </summary>
        private static int siScheduler_DefaultBarHeight = 26;

        /// <summary>
        /// Finds the grid's scroll bars by scanning its child controls in order, then wires the
        /// scroll and timer handlers and sets two grid display properties. Each call subscribes the
        /// handlers again, so calling it twice would run every tick handler twice.
        /// </summary>
        public void InitControl()
        {
            foreach (Control control in m_theSchedule.Controls)
            {
                // Order decides the role: the first HScrollBar becomes the list bar and the second
                // becomes the schedule bar.
                if (control is HScrollBar)
                {
                    if (m_HScrollBarList == null)
                    {
                        m_HScrollBarList = control as HScrollBar;
                    }
                    else if (m_HScrollBarSchedule == null)
                    {
                        m_HScrollBarSchedule = control as HScrollBar;
                    }
                }
                if (control is VScrollBar && m_VScrollBarSchedule == null)
                {
                    m_VScrollBarSchedule = control as VScrollBar;
                }
            }

            if (m_HScrollBarSchedule != null)
            {
                m_HScrollBarSchedule.Scroll += new ScrollEventHandler(this.OnHScrollSchedule_Scroll);
                m_HScrollBarSchedule.ValueChanged += new EventHandler(this.OnHScrollSchedule_ValueChanged);
            }
            m_HorScrollTimer.Tick += new EventHandler(this.HorizScrollTimerTick);
            m_VertScrollTimer.Tick += new EventHandler(this.VertScrollTimerTick);
            m_dragScrollTimer.Tick += new EventHandler(this.OnDragScrollTimerTick);
            m_theSchedule.ItemHeaderColor = Color.Transparent;
            m_theSchedule.RulerSelectOffset = 12;
        }
        #endregion

        #region Timers
        private void VertScrollTimerTick(object sender, EventArgs e)
        {
            OnDelayedVertScroll();
        }


        private void HorizScrollTimerTick(object sender, EventArgs e)
        {
            OnDelayedTimeScroll();
        }


        /// <summary>
        /// Retries the refused scroll position kept in m_nVirtualHorizontalScrollValue. It returns
        /// false both when nothing is pending and when the grid refuses again; in the second case
        /// SetHorzSchedScroll has already restarted the timer.
        /// </summary>
        private bool TryRepairHorzScrollValue()
        {
            if (m_nVirtualHorizontalScrollValue >= 0)
            {
                return SetHorzSchedScroll(m_nVirtualHorizontalScrollValue);
            }
            return false;
        }


        /// <summary>
        /// Runs on a timer tick or a scroll value change. The timer is stopped first because
        /// StartHTimer ignores calls while it runs, so a retry below could not re-arm it otherwise.
        /// </summary>
        private void OnDelayedTimeScroll()
        {
            StopHTimer();
            // A pending scroll position is tried before a pending target time. The target time is
            // tried only when there is no pending position or that retry failed.
            if (!TryRepairHorzScrollValue() && m_bDelayedScrollTimeValid)
            {
                DateTime scrollTime = m_DelayedScrollTime;
                // Success clears the pending time. Failure re-queues the same time with the
                // current interval, so the retry repeats on every tick until the grid accepts it.
                if (TimeScroll(scrollTime, 0))
                {
                    m_DelayedScrollTime = DateTime.MinValue;
                    m_bDelayedScrollTimeValid = false;
                }
                else
                {
                    TimeScrollDelayed(scrollTime, m_HorScrollTimer.Interval);
                }
            }
        }


        /// <summary>
        /// Queues a time to scroll to later, dropping any pending scroll position because the new
        /// target replaces it. If the timer is already running, its interval is kept.
        /// </summary>
        public void TimeScrollDelayed(DateTime scrollTime, int nInterval)
        {
            m_DelayedScrollTime = scrollTime;
            m_bDelayedScrollTimeValid = true;
            m_nVirtualHorizontalScrollValue = -1;
            StartHTimer(nInterval);
        }


        /// <summary>
        /// Starting is skipped while the timer runs, so a new interval is not applied and the next
        /// tick is not pushed back.
        /// </summary>
        private void StartHTimer(int nInterval)
        {
            if (!m_HorScrollTimer.Enabled)
            {
                m_HorScrollTimer.Interval = nInterval;
                m_HorScrollTimer.Start();
            }
        }

        private void StopHTimer()
        {
            if (m_HorScrollTimer.Enabled)
            {
                m_HorScrollTimer.Stop();
            }
        }



        /// <summary>
        /// Same pattern as OnDelayedTimeScroll: the timer is stopped first so that a failed attempt
        /// can restart it.
        /// </summary>
        private void OnDelayedVertScroll()
        {
            StopVTimer();
            if (m_DelayedVertScrollItem != null)
            {
                // VertScroll fails only while the vertical scroll bar has no page size, so the
                // retry continues until the grid has a layout. Success clears the pending row.
                if (VertScroll(m_DelayedVertScrollItem, m_bDelayedVertScrollOnTop))
                {
                    m_DelayedVertScrollItem = null;
                }
                else
                {
                    VertScrollDelayed(m_DelayedVertScrollItem, m_VertScrollTimer.Interval, m_bDelayedVertScrollOnTop);
                }
            }
        }

        /// <summary>
        /// Queues a row to be brought into view on a later vertical timer tick.
        /// </summary>
        private void VertScrollDelayed(dbiScheduleItem item, int nInterval, bool bOnTop)
        {
            m_DelayedVertScrollItem = item;
            m_bDelayedVertScrollOnTop = bOnTop;
            StartVTimer(nInterval);
        }


        private void StartVTimer(int nInterval)
        {
            if (!m_VertScrollTimer.Enabled)
            {
                m_VertScrollTimer.Interval = nInterval;
                m_VertScrollTimer.Start();
            }
        }

        private void StopVTimer()
        {
            if (m_VertScrollTimer.Enabled)
            {
                m_VertScrollTimer.Stop();
            }
        }

        #endregion

        #region Helper Method
        /// <summary>
        /// Inclusive on both ends: IsInRange(5, 5, 10) and IsInRange(10, 5, 10) are both true.
        /// </summary>
        public static bool IsInRange(double value, double min, double max)
        {
            return (value >= min) && (value <= max);
        }

        #endregion

        /// <summary>
        /// One switch for the four grid-wide edit permissions. Per-bar and per-row ReadOnly flags
        /// set elsewhere are left as they are.
        /// </summary>
        public void SetReadOnly(bool bSet)
        {
            m_theSchedule.AllowResizeBars = !bSet;
            m_theSchedule.AllowVertMoves = !bSet;
            m_theSchedule.AllowHorzMoves = !bSet;
            m_theSchedule.AllowNewBars = !bSet;
        }
        public void SetSnapToGrid(bool bSet)
        {
            m_theSchedule.SnapToGrid = bSet;
        }
        /// <summary>
        /// Splits on commas with no trimming, so "Mo, Tu" yields " Tu" with a leading space.
        /// </summary>
        public void SetDayNames(string sDayNames)
        {
            char[] separators = { ',' };
            m_theSchedule.DayNames = sDayNames.Split(separators);
        }

        /// <summary>
        /// The column and its Format both take their colors from SystemColors. The returned value
        /// is the column index from Columns.Add. Only the column at index 1 has its check box
        /// turned off, and that happens after it is added.
        /// </summary>
        public int AddColumn(string sText, int Width)
        {
            dbiColumnItem ci = new dbiColumnItem();
            ci.BackColor = SystemColors.ButtonFace;
            ci.BackColorTo = SystemColors.ButtonFace;
            ci.ForeColor = SystemColors.ControlText;
            ci.Format.BackColor = SystemColors.ButtonFace;
            ci.Format.BackColorTo = SystemColors.ButtonFace;
            ci.Format.ForeColor = SystemColors.ControlText;
            ci.Text = sText;
            ci.Width = Width;
            int nColumn = m_theSchedule.Columns.Add(ci);
            if (nColumn == 1)
            {
                ci.Format.CheckBox = enumCheckBox.enumCheckBox_None;
            }
            return nColumn;
        }
        /// <summary>
        /// Splits on commas with no trimming, like SetDayNames.
        /// </summary>
        public void SetMonthNames(string sMonthnames)
        {
            char[] separators = { ',' };
            m_theSchedule.MonthNames = sMonthnames.Split(separators);
        }

        public void SetPrintPageText(string sPageText)
        {
            m_theSchedule.PrintPageText = sPageText;
        }

        public void SetPrintTitle(string sText)
        {
            m_theSchedule.PrintTitle = sText;
        }
        public void SetPrintSubTitle(string sText)
        {
            m_theSchedule.PrintSubTitle = sText;
        }
        public string GetPrintTitle()
        {
            return m_theSchedule.PrintTitle;
        }
        public string GetPrintSubTitle()
        {
            return m_theSchedule.PrintSubTitle;
        }
        /// <summary>
        /// The int is cast straight to the schedule object's first-day enum, with no range check.
        /// </summary>
        public void SetFirstDayOfWeek(int iFirstDayOfWeek)
        {
            m_theDefaultScheduleObject.FirstDayOfWeek = (dbiScheduleObject.enumFirstDayOfWeek)iFirstDayOfWeek;
        }
        public void ClearWeekendDays()
        {
            m_theSchedule.WeekendDays.Clear();
        }
        /// <summary>
        /// Read as System.DayOfWeek, so 0 is Sunday and 6 is Saturday.
        /// </summary>
        public void AddWeekendDay(int iWeekendDay)
        {
            m_theSchedule.WeekendDays.Add((DayOfWeek)iWeekendDay);
        }
        /// <summary>
        /// Scroll positions and GetFirstVisibleTime count units from this start.
        /// </summary>
        public void SetDateStart(DateTime StartDate)
        {
            m_theDefaultScheduleObject.Start = StartDate;
        }
        public void SetDateEnd(DateTime EndDate)
        {
            m_theDefaultScheduleObject.End = EndDate;
        }

        public DateTime GetDateStart()
        {
            return m_theDefaultScheduleObject.Start;
        }
        public DateTime GetDateEnd()
        {
            return m_theDefaultScheduleObject.End;
        }

        /// <summary>
        /// GetResourceItem indexes m_ItemMap directly, unlike FindResourceItem, which catches
        /// KeyNotFoundException and returns null.
        /// </summary>
        public void SetItemHeightOffset(IntPtr iItemKey, int iHeightOffset)
        {
            dbiScheduleItem it = GetResourceItem(iItemKey);
            it.HeightOffset = iHeightOffset;
        }
        /// <summary>
        /// The host key is stored in the row's Tag and registered in m_ItemMap and m_ItemList
        /// before the row is inserted. A zero parent key adds a top-level row; any other key adds a
        /// child of that parent. The result is the index inside that parent's collection, not a
        /// global position.
        /// </summary>
        public int AddItem(string sText, IntPtr iItemKey, IntPtr iParentItemKey)
        {
            dbiScheduleItem it = new dbiScheduleItem();
            it.Text = sText;
            it.Tag = iItemKey;
            NodeItemCollection items = m_theSchedule.Items;
            if (iParentItemKey != IntPtr.Zero)
            {
                dbiScheduleItem parentItem = GetResourceItem(iParentItemKey);
                items = parentItem.Items;
            }
            m_ItemMap.Add(iItemKey, it);
            m_ItemList.Add(it);
            return items.Add(it);
        }
        /// <summary>
        /// A zero key clears every row selection, including each bar in those rows. A nonzero key
        /// selects that row without clearing others. Passing null picks the dbiScheduleItem
        /// overload of ClearSelectedItems, because null cannot convert to IntPtr.
        /// </summary>
        public void SetSelectedItem(IntPtr iItemKey)
        {
            if (iItemKey != IntPtr.Zero)
            {
                dbiScheduleItem item = GetResourceItem(iItemKey);
                SetSelectedItem(item);
            }
            else
            {
                ClearSelectedItems(null);
            }
        }
        /// <summary>
        /// Color.FromArgb(int) reads the value as 0xAARRGGBB, so the top byte is the alpha. The
        /// other color setters in this class read their ints the same way.
        /// </summary>
        public void SetSetupTimeColor(int iSetupTimeColor)
        {
            m_SetupTimeColor = Color.FromArgb(iSetupTimeColor);
        }
        public void SetFollowUptimeColor(int iFollowUptimeColor)
        {
            m_FollowUptimeColor = Color.FromArgb(iFollowUptimeColor);
        }

        /// <summary>
        /// Records the row as current and flags it selected; other rows keep their selection.
        /// </summary>
        private void SetSelectedItem(dbiScheduleItem scheduleItem)
        {
            m_SelectedScheduleItem = scheduleItem;
            scheduleItem.Selected = true;
        }
        /// <summary>
        /// Selects a bar and its row from the host side. OnTimeBarSelect runs before IsSelected is
        /// set, so it still sees the old state. It clears other bars in the row, selects the row,
        /// and sends TimeBarSelected only if the bar was not selected yet.
        /// </summary>
        public void SetSelectedItemAndBar(IntPtr iBarKey)
        {
            dbiTimeBarItem selectedBar = GetTimeBarItem(iBarKey);
            dbiScheduleItem item = FindItemFromTimeBar(selectedBar);
            OnTimeBarSelect(item, selectedBar, true, false);
            selectedBar.IsSelected = true;
        }
        /// <summary>
        /// A zero key excludes nothing, so every row is deselected.
        /// </summary>
        public void ClearSelectedItems(IntPtr iExludeItemKey)
        {
            dbiScheduleItem item = null;
            if (iExludeItemKey != IntPtr.Zero)
            {
                item = GetResourceItem(iExludeItemKey);
            }
            ClearSelectedItems(item);
        }
        /// <summary>
        /// A zero or unknown key finds no bar, so every selected bar is cleared.
        /// </summary>
        public void ClearSelectedTimeBars(IntPtr iExludeBarData)
        {
            dbiTimeBarItem excludeTimeBar = FindTimeBarItem(iExludeBarData);
            ClearSelectedTimeBars(excludeTimeBar);
        }

        /// <summary>
        /// Deselects every row except exludeItem, along with all their bars. Each deselected bar is
        /// reported to the host through OnTimeBarSelect. The excluded row keeps its selected bars.
        /// </summary>
        public void ClearSelectedItems(dbiScheduleItem exludeItem = null)
        {
            foreach (dbiScheduleItem item in m_ItemMap.Values)
            {
                if (exludeItem != item)
                {
                    item.Selected = false;
                    if (m_SelectedScheduleItem == item)
                    {
                        m_SelectedScheduleItem = null;
                    }
                    ClearSelectedTimeBarsFromItem(item, null);
                }
            }
        }

        /// <summary>
        /// Keeps the wrapper's selection fields in step with a bar's selection and tells the host
        /// when it changes. It does not set TimeBarItem.IsSelected itself; callers set it
        /// afterwards, which lets the change test see the old state. resourceIndex is -1 when the
        /// bar is not in this row.
        /// </summary>
        unsafe private void OnTimeBarSelect(dbiScheduleItem scheduleItem, dbiTimeBarItem TimeBarItem, bool bSelect, bool bNotify = false)
        {
            int resourceIndex = scheduleItem.TimeBars.IndexOf(TimeBarItem);

            if (bNotify && (TimeBarItem.IsSelected != bSelect))
            {
                this.m_theSchedule.FireBeforeTimeBarSelect(TimeBarItem, scheduleItem, resourceIndex, bSelect);
            }
            // Decides whether the host hears about this call. Selecting a bar that is already
            // selected, or deselecting one that is not, sends nothing.
            bool bResult = TimeBarItem.IsSelected != bSelect;

            if (bSelect)
            {
                m_SelectedTimeBar = TimeBarItem;
                m_SelectedScheduleItem = scheduleItem;
                // Other selected bars in the row are cleared only when this bar becomes newly
                // selected, which keeps one selected bar per row. That clearing calls back here
                // with bSelect false, which does not clear any further.
                if (!TimeBarItem.IsSelected)
                {
                    ClearSelectedTimeBarsFromItem(scheduleItem, TimeBarItem);
                }
                if (!scheduleItem.Selected)
                {
                    SetSelectedItem(scheduleItem);
                }
            }
            else if (m_SelectedTimeBar == TimeBarItem)
            {
                m_SelectedTimeBar = null;
            }
            // lParam carries the new state: 1 for selected, 0 for deselected. iItem is always -1
            // in these messages.
            if (bResult)
            {
                BarInfo barInfo = new BarInfo();
                barInfo.iBar = resourceIndex;
                barInfo.iItem = -1;
                barInfo.iResourceData = (IntPtr)scheduleItem.Tag;
                barInfo.iBarKey = GetBarKey(TimeBarItem);
                IntPtr bTrueFalse = new IntPtr(bSelect ? 1 : 0);
                SendBarInfo(Hwnd, Scheduler_TimeBarSelected, &barInfo, bTrueFalse);
            }
        }

        /// <summary>
        /// Clears selected bars in every row, sparing exludeTimeBar, and leaves row selection
        /// alone.
        /// </summary>
        public void ClearSelectedTimeBars(dbiTimeBarItem exludeTimeBar = null)
        {
            foreach (dbiScheduleItem item in m_ItemMap.Values)
            {
                ClearSelectedTimeBarsFromItem(item, exludeTimeBar);
            }
        }
        /// <summary>
        /// IsSelected is reset only after OnTimeBarSelect, so that call still sees the bar as
        /// selected and reports the change to the host.
        /// </summary>
        public void ClearSelectedTimeBarsFromItem(dbiScheduleItem scheduleItem, dbiTimeBarItem exludeTimeBar = null)
        {
            foreach (dbiTimeBarItem item in scheduleItem.TimeBars)
            {
                if (item.IsSelected && (exludeTimeBar != item))
                {
                    OnTimeBarSelect(scheduleItem, item, false, false);
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Empties one row's bars and appointments. m_TimebarMap is left for the public overload to
        /// clear.
        /// </summary>
        private void ClearTimeBars(dbiScheduleItem scheduleItem)
        {
            scheduleItem.TimeBars.Clear();
            scheduleItem.Appointments.Clear();
        }
        /// <summary>
        /// Empties every row's bars and then the key lookup, and forgets the selected bar. Links
        /// stay in the grid's Links collection until ClearLinks.
        /// </summary>
        public void ClearTimeBars()
        {
            foreach (dbiScheduleItem item in m_ItemMap.Values)
            {
                ClearTimeBars(item);
            }
            m_SelectedTimeBar = null;
            m_TimebarMap.Clear();
        }
        public DateTime GetBarDateStart(IntPtr iBarKey)
        {
            return GetTimeBarItem(iBarKey).Start;
        }
        public DateTime GetBarDateEnd(IntPtr iBarKey)
        {
            return GetTimeBarItem(iBarKey).End;
        }
        /// <summary>
        /// Returns false with start and end unchanged when barItem is null. The lookup goes through
        /// GetTimeBarItem, which indexes m_TimebarMap directly.
        /// </summary>
        public bool GetBarDateTimes(IntPtr iBarKey, ref DateTime start, ref DateTime end)
        {
            dbiTimeBarItem barItem = GetTimeBarItem(iBarKey);
            if (barItem != null)
            {
                start = barItem.Start;
                end = barItem.End;
                return true;
            }
            return false;
        }
        public int GetTimeLineBreak()
        {
            return m_theDefaultScheduleObject.TimeLineBreak;
        }
        public void SetTimeLineBreak(int iTimeLineBreak)
        {
            m_theDefaultScheduleObject.TimeLineBreak = iTimeLineBreak;
        }
        /// <summary>
        /// Writes the schedule as an XML file in the grid's SchedulePRF export format.
        /// </summary>
        public void WriteFile(string sPath)
        {
            m_theSchedule.WriteXMLFile(sPath, enumXMLExportType.enumXMLExportType_SchedulePRF);
        }
        /// <summary>
        /// Prints only when the dialog returns OK and OnPrePrint agrees. Printing to file is
        /// disabled, and UseEXDialog selects the newer Windows print dialog.
        /// </summary>
        public void PrintSchedule()
        {
            PrintDialog dialog = new PrintDialog();
            dialog.AllowPrintToFile = false;
            dialog.UseEXDialog = true;
            if ((dialog.ShowDialog(m_theSchedule) == DialogResult.OK) && OnPrePrint(dialog.PrinterSettings.DefaultPageSettings))
            {
                m_theSchedule.Print(dialog);
            }
        }
        /// <summary>
        /// Same checks as PrintSchedule, but the chosen printer settings go to the grid's preview.
        /// </summary>
        public void PrintPreview()
        {
            PrintDialog dialog = new PrintDialog();
            dialog.AllowPrintToFile = false;
            dialog.UseEXDialog = true;
            if ((dialog.ShowDialog(m_theSchedule) == DialogResult.OK) && OnPrePrint(dialog.PrinterSettings.DefaultPageSettings))
            {
                m_theSchedule.PrintPreview(dialog.PrinterSettings);
            }
        }

        public bool GetPrintFitToPage()
        {
            return m_theSchedule.PrintFitToPage;
        }

        public void SetPrintFitToPage(bool bFitToPage)
        {
            m_theSchedule.PrintFitToPage = bFitToPage;
        }

        /// <summary>
        /// True only when the report type is the selected-scale one; every other report type counts
        /// as false.
        /// </summary>
        public bool GetPrintOnlyVisibleView()
        {
            if (m_theSchedule.PrintReportType != enumPrintReportType.enumPrint_Selected_Scale)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// true prints only the current scale; false prints all scales.
        /// </summary>
        public void SetPrintOnlyVisibleView(bool bSet)
        {
            m_theSchedule.PrintReportType = bSet ? enumPrintReportType.enumPrint_Selected_Scale : enumPrintReportType.enumPrint_All_Scales;
        }

        public void SetListWidth(int iWidth)
        {
            m_theSchedule.ListWidth = iWidth;
        }
        public int GetListWidth()
        {
            return m_theSchedule.ListWidth;
        }
        /// <summary>
        /// Width of the time area: the grid width less the list and column part (ScheduleXCoor),
        /// and less the vertical scroll bar when it shows. Example: width 638, ScheduleXCoor 200
        /// and a 17 pixel scroll bar leave 421 pixels.
        /// </summary>
        public int GetScheduleWidthInPixel()
        {
            int scrollBarWidth = 0;
            if (m_theSchedule.IsVScrollVisible())
            {
                scrollBarWidth = m_VScrollBarSchedule.Size.Width;
            }
            return m_theSchedule.Size.Width - (m_theSchedule.ScheduleXCoor() + scrollBarWidth);
        }


        /// <summary>
        /// Only the hour type counts as hour units. Month and week text types count as day units in
        /// every conversion here.
        /// </summary>
        private bool HasHourUnits()
        {
            return m_theDefaultScheduleObject.TimeType == enumTimeType.enumTimeType_Hour;
        }

        private bool HasDayUnits()
        {
            return !HasHourUnits();
        }

        /// <summary>
        /// Invalidate followed by Update repaints the scroll bar at once instead of at the next
        /// paint cycle.
        /// </summary>
        private void RedrawHScrollBar()
        {
            if (m_HScrollBarSchedule != null)
            {
                m_HScrollBarSchedule.Invalidate();
                m_HScrollBarSchedule.Update();
            }
        }
        public void GetScheduleRange(ref DateTime start, ref DateTime end)
        {
            start = m_theDefaultScheduleObject.Start;
            end = m_theDefaultScheduleObject.End;
        }

        /// <summary>
        /// The end is the start plus the time that fits into the visible width at the current
        /// TimeDistance. With bVirtualValue, the start is taken from a pending scroll position the
        /// grid has not accepted yet.
        /// </summary>
        public void GetVisibleRange(ref DateTime start, ref DateTime end, bool bVirtualValue = false)
        {
            start = GetFirstVisibleTime(bVirtualValue);
            end = start + PixelToTimeSpan(GetScheduleWidthInPixel(), m_theSchedule.TimeDistance, HasHourUnits());
        }

        /// <summary>
        /// The scroll position is counted in hours or days, and days are turned into hours so one
        /// TimeSpan works for both. Example: day units and position 3 give 72 hours, so the first
        /// visible time is three days after the start date.
        /// </summary>
        public DateTime GetFirstVisibleTime(bool bVirtualValue = false)
        {
            int nScrollPos = GetHorzSchedScroll(bVirtualValue);
            if (HasDayUnits())
            {
                nScrollPos *= 24;
            }
            DateTime first = GetDateStart();
            first += new TimeSpan(0, nScrollPos, 0, 0);
            return first;
        }

        /// <summary>
        /// Chooses between hour and day scales for a range and stores the whole pixels per unit in
        /// scaleInfo. Example: 600 pixels over 2 days is 300 px/day, above 120, so a day scale
        /// becomes Hour at 12.5 px/h and 12 is stored. Returns true when the chosen type differs
        /// from the current one.
        /// </summary>
        private bool MustChangeScaleType(DateTime starttime, DateTime endtime, ref ScaleInfo scaleInfo)
        {
            int nWidthInPixel = GetScheduleWidthInPixel();
            TimeSpan span = endtime - starttime;
            double hours = span.TotalHours;
            double days = span.TotalDays;
            double timeDistance = Math.Abs(nWidthInPixel / hours);
            double timeDistanceDays = Math.Abs(nWidthInPixel / days);
            // The two tests run in turn, so a switch to Hour can be undone. Example: 600 pixels
            // over 4 days is 150 px/day, so Hour is chosen, but that is only 6.25 px/h, so the
            // second test moves it on to MonthText.
            if ((scaleInfo.m_TimeType != enumTimeType.enumTimeType_Hour) && (timeDistanceDays > 120.0))
            {
                scaleInfo.m_TimeType = enumTimeType.enumTimeType_Hour;
            }
            if ((scaleInfo.m_TimeType == enumTimeType.enumTimeType_Hour) && (timeDistance < 10.0))
            {
                scaleInfo.m_TimeType = enumTimeType.enumTimeType_MonthText;
            }
            bool bHourUnits = scaleInfo.m_TimeType == enumTimeType.enumTimeType_Hour;
            double dValueToCheck = bHourUnits ? timeDistance : timeDistanceDays;
            scaleInfo.m_nTimeDistance = (int)dValueToCheck;
            return scaleInfo.m_TimeType != m_theDefaultScheduleObject.TimeType;
        }

        /// <summary>
        /// Fits a date range into the visible width. It finds the scale type, rounds the range out
        /// to whole hours or days, and lowers the pixels per unit until the rounded range fits. It
        /// then applies the result and scrolls to starttime. bExactRange keeps the end as given.
        /// </summary>
        public bool SetView(DateTime starttime, DateTime endtime, bool bExactRange)
        {
            ScaleInfo scaleInfo = new ScaleInfo();
            scaleInfo.m_TimeType = m_theDefaultScheduleObject.TimeType;
            scaleInfo.m_SizeType = m_SizeType;
            bool bChangeScaleType = MustChangeScaleType(starttime, endtime, ref scaleInfo);
            bool bHourUnits = scaleInfo.m_TimeType == enumTimeType.enumTimeType_Hour;
            TimeSpan span = endtime - starttime;
            DateTime firstVisible = starttime;
            DateTime lastVisible = endtime;
            if (bHourUnits)
            {
                // The first visible time is pulled back to the hour, so a start at 08:40 shows
                // from 08:00.
                firstVisible -= new TimeSpan(0, starttime.Minute, starttime.Second);
                bool bFullHour = (endtime.Minute == 0) && (endtime.Second == 0);
                // The end is pushed to the next full hour, unless the range is exact or it already
                // ends on a full hour and spans at most 2 hours. Examples: an end of 11:30 becomes
                // 12:00; an end of 10:00 after 5 hours becomes 11:00; an end of 10:00 after 2
                // hours stays.
                if (!bExactRange && (!bFullHour || ((int)span.TotalHours > 2)))
                {
                    lastVisible = endtime.AddHours(1.0);
                    lastVisible -= new TimeSpan(0, endtime.Minute, endtime.Second);
                }
            }
            else
            {
                // The first visible time is pulled back to midnight of the start day.
                firstVisible -= new TimeSpan(starttime.Hour, starttime.Minute, starttime.Second);
                bool bMidnight = ((endtime.Hour == 0) && (endtime.Minute == 0)) && (endtime.Second == 0);
                // The end moves to the next midnight, plus half a day when it was past noon. This
                // is skipped when the range is exact or ends at midnight spanning at most 2 days.
                // Examples: an end at 15:00 becomes noon of the next day, and an end at 09:00
                // becomes the next midnight.
                if (!bExactRange && (!bMidnight || ((int)span.TotalDays > 2)))
                {
                    lastVisible = endtime.AddDays(1.0);
                    lastVisible -= new TimeSpan(endtime.Hour, endtime.Minute, endtime.Second);
                    if (endtime.Hour > 12)
                    {
                        lastVisible += new TimeSpan(12, 0, 0);
                    }
                }
            }
            int nTimeDistance = scaleInfo.m_nTimeDistance;
            int nWidthInPixel = GetScheduleWidthInPixel();
            // tempDate starts inside the range. The loop stops at a distance of 1 or at the
            // first distance whose visible end passes lastVisible. Example: 600 px over
            // 08:00–12:00 starting at 180 px/h: 180 gives 11:20, 150 gives exactly 12:00 (still
            // not past), and 149 gives about 12:01, so 149 is kept.
            DateTime tempDate = lastVisible.AddHours(-1.0);
            while ((tempDate <= lastVisible) && (nTimeDistance > 1))
            {
                tempDate = firstVisible + PixelToTimeSpan(nWidthInPixel, nTimeDistance, bHourUnits);
                if (tempDate <= lastVisible)
                {
                    --nTimeDistance;
                }
            }
            // Once the loop runs it leaves a value of at least 1, but a starting distance of 0 or
            // less skips the loop. This keeps the result at 1 or more either way.
            nTimeDistance = Math.Max(1, nTimeDistance);
            // On a type change, the zoom step is picked from the fitted distance and FillScaleInfo
            // loads that step's presets. The fitted distance then replaces the preset one, so
            // ruler settings follow the preset while the range still fits.
            if (bChangeScaleType)
            {
                FindBestMachingScaleType(bHourUnits, nTimeDistance, ref scaleInfo);
                FillScaleInfo(ref scaleInfo);
                scaleInfo.m_nTimeDistance = nTimeDistance;
                SetScaleInfo(ref scaleInfo);
                RedrawHScrollBar();
            }
            else
            {
                m_theSchedule.TimeDistance = nTimeDistance;
            }
            // Scrolling comes last, after the new type is set, so TimeScroll converts the start
            // into the new units.
            TimeScroll(starttime, 0);
            // false means the distance bottomed out at 1 pixel per unit, so the range may still be
            // wider than the view.
            return nTimeDistance > 1;
        }

        /// <summary>
        /// Visible width as a time span, returned as a fraction of days in the OLE date style.
        /// </summary>
        public double GetVisibleTimeSpan()
        {
            TimeSpan span = PixelToTimeSpan(GetScheduleWidthInPixel(), m_theSchedule.TimeDistance, HasHourUnits());
            return TimeSpanToOleTimeSpan(span);
        }

        /// <summary>
        /// Days plus the fraction of a day. Example: 1 day 6 hours 30 minutes gives 1 + 0.25 +
        /// 0.0208 = 1.2708. Milliseconds are dropped.
        /// </summary>
        private double TimeSpanToOleTimeSpan(TimeSpan span)
        {
            return span.Days + (span.Hours / 24.0) + (span.Minutes / (24.0 * 60.0)) + (span.Seconds / (24.0 * 60.0 * 60.0));
        }

        /// <summary>
        /// TimeDistance means pixels per hour in hour units and pixels per day otherwise, so day
        /// units are first turned into pixels per hour. Example:
        /// 600 px at 48 px/day gives 2 px/h, 300 h, so 12 days 12 h. Minutes are truncated and
        /// seconds dropped.
        /// </summary>
        private TimeSpan PixelToTimeSpan(int nWidthInPixel, int nTimeDistance, bool bHourUnits)
        {
            double nRealTimeDistance = nTimeDistance;
            if (!bHourUnits)
            {
                nRealTimeDistance /= 24.0;
            }
            double hours = nWidthInPixel / nRealTimeDistance;
            int nDays = (int)(hours / 24.0);
            hours -= nDays * 24;
            int nHours = (int)hours;
            hours -= nHours;
            int nMinutes = (int)(hours * 60.0);
            return new TimeSpan(nDays, nHours, nMinutes, 0);
        }

        /// <summary>
        /// One unit is an hour on the hour scale and a day on every other scale.
        /// </summary>
        private TimeSpan UnitsToTimeSpan(int nUnits)
        {
            if (!HasHourUnits())
            {
                return new TimeSpan(nUnits, 0, 0, 0);
            }
            return new TimeSpan(0, nUnits, 0, 0);
        }

        /// <summary>
        /// Returns fractional units: 90 minutes is 1.5 on an hour scale and 0.0625 on a day scale.
        /// </summary>
        private double TimeSpanToUnits(TimeSpan timeSpan)
        {
            return HasHourUnits() ? timeSpan.TotalHours : timeSpan.TotalDays;
        }

        private double TimeSpanToUnits(DateTime startTime, DateTime endTime)
        {
            TimeSpan timeSpan = endTime - startTime;
            return TimeSpanToUnits(timeSpan);
        }

        /// <summary>
        /// Counts the hour or day slots a range touches, with both ends rounded outward. Hour
        /// examples: 08:30 to 10:15 runs from 08:00 to 11:00, giving 3; 08:10 to 08:50 gives 1,
        /// because equal rounded ends add one slot. An end before the start gives 0 for hours. Day
        /// types give at least 1, and time types not listed give 0.
        /// </summary>
        public int GetTimeBreaks(DateTime Start, DateTime End)
        {
            switch (m_theDefaultScheduleObject.TimeType)
            {
                case enumTimeType.enumTimeType_Hour:
                    {
                        DateTime dtStart = new DateTime(Start.Year, Start.Month, Start.Day, Start.Hour, 0, 0);
                        DateTime dtEndTmp = new DateTime(End.Year, End.Month, End.Day, End.Hour, 0, 0);
                        if ((End.Minute > 0) || (End.Second > 0) || (dtStart == dtEndTmp))
                        {
                            dtEndTmp = dtEndTmp.AddHours(1.0);
                        }
                        TimeSpan timeSpan = dtEndTmp - dtStart;
                        return Math.Max(0, timeSpan.Days * 24 + timeSpan.Hours);
                    }
                case enumTimeType.enumTimeType_ShortSCWeekText:
                case enumTimeType.enumTimeType_ShortWeekText:
                case enumTimeType.enumTimeType_MonthText:
                case enumTimeType.enumTimeType_WeekText:
                    {
                        DateTime dtStart = new DateTime(Start.Year, Start.Month, Start.Day, 0, 0, 0);
                        DateTime dtEndTmp = new DateTime(End.Year, End.Month, End.Day, 0, 0, 0);
                        if ((End.Hour > 0) || (End.Minute > 0) || (End.Second > 0) || (dtStart == dtEndTmp))
                        {
                            dtEndTmp = dtEndTmp.AddDays(1.0);
                        }
                        TimeSpan timeSpan = dtEndTmp - dtStart;
                        return Math.Max(1, timeSpan.Days);
                    }
            }
            return 0;
        }

        /// <summary>
        /// Writes the position and reads it back, because the grid may refuse or clamp a value
        /// outside its current scroll range. A refused value is kept as the virtual value and
        /// retried after 500 ms through the horizontal timer. true means the grid now shows that
        /// position.
        /// </summary>
        public bool SetHorzSchedScroll(int nPos)
        {
            if (m_theSchedule.SchedScrollValue != nPos)
            {
                m_theSchedule.SchedScrollValue = nPos;
            }
            if (m_theSchedule.SchedScrollValue == nPos)
            {
                m_nVirtualHorizontalScrollValue = -1;
                return true;
            }
            m_nVirtualHorizontalScrollValue = nPos;
            StartHTimer(500);
            return false;
        }
        /// <summary>
        /// With bVirtualValue, a refused position still waiting for a retry is returned instead of
        /// the grid's current one.
        /// </summary>
        public int GetHorzSchedScroll(bool bVirtualValue = false)
        {
            if (bVirtualValue && (m_nVirtualHorizontalScrollValue != -1))
            {
                return m_nVirtualHorizontalScrollValue;
            }
            return m_theSchedule.SchedScrollValue;
        }
        public int GetHorzScrollBufferSize()
        {
            return m_theSchedule.ScrollHorzBuffer;
        }
        /// <summary>
        /// Asks the grid to scroll to scrollTime, then sets the position to the whole units from
        /// the schedule start plus nOffset. Example: a midnight start on an hour scale with
        /// scrollTime 09:45 gives 9.75, truncated to 9. Returns whether the grid accepted that
        /// position.
        /// </summary>
        public bool TimeScroll(DateTime scrollTime, short nOffset)
        {
            m_theSchedule.ScrollToDateTime(scrollTime, nOffset);
            int nHorzPos = (int)TimeSpanToUnits(m_theDefaultScheduleObject.Start, scrollTime);
            nHorzPos += nOffset;
            return SetHorzSchedScroll(nHorzPos);
        }
        public int GetVertScrollValue()
        {
            return m_theSchedule.VertScrollValue;
        }
        public void SetVertScrollValue(int nPos)
        {
            m_theSchedule.VertScrollValue = nPos;
        }

        public int GetSizeType()
        {
            return (int)m_SizeType;
        }
        /// <summary>
        /// A bar index out of range gives IntPtr.Zero; the row key itself is looked up with
        /// GetResourceItem.
        /// </summary>
        public IntPtr FindBarData(IntPtr iResourceKey, int iBar)
        {
            dbiScheduleItem scheduleItem = GetResourceItem(iResourceKey);
            if ((iBar >= 0) && (scheduleItem.TimeBars.Count > iBar))
            {
                return GetBarKey(scheduleItem.TimeBars[iBar]);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Same index check as FindBarData, returned as a bool.
        /// </summary>
        public bool ExistBar(IntPtr iResourceKey, int iBar)
        {
            dbiScheduleItem scheduleItem = GetResourceItem(iResourceKey);
            if ((iBar >= 0) && (scheduleItem.TimeBars.Count > iBar))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Re-keys the bar at this row index. The old lookup entry is removed when it was nonzero,
        /// and the new key is written into the bar's tag and added to m_TimebarMap. Giving the key
        /// the bar already has changes nothing.
        /// </summary>
        public void SetBarData(IntPtr iResourceKey, int iBar, IntPtr iNewValue)
        {
            dbiTimeBarItem TimeBar = GetResourceItem(iResourceKey).TimeBars[iBar];
            IntPtr iOldValue = GetBarKey(TimeBar);
            if (iOldValue != iNewValue)
            {
                if (iOldValue != IntPtr.Zero)
                {
                    m_TimebarMap.Remove(iOldValue);
                }
                SetBarKey(TimeBar, iNewValue);
                m_TimebarMap.Add(iNewValue, TimeBar);
            }
        }

        /// <summary>
        /// A back color of 0 means Color.Empty and a fore color of 0 means
        /// SystemColors.ControlText, so fully transparent black cannot be set through this method.
        /// A positive iFillType is cast to a HatchStyle, and the gradient end is set to the border
        /// color. 0 or less switches to a solid fill.
        /// </summary>
        public void SetBarProperties(IntPtr iBarKey, DateTime startDate, DateTime endDate, string sText, short iTextAlignment, short iFillType, int uiBorderColor, int iBackColor, int iForeColor)
        {
            dbiTimeBarItem TimeBar = GetTimeBarItem(iBarKey);
            TimeBar.Start = startDate;
            TimeBar.End = endDate;
            TimeBar.Text = sText;
            TimeBar.TextAlign = (dbiTimeBarItem.enumTextAlign)iTextAlignment;
            TimeBar.BorderColor = Color.FromArgb(uiBorderColor);
            if (iBackColor == 0)
            {
                TimeBar.BackColor = Color.Empty;
                TimeBar.BackColorTo = Color.Empty;
            }
            else
            {
                TimeBar.BackColor = Color.FromArgb(iBackColor);
                TimeBar.BackColorTo = Color.FromArgb(iBackColor);
            }
            if (iForeColor == 0)
            {
                TimeBar.ForeColor = SystemColors.ControlText;
            }
            else
            {
                TimeBar.ForeColor = Color.FromArgb(iForeColor);
            }
            if (iFillType > 0)
            {
                TimeBar.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)iFillType;
                TimeBar.BackColorTo = TimeBar.BorderColor;
            }
            else
            {
                TimeBar.FillType = enumFillType.enumFillType_Solid;
            }
        }

        /// <summary>
        /// Style is an index into the grid's TimeBarStyles, as returned by AddBarStyle.
        /// </summary>
        public void SetBarStyle(IntPtr iBarKey, int iBarStyle)
        {
            dbiTimeBarItem TimeBar = GetTimeBarItem(iBarKey);
            TimeBar.Style = iBarStyle;
        }


        /// <summary>
        /// The minutes go into the bar's BarData tag, where UserDrawnBarAfter reads them to size
        /// the shaded parts at the start and end of the bar.
        /// </summary>
        public void SetBarSetupTimes(IntPtr iBarKey, int SetupTimeEnd, int FollowUpTime)
        {
            dbiTimeBarItem TimeBar = GetTimeBarItem(iBarKey);
            BarData Data = TimeBar.Tag as BarData;
            if (Data == null)
            {
                Data = new BarData();
                Data.iBarKey = iBarKey;
            }
            Data.nSetupTimeMinutes = SetupTimeEnd;
            Data.nFollowupTimeMinutes = FollowUpTime;
        }


        public void SetBarReadOnly(IntPtr iBarKey, bool bNewValue)
        {
            dbiTimeBarItem TimeBar = GetTimeBarItem(iBarKey);
            TimeBar.ReadOnly = bNewValue;
        }

        /// <summary>
        /// Changes only the time type. Ruler formats and pixels per unit stay as they were until
        /// SetSchedulerSize or SetView applies a matching preset.
        /// </summary>
        public void SetTimeType(short lNewValue)
        {
            m_theDefaultScheduleObject.TimeType = (enumTimeType)lNewValue;
        }

        public short GetTimeType()
        {
            return (short)m_theDefaultScheduleObject.TimeType;
        }

        /// <summary>
        /// Sets empty colors on the style, with a vertical-only text offset. Returns the style
        /// index to pass to SetBarStyle.
        /// </summary>
        public int AddBarStyle(short nHeight, short nVOffset, int nTextYOffset)
        {
            dbiTimeBarStyle barStyle = new dbiTimeBarStyle();
            barStyle.BarHeight = nHeight;
            barStyle.VerticalOffset = nVOffset;
            barStyle.TextOffset = new Point(0, nTextYOffset);
            barStyle.BackColor = Color.Empty;
            barStyle.BackColorTo = Color.Empty;
            barStyle.BorderColor = Color.Empty;
            return m_theSchedule.TimeBarStyles.Add(barStyle);
        }

        public short GetYearlyType()
        {
            return (short)m_theDefaultScheduleObject.YearFormat;
        }
        public short GetMonthlyType()
        {
            return (short)m_theDefaultScheduleObject.MonthFormat;
        }
        public string GetRulerTitle()
        {
            return m_theDefaultScheduleObject.RulerTitle;
        }
        public void SetRulerTitle(string sText)
        {
            m_theDefaultScheduleObject.RulerTitle = sText;
        }


        /// <summary>
        /// Read by the host while it handles a ValuePoint message.
        /// </summary>
        public string GetRulerText()
        {
            return m_sRulerText;
        }

        
        /// <summary>
        /// Set by the host while it handles a ValuePoint message. The value is used only if the
        /// host then answers 1.
        /// </summary>
        public void SetRulerText(string sText)
        {
            m_sRulerText = sText;
        }
        public void SetPrintTimeDistance(short nDistance)
        {
            m_theSchedule.PrintTimeDistance = nDistance;
        }

        /// <summary>
        /// nxPoint is a horizontal position in the grid's client coordinates.
        /// </summary>
        public DateTime DateAt(short nxPoint)
        {
            return m_theSchedule.DateTimeAt(nxPoint);
        }
        /// <summary>
        /// IntPtr.Zero when no row is under the point or the row has no key.
        /// </summary>
        public IntPtr ItemDataAt(int nxPoint, int yPoint)
        {
            dbiScheduleItem item = m_theSchedule.ItemAt(nxPoint, yPoint);
            if ((item == null) || (item.Tag == null))
            {
                return IntPtr.Zero;
            }
            return (IntPtr)item.Tag;
        }
        /// <summary>
        /// Counts every registered row, child rows included, whether or not it is expanded.
        /// </summary>
        public long GetListCount()
        {
            return m_ItemMap.Count;
        }
        /// <summary>
        /// Turning the header on applies a fixed look: a 2 pixel horizontal grid line in a fixed
        /// color and a height offset of 6. Turning it off clears only the Header flag and keeps
        /// that look.
        /// </summary>
        public void SetItemHeader(IntPtr iItemKey, bool bNewValue)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            item.Header = bNewValue;
            if (bNewValue)
            {
                item.HorzGridColor = Color.FromArgb(0xff, 0xB5, 0xC4, 0x8F); //  (COLORREF)RGB(0xB5, 0xC4, 0x8F);
                item.HorzGridWidth = 2;
                item.HeightOffset = 6;
            }
        }

        public bool IsExpanded(IntPtr iItemKey)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            return item.IsExpanded;
        }
        /// <summary>
        /// Expand and Collapse are called only when the state actually changes.
        /// </summary>
        public void SetExpanded(IntPtr iItemKey, bool bExpanded)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            if (bExpanded && !item.IsExpanded)
            {
                item.Expand();
            }
            else if (!bExpanded && item.IsExpanded)
            {
                item.Collapse();
            }
        }
        /// <summary>
        /// Both ints are read as 0xAARRGGBB, so an alpha byte of 0 gives a fully transparent color.
        /// </summary>
        public void SetItemColor(IntPtr iItemKey, int iBackColor, int iForeColor)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            item.BackColor = Color.FromArgb(iBackColor);
            item.ForeColor = Color.FromArgb(iForeColor);
        }
        /// <summary>
        /// Both ends of the tooltip gradient get the back color, so the fill is flat. The border
        /// uses the grid default.
        /// </summary>
        public void SetTipsColor(int iBackColor, int iForeColor)
        {
            m_theSchedule.TipsForeColor = Color.FromArgb(iForeColor);
            m_theSchedule.TipsBackColor = Color.FromArgb(iBackColor);
            m_theSchedule.TipsBackColorTo = Color.FromArgb(iBackColor);
            m_theSchedule.TipsBorderColor = Color.Empty;
        }
        public void SetBarSelectColor(int iBackColor, int iForeColor)
        {
            m_theSchedule.BarSelectForeColor = Color.FromArgb(iForeColor);
            m_theSchedule.BarSelectBackColor = Color.FromArgb(iBackColor);
            m_theSchedule.BarSelectBackColorTo = Color.FromArgb(iBackColor);
            m_theSchedule.BarSelectBorderColor = Color.Empty;
        }
        public void SetSelectedColor(int iBackColor, int iForeColor)
        {
            m_theSchedule.SelectedForeColor = Color.FromArgb(iForeColor);
            m_theSchedule.SelectedBackColor = Color.FromArgb(iBackColor);
            m_theSchedule.SelectedBackColorTo = Color.FromArgb(iBackColor);
            m_theSchedule.SelectedBorderColor = Color.Empty;
        }
        public void SetAltSchedColorEven(int iColor)
        {
            m_theSchedule.AltColorEven = Color.FromArgb(iColor);
        }
        public void SetAltSchedColorOdd(int iColor)
        {
            m_theSchedule.AltColorOdd = Color.FromArgb(iColor);
        }
        public void SetAltSchedColors(bool bAlternate, int nItems)
        {
            m_theSchedule.AlternateColor = bAlternate;
            m_theSchedule.AlternateItems = nItems;
        }
        public void SetWeekendColor(int iColor)
        {
            m_theDefaultScheduleObject.WeekendColor = Color.FromArgb(iColor);
        }
        public void SetItemReadOnly(IntPtr iItemKey, bool bNewValue)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            item.ReadOnly = bNewValue;
        }
        public void SetMaxTimeBars(IntPtr iItemKey, int nNewValue)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            item.MaxTimeBars = nNewValue;
        }
        /// <summary>
        /// Font.FromHfont builds a managed Font from the GDI font handle passed in.
        /// </summary>
        public void SetItemFont(IntPtr iItemKey, IntPtr hfont)
        {
            Font theFont = Font.FromHfont(hfont);
            dbiScheduleItem item = GetResourceItem(iItemKey);
            item.Font = theFont;
        }
        public void SetStyleFont(int iStyle, IntPtr hfont)
        {
            Font theFont = Font.FromHfont(hfont);
            m_theSchedule.TimeBarStyles[iStyle].Font = theFont;
        }
        /// <summary>
        /// Sets ImageIndex, while SetCellPicture sets SelectedImageIndex.
        /// </summary>
        public void SetCellPicSelect(IntPtr iItemKey, int nColumn, int nNewValue)
        {
            dbiScheduleItem scheduleItem = GetResourceItem(iItemKey);
            scheduleItem.ImageIndex = nNewValue;
        }
        /// <summary>
        /// Unknown or zero keys do nothing. When the scroll bar has no page size yet, the row is
        /// queued and retried on the vertical timer at its current interval. That is 100 ms unless
        /// changed, the Windows Forms Timer default.
        /// </summary>
        public void EnsureVisible(IntPtr iItemKey, bool bOnTop)
        {
            dbiScheduleItem item = FindResourceItem(iItemKey);
            if (item != null)
            {
                if (!VertScroll(item, bOnTop))
                {
                    VertScrollDelayed(item, m_VertScrollTimer.Interval, bOnTop);
                }
            }
        }



        /// <summary>
        /// Scrolls in visible row positions. A row above the view, or any row when bOnTop is set,
        /// goes one row below the top, leaving one row of context above it. A row below the view is
        /// scrolled up until it sits near the bottom. Returns true even when no scroll was needed.
        /// </summary>
        private bool VertScroll(dbiScheduleItem item, bool bOnTop)
        {
            if ((m_VScrollBarSchedule.LargeChange <= 0) || (item == null))
            {
                return false;
            }
            int schedulerFirstVisibleLine = m_VScrollBarSchedule.Value;
            int visibleItems = GetVisibleItems();
            ItemPos pos = GetItemPos(item);
            int newVertScroll = pos.itop;
            if (bOnTop || (pos.itop < schedulerFirstVisibleLine))
            {
                --newVertScroll;
                m_theSchedule.VertScrollValue = Math.Max(0, newVertScroll);
            }
            else if (pos.iBottom > (schedulerFirstVisibleLine + visibleItems))
            {
                // Example: a row at positions 40 to 41, with the view at 10 and 15 visible rows,
                // is below the view. If 15 rows fit up to and including it, the new value is 40 -
                // 14 = 26.
                int anzNew = GetPrevVisibleItems(item) - 1;
                anzNew = Math.Max(1, anzNew);
                newVertScroll -= anzNew;
                m_theSchedule.VertScrollValue = Math.Max(0, newVertScroll);
            }
            return true;
        }

        /// <summary>
        /// True when the row's top and bottom both lie inside the rows counted by GetVisibleItems
        /// from the current scroll value.
        /// </summary>
        private bool IsVisible(dbiScheduleItem item)
        {
            int schedulerFirstVisibleLine = m_VScrollBarSchedule.Value;
            int visibleItems = GetVisibleItems();
            ItemPos pos = GetItemPos(item);
            if ((pos.itop >= schedulerFirstVisibleLine) && (pos.iBottom <= (schedulerFirstVisibleLine + visibleItems)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Position of the node among visible nodes, walked from the first node. Returns -1 for
        /// null or for a node the walk never reaches.
        /// </summary>
        protected int GetIndexFromNode(dbiNodeItem nodeFrom)
        {
            if (nodeFrom != null)
            {
                int nIndex = 0;
                dbiNodeItem currentNode = FindFirstNode();
                while (currentNode != null)
                {
                    if (nodeFrom == currentNode)
                    {
                        return nIndex;
                    }
                    currentNode = currentNode.NextVisibleNode();
                    ++nIndex;
                }
            }
            return -1;
        }
        /// <summary>
        /// Top is the node's visible index, and bottom is one past it plus HeightOffset / 26
        /// rounded down. Example: index 5 with offset 60 gives top 5 and bottom 8.
        /// </summary>
        private ItemPos GetItemPos(dbiNodeItem nodeFrom)
        {
            ItemPos ip = new ItemPos();
            if (nodeFrom != null)
            {
                ip.itop = 0;
                dbiNodeItem currentNode = FindFirstNode();
                while (currentNode != null)
                {
                    if (nodeFrom == currentNode)
                    {
                        ip.iBottom = ip.itop + 1;
                        if (currentNode.HeightOffset > 0)
                        {
                            int nSize = currentNode.HeightOffset / siScheduler_DefaultBarHeight;
                            ip.iBottom += nSize;
                        }
                        return ip;
                    }
                    currentNode = currentNode.NextVisibleNode();
                    ++ip.itop;
                }
            }
            return ip;
        }
        /// <summary>
        /// Counts how many visible nodes, from the node at the scroll position on, fill LargeChange
        /// rows. Returns -1 when the nodes run out before the rows are filled.
        /// </summary>
        private int GetVisibleItems()
        {
            int nCurrent = m_VScrollBarSchedule.Value;
            int nVisible = m_VScrollBarSchedule.LargeChange;
            int nIndex = 0;
            int nElements = 0;
            int nCounter = nVisible;
            dbiNodeItem currentNode = FindFirstNode();
            while (currentNode != null)
            {
                if (nCurrent <= nIndex)
                {
                    if (currentNode.HeightOffset > 0)
                    {
                        // Extra rows are rounded down here, so an offset of 25 adds none and 26
                        // adds one. GetPrevVisibleItems rounds to nearest instead.
                        int nSize = currentNode.HeightOffset / siScheduler_DefaultBarHeight;
                        nCounter -= nSize;
                    }
                    --nCounter;
                    ++nElements;
                    if (nCounter <= 0)
                    {
                        return nElements;
                    }
                    else
                    {
                        currentNode = currentNode.NextVisibleNode();
                    }
                }
                else
                {
                    currentNode = currentNode.NextVisibleNode();
                }
                ++nIndex;
            }
            return -1;
        }

        /// <summary>
        /// Walks back from item, item included, counting nodes until LargeChange rows are used up.
        /// Offsets are rounded to the nearest row, so 13 adds one and 12 adds none. A node whose
        /// extra rows push the count below zero is not counted. Returns -1 if the first node is
        /// reached before the rows are used up.
        /// </summary>
        private int GetPrevVisibleItems(dbiNodeItem item)
        {
            int nVisible = m_VScrollBarSchedule.LargeChange;
            int nElements = 0;
            int nCounter = nVisible;
            for (dbiNodeItem currentNode = item; currentNode != null; currentNode = currentNode.PrevVisibleNode())
            {
                if (currentNode.HeightOffset > 0)
                {
                    int nSize = (int)((((double)currentNode.HeightOffset) / siScheduler_DefaultBarHeight) + 0.5);
                    nCounter -= nSize;
                }
                if (nCounter >= 0)
                {
                    --nCounter;
                    ++nElements;
                }
                if (nCounter <= 0)
                {
                    return nElements;
                }
            }
            return -1;
        }
        /// <summary>
        /// Null for an empty grid; otherwise the first of the grid's Nodes, where the visible-node
        /// walks start.
        /// </summary>
        protected dbiNodeItem FindFirstNode()
        {
            if (m_theSchedule.Nodes.Count <= 0)
            {
                return null;
            }
            return m_theSchedule.Nodes[0];
        }

        /// <summary>
        /// Sets SelectedImageIndex, while SetCellPicSelect sets ImageIndex.
        /// </summary>
        public void SetCellPicture(IntPtr iItemKey, int nColumn, int nNewValue)
        {
            dbiScheduleItem scheduleItem = GetResourceItem(iItemKey);
            scheduleItem.SelectedImageIndex = nNewValue;
        }
        /// <summary>
        /// Clears the grid-wide color areas and those of every registered row.
        /// </summary>
        public void ClearColorBars()
        {
            m_theSchedule.CustomAreas.Clear();
            foreach (dbiScheduleItem item in m_ItemMap.Values)
            {
                item.CustomAreas.Clear();
            }
        }
        /// <summary>
        /// A gradient fill from iColor to iColorTo over the date range. A zero key puts it on the
        /// grid for all rows; any other key puts it on that row. The returned index is within
        /// whichever collection received it.
        /// </summary>
        public int AddColorBar(DateTime DateStart, DateTime DateEnd, int iColor, int iColorTo, IntPtr iItemKey)
        {
            dbiCustomArea area = new dbiCustomArea(DateStart, DateEnd, Color.FromArgb(iColor));
            area.BackColorTo = Color.FromArgb(iColorTo);
            area.FillType = enumFillType.enumFillType_GradientH_To;
            if (iItemKey == IntPtr.Zero)
            {
                return m_theSchedule.CustomAreas.Add(area);
            }
            dbiScheduleItem item = GetResourceItem(iItemKey);
            return item.CustomAreas.Add(area);
        }
        /// <summary>
        /// ToArgb is signed, so a color with alpha 0x80 or more is sign-extended. Opaque colors
        /// therefore come back with the upper 32 bits all set, and the ARGB value is in the low 32
        /// bits. The two getters below behave the same way.
        /// </summary>
        public ulong GetWeekendColor()
        {
            return (ulong)m_theDefaultScheduleObject.WeekendColor.ToArgb();
        }
        public ulong GetAltSchedColorEven()
        {
            return (ulong)m_theSchedule.AltColorEven.ToArgb();
        }
        public ulong GetAltSchedColorOdd()
        {
            return (ulong)m_theSchedule.AltColorOdd.ToArgb();
        }

        /// <summary>
        /// Links the two keyed bars and returns the link's index in the grid's Links collection,
        /// the index DeleteLink takes.
        /// </summary>
        public int AddLink(IntPtr iBarKeyFrom, IntPtr iBarKeyTo)
        {
            dbiTimeBarItem TimeBarFrom = GetTimeBarItem(iBarKeyFrom);
            dbiTimeBarItem TimeBarTo = GetTimeBarItem(iBarKeyTo);
            dbiLinkItem link = new dbiLinkItem(TimeBarFrom, TimeBarTo);
            return m_theSchedule.Links.Add(link);
        }


        /// <summary>
        /// Order matters: rows and both row lookups are emptied first, so the ClearTimeBars call at
        /// the end finds no rows left. It then only resets the selected bar and the bar lookup.
        /// Columns, bar styles and links are kept.
        /// </summary>
        public void ClearSchedule()
        {
            m_SelectedScheduleItem = null;
            m_SelectedTimeBar = null;
            m_nVirtualHorizontalScrollValue = -1;
            m_theSchedule.Items.Clear();
            m_ItemMap.Clear();
            m_ItemList.Clear();
            ClearTimeBars();
        }

        public void ClearBarStyles()
        {
            m_theSchedule.TimeBarStyles.Clear();
        }

        public void ClearColumns()
        {
            m_theSchedule.Columns.Clear();
        }


        public int GetLinkCount()
        {
            return m_theSchedule.Links.Count;
        }

        /// <summary>
        /// nIndex is a position in the grid's Links collection; after a removal, later links shift
        /// down one.
        /// </summary>
        public void DeleteLink(int nIndex)
        {
            m_theSchedule.Links.RemoveAt(nIndex);
        }


        #region Bars and Links
        public void ClearLinks()
        {
            m_theSchedule.Links.Clear();
        }
        public int GetBarCount(IntPtr iItemKey)
        {
            dbiScheduleItem item = GetResourceItem(iItemKey);
            return item.TimeBars.Count;
        }
        /// <summary>
        /// Scans every registered row for the bar, so it costs rows times bars. The first row that
        /// holds it wins, and null means none does.
        /// </summary>
        private dbiScheduleItem NodeFromTimeBar(dbiTimeBarItem objTimeBar)
        {
            foreach (dbiScheduleItem item in m_ItemMap.Values)
            {
                if (item.TimeBars.IndexOf(objTimeBar) >= 0)
                {
                    return item;
                }
            }
            return null;
        }


        private dbiScheduleItem FindItemFromTimeBar(dbiTimeBarItem timebarItem)
        {
            if (timebarItem != null)
            {
                return NodeFromTimeBar(timebarItem);
            }
            return null;
        }
        /// <summary>
        /// Lenient lookup: zero keys give null, and keys missing from m_TimebarMap also give null
        /// by catching KeyNotFoundException. GetTimeBarItem below indexes the map directly.
        /// </summary>
        private dbiTimeBarItem FindTimeBarItem(IntPtr iBarKey)
        {
            dbiTimeBarItem TimeBarItem;
            if (iBarKey != IntPtr.Zero)
            {
                try
                {
                    TimeBarItem = m_TimebarMap[iBarKey];
                }
                catch (KeyNotFoundException)
                {
                    TimeBarItem = null;
                }
            }
            else
            {
                return null;
            }
            return TimeBarItem;
        }
        private dbiTimeBarItem GetTimeBarItem(IntPtr iBarKey)
        {
            return m_TimebarMap[iBarKey];
        }
        /// <summary>
        /// Lenient like FindTimeBarItem: zero and missing keys give null.
        /// </summary>
        private dbiScheduleItem FindResourceItem(IntPtr iItemKey)
        {
            dbiScheduleItem ResourceItem;
            if (iItemKey != IntPtr.Zero)
            {
                try
                {
                    ResourceItem = m_ItemMap[iItemKey];
                }
                catch (KeyNotFoundException)
                {
                    ResourceItem = null;
                }
            }
            else
            {
                return null;
            }
            return ResourceItem;
        }

        private dbiScheduleItem GetResourceItem(IntPtr iItemKey)
        {
            return m_ItemMap[iItemKey];
        }

        /// <summary>
        /// Turns a bar key into its row key and its index in that row. Returns false, with
        /// IntPtr.Zero and -1, when either the bar or its row is not found.
        /// </summary>
        private bool FindItemAndBarIndex(IntPtr iBarKey, out IntPtr iItemKey, out int iBarIndex)
        {
            dbiTimeBarItem TimeBarItem = FindTimeBarItem(iBarKey);
            dbiScheduleItem item = FindItemFromTimeBar(TimeBarItem);
            iBarIndex = -1;
            iItemKey = IntPtr.Zero;
            if ((TimeBarItem != null) && (item != null))
            {
                iItemKey = (IntPtr)item.Tag;
                iBarIndex = item.TimeBars.IndexOf(TimeBarItem);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void DeleteBar(IntPtr iBarKey)
        {
            IntPtr iItemKey;
            int iBarIndex;
            if (FindItemAndBarIndex(iBarKey, out iItemKey, out iBarIndex))
            {
                DeleteTimeBar(iItemKey, iBarIndex);
            }
        }
        public bool FindBar(IntPtr iBarKey)
        {
            if (iBarKey == IntPtr.Zero)
            {
                return false;
            }
            return FindTimeBarItem(iBarKey) != null;
        }
        /// <summary>
        /// The selected-bar reference and the key lookup are cleared before the bar leaves the row,
        /// so neither keeps pointing at a removed bar.
        /// </summary>
        public void DeleteTimeBar(IntPtr iItemKey, int iBar)
        {
            dbiScheduleItem scheduleItem = GetResourceItem(iItemKey);
            if (m_SelectedTimeBar == scheduleItem.TimeBars[iBar])
            {
                m_SelectedTimeBar = null;
            }
            dbiTimeBarItem TimeBar = scheduleItem.TimeBars[iBar];
            if (GetBarKey(TimeBar) != IntPtr.Zero)
            {
                m_TimebarMap.Remove(GetBarKey(TimeBar));
            }
            scheduleItem.TimeBars.RemoveAt(iBar);
        }
        /// <summary>
        /// The host key goes into the bar's BarData tag and into m_TimebarMap. The returned value
        /// is the bar's index inside its row.
        /// </summary>
        public int AddTimeBar(IntPtr iItemKey, DateTime dateStart, DateTime dateEnd, IntPtr iData)
        {
            dbiTimeBarItem TimeBar = new dbiTimeBarItem();
            TimeBar.Start = dateStart;
            TimeBar.End = dateEnd;
            SetBarKey(TimeBar, iData);
            m_TimebarMap.Add(iData, TimeBar);
            dbiScheduleItem scheduleItem = GetResourceItem(iItemKey);
            return scheduleItem.TimeBars.Add(TimeBar);
        }
        public long GetEditMode()
        {
            return (int)m_theSchedule.EditMode;
        }
        /// <summary>
        /// The long is cast straight to the grid's edit mode enum, with no range check.
        /// </summary>
        public void SetEditMode(long iMode)
        {
            m_theSchedule.EditMode = (enumEditMode)iMode;
        }
        public void SetTimeLineStart(int iStart)
        {
            m_theDefaultScheduleObject.TimeLineStart = iStart;
        }
        /// <summary>
        /// Sets one font for every text part of the grid; printing uses the same family at 12 point
        /// bold. If the font handle cannot be read, only the print font changes, to a fixed
        /// fallback family, and false is returned.
        /// </summary>
        public bool SetFont(IntPtr hfont)
        {
            try
            {
                Font objFont = Font.FromHfont(hfont);
                m_Font = objFont;
                m_theDefaultScheduleObject.RulerFont = objFont;
                m_theSchedule.TimeBarFont = objFont;
                m_theSchedule.ListFont = objFont;
                m_theSchedule.TipsFont = objFont;
                m_theSchedule.PreColumnFont = objFont;
                m_theSchedule.BodyFont = objFont;
                m_theSchedule.Font = objFont;
                m_theSchedule.HeaderFont = objFont;
                m_theSchedule.SelectedFont = objFont;
                m_theSchedule.TitleFont = objFont;
                m_theSchedule.PrintFont = new Font(objFont.FontFamily, 12, FontStyle.Bold);
                return true;
            }
            catch (Exception)
            {
                m_theSchedule.PrintFont = new Font("MS Shell Dlg", 12, FontStyle.Bold);
                return false;
            }
        }
        public void SetBarDefFont(IntPtr hfont)
        {
            Font objFont = Font.FromHfont(hfont);
            m_theSchedule.TimeBarFont = objFont;
        }
        #endregion

        /// <summary>
        /// DispId -512 is the standard COM id for the stock Font property, so hosts find it as the
        /// control's font. Setting it goes to the base control, while reading it returns the
        /// SetFont font, or Control.DefaultFont before SetFont is called.
        /// </summary>
        [AmbientValue(null)]
        [DispId(-512)]
        [Localizable(true)]
        public override Font Font
        {
            get
            {
                if (m_Font != null)
                {
                    return m_Font;
                }
                return Control.DefaultFont;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Pixels per hour on an hour scale, pixels per day otherwise.
        /// </summary>
        public void SetTimeDistance(int iTimeDistance)
        {
            m_theSchedule.TimeDistance = iTimeDistance;
        }

        public int GetTimeDistance()
        {
            return m_theSchedule.TimeDistance;
        }
        public void SetPrintTimeDistance(int nTimeDistance)
        {
            m_theSchedule.PrintTimeDistance = nTimeDistance;
        }
        public int GetPrintTimeDistance()
        {
            return m_theSchedule.PrintTimeDistance;
        }
        /// <summary>
        /// IntPtr.Zero when no bar is selected or the selected bar carries no key.
        /// </summary>
        public IntPtr GetSelectedBarKey()
        {
            return GetBarKey(m_SelectedTimeBar);
        }
        public IntPtr GetSelectedItemKey()
        {
            if (m_SelectedScheduleItem == null)
            {
                return IntPtr.Zero;
            }
            return (IntPtr)m_SelectedScheduleItem.Tag;
        }

        /// <summary>
        /// Picks a time type and size from pixels per unit. Example: 60 px/h gives Hour at 100%. In
        /// day units 20 px gives ShortWeekText at 200%, and under 10 px gives ShortSCWeekText.
        /// </summary>
        private void FindBestMachingScaleType(bool bHourUnits, double dTimeDistance, ref ScaleInfo scaleInfo)
        {
            if (bHourUnits)
            {
                scaleInfo.m_TimeType = enumTimeType.enumTimeType_Hour;
                if (dTimeDistance < 15.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_17Prc;
                }
                else if (dTimeDistance < 20.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_25Prc;
                }
                else if (dTimeDistance < 32.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_33Prc;
                }
                else if (dTimeDistance < 60.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_50Prc;
                }
                else if (dTimeDistance < 120.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_100Prc;
                }
                else
                {
                    scaleInfo.m_SizeType = SizeType.e_200Prc;
                }
                return;
            }
            // For day units, below 10 px picks the compact week type, 10 up to 25 the short week
            // type, and 25 or more the month type. The plain week text type is never picked here.
            if (dTimeDistance < 10.0)
            {
                scaleInfo.m_TimeType = enumTimeType.enumTimeType_ShortSCWeekText;
                if (dTimeDistance < 2.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_17Prc;
                    return;
                }
                if (dTimeDistance < 3.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_25Prc;
                    return;
                }
                if (dTimeDistance < 4.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_33Prc;
                    return;
                }
                if (dTimeDistance < 8.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_50Prc;
                    return;
                }
                scaleInfo.m_SizeType = SizeType.e_100Prc;
            }
            else
            {
                if (dTimeDistance < 25.0)
                {
                    scaleInfo.m_TimeType = enumTimeType.enumTimeType_ShortWeekText;
                    if (dTimeDistance < 12.0)
                    {
                        scaleInfo.m_SizeType = SizeType.e_50Prc;
                        return;
                    }
                    if (dTimeDistance < 18.0)
                    {
                        scaleInfo.m_SizeType = SizeType.e_100Prc;
                        return;
                    }
                    scaleInfo.m_SizeType = SizeType.e_200Prc;
                    return;
                }
                scaleInfo.m_TimeType = enumTimeType.enumTimeType_MonthText;
                if (dTimeDistance < 30.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_33Prc;
                    return;
                }
                if (dTimeDistance < 50.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_50Prc;
                    return;
                }
                if (dTimeDistance < 80.0)
                {
                    scaleInfo.m_SizeType = SizeType.e_100Prc;
                    return;
                }
                scaleInfo.m_SizeType = SizeType.e_200Prc;
            }
        }

        /// <summary>
        /// Loads preset ruler settings for the time type and zoom step: pixels per unit, divisions,
        /// grid frequency and formats. Defaults are set first, and only some cases override them.
        /// Fields no case writes keep what the caller put in, and SetScaleInfo applies them all. An
        /// unlisted time type keeps only the defaults.
        /// </summary>
        private void FillScaleInfo(ref ScaleInfo scaleInfo)
        {
            scaleInfo.m_nTimeLineBreak = 1;
            scaleInfo.m_bDisplayTimeLines = true;
            scaleInfo.m_RulerAlign = dbiScheduleObject.enumRulerAlign.enumRulerAlign_HourCenter;
            switch (scaleInfo.m_TimeType)
            {
                case enumTimeType.enumTimeType_Hour:
                    // These are standard .NET format strings: "D" is the long date, "d" the short
                    // date, and "Y" the year and month. "h:mm" and "h" are hour formats for the
                    // ruler.
                    scaleInfo.m_sdateFormat = "D";
                    scaleInfo.m_RulerAlign = dbiScheduleObject.enumRulerAlign.enumRulerAlign_Day;
                    switch (scaleInfo.m_SizeType)
                    {
                        case SizeType.e_200Prc:
                            scaleInfo.m_nTimeDistance = 120;
                            scaleInfo.m_sTimeFormat = "h:mm";
                            scaleInfo.m_RulerDivisions = 8;
                            scaleInfo.m_GridFrequency = 15;
                            return;
                        case SizeType.e_100Prc:
                            scaleInfo.m_nTimeDistance = 60;
                            scaleInfo.m_sTimeFormat = "h:mm";
                            scaleInfo.m_RulerDivisions = 4;
                            scaleInfo.m_GridFrequency = 15;
                            return;
                        case SizeType.e_50Prc:
                            scaleInfo.m_nTimeDistance = 32;
                            scaleInfo.m_sTimeFormat = "h";
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 8;
                            return;
                        case SizeType.e_33Prc:
                            scaleInfo.m_nTimeDistance = 20;
                            scaleInfo.m_sTimeFormat = "h";
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 5;
                            return;
                        case SizeType.e_25Prc:
                            scaleInfo.m_nTimeDistance = 15;
                            scaleInfo.m_sTimeFormat = "h";
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 5;
                            return;
                        default:
                            scaleInfo.m_nTimeDistance = 10;
                            scaleInfo.m_sTimeFormat = "h";
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 5;
                            return;
                    }
                case enumTimeType.enumTimeType_MonthText:
                    scaleInfo.m_sdateFormat = "Y";
                    switch (scaleInfo.m_SizeType)
                    {
                        case SizeType.e_200Prc:
                            scaleInfo.m_nTimeDistance = 120;
                            scaleInfo.m_RulerDivisions = 24;
                            scaleInfo.m_GridFrequency = 5;
                            return;
                        case SizeType.e_100Prc:
                            scaleInfo.m_nTimeDistance = 72;
                            scaleInfo.m_RulerDivisions = 8;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        case SizeType.e_50Prc:
                            scaleInfo.m_nTimeDistance = 36;
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 9;
                            return;
                        case SizeType.e_33Prc:
                            scaleInfo.m_nTimeDistance = 24;
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        case SizeType.e_25Prc:
                            scaleInfo.m_nTimeDistance = 18;
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        default:
                            scaleInfo.m_nTimeDistance = 12;
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                    }
                case enumTimeType.enumTimeType_WeekText:
                    scaleInfo.m_sdateFormat = "d";
                    switch (scaleInfo.m_SizeType)
                    {
                        case SizeType.e_200Prc:
                            scaleInfo.m_nTimeDistance = 120;
                            scaleInfo.m_RulerDivisions = 4;
                            scaleInfo.m_GridFrequency = 5;
                            return;
                        case SizeType.e_100Prc:
                            scaleInfo.m_nTimeDistance = 72;
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        case SizeType.e_50Prc:
                            scaleInfo.m_nTimeDistance = 36;
                            scaleInfo.m_RulerDivisions = 2;
                            scaleInfo.m_GridFrequency = 9;
                            return;
                        case SizeType.e_33Prc:
                            scaleInfo.m_nTimeDistance = 24;
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        case SizeType.e_25Prc:
                            scaleInfo.m_nTimeDistance = 18;
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                        default:
                            scaleInfo.m_nTimeDistance = 12;
                            scaleInfo.m_RulerDivisions = 1;
                            scaleInfo.m_GridFrequency = 3;
                            return;
                    }
                // The short week type moves to a time line every 7 days at the 33% step and below,
                // for example 6 pixels per day at 33%.
                case enumTimeType.enumTimeType_ShortWeekText:
                    scaleInfo.m_sdateFormat = "Y";
                    scaleInfo.m_GridFrequency = 1;
                    scaleInfo.m_MonthFormat = dbiScheduleObject.enumMonthFormat.enumMonthFormat_First_Short;
                    switch (scaleInfo.m_SizeType)
                    {
                        case SizeType.e_200Prc:
                            scaleInfo.m_nTimeDistance = 20;
                            return;
                        case SizeType.e_100Prc:
                            scaleInfo.m_nTimeDistance = 12;
                            return;
                        case SizeType.e_50Prc:
                            scaleInfo.m_nTimeDistance = 8;
                            return;
                        case SizeType.e_33Prc:
                            scaleInfo.m_nTimeDistance = 6;
                            scaleInfo.m_nTimeLineBreak = 7;
                            return;
                        case SizeType.e_25Prc:
                            scaleInfo.m_nTimeDistance = 4;
                            scaleInfo.m_nTimeLineBreak = 7;
                            return;
                        default:
                            scaleInfo.m_nTimeDistance = 3;
                            scaleInfo.m_nTimeLineBreak = 7;
                            return;
                    }
                case enumTimeType.enumTimeType_ShortSCWeekText:
                    scaleInfo.m_sdateFormat = "Y";
                    scaleInfo.m_GridFrequency = 1;
                    switch (scaleInfo.m_SizeType)
                    {
                        case SizeType.e_200Prc:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_Short;
                            scaleInfo.m_nTimeDistance = 14;
                            return;
                        case SizeType.e_100Prc:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_Short;
                            scaleInfo.m_nTimeDistance = 9;
                            return;
                        case SizeType.e_50Prc:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_Short;
                            scaleInfo.m_nTimeLineBreak = 7;
                            scaleInfo.m_nTimeDistance = 4;
                            return;
                        case SizeType.e_33Prc:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_Short;
                            scaleInfo.m_nTimeLineBreak = 7;
                            scaleInfo.m_nTimeDistance = 3;
                            return;
                        case SizeType.e_25Prc:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_Short;
                            scaleInfo.m_nTimeLineBreak = 7;
                            scaleInfo.m_nTimeDistance = 2;
                            return;
                        // The smallest step draws 1 pixel per day with no time lines and no year.
                        default:
                            scaleInfo.m_YearFormat = dbiScheduleObject.enumYearFormat.enumYearFormat_None;
                            scaleInfo.m_nTimeDistance = 1;
                            scaleInfo.m_bDisplayTimeLines = false;
                            return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Copies the ScaleInfo fields onto the grid and its schedule object and records the zoom
        /// step, so GetSizeType reports the last applied preset.
        /// </summary>
        private void SetScaleInfo(ref ScaleInfo scaleInfo)
        {
            m_theDefaultScheduleObject.TimeType = scaleInfo.m_TimeType;
            m_theSchedule.TimeDistance = scaleInfo.m_nTimeDistance;
            m_theSchedule.GridFrequency = scaleInfo.m_GridFrequency;
            m_theDefaultScheduleObject.TimeLineBreak = scaleInfo.m_nTimeLineBreak;
            m_theDefaultScheduleObject.DisplayTimeLines = scaleInfo.m_bDisplayTimeLines;
            m_theDefaultScheduleObject.RulerAlign = scaleInfo.m_RulerAlign;
            m_theDefaultScheduleObject.DateFormat = scaleInfo.m_sdateFormat;
            m_theDefaultScheduleObject.TimeFormat = scaleInfo.m_sTimeFormat;
            m_theDefaultScheduleObject.RulerDivisions = scaleInfo.m_RulerDivisions;
            m_theDefaultScheduleObject.MonthFormat = scaleInfo.m_MonthFormat;
            m_theDefaultScheduleObject.YearFormat = scaleInfo.m_YearFormat;
            m_SizeType = scaleInfo.m_SizeType;
        }



        /// <summary>
        /// Keeps the current time type and applies the preset for the new zoom step. Example: on
        /// the hour scale, e_100Prc gives 60 pixels per hour, an "h:mm" ruler with 4 divisions and
        /// a grid every 15.
        /// </summary>
        public void SetSchedulerSize(SizeType sizeType)
        {
            ScaleInfo scaleInfo = new ScaleInfo();
            scaleInfo.m_SizeType = m_SizeType = sizeType;
            scaleInfo.m_TimeType = m_theDefaultScheduleObject.TimeType;
            FillScaleInfo(ref scaleInfo);
            SetScaleInfo(ref scaleInfo);
        }

        /// <summary>
        /// IntPtr.Zero for a null bar or one with no tag.
        /// </summary>
        private IntPtr GetBarKey(dbiTimeBarItem barItem)
        {
            if ((barItem == null) || (barItem.Tag == null))
            {
                return IntPtr.Zero;
            }
            BarData barData = barItem.Tag as BarData;
            return barData.iBarKey;
        }

        /// <summary>
        /// A BarData is created on first use. Later calls change only the key and keep the setup
        /// and follow-up minutes.
        /// </summary>
        private void SetBarKey(dbiTimeBarItem barItem, IntPtr iBarKey)
        {
            if (barItem.Tag == null)
            {
                barItem.Tag = new BarData();
            }
            BarData barData = barItem.Tag as BarData;
            barData.iBarKey = iBarKey;
        }


        /// <summary>
        /// The index is a position in creation order across all rows, children included, not a
        /// visible position.
        /// </summary>
        public IntPtr GetItemKey(int iResource)
        {
            dbiScheduleItem item = m_ItemList[iResource];
            if ((item != null) && (item.Tag != null))
            {
                return (IntPtr)item.Tag;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// After the grid changes its scroll range, a refused scroll position may fit now, so it is
        /// retried first. The host is then told whether the buffer is visible and how far it
        /// scrolls right.
        /// </summary>
        private void ScrollBufferResize(object sender, ScrollBufferResizeArgs e)
        {
            IntPtr bufferVisible = new IntPtr(e.HorzBufferVisible ? 1 : 0);
            IntPtr pScrollRight = new IntPtr(e.HorzScrollRight);
            TryRepairHorzScrollValue();
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_ScrollBufferResize, bufferVisible, pScrollRight);
        }

        /// <summary>
        /// A left click remembers the bar and its drawn area, which SchedulerMouseMove and
        /// SchedulerBarMoving use to report a drag. The click position and button go as a pointer
        /// in lParam.
        /// </summary>
        unsafe private void TimeBarClick(object sender, TimeBarClickEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);

            ClickInfo clickInfo = new ClickInfo();
            clickInfo.X = e.X;
            clickInfo.Y = e.Y;
            clickInfo.iButton = MouseButtonsToInt(e.Button);
            if (e.Button == MouseButtons.Left)
            {
                m_ClickedTimeBar = e.TimeBarItem;
                m_ClickedTimeBarArea = TimeBarArea(m_ClickedTimeBar);
            }

            IntPtr p = new IntPtr(&clickInfo);
            SendBarInfo(Hwnd, Scheduler_TimeBarClick, &barInfo, p);
        }
        /// <summary>
        /// After the host is told, a pointer still over the list part is moved 5 pixels to the
        /// right of it, just inside the time area.
        /// </summary>
        unsafe private void TimeBarDoubleClick(object sender, TimeBarDoubleClickEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            SendBarInfo(Hwnd, Scheduler_TimeBarDoubleClick, &barInfo, IntPtr.Zero);
            Point mousePos = Control.MousePosition;
            Rectangle listArea = m_theSchedule.RectangleToScreen(this.ClientRectangle);
            listArea.Width = m_theSchedule.ScheduleXCoor();
            if (listArea.Contains(mousePos))
            {
                mousePos.X = listArea.X + listArea.Width + 5;
                Cursor.Position = mousePos;
            }
        }

        /// <summary>
        /// IntPtr.Zero when the click hit no row.
        /// </summary>
        private void ListClick(object sender, ListClickEventArgs e)
        {
            IntPtr iResourceData = (e.ScheduleItem != null) ? (IntPtr)e.ScheduleItem.Tag : IntPtr.Zero;
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_ListClick, iResourceData, IntPtr.Zero);
        }

        private void ListDoubleClick(object sender, ListDoubleClickEventArgs e)
        {
            IntPtr iResourceData = (e.ScheduleItem != null) ? (IntPtr)e.ScheduleItem.Tag : IntPtr.Zero;
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_ListDoubleClick, iResourceData, IntPtr.Zero);
        }

        /// <summary>
        /// Dates travel as OLE Automation dates. A nonzero return from the host becomes the new
        /// bar's key; zero leaves its key as it was. lParam is 1 when the bar came from a drop.
        /// </summary>
        unsafe private void AfterTimeBarInserted(object sender, AfterTimeBarInsertedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            barInfo.dtStartDate = e.TimeBarItem.Start.ToOADate();
            barInfo.dtEndDate = e.TimeBarItem.End.ToOADate();
            IntPtr pDropped = new IntPtr(e.WasDropped ? 1 : 0);
            int nNewBarData = SendBarInfo(Hwnd, Scheduler_AfterTimeBarInserted, &barInfo, pDropped);
            if (nNewBarData != 0)
            {
                SetBarKey(e.TimeBarItem, (IntPtr)nNewBarData);
            }
        }
        /// <summary>
        /// lParam is the bar's current selection state, and a nonzero host answer means the bar
        /// ends up selected. For an unselected bar, nonzero allows the selection; for a selected
        /// bar, nonzero refuses the deselection. The wrapper's fields are then updated without a
        /// second notification.
        /// </summary>
        unsafe private void BeforeTimeBarSelect(object sender, BeforeTimeBarSelectEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            IntPtr bSelected = new IntPtr(e.TimeBarItem.IsSelected ? 1 : 0);
            bool bResult = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarSelect, &barInfo, bSelected) != 0;
            if (!e.TimeBarItem.IsSelected)
            {
                e.AllowSelect = bResult;
                if (bResult)
                {
                    OnTimeBarSelect(e.ScheduleItem, e.TimeBarItem, true, false);
                }
            }
            else
            {
                e.AllowSelect = !bResult;
                if (!bResult)
                {
                    OnTimeBarSelect(e.ScheduleItem, e.TimeBarItem, false, false);
                }
            }
        }

        /// <summary>
        /// Sizing is refused outright when the last TimeBarSizing answer was no. Otherwise the host
        /// decides again with the proposed new dates.
        /// </summary>
        unsafe private void BeforeTimeBarSize(object sender, BeforeTimeBarSizeEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.dtStartDate = e.Start.ToOADate();
            barInfo.dtEndDate = e.End.ToOADate();
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            if (m_bAllowSizing)
            {
                e.AllowSize = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarSize, &barInfo, IntPtr.Zero) != 0;
            }
            else
            {
                e.AllowSize = false;
            }
        }

        /// <summary>
        /// iBar is -1 because the new bar is not in the row yet.
        /// </summary>
        unsafe private void BeforeTimeBarInsert(object sender, BeforeTimeBarInsertEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = -1;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            e.AllowInsert = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarInsert, &barInfo, IntPtr.Zero) != 0;
        }

        /// <summary>
        /// The dragged data goes as a COM IDataObject pointer that is released right after
        /// SendMessage returns, so the host must AddRef it to keep it. The host can write into
        /// barInfo during the call. On consent, its key and start date are applied, the end is set
        /// one hour after the start, and the text is replaced.
        /// </summary>
        unsafe private void BeforeTimeBarDrop(object sender, BeforeTimeBarDropEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.ScheduleItem.TimeBars.IndexOf(e.TimeBarItem);
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            barInfo.dtStartDate = e.TimeBarItem.Start.ToOADate();
            barInfo.dtEndDate = e.TimeBarItem.End.ToOADate();
            DragInfo dragInfo = new DragInfo();
            dragInfo.iData = Marshal.GetComInterfaceForObject(e.drgevent.Data, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            dragInfo.iEffect = (int)e.drgevent.Effect;
            dragInfo.iAllowedEffect = (int)e.drgevent.AllowedEffect;
            dragInfo.iKeyState = e.drgevent.KeyState;
            dragInfo.X = e.drgevent.X;
            dragInfo.Y = e.drgevent.Y;
            IntPtr p = new IntPtr(&dragInfo);
            e.AllowDrop = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarDrop, &barInfo, p) != 0;
            Marshal.Release(dragInfo.iData);
            if (e.AllowDrop)
            {
                SetBarKey(e.TimeBarItem, barInfo.iBarKey);
                e.TimeBarItem.Start = DateTime.FromOADate(barInfo.dtStartDate);
                e.TimeBarItem.End = e.TimeBarItem.Start.AddMinutes(60);
                e.TimeBarItem.Text = "xxx";
            }
        }

        /// <summary>
        /// Reports the bar's new dates once resizing has finished.
        /// </summary>
        unsafe private void AfterTimeBarSized(object sender, AfterTimeBarSizedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.dtStartDate = e.TimeBarItem.Start.ToOADate();
            barInfo.dtEndDate = e.TimeBarItem.End.ToOADate();
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarSized, &barInfo, IntPtr.Zero);
        }

        /// <summary>
        /// For a move to another row, iBar is the index in the destination row and lParam is 1. For
        /// a move along the same row, both row fields are equal and lParam is 0.
        /// </summary>
        unsafe private void AfterTimeBarMoved(object sender, AfterTimeBarMovedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItemFrom.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            barInfo.dtStartDate = e.TimeBarItem.Start.ToOADate();
            barInfo.dtEndDate = e.TimeBarItem.End.ToOADate();
            IntPtr pbVertical;
            if (e.Vertical)
            {
                pbVertical = new IntPtr(1);
                barInfo.iBar = e.ScheduleItemTo.TimeBars.IndexOf(e.TimeBarItem);
                barInfo.iResourceDataTo = (IntPtr)e.ScheduleItemTo.Tag;
            }
            else
            {
                pbVertical = new IntPtr(0);
                barInfo.iBar = e.ScheduleItemFrom.TimeBars.IndexOf(e.TimeBarItem);
                barInfo.iResourceDataTo = barInfo.iResourceData;
            }
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarMoved, &barInfo, pbVertical);
        }

        /// <summary>
        /// Sends the same data as BeforeTimeBarDrop, after the grid has placed the bar; the host's
        /// answer is not used.
        /// </summary>
        unsafe private void AfterTimeBarDrop(object sender, AfterTimeBarDropEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.ScheduleItem.TimeBars.IndexOf(e.TimeBarItem);
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            barInfo.dtStartDate = e.TimeBarItem.Start.ToOADate();
            barInfo.dtEndDate = e.TimeBarItem.End.ToOADate();
            DragInfo dragInfo = new DragInfo();
            dragInfo.iData = Marshal.GetComInterfaceForObject(e.drgevent.Data, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            dragInfo.iEffect = (int)e.drgevent.Effect;
            dragInfo.iAllowedEffect = (int)e.drgevent.AllowedEffect;
            dragInfo.iKeyState = e.drgevent.KeyState;
            dragInfo.X = e.drgevent.X;
            dragInfo.Y = e.drgevent.Y;
            IntPtr p = new IntPtr(&dragInfo);
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarDrop, &barInfo, p);
            Marshal.Release(dragInfo.iData);
        }

        /// <summary>
        /// Refused without asking when the host refused the last BarDragEnter or BarDragOver
        /// report. Otherwise the host decides, with lParam 1 for a move to another row.
        /// </summary>
        unsafe private void BeforeTimeBarMove(object sender, BeforeTimeBarMoveEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.ScheduleItemFrom.TimeBars.IndexOf(e.TimeBarItem);
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItemFrom.Tag;
            barInfo.iResourceDataTo = (IntPtr)e.ScheduleItemTo.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            IntPtr bVertical = new IntPtr(e.Vertical ? 1 : 0);
            if (m_bAllowMoving)
            {
                e.AllowMove = (SendBarInfo(Hwnd, Scheduler_BeforeTimeBarMove, &barInfo, bVertical) != 0);
            }
            else
            {
                e.AllowMove = false;
            }
        }

        /// <summary>
        /// On consent the key leaves m_TimebarMap here, before the grid removes the bar. The
        /// removal message that follows carries only the row and index.
        /// </summary>
        unsafe private void BeforeTimeBarRemove(object sender, BeforeTimeBarRemoveEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(e.TimeBarItem);
            e.AllowRemoval = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarRemove, &barInfo, IntPtr.Zero) != 0;
            if (e.AllowRemoval)
            {
                m_TimebarMap.Remove(barInfo.iBarKey);
            }
        }

        unsafe private void AfterTimeBarRemoved(object sender, AfterTimeBarRemovedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarRemoved, &barInfo, IntPtr.Zero);
        }

        /// <summary>
        /// The event may carry no bar, in which case the bar clicked last is reported. The host's
        /// answer is kept for BeforeTimeBarSize.
        /// </summary>
        unsafe private void TimeBarSizing(object sender, TimeBarSizingEventArgs e)
        {
            dbiTimeBarItem timeBarItem = e.TimeBarItem;
            if (timeBarItem == null)
            {
                timeBarItem = m_ClickedTimeBar;
            }
            dbiScheduleItem scheduleItem = FindItemFromTimeBar(timeBarItem);
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = e.BarIndex;
            barInfo.iItem = -1;
            barInfo.iResourceData = (scheduleItem != null) ? (IntPtr)scheduleItem.Tag : IntPtr.Zero;
            barInfo.dtStartDate = e.Start.ToOADate();
            barInfo.dtEndDate = e.End.ToOADate();
            barInfo.iBarKey = GetBarKey(timeBarItem);
            m_bAllowSizing = SendBarInfo(Hwnd, Scheduler_TimeBarSizing, &barInfo, IntPtr.Zero) != 0;
        }

        /// <summary>
        /// For a bar being created, the host may call SetTipsText during the message and answer 1
        /// to show that text. At the end of an edit, each English label in the grid's tip is
        /// replaced by the host's translation of a fixed key. Other tip types are left as the grid
        /// made them.
        /// </summary>
        unsafe private void BeforeToolTips(object sender, BeforeToolTipsEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            switch (e.TipsType)
            {
                case enumTipsType.enumTipsType_CreateBar:
                    barInfo.iBar = e.BarIndex;
                    barInfo.iItem = -1;
                    barInfo.iResourceData = (IntPtr)e.ScheduleItem.Tag;
                    if (e.BarIndex >= 0)
                    {
                        dbiTimeBarItem barItem = e.ScheduleItem.TimeBars[e.BarIndex];
                        barInfo.iBarKey = GetBarKey(barItem);
                    }
                    int nResult = SendBarInfo(Hwnd, Scheduler_BeforeToolTips, &barInfo, IntPtr.Zero);
                    if ((nResult == 1) && (m_sTooltipText.Length > 0))
                    {
                        e.Text = m_sTooltipText;
                        e.Display = true;
                        return;
                    }
                    break;
                case enumTipsType.enumTipsType_EditEnd:
                    string sText = e.Text;
                    sText = sText.Replace("From :", GetTranslatedText("«i5.1.74»Beginn :", 255));
                    sText = sText.Replace("To :", GetTranslatedText("«i5.1.0»Ende :", 255));
                    sText = sText.Replace("Change :", GetTranslatedText("«i5.1.0»Dauer :", 255));
                    e.Text = sText;
                    e.Display = true;
                    break;
                default:
                    break;
            }
        }

        public void SetTipsText(string sTips)
        {
            m_sTooltipText = sTips;
        }

        /// <summary>
        /// wParam is the key code, and lParam is 1 when Shift was held.
        /// </summary>
        private void SchedulerKeyDown(object sender, KeyEventArgs e)
        {
            IntPtr iKey = new IntPtr((int)e.KeyCode);
            IntPtr bShift = new IntPtr(e.Shift ? 1 : 0);
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_KeyDown, iKey, bShift);
        }

        /// <summary>
        /// Invalidate followed by Update repaints the grid at once.
        /// </summary>
        public void RepaintScheduler()
        {
            m_theSchedule.Invalidate();
            m_theSchedule.Update();
        }

        /// <summary>
        /// The buffer starts with the key and holds up to iMaxText characters. The host rewrites it
        /// in place; if it does not, the key itself comes back.
        /// </summary>
        private string GetTranslatedText(string sText, int iMaxText)
        {
            StringBuilder sbText = new StringBuilder(iMaxText);
            sbText.Append(sText);
            SendStringMessage(Hwnd, Scheduler_GetTranslatedText, sbText, iMaxText);
            return sbText.ToString();
        }

        /// <summary>
        /// A newly selected row becomes current, and every other row is deselected along with its
        /// bars. lParam is 1 for selected and 0 otherwise. The key is IntPtr.Zero when the changed
        /// item is not a schedule row.
        /// </summary>
        private void ItemSelect(object sender, ChangeEventArgs e)
        {
            IntPtr selectedData = IntPtr.Zero;
            dbiScheduleItem scheduleItem = e.Item as dbiScheduleItem;
            if (scheduleItem != null)
            {
                if (scheduleItem.Selected)
                {
                    selectedData = (IntPtr)1;
                    m_SelectedScheduleItem = scheduleItem;
                    ClearSelectedItems(scheduleItem);
                }
                else
                {
                    m_SelectedScheduleItem = null;
                }
            }
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_ItemSelect, (scheduleItem != null) ? (IntPtr)scheduleItem.Tag : IntPtr.Zero, selectedData);
        }



        /// <summary>
        /// A click that ends away from its mouse-down is a drag and is not reported. Otherwise the
        /// host gets the row under the pointer, the date at that x and the first bar there, with -1
        /// and IntPtr.Zero for any missing parts. A click on a row inside the list part forces a
        /// repaint.
        /// </summary>
        unsafe private void SchedulerMouseClick(object sender, MouseEventArgs e)
        {
            ClickInfo clickInfo = new ClickInfo();
            clickInfo.X = e.X;
            clickInfo.Y = e.Y;
            clickInfo.iButton = MouseButtonsToInt(e.Button);
            if ((m_lastMouseDownInfo.X != clickInfo.X) || (m_lastMouseDownInfo.Y != clickInfo.Y))
            {
                return;
            }

            BarInfo barInfo = new BarInfo();
            barInfo.iBar = -1;
            barInfo.iItem = -1;
            barInfo.iResourceData = IntPtr.Zero;
            barInfo.iBarKey = IntPtr.Zero;

            dbiScheduleItem item = m_theSchedule.ItemAt(clickInfo.X, clickInfo.Y);

            if (item != null)
            {
                barInfo.iResourceData = (item.Tag != null) ? (IntPtr)item.Tag : IntPtr.Zero;

                DateTime date = m_theSchedule.DateTimeAt(clickInfo.X);
                barInfo.dtStartDate = date.ToOADate();
                TimeBarItemCollection timeBars = m_theSchedule.TimeBarsAt(e.X,e.Y);
                if (timeBars.Count > 0)
                {
                    dbiTimeBarItem timeBarItem = timeBars[0];
                    barInfo.iBarKey = GetBarKey(timeBarItem);
                    barInfo.iBar = item.TimeBars.IndexOf(timeBarItem);
                }
            }
            IntPtr p = new IntPtr(&clickInfo);
            SendBarInfo(Hwnd, Scheduler_MouseClick, &barInfo, p);
            if ((item != null) && (clickInfo.X <= m_theSchedule.ListWidth))
            {
                m_theSchedule.InvalidateControl();
                m_theSchedule.Update();
            }
        }

        /// <summary>
        /// Stored for SchedulerMouseClick and the drag code.
        /// </summary>
        private void SchedulerMouseDown(object sender, MouseEventArgs e)
        {
            m_lastMouseDownInfo.X = e.X;
            m_lastMouseDownInfo.Y = e.Y;
            m_lastMouseDownInfo.iButton = MouseButtonsToInt(e.Button);
        }

        /// <summary>
        /// Mouse up ends any bar drag and always sends BarDragLeave, whether or not a drag was
        /// reported.
        /// </summary>
        private void SchedulerMouseUp(object sender, MouseEventArgs e)
        {
            m_ClickedTimeBar = null;
            if (m_bBarDragging)
            {
                m_bBarDragging = false;

            }
            OnBarDragLeave(sender, e);
        }
        private void OnBarDragLeave(object sender, MouseEventArgs e)
        {
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_BarDragLeave, IntPtr.Zero, IntPtr.Zero);
        }
        /// <summary>
        /// Reports bar drags only while the grid is in its sizing drag state and a bar was clicked.
        /// Vertical movement inside the same row is not a move. Any other motion resets the bar to
        /// style 0 and is reported.
        /// </summary>
        private void SchedulerMouseMove(object sender, MouseEventArgs e)
        {
            if (m_theSchedule.DragStatus() != enumDragStatus.enumDragStatus_Sizing)
            {
                return;
            }
            if (m_ClickedTimeBar != null)
            {
                bool bMove = (m_lastMouseDownInfo.X != e.X) || (m_lastMouseDownInfo.Y != e.Y);
                if (bMove && (m_lastMouseDownInfo.X == e.X))
                {
                    dbiScheduleItem currentItem = m_theSchedule.ItemAt(e.X, e.Y);
                    dbiScheduleItem scheduleItem = FindItemFromTimeBar(m_ClickedTimeBar);
                    if (currentItem == scheduleItem)
                    {
                        bMove = false;
                    }
                }
                if (bMove)
                {
                    m_ClickedTimeBar.Style = 0;
                    SchedulerBarMoving(sender, e, m_ClickedTimeBar);
                }
            }
        }

        /// <summary>
        /// Searches the drawn bars from last to first and returns the first match's area, shifted
        /// by the schedule object's X. Returns an empty rectangle when the bar is not drawn.
        /// </summary>
        private Rectangle TimeBarArea(dbiTimeBarItem timeBarItem)
        {
            Rectangle barArea = new Rectangle();
            for (int index = m_theDefaultScheduleObject.ScheduleBars.Count - 1; index >= 0; --index)
            {
                if (m_theDefaultScheduleObject.ScheduleBars[index].TimeBar == timeBarItem)
                {
                    barArea = m_theDefaultScheduleObject.ScheduleBars[index].Area;
                    barArea.X += m_theDefaultScheduleObject.Area.X;
                    return barArea;
                }
            }

            return barArea;
        }

        /// <summary>
        /// Nothing is sent when no row is under the pointer. iBar is -1 while the pointer is over a
        /// row other than the bar's own. dtStartDate is the bar's current start, and dtEndDate
        /// carries the date at the proposed new left edge.
        /// </summary>
        unsafe private void SchedulerBarMoving(object sender, MouseEventArgs e, dbiTimeBarItem timeBarItem)
        {
            dbiScheduleItem newScheduleItem = m_theSchedule.ItemAt(e.X, e.Y);
            if (newScheduleItem == null)
            {
                return;
            }
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = newScheduleItem.TimeBars.IndexOf(timeBarItem);
            barInfo.iItem = -1;
            dbiScheduleItem oldScheduleItem = FindItemFromTimeBar(timeBarItem);
            barInfo.iResourceData = (IntPtr)oldScheduleItem.Tag;
            barInfo.iResourceDataTo = (IntPtr)newScheduleItem.Tag;
            barInfo.iBarKey = GetBarKey(timeBarItem);
            barInfo.dtStartDate = timeBarItem.Start.ToOADate();
            int distance = e.X - m_lastMouseDownInfo.X;
            int start = m_ClickedTimeBarArea.X + distance;
            // Snapping rounds to the nearest grid step. Example: a grid frequency of 15 and an
            // offset of 37 give (37 + 7) / 15 * 15 = 30.
            if (m_theSchedule.SnapToGrid)
            {
                int gridValue = (start - m_theDefaultScheduleObject.Area.X);
                gridValue = (gridValue + m_theSchedule.GridFrequency / 2) / m_theSchedule.GridFrequency * m_theSchedule.GridFrequency;
                start = gridValue + m_theDefaultScheduleObject.Area.X;
            }
            barInfo.dtEndDate = m_theSchedule.DateTimeAt(start).ToOADate();

            DragInfo dragInfo = new DragInfo();
            dragInfo.iData = IntPtr.Zero;
            dragInfo.X = e.X;
            dragInfo.Y = e.Y;

            IntPtr p = new IntPtr(&dragInfo);

            // The first report of a drag is BarDragEnter and later ones are BarDragOver. Each
            // answer goes to m_bAllowMoving for BeforeTimeBarMove.
            if (!m_bBarDragging)
            {
                m_bBarDragging = true;
                m_bAllowMoving = SendBarInfo(Hwnd, Scheduler_BarDragEnter, &barInfo, p) != 0;
            }
            else
            {
                m_bAllowMoving = SendBarInfo(Hwnd, Scheduler_BarDragOver, &barInfo, p) != 0;
            }
        }
        /// <summary>
        /// iItem carries the grid's value at this ruler point, and on the hour scale the label
        /// becomes the hour number. The host can read and replace the label during the message
        /// through GetRulerText and SetRulerText. An answer of 1 applies the replacement.
        /// </summary>
        unsafe private void ValuePoint(object sender, ValuePointEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBar = -1;
            barInfo.iItem = e.Value;
            barInfo.dtStartDate = e.CurrentTime.ToOADate();
            if (m_theDefaultScheduleObject.TimeType == enumTimeType.enumTimeType_Hour)
            {
                m_sRulerText = e.CurrentTime.Hour.ToString();
                e.Text = m_sRulerText;
            }
            m_sRulerText = e.Text;
            int nResult = SendBarInfo(Hwnd, Scheduler_ValuePoint, &barInfo, IntPtr.Zero);
            if (nResult == 1)
            {
                e.Text = m_sRulerText;
            }
        }
        /// <summary>
        /// iResourceData carries the target bar's key, and iItem the index saved by
        /// BeforeTimeBarUnLink. lParam is the link type.
        /// </summary>
        unsafe private void AfterTimeBarUnLinked(object sender, AfterTimeBarUnlinkedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBarKey = GetBarKey(e.Link.TimeBarFrom);
            barInfo.iResourceData = GetBarKey(e.Link.TimeBarTo);
            barInfo.iItem = m_nUnlinkIndex;
            m_nUnlinkIndex = -1;
            IntPtr p = new IntPtr((long)e.Link.LinkType);
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarUnlinked, &barInfo, p);
        }

        /// <summary>
        /// Same layout as the unlink message, with the link's current index from the grid.
        /// </summary>
        unsafe private void AfterTimeBarLinked(object sender, AfterTimeBarLinkedEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBarKey = GetBarKey(e.Link.TimeBarFrom);
            barInfo.iItem = m_theSchedule.Links.LinkIndex(e.Link.TimeBarFrom, e.Link.TimeBarTo);
            barInfo.iResourceData = GetBarKey(e.Link.TimeBarTo);
            IntPtr p = new IntPtr((long)e.Link.LinkType);
            SendBarInfo(Hwnd, Scheduler_AfterTimeBarLinked, &barInfo, p);
        }

        /// <summary>
        /// Forwards the grid's error and message as the two message parameters.
        /// </summary>
        private void ControlError(object sender, ControlErrorEventArgs e)
        {
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_ControlError, e.Error, e.Message);
        }

        /// <summary>
        /// Sends the key of the row the drop-down list belongs to.
        /// </summary>
        private void SchedulerDropList(object sender, DropListEventArgs e)
        {
            IntPtr iResourceData = (IntPtr)e.Item.Tag;
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_DropList, iResourceData, IntPtr.Zero);
        }

        /// <summary>
        /// The host's return value becomes the drag effect shown to the user. The data object
        /// pointer is released once the message returns.
        /// </summary>
        unsafe private void SchedulerDragEnter(object sender, DragEventArgs e)
        {
            DragInfo dragInfo = new DragInfo();
            dragInfo.iData = Marshal.GetComInterfaceForObject(e.Data, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            dragInfo.iEffect = (int)e.Effect;
            dragInfo.iAllowedEffect = (int)e.AllowedEffect;
            dragInfo.iKeyState = e.KeyState;
            dragInfo.X = e.X;
            dragInfo.Y = e.Y;
            IntPtr p = new IntPtr(&dragInfo);
            e.Effect = (DragDropEffects)(int)ActiveXUserControl.SendMessage(Hwnd, Scheduler_DragEnter, p, IntPtr.Zero);
            Marshal.Release(dragInfo.iData);
        }

        /// <summary>
        /// Auto-scroll is checked before the host picks the effect.
        /// </summary>
        unsafe private void SchedulerDragOver(object sender, DragEventArgs e)
        {
            HandleAutoScroll();
            DragInfo dragInfo = new DragInfo();
            dragInfo.iData = Marshal.GetComInterfaceForObject(e.Data, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            dragInfo.iEffect = (int)e.Effect;
            dragInfo.iAllowedEffect = (int)e.AllowedEffect;
            dragInfo.iKeyState = e.KeyState;
            dragInfo.X = e.X;
            dragInfo.Y = e.Y;
            IntPtr p = new IntPtr(&dragInfo);
            e.Effect = (DragDropEffects)(int)ActiveXUserControl.SendMessage(Hwnd, Scheduler_DragOver, p, IntPtr.Zero);
            Marshal.Release(dragInfo.iData);
        }

        /// <summary>
        /// Arms one scroll step when the pointer is within 26 / 4 = 6 pixels of an edge of the time
        /// area. That area excludes the list part, the ruler plus 2 pixels, and 16 pixels for each
        /// visible scroll bar. Top wins over bottom, then left, then right. Returns whether a step
        /// was armed.
        /// </summary>
        private bool HandleAutoScroll()
        {
            Point mousePos = Control.MousePosition;
            Rectangle area = m_theSchedule.RectangleToScreen(this.ClientRectangle);
            int nXCoor = m_theSchedule.ScheduleXCoor();
            area.X += nXCoor;
            area.Width -= nXCoor;
            if (m_theSchedule.IsVScrollVisible())
            {
                area.Width -= 16;
            }
            int nRulerHeight = m_theSchedule.RulerHeight() + 2;
            area.Y += nRulerHeight;
            area.Height -= nRulerHeight;
            if (m_HScrollBarSchedule.Visible)
            {
                area.Height -= 16;
            }
            int nScrollArea = siScheduler_DefaultBarHeight / 4;
            bool bStartScrolling = true;
            if (mousePos.Y <= area.Y + nScrollArea)
            {
                m_ssScrollDirection = ScrollSide.eTop;
            }
            else if (mousePos.Y >= (area.Y + area.Height) - nScrollArea)
            {
                m_ssScrollDirection = ScrollSide.eBottom;
            }
            else if (mousePos.X <= area.X + nScrollArea)
            {
                m_ssScrollDirection = ScrollSide.eLeft;
            }
            else if (mousePos.X >= (area.X + area.Width) - nScrollArea)
            {
                m_ssScrollDirection = ScrollSide.eRight;
            }
            else
            {
                bStartScrolling = false;
            }
            m_dragScrollTimer.Enabled = bStartScrolling;
            if (bStartScrolling)
            {
                m_uiLastVScrollValue = m_theSchedule.VertScrollValue;
                m_uiLastHScrollValue = m_theSchedule.SchedScrollValue;
                m_dragScrollTimer.Start();
            }
            return bStartScrolling;
        }

        /// <summary>
        /// Edge of the time area the pointer is near during a drag.
        /// </summary>
        private enum ScrollSide : int
        {
            eNoSide = 0,
            eLeft,
            eRight,
            eTop,
            eBottom,
        }

        /// <summary>
        /// Makes one step toward m_ssScrollDirection, kept within 0 and the scroll bar's Maximum,
        /// and only if the value has not changed since the step was armed. The timer then disables
        /// itself, so scrolling continues only while DragOver events keep arming it.
        /// </summary>
        private void OnDragScrollTimerTick(object sender, EventArgs e)
        {
            switch (m_ssScrollDirection)
            {
                case ScrollSide.eLeft:
                    if (m_uiLastHScrollValue == m_theSchedule.SchedScrollValue && m_theSchedule.SchedScrollValue > 0)
                    {
                        --m_theSchedule.SchedScrollValue;
                    }
                    break;
                case ScrollSide.eRight:
                    if (m_uiLastHScrollValue == m_theSchedule.SchedScrollValue && m_theSchedule.SchedScrollValue < m_HScrollBarSchedule.Maximum)
                    {
                        ++m_theSchedule.SchedScrollValue;
                    }
                    break;
                case ScrollSide.eTop:
                    if (m_uiLastVScrollValue == m_theSchedule.VertScrollValue && m_theSchedule.VertScrollValue > 0)
                    {
                        --m_theSchedule.VertScrollValue;
                    }
                    break;
                case ScrollSide.eBottom:
                    if (m_uiLastVScrollValue == m_theSchedule.VertScrollValue && m_theSchedule.VertScrollValue < m_VScrollBarSchedule.Maximum)
                    {
                        ++m_theSchedule.VertScrollValue;
                    }
                    break;
                default:
                    break;
            }
            m_theSchedule.Update();
            m_dragScrollTimer.Enabled = false;
        }

        /// <summary>
        /// Only signals the drop itself; the host already saw the data in the enter and over
        /// messages.
        /// </summary>
        private void SchedulerDragDrop(object sender, DragEventArgs e)
        {
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_DragDrop, IntPtr.Zero, IntPtr.Zero);
        }

        private void SchedulerDragLeave(object sender, EventArgs e)
        {
            ActiveXUserControl.SendMessage(Hwnd, Scheduler_DragLeave, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// iItem is the link's index as returned by LinkIndex, and iResourceData carries the target
        /// bar's key.
        /// </summary>
        unsafe private void BeforeTimeBarLink(object sender, BeforeTimeBarLinkEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBarKey = GetBarKey(e.Link.TimeBarFrom);
            barInfo.iItem = m_theSchedule.Links.LinkIndex(e.Link.TimeBarFrom, e.Link.TimeBarTo);
            barInfo.iResourceData = GetBarKey(e.Link.TimeBarTo);
            e.AllowLink = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarLink, &barInfo, IntPtr.Zero) != 0;
        }

        /// <summary>
        /// The index is saved before asking the host, because AfterTimeBarUnLinked reports it from
        /// the saved value.
        /// </summary>
        unsafe private void BeforeTimeBarUnLink(object sender, BeforeTimeBarUnlinkEventArgs e)
        {
            BarInfo barInfo = new BarInfo();
            barInfo.iBarKey = GetBarKey(e.Link.TimeBarFrom);
            barInfo.iItem = m_theSchedule.Links.LinkIndex(e.Link.TimeBarFrom, e.Link.TimeBarTo);
            barInfo.iResourceData = GetBarKey(e.Link.TimeBarTo);
            m_nUnlinkIndex = barInfo.iItem;
            e.AllowUnlink = SendBarInfo(Hwnd, Scheduler_BeforeTimeBarUnLink, &barInfo, IntPtr.Zero) != 0;
        }

        /// <summary>
        /// iMaxValue is Maximum minus LargeChange; for example, 100 and 10 give 90. iScrollBar is 1
        /// for the list bar and 2 for the schedule bar.
        /// </summary>
        unsafe public void OnHScrollList(object sender, ScrollEventArgs e)
        {
            ScrollInfo scrollInfo = new ScrollInfo();
            scrollInfo.iMaxValue = m_HScrollBarList.Maximum - m_HScrollBarList.LargeChange;
            scrollInfo.iMinValue = m_HScrollBarList.Minimum;
            scrollInfo.iNewValue = e.NewValue;
            scrollInfo.iOldValue = e.OldValue;
            scrollInfo.iScrollEventType = (int)e.Type;
            scrollInfo.iOrientation = (int)e.ScrollOrientation;
            scrollInfo.iScrollBar = 1;

            IntPtr p = new IntPtr(&scrollInfo);
            SendMessage(Hwnd, Scheduler_HorizontalListScroll, p, IntPtr.Zero);
        }

        unsafe public void OnHScrollSchedule_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollInfo scrollInfo = new ScrollInfo();
            scrollInfo.iMaxValue = m_HScrollBarSchedule.Maximum - m_HScrollBarSchedule.LargeChange;
            scrollInfo.iMinValue = m_HScrollBarSchedule.Minimum;
            scrollInfo.iNewValue = e.NewValue;
            scrollInfo.iOldValue = e.OldValue;
            scrollInfo.iScrollEventType = (int)e.Type;
            scrollInfo.iOrientation = (int)e.ScrollOrientation;
            scrollInfo.iScrollBar = 2;

            IntPtr p = new IntPtr(&scrollInfo);
            SendMessage(Hwnd, Scheduler_HorizontalScheduleScroll, p, IntPtr.Zero);
        }


        /// <summary>
        /// Fires for every value change, including those made in code. Event type 9 lies past the
        /// last ScrollEventType value (EndScroll, 8), so the host can tell it apart from user
        /// scrolling; iOldValue stays 0. A pending delayed scroll is retried first.
        /// </summary>
        unsafe public void OnHScrollSchedule_ValueChanged(object sender, EventArgs e)
        {
            ScrollInfo scrollInfo = new ScrollInfo();
            scrollInfo.iMaxValue = m_HScrollBarSchedule.Maximum - m_HScrollBarSchedule.LargeChange;
            scrollInfo.iMinValue = m_HScrollBarSchedule.Minimum;
            scrollInfo.iNewValue = m_HScrollBarSchedule.Value;
            scrollInfo.iScrollEventType = 9;
            scrollInfo.iOrientation = (int)ScrollOrientation.HorizontalScroll;
            scrollInfo.iScrollBar = 2;
            OnDelayedTimeScroll();
            IntPtr p = new IntPtr(&scrollInfo);
            SendMessage(Hwnd, Scheduler_HorizontalScheduleScroll, p, IntPtr.Zero);
        }


        /// <summary>
        /// Called before printing and preview, where returning false cancels; here it always
        /// agrees.
        /// </summary>
        public bool OnPrePrint(PageSettings defaultPageSettings)
        {
            return true;
        }

        /// <summary>
        /// Only single buttons map: Left is 1, Right 2, Middle 4. Combinations and extra buttons
        /// give 0.
        /// </summary>
        private int MouseButtonsToInt(MouseButtons Buttons)
        {
            switch (Buttons)
            {
                case MouseButtons.Left:
                    return 1;
                case MouseButtons.Right:
                    return 2;
                case MouseButtons.Middle:
                    return 4;
                default:
                    return 0;
            }
        }
        private void UserDrawnBar(object sender, UserDrawnBarEventArgs e)
        {
        }

       
        /// <summary>
        /// Paints setup and follow-up parts over a solid bar that is being drawn on screen rather
        /// than as a map area. Each part's width is its share of the bar's duration. Example: a 120
        /// minute bar 200 pixels wide with 30 setup minutes gets 50 pixels on the left, and 15
        /// follow-up minutes give 25 pixels on the right. The border is redrawn last over both.
        /// </summary>
        private void UserDrawnBarAfter(object sender, UserDrawnBarAfterEventArgs e)
        {
            dbiTimeBarItem item = e.TimeBarItem;
            BarData barData = item.Tag as BarData;
            bool bCustomBorder = (item.FillType == enumFillType.enumFillType_Solid) && e.MapArea == false;
            bool bShowSetupTime = bCustomBorder && barData.nSetupTimeMinutes != 0;
            bool bShowFollowupTime = bCustomBorder && barData.nFollowupTimeMinutes != 0;
            bCustomBorder = bShowFollowupTime || bShowSetupTime;
            if (!bCustomBorder)
            {
                return;
            }
            enumBorderType barBorderType;
            // The grid-wide border type wins unless it is unknown, and the bar's own border color
            // wins unless it is empty.
            if (m_theSchedule.TimeBarBorderType == enumBorderType.enumBorderType_Unknown)
            {
                barBorderType = item.BorderType;
            }
            else
            {
                barBorderType = m_theSchedule.TimeBarBorderType;
            }
            Color borderColor = m_theSchedule.TimeBarBorderColor;
            if (item.BorderColor != Color.Empty)
            {
                borderColor = item.BorderColor;
            }
            if (bShowSetupTime)
            {
                Rectangle setupArea = e.Rect;
                float completeTime = setupArea.Width;
                TimeSpan durationSpan = item.End - item.Start;
                double setupRatio = barData.nSetupTimeMinutes / durationSpan.TotalMinutes;
                setupArea.Width = (int)(completeTime * setupRatio);
                PaintBarBack(e.Graphics, setupArea, m_SetupTimeColor, m_SetupTimeColor, enumFillType.enumFillType_Solid, barBorderType, BorderSides.eLeft);
                Pen drawPen = new Pen(borderColor);
                // The separator is drawn only over the top and bottom fifth of the bar height,
                // leaving the middle free for the bar text.
                e.Graphics.DrawLine(drawPen, setupArea.X + setupArea.Width, setupArea.Y, setupArea.X + setupArea.Width, setupArea.Y + setupArea.Height / 5);
                e.Graphics.DrawLine(drawPen, setupArea.X + setupArea.Width, setupArea.Y + setupArea.Height / 5 * 4, setupArea.X + setupArea.Width, setupArea.Y + setupArea.Height);
                drawPen.Dispose();
            }
            if (bShowFollowupTime)
            {
                Rectangle followupArea = e.Rect;
                float completeTime = followupArea.Width;
                TimeSpan durationSpan = item.End - item.Start;
                double followupRatio = barData.nFollowupTimeMinutes / durationSpan.TotalMinutes;
                followupArea.Width = (int)(completeTime * followupRatio);
                followupArea.X = e.Rect.X + (int)completeTime - followupArea.Width;
                PaintBarBack(e.Graphics, followupArea, m_FollowUptimeColor, m_FollowUptimeColor, enumFillType.enumFillType_Solid, barBorderType, BorderSides.eRight);
                Pen drawPen = new Pen(borderColor);
                // The follow-up separator is dashed, which tells it apart from the solid setup
                // separator.
                drawPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                e.Graphics.DrawLine(drawPen, followupArea.X, followupArea.Y, followupArea.X, followupArea.Y + followupArea.Height / 5);
                e.Graphics.DrawLine(drawPen, followupArea.X, followupArea.Y + followupArea.Height / 5 * 4, followupArea.X, followupArea.Y + followupArea.Height);
                drawPen.Dispose();
            }
            if (bCustomBorder)
            {
                Dbi.Drawing.DbiControlPaint.DrawBorder(e.Graphics, barBorderType, borderColor, e.Rect);
            }
        }

        /// <summary>
        /// eBoth equals eLeft plus eRight, but PaintBarBack compares these values with ==, not as
        /// flags.
        /// </summary>
        private enum BorderSides : int
        {
            eLeft = 1,
            eRight = 2,
            eBoth = 3,
        }

        /// <summary>
        /// Fills a rectangle with the given colors. With a custom border type, it draws into a
        /// bitmap first and marks three-pixel corners on the chosen sides in a marker color, which
        /// is then made transparent so those corners are cut out. An empty end color becomes white,
        /// and an unknown fill becomes solid.
        /// </summary>
        private void PaintBarBack(Graphics graphics, Rectangle rect, Color clrFrom, Color clrTo, enumFillType nFillType, enumBorderType enumBorder, BorderSides borderSides)
        {
            if (clrTo == Color.Empty)
            {
                clrTo = Color.White;
            }
            if (nFillType == enumFillType.enumFillType_Unknown)
            {
                nFillType = enumFillType.enumFillType_Solid;
            }
            if ((enumBorder == enumBorderType.enumBorderType_Custom) && (rect.Width > 0) && (rect.Height > 0))
            {
                Color transparentColor = Color.FromArgb(217, 219, 2);
                Bitmap barImage = new Bitmap(rect.Width, rect.Height);
                Graphics barGraphics = Graphics.FromImage(barImage);
                Rectangle rectSource = new Rectangle(0, 0, rect.Width, rect.Height);
                Dbi.Drawing.DbiControlPaint.DrawBackground(barGraphics, rectSource, clrFrom, clrTo, nFillType);
                Pen pen = new Pen(transparentColor);
                if ((borderSides == BorderSides.eLeft) || (borderSides == BorderSides.eBoth))
                {
                    barGraphics.DrawLine(pen, 0, 0, 0, 2);
                    barGraphics.DrawLine(pen, 0, 0, 2, 0);
                    barGraphics.DrawLine(pen, 0, rect.Height - 3, 0, rect.Height - 1);
                    barGraphics.DrawLine(pen, 0, rect.Height - 1, 2, rect.Height - 1);
                }
                if ((borderSides == BorderSides.eRight) || (borderSides == BorderSides.eBoth))
                {
                    barGraphics.DrawLine(pen, rect.Width - 3, 0, rect.Width - 1, 0);
                    barGraphics.DrawLine(pen, rect.Width - 1, 0, rect.Width - 1, 2);
                    barGraphics.DrawLine(pen, rect.Width - 3, rect.Height - 1, rect.Width - 1, rect.Height - 1);
                    barGraphics.DrawLine(pen, rect.Width - 1, rect.Height - 1, rect.Width - 1, rect.Height - 3);
                }
                pen.Dispose();
                barGraphics.Dispose();
                barImage.MakeTransparent(transparentColor);
                graphics.DrawImageUnscaled(barImage, rect.X, rect.Y);
                barImage.Dispose();
            }
            else
            {
                Dbi.Drawing.DbiControlPaint.DrawBackground(graphics, rect, clrFrom, clrTo, nFillType);
            }
        }

        /// <summary>
        /// Disposes the component container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the grid and a schedule object, adds the object to the grid's Schedules, and
        /// docks the grid to fill the control. It also sets the grid's default look and subscribes
        /// every grid event handler in this class. The schedule's Start and End begin equal, so the
        /// host sets the range with SetDateStart and SetDateEnd.
        /// </summary>
        private void InitializeComponent()
        {
            m_theSchedule = new dbiSchedule();
            m_theDefaultScheduleObject = new dbiScheduleObject();
            this.SuspendLayout();
            m_theSchedule.AllowDrop = true;
            m_theSchedule.AllowVertMoves = true;
            m_theSchedule.AutoDuplicate = false;
            m_theSchedule.BarSelectBackColor = SystemColors.Highlight;
            m_theSchedule.BarSelectBackColorTo = SystemColors.Highlight;
            m_theSchedule.BarSelectBorderColor = Color.Empty;
            m_theSchedule.BarSelectForeColor = SystemColors.HighlightText;
            m_theSchedule.CurrentTimeColor = Color.Red;
            m_theSchedule.CurrentTimeColorTo = Color.Transparent;
            m_theSchedule.CurrentTimeLine = true;
            m_theSchedule.Dock = DockStyle.Fill;
            m_theSchedule.GuideSelectColor = Color.Empty;
            m_theSchedule.HeaderColor = Color.Empty;
            m_theSchedule.HorzGridLines = true;
            m_theSchedule.ItemHeightOffset = 7;
            m_theSchedule.ItemHeightType = enumItemHeightType.enumItemHeight_OffSet;
            m_theSchedule.Location = new Point(0, 0);
            m_theSchedule.MaskColor = Color.Empty;
            m_theSchedule.MinBarTime = TimeSpan.Parse("00:00:01");
            m_theSchedule.Name = "m_theSchedule";
            m_theSchedule.PrintFooterAlign = ContentAlignment.BottomRight;
            m_theSchedule.PrintTitleAlign = ContentAlignment.TopCenter;
            m_theSchedule.RulerSelectColor = Color.Khaki;
            m_theSchedule.Schedules.Add(this.m_theDefaultScheduleObject);
            m_theSchedule.Size = new Size(638, 321);
            m_theSchedule.TabIndex = 0;
            m_theSchedule.Text = "theSchedule";
            m_theSchedule.TextIntoView = true;
            m_theSchedule.TimeBarBackColor = Color.Red;
            m_theSchedule.TimeBarBackColorTo = Color.Red;
            m_theSchedule.TimeBarBorderColor = Color.Transparent;
            m_theSchedule.TipsOnCreateBar = true;
            m_theSchedule.TipsOnOverBar = true;
            m_theSchedule.AfterTimeBarDrop += new dbiSchedule.EventAfterTimeBarDropHandler(this.AfterTimeBarDrop);
            m_theSchedule.AfterTimeBarInserted += new dbiSchedule.EventAfterTimeBarInsertedHandler(this.AfterTimeBarInserted);
            m_theSchedule.AfterTimeBarLinked += new dbiSchedule.EventAfterTimeBarLinkedHandler(this.AfterTimeBarLinked);
            m_theSchedule.AfterTimeBarMoved += new dbiSchedule.EventAfterTimeBarMovedHandler(this.AfterTimeBarMoved);
            m_theSchedule.AfterTimeBarRemoved += new dbiSchedule.EventAfterTimeBarRemovedHandler(this.AfterTimeBarRemoved);
            m_theSchedule.AfterTimeBarSized += new dbiSchedule.EventAfterTimeBarSizedHandler(this.AfterTimeBarSized);
            m_theSchedule.AfterTimeBarUnlinked += new dbiSchedule.EventAfterTimeBarUnlinkedHandler(this.AfterTimeBarUnLinked);
            m_theSchedule.BeforeTimeBarDrop += new dbiSchedule.EventBeforeTimeBarDropHandler(this.BeforeTimeBarDrop);
            m_theSchedule.BeforeTimeBarInsert += new dbiSchedule.EventBeforeTimeBarInsertHandler(this.BeforeTimeBarInsert);
            m_theSchedule.BeforeTimeBarLink += new dbiSchedule.EventBeforeTimeBarLinkHandler(this.BeforeTimeBarLink);
            m_theSchedule.BeforeTimeBarMove += new dbiSchedule.EventBeforeTimeBarMoveHandler(this.BeforeTimeBarMove);
            m_theSchedule.BeforeTimeBarRemove += new dbiSchedule.EventBeforeTimeBarRemoveHandler(this.BeforeTimeBarRemove);
            m_theSchedule.BeforeTimeBarSelect += new dbiSchedule.EventBeforeTimeBarSelectHandler(this.BeforeTimeBarSelect);
            m_theSchedule.BeforeTimeBarSize += new dbiSchedule.EventBeforeTimeBarSizeHandler(this.BeforeTimeBarSize);
            m_theSchedule.BeforeTimeBarUnlink += new dbiSchedule.EventBeforeTimeBarUnlinkHandler(this.BeforeTimeBarUnLink);
            m_theSchedule.BeforeToolTips += new dbiSchedule.EventBeforeToolTipsHandler(this.BeforeToolTips);
            m_theSchedule.ControlError += new dbiSchedule.EventControlErrorHandler(this.ControlError);
            m_theSchedule.ListDoubleClick += new dbiSchedule.EventListDoubleClickHandler(this.ListDoubleClick);
            m_theSchedule.ListClick += new dbiSchedule.EventListClickHandler(this.ListClick);
            m_theSchedule.ScrollBufferResize += new dbiSchedule.EventScrollBufferResizeHandler(this.ScrollBufferResize);
            m_theSchedule.TimeBarClick += new dbiSchedule.EventTimeBarClickHandler(this.TimeBarClick);
            m_theSchedule.TimeBarDoubleClick += new dbiSchedule.EventTimeBarDoubleClickHandler(this.TimeBarDoubleClick);
            m_theSchedule.TimeBarSizing += new dbiSchedule.EventTimeBarSizingHandler(this.TimeBarSizing);
            m_theSchedule.UserDrawnBar += new dbiSchedule.EventUserDrawnBarHandler(this.UserDrawnBar);
            m_theSchedule.UserDrawnBarAfter += new dbiSchedule.EventUserDrawnBarAfterHandler(this.UserDrawnBarAfter);
            m_theSchedule.ValuePoint += new dbiSchedule.EventValuePointHandler(this.ValuePoint);
            m_theSchedule.Change += new DbiListControl.EventChangeEventHandler(this.ItemSelect);
            m_theSchedule.DropList += new DbiListControl.EventDropListEventHandler(this.SchedulerDropList);
            m_theSchedule.DragDrop += new DragEventHandler(this.SchedulerDragDrop);

            m_theSchedule.DragEnter += new DragEventHandler(this.SchedulerDragEnter);
            m_theSchedule.DragOver += new DragEventHandler(this.SchedulerDragOver);
            m_theSchedule.DragLeave += new EventHandler(this.SchedulerDragLeave);
            m_theSchedule.KeyDown += new KeyEventHandler(this.SchedulerKeyDown);
            m_theSchedule.MouseClick += new MouseEventHandler(this.SchedulerMouseClick);
            m_theSchedule.MouseDown += new MouseEventHandler(this.SchedulerMouseDown);
            m_theSchedule.MouseMove += new MouseEventHandler(this.SchedulerMouseMove);
            m_theSchedule.MouseUp += new MouseEventHandler(this.SchedulerMouseUp);
            m_theDefaultScheduleObject.AltColorEven = Color.Empty;
            m_theDefaultScheduleObject.AltColorOdd = Color.Empty;
            m_theDefaultScheduleObject.BackColor = Color.Empty;
            m_theDefaultScheduleObject.DisplayTimeLines = true;
            m_theDefaultScheduleObject.End = new DateTime(1995, 12, 8, 0, 0, 0, 0);
            m_theDefaultScheduleObject.HeaderColor = Color.Empty;
            m_theDefaultScheduleObject.Location = new Point(0, 0);
            m_theDefaultScheduleObject.Name = "m_theDefaultScheduleObject";
            m_theDefaultScheduleObject.RulerBackColor = Color.Empty;
            m_theDefaultScheduleObject.RulerBackColorTo = Color.Empty;
            m_theDefaultScheduleObject.RulerForeColor = Color.Empty;
            m_theDefaultScheduleObject.RulerLineColor = Color.Empty;
            m_theDefaultScheduleObject.RulerThreeD = true;
            m_theDefaultScheduleObject.ScheduleLineColor = Color.Empty;
            m_theDefaultScheduleObject.Size = new Size(60, 303);
            m_theDefaultScheduleObject.Start = new DateTime(1995, 12, 8, 0, 0, 0, 0);
            m_theDefaultScheduleObject.TabIndex = 0;
            m_theDefaultScheduleObject.Text = "theDefaultScheduleObject";
            m_theDefaultScheduleObject.TimeBarDateColor = Color.Empty;
            m_theDefaultScheduleObject.TimeLineColor = SystemColors.ControlDarkDark;
            m_theDefaultScheduleObject.WeekendColor = Color.Empty;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(m_theSchedule);
            this.Name = "SchedulerControl";
            this.Size = new Size(638, 321);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The grid that does the drawing and editing and that the public methods configure.
        /// </summary>
        private dbiSchedule m_theSchedule;
        /// <summary>
        /// Schedule object added to the grid's Schedules, holding the date range, time type, ruler
        /// settings and drawn bars.
        /// </summary>
        private dbiScheduleObject m_theDefaultScheduleObject;
    }
}
