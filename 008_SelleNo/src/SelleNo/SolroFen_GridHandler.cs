using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using SourceGrid;

namespace SelleNo
{
    /// <summary>
    /// Zentrale Klasse für Datengrid.
    /// Verwaltet Kommunikation zwischen SolroFen_GridForm und CelLoader
    /// </summary>
    public class SolroFen_GridHandler 
    {
        #region Properties

        /// <summary>
        /// Version des Grids.
        /// Wird gebraucht, um einen zugriff auf eine Gridzelle abzufangen,
        /// wenn sich das Grid geändert hat.
        /// </summary>
        private int _Version = 1;

        //Hauptliste aller Grid Daten des Datengrids
        private List<SolroFen_GridRow> _Rows = new List<SolroFen_GridRow>();

        //Fasst Rows in Gruppen zusammen(ein Element besitzt mehrere Rows)
        private List<SolroFen_GridRowGroup> _RowGroups = new List<SolroFen_GridRowGroup>();

        //Sind die RowGroupDialoge sichtbar oder nicht?
        //Diese Variable soll nur mit den neuen PlanControl Parametern änderbar sein, deswegen public variable
       private bool _ShowRowGroupDialog = true;

       private bool _CanCreateRow = true;
       private bool _CanCopyRow = true;
       private bool _CanDeleteRow = true;
       private bool _CanModifyRow = true;

       private TestFormGrid _mainForm;
       private SolroFen_GridCellLoader _GridCellLoader;
       private GridDescription _GridDescription;
       private GridUserDescription _GridUserDescription;


       public int Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public GridUserDescription GridUserDescription
        {
            get { return _GridUserDescription; }
            set { _GridUserDescription = value; }
        }

        /// <summary>
        /// Liste aller Gridrows
        /// </summary>
        public List<SolroFen_GridRow> Rows
        {
            get { return _Rows; }
            set { _Rows = value; }
        }
		
        /// <summary>
		/// Liste mit gruppierten Zeilen
		/// </summary>	
		public List<SolroFen_GridRowGroup> RowGroups
        {
            get { return _RowGroups; }
            set { _RowGroups = value; }
        }

        /// <summary>
        /// Sind die RowGroupDialoge sichtbar oder nicht?
        /// Diese Variable soll nur mit den neuen PlanControl Parametern änderbar sein, deswegen public variable
        /// </summary>
        public bool ShowRowGroupDialog
        {
            get { return _ShowRowGroupDialog; }
            set { _ShowRowGroupDialog = value; }
        }

        #endregion

        #region Datagrid Events

        public event DelegateNativeWrapperUpdateSolroFenAttribute EvtUpdateSolroFenAttribute;
        public event DelegateNativeWrapperShowEntitySolroFen EvtShowEntitySolroFen;
        public event DelegateNativeWrapperSelectEntityDialogSolroFen EvtSelectEntityDialogSolroFen;

        public event DelegateNativeWrapperDeleteRowSolroFen EvtDeleteRowSolroFen;
        public event DelegateNativeWrapperSaveDataSolroFen EvtSaveDataSolroFen;
        public event DelegateNativeWrapperRollbackDataSolroFen EvtRollbackDataSolroFen;
        public event DelegateNativeWrapperNewRowSolroFen EvtNewRowSolroFen;
        public event DelegateNativeWrapperCopyRowSolroFen EvtCopyRowSolroFen;
        public event DelegateNativeWrapperMultiEditSolroFen EvtMultiEditSolroFen;
        public event DelegateNativeWrapperMultiRowEditSolroFen EvtMultiRowEditSolroFen;
        public event DelegateNativeWrapperMoveAppointment EvtMoveAppointment;

        /// <summary>
        /// Event, das aufgerufen wird, um die Benutzereinstellungen zurückzusetzen
        /// </summary>
        public event DelegateResetUserConfiguration EvtResetUserConfiguration;
            
        #endregion

        public SolroFen_GridHandler()
        {
        }

        public SolroFen_GridHandler(TestFormGrid form)
        {
            this.MainForm = form;
        }

        /// <summary>
        /// Klasse, die das Grid mit Zellen befüllt.
        /// </summary>
        public SolroFen_GridCellLoader GridCellLoader
        {
            get { return _GridCellLoader; }
            set { _GridCellLoader = value; }
        }

        /// <summary>
        /// Das Form, auf der das Grid liegt.
        /// </summary>
        public TestFormGrid MainForm 
        {
            get { return _mainForm; }
            set
            {
                _mainForm = value;
                //Event holen für Edit-Mode (Doppelklick eine Zelle mit Knopf)
                _mainForm.GetGridControl().EvtDelegateControlDoubleclickOnSolroFenCell += SolroFen_GridHandler_EvtDelegateControlDoubleclickOnSolroFenCell;
                _mainForm.GetGridControl().EvtDelegateDoubleclickOnSolroFenCell += SolroFen_GridHandler_EvtDelegateDoubleclickOnSolroFenCell;
                _mainForm.GetGridControl().EvtMoveItem += new DelegateMoveItem(SolroFen_GridHandler_EvtMoveItem);
            }
        }

         private void SolroFen_GridHandler_EvtMoveItem(SolroFen_GridDisplayItem oldCell, SolroFen_GridDisplayItem newCell)
         {
             MoveItem((SolroFen_GridDisplayCalandarItemCell)oldCell, (SolroFen_GridDisplayCalandarItemCell)newCell);
         }

        /// <summary>
        /// Aktuelle Typbeschreibung des eingelesenen Grids.
        /// </summary>
        public GridDescription GridDescription
        {
            get { return _GridDescription; }
            set { _GridDescription = value; }
        }

        #region Public Methoden
        
        /// <summary>
        /// Gibt die Anzahl der gruppierten Rows + Anzahl der Rows in den Gruppierungen zurück
        /// </summary>
        /// <param name="bOhneGroup">Soll die Anzahl der Gruppierungen mitbetrachtet werden</param>
        /// <returns>Anzahl des Arrays</returns>
        public int GetRowsCount(bool bOhneGroup = false)
        {
            // Example: 10 data rows in 3 groups give 13 with group rows and 10 without.
            if (bOhneGroup)
                return _Rows.Count;
            else
                return _Rows.Count + _RowGroups.Count;
        }

        /// <summary>
        /// Fügt eine SolroFen_GridRow der Liste hinzu.
        /// </summary>
        /// <param name="row">Die SolroFen_GridRow</param>
        public void AddRow(SolroFen_GridRow row)
        {
            if( row == null )
                return;
            _Rows.Add(row);
        }

        /// <summary>
        /// Entfernt die Row aus der Datenlist
        /// </summary>
        /// <param name="row"></param>
        public void DeleteDataRow(SolroFen_GridRow row)
        {
            // The cell list is cleared before the row leaves the main list. RowGroups is not
            // touched here, so a group can still hold the row until the next Grouping.
            row.CellList.Clear();
            _Rows.Remove(row);
        }

        /// <summary>
        /// CellList und Rows löschen
        /// </summary>
        public void ClearDataList()
        {
            foreach (SolroFen_GridRow row in _Rows)
            {
                row.CellList.Clear();
            }
            _Rows.Clear();
            _RowGroups.Clear();
        }

        /// <summary>
        /// Ein Gridcell wurde in der Zeitachse verschoben.
        /// </summary>
        /// <param name="oldDisplayCell"></param>
        /// <param name="newDisplayCell"></param>
        public void MoveItem(SolroFen_GridDisplayCalandarItemCell oldDisplayCell, SolroFen_GridDisplayCalandarItemCell newDisplayCell)
        {
            if (oldDisplayCell == null || newDisplayCell == null)
                return;

            //Hack wegen GridCell.Start und GridCell.End
            newDisplayCell.GridCell.Value.Value = newDisplayCell.GetDateTimeValue();

            if (EvtMoveAppointment != null)
            {
                EvtMoveAppointment(oldDisplayCell.GridCell, newDisplayCell.GridCell);
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn sich die Höhe einer Zeile geändert hat.
        /// </summary>
        /// <param name="e"></param>
        public void RowsizeChanged(RowInfoEventArgs e)
        {
        }

        /// <summary>
        /// Informiert den Gridhandler, dass sich die Size einer Spalte im Grid
        /// geändert hat und lässt die Cells automatisch einpassen.
        /// </summary>
        /// <param name="e"></param>
        public void ColumnsizeChanged(ColumnInfoEventArgs e)
        {
            //Temporär Breite speichern
            _GridDescription.GetColumnDescription(e.Column.Index).TmpColumnWidth = e.Column.Width;

             //...und Zeilen anpassen.
            _GridCellLoader.FitColumnCells(e.Column.Index, true);
        }

        /// <summary>
        /// Wenn sich eine Zelle im Grid geändert hat, wird dieser Event ausgeführt.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isUserAction"></param>
        public void GridCellValueChanged(SolroFen_GridDisplayItem item, bool isUserAction = true)
        {
            object value = item.GridCell.Cell.Value;

            //Wenn die zu editierende Zelle eine Gruppierungszeile ist(GroupCell) fragen,
            //ob die Änderung auf die ganze Gruppierung angewendet werden soll oder nicht
            if (item.GetType() == typeof(SolroFen_GridDisplayGroupTextCell))
            {
                DialogResult dr = MessageBox.Show("Wollen Sie alle Zeilen dieser Spalte mit dem Gruppenwert füllen?",
                    "Gruppeneditierung", MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    // The group cell carries the new value only while the event runs. It is
                    // blanked afterwards, so the group row shows empty again and the member rows
                    // show the values the host wrote.
                    item.GridCell.Value.Value = Convert.ToString(value);
                    item.GridCell.Value.DisplayName = Convert.ToString(value);

                    if (EvtMultiEditSolroFen != null)
                    {
                        EvtMultiEditSolroFen(item.GridCell.Value, item.GridCell.PidGridRow.RowGroup, item.Column.Index);
                    }

                    item.GridCell.Value.Value = "";
                    item.GridCell.Value.DisplayName = "";
                }
                return;
            }
            else if (item.GetType() == typeof(SolroFen_GridDisplayGroupComboboxCell))
            {
                DialogResult dr = MessageBox.Show("Wollen Sie alle Zeilen dieser Spalte mit dem Gruppenwert füllen?",
                    "Gruppeneditierung", MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    item.GridCell.Value.Value = Convert.ToString(value);
                    item.GridCell.Value.DisplayName = Convert.ToString(value);

                    if (EvtMultiEditSolroFen != null)
                    {
                        EvtMultiEditSolroFen(item.GridCell.Value, item.GridCell.PidGridRow.RowGroup, item.Column.Index);
                    }

                    item.GridCell.Value.Value = "";
                    item.GridCell.Value.DisplayName = "";
                }
                return;
            }
            else if (item.GetType() == typeof(SolroFen_GridDisplayGroupCheckboxCell))
            {
                DialogResult dr = MessageBox.Show("Wollen Sie alle Zeilen dieser Spalte mit dem Gruppenwert füllen?",
                    "Gruppeneditierung", MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    item.GridCell.Value.Value = value;
                    if (EvtMultiEditSolroFen != null)
                    {
                        EvtMultiEditSolroFen(item.GridCell.Value, item.GridCell.PidGridRow.RowGroup, item.Column.Index);
                    }
                }
                return;
            }
            else if (item.GetType() == typeof(SolroFen_GridDisplayGroupCalandarItemCell))
            {
                DialogResult dr = MessageBox.Show("Wollen Sie alle Zeilen dieser Spalte mit dem Gruppenwert füllen?",
                    "Gruppeneditierung", MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    // For calendar group cells the value is not taken from the display cell. Only
                    // the display name is trimmed before it goes to the host.
                    item.GridCell.Value.DisplayName = item.GridCell.Value.DisplayName.Trim();

                    if (EvtMultiEditSolroFen != null)
                    {
                        EvtMultiEditSolroFen(item.GridCell.Value, item.GridCell.PidGridRow.RowGroup, item.Column.Index);
                    }

                    item.GridCell.Value.Value = "";
                    item.GridCell.Value.DisplayName = "";
                }
                return;
            }
            else
            {


                //Anpassung des Wertes im SolroFen-Core MetaModell
                if (item.GetType() == typeof(SolroFen_GridDisplayCheckboxCell))
                {
                    item.GridCell.Value.Value = value;
                }
                else if (item.GetType() == typeof(SolroFen_GridDisplayTextCell))
                {
                    // A cleared text or combobox cell is stored as an empty string in both Value
                    // and DisplayName, never as null.
                    if (value != null)
                    {
                        item.GridCell.Value.Value = value.ToString();
                        item.GridCell.Value.DisplayName = value.ToString();
                    }
                    else
                    {
                        item.GridCell.Value.Value = "";
                        item.GridCell.Value.DisplayName = "";
                    }
                }
                else if (item.GetType() == typeof(SolroFen_GridDisplayComboboxCell))
                {
                    if (value != null)
                    {
                        item.GridCell.Value.Value = value.ToString();
                        item.GridCell.Value.DisplayName = value.ToString();
                    }
                    else
                    {
                        item.GridCell.Value.Value = "";
                        item.GridCell.Value.DisplayName = "";
                    }
                }

                // With more than one row selected, the edit goes to the host as a multi-row edit
                // with the whole selection. In that case EvtUpdateSolroFenAttribute is not raised for
                // the single cell.
                if (_mainForm.GetGridControl().GetSelectedRows().Count > 1)
                {
                    item.GridCell.Value.DisplayName = item.GridCell.Value.DisplayName.Trim();

                    if (EvtMultiRowEditSolroFen != null)
                    {
                        EvtMultiRowEditSolroFen(item.GridCell.Value, _mainForm.GetGridControl().GetSelectedRows(), item.Column.Index);
                    }
                }
                else
                {

                    if (EvtUpdateSolroFenAttribute != null)
                    {
                        EvtUpdateSolroFenAttribute(item.GridCell);
                    }
                }
            }
        }


        /// <summary>
        /// Prüft, ob die angegebene Spalte auch als Gruppierte gilt
        /// </summary>
        /// <param name="col">Spalte</param>
        /// <returns></returns>
        public bool HasGroupingColumnChanged(int col)
        {
            foreach (SortGroupItem item in _GridDescription.GroupColumns)
            {
                // Group columns are matched by text. ItemID must hold the column index exactly as
                // int.ToString writes it, for example "3".
                if (item.ItemID == col.ToString())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Öffnet den SelectEntityDialog vom externen Programm
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isUserAction"></param>
        public void OpenSelectEntityDialog(SolroFen_GridDisplayItem item, bool isUserAction = true)
        {
            // Reference group cells skip the dialog. The host gets an empty PitAttributeValue
            // together with the group, and it decides what to apply.
            if (item.GetType() == typeof(SolroFen_GridDisplayGroupReferenceCell))
            {
                if (EvtMultiEditSolroFen != null)
                {
                    EvtMultiEditSolroFen(new PitAttributeValue(), item.GridCell.PidGridRow.RowGroup, item.Column.Index);
                }
                return;
            }

            // With several rows selected, an empty value plus the selection is sent instead of
            // opening the single-cell select dialog.
            if (_mainForm.GetGridControl().GetSelectedRows().Count > 1)
            {
                if (EvtMultiRowEditSolroFen != null)
                {
                    EvtMultiRowEditSolroFen(new PitAttributeValue(), _mainForm.GetGridControl().GetSelectedRows(), item.Column.Index);
                }
            }
            else
            {
                //Externen Event starten
                if (EvtSelectEntityDialogSolroFen != null)
                {
                    EvtSelectEntityDialogSolroFen(item.GridCell);
                }
            }
        }

        /// <summary>
        /// Öffnet den ShowEntityDialog vom externen Programm
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isUserAction"></param>
        public void ShowEntityDialog(SolroFen_GridDisplayItem item, bool isUserAction = true)
        {
            if (EvtShowEntitySolroFen != null)
            {
                EvtShowEntitySolroFen(item.GridCell);
            }
        }

        /// <summary>
        /// Lädt das Datagrid neu.
        /// </summary>
        public void ReloadGrid()
        {
            // The groups are rebuilt before the cell loader runs, because loading draws from the
            // current RowGroups.
            Grouping();
            InvalidateGrid();
        }

        /// <summary>
        /// Lädt das Datagrid neu
        /// </summary>
        public void InvalidateGrid()
        {
            _mainForm.GetGridControl().DeselectLastselectetRows();
            _GridCellLoader.Load();
        }

        /// <summary>
        /// Neuladen der angegebenen (einzelnen) Zeile.
        /// </summary>
        /// <param name="row"></param>
        public void InvalidateGridRow(SolroFen_GridRow row)
        {
            int InvalidatedRowCount = 1;
            int InvalidatedStartRow = -1;

            // The grid row index is read from the cell at index 1. A row with fewer than two cells
            // cannot be located and is not redrawn.
            if (row.CellList.Count > 1)
            {
                InvalidatedStartRow = row.CellList[1].Cell.Row.Index;
            }

            if (InvalidatedStartRow == -1)
                return;

            // The display values are refreshed from the model before the redraw range is
            // invalidated.
            GetInvalidatedRow(row);

            // The range ends at the column count of object plus data columns. Example: 4 object
            // and 6 data columns give a range from column 0 to column 10 in this one grid row.
            int InvalidatedEndColumn = _GridDescription.ObjectColumnDescriptionList.Count + _GridDescription.DataColumnDescriptionList.Count;
            Position p1 = new Position(InvalidatedStartRow, 0);
            Position p2 = new Position(InvalidatedStartRow, InvalidatedEndColumn);

            _mainForm.GetGridControl().InvalidateRange(new Range(p1, p2));
            _mainForm.GetGridControl().UpdateRowSelection(InvalidatedStartRow, InvalidatedRowCount);

        }

        /// <summary>
        /// Führt die Veränderung an den UI Werten durch
        /// </summary>
        /// <param name="row">Ausgewählte Zeile</param>
        /// <returns></returns>
        private SolroFen_GridRow GetInvalidatedRow(SolroFen_GridRow row)
        {
            //Neu anpassen
            for (int j = 0; j < row.CellList.Count; j++)
            {
                if (row.CellList[j].Cell != null)
                {
                    if (row.CellList[j].Cell.GetType() == typeof(SolroFen_GridDisplayCheckboxCell))
                    {
                        // Checkbox cells take the raw value. All other cells except calendar cells
                        // show DisplayName.
                        row.CellList[j].Cell.Value = row.CellList[j].Value.Value;
                    }
                    else if (row.CellList[j].Cell.GetType() == typeof(SolroFen_GridDisplayCalandarItemCell))
                    {
                        SolroFen_GridDisplayCalandarItemCell calendarCell = (SolroFen_GridDisplayCalandarItemCell)row.CellList[j].Cell;
                        // The notify flag is off during Init, so redrawing a calendar cell from
                        // its model value does not report a change back to the core. It is
                        // switched on again right after.
                        calendarCell.NotifySolroFenCore = false;
                        calendarCell.Init();
                        calendarCell.NotifySolroFenCore = true;
                    }
                    else
                    {
                        row.CellList[j].Cell.Value = row.CellList[j].Value.DisplayName;
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Führt das Update der Gruppengrids durch 
        /// </summary>
        /// <param name="group"></param>
        public void InvalidateGridRowGroup(SolroFen_GridRowGroup group)
        {
            // Like a single row, the group is located through cell 1 of its first row. An empty
            // group, or one whose first row has fewer than two cells, is not redrawn.
            int InvalidatedRowCount = group.GridRows.Count;
            int InvalidatedStartRow = -1;
            if (group.GridRows.Count > 0)
            {
                if (group.GridRows[0].CellList.Count > 1)
                {
                    InvalidatedStartRow = group.GridRows[0].CellList[1].Cell.Row.Index;
                }
            }

            if (InvalidatedStartRow == -1)
                return;

            for (int i = 0; i < group.GridRows.Count; i++)
            {
                GetInvalidatedRow(group.GridRows[i]);
            }

            int InvalidatedEndColumn = _GridDescription.ObjectColumnDescriptionList.Count + _GridDescription.DataColumnDescriptionList.Count;
            Position p1 = new Position(InvalidatedStartRow, 0);
            // The range spans from the first row of the group down GridRows.Count rows further.
            // Example: start row 12 with 3 rows covers rows 12 to 15.
            Position p2 = new Position(InvalidatedStartRow + group.GridRows.Count, InvalidatedEndColumn);

            _mainForm.GetGridControl().InvalidateRange(new Range(p1, p2));
            _mainForm.GetGridControl().DeselectLastselectetRows();
        }

        #endregion

        #region Private Methoden

        /// <summary>
        /// Gruppiert die Zeilen.
        /// </summary>
        private void Grouping()
        {
            // The groups are cleared first. With no rows, or with a group column outside the
            // object columns, the early returns below leave RowGroups empty rather than holding
            // stale groups.
            _RowGroups.Clear();

            // default group column is first
            int groupColumn = 1;
            bool sortAsk = true;
            if (_GridDescription.GroupColumns.Length > 0)
            {

                groupColumn = Convert.ToInt32(_GridDescription.GroupColumns[0].ItemID);
                sortAsk = _GridDescription.GroupColumns[0].SortAsk;
            }

            if (_Rows.Count == 0) return;

            // Grouping is limited to object columns. A group column index at or beyond
            // ObjectColumnDescriptionList.Count leaves RowGroups empty.
            if (groupColumn >= _GridDescription.ObjectColumnDescriptionList.Count) return;

            IOrderedEnumerable<SolroFen_GridRow> query = null;

            // Reference columns are ordered by ReferenceSortAttributeValue, but the grouping below
            // always uses Value.Value. So the sort key and the group key differ for references.
            if (_GridDescription.GetColumnDescription(groupColumn).PitAttributeType == PitAttributeType.REFERENCE)
            {
                query = sortAsk ? _Rows.OrderBy(ir => ir.CellList[groupColumn].Value.ReferenceSortAttributeValue)
                                : _Rows.OrderByDescending(ir => ir.CellList[groupColumn].Value.ReferenceSortAttributeValue);
            }
            else
            {
                query = sortAsk ? _Rows.OrderBy(ir => ir.CellList[groupColumn].Value.Value)
                                : _Rows.OrderByDescending(ir => ir.CellList[groupColumn].Value.Value);
            }

            // GroupBy keeps the order in which each key first appears in the sorted sequence. That
            // is how the groups come out ascending or descending by the group column.
            var groups = query.GroupBy(row => row.CellList[groupColumn].Value.Value);

            foreach (var group in groups)
            {
                SolroFen_GridRowGroup displayGroup = new SolroFen_GridRowGroup();

                //Erstelle eine Zeile für den Gruppierungszeile  
                SolroFen_GridRow gridRow = new SolroFen_GridRow();
                gridRow.RowGroup = displayGroup;
                displayGroup.Row = gridRow;

                // The group name is the key's text, so rows whose Value.Value prints the same text
                // join one group. The group row's header cell below repeats this text.
                displayGroup.GroupName = group.Key.ToString();
                displayGroup.Handler = this;

                //Erstelle Zellen für die Gruppierung
                for (int j = 0; j < GridDescription.ObjectColumnDescriptionList.Count + GridDescription.DataColumnDescriptionList.Count; j++)
                {
                    ColumnDescription cd = GridDescription.GetColumnDescription(j);

                    switch (cd.PitAttributeType)
                    {
                        case PitAttributeType.BOOL:
                            {
                                SolroFen_GridCell groupCell = new SolroFen_GridCell();
                                groupCell.PidGridRow = gridRow;
                                // Checkbox columns start unchecked in the group row. The other
                                // listed types start with empty text, except the grouping column,
                                // which shows the key.
                                groupCell.Value = new PitAttributeValue(false, "");

                                gridRow.CellList.Add(groupCell);
                                continue;
                            }
                        case PitAttributeType.INT:
                        case PitAttributeType.DOUBLE:
                        case PitAttributeType.TEXT:
                        case PitAttributeType.MULTILINETEXT:
                        case PitAttributeType.REFERENCE:
                        case PitAttributeType.COMBOBOX:
                        case PitAttributeType.TIMESCALE:
                            {
                                SolroFen_GridCell groupCell = new SolroFen_GridCell();
                                groupCell.PidGridRow = gridRow;
                                groupCell.Value = new PitAttributeValue("", "");

                                if (j == groupColumn)
                                {
                                    groupCell.Value.DisplayName = group.Key.ToString();
                                    groupCell.Value.Value = group.Key.ToString();
                                }
                                
                                gridRow.CellList.Add(groupCell);
                            }
                            break;
                    }

                }

                // The rows of one group arrive already in group-column order. Without sort
                // columns, that order is kept as it is.
                IEnumerable<SolroFen_GridRow> lastAdded  = group;
                IOrderedEnumerable<SolroFen_GridRow> orderSubGroup = null;
                // build sub groups
                for (int j = 0; j < _GridDescription.SortColumns.Length; j++)
                {
                    // sortItem is declared inside the loop body, so each lambda captures its own sort
                    // column. LINQ runs the lambdas lazily, only when orderSubGroup is enumerated
                    // below.
                    SortGroupItem sortItem = _GridDescription.SortColumns[j];
                    // Sort columns outside the object columns are skipped, like the group column
                    // above.
                    if (Convert.ToInt32(sortItem.ItemID) >= _GridDescription.ObjectColumnDescriptionList.Count) continue;

                    // the first one sort (the first column not skipped above)
                    if (orderSubGroup == null)
                    {
                        if (sortItem.SortAsk)
                        {
                            if (_GridDescription.GetColumnDescription(Convert.ToInt32(sortItem.ItemID)).PitAttributeType == PitAttributeType.REFERENCE)
                            {
                                orderSubGroup = lastAdded.OrderBy(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.ReferenceSortAttributeValue);
                            }
                            else
                            {
                                orderSubGroup = lastAdded.OrderBy(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.Value);
                            }
                        }
                        else
                        {
                            if (_GridDescription.GetColumnDescription(Convert.ToInt32(sortItem.ItemID)).PitAttributeType == PitAttributeType.REFERENCE)
                            {
                                orderSubGroup = lastAdded.OrderByDescending(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.ReferenceSortAttributeValue);
                            }
                            else
                            {
                                orderSubGroup = lastAdded.OrderByDescending(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.Value);
                            }
                        }
                    }
                    else // the others ThenSort
                    {
                        if (sortItem.SortAsk)
                        {
                            if (_GridDescription.GetColumnDescription(Convert.ToInt32(sortItem.ItemID)).PitAttributeType == PitAttributeType.REFERENCE)
                            {
                                orderSubGroup = orderSubGroup.ThenBy(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.ReferenceSortAttributeValue);
                            }
                            else
                            {
                                orderSubGroup = orderSubGroup.ThenBy(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.Value);
                            }
                        }
                        else
                        {
                            if (_GridDescription.GetColumnDescription(Convert.ToInt32(sortItem.ItemID)).PitAttributeType == PitAttributeType.REFERENCE)
                            {
                                orderSubGroup = orderSubGroup.ThenByDescending(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.ReferenceSortAttributeValue);
                            }
                            else
                            {
                                orderSubGroup = orderSubGroup.ThenByDescending(ir => ir.CellList[Convert.ToInt32(sortItem.ItemID)].Value.Value);
                            }
                        }
                    }
                }

                if (orderSubGroup != null)
                {
                    foreach (SolroFen_GridRow row in orderSubGroup)
                    {
                        displayGroup.GridRows.Add(row);
                        // Every grouped row points back to its group. InvalidateGridRowGroup and
                        // multi-edit use this back reference through PidGridRow.RowGroup.
                        row.RowGroup = displayGroup;
                    }
                }
                else
                {
                    if (lastAdded != null)
                    {
                        foreach (SolroFen_GridRow row in lastAdded)
                        {
                            displayGroup.GridRows.Add(row);
                            row.RowGroup = displayGroup;
                        }
                    }
                }

                _RowGroups.Add(displayGroup);
            }
        }
        #endregion

        #region EventHandler

        //Event, der aufgerufen wird, wenn der binäre Zustand angeklickt wurde.
        //Details: Elternklasse: SolroFen_GridCellLoader.
        private void SolroFen_GridHandler_EvtDelegateControlDoubleclickOnSolroFenCell(SolroFen_GridDisplayItem cell)
        {
            // The grid stays disabled while the host's entity dialog runs, so no further clicks
            // reach it until the call returns.
            this.MainForm.GetGridControl().Enabled = false;
            this.ShowEntityDialog(cell);
            this.MainForm.GetGridControl().Enabled = true;
        }

        //Event, der aufgerufen wird, wenn einfach nur in die Zelle geclickt wurde
        private void SolroFen_GridHandler_EvtDelegateDoubleclickOnSolroFenCell(SolroFen_GridDisplayItem cell)
        {
            this.ShowEntityDialog(cell);
        }        
        #endregion

        #region Readonly-Properties methoden für Client
        /// <summary>
        /// Gibt TRUE zurück, wenn der Anwender die neue Zeile anlegen darf (Client/Position)
        /// </summary>
        /// <returns></returns>
        public bool CanCreateRow()
        {
            // A client flag set to false always denies the action. A true flag leaves the decision
            // to the grid description, so both must allow it.
            if( _CanCreateRow == true )
                return _GridDescription.CanCreateRow;
            else
                return _CanCreateRow;
        }
        /// <summary>
        /// Gibt TRUE zurück, wenn der Anwender die neue Zeile kopieren darf (Client/Position)
        /// </summary>
        /// <returns></returns>
        public bool CanCopyRow()
        {
            if( _CanCopyRow == true )
                return _GridDescription.CanCopyRow;
            else
                return _CanCopyRow;

        }

        /// <summary>
        /// Gibt TRUE zurück, wenn der Anwender die neue Zeilen löschen darf (Client/Position)
        /// </summary>
        /// <returns></returns>
        public bool CanDeleteRow()
        {
            if (_CanDeleteRow == true)
                return _GridDescription.CanDeleteRow;
            else
                return _CanDeleteRow;
        }

        /// <summary>
        /// Gibt TRUE zurück, wenn der Anwender die Zeile ändern darf (Client/Position)
        /// </summary>
        /// <returns></returns>
        public bool CanModifyRow()
        {
            // Modification depends only on the client flag, not on the grid description.
            return _CanModifyRow;
        }

        /// <summary>
        /// Setzt die Variable, die sagt, ob der Anwender die neue Zeile anlegen darf(Client)
        /// </summary>
        /// <param name="flag">Wert der Variable</param>
        public void SetCanCreateRow(bool flag)
        {
            _CanCreateRow = flag;
        }

        /// <summary>
        /// Setzt die Variable, die sagt, ob der Anwender die neue Zeile kopieren darf(Client)
        /// </summary>
        /// <param name="flag">Wert der Variable</param>
        public void SetCanCopyRow(bool flag)
        {
            _CanCopyRow = flag;
        }

        /// <summary>
        /// Setzt die Variable, die sagt, ob der Anwender die neue Zeile löschen darf(Client)
        /// </summary>
        /// <param name="flag">Wert der Variable</param>
        public void SetCanDeleteRow(bool flag)
        {
            _CanDeleteRow = flag;
        }
        /// <summary>
        /// Setzt die Variable, die sagt, ob der Anwender die neue Zeile ändern darf(Client)
        /// </summary>
        /// <param name="flag">Wert der Variable</param>
        public void SetCanModifyRow(bool flag)
        {
            _CanModifyRow = flag;
        } 
    
        #endregion

        #region ToolbarItem Eventsmethoden

        /// <summary>
        /// Zeigt die zugelassenen Button im ToolBar an, dass bedeutet
        /// der User kann nur die im PML bestimmten Operationen auf dem PF
        /// durchführen.
        /// </summary>
        public void SetupToolMenu()
        {
            // Refresh and Save start disabled. DataModified switches both together once data has
            // changed.
            _mainForm.EnableToolButton(ToolBarButtons.REFRESH, false);
            _mainForm.EnableToolButton(ToolBarButtons.NEW, CanCreateRow());
            _mainForm.EnableToolButton(ToolBarButtons.COPY, CanCopyRow());
            _mainForm.EnableToolButton(ToolBarButtons.DELETE, CanDeleteRow());
            _mainForm.EnableToolButton(ToolBarButtons.SAVE, false);
            _mainForm.EnableToolButton(ToolBarButtons.ORDER, true);
            _mainForm.EnableToolButton(ToolBarButtons.EXCEL, true);
            _mainForm.EnableToolButton(ToolBarButtons.PRINT, true);
            _mainForm.EnableToolButton(ToolBarButtons.GROUP, true);      
        }

        /// <summary>
        /// Aktualisiert den Rollback und Save Usermenübutton.
        /// </summary>
        /// <param name="mod"></param>
        public void DataModified(bool mod)
        {
            _mainForm.EnableToolButton(ToolBarButtons.REFRESH, mod);
            _mainForm.EnableToolButton(ToolBarButtons.SAVE, mod);
        }
       
        /// <summary>
        /// Führt die Aktualisierung bestimmter Daten aus der SolroFen-Core
        /// </summary>
        public void RollbackData()
        {
            if (EvtRollbackDataSolroFen != null)
            {
                EvtRollbackDataSolroFen();
            }
        }

        /// <summary>
        /// Legt eine neue Zeile in der SolroFen-Core an
        /// </summary>
        public void NewRow()
        {
            if (EvtNewRowSolroFen != null)
            {
                EvtNewRowSolroFen();
            }
        }
        /// <summary>
        /// Kopiert die ausgewählten Zeilen in der SolroFen-Core
        /// </summary>
        public void CopyRow()
        {
            // The confirmation appears only when rows are selected. The copy event is then raised
            // once per selected row, in selection order.
            if (_mainForm.GetGridControl().GetSelectedRows().Count > 0 && _mainForm.ShowCopyMessage("") )
            {
                foreach (SolroFen_GridRow item in _mainForm.GetGridControl().GetSelectedRows())
                {
                    if (EvtCopyRowSolroFen != null)
                    {
                        EvtCopyRowSolroFen(item);
                    }
                }
                
            }
        }

        /// <summary>
        /// Führt die Deleteoperation auf bestimmten Objekt in der SolroFen-Core
        /// </summary>
        public void DeleteRow()
        {
            // As with copy, a confirmed delete raises one event per selected row. Removing the
            // rows from the grid is left to the host.
            if (this.MainForm.GetGridControl().GetSelectedRows().Count > 0 && this.MainForm.ShowDeleteMessage(""))
            {
                foreach (SolroFen_GridRow item in _mainForm.GetGridControl().GetSelectedRows())
                {
                    if (EvtDeleteRowSolroFen != null)
                    {
                        EvtDeleteRowSolroFen(item);
                    }
                }
            }
        }
        /// <summary>
        /// Aktualisiert die Daten auf dem EDM, sprich, speichert alle Änderung
        /// die auf dem PF durchgeführt worden ist.
        /// </summary>
        public void SaveData()
        {
            if (EvtSaveDataSolroFen != null)
            {
                EvtSaveDataSolroFen();
            }
        }

        /// <summary>
        /// Sortiert die Daten im Datagrid
        /// </summary>
        public void SortData()
        {
            SortGroupDialog form = new SortGroupDialog();
            form.EvtOK += new DelegateSortGroupOK(Sort_EvtOK);
            form.Text = "Sortieren";
            form.label1.Text = "Spalten auswählen";
            form.LoadDialog(_GridDescription, null);
            form.ShowDialog();
        }

        /// <summary>
        /// Wird vom SortDialog aufgerufen.
        /// </summary>
        private void Sort_EvtOK()
        {
            ReloadGrid();
        }
        #endregion

        #region Gruppieren

        /// <summary>
        /// Initiiert die Gruppierungsklasse
        /// </summary>
        public void GroupData()
        {
            SortGroupDialog form = new SortGroupDialog();
            form.EvtOK += new DelegateSortGroupOK(Group_EvtOK);
            form.Text = "Gruppieren";
            form.SetAsGroupDialog();
            form.label1.Text = "Spalten auswählen";
            form.LoadDialog(_GridDescription, null);
            form.ShowDialog();
        }

        /// <summary>
        /// Wird vom GroupDialog aufgerufen.
        /// </summary>
        private void Group_EvtOK()
        {
            ReloadGrid();
        }
        #endregion

        #region Print

        /// <summary>
        /// Initiiert den Druckvorgang
        /// </summary>
        public void PrintData()
        {
            // The print caption comes from the grid description. The document is built from the
            // grid control as it is currently shown.
            PrinterEngine printerengine = new PrinterEngine(_GridDescription.PrintCaption);

            PrintDocument doc = null;

            if (printerengine != null)
            {
                doc = printerengine.PrintGrid(_mainForm.GetGridControl());

                //Init the specific print-form
                PrintForm printform = new PrintForm();

                //set the printdocument to the control
                printform.Document = doc;
                printform.ShowDialog();
                printform.Dispose();
            }
        }

        /// <summary>
        /// Exportierung nach Bild - Experimental
        /// </summary>
        /// <param name="absPath"></param>
        /// <param name="imageFormat"></param>
        public void ExportToImage(string absPath, string imageFormat)
        {
            SolroFenExporter exporter = new SolroFenExporter();
            exporter.PrintAsImage(this.MainForm.GetGridControl(), absPath, imageFormat);
        }
        #endregion

        #region Standardeinstellungen

        /// <summary>
        /// Lädt die Standardeinstellungen
        /// </summary>
        internal void LoadDefaultConfiguration()
        {
            DialogResult result = MessageBox.Show(
                "Es werden die Standardeinstellungen des Plans geladen, dabei werden die benutzerdefinierten Einstellungen überschrieben.\r\n" +
                "Der Vorgang kann nicht mehr Rückgängig gemacht werden!\r\n\r\n" +
                "Wollen Sie fortfahren?",
                "Achtung...", MessageBoxButtons.YesNo);

            // Only an explicit No aborts. The reset is followed by a full reload, so grouping and
            // sorting are rebuilt from the reset settings.
            if (result == DialogResult.No)
                return;

            if (EvtResetUserConfiguration != null)
            {
                EvtResetUserConfiguration();
            }

            // A new cell loader applies the reset widths as at opening, also where they equal the last ones
            _GridCellLoader = new SolroFen_GridCellLoader() { GridHandler = this };
            ReloadGrid();
        }
        #endregion

        #region Datenexportierung von SolroFen nach Excel
        internal void PrintExcel()
        {
                bool SaveAs = false;
                string fname = string.Empty;

                if (SaveAs)
                {
                    SaveFileDialog saveDialog = new SaveFileDialog();
                    saveDialog.FileName = "PlancontrolExcelExport.xlsx";
                    saveDialog.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (saveDialog.FileName != "")
                        {
                            fname = saveDialog.FileName;
                        }
                        else
                            return;
                    }
                }
                else
                    fname = System.IO.Path.GetTempPath()+"PlancontrolExcelExport_" + Guid.NewGuid().ToString() + ".xlsx";


                if (!string.IsNullOrEmpty(fname))
                {
                    // The export runs on a separate thread, so the form stays responsive while the
                    // workbook is built.
                    System.Threading.Thread thread = new System.Threading.Thread(ExcelWorkerFunc);
                    thread.Start(fname);
                }
        }

        internal void ExcelWorkerFunc(object fName)
        {
            new SolroFen_Plancontrol_Excel_XLSX((string)fName, this);
            // The file is opened with the application the system associates with .xlsx, after the
            // engine has been constructed for this path.
            System.Diagnostics.Process.Start((string)fName);
        }
        #endregion
    }
}
