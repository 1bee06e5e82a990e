/*
 * Defines the description types for a grid: column settings, a time scale that turns a date range
 * into column labels, appointment context-menu entries, entity selection settings and per-user
 * layout state. GridTimeScale is the only type with real logic. Setting StartDate, EndDate or
 * ScaleFormat rebuilds three label lists and a list of column start days, and its Get methods read
 * them back by a column index passed as a numeric string. ColumnDescription sorts its settings
 * into property grid categories and nests a SelectEntityInfo and two PitItemView instances as
 * expandable objects. GridUserDescription round-trips through XMLHelper, and XmlIgnore marks
 * values kept out of XML, such as a Color carried as text through BackColorAsString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SelleNo
{
    /// <summary>
    /// The fields are public and have no initializers, so the strings start null and comboBoxItem
    /// starts at 0 until a caller assigns them.
    /// </summary>
    internal class ComboBoxItem
    {
        public int comboBoxItem;
        public string displayName;
        public string attributeName;
        public string columnID;
    }


    /// <summary>
    /// This is the element type of the SortColumn and GroupColumn arrays in GridUserDescription, so
    /// it travels with that layout state through WriteToXml and ReadFromXml.
    /// </summary>
    public class SortGroupItem
    {
        public String ItemID { get; set; }
        public bool SortAsk { get; set; }
    }

    /// <summary>
    /// Holds one label of a time scale line. FillTimeScale gives every item an ID equal to its
    /// index in its list, and the items with the same ID in lines A, B and C describe the same
    /// column.
    /// </summary>
    public class TimeLineItem
    {

        public String Value { get; set; }
        public Int32 ID { get; set; }
        public TimeLineItem() { }
        public TimeLineItem(string value, int id)
        {
            Value = value;
            ID = id;
        }
    }

    /// <summary>
    /// The Pit attribute properties only store values. Only the StartDate, EndDate and ScaleFormat
    /// setters trigger a rebuild, and both constructors assign the fields directly, so the label
    /// lists stay empty until one of those three setters runs.
    /// </summary>
    public class GridTimeScale
    {
        private DateTime _StartDate;
        private DateTime _EndDate;
        private TimeScaleFormat _ScaleFormat;
        private bool _ShowMonthAsName = true;
        private string _PitClassName = "";
        private string _PitStartDateAttribute = "";
        private string _PitEndDateAttribute = "";
        [Browsable(true)]
        public string PitClassName
        {
            get { return _PitClassName; }
            set { _PitClassName = value; }
        }
        [Browsable(false)]
        public string PitStartDateAttribute
        {
            get { return _PitStartDateAttribute; }
            set { _PitStartDateAttribute = value; }
        }
        [Browsable(false)]
        public string PitEndDateAttribute
        {
            get { return _PitEndDateAttribute; }
            set { _PitEndDateAttribute = value; }
        }
        /// <summary>
        /// Read only inside FillTimeScale. Changing this flag alone does not relabel existing
        /// columns; it takes effect on the next rebuild triggered by StartDate, EndDate or
        /// ScaleFormat.
        /// </summary>
        [Browsable(false)]
        public bool ShowMonthAsName
        {
            get { return _ShowMonthAsName; }
            set { _ShowMonthAsName = value; }
        }
        [Browsable(true)]
        public DateTime StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                // Each set rebuilds the scale at once. When moving the range forward past the
                // current EndDate, set EndDate first: a StartDate later than EndDate makes
                // FillTimeScale return early, and the old columns remain.
                _StartDate = value;
                FillTimeScale();
            }
        }
        [Browsable(true)]
        public DateTime EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                // An EndDate earlier than StartDate leaves the previous lists untouched. An
                // EndDate equal to StartDate clears them and adds no column, because the day loop
                // runs only while the day is before EndDate.
                _EndDate = value;
                FillTimeScale();
            }
        }

        public TimeScaleFormat ScaleFormat
        {
            get
            {
                return _ScaleFormat;
            }
            set
            {
                // Switching the format rebuilds every list, and the line that holds the year moves
                // with it, which GetYearFromColumnItem follows.
                _ScaleFormat = value;
                FillTimeScale();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // AppendLine adds a line break, so the text ends with a newline; the dates use the
            // current culture's short date pattern.
            sb.AppendLine(_StartDate.ToShortDateString() + " - " + _EndDate.ToShortDateString() + ", " + _ScaleFormat.ToString());
            return sb.ToString();
        }

        // Interne Listen, die Timelineitems enthalten sollen
        public List<TimeLineItem> _lineA = new List<TimeLineItem>();
        /// <summary>
        /// Line roles differ by format. In WEEK_MONTH_YEAR, A holds years, B months and C week
        /// numbers. In MONTH_YEAR, B holds years, C months, and A stays empty.
        /// </summary>
        public List<TimeLineItem> _lineB = new List<TimeLineItem>();
        public List<TimeLineItem> _lineC = new List<TimeLineItem>();
        //Liste von Datetime; Die Index Steuerung in der Grid funktioniert über die Klasse!
        public List<DateTime> _DateTimeList = new List<DateTime>();

        /// <summary>
        /// Defaults to a one-year range from now in week format, but no columns exist until a
        /// setter rebuilds them. Both ends keep the current time of day, which FillTimeScale
        /// carries into every stepped day.
        /// </summary>
        public GridTimeScale()
        {

            _StartDate = System.DateTime.Now;
            _EndDate = System.DateTime.Now.AddYears(1);
            _ScaleFormat = TimeScaleFormat.WEEK_MONTH_YEAR;
        }

        /// <summary>
        /// Takes the range and format as given, without the EndDate check and without building any
        /// columns.
        /// </summary>
        public GridTimeScale(DateTime start, DateTime end, TimeScaleFormat format)
        {
            _StartDate = start;
            _EndDate = end;
            _ScaleFormat = format;
        }

        public String GetTimeLineItemFromLine(int line, int id)
        {
            if (line == 0 && id >= 0 && id < _lineA.Count)
                return _lineA[id].Value;
            if (line == 1 && id >= 0 && id < _lineB.Count)
                return _lineB[id].Value;
            if (line == 2 && id >= 0 && id < _lineC.Count)
                return _lineC[id].Value;

            return "";
        }

        /// <summary>
        /// The year sits in line A for WEEK_MONTH_YEAR and in line B otherwise. ident must be a
        /// decimal column index. A non-numeric string throws FormatException. An index with no
        /// column yields an empty label, which Convert.ToInt32 also rejects with FormatException.
        /// For example, in month format ident "2" reads the label at index 2 of line B and parses
        /// it.
        /// </summary>
        public int GetYearFromColumnItem(string ident)
        {
            int id = Convert.ToInt32(ident);
            if (_ScaleFormat == TimeScaleFormat.WEEK_MONTH_YEAR)
                return Convert.ToInt32(GetTimeLineItemFromLine(0, id));
            else
                return Convert.ToInt32(GetTimeLineItemFromLine(1, id));
        }
        /// <summary>
        /// The month of the column's first day, in either format and whether or not month names
        /// are shown.
        /// </summary>
        public int GetMonthFromColumnItem(string ident)
        {
            // Unlike the year lookup, this reads _DateTimeList and ignores the month labels. An
            // index outside the list throws ArgumentOutOfRangeException instead of returning a
            // default.
            int id = Convert.ToInt32(ident);
            return _DateTimeList[id].Month;
        }

        /// <summary>
        /// Rebuilds the lists by stepping one day at a time from StartDate while the day is before
        /// EndDate. A new column opens whenever the week number (week format) or the month (month
        /// format) differs from the previous day's. Each column takes its labels and its
        /// _DateTimeList entry from its first day inside the range, so a partial first week or
        /// month is labeled by StartDate itself.
        /// </summary>
        private void FillTimeScale()
        {
            // Returns before clearing, so an invalid range keeps the previous columns.
            if (_EndDate < _StartDate) //Ungültig!
                return;

            // All four lists are cleared together so that the lines filled below and _DateTimeList
            // stay index-aligned. A format other than the two handled below leaves them all empty.
            _lineA.Clear();
            _lineB.Clear();
            _lineC.Clear();
            _DateTimeList.Clear();
            if (_ScaleFormat == TimeScaleFormat.WEEK_MONTH_YEAR)
            {

                DateTime dtVar = _StartDate;
                int iWeek = -1;
                // iID starts one below the first index, so the first column opened gets ID 0 and
                // every ID matches its list position.
                int iID = -1;
                while (dtVar < _EndDate)
                {
                    // Only the week number is compared. For example, if the days' week numbers run
                    // 5, 5, 6, 6, 6, 6, 6, 6, 6, 7, three columns are made with IDs 0, 1 and 2,
                    // and line C gets the labels "5", "6" and "7".
                    if (iWeek != CalendarWeek.GetCalendarWeek(dtVar).Week)
                    {
                        iWeek = CalendarWeek.GetCalendarWeek(dtVar).Week;
                        iID++;
                        _lineC.Add(new TimeLineItem(iWeek.ToString(), iID));
                        // Month labels use the current culture's full month name ("MMMM") or the
                        // plain month number.
                        if (_ShowMonthAsName)
                            _lineB.Add(new TimeLineItem(dtVar.ToString("MMMM"), iID));
                        else
                            _lineB.Add(new TimeLineItem(dtVar.Month.ToString(), iID));
                        _lineA.Add(new TimeLineItem(dtVar.Year.ToString(), iID));
                        _DateTimeList.Add(dtVar);
                    }
                    dtVar = dtVar.AddDays(1);
                }
            }
            if (_ScaleFormat == TimeScaleFormat.MONTH_YEAR)
            {
                DateTime dtVar = _StartDate;
                int iID = -1;
                // strMonth starts empty, which no month number string equals, so the first day
                // always opens column 0.
                string strMonth = "";

                while (dtVar < _EndDate)
                {
                    // Months are compared as their number strings. For example, a range from the
                    // 15th of month 3 to the 10th of month 5 gives three columns with IDs 0 to 2,
                    // labeled 3, 4 and 5 (or their names). _DateTimeList then holds the 15th of
                    // month 3 and the 1st of months 4 and 5.
                    if (strMonth != dtVar.Month.ToString())
                    {
                        strMonth = "" + dtVar.Month;
                        iID++;
                        if (_ShowMonthAsName)
                            _lineC.Add(new TimeLineItem(dtVar.ToString("MMMM"), iID));
                        else
                            _lineC.Add(new TimeLineItem(dtVar.Month.ToString(), iID));
                        // In this format the year goes to line B, and line A is never filled.
                        _lineB.Add(new TimeLineItem(dtVar.Year.ToString(), iID));
                        _DateTimeList.Add(dtVar);
                    }
                    dtVar = dtVar.AddDays(1);
                }
            }
        }
    }

    /// <summary>
    /// Describes one entry of a column's appointment context menu, held by ColumnDescription. The
    /// color is stored once in _BackColor and exposed twice: BackColor as a Color, and
    /// BackColorAsString as its text form through the Color TypeConverter.
    /// </summary>
    public class AppointmentContextMenuItem
    {
        private string _Item;
        private int _ID;
        private bool _IsDefault = false;
        private string _DisplayName;
        private Color _BackColor;

        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        public string Item
        {
            get { return _Item; }
            set { _Item = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the Color itself out of XML; BackColorAsString carries the color
        /// instead.
        /// </summary>
        [XmlIgnore]
        public Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
            }
        }

        /// <summary>
        /// ReadOnly(true) only stops editing in a property grid. The setter stays public, so code
        /// and XML serialization can still assign the text. The text must be in a form the Color
        /// converter can parse, or the setter throws.
        /// </summary>
        [ReadOnly(true)]
        public string BackColorAsString
        {
            get
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
                return converter.ConvertToString(_BackColor);
            }
            set
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
                _BackColor = (Color)converter.ConvertFromString(value);
            }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public override string ToString()
        {
            // A null Item is rendered as empty text by the string concatenation.
            return this.ID.ToString() + ", " + this.Item + ", " + BackColorAsString;
        }
    }

    /// <summary>
    /// Holds the settings for an entity selection, nested in
    /// ColumnDescription.ReferenceSelectEntityInfo and shown there as an expandable object. It has
    /// no logic: the strings default to empty and every flag to false.
    /// </summary>
    public class SelectEntityInfo
    {
        private string _ClassName = "";
        private string _Title = "";
        private string _Tree = "";
        private string _Filter = "";
        private string _DefaultEntity = "";
        private string _SearchComplexAttributeName = "";
        private string _SearchPattern = "";
        private bool _DisableMandantSpecificEntities = false;
        private bool _HideDialogIfEntityUnique = false;
        private bool _EnableNullButton = false;
        private bool _DisableCreateNew = false;
        private bool _DisableCreateDerived = false;
        private bool _DisableChangeTree = false;
        private bool _FilterAllwaysActive = false;
        private bool _HideOnUniqueParameterSearch = false;
        private bool _EntitiesOfWriteableClientOnly = false;
        private bool _ExplorerStyle = false;
        private bool _DisableSelectFilter = false;

        [Browsable(true)]
        public string ClassName { get { return _ClassName; } set { _ClassName = value; } }
        public string Title { get { return _Title; } set { _Title = value; } }
        public string Tree { get { return _Tree; } set { _Tree = value; } }
        public string Filter { get { return _Filter; } set { _Filter = value; } }
        public string DefaultEntity { get { return _DefaultEntity; } set { _DefaultEntity = value; } }
        public string SearchComplexAttributeName {
            get { return _SearchComplexAttributeName; }
            set { _SearchComplexAttributeName = value; }
        }
        public string SearchPattern { 
            
            get { return _SearchPattern; } set { _SearchPattern = value; }
        }
        public bool DisableMandantSpecificEntities
        {
            get { return _DisableMandantSpecificEntities; }
            set { _DisableMandantSpecificEntities = value; }
        }
        public bool HideDialogIfEntityUnique
        {
            get { return _HideDialogIfEntityUnique; }
            set { _HideDialogIfEntityUnique = value; }
        }
        public bool EnableNullButton
        {
            get { return _EnableNullButton; }
            set { _EnableNullButton = value; }
        }
        public bool DisableCreateNew
        {
            get { return _DisableCreateNew; }
            set { _DisableCreateNew = value; }
        }
        public bool DisableCreateDerived
        {
            get { return _DisableCreateDerived; }
            set { _DisableCreateDerived = value; }
        }
        public bool DisableChangeTree
        {
            get { return _DisableChangeTree; }
            set { _DisableChangeTree = value; }
        }
        public bool FilterAllwaysActive
        {
            get { return _FilterAllwaysActive; }
            set { _FilterAllwaysActive = value; }
        }
        public bool HideOnUniqueParameterSearch
        {
            get { return _HideOnUniqueParameterSearch; }
            set { _HideOnUniqueParameterSearch = value; }
        }
        public bool EntitiesOfWriteableClientOnly
        {
            get { return _EntitiesOfWriteableClientOnly; }
            set { _EntitiesOfWriteableClientOnly = value; }
        }
        public bool ExplorerStyle
        {
            get { return _ExplorerStyle; }
            set { _ExplorerStyle = value; }
        }
        public bool DisableSelectFilter
        {
            get { return _DisableSelectFilter; }
            set { _DisableSelectFilter = value; }
        }
    }

    /// <summary>
    /// Column Beschreibung.
    /// </summary>
    public class ColumnDescription
    {
        /// <summary>
        /// Each column creates its own two PitItemView instances, so editing one column's view
        /// leaves another's alone unless a setter assigns a shared instance.
        /// </summary>
        private PitItemView _ColumnDescriptionView = new PitItemView();
        private PitItemView _DefaultDataItemView = new PitItemView();
        private Orientation _Orientation;

        /// <summary>
        /// A new column is TEXT until PitAttributeType is set.
        /// </summary>
        private PitAttributeType _PitAttributeType = PitAttributeType.TEXT;
        private SelectEntityInfo _referenceSelectEntityInfo = new SelectEntityInfo();

        private string _PitAttribute = "";
        private string _PitReferenceDisplayname = "";
        private string _PitReferenceAttribute = "";
        private string _PitReferenceSortAttribute = "";
        private string _PitAttributeClass = "";
        private string _AppointItemContextMenuClass = "";
        private string _AppointItemContextMenuColorAttribute = "";
        private string _AppointItemContextMenuDisplaynameShortAttribute = "";
        private string _AppointItemContextMenuDisplaynameLongAttribute = "";
        private string _AppointItemContextMenuReferenceAttribute = "";
        private string _AppointItemContextMenuDefaultDisplaynameShort = "";

        private List<AppointmentContextMenuItem> _AppointItemContextMenu = new List<AppointmentContextMenuItem>();
        private string _DisplayName = "";


        private int _tmpColumnWidth;
        private int _InitialColumnWidth;
        private bool _ContentAutosize = true;
        private bool _ContentWordWrap = false;
        private bool _DisplayNameWordWrap = false;
        private string[] _ComboboxItems = null;
        private bool _MultiLineText = false;
        private bool _ReadOnly = false;
        private bool _Needed = false;
        private bool _SetGroupHeaderEditable = false;

        private string _Ident = "";
        private string _AppointDateAttribute = "";

        /// <summary>
        /// ExpandableObjectConverter lets a property grid open the nested object's own properties
        /// in place; the same applies to the two view properties below.
        /// </summary>
        [Category("Catalog/Reference")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SelectEntityInfo ReferenceSelectEntityInfo
        {
            get { return _referenceSelectEntityInfo; }
            set { _referenceSelectEntityInfo = value; }
        }
        [Category("Catalog/Reference")]
        public string ReferenceSortAttribute
        {
            get { return _PitReferenceSortAttribute; }
            set { _PitReferenceSortAttribute = value; }
        }

        [Category("Catalog/Reference")]
        public string ReferenceAttribute
        {
            get { return _PitReferenceAttribute; }
            set { _PitReferenceAttribute = value; }
        }

        [Category("Catalog/Reference")]
        public string ReferenceDisplayname
        {
            get { return _PitReferenceDisplayname; }
            set { _PitReferenceDisplayname = value; }
        }

        [Category("Catalog/Reference")]
        [ReadOnly(true)]
        public string ReferenceClass
        {
            get
            {
                // The reference class is whatever ClassName the nested SelectEntityInfo holds, so
                // it is changed there. The null check covers a setter that assigned null, in which
                // case the class reads as empty.
                if (this._referenceSelectEntityInfo != null)
                    return this._referenceSelectEntityInfo.ClassName;
                else
                    return "";
            }
        }
        
        [Category("ColumnView")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PitItemView ColumnDescriptionView
        {
            get { return _ColumnDescriptionView; }
            set { _ColumnDescriptionView = value; }
        }

        [Category("ColumnView")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PitItemView DefaultDataItemView
        {
            get { return _DefaultDataItemView; }
            set { _DefaultDataItemView = value; }
        }

        [Category("ColumnView")]
        public Orientation Orientation
        {
            get { return _Orientation; }
            set { _Orientation = value; }
        }

        [Category("Column")]
        public string Ident
        {
            get { return _Ident; }
            set { _Ident = value; }
        }
        [Category("Column")]
        public bool SetGroupHeaderEditable
        {
            get { return _SetGroupHeaderEditable; }
            set { _SetGroupHeaderEditable = value; }
        }

        [Category("Column")]
        public int InitialColumnWidth
        {
            get { return _InitialColumnWidth; }
            set { _InitialColumnWidth = value; }
        }

        /// <summary>
        /// Kept only at run time: it is neither shown in the property grid nor written to XML,
        /// unlike InitialColumnWidth.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public int TmpColumnWidth
        {
            get { return _tmpColumnWidth; }
            set { _tmpColumnWidth = value; }
        }
        
        [Category("Column")]
        [Browsable(true)]
        public string PitAttribute
        {
            get { return _PitAttribute; }
            set { _PitAttribute = value; }
        }

        [Category("Column")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        [Category("Column")]
        public bool Needed
        {
            get { return _Needed; }
            set { _Needed = value; }
        }

        [Category("Column")]
        public PitAttributeType PitAttributeType
        {
            get { return _PitAttributeType; }
            set { _PitAttributeType = value; }
        }

        [Category("Column")]
        public bool Readonly
        {
            get { return _ReadOnly; }
            set { _ReadOnly = value; }
        }

        [Category("Column")]
        public bool ContentAutosize
        {
            get { return _ContentAutosize; }
            set { _ContentAutosize = value; }
        }

        [Category("Column")]
        [Browsable(false)]
        public bool ContentWordWrap
        {
            get { return _ContentWordWrap; }
            set { _ContentWordWrap = value; }
        }

        [Category("Column")]
        public bool DisplayNameWordWrap
        {
            get { return _DisplayNameWordWrap; }
            set { _DisplayNameWordWrap = value; }
        }

        /// <summary>
        /// Starts null rather than as an empty array, so code reading ComboBoxItems must handle
        /// null.
        /// </summary>
        [Category("Comboboxitems")]
        public string[] ComboBoxItems
        {
            get { return _ComboboxItems; }
            set { _ComboboxItems = value; }
        }

        [Category("Textitems")]
        public bool MultilineText
        {
            get { return _MultiLineText; }
            set { _MultiLineText = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointDateAttribute
        {
            get { return _AppointDateAttribute; }
            set { _AppointDateAttribute = value; }
        }

        /// <summary>
        /// Returns a copy of the list. Changing the returned array leaves the column unchanged;
        /// items are added only through AddAppointmentContextMenuItem.
        /// </summary>
        [Category("Appointmentitem")]
        [Browsable(false)]
        public AppointmentContextMenuItem[] AppointItemContextMenu
        {
            get { return _AppointItemContextMenu.ToArray(); }
        }

 

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointmentContextMenuClass
        {
            get { return _AppointItemContextMenuClass; }
            set { _AppointItemContextMenuClass = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointItemContextMenuColorAttribute
        {
            get { return _AppointItemContextMenuColorAttribute; }
            set { _AppointItemContextMenuColorAttribute = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointItemContextMenuDisplaynameShortAttribute
        {
            get { return _AppointItemContextMenuDisplaynameShortAttribute; }
            set { _AppointItemContextMenuDisplaynameShortAttribute = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointItemContextMenuReferenceAttribute
        {
            get { return _AppointItemContextMenuReferenceAttribute; }
            set { _AppointItemContextMenuReferenceAttribute = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointItemContextMenuDisplaynameLongAttribute
        {
            get { return _AppointItemContextMenuDisplaynameLongAttribute; }
            set { _AppointItemContextMenuDisplaynameLongAttribute = value; }
        }

        [Category("Appointmentitem")]
        [Browsable(true)]
        public string AppointItemContextMenuDefaultDisplaynameShort
        {
            get { return _AppointItemContextMenuDefaultDisplaynameShort; }
            set { _AppointItemContextMenuDefaultDisplaynameShort = value; }
        }

        /// <summary>
        /// Appends without checking for null or for an item with the same ID. Repeats are kept, and
        /// the AppointItemContextMenu getter returns all entries in insertion order.
        /// </summary>
        public void AddAppointmentContextMenuItem(AppointmentContextMenuItem item)
        {
            _AppointItemContextMenu.Add(item);
        }

        public override string ToString()
        {
            // Ident.ToString() throws NullReferenceException if Ident was set to null, while a
            // null DisplayName or PitAttribute just renders as empty.
            return Ident.ToString() + "  " + DisplayName + " (" + PitAttribute + "), " + PitAttributeType;
        }
    }
    
    /// <summary>
    /// Holds a user's layout state for a grid: window size and mode, scroll position, column
    /// widths, and sort and group columns. A fresh instance is fullscreen at 800 by 600, scrolled
    /// to the origin, with no widths and Version -1.
    /// </summary>
    public class GridUserDescription
    {
        private int _Version = -1;
        private bool _IsMainFormFullscreen = true;
        private int _mainFormSizeWidth = 800;
        private int _mainFormSizeHeight = 600;
        private Point _CustomScrollPosition = new Point(0,0);
        private List<int> _ColumnWidths = new List<int>();
        private SortGroupItem[] _SortColumn;
        private SortGroupItem[] _GroupColumn;


        public List<int> ColumnWidths
        {
            // Returns the list itself, so callers change it in place; the setter replaces it
            // wholesale.
            get { return _ColumnWidths; }
            set { _ColumnWidths = value; }
        }
        public bool IsMainFormFullscreen
        {
            get { return _IsMainFormFullscreen; }
            set { _IsMainFormFullscreen = value; }
        }
        public int MainFormSizeWidth
        {
            get { return _mainFormSizeWidth; }
            set { _mainFormSizeWidth = value; }
        }
        public int MainFormSizeHeight
        {
            get { return _mainFormSizeHeight; }
            set { _mainFormSizeHeight = value; }
        }

        public Point CustomScrollPosition
        {
            get { return _CustomScrollPosition; }
            set { _CustomScrollPosition = value; }
        }

        /// <summary>
        /// SortColumn and GroupColumn start null rather than empty, so code reading them must
        /// handle null.
        /// </summary>
        public SortGroupItem[] SortColumn
        {
            get { return _SortColumn; }
            set { _SortColumn = value; }
        }

        public SortGroupItem[] GroupColumn
        {
            get { return _GroupColumn; }
            set { _GroupColumn = value; }
        }

        public int Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public string WriteToXml()
        {
            return XMLHelper.ToXML(this, typeof(GridUserDescription));
        }

        /// <summary>
        /// Casts whatever XMLHelper.FromXML returns. A non-null object of another type makes the
        /// cast throw InvalidCastException, and a null result is returned as null.
        /// </summary>
        public static GridUserDescription ReadFromXml(string xml)
        {
            return (GridUserDescription)XMLHelper.FromXML(xml, typeof(GridUserDescription));
        }
    }

    /// <summary>
    /// Extends PitItemView with a class name, a value and an editable flag; the constructors choose
    /// the colors and font handed to the base view.
    /// </summary>
    public class PitItemClassView : PitItemView
    {

        private String _ClassName = "";
        private String _Value = "";
        private bool _Editable = false;
        /// <summary>
        /// Uses black text on white in Arial 9; Value starts empty and Editable false.
        /// </summary>
        public PitItemClassView()
            : base(Color.Black, Color.White, new Font("Arial", 9))
    {        
    }

        /// <summary>
        /// A null font falls back to Arial 9 through ??, and the colors pass through unchanged.
        /// Value and Editable keep their defaults.
        /// </summary>
        public PitItemClassView(string className, Color foreColor, Color backColor, Font cellFont)
            : base(foreColor, backColor, cellFont ?? new Font("Arial", 9))
    {
        _ClassName = className;
    }
        public String Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        public bool Editable
        {
            get
            {
                return _Editable;
            }
            set
            {
                _Editable = value;
            }
        }

        public string ClassName
        {
            get
            {
                return _ClassName;
            }
            set
            {
                _ClassName = value;
            }
        }

        /// <summary>
        /// Lists the class name and the base view's string forms, leaving out Value and Editable;
        /// AppendLine makes the text end with a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(_ClassName + ", " + ForeColorAsString + ", " + BackColorAsString + ", " + FontAsString);
            return sb.ToString();
        }
    }
}
