/*
 * Holds the configuration of a two-area grid: captions, row permission flags, sort and group
 * settings, an optional time scale, and two ordered lists of column descriptions, with the object
 * columns first and the data columns after them. The Category attributes group the properties when
 * an instance is shown in a PropertyGrid. WriteToXml and ReadFromXml pass the whole object to and
 * from XMLHelper. InheritTimeScale replaces the first TIMESCALE data column with one column per
 * time-scale line, and RemoveTimeScale deletes TIMESCALE columns from both lists.
 * GetColumnDescription and GetColumnClass address both lists through one combined column index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SelleNo
{
  //
  // Diese Klasse enthält nur Eigenschaften. Sie assoziiert unbounden Spalten (ColumnDescription) mit Verwaltungsbereich und Datenbereich des Grids.
  // Die Datenklasse der einzelnen Grids können jeweils auch unbouned festgelegt werden.
  // Über Zustandsflags kann gesteuert werden, ob sich der Benutzer neue Zeilen an das Grid anhängen darf, Daten aktualisieren, etc.
  //
  // Diese Klasse ist serialisierbar. Die Serialisierung wird immer im Zusammenhang mit einem Formular benötigt und ist daher hier implementiert.
  // Der einfachste Vorgang ist das Aufrufen der Funktion WriteToXml(), die einen XML-String mit den Formulareigenschaften zurückliefert, die dann
  // mit einem XmlDocument zu bearbeiten sind.
  // Die Funktion ReadFromXml() liefert umgekehrt ein gefülltes GridDescription-Object zurück.
  //

  public class GridDescription
  {

    #region fields
    private string _FormCaption = "";
    private string _PrintCaption = "";
    private string _FormCaptionIcon = "";
    private bool _UsePrintSupport = false;
    private string _ObjectPitClass = "";
    private string _DataPitClass = "";
    private bool _ShowRowNumber = false;
    /// <summary>
    /// _EnableTimeScale starts true while _TimeScale starts null; within this class a GridTimeScale
    /// is created only by the EnableTimeScale setter or assigned through the TimeScale setter.
    /// </summary>
    private bool _EnableTimeScale = true;
    private bool _DisablePassedItems = false;
    private bool _CreateObjectDerived = true;
    private bool _CreateDataDerived = true;
    private bool _EnableMoveItem = true;
    private bool _CanCreateRow = true;
    private bool _CanDeleteRow = true;
    private bool _CanCopyRow = true;
    private SortGroupItem[] _SortColumn;
    private SortGroupItem[] _GroupColumn;
    private PitItemView[] _GroupItemViewList;
    private PitItemClassView[] _AppointmentClassViewList;
    private GridTimeScale _TimeScale;
    /// <summary>
    /// Both column lists start empty rather than null, so the lookup and removal loops run zero
    /// times on a fresh instance.
    /// </summary>
    private List<ColumnDescription> _ObjectColumnDescriptionList = new List<ColumnDescription>();
    private List<ColumnDescription> _DataColumnDescriptionList = new List<ColumnDescription>();
    private string _AppointRessourceReferenceName = "";
    #endregion


    #region properties
    [CategoryAttribute("DataToObjectLink")]
    public string AppointRessourceReferenceName
    {
      get { return _AppointRessourceReferenceName; }
      set { _AppointRessourceReferenceName = value; }
    }

    [CategoryAttribute("Sorting")]
    public SortGroupItem[] SortColumns
    {
      get { return _SortColumn; }
      set { _SortColumn = value; }
    }

    private int[] _groupDisplayColumns = null;
    [CategoryAttribute("Grouping")]
    public int[] GroupDisplayColumns
    {
      get { return _groupDisplayColumns; }
      set { _groupDisplayColumns = value; }
    }

    [CategoryAttribute("Grouping")]
    public SortGroupItem[] GroupColumns
    {
      get { return _GroupColumn; }
      set { _GroupColumn = value; }
    }



    /// <summary>
    /// ExpandableObjectConverter lets a PropertyGrid expand each value into its own properties
    /// instead of showing it as one string.
    /// </summary>
    [CategoryAttribute("Grouping")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public PitItemView[] GroupViewList
    {
      get { return _GroupItemViewList; }
      set { _GroupItemViewList = value; }
    }

    [CategoryAttribute("TimeScale")]
    public bool EnableTimeScale
    {
      get { return _EnableTimeScale; }
      // Every assignment of true builds a fresh GridTimeScale and discards any existing one with
      // its lines; assigning false sets TimeScale to null, after which InheritTimeScale changes
      // nothing.
      set
      {
        _EnableTimeScale = value;
        if (_EnableTimeScale)
          TimeScale = new GridTimeScale();
        else
          TimeScale = null;
      }
    }

    [CategoryAttribute("TimeScale")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public GridTimeScale TimeScale
    {
      get { return _TimeScale; }
      set { _TimeScale = value; }
    }

    [CategoryAttribute("Global")]
    public bool ShowRowNumber
    {
      get { return _ShowRowNumber; }
      set { _ShowRowNumber = value; }
    }

    [CategoryAttribute("Global")]
    public bool UsePrintSupport
    {
      get { return _UsePrintSupport; }
      set { _UsePrintSupport = value; }
    }

    [CategoryAttribute("Global")]
    public string PrintCaption
    {
      get { return _PrintCaption; }
      set { _PrintCaption = value; }
    }

    [CategoryAttribute("Global")]
    public string FormCaption
    {
      get { return _FormCaption; }
      set { _FormCaption = value; }
    }

    [CategoryAttribute("Global")]
    public bool DisablePassedItems
    {
      get { return _DisablePassedItems; }
      set { _DisablePassedItems = value; }
    }

    [CategoryAttribute("Global")]
    public string FormCaptionIcon
    {
      get { return _FormCaptionIcon; }
      set { _FormCaptionIcon = value; }
    }

    [CategoryAttribute("Global")]
    public bool EnableMoveItem
    {
      get { return _EnableMoveItem; }
      set { _EnableMoveItem = value; }
    }

    [CategoryAttribute("Global")]
    public bool CanCreateRow
    {
      get { return _CanCreateRow; }
      set { _CanCreateRow = value; }
    }

    [CategoryAttribute("Global")]
    public bool CanDeleteRow
    {
      get { return _CanDeleteRow; }
      set { _CanDeleteRow = value; }
    }

    [CategoryAttribute("Global")]
    public bool CanCopyRow
    {
      get { return _CanCopyRow; }
      set { _CanCopyRow = value; }
    }

    [CategoryAttribute("Columns")]
    public bool CreateObjectDerived
    {
      get { return _CreateObjectDerived; }
      set { _CreateObjectDerived = value; }
    }

    [CategoryAttribute("Columns")]
    public bool CreateDataDerived
    {
      get { return _CreateDataDerived; }
      set { _CreateDataDerived = value; }
    }

    [BrowsableAttribute(true)]
    [CategoryAttribute("Columns")]
    public string ObjectPitClass
    {
      get { return _ObjectPitClass; }
      set { _ObjectPitClass = value; }
    }

    [CategoryAttribute("Columns")]
    [Browsable(true)]
    public string DataPitClass
    {
      get { return _DataPitClass; }
      set { _DataPitClass = value; }
    }

    [Browsable(true)]
    [CategoryAttribute("Columns")]
    public PitItemClassView[] AppointmentClassViewList
    {
      get { return _AppointmentClassViewList; }
      set { _AppointmentClassViewList = value; }
    }

    [CategoryAttribute("Columns")]
    public List<ColumnDescription> ObjectColumnDescriptionList
    {
      get { return _ObjectColumnDescriptionList; }
      set { _ObjectColumnDescriptionList = value; }
    }

    /// <summary>
    /// The EditorAttribute makes a PropertyGrid open ColumnDescriptionCollectionEditor for this
    /// list; ObjectColumnDescriptionList has no such attribute.
    /// </summary>
    [CategoryAttribute("Columns")]
    [EditorAttribute(typeof(ColumnDescriptionCollectionEditor), typeof(UITypeEditor))]
    public List<ColumnDescription> DataColumnDescriptionList
    {
      get { return _DataColumnDescriptionList; }
      set { _DataColumnDescriptionList = value; }
    }
    #endregion

    /// <summary>
    /// Delegates to XMLHelper and passes GridDescription as the type, so ReadFromXml can rebuild
    /// the same type from the returned string.
    /// </summary>
    public string WriteToXml()
    {
      return XMLHelper.ToXML(this, typeof(GridDescription));
    }

    public static GridDescription ReadFromXml(string xml)
    {
      // A result of another type throws InvalidCastException at this cast, while a null result
      // passes through as null.
      return (GridDescription)XMLHelper.FromXML(xml, typeof(GridDescription));
    }

    /// <summary>
    /// Searches only the data list and returns the first column whose type is TIMESCALE, or null if
    /// there is none; after InheritTimeScale this is the first of the generated columns, because
    /// they copy the TIMESCALE type.
    /// </summary>
    public ColumnDescription GetTimeScaleColumn()
    {
      foreach (ColumnDescription coldescr in _DataColumnDescriptionList)
      {
        if (coldescr.PitAttributeType == PitAttributeType.TIMESCALE)
          return coldescr;
      }
      return null;
    }

    /// <summary>
    /// A null item is ignored. Otherwise the same item instance goes to every TIMESCALE column of
    /// the data list, so after InheritTimeScale each generated column receives it; object columns
    /// are not touched.
    /// </summary>
    public void AddContextMenuItem(AppointmentContextMenuItem item)
    {
      if (item == null)
        return;

      for (int i = 0; i < _DataColumnDescriptionList.Count; i++)
      {
        if (_DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
        {
          _DataColumnDescriptionList[i].AddAppointmentContextMenuItem(item);
        }
      }
    }

    // Wenn keine Zeitskala gewünscht wird, muss die Zeitskaleninformation entfernt werden.
    public void RemoveTimeScale()
    {
      // Entferne die Zeitskaleninformation für die ObjectColumnDescriptionList
      List<ColumnDescription> removeList = new List<ColumnDescription>();
      // Matches are collected first and removed afterwards, because removing inside this index
      // loop would shift later elements down and skip the element after each removed one.
      for (int i = 0; i < ObjectColumnDescriptionList.Count; i++)
      {
        if (ObjectColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
        {
          removeList.Add(ObjectColumnDescriptionList[i]);
        }
      }
      foreach (var columndescription in removeList)
      {
        ObjectColumnDescriptionList.Remove(columndescription);
      }
      // Clearing lets the same list collect the data-list matches without trying to remove the
      // object columns again.
      removeList.Clear();

      // Entferne die Zeitskaleninformation für die DataColumnDescriptionList
      for (int i = 0; i < DataColumnDescriptionList.Count; i++)
      {
        if (DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
        {
          removeList.Add(DataColumnDescriptionList[i]);
        }
      }
      foreach (var columndescription in removeList)
      {
        DataColumnDescriptionList.Remove(columndescription);
      }
      removeList.Clear();
    }

    // 
    // Die Zeitskalen-Spalte aus _DataColumnDescriptionList entfernen. Anschließend die Zeitskalenangaben aus _TimeScale in 
    // den _DataColumnDescriptionList eintragen.
    // 
    public void InheritTimeScale()
    {
      // Nothing changes when there is no time scale or, as checked below, when the data list has
      // no TIMESCALE column.
      if (_TimeScale != null)
      {
        int idx = -1;
        // Only the first TIMESCALE column is found and replaced; any later ones stay as they are.
        for (int i = 0; i < _DataColumnDescriptionList.Count; i++)
        {
          if (_DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
          {
            idx = i;
            break;
          }
        }
        if (idx == -1)
          return;
        // The template column's values are copied out before RemoveAt so they stay available for
        // every generated column.
        var derivateColDescr = new ColumnDescription();
        derivateColDescr.AppointDateAttribute = _DataColumnDescriptionList[idx].AppointDateAttribute;
        derivateColDescr.AppointItemContextMenuColorAttribute = _DataColumnDescriptionList[idx].AppointItemContextMenuColorAttribute;
        derivateColDescr.AppointItemContextMenuDisplaynameLongAttribute = _DataColumnDescriptionList[idx].AppointItemContextMenuDisplaynameLongAttribute;
        derivateColDescr.AppointItemContextMenuDisplaynameShortAttribute = _DataColumnDescriptionList[idx].AppointItemContextMenuDisplaynameShortAttribute;
        derivateColDescr.AppointItemContextMenuReferenceAttribute = _DataColumnDescriptionList[idx].AppointItemContextMenuReferenceAttribute;
        derivateColDescr.AppointmentContextMenuClass = _DataColumnDescriptionList[idx].AppointmentContextMenuClass;
        derivateColDescr.AppointItemContextMenuDefaultDisplaynameShort = _DataColumnDescriptionList[idx].AppointItemContextMenuDefaultDisplaynameShort;
        derivateColDescr.PitAttribute = _DataColumnDescriptionList[idx].PitAttribute;
        derivateColDescr.PitAttributeType = _DataColumnDescriptionList[idx].PitAttributeType;
        derivateColDescr.Readonly = _DataColumnDescriptionList[idx].Readonly;
        derivateColDescr.ColumnDescriptionView.BackColor = _DataColumnDescriptionList[idx].ColumnDescriptionView.BackColor;
        derivateColDescr.ColumnDescriptionView.ForeColor = _DataColumnDescriptionList[idx].ColumnDescriptionView.ForeColor;
        derivateColDescr.DefaultDataItemView.BackColor = _DataColumnDescriptionList[idx].DefaultDataItemView.BackColor;
        derivateColDescr.DefaultDataItemView.ForeColor = _DataColumnDescriptionList[idx].DefaultDataItemView.ForeColor;
        derivateColDescr.SetGroupHeaderEditable = _DataColumnDescriptionList[idx].SetGroupHeaderEditable;
        derivateColDescr.InitialColumnWidth = _DataColumnDescriptionList[idx].InitialColumnWidth;
        // After the removal, idx points at the column that followed the template, and the
        // generated columns are inserted there.
        _DataColumnDescriptionList.RemoveAt(idx);
        if (idx > -1)
        {
          // Walking the lines backwards while always inserting at idx leaves them in forward
          // order. Example: data list [A, T, B] with T at idx 1 and lines L0, L1, L2; inserting
          // L2, then L1, then L0 at 1 gives [A, L0, L1, L2, B]. When there are no lines, the
          // template column is only removed.
          for (int i = _TimeScale._lineC.Count - 1; i >= 0; i -= 1)
          {
            // neue Spaltenklasse definieren
            var newColDescr = new ColumnDescription();
            // Each generated column is labelled with its line's Value and identified by its line's
            // ID as a string.
            newColDescr.DisplayName = _TimeScale._lineC[i].Value;
            newColDescr.Ident = _TimeScale._lineC[i].ID.ToString();
            newColDescr.AppointDateAttribute = derivateColDescr.AppointDateAttribute;
            newColDescr.AppointItemContextMenuColorAttribute = derivateColDescr.AppointItemContextMenuColorAttribute;
            newColDescr.AppointItemContextMenuDisplaynameLongAttribute = derivateColDescr.AppointItemContextMenuDisplaynameLongAttribute;
            newColDescr.AppointItemContextMenuDisplaynameShortAttribute = derivateColDescr.AppointItemContextMenuDisplaynameShortAttribute;
            newColDescr.AppointItemContextMenuReferenceAttribute = derivateColDescr.AppointItemContextMenuReferenceAttribute;
            newColDescr.AppointmentContextMenuClass = derivateColDescr.AppointmentContextMenuClass;
            newColDescr.AppointItemContextMenuDefaultDisplaynameShort = derivateColDescr.AppointItemContextMenuDefaultDisplaynameShort;
            newColDescr.PitAttribute = derivateColDescr.PitAttribute;
            newColDescr.PitAttributeType = derivateColDescr.PitAttributeType;
            newColDescr.Readonly = derivateColDescr.Readonly;
            // Each generated column gets its own PitItemView objects, so changing the colours of
            // one column does not change the others.
            var dataItemView = new PitItemView();
            dataItemView.ForeColor = derivateColDescr.DefaultDataItemView.ForeColor;
            dataItemView.BackColor = derivateColDescr.DefaultDataItemView.BackColor;
            var columnView = new PitItemView();
            columnView.ForeColor = derivateColDescr.ColumnDescriptionView.ForeColor;
            columnView.BackColor = derivateColDescr.ColumnDescriptionView.BackColor;
            newColDescr.ColumnDescriptionView = columnView;
            newColDescr.DefaultDataItemView = dataItemView;
            newColDescr.InitialColumnWidth = derivateColDescr.InitialColumnWidth;
            newColDescr.SetGroupHeaderEditable = derivateColDescr.SetGroupHeaderEditable;
            _DataColumnDescriptionList.Insert(idx, newColDescr);
          } // next i

        }
      }
    }

    public void Tester()
    {
      MessageBox.Show("asdfasd");
    }

    /// <summary>
    /// Returns the combined column count of both lists when idx is a valid combined index, and -1
    /// otherwise. Example: with 3 object and 2 data columns, idx 0 to 4 gives 5, and idx 5 or -1
    /// gives -1.
    /// </summary>
    public int MaxColumns(int idx)
    {
      if (idx >= 0 && idx < _ObjectColumnDescriptionList.Count + _DataColumnDescriptionList.Count)
        return _ObjectColumnDescriptionList.Count + _DataColumnDescriptionList.Count;

      return -1;


    }

    /// <summary>
    /// Object columns come first, then data columns. Example: with 3 object and 2 data columns, col
    /// 1 returns object column 1, col 4 returns data column 4 - 3 = 1, and col 5 or -1 returns
    /// null.
    /// </summary>
    public ColumnDescription GetColumnDescription(int col)
    {
      if (col >= _ObjectColumnDescriptionList.Count)
      {
        if (col - _ObjectColumnDescriptionList.Count < _DataColumnDescriptionList.Count)
          return _DataColumnDescriptionList[col - _ObjectColumnDescriptionList.Count];
      }
      else if (col >= 0)
        return _ObjectColumnDescriptionList[col];
      return null;
    }

    /// <summary>
    /// Uses the same index mapping as GetColumnDescription but returns ObjectPitClass or
    /// DataPitClass for the area the index falls in, and an empty string when the index is out of
    /// range.
    /// </summary>
    public string GetColumnClass(int col)
    {
      if (col >= _ObjectColumnDescriptionList.Count)
      {
        if (col - _ObjectColumnDescriptionList.Count < _DataColumnDescriptionList.Count)
          return _DataPitClass;
      }
      else if (col >= 0)
        return _ObjectPitClass;
      return string.Empty;
    }
  }
}
