// Stand-in for the enumerations of the Dbi scheduling library, written from the calls of
// ScheduleActiveXCtrl.SchedulerControl. The numbers are this stand-in's own.
namespace Dbi
{
    public enum enumFillType
    {
        enumFillType_Unknown,
        enumFillType_Solid,
        enumFillType_GradientH_To,
        /// <summary>Set by dbiTimeBarItem.HatchStyle: the bar is filled with that hatch.</summary>
        enumFillType_Hatch,
    }

    public enum enumBorderType
    {
        enumBorderType_Unknown,
        enumBorderType_Curved,
        enumBorderType_Custom,
    }
}

namespace Dbi.WinControl
{
    public enum enumCheckBox
    {
        enumCheckBox_None,
    }
}

namespace Dbi.WinControl.Schedule
{
    /// <summary>
    /// Hour counts in hours; every other type counts in days and differs in the ruler's texts.
    /// </summary>
    public enum enumTimeType
    {
        enumTimeType_Hour,
        enumTimeType_WeekText,
        enumTimeType_MonthText,
        enumTimeType_ShortWeekText,
        enumTimeType_ShortSCWeekText,
    }

    public enum enumXMLExportType
    {
        enumXMLExportType_SchedulePRF,
    }

    public enum enumPrintReportType
    {
        enumPrint_All_Scales,
        enumPrint_Selected_Scale,
    }

    /// <summary>
    /// Kept as the host sets it; the stand-in edits the same way in every mode.
    /// </summary>
    public enum enumEditMode
    {
    }

    public enum enumTipsType
    {
        enumTipsType_CreateBar,
        enumTipsType_EditEnd,
    }

    /// <summary>
    /// Sizing is reported while a bar is dragged to a new place.
    /// </summary>
    public enum enumDragStatus
    {
        enumDragStatus_None,
        enumDragStatus_Sizing,
    }

    /// <summary>
    /// OffSet: a row is the list font's height plus ItemHeightOffset above and below.
    /// </summary>
    public enum enumItemHeightType
    {
        enumItemHeight_OffSet,
    }
}
