/*
 * Loads a grid layout from XML, merges the user's saved sort, group and column-width settings into
 * it, and builds the grid window around a SolroFen_GridHandler. A layout must be loaded first,
 * through LoadForm, LoadFormXmlText or LoadConfigurationForm (the design dialog). After that a
 * window is shown or built. LoadMainForm attaches a PitCellLoader that draws the rows held in a
 * PitData list, and the row methods (AddDataRow, UpdateCell, UpdateDataRow, DeleteDataRow) change
 * that list and redraw the matching grid rows. User actions such as new, copy, delete, save,
 * rollback and sort change no data here: they are passed on to subscribers through the public
 * events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelleNo.Filtering;
using SourceGrid;
using System.Drawing.Printing;
using SourceGrid.Selection;

namespace SelleNo
{

	public class FormLoader
	{

        /// <summary>
        /// Holds either a file path or raw XML text, depending on which method set it last; see
        /// LoadConfiguration and LoadConfigurationForm.
        /// </summary>
        private string _xmlDescription = "";
        private ConfigurationForm _ConfigurationForm = null;
        private GridDescription _gridDescription = null;
        private GridUserDescription _GridUserDescription = null;
        /// <summary>
        /// Row store shared with the PitCellLoader. Each PitDataRow keeps its own grid row in
        /// _GridRow, so list position and grid position are looked up separately.
        /// </summary>
        private PitData _SolroFenEntityData = new PitData();
        /// <summary>
        /// Created with the loader, so LoadForm reuses it and keeps handlers already attached to
        /// it; LoadFormXmlText replaces it.
        /// </summary>
        private SolroFen_GridHandler _gridHandler = new SolroFen_GridHandler();

        private Grid _grid = null;
        private PitCellLoader _cellLoader = null;
        private TestFormGrid _mainForm = null;

        public SolroFen_GridHandler GridHandler
        {
            get { return _gridHandler; }
            set { _gridHandler = value; }
        }

        // externe Events
        public event DelegateNativeWrapperNewRow EvtNewRow;
        public event DelegateNativeWrapperCopyRow EvtCopyRow;
        public event DelegateNativeWrapperDeleteRow EvtDeleteRow;
        public event DelegateNativeWrapperSave EvtSave;
        public event DelegateNativeWrapperRollback EvtRollback;
        public event DelegateNativeWrapperShowEntityDialog EvtShowEntityDialog; 
        public event DelegateNativeWrapperSelectEntityDialog EvtSelectEntityDialog;
        public event DelegateNativeWrapperSortChanged EvtSortChanged;
        public event DelegateNativeWrapperUpdateAttribute EvtUpdateAttribute;


        public GridUserDescription GridUserDescription_
        {
            get
            {
                return _GridUserDescription;
            }
            set
            {
                _GridUserDescription = value;
            }
        }

		// description for planning board
		public GridDescription GridDescription
		{
			get { return _gridDescription; }
		}

        /// <summary>
        /// Reads a saved user layout named "PLANNINGBOARD_" plus the config file's name from the
        /// user folder. For example, userPath "u" with configPath "cfg\board.xml" reads
        /// "u\PLANNINGBOARD_board.xml". Call it before a Load method so its sort and group settings
        /// are merged there.
        /// </summary>
        public void LoadUserConfiguration(string userPath, string configPath)
        {
            ConfigurationFormLoader.UserConfigurationPath = userPath;
            FileInfo fileInfo = new FileInfo(configPath);
            string userConfig = userPath + "\\PLANNINGBOARD_" + fileInfo.Name;
            if (File.Exists(userConfig))
            {
                try
                {
                    // Parse errors are swallowed, leaving the previous user description (possibly
                    // null) in place.
                    _GridUserDescription = GridUserDescription.ReadFromXml(File.ReadAllText(userConfig, System.Text.Encoding.Default));
                }
                catch (Exception) { }
            }
        }

		// load xml - configured gui 
		public bool LoadConfigurationForm(string absPath)
		{
            _xmlDescription = absPath;
			// A new dialog and subscription are made on each call.
			_ConfigurationForm = new ConfigurationForm();	
			_ConfigurationForm.EvtConfigurationFormClosed += new DelegateFormClosed(_ConfigurationForm_EvtConfigurationFormClosed);

			// load xml file
			if (File.Exists(absPath) && LoadConfiguration(File.ReadAllText(absPath, System.Text.Encoding.Default), true))
			{
                // LoadConfiguration stores the XML text; the path is needed again for writing back.
                _xmlDescription = absPath;
				// pass GridManager
				_ConfigurationForm.SetConfiguration(_gridDescription);

				// show 
				_ConfigurationForm.ShowDialog();

				// Reached only after the modal dialog has closed, so any write-back has already
				// happened.
				return true;
			}
			// Returned when the file is missing or LoadConfiguration rejects empty text; no dialog
			// is shown.
			return false;
		}

		/// <summary>
		/// Called when the dialog closes; with bWriteConfigFile set, the edited layout is
		/// serialized over the file at the path in _xmlDescription.
		/// </summary>
		void _ConfigurationForm_EvtConfigurationFormClosed(bool bWriteConfigFile)
		{
			// close form
            if (_ConfigurationForm != null)
			    _ConfigurationForm.Close();

            // neue Konfiguration wurde in ConfigurationForm erstellt -> xml überschreiben
            if(bWriteConfigFile)
                File.WriteAllText(_xmlDescription, _gridDescription.WriteToXml(), Encoding.Default);
        }

		/// <summary>
		/// Without a readable layout file no window is built and false is returned.
		/// </summary>
		public bool LoadForm(string absPath, bool enableSortGroup = false)
		{
            // Recorded even when the file turns out to be missing.
            ConfigurationFormLoader.ConfigurationFilePath = absPath;

            bool loadConfig = false;

            if (File.Exists(absPath))
            {
                loadConfig = LoadConfiguration(File.ReadAllText(absPath, System.Text.Encoding.Default));
            }
            if (!loadConfig)
                return false;

            // The existing handler is kept, so events attached to it before this call stay in
            // effect.
            _gridHandler.GridDescription = _gridDescription;
            _gridHandler.ShowRowGroupDialog = enableSortGroup;

            // The grid control taken from the window is what CanSave, CopyRow, DeleteRow and
            // PrintData read.
            _mainForm = new TestFormGrid(_gridHandler);
            _grid = _mainForm.GetGridControl();
            _grid.EnableMoveItem(_gridDescription.EnableMoveItem);
            _gridHandler.MainForm = _mainForm;

            // A reset from the handler rebuilds the default widths, sort and group from the
            // layout.
            _gridHandler.EvtResetUserConfiguration += new DelegateResetUserConfiguration(_gridHandler_EvtResetUserConfiguration);

            // Aufgrund Mode PoolPlanning wurden Sortierung und Gruppierung aus Userconfig rausgenommen, da Funktion nicht mehr angeboten wird, müssen hier per default eingestellt werden
            if (_GridUserDescription == null)
            {
                _GridUserDescription = new GridUserDescription();
            }
            _gridHandler.GridUserDescription = _GridUserDescription;


            // With no saved widths (a new user description or a file without them), defaults come
            // from the layout; saved widths are kept as they are.
            if (_GridUserDescription.ColumnWidths.Count == 0)
            {
                SetDefaultUserGridDescription();
            }

            // Always true at this point, because false returned earlier.
            return loadConfig;
		}

        void _gridHandler_EvtResetUserConfiguration()
        {
            SetDefaultUserGridDescription();
        }

        /// <summary>
        /// Adds one width per object column from InitialColumnWidth. For example, columns of 80,
        /// 120 and 60 give ColumnWidths [80, 120, 60]. It then copies the layout's sort and group
        /// columns. Needs a loaded _gridDescription and a non-null _GridUserDescription.
        /// </summary>
        public void SetDefaultUserGridDescription()
        {
            _GridUserDescription.ColumnWidths.Clear();
            for (int j = 0; j < _gridDescription.ObjectColumnDescriptionList.Count; j++)
            {
                _GridUserDescription.ColumnWidths.Add(_gridDescription.GetColumnDescription(j).InitialColumnWidth);
            }
            _GridUserDescription.SortColumn = _gridDescription.SortColumns;
            _GridUserDescription.GroupColumn = _gridDescription.GroupColumns;
        }

        /// <summary>
        /// Unlike LoadForm, this replaces the grid handler, so handlers attached to the old one are
        /// not carried over.
        /// </summary>
        public bool LoadFormXmlText(string xmlString, bool enableSortGroup = false)
        {
            bool loadConfig = false;

            if (!String.IsNullOrEmpty(xmlString))
            {
                loadConfig = LoadConfiguration(xmlString);
            }

            // A fresh handler, unlike LoadForm, which reuses the existing one.
            _gridHandler = new SolroFen_GridHandler();
            _gridHandler.GridDescription = _gridDescription;
            if (_GridUserDescription == null)
            {
                _GridUserDescription = new GridUserDescription();
            }
            _gridHandler.GridUserDescription = _GridUserDescription;
            _gridHandler.ShowRowGroupDialog = enableSortGroup;

            _mainForm = new TestFormGrid(_gridHandler);
            _gridHandler.MainForm = _mainForm;
            _grid = _mainForm.GetGridControl();

            // May be false even though a window was built; _gridDescription is then whatever was
            // loaded before, or null.
            return loadConfig;
        } 

        /// <summary>
        /// The MainForm window for the PitDataRow API: its grid is drawn by the PitCellLoader that
        /// AddDataRow, UpdateCell, DeleteDataRow and ReloadCells use. Call after LoadForm.
        /// </summary>
        public MainForm LoadMainForm(bool showSortGroupBttn = false)
        {
            MainForm mainForm = new MainForm(this, showSortGroupBttn);
            _grid = mainForm.GetGrid();
            // Shares the data store, layout and handler with the cell loader. _grid now points at
            // this window's grid, so the later row methods act on it.
            _cellLoader = new PitCellLoader(_grid) { PitData = _SolroFenEntityData, GridDescription = _gridDescription, GridHandler = _gridHandler };
            _cellLoader.EvtUpdateAttribute += new DelegateNativeWrapperUpdateAttribute(_cellLoader_EvtUpdateAttribute);
            _cellLoader.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(_cellLoader_EvtShowEntityDialog);
            _cellLoader.EvtSelectEntityDialog += new DelegateNativeWrapperSelectEntityDialog(_cellLoader_EvtSelectEntityDialog);
            // Draws the rows already in the data store.
            _cellLoader.Load();
            return mainForm;
        }

        /// <summary>
        /// Restores scroll position and window state only when the saved user settings carry the
        /// handler's Version; otherwise the window opens with its own defaults. Blocks until the
        /// window closes.
        /// </summary>
        public void ShowForm()
        {
            if(_GridUserDescription.Version == _gridHandler.Version)
            {
                _mainForm.SetLastScrollPosition(_GridUserDescription.CustomScrollPosition);

                if (_GridUserDescription.IsMainFormFullscreen)
                {
                    _mainForm.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    _mainForm.WindowState = FormWindowState.Normal; 
                }
            }
            _mainForm.ShowDialog();
        }

		public void AddGroupAndSorting()
		{
			
		}

        /// <summary>
        /// Overwrites the stored file path with the XML text itself; LoadConfigurationForm puts the
        /// path back afterwards, so closing the configuration form writes to the file.
        /// </summary>
        public bool LoadConfiguration(string xml, bool designMode = false)
		{
            // Empty text is still stored before it is rejected.
            _xmlDescription = xml;
			// valid string ?
			if(xml == "") return false;
			
			// load combo desktop
            _gridDescription = GridDescription.ReadFromXml(xml);

            // User sort and group override the layout's only when the versions match, so settings
            // saved under another version are ignored. A null setting leaves the layout's value.
            if(_GridUserDescription != null)
            {
                if (_GridUserDescription.Version == _gridHandler.Version)
                {
                    if (_GridUserDescription.SortColumn != null)
                    {
                        _gridDescription.SortColumns = _GridUserDescription.SortColumn;
                    }

                    if (_GridUserDescription.GroupColumn != null)
                    {
                        _gridDescription.GroupColumns = _GridUserDescription.GroupColumn;
                    }
                }
            }
           
			// Returned for any non-empty text; parse failures surface as exceptions from
			// ReadFromXml.
			return true;
		}

		// is called after the TimeScale Object is added to the GridDescription or removed.
		public void InitTimeScale()
		{
			// Reapplies the time scale to the layout when one is set, or removes it otherwise.
			if( _gridDescription.TimeScale != null)
				_gridDescription.InheritTimeScale();
			else
				_gridDescription.RemoveTimeScale();

		}

		// called from PlanGrid if ColumnWidth is changed
		public void ColumnWidthChanged(int index)
		{
			// Needs LoadMainForm to have created the cell loader.
			_cellLoader.FitColumn(index);
		}

		// called from PlanGrid if RowHeight is changed
		public void RowHeightChanged(int index)
		{
            _cellLoader.FitRow(index);
		}

        /// <summary>
        /// Uses the handler-based path: the loader and handler are wired to each other before the
        /// handler reloads the grid.
        /// </summary>
        public int LoadCells()
        {           
            SolroFen_GridCellLoader gridCellLoader = new SolroFen_GridCellLoader();
            _gridHandler.GridCellLoader = gridCellLoader;
            gridCellLoader.GridHandler = _gridHandler;
            _gridHandler.ReloadGrid();
            
            // The count comes from the PitData list, not from the rows the handler drew.
            return _SolroFenEntityData._RowList.Count;
        }

        void _cellLoader_EvtUpdateAttribute(int row, int col, string pitEntityID, PitAttributeValue value)
        {
            if (EvtUpdateAttribute != null)
                EvtUpdateAttribute(row, col, pitEntityID, value);
        }

        /// <summary>
        /// Looks up entity ID and cell value in the store, using row and col as list indexes, and
        /// passes those on instead of the loader's arguments.
        /// </summary>
        void _cellLoader_EvtShowEntityDialog(int row, int col, string pitRowID, PitAttributeValue value)
        {
            if (EvtShowEntityDialog != null)
                EvtShowEntityDialog(row, col, _SolroFenEntityData._RowList[row]._pitEntityID, _SolroFenEntityData._RowList[row]._ColList[col]);
        }

        void _cellLoader_EvtSelectEntityDialog(int row, int col, string pitRowID)
        {
            if(EvtSelectEntityDialog != null)
                EvtSelectEntityDialog(row, col, pitRowID);
        }

		// Update a cell data from the bridge, which are modified in an child form
		public void UpdateCell(int row, int col, object value)
		{
			// row is a list index; the grid row comes from the stored _GridRow.
			int gridRow = _SolroFenEntityData._RowList[row]._GridRow;
			// A value that is not a PitAttributeValue throws InvalidCastException here.
			PitAttributeValue wertNeu = (PitAttributeValue)value;
			// update in grid data structure
			_SolroFenEntityData._RowList[row]._ColList[col] = wertNeu;

			// refresh planGrid
			_cellLoader.UpdateGridCell(gridRow, col, _SolroFenEntityData._RowList[row]);
		}			

		// Update a row from the Bridge, only DataRow structure
        public string UpdateDataRow(PitDataRow row)
        {
            // Matches by _pitEntityID, copies columns by position, redraws the row and returns its
            // string form; a null row or no match gives "emptyrow". Only the first match is
            // updated. The incoming row may not have more columns than the stored one.
            if (row == null)
                return "emptyrow";

			foreach( PitDataRow dataRow in _SolroFenEntityData._RowList)
			{
                if (dataRow._pitEntityID == row._pitEntityID)
                {
					// update row in grid data structure					
					for (int j = 0; j < row._ColList.Count; j++) 
					{
						dataRow._ColList[j] = row._ColList[j];
					}

                    // Zeile in SourceGrid aktualisieren
					_cellLoader.UpdateGridRow(dataRow, dataRow._GridRow);
                    return dataRow.ToString();
				}
			}
            return "emptyrow";
        }

        /// <summary>
        /// Same copy, addressed by list position instead of entity ID; a null row or a position
        /// outside the list returns a fixed string without change.
        /// </summary>
        public string UpdateDataRow(PitDataRow row, int rowPosition)
        {
            if (row == null || rowPosition < 0 || rowPosition >= _SolroFenEntityData._RowList.Count)
                return "row.ToString()";

            int gridRow = _SolroFenEntityData._RowList[rowPosition]._GridRow;
            for (int j = 0; j < row._ColList.Count; j++)
            {
                _SolroFenEntityData._RowList[rowPosition]._ColList[j] = row._ColList[j];
            }

            _cellLoader.UpdateGridRow(_SolroFenEntityData._RowList[rowPosition], gridRow);
            return _SolroFenEntityData._RowList[rowPosition].ToString();
        }

		public void DataModified(bool mod)
		{
            _gridHandler.DataModified(mod);
		}

        public void DataListEmpty(bool mod)
        {
        }

        /// <summary>
        /// The row argument is not used; every grid row of type SolroFen_Row is checked, and any
        /// required column with a null or empty value blocks saving.
        /// </summary>
        public bool CanSave(int row)
        {
            // Rows whose first cell is empty or not a SolroFen_Row header are skipped.
            for(int i = 0; i < _grid.RowsCount; i++)
            {
                if (_grid[i, 0] != null && _grid[i, 0].GetType() == typeof(SolroFen_Row))
                {
                    for (int j = 0; j < _grid.ColumnsCount; j++)
                    {
                        // Column descriptions are looked up by grid column index, so grid columns
                        // must line up with the layout's columns.
                        if (_gridDescription.GetColumnDescription(j).Needed && _grid[i, j] != null)
                        {
                            if (_grid[i, j].Value == null || String.IsNullOrEmpty(_grid[i, j].Value.ToString()))
                                return false;
                        }
                    }
                }
            }

            return true;
        }

		// update _RowList
		public void AddDataRow(PitDataRow row, int pos, bool redraw = true)
		{
			// pass the new Row to the PlanRow
			_SolroFenEntityData.AddDataRow(row, pos);

            // Passing false allows a batch of adds; ReloadCells then draws them all.
            if(redraw)
			    _cellLoader.AddNewGridRow(row);
		}

        /// <summary>
        /// Goes through the handler only; the PitData store is not touched.
        /// </summary>
        public void AddDataRowNewVersion(SolroFen_GridRow row)
        {
            _gridHandler.AddRow(row);
        }

		// update _RowList
        public void DeleteDataRow(string rowID)
		{
            // Scans the whole list, so with duplicate IDs the last match is the one removed.
            int position = -1;
            for (int i = 0; i < _SolroFenEntityData._RowList.Count; i++)
            {
                if (_SolroFenEntityData._RowList[i]._pitEntityID == rowID)
                {
                    position = i;
                }
            }

            // An unknown ID changes nothing.
            if (position > -1)
            {
                // remove from CellLoader	
                _cellLoader.RemoveGridRow(_SolroFenEntityData._RowList[position]._GridRow);

                // new DataStructure
                _SolroFenEntityData._RowList.RemoveAt(position);
            }
		}

		/// <summary>
		/// The grid keeps its cells until ReloadCells.
		/// </summary>
		public void ClearDataList()
		{
			// new DataStructure
			_SolroFenEntityData._RowList.Clear();
		}

		/// <summary>
		/// Rebuilds every grid row from list order.
		/// </summary>
		public void ReloadCells()
		{
			// new Rows
			_cellLoader.ClearCells();

			// load all cells in new view
			for (int i=0; i < _SolroFenEntityData._RowList.Count; i++) 
			{
				_cellLoader.AddNewGridRow(i);
			}
		}
		
		public void ReloadGrid()
		{
            // Nothing reloads here; subscribers to EvtRollback do the reload.
            if (EvtRollback != null)
                EvtRollback();          
		}

		public void NewRow()
		{
            if (EvtNewRow != null)
                EvtNewRow();
		}
		
		// show menu and copy the selected rows
		public void CopyRow()
		{
			// Taken as its base type, so the row selection mode's selection works too.
			SelectionBase selection = _grid.Selection;
			// Indexes are collected before ResetSelection clears the selection.
			List<int> selectedRows = new List<int>();	
			for (int j=0; j < _grid.RowsCount;j++)
			{
				if (selection.IsSelectedRow(j) == true)
				{
					selectedRows.Add(j);
				}
			}

			// reset selection
			selection.ResetSelection(true);			

			foreach(int i in selectedRows)
			{
                int listIndex = 0;
                // Only rows with a SolroFen_Row header map to a PitDataRow; the event gets that
                // row's entity ID.
                if(_grid[i, 0] != null && _grid[i, 0].GetType() == typeof(SolroFen_Row))
                {
                    SolroFen_Row rowHeader = (SolroFen_Row)_grid[i, 0];
                    listIndex = _SolroFenEntityData._RowList.IndexOf(rowHeader.DataRow);

                    if (EvtCopyRow != null)
                        // invoke
                        EvtCopyRow(_SolroFenEntityData._RowList[listIndex]._pitEntityID);
                }
			}
		}

        /// <summary>
        /// Returns the user's answer from the main form's confirmation.
        /// </summary>
        public bool ShowDeleteMessage(string row)
        {
            // show messagebox
            return _mainForm.ShowDeleteMessage("");
        }
		
		// delete the selected rows in all grids
		public void DeleteRow()
		{
			// show menu and delete the selected rows
            SelectionBase selection;
            // Cast to match the grid's selection mode.
            if (_grid.SelectionMode == GridSelectionMode.Row)
                selection = (RowSelection)_grid.Selection;
            else
                selection = (FreeSelection)_grid.Selection;
			List<int> selectedRows = new List<int>();	
			for (int j=0; j < _grid.RowsCount;j++)
			{
				if (selection.IsSelectedRow(j) == true)
				{
					selectedRows.Add(j);
				}
			}			
			int i_SelIndex = 0;
            int listIndex = 0;

			// reset selection
			selection.ResetSelection(true);			

			// delete rows
			foreach(int i in selectedRows)
			{
                // Raises EvtDeleteRow for each selected data row; nothing is removed here, and
                // removal goes through DeleteDataRow.
                if (_grid[i - i_SelIndex, 0] != null && _grid[i - i_SelIndex, 0].GetType() == typeof(SolroFen_Row))
                {
                    SolroFen_Row rowHeader = (SolroFen_Row)_grid[i - i_SelIndex, 0];
                    listIndex = _SolroFenEntityData._RowList.IndexOf(rowHeader.DataRow);

                    if (EvtDeleteRow != null)
                        // invoke
                        EvtDeleteRow(_SolroFenEntityData._RowList[listIndex]._pitEntityID);
                  
                }
			}
		}

		public void SaveData()
		{			
			// bridge funktion
            if(EvtSave != null)
                EvtSave();
		}


		// sortieren
		public void SortData()
		{
			// Subscribers to EvtSortChanged re-sort once OK is pressed.
			SortGroupDialog sortForm = new SortGroupDialog();
			sortForm.EvtOK += new DelegateSortGroupOK(Sort_EvtOK);
			sortForm.Text = "Sortieren";
			sortForm.label1.Text = "Spalten auswählen";
			sortForm.LoadDialog(_gridDescription, null);
			sortForm.ShowDialog();
		}
        void Sort_EvtOK()
        {
            if (EvtSortChanged != null)
                EvtSortChanged();            
        }

		public void GroupData()
		{
			// On OK, the grid is redrawn locally through ReloadCells rather than through an event.
			SortGroupDialog groupForm = new SortGroupDialog();
			groupForm.EvtOK += new DelegateSortGroupOK(Group_EvtOK);
			groupForm.Text = "Gruppieren";
			groupForm.SetAsGroupDialog();
			groupForm.label1.Text = "Spalten auswählen";
			groupForm.LoadDialog(_gridDescription, null);
			groupForm.ShowDialog();
		}
        void Group_EvtOK()
        {
			ReloadCells();
        }
		public void PrintData()
		{
			// Prints the current grid with the layout's caption and shows it in a modal print
			// dialog.
			PrinterEngine printerEngine = new PrinterEngine(_gridDescription.PrintCaption);
			PrintDocument pd = null;
			if (printerEngine != null)
			{
				pd = printerEngine.PrintGrid(_grid);
				PrintForm printForm = new PrintForm();
				printForm.Document = pd;
				printForm.ShowDialog();
				printForm.Dispose();
			}
		}

		public int GetCalendarWeek(DateTime dt)
		{
			// Returns only the week number from CalendarWeek.
			return CalendarWeek.GetCalendarWeek(dt).Week;
		}

	}

}
