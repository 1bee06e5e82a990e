using System;
using System.Runtime.InteropServices;

namespace ScheduleActiveXCtrl
{
    /// <summary>
    /// The dual COM interface of SchedulerControl. The class exposes no class interface
    /// (ClassInterfaceType.None), so an ActiveX host reaches the control only through these
    /// methods.
    /// </summary>
    [Guid("D202E9F8-39F0-4AB4-8EC4-924DF5116229")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISchedulerInterface
    {
        void SetSubclassHwnd(IntPtr i_SubclassHwnd);
        void InitControl();
        void TimeScrollDelayed(DateTime scrollTime, int nInterval);
        void SetReadOnly(bool bSet);
        void SetSnapToGrid(bool bSet);
        void SetDayNames(string sDayNames);
        int AddColumn(string sText, int Width);
        void SetMonthNames(string sMonthnames);
        void SetPrintPageText(string sPageText);
        void SetPrintTitle(string sText);
        void SetPrintSubTitle(string sText);
        string GetPrintTitle();
        string GetPrintSubTitle();
        void SetFirstDayOfWeek(int iFirstDayOfWeek);
        void ClearWeekendDays();
        void AddWeekendDay(int iWeekendDay);
        void SetDateStart(DateTime StartDate);
        void SetDateEnd(DateTime EndDate);
        DateTime GetDateStart();
        DateTime GetDateEnd();
        void SetItemHeightOffset(IntPtr iItemKey, int iHeightOffset);
        int AddItem(string sText, IntPtr iItemKey, IntPtr iParentItemKey);
        void SetSelectedItem(IntPtr iItemKey);
        void SetSetupTimeColor(int iSetupTimeColor);
        void SetFollowUptimeColor(int iFollowUptimeColor);
        void SetSelectedItemAndBar(IntPtr iBarKey);
        void ClearSelectedItems(IntPtr iExludeItemKey);
        void ClearSelectedTimeBars(IntPtr iExludeBarData);
        void ClearTimeBars();
        DateTime GetBarDateStart(IntPtr iBarKey);
        DateTime GetBarDateEnd(IntPtr iBarKey);
        bool GetBarDateTimes(IntPtr iBarKey, ref DateTime start, ref DateTime end);
        int GetTimeLineBreak();
        void SetTimeLineBreak(int iTimeLineBreak);
        void WriteFile(string sPath);
        void PrintSchedule();
        void PrintPreview();
        bool GetPrintFitToPage();
        void SetPrintFitToPage(bool bFitToPage);
        bool GetPrintOnlyVisibleView();
        void SetPrintOnlyVisibleView(bool bSet);
        void SetListWidth(int iWidth);
        int GetListWidth();
        int GetScheduleWidthInPixel();
        void GetScheduleRange(ref DateTime start, ref DateTime end);
        void GetVisibleRange(ref DateTime start, ref DateTime end, bool bVirtualValue = false);
        DateTime GetFirstVisibleTime(bool bVirtualValue = false);
        bool SetView(DateTime starttime, DateTime endtime, bool bExactRange);
        double GetVisibleTimeSpan();
        int GetTimeBreaks(DateTime Start, DateTime End);
        bool SetHorzSchedScroll(int nPos);
        int GetHorzSchedScroll(bool bVirtualValue = false);
        int GetHorzScrollBufferSize();
        bool TimeScroll(DateTime scrollTime, short nOffset);
        int GetVertScrollValue();
        void SetVertScrollValue(int nPos);
        int GetSizeType();
        IntPtr FindBarData(IntPtr iResourceKey, int iBar);
        bool ExistBar(IntPtr iResourceKey, int iBar);
        void SetBarData(IntPtr iResourceKey, int iBar, IntPtr iNewValue);
        void SetBarProperties(IntPtr iBarKey, DateTime startDate, DateTime endDate, string sText, short iTextAlignment, short iFillType, int uiBorderColor, int iBackColor, int iForeColor);
        void SetBarStyle(IntPtr iBarKey, int iBarStyle);
        void SetBarSetupTimes(IntPtr iBarKey, int SetupTimeEnd, int FollowUpTime);
        void SetBarReadOnly(IntPtr iBarKey, bool bNewValue);
        void SetTimeType(short lNewValue);
        short GetTimeType();
        int AddBarStyle(short nHeight, short nVOffset, int nTextYOffset);
        short GetYearlyType();
        short GetMonthlyType();
        string GetRulerTitle();
        void SetRulerTitle(string sText);
        string GetRulerText();
        void SetRulerText(string sText);
        void SetPrintTimeDistance(short nDistance);
        DateTime DateAt(short nxPoint);
        IntPtr ItemDataAt(int nxPoint, int yPoint);
        long GetListCount();
        void SetItemHeader(IntPtr iItemKey, bool bNewValue);
        bool IsExpanded(IntPtr iItemKey);
        void SetExpanded(IntPtr iItemKey, bool bExpanded);
        void SetItemColor(IntPtr iItemKey, int iBackColor, int iForeColor);
        void SetTipsColor(int iBackColor, int iForeColor);
        void SetBarSelectColor(int iBackColor, int iForeColor);
        void SetSelectedColor(int iBackColor, int iForeColor);
        void SetAltSchedColorEven(int iColor);
        void SetAltSchedColorOdd(int iColor);
        void SetAltSchedColors(bool bAlternate, int nItems);
        void SetWeekendColor(int iColor);
        void SetItemReadOnly(IntPtr iItemKey, bool bNewValue);
        void SetMaxTimeBars(IntPtr iItemKey, int nNewValue);
        void SetItemFont(IntPtr iItemKey, IntPtr hfont);
        void SetStyleFont(int iStyle, IntPtr hfont);
        void SetCellPicSelect(IntPtr iItemKey, int nColumn, int nNewValue);
        void EnsureVisible(IntPtr iItemKey, bool bOnTop);
        void SetCellPicture(IntPtr iItemKey, int nColumn, int nNewValue);
        void ClearColorBars();
        int AddColorBar(DateTime DateStart, DateTime DateEnd, int iColor, int iColorTo, IntPtr iItemKey);
        ulong GetWeekendColor();
        ulong GetAltSchedColorEven();
        ulong GetAltSchedColorOdd();
        int AddLink(IntPtr iBarKeyFrom, IntPtr iBarKeyTo);
        void ClearSchedule();
        void ClearBarStyles();
        void ClearColumns();
        int GetLinkCount();
        void DeleteLink(int nIndex);
        void ClearLinks();
        int GetBarCount(IntPtr iItemKey);
        void DeleteBar(IntPtr iBarKey);
        bool FindBar(IntPtr iBarKey);
        void DeleteTimeBar(IntPtr iItemKey, int iBar);
        int AddTimeBar(IntPtr iItemKey, DateTime dateStart, DateTime dateEnd, IntPtr iData);
        long GetEditMode();
        void SetEditMode(long iMode);
        void SetTimeLineStart(int iStart);
        bool SetFont(IntPtr hfont);
        void SetBarDefFont(IntPtr hfont);
        void SetTimeDistance(int iTimeDistance);
        int GetTimeDistance();
        void SetPrintTimeDistance(int nTimeDistance);
        int GetPrintTimeDistance();
        IntPtr GetSelectedBarKey();
        IntPtr GetSelectedItemKey();
        void SetSchedulerSize(SizeType sizeType);
        IntPtr GetItemKey(int iResource);
        void SetTipsText(string sTips);
        void RepaintScheduler();
    }
}
