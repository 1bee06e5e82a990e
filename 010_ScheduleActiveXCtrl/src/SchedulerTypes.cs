using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Dbi.WinControl.Schedule;

namespace ScheduleActiveXCtrl
{
    /// <summary>
    /// Sent by pointer in wParam of most messages. The dates are OLE dates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BarInfo
    {
        public int iBar;
        public int iItem;
        public IntPtr iResourceData;
        public IntPtr iResourceDataTo;
        public IntPtr iBarKey;
        public double dtStartDate;
        public double dtEndDate;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ClickInfo
    {
        public int X;
        public int Y;
        public int iButton;
    }

    /// <summary>
    /// iData is the drag data as a COM IDataObject pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DragInfo
    {
        public IntPtr iData;
        public int iEffect;
        public int iAllowedEffect;
        public int iKeyState;
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ScrollInfo
    {
        public int iMaxValue;
        public int iMinValue;
        public int iNewValue;
        public int iOldValue;
        public int iScrollEventType;
        public int iOrientation;
        public int iScrollBar;
    }

    /// <summary>
    /// Rows of a node among the visible nodes; iBottom is one past the last row.
    /// </summary>
    public struct ItemPos
    {
        public int itop;
        public int iBottom;
    }

    /// <summary>
    /// One zoom step: the time type, the size and the values FillScaleInfo presets for them.
    /// </summary>
    public struct ScaleInfo
    {
        public enumTimeType m_TimeType;
        public SizeType m_SizeType;
        public int m_nTimeDistance;
        public int m_GridFrequency;
        public int m_RulerDivisions;
        public int m_nTimeLineBreak;
        public bool m_bDisplayTimeLines;
        public dbiScheduleObject.enumRulerAlign m_RulerAlign;
        public string m_sdateFormat;
        public string m_sTimeFormat;
        public dbiScheduleObject.enumMonthFormat m_MonthFormat;
        public dbiScheduleObject.enumYearFormat m_YearFormat;
    }

    /// <summary>
    /// The zoom sizes of SetSchedulerSize, smallest first.
    /// </summary>
    public enum SizeType
    {
        e_17Prc,
        e_25Prc,
        e_33Prc,
        e_50Prc,
        e_100Prc,
        e_200Prc,
    }

    /// <summary>
    /// Kept in each bar's Tag: the host's key and the setup and follow-up minutes painted on
    /// the bar.
    /// </summary>
    public class BarData
    {
        public IntPtr iBarKey;
        public int nSetupTimeMinutes;
        public int nFollowupTimeMinutes;
    }

    public class TimeBarMap : Dictionary<IntPtr, dbiTimeBarItem>
    {
    }

    public class ItemMap : Dictionary<IntPtr, dbiScheduleItem>
    {
    }

    public class ItemVector : List<dbiScheduleItem>
    {
    }
}
