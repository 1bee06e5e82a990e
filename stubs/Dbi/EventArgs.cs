// Stand-in for the event arguments of the Dbi scheduling library, written from the handlers
// of ScheduleActiveXCtrl.SchedulerControl. Allow* flags start true: the library goes ahead
// unless a handler refuses.
using System;
using System.Drawing;
using System.Windows.Forms;

using Dbi.WinControl.Schedule;

namespace Dbi.WinControl
{
    public class ChangeEventArgs : EventArgs
    {
        public dbiNodeItem Item { get; set; }
    }

    public class DropListEventArgs : EventArgs
    {
        public dbiScheduleItem Item { get; set; }
    }
}

namespace Dbi.WinControl.Schedule
{
    /// <summary>
    /// The bar an event is about, its row and its index in the row.
    /// </summary>
    public class TimeBarEventArgs : EventArgs
    {
        public int BarIndex { get; set; }
        public dbiScheduleItem ScheduleItem { get; set; }
        public dbiTimeBarItem TimeBarItem { get; set; }
    }

    public class AfterTimeBarDropEventArgs : TimeBarEventArgs
    {
        public DragEventArgs drgevent { get; set; }
    }

    public class BeforeTimeBarDropEventArgs : AfterTimeBarDropEventArgs
    {
        public bool AllowDrop { get; set; } = true;
    }

    public class AfterTimeBarInsertedEventArgs : TimeBarEventArgs
    {
        public bool WasDropped { get; set; }
    }

    public class BeforeTimeBarInsertEventArgs : TimeBarEventArgs
    {
        public bool AllowInsert { get; set; } = true;
    }

    public class AfterTimeBarMovedEventArgs : TimeBarEventArgs
    {
        public dbiScheduleItem ScheduleItemFrom { get; set; }
        public dbiScheduleItem ScheduleItemTo { get; set; }
        public bool Vertical { get; set; }
    }

    public class BeforeTimeBarMoveEventArgs : AfterTimeBarMovedEventArgs
    {
        public bool AllowMove { get; set; } = true;
    }

    public class AfterTimeBarRemovedEventArgs : TimeBarEventArgs
    {
    }

    public class BeforeTimeBarRemoveEventArgs : TimeBarEventArgs
    {
        public bool AllowRemoval { get; set; } = true;
    }

    public class AfterTimeBarSizedEventArgs : TimeBarEventArgs
    {
    }

    public class TimeBarSizingEventArgs : TimeBarEventArgs
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class BeforeTimeBarSizeEventArgs : TimeBarSizingEventArgs
    {
        public bool AllowSize { get; set; } = true;
    }

    public class BeforeTimeBarSelectEventArgs : TimeBarEventArgs
    {
        public bool AllowSelect { get; set; } = true;
    }

    public class TimeBarClickEventArgs : TimeBarEventArgs
    {
        public int X { get; set; }
        public int Y { get; set; }
        public MouseButtons Button { get; set; }
    }

    public class TimeBarDoubleClickEventArgs : TimeBarEventArgs
    {
    }

    public class LinkEventArgs : EventArgs
    {
        public dbiLinkItem Link { get; set; }
    }

    public class AfterTimeBarLinkedEventArgs : LinkEventArgs
    {
    }

    public class BeforeTimeBarLinkEventArgs : LinkEventArgs
    {
        public bool AllowLink { get; set; } = true;
    }

    public class AfterTimeBarUnlinkedEventArgs : LinkEventArgs
    {
    }

    public class BeforeTimeBarUnlinkEventArgs : LinkEventArgs
    {
        public bool AllowUnlink { get; set; } = true;
    }

    /// <summary>
    /// Text is shown as the tip when a handler sets Display.
    /// </summary>
    public class BeforeToolTipsEventArgs : TimeBarEventArgs
    {
        public enumTipsType TipsType { get; set; }
        public string Text { get; set; }
        public bool Display { get; set; }
    }

    public class ControlErrorEventArgs : EventArgs
    {
        public int Error { get; set; }
        public string Message { get; set; }
    }

    public class ListClickEventArgs : EventArgs
    {
        public dbiScheduleItem ScheduleItem { get; set; }
    }

    public class ListDoubleClickEventArgs : ListClickEventArgs
    {
    }

    /// <summary>
    /// HorzBufferVisible: the range is wider than the view; HorzScrollRight: the highest
    /// scroll position.
    /// </summary>
    public class ScrollBufferResizeArgs : EventArgs
    {
        public bool HorzBufferVisible { get; set; }
        public int HorzScrollRight { get; set; }
    }

    public class UserDrawnBarEventArgs : EventArgs
    {
        public Graphics Graphics { get; set; }
        public Rectangle Rect { get; set; }
        public dbiTimeBarItem TimeBarItem { get; set; }
    }

    /// <summary>
    /// MapArea is always false: the stand-in raises the event only when it paints the bar.
    /// </summary>
    public class UserDrawnBarAfterEventArgs : UserDrawnBarEventArgs
    {
        public bool MapArea { get; set; }
    }

    /// <summary>
    /// One label of the ruler's lower line: the unit's index from Start and its time.
    /// </summary>
    public class ValuePointEventArgs : EventArgs
    {
        public int Value { get; set; }
        public DateTime CurrentTime { get; set; }
        public string Text { get; set; }
    }
}
