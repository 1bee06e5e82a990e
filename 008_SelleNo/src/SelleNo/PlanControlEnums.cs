namespace SelleNo
{
    /// <summary>
    /// Attributtypen der Spalten. Die Namen aus dem Plancontrol-Loader sind Aliase derselben Werte.
    /// </summary>
    public enum PitAttributeType
    {
        TEXT = 0,
        INT = 1,
        DOUBLE = 2,
        BOOL = 3,
        MULTILINETEXT = 4,
        REFERENCE = 5,
        COMBOBOX = 6,
        TIMESCALE = 7,

        PitStringType = TEXT,
        PitIntType = INT,
        PitDoubleType = DOUBLE,
        PitCheckboxType = BOOL,
        PitByteType = MULTILINETEXT,
        PitReferenceType = REFERENCE,
        PitComboboxType = COMBOBOX,
        PitTimeScaleType = TIMESCALE
    }

    /// <summary>
    /// Format der Zeitskala: Woche/Monat/Jahr in drei Kopfzeilen oder Monat/Jahr in zwei.
    /// YEAR_MONTH_WEEK ist derselbe Wert wie WEEK_MONTH_YEAR.
    /// </summary>
    public enum TimeScaleFormat
    {
        WEEK_MONTH_YEAR = 0,
        MONTH_YEAR = 1,
        YEAR_MONTH_WEEK = WEEK_MONTH_YEAR
    }

    /// <summary>
    /// Ausrichtung des Spaltenkopftextes.
    /// </summary>
    public enum Orientation
    {
        HORIZONTAL = 0,
        VERTICAL = 1
    }

    /// <summary>
    /// Position der Buttons im Toolbar (mit Sortier- und Gruppierbuttons).
    /// </summary>
    public enum ToolBarButtons
    {
        REFRESH = 0,
        NEW = 1,
        COPY = 2,
        DELETE = 3,
        SAVE = 4,
        ORDER = 6,
        GROUP = 7,
        EXCEL = 9,
        PRINT = 10,
        LOADDEFAULT = 12
    }

    public enum PlanControlClassSection
    {
        OBJECTCLASS,
        DATACLASS,
        APPOINTCONTEXTMENUCLASS
    }

    public enum SolroFen_CellTypen
    {
        TEXT,
        INT,
        DOUBLE,
        BOOL,
        REFERENCE,
        COMBOBOX,
        TIMESCALE
    }
}

namespace SelleNo.Filtering
{
}
