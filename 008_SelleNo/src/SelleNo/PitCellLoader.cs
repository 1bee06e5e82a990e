/*
 * Builds and maintains a SourceGrid view of PitData rows as described by a GridDescription. Load
 * must run first: it sizes the grid, writes one, two or three fixed header rows (time-scale
 * columns get stacked spanning period headers) and sets column widths. Data rows are added
 * afterwards one at a time through AddNewGridRow or UpdateGridRow, or all at once from a
 * SolroFen_GridHandler through LoadNew. When adding, CheckGroup may first insert a group header
 * row whenever the group column's value changes. Each editable cell carries controllers whose
 * value-change events come back to evtValueChanged_EvtOnValueChanged, which writes the value into
 * PitData, recolours mandatory cells and raises EvtUpdateAttribute.
 */
using System;
using System.Text;
using SourceGrid;
using SourceGrid.Cells;
using DevAge.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;


namespace SelleNo
{
    /// <summary>
    /// Owns one Grid for its lifetime. GridDescription and PitData must be set before Load or any
    /// row method runs, because nearly every method reads both without null checks.
    /// </summary>
    public class PitCellLoader
    {

        /// <summary>
        /// Text element that draws its Value rotated by Angle degrees about the centre of the cell
        /// area, for headers or cells that need vertical text.
        /// </summary>
        public class RotatedTextEx : DevAge.Drawing.VisualElements.TextGDI
        {
            /// <summary>
            /// Rotation in degrees, passed unchanged to Graphics.RotateTransform. Positive values
            /// turn clockwise in GDI+ screen coordinates.
            /// </summary>
            public float Angle;
            public RotatedTextEx(float angle)
            {
                this.Angle = angle;
            }

            /// <summary>
            /// Moves the origin to the area's centre plus a vertical offset, rotates, and draws the
            /// text centred on that origin. The graphics state is saved and restored so the
            /// transform does not leak into drawing of other cells.
            /// </summary>
            protected override void OnDraw(DevAge.Drawing.GraphicsCache graphics, RectangleF area)
            {
                GraphicsState state = graphics.Graphics.Save();
                try
                {
                    // Half sizes locate the centre of the area. Together with centred StringFormat
                    // alignment, drawing at (0,0) centres the text there.
                    float halfWidth = area.Width / 2f;
                    float halfHeight = area.Height / 2f;
                    graphics.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    // The unrotated width of the text is measured because, once rotated, that
                    // width runs along the cell's height.
                    SizeF sizeText = graphics.Graphics.MeasureString(Value.ToString(), Font);

                    // Margin is half of the height left over after the rotated text. Example: area
                    // height 80 and text width 30 give (80 - 30) / 2 = 25, so the origin moves 25
                    // px below the centre.
                    float margin = area.Height - sizeText.Width;

                    margin = margin / 2f;


                    // Translation comes before rotation so the text turns about the shifted centre
                    // rather than about the grid's top-left corner.
                    graphics.Graphics.TranslateTransform(area.X + halfWidth, area.Y + halfHeight + margin);
                    graphics.Graphics.RotateTransform(Angle);
                    this.StringFormat.Alignment = StringAlignment.Center;
                    this.StringFormat.LineAlignment = StringAlignment.Center;
                    graphics.Graphics.DrawString(Value, Font, graphics.BrushsCache.GetBrush(ForeColor), 0, 0, StringFormat);
                }
                finally
                {
                    // Runs even when measuring or drawing throws, so the shared Graphics always
                    // gets its original transform and hint back.
                    graphics.Graphics.Restore(state);
                }
            }
        }


        /// <summary>
        /// Controller for time-scale cells. It fills an empty cell on click, offers a right-click
        /// menu of appointment items, and clears unsaved values on double-click. When built as
        /// disabled, every handler that edits returns at once.
        /// </summary>
        public class EventOverloadsTimeScaleControl : SourceGrid.Cells.Controllers.ControllerBase
        {
            /// <summary>
            /// Column description that supplies the menu items, default item and default back
            /// colour.
            /// </summary>
            private ColumnDescription _columnDesc;
            /// <summary>
            /// The cell this controller recolours and rewrites. The controller is built per cell,
            /// so it always acts on that one cell and ignores which cell the event came from.
            /// </summary>
            private Cell _Cell;
            /// <summary>
            /// Set by GetTimeScaleControl when the period has already passed and DisablePassedItems
            /// is on.
            /// </summary>
            private bool _disabled;
            /// <summary>
            /// True while a key with Ctrl held is down. It makes a double-click skip clearing the
            /// cell.
            /// </summary>
            private bool _control;
            /// <summary>
            /// Data row behind the cell, read on double-click to see whether the value is already
            /// stored.
            /// </summary>
            private PitDataRow _dataRow;
            

            /// <summary>
            /// One menu per controller, filled in the constructor and shown on right mouse-up.
            /// </summary>
            private ContextMenu menu = new ContextMenu();

            /// <summary>
            /// Builds one menu entry per AppointItemContextMenu entry, tagging each with the
            /// entry's ID. If there is at least one entry, a final "Entfernen" entry with ID -1 is
            /// added. A null list leaves the menu empty.
            /// </summary>
            public EventOverloadsTimeScaleControl(ColumnDescription cd, Cell c, PitDataRow dataRow, bool disabled)
            {
                _Cell = c;
                _columnDesc = cd;
                _disabled = disabled;
                _dataRow = dataRow;
                

                if (_columnDesc.AppointItemContextMenu == null)
                    return;

                for (int i = 0; i < _columnDesc.AppointItemContextMenu.Length; i++)
                {
                    SolroFen_MenuItem mi = new SolroFen_MenuItem(_columnDesc.AppointItemContextMenu[i].DisplayName);
                    mi.ID = _columnDesc.AppointItemContextMenu[i].ID;
                    mi.ItemClicked += new SolroFen_MenuItem.ItemClickedHandler(m_ItemClicked);
                    menu.MenuItems.Add(mi);
                }

                // The ID -1 entry is only added when real entries exist, so an empty list yields
                // an empty menu rather than one holding only the removal entry.
                if (_columnDesc.AppointItemContextMenu.Length > 0)
                {
                    SolroFen_MenuItem mi = new SolroFen_MenuItem("Entfernen");
                    mi.ID = -1;
                    mi.ItemClicked += new SolroFen_MenuItem.ItemClickedHandler(m_ItemClicked);
                    menu.MenuItems.Add(mi);
                }
            }
            /// <summary>
            /// Menu and double-click handler. ID -1 resets the cell to the column's default back
            /// colour with a new, empty item. Then every configured entry whose ID equals id is
            /// applied in list order, so the last match wins.
            /// </summary>
            void m_ItemClicked(int id)
            {
                if (_disabled)
                    return;

                // The reset item carries no Item text of its own, so the cell value becomes
                // whatever an AppointmentContextMenuItem's Item holds by default.
                if (id == -1)
                {
                    AppointmentContextMenuItem menuItem = new AppointmentContextMenuItem();
                    menuItem.ID = -1;
                    menuItem.BackColor = _columnDesc.DefaultDataItemView.BackColor;
                    ChangeValueAndCell(menuItem);
                }

                // This loop also runs after the -1 branch, so a configured entry that itself has
                // ID -1 would be applied on top of the reset.
                foreach (AppointmentContextMenuItem menuItem in _columnDesc.AppointItemContextMenu)
                {
                    if (menuItem.ID == id)
                        ChangeValueAndCell(menuItem);
                }
            }

            /// <summary>
            /// Applies an item to the cell: its BackColor goes into the cell view and its Item
            /// becomes the cell value. Setting Value passes through the cell's other controllers,
            /// including the data-changed controller that writes back to PitData.
            /// </summary>
            private void ChangeValueAndCell(AppointmentContextMenuItem menuItem)
            {
                if (_disabled)
                    return;
                // The view is cast to Cell, which holds for views built by GetTimeScaleControl. It
                // is changed in place and reassigned so the cell picks up the new colour.
                SourceGrid.Cells.Views.Cell tmpView = (SourceGrid.Cells.Views.Cell)_Cell.View;
                tmpView.BackColor = menuItem.BackColor;
                _Cell.View = tmpView;
                _Cell.Value = menuItem.Item;
            }

            /// <summary>
            /// Only the right button opens the menu. Left clicks are handled in OnClick.
            /// </summary>
            public override void OnMouseUp(SourceGrid.CellContext sender, System.Windows.Forms.MouseEventArgs e)
            {
                if (_disabled)
                    return;

                if (e.Button == MouseButtons.Right)
                {
                    menu.Show(sender.Grid, new Point(e.X, e.Y));
                }
            }

            /// <summary>
            /// Clicking an empty cell fills it. The first entry flagged IsDefault wins; if none is
            /// flagged, entry 0 is used. A cell that already has a value, or a column with no
            /// entries, is left as it is.
            /// </summary>
            public override void OnClick(SourceGrid.CellContext sender, EventArgs e)
            {
                if (_disabled)
                    return;

                // Value is cast to string, and both null and "" count as empty.
                if (string.IsNullOrEmpty((string)sender.Value))
                {
                    //Default setzen
                    if (_columnDesc.AppointItemContextMenu != null && _columnDesc.AppointItemContextMenu.Length > 0)
                    {
                        foreach (AppointmentContextMenuItem menuItem in _columnDesc.AppointItemContextMenu)
                        {
                            if (menuItem.IsDefault)
                            {
                                ChangeValueAndCell(menuItem);
                                return;
                            }
                        }

                        //Kein default dann =0
                        ChangeValueAndCell(_columnDesc.AppointItemContextMenu[0]);
                    }
                }
            }

            /// <summary>
            /// Double-click without Ctrl clears the cell, but only when the value is not yet stored
            /// in the database (IsInDB false). With Ctrl held nothing happens here, leaving the
            /// Ctrl+double-click to the data-changed controller.
            /// </summary>
            public override void OnDoubleClick(SourceGrid.CellContext sender, EventArgs e)
            {
                if (_disabled)
                    return;
                if (!_control)
                {
                    // The data row's _ColList is indexed by grid column index, which relies on
                    // grid columns and data columns lining up one to one.
                    PitAttributeValue pav = _dataRow._ColList[_Cell.Column.Index];

                    if (!pav.IsInDB)
                    {
                        m_ItemClicked(-1);
                    }
                }
            }

            /// <summary>
            /// Ctrl is recorded on key-down and cleared by any key-up, so the flag is only true
            /// while keys are held.
            /// </summary>
            public override void OnKeyDown(SourceGrid.CellContext sender, KeyEventArgs e)
            {
                base.OnKeyDown(sender, e);
                if (e.Control)
                    _control = true;
            }
            public override void OnKeyUp(SourceGrid.CellContext sender, KeyEventArgs e)
            {
                base.OnKeyUp(sender, e);
                _control = false;
            }
        }


        /// <summary>
        /// General controller for editable cells. It filters numeric input, reports every accepted
        /// value change through EvtOnValueChanged with the data row and column it was built for,
        /// and turns Ctrl+double-click into EvtShowEntityDialog.
        /// </summary>
        public class EventOverloadsControl_OnDataChanged : SourceGrid.Cells.Controllers.ControllerBase
        {
            /// <summary>
            /// The loader subscribes evtValueChanged_EvtOnValueChanged here. Values are always
            /// passed as strings, with "" for null.
            /// </summary>
            public event DelegateCellValueChanged EvtOnValueChanged;
            public event DelegateNativeWrapperShowEntityDialog EvtShowEntityDialog;
            /// <summary>
            /// Index into PitData._RowList fixed at creation, not the grid row, so the grid rows
            /// around it can shift without changing what is reported.
            /// </summary>
            private int _row;
            private int _col;
            private ColumnDescription _cd;
            /// <summary>
            /// Set while Ctrl is held. It is cleared by key-up or after it has triggered the entity
            /// dialog.
            /// </summary>
            private bool _control;

            public EventOverloadsControl_OnDataChanged(int row, int col, ColumnDescription cd)
            {
                _row = row;
                _col = col;
                _cd = cd;
            }

            public override void OnEditStarting(SourceGrid.CellContext sender, System.ComponentModel.CancelEventArgs e)
            {
                base.OnEditStarting(sender, e);
            }

            /// <summary>
            /// For INT columns only digits are kept; for DOUBLE, digits and punctuation such as
            /// '.', ',' or '-' are kept. If filtering changes a non-empty result, the filtered text
            /// is written back and this call raises nothing. Otherwise the event is raised with the
            /// current value.
            /// </summary>
            public override void OnValueChanged(SourceGrid.CellContext sender, EventArgs e)
            {
                base.OnValueChanged(sender, e);

                if (sender.Value != null)
                {
                    // Other types, and null values, skip filtering and go straight to the event.
                    if (_cd.PitAttributeType == PitAttributeType.INT || _cd.PitAttributeType == PitAttributeType.DOUBLE)
                    {
                        string value = sender.Value.ToString();
                        StringBuilder valBuilder = new StringBuilder();

                        char[] chars = value.ToCharArray();

                        // Example for INT: "12a3" keeps '1', '2', '3' and becomes "123". For
                        // DOUBLE, "1,5x" becomes "1,5".
                        for (int i = 0; i < chars.Length; i++)
                        {
                            if (_cd.PitAttributeType == PitAttributeType.INT)
                            {
                                if ((char.IsNumber(chars[i])))
                                    valBuilder.Append(chars[i]);
                            }
                            else if ((char.IsNumber(chars[i])) || (char.IsPunctuation(chars[i])))
                                valBuilder.Append(chars[i]);
                        }

                        string filteredValue = valBuilder.ToString();

                        // When filtering leaves nothing (e.g. "abc" in an INT column), the value
                        // is not replaced and the event is raised with the original text "abc".
                        if (!string.IsNullOrEmpty(filteredValue) && filteredValue != sender.Value.ToString())
                        {
                            // Writing the filtered value back counts as a new value change. The
                            // early return keeps the unfiltered text from being reported here.
                            sender.Value = filteredValue;
                            return;
                        }
                        else
                        {
                            //InvokeEvent
                            if (EvtOnValueChanged != null)
                                EvtOnValueChanged(sender, _row, _col, (sender.Value != null) ? sender.Value.ToString() : "");
                        }
                    }
                    else
                    {
                        // Non-numeric columns report every change unfiltered.
                        if (EvtOnValueChanged != null)
                            EvtOnValueChanged(sender, _row, _col, (sender.Value != null) ? sender.Value.ToString() : "");
                    }
                }
                else{
                    //InvokeEvent
                    if (EvtOnValueChanged != null)
                        EvtOnValueChanged(sender, _row, _col, (sender.Value != null) ? sender.Value.ToString() : "");
                }
            }

            public override void OnKeyDown(SourceGrid.CellContext sender, KeyEventArgs e)
            {
                base.OnKeyDown(sender, e);
                if (e.Control)
                    _control = true;
            }
            public override void OnKeyUp(SourceGrid.CellContext sender, KeyEventArgs e)
            {
                base.OnKeyUp(sender, e);
                _control = false;
            }
            /// <summary>
            /// Only a double-click with Ctrl held raises EvtShowEntityDialog. The flag is cleared
            /// first so one key press opens the dialog only once.
            /// </summary>
            public override void OnDoubleClick(SourceGrid.CellContext sender, EventArgs e)
            {
                base.OnDoubleClick(sender, e);
                //InvokeEvent
                if ((EvtShowEntityDialog != null) && (_control))
                {
                    // The row ID argument is empty here; the loader fills in the entity ID from
                    // PitData before passing the event on.
                    _control = false;
                    EvtShowEntityDialog(_row, _col, "", null);

                }
            }

            public override void OnClick(SourceGrid.CellContext sender, EventArgs e)
            {
                base.OnClick(sender, e);
            }
        }


        /// <summary>
        /// Source rows. Each PitDataRow's _ColList is indexed by the same column index as the grid
        /// and GridDescription.
        /// </summary>
        private PitData _pitData;

        private Grid _pGrid;

        private GridDescription _GridDescription;

        /// <summary>
        /// _IsFirst marks that Load has never run. _IsFirstRun stays true through the first Load
        /// and becomes false on every later Load, so InitialColumnWidth is applied only the first
        /// time.
        /// </summary>
        private bool _IsFirst = true;
        private bool _IsFirstRun = true;

        /// <summary>
        /// Light red back colour for mandatory (Needed) cells that are still empty.
        /// </summary>
        private Color _NeededColor = Color.FromArgb(255, 160, 160);

        /// <summary>
        /// Source for LoadNew. When it is null, LoadNew does nothing.
        /// </summary>
        private SolroFen_GridHandler _gridHandler;

        public SolroFen_GridHandler GridHandler
        {
            get { return _gridHandler; }
            set { _gridHandler = value; }
        }

        public PitData PitData
        {
            get { return _pitData; }
            set
            {
                _pitData = value;
            }
        }


        public GridDescription GridDescription { get { return _GridDescription; } set { _GridDescription = value; } }

        /// <summary>
        /// Raised by evtRefControl_EvtOpenSelectDialog with the row's entity ID.
        /// </summary>
        public event DelegateNativeWrapperSelectEntityDialog EvtSelectEntityDialog;
        /// <summary>
        /// Forwards Ctrl+double-click requests from cells, with the entity ID of the data row
        /// added.
        /// </summary>
        public event DelegateNativeWrapperShowEntityDialog EvtShowEntityDialog;
        /// <summary>
        /// Raised after a cell's value has been written into PitData, carrying the row's entity ID
        /// and the attribute value to store.
        /// </summary>
        public event DelegateNativeWrapperUpdateAttribute EvtUpdateAttribute;

        public PitCellLoader(Grid grid)
        {
            _pGrid = grid;
        }
        /// <summary>
        /// Sizes the grid for the headers plus one row per PitData row, writes the header rows and
        /// fits column widths. It does not fill data cells; those come from AddNewGridRow or
        /// LoadNew.
        /// </summary>
        public void Load()
        {
            _pGrid.AutoSize = true;

            // The second and later calls turn _IsFirstRun off, which stops initial widths from
            // overriding measured ones.
            if (!_IsFirst)
            {
                _IsFirstRun = false;
            }
            _IsFirst = false;

            // Header row count: 1 without a time scale, 2 for MONTH_YEAR and 3 for
            // YEAR_MONTH_WEEK. A time scale with any other format leaves it at 0.
            int rowcount = 0;

            int columnCount = _GridDescription.ObjectColumnDescriptionList.Count +
                                _GridDescription.DataColumnDescriptionList.Count;

            if (_GridDescription.TimeScale != null)
            {
                if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                    rowcount = 2;
                else if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                    rowcount = 3;
            }
            else
                rowcount = 1;

            _pGrid.FixedRows = rowcount;



            // Counts the leading columns before the first TIMESCALE column. Example: TEXT, TEXT,
            // TIMESCALE stops at col 2 with idxFixedColumns 1, giving 2 fixed columns. If column 0
            // is TIMESCALE the value stays 0 and one column is still fixed.
            int idxFixedColumns = 0;
            for (int col = 0; col < columnCount; col++)
            {
                if (_GridDescription.GetColumnDescription(col).PitAttributeType == PitAttributeType.TIMESCALE)
                {
                    break;
                }
                idxFixedColumns = col;
            }

            _pGrid.FixedColumns = idxFixedColumns + 1;

            // One grid row per PitData row is reserved below the headers, although Load itself
            // leaves those rows empty.
            rowcount += _pitData._RowList.Count;
            _pGrid.Redim(rowcount, columnCount);

            //-----------------------------
            //Erste Zeile wird hier gesetzt
            int headerRow = 0;
            // Starts at -1 and is incremented before each use, so it runs continuously across
            // object columns and then data columns.
            int column = -1;

            //ObjectColumns
            for (int i = 0; i < _GridDescription.ObjectColumnDescriptionList.Count; i++)
            {
                column++;

                // The Grid indexer takes [row, column]; headerRow is the header row and column
                // walks the columns.
                _pGrid[headerRow, column] = GetColumnHeader(_GridDescription.ObjectColumnDescriptionList[i]);

                // Object column headers span all header rows, so they sit beside the stacked
                // time-scale headers.
                if (_GridDescription.TimeScale != null)
                {
                    if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                    {
                        _pGrid[headerRow, column].RowSpan = 3;
                    }
                    else if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                    {
                        _pGrid[headerRow, column].RowSpan = 2;
                    }
                }
            }

            //DataColumns
            int year_column_span = 0;
            // Each span counter holds how many consecutive time-scale columns share the current
            // label. prev_column_* points at the header cell that will receive that span.
            int week_column_span = 0;

            string headerText = "";
            SourceGrid.Cells.Cell prev_column_year = null;
            SourceGrid.Cells.Cell prev_column_week = null;

            if (_GridDescription.TimeScale != null)
            {
                if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                {

                    for (int i = 0; i < _GridDescription.DataColumnDescriptionList.Count; i++)
                    {
                        column++;

                        // A column's Ident is converted to an int and used as its position on the
                        // time scale when looking up labels.
                        if (_GridDescription.DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
                        {
                            //YEAR
                            headerText = _GridDescription.TimeScale.GetTimeLineItemFromLine(0,
                               Convert.ToInt32(_GridDescription.DataColumnDescriptionList[i].Ident));


                            // A new header cell is started only when the label differs from the
                            // previous one. Example: labels A, A, B give A span 1, then 2; on B,
                            // A's span is set to 2 and B starts at 1.
                            if ((prev_column_year == null) || (headerText != prev_column_year.Value.ToString()))
                            {
                                if (prev_column_year != null)
                                {
                                    prev_column_year.ColumnSpan = year_column_span;
                                }
                                _pGrid[headerRow, column] = GetColumnHeader(
                                _GridDescription.DataColumnDescriptionList[i], headerText);
                                year_column_span = 1;
                                prev_column_year = (Cell)_pGrid[headerRow, column];
                                // The label is stored as the cell's Value because the next
                                // comparison reads it back from there.
                                prev_column_year.Value = headerText;
                            }
                            else
                            {
                                year_column_span++;
                            }


                            //WEEK
                            headerText = _GridDescription.TimeScale.GetTimeLineItemFromLine(1,
                               Convert.ToInt32(_GridDescription.DataColumnDescriptionList[i].Ident));

                            // Week labels are grouped the same way as years, one row lower and
                            // with their own counters.
                            if ((prev_column_week == null) || (headerText != prev_column_week.Value.ToString()))
                            {
                                if (prev_column_week != null)
                                {
                                    prev_column_week.ColumnSpan = week_column_span;
                                }
                                _pGrid[headerRow + 1, column] = GetColumnHeader(
                                _GridDescription.DataColumnDescriptionList[i], headerText);
                                week_column_span = 1;
                                prev_column_week = (Cell)_pGrid[headerRow + 1, column];
                                prev_column_week.Value = headerText;
                            }
                            else
                            {
                                week_column_span++;
                            }

                            //Einzelne Spalte
                            _pGrid[headerRow + 2, column] = GetColumnHeader(_GridDescription.DataColumnDescriptionList[i]);

                        }
                        else
                        {
                            _pGrid[headerRow, column] = GetColumnHeader(_GridDescription.DataColumnDescriptionList[i]);
                            _pGrid[headerRow, column].RowSpan = 3;
                        }
                    }

                    // The last run of each label never meets a change, so its span is written
                    // after the loop. A run of 1 needs no span.
                    if ((year_column_span > 1) && (prev_column_year != null))
                    {
                        prev_column_year.ColumnSpan = year_column_span;
                    }
                    if ((week_column_span > 1) && (prev_column_week != null))
                    {
                        prev_column_week.ColumnSpan = week_column_span;
                    }
                    // After the header pass headerRow points at the first data row. It is set but
                    // not read later in this method.
                    headerRow = 3;
                }


                //--------------------------
                //2 Zeilen, nur Datum ohne W
                //--------------------------
                if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                {
                    for (int i = 0; i < _GridDescription.DataColumnDescriptionList.Count; i++)
                    {
                        column++;

                        if (_GridDescription.DataColumnDescriptionList[i].PitAttributeType == PitAttributeType.TIMESCALE)
                        {
                            //WEEK
                            headerText = _GridDescription.TimeScale.GetTimeLineItemFromLine(1,
                                Convert.ToInt32(_GridDescription.DataColumnDescriptionList[i].Ident));

                            // Same grouping as in the three-row layout: a changed label closes the
                            // previous span and opens a new header cell.
                            if ((prev_column_week == null) || (headerText != prev_column_week.Value.ToString()))
                            {
                                if (prev_column_week != null)
                                {
                                    prev_column_week.ColumnSpan = week_column_span;
                                }
                                _pGrid[headerRow, column] = GetColumnHeader(
                                _GridDescription.DataColumnDescriptionList[i], headerText);
                                week_column_span = 1;
                                prev_column_week = (Cell)_pGrid[headerRow, column];
                                prev_column_week.Value = headerText;
                            }
                            else
                            {
                                week_column_span++;
                            }

                            _pGrid[headerRow + 1, column] = GetColumnHeader(_GridDescription.DataColumnDescriptionList[i]);
                        }
                        else
                        {
                            _pGrid[headerRow, column] = GetColumnHeader(_GridDescription.DataColumnDescriptionList[i]);
                            _pGrid[headerRow, column].RowSpan = 2;
                        }
                    }

                    // Closes the final run of week labels, which the loop never closes itself.
                    if ((week_column_span > 1) && (prev_column_week != null))
                    {
                        prev_column_week.ColumnSpan = week_column_span;
                    }
                    headerRow = 2;
                }

            }
            else
            {

                // Without a time scale every data column gets one plain header in row 0.
                for (int i = 0; i < _GridDescription.DataColumnDescriptionList.Count; i++)
                {
                    column++;
                    _pGrid[headerRow, column] = GetColumnHeader(_GridDescription.DataColumnDescriptionList[i]);
                }
            }

            // Width fitting reads the header cells just written, so it must come after them.
            FitColumns();
        }

        /// <summary>
        /// Rebuilds the whole grid body from _gridHandler's row groups. Each group writes one group
        /// row and, unless it is collapsed, one grid row per entry in its GridRows. Cells are
        /// chosen by the column's attribute type.
        /// </summary>
        public void LoadNew()
        {
            // Always starts below three header rows, whatever the time-scale format.
            int gridRow = 3; //FixierteSpalten werden bei der Grid-Erstellung fest erstellt, jetzt muss es bis zur ersten Zeile gesucht werden

            if (_gridHandler == null)
            {
                return;
            }

            // Row count comes from the handler plus the three header rows. Redim keeps the column
            // count from the description.
            int rowcount = _gridHandler.GetRowsCount(false) + gridRow; //Header
            int columnCount = _GridDescription.ObjectColumnDescriptionList.Count +
                                _GridDescription.DataColumnDescriptionList.Count;

            _pGrid.Redim(rowcount, columnCount); //Fixierung der Spalten ist nie gegeben, ist aber auch nicht notwendig.

            for (int rowgroup = 0; rowgroup < _gridHandler.RowGroups.Count; rowgroup++)
            {
                //GroupCell
                //Eine Row befüllen
                for (int col_idx = 0; col_idx < _gridHandler.RowGroups[rowgroup].Row.CellList.Count; col_idx++)
                {
                    ColumnDescription cd = _GridDescription.GetColumnDescription(col_idx);

                    // Column 0 of a group row gets the collapse/expand cell, labelled with that
                    // cell's DisplayName.
                    if (col_idx == 0)
                    {
                        _pGrid[gridRow, col_idx] = new SolroFen_GridDisplayGroupCellCollapsed(
                                _gridHandler.RowGroups[rowgroup].Row.CellList[col_idx].Value.DisplayName,
                                _gridHandler.RowGroups[rowgroup].Row.CellList[col_idx]);

                        continue;
                    }


                    // Types with no case here, such as COMBOBOX in a group row, leave that grid
                    // cell unassigned.
                    switch (cd.PitAttributeType)
                    {
                        case PitAttributeType.TEXT:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupTextCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        case PitAttributeType.INT:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupTextCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        case PitAttributeType.DOUBLE:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupTextCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        case PitAttributeType.MULTILINETEXT:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupTextCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        case PitAttributeType.BOOL:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupCheckboxCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        case PitAttributeType.REFERENCE:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupReferenceCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd);
                            break;

                        // Calendar cells also receive their column index, presumably to locate
                        // their time-scale slot.
                        case PitAttributeType.TIMESCALE:
                            _pGrid[gridRow, col_idx] =
                                new SolroFen_GridDisplayGroupCalandarItemCell(_gridHandler.RowGroups[rowgroup].Row.CellList[col_idx], cd, col_idx);
                            break;
                    }
                }
                // The group row occupies one grid row whether or not it is collapsed.
                gridRow++;

                // Only expanded groups write their member rows; collapsed groups take just the
                // single group row.
                if (!_gridHandler.RowGroups[rowgroup].Collapsed) //Bei einer geschlossenen GroupRow nicht mehr die restlichen Daten anzeigen
                {
                    for (int row_idx = 0; row_idx < _gridHandler.RowGroups[rowgroup].GridRows.Count; row_idx++)
                    {
                        for (int col_idx = 0; col_idx < _gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList.Count; col_idx++)
                        {
                            // Column descriptions are looked up by position, so each CellList
                            // entry must line up with the grid column of the same index.
                            ColumnDescription cd = _GridDescription.GetColumnDescription(col_idx);

                            switch (cd.PitAttributeType)
                            {
                                case PitAttributeType.TEXT:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayTextCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));

                                    break;

                                case PitAttributeType.INT:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayTextCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));

                                    break;

                                case PitAttributeType.DOUBLE:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayTextCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));
                                    break;

                                case PitAttributeType.MULTILINETEXT:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayTextCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));
                                    break;

                                case PitAttributeType.REFERENCE:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayReferenceCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));
                                    break;

                                case PitAttributeType.COMBOBOX:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayComboboxCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));
                                    break;

                                case PitAttributeType.BOOL:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayCheckboxCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx));
                                    break;

                                // Time-scale data cells also receive the column index, like group
                                // calendar cells.
                                case PitAttributeType.TIMESCALE:
                                    _pGrid[gridRow, col_idx] =
                                        new SolroFen_GridDisplayCalandarItemCell(_gridHandler.RowGroups[rowgroup].GridRows[row_idx].CellList[col_idx], _GridDescription.GetColumnDescription(col_idx), col_idx);
                                    break;
                            }
                        }
                        gridRow++;
                    }
                }
            }
        }


        /// <summary>
        /// Shrinks the grid back to just its header rows, dropping all data and group rows. The row
        /// count uses the same rule as Load, so headers and columns stay in place.
        /// </summary>
        public void ClearCells()
        {
            int cntFixedRows = 0;

            int columnCount = _GridDescription.ObjectColumnDescriptionList.Count +
                                _GridDescription.DataColumnDescriptionList.Count;

            if (_GridDescription.TimeScale != null)
            {
                if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                    cntFixedRows = 2;
                else if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                    cntFixedRows = 3;
            }
            else
                cntFixedRows = 1;

            _pGrid.Redim(cntFixedRows, columnCount);
            _pGrid.Refresh();
        }


        /// <summary>
        /// Fits every data cell of one column, but only for columns with ContentWordWrap. It starts
        /// below the header rows, so headers are never resized.
        /// </summary>
        public void FitColumn(int index)
        {
            ColumnDescription cd = _GridDescription.GetColumnDescription(index);

            if (!cd.ContentWordWrap)
                return;

            SourceGrid.Cells.ICellVirtual[] cells_at_column = _pGrid.GetCellsAtColumn(index);

            // Header row count: 1 by default, 2 for MONTH_YEAR, 3 for YEAR_MONTH_WEEK.
            int rowstart = 1;

            if (_GridDescription.TimeScale != null)
            {
                if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                    rowstart = 2;
                else if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                    rowstart = 3;
            }

            for (int i = rowstart; i < cells_at_column.Length; i++)
            {
                FitCells((Cell)cells_at_column[i], cd);
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void FitRow(int index)
        {

        }

        /// <summary>
        /// Returns the tallest measured content height among the non-null cells of one row, as an
        /// int. Cells that GetCellContentSize does not measure count as 0.
        /// </summary>
        private int GetMaxRowHeight(int rowIndex)
        {
            SourceGrid.Cells.ICellVirtual[] cells_at_row = _pGrid.GetCellsAtRow(rowIndex);

            int height = 0;
            for (int j = 0; j < cells_at_row.Length; j++)
            {
                if (cells_at_row[j] != null)
                {
                    //description of every columns
                    ColumnDescription cd = _GridDescription.GetColumnDescription(j);
                    // Each cell is measured with the description of its own column index, which
                    // assumes cell j sits in grid column j.
                    SizeF s = GetCellContentSize((Cell)cells_at_row[j], cd);

                    if (s.Height > height)
                        height = (int)s.Height;
                }
            }
            return height;
        }

        /// <summary>
        /// Measures a cell's text in the column's data font. A width of -1 tells FitCells not to
        /// widen the column. TIMESCALE, BOOL, columns without ContentAutosize and null values
        /// return an empty size (0, 0).
        /// </summary>
        SizeF GetCellContentSize(Cell cell, ColumnDescription cd)
        {
            SizeF minSize = new SizeF();
            if (cd.PitAttributeType == PitAttributeType.TIMESCALE || cd.PitAttributeType == PitAttributeType.BOOL)
                return minSize;

            if (!cd.ContentAutosize)
                return minSize;

            if (cell.Value == null)
                return minSize;

            // On the first run, columns with an InitialColumnWidth keep that width, so the
            // measured width is discarded for them.
            bool keepMeasuredWidth = true;
            string text = cell.Value.ToString();


            if (cd.InitialColumnWidth > 0 && _IsFirstRun)
            {
                keepMeasuredWidth = false;
            }
            Graphics gr = this._pGrid.CreateGraphics();
            minSize = gr.MeasureString(text, cd.DefaultDataItemView.CellFont);

            // For wrapped text, the height is measured against the current column width. Example:
            // 300 px of text in a 100 px column measures about three lines tall.
            if (cd.ContentWordWrap)
            {
                minSize = gr.MeasureString(text, cd.DefaultDataItemView.CellFont,
                    cell.Column.Width);
            }
            gr.Dispose();

            // Width is dropped (-1) both when the initial width must stay and when text wraps,
            // because wrapped text should grow the row, not the column.
            if (keepMeasuredWidth == false)
            {
                minSize.Width = -1;
            }
            else if (cd.ContentWordWrap)
            {
                minSize.Width = -1;
            }

            return minSize;
        }

        /// <summary>
        /// Sets widths from header row 0. Object and non-time-scale data columns get their header
        /// text width + 10, unless on the first run an InitialColumnWidth &gt; 0 is used instead.
        /// Time-scale columns get a fixed width.
        /// </summary>
        private void FitColumns()
        {
            Graphics gr = _pGrid.CreateGraphics();

            // Always 0 here, so initial widths are used as configured.
            int add_size = 0;
            int index = -1;
            for (int i = 0; i < _GridDescription.ObjectColumnDescriptionList.Count; i++)
            {
                index++;
                // Reads row 0, which for object columns is the header cell written by Load.
                Cell cell = (Cell)_pGrid[0, index];
                bool resizeToContent = true;

                if (_IsFirstRun == true)
                {
                    if (_GridDescription.ObjectColumnDescriptionList[i].InitialColumnWidth > 0)
                    {
                        resizeToContent = false;
                        cell.Column.Width = _GridDescription.ObjectColumnDescriptionList[i].InitialColumnWidth + add_size;
                    }
                }

                // A header with a null value keeps its current width.
                if (cell.Value != null)
                {
                    if (resizeToContent == true)
                    {
                        cell.Column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
                        SizeF stringSize = gr.MeasureString(cell.Value.ToString(), _GridDescription.ObjectColumnDescriptionList[i].ColumnDescriptionView.CellFont);
                        cell.Column.Width = (int)stringSize.Width + 10;
                    }
                }
            }

            for (int i = 0; i < _GridDescription.DataColumnDescriptionList.Count; i++)
            {
                index++;
                // Non-time-scale data columns follow the same rule as object columns, reading
                // their header from row 0.
                if (_GridDescription.DataColumnDescriptionList[i].PitAttributeType != PitAttributeType.TIMESCALE)
                {
                    Cell cell = (Cell)_pGrid[0, index];
                    bool resizeToContent = true;

                    if (_IsFirstRun == true)
                    {
                        if (_GridDescription.DataColumnDescriptionList[i].InitialColumnWidth > 0)
                        { resizeToContent = false; cell.Column.Width = _GridDescription.DataColumnDescriptionList[i].InitialColumnWidth + add_size; }
                    }

                    if (cell.Value != null && resizeToContent == true)
                    {
                        cell.Column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
                        SizeF stringSize = gr.MeasureString(cell.Value.ToString(), _GridDescription.DataColumnDescriptionList[i].ColumnDescriptionView.CellFont);
                        cell.Column.Width = (int)stringSize.Width + 10;
                    }
                }
                else
                {
                    //Set static size for timescale columns
                    if (_GridDescription.TimeScale != null)
                    {
                        // Time-scale columns read their own header from the lowest header row,
                        // because rows above hold spanning labels.
                        int colindex = 0;
                        int timescale_column_width = 0;

                        // The single-period header is on row 2 in YEAR_MONTH_WEEK and on row 1 in
                        // MONTH_YEAR, below the year span. Width falls back to 25 px when no
                        // initial width is set.
                        if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.YEAR_MONTH_WEEK)
                        {
                            colindex = 2;
                            timescale_column_width = _GridDescription.GetTimeScaleColumn().InitialColumnWidth;
                            if (timescale_column_width <= 0)
                                timescale_column_width = 25;

                        }
                        else if (_GridDescription.TimeScale.ScaleFormat == TimeScaleFormat.MONTH_YEAR)
                        {
                            colindex = 1;
                            timescale_column_width = _GridDescription.GetTimeScaleColumn().InitialColumnWidth;
                            if (timescale_column_width <= 0)
                                timescale_column_width = 25;

                        }

                        // The fixed width is only applied when that header cell has a value. In
                        // any other format colindex stays 0.
                        Cell cell = (Cell)_pGrid[colindex, index];

                        if (cell.Value != null)
                        {
                            cell.Column.AutoSizeMode = SourceGrid.AutoSizeMode.None;
                            SizeF stringSize = gr.MeasureString(cell.Value.ToString(), _GridDescription.DataColumnDescriptionList[i].ColumnDescriptionView.CellFont);
                            cell.Column.Width = timescale_column_width;
                        }
                    }


                }
            }

            gr.Dispose();
        }

        /// <summary>
        /// Widens the column when the measured text is wider than it (text width + 5, or + 30 for
        /// REFERENCE). It then sets the row height to the tallest cell in the row + 5 (+ 0 for
        /// REFERENCE). Example: 120 px of text in a 100 px column gives 125 px.
        /// </summary>
        private void FitCells(Cell cell, ColumnDescription cd)
        {
            int widthSpace = 5;

            SizeF size = GetCellContentSize(cell, cd);
            // A width of -1 means the column must not grow. Any zero-size result also fails the
            // width comparison, so it never widens anything.
            if (size.Width >= 0)
            {

                if (cd.PitAttributeType == PitAttributeType.REFERENCE)
                    widthSpace = 30;

                if (cell.Column.Width < (int)size.Width)
                {
                    cell.Column.Width = (int)size.Width + widthSpace;
                }
            }

            // The 30 px extra for REFERENCE applies to width only, so its height gets no padding.
            if (cd.PitAttributeType == PitAttributeType.REFERENCE)
                widthSpace = 0;

            // The row height is recomputed from all cells, so one short cell never shrinks a row
            // that a taller neighbour needs.
            cell.Row.Height = GetMaxRowHeight(cell.Row.Index) + widthSpace;
        }

        /// <summary>
        /// Creates the cell for one column of a data row, with its editor and controllers chosen by
        /// the column's type, places it in the grid and fits it. Types without a case, such as
        /// MULTILINETEXT, get a plain read-only cell showing the value's ToString.
        /// </summary>
        private void AddGridCell(int gridRowPosition, int colPosition, PitDataRow row)
        {
            ColumnDescription cd = _GridDescription.GetColumnDescription(colPosition);
            // Controllers store this PitData index, not the grid row, so later edits find the data
            // row even after grid rows shift.
            int dataRowPosition = _pitData._RowList.IndexOf(row);

            //editor für a.Type erzeugen.
            switch (cd.PitAttributeType)
            {
                case PitAttributeType.REFERENCE:
                    _pGrid[gridRowPosition, colPosition] =
                        GetReferenceControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;

                case PitAttributeType.TEXT:
                    _pGrid[gridRowPosition, colPosition] =
                        GetTextEditControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;
                case PitAttributeType.INT:
                    _pGrid[gridRowPosition, colPosition] =
                        GetTextEditControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;
                case PitAttributeType.DOUBLE:
                    _pGrid[gridRowPosition, colPosition] =
                        GetTextEditControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;
                case PitAttributeType.BOOL:
                    _pGrid[gridRowPosition, colPosition] =
                        GetCheckBoxControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;
                case PitAttributeType.COMBOBOX:
                    _pGrid[gridRowPosition, colPosition] =
                        GetComboBoxControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;
                case PitAttributeType.TIMESCALE:
                    _pGrid[gridRowPosition, colPosition] =
                        GetTimeScaleControl(dataRowPosition, colPosition, cd, row._ColList[colPosition]);
                    break;

                // The fallback text comes from the PitAttributeValue itself, not from its Value.
                default:
                    Cell newCell = new Cell(_pitData._RowList[dataRowPosition]._ColList[colPosition].ToString());
                    _pGrid[gridRowPosition, colPosition] = newCell;
                    break;
            }

            // Fitting happens after every cell, so the row height always follows the tallest cell
            // placed so far.
            FitCells((Cell)_pGrid[gridRowPosition, colPosition], cd);
        }
        /// <summary>
        /// Writes a full data row at a grid row. When adding, CheckGroup may first put a group row
        /// at gridRowPosition and return 1, pushing the data row down one. Column 0 gets a row
        /// header numbered from 1, and the remaining columns get cells from AddGridCell.
        /// </summary>
        private void AddOrUpdateGridRow(int gridRowPosition, int dataRowPosition, bool update = false)
        {
            int newGridRowPosition;
            // Updates skip grouping, since the group row already exists above an existing row.
            if (!update)
            {
                // Example: adding data row 4 at grid row 10 when its group value differs from row
                // 3 gives a group row at 10 and the data at 11.
                newGridRowPosition = CheckGroup(dataRowPosition, gridRowPosition);
                if (newGridRowPosition > 0)
                {
                    gridRowPosition = gridRowPosition + newGridRowPosition;
                }
            }

            int col_idx = -1;


            // Loops over the data row's columns; each grid column is matched to the data column of
            // the same index.
            for (int colpos = 0; colpos < _pitData._RowList[dataRowPosition]._ColList.Count; colpos++)
            {
                col_idx++;
                ColumnDescription cd = _GridDescription.GetColumnDescription(col_idx);
                //RowHeader

                if (col_idx == 0)
                {
                    // The row header shows the 1-based PitData position, e.g. data row 0 is
                    // labelled "1", and carries a reference to the data row.
                    _pGrid[gridRowPosition, col_idx] = GetRowHeader(cd,
                        _pitData._RowList[dataRowPosition], (dataRowPosition + 1).ToString());
                    // Forces column 0 to 30 px on every row written, overriding any earlier
                    // fitting of that column.
                    _pGrid[gridRowPosition, col_idx].Column.Width = 30;
                    continue;
                }

                if (cd != null)
                {
                    AddGridCell(gridRowPosition, col_idx, _pitData._RowList[dataRowPosition]);
                }

            }

            //Set Positions
            _pitData._RowList[dataRowPosition]._GridRow = gridRowPosition;

            // Scrolls the new or updated row into view at column 1, next to the row header.
            _pGrid.ShowCell(new SourceGrid.Position(gridRowPosition, 1), false);
        }

        /// <summary>
        /// Rebuilds one cell in place. The old cell object, with its controllers, is replaced.
        /// </summary>
        public void UpdateGridCell(int gridRow, int gridCol, PitDataRow row)
        {
            AddGridCell(gridRow, gridCol, row);
        }

        /// <summary>
        /// Rewrites an existing row at a known grid position without group checks. The data
        /// position is found by reference in _RowList.
        /// </summary>
        public void UpdateGridRow(PitDataRow row, int gridPosition)
        {
            int dataPosition = _pitData._RowList.IndexOf(row);
            AddOrUpdateGridRow(gridPosition, dataPosition, true);
        }

        /// <summary>
        /// Appends one grid row and fills it. If a group row is needed, AddRowGroup grows the grid
        /// by one more row. Example: 5 rows become 6, the group goes to row 5 and the data to row
        /// 6.
        /// </summary>
        public void AddNewGridRow(int dataRowPosition)
        {
            _pGrid.Redim(_pGrid.RowsCount + 1, _pGrid.ColumnsCount);
            AddOrUpdateGridRow(_pGrid.RowsCount - 1, dataRowPosition);
        }

        /// <summary>
        /// Same as the int overload, with the data position found by reference in _RowList.
        /// </summary>
        public void AddNewGridRow(PitDataRow row)
        {
            int dataRowPosition = _pitData._RowList.IndexOf(row);
            _pGrid.Redim(_pGrid.RowsCount + 1, _pGrid.ColumnsCount);
            AddOrUpdateGridRow(_pGrid.RowsCount - 1, dataRowPosition);
        }

        /// <summary>
        /// Removes only the grid row; the PitData list and the _GridRow positions stored on other
        /// rows are not changed here.
        /// </summary>
        public void RemoveGridRow(int rowGridPosition)
        {
            _pGrid.Rows.Remove(rowGridPosition);
        }

        /// <summary>
        /// Cell showing the attribute's DisplayName, edited with a combo box holding the column's
        /// ComboBoxItems after a double-click. Changes are reported through a data-changed
        /// controller.
        /// </summary>
        public Cell GetComboBoxControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {

            PitAttributeValue pav = (PitAttributeValue)value;

            Cell c = new Cell(pav.DisplayName);
            SourceGrid.Cells.Views.Cell view = (SourceGrid.Cells.Views.Cell)c.View;

            SourceGrid.Cells.Editors.ComboBox editComboBox =
                new SourceGrid.Cells.Editors.ComboBox(typeof(string), cd.ComboBoxItems, true);
            editComboBox.EditableMode = EditableMode.DoubleClick;
            c.Editor = editComboBox;

            view.BackColor = cd.DefaultDataItemView.BackColor;
            view.ForeColor = cd.DefaultDataItemView.ForeColor;
            c.View = view;

            EventOverloadsControl_OnDataChanged eventOverloads =
                new EventOverloadsControl_OnDataChanged(dataRow, dataCol, cd);
            eventOverloads.EvtOnValueChanged += new DelegateCellValueChanged(evtValueChanged_EvtOnValueChanged);
            eventOverloads.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(evtValueChanged_EvtShowEntityDialog);
            c.AddController(eventOverloads);
            return c;
        }

        /// <summary>
        /// Check box cell whose state comes from pav.Value, cast to bool. A null value starts
        /// unchecked. Toggling reports the change through the data-changed controller.
        /// </summary>
        public Cell GetCheckBoxControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {
            bool checked_value = false;
            PitAttributeValue pav = (PitAttributeValue)value;

            // A non-null Value must be a bool, or the cast throws.
            if (pav.Value != null)
            { checked_value = (bool)pav.Value; }

            SourceGrid.Cells.CheckBox c = new SourceGrid.Cells.CheckBox("", checked_value);
            SourceGrid.Cells.Views.CheckBox view = (SourceGrid.Cells.Views.CheckBox)c.View;

            view.BackColor = cd.DefaultDataItemView.BackColor;
            view.ForeColor = cd.DefaultDataItemView.ForeColor;
            c.View = view;

            EventOverloadsControl_OnDataChanged eventOverloads =
                new EventOverloadsControl_OnDataChanged(dataRow, dataCol, cd);
            eventOverloads.EvtOnValueChanged += new DelegateCellValueChanged(evtValueChanged_EvtOnValueChanged);
            eventOverloads.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(evtValueChanged_EvtShowEntityDialog);
            c.AddController(eventOverloads);
            return c;
        }

        /// <summary>
        /// Cell edited with a date-time picker on a single click, starting from pav.Value when one
        /// is set. Changes go through the same data-changed controller as the other editable cells.
        /// </summary>
        public Cell GetDateTimePickerControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {
            Cell c = new Cell();
            PitAttributeValue pav = (PitAttributeValue)value;
            if (pav.Value != null)
            {
                c.Value = pav.Value;
            }

            SourceGrid.Cells.Editors.DateTimePicker editDateTime = new SourceGrid.Cells.Editors.DateTimePicker();
            editDateTime.EditableMode = EditableMode.SingleClick;
            c.Editor = editDateTime;
            SourceGrid.Cells.Views.Cell view = (SourceGrid.Cells.Views.Cell)c.View;


            view.BackColor = cd.DefaultDataItemView.BackColor;
            view.ForeColor = cd.DefaultDataItemView.ForeColor;
            c.View = view;

            EventOverloadsControl_OnDataChanged eventOverloads =
                new EventOverloadsControl_OnDataChanged(dataRow, dataCol, cd);
            eventOverloads.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(evtValueChanged_EvtShowEntityDialog);
            eventOverloads.EvtOnValueChanged += new DelegateCellValueChanged(evtValueChanged_EvtOnValueChanged);
            c.AddController(eventOverloads);

            return c;
        }


        /// <summary>
        /// Text cell that opens an editor on double-click. It is multiline when the column says so,
        /// read-only columns cannot be edited, numbers are right-aligned, and mandatory empty cells
        /// are shown in _NeededColor.
        /// </summary>
        public Cell GetTextEditControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {
            string cell_value = "";
            PitAttributeValue pav = (PitAttributeValue)value;

            if (pav.Value != null)
            { cell_value = pav.Value.ToString(); }

            Cell c = new Cell(cell_value);
            // The editor works on strings, so INT and DOUBLE values reach the controller as text
            // and are filtered there.
            SourceGrid.Cells.Editors.TextBox editControl = new SourceGrid.Cells.Editors.TextBox(typeof(string));
            editControl.Control.Multiline = cd.MultilineText;
            editControl.EditableMode = EditableMode.DoubleClick;

            editControl.EnableEdit = !cd.Readonly;

            c.Editor = editControl;
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.WordWrap = cd.ContentWordWrap;

            if (cd.PitAttributeType == PitAttributeType.INT || cd.PitAttributeType == PitAttributeType.DOUBLE)
            {
                view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
            }

            view.BackColor = cd.DefaultDataItemView.BackColor;
            // The needed colour is only chosen here from the starting value. Later changes are
            // recoloured in evtValueChanged_EvtOnValueChanged.
            if (cd.Needed)
            {
                if (cell_value == "")
                    view.BackColor = _NeededColor;
            }

            view.ForeColor = cd.DefaultDataItemView.ForeColor;
            c.View = view;

            EventOverloadsControl_OnDataChanged eventOverloads =
                new EventOverloadsControl_OnDataChanged(dataRow, dataCol, cd);
            eventOverloads.EvtOnValueChanged += new DelegateCellValueChanged(evtValueChanged_EvtOnValueChanged);
            eventOverloads.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(evtValueChanged_EvtShowEntityDialog);
            c.AddController(eventOverloads);

            return c;
        }

        /// <summary>
        /// Group header cell whose colours come from _GridDescription.GroupViewList[groupIdx]. A
        /// missing list or an index out of range falls back to a built-in black, white and Arial 9
        /// view.
        /// </summary>
        public Cell GetRowGroupCell(int groupIdx, GridDescription gridDescription, string value = "")
        {
            Cell c = new Cell(value);
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();

            PitItemView gridDescriptionDefaultDataItemView = new PitItemView(Color.Black, Color.White, new Font("Arial", 9.0f)); 
            if ((_GridDescription.GroupViewList != null) && (_GridDescription.GroupViewList.Length > groupIdx) && (groupIdx >= 0))
                gridDescriptionDefaultDataItemView = _GridDescription.GroupViewList[groupIdx];

            view.BackColor =gridDescriptionDefaultDataItemView.BackColor;
            view.ForeColor = gridDescriptionDefaultDataItemView.ForeColor;

            c.View = view;

            return c;

        }
        /// <summary>
        /// Row header cell showing value and holding a reference to the data row, so the row can be
        /// found from the grid.
        /// </summary>
        public RowHeader GetRowHeader(ColumnDescription columnDescription, PitDataRow dataRow, string value)
        {
            SolroFen_Row rowHeader = new SolroFen_Row(value) { DataRow = dataRow };
            return rowHeader;
        }

        /// <summary>
        /// Column header with sorting turned off, a solid background in the column's header
        /// colours, the header font and bottom-centre text. An empty value falls back to the
        /// column's DisplayName, as used for ordinary headers. Time-scale span headers pass their
        /// label instead.
        /// </summary>
        public SourceGrid.Cells.ColumnHeader GetColumnHeader(ColumnDescription columnDescription, string value = "")
        {
            string val = "";

            if (value == "")
                val = columnDescription.DisplayName;
            else
                val = value;

            SourceGrid.Cells.ColumnHeader columnHeader = new SourceGrid.Cells.ColumnHeader(val);
            SourceGrid.Cells.Views.ColumnHeader vHeader = new SourceGrid.Cells.Views.ColumnHeader();
            vHeader.WordWrap = columnDescription.DisplayNameWordWrap;

            // Clicking the header would otherwise sort rows and break the fixed row-to-data
            // mapping.
            columnHeader.AutomaticSortEnabled = false;

            vHeader.Font = columnDescription.ColumnDescriptionView.CellFont;

            DevAge.Drawing.VisualElements.ColumnHeader vBackground = new DevAge.Drawing.VisualElements.ColumnHeader();
            vBackground.BackColor = columnDescription.ColumnDescriptionView.BackColor;
            vBackground.BackgroundColorStyle = DevAge.Drawing.BackgroundColorStyle.Solid;

            vHeader.Background = vBackground;
            vHeader.BackColor = columnDescription.ColumnDescriptionView.BackColor;
            vHeader.ForeColor = columnDescription.ColumnDescriptionView.ForeColor;
            vHeader.TextAlignment = DevAge.Drawing.ContentAlignment.BottomCenter;
            columnHeader.View = vHeader;

            return columnHeader;
        }

        /// <summary>
        /// Read-only reference cell showing DisplayName in a ReferenceControlView, with
        /// _NeededColor when it is mandatory and DisplayName is "". No controller is attached, so
        /// changes to it are not reported through EvtOnValueChanged.
        /// </summary>
        public Cell GetReferenceControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {
            PitAttributeValue pav = (PitAttributeValue)value;

            string itemValue = "";

            if (pav.Value != null)
            { itemValue = (string)pav.Value; }

            Cell c = new Cell(pav.DisplayName);

            ReferenceControlView refControlview = new ReferenceControlView();
            if (cd.Needed)
            {
                if (pav.DisplayName == "")
                    refControlview.BackColor = _NeededColor;
            }

            c.View = refControlview;
            return c;
        }

        /// <summary>
        /// Passes a cell's dialog request on with the row's entity ID. row is a PitData index, as
        /// stored by the controller.
        /// </summary>
        private void evtValueChanged_EvtShowEntityDialog(int row, int col, string pitRowID, PitAttributeValue value)
        {
            if (EvtShowEntityDialog != null)
                EvtShowEntityDialog(row, col, _pitData._RowList[row]._pitEntityID, null);
        }


        /// <summary>
        /// Passes a select-dialog request on with the row's entity ID.
        /// </summary>
        private void evtRefControl_EvtOpenSelectDialog(int row, int col, string pitRowID)
        {
            if (EvtSelectEntityDialog != null)
                EvtSelectEntityDialog(row, col, _pitData._RowList[row]._pitEntityID);
        }

        /// <summary>
        /// Darkens a colour to 90% per channel, with fractions dropped and alpha set to opaque.
        /// Example: (200, 100, 50) becomes (180, 90, 45).
        /// </summary>
        private Color GetDisableColor(Color color)
        {
            double red = color.R * 0.9;
            double green = color.G * 0.9;
            double blue = color.B * 0.9;

            return Color.FromArgb((int)red, (int)green, (int)blue);
        }

        /// <summary>
        /// Cell for one period of the time scale. Its back colour comes from the menu entry whose
        /// Item equals the cell text, and it is darkened and locked when the period has passed. It
        /// gets two controllers: one for the appointment menu and clicks, and one that reports
        /// value changes.
        /// </summary>
        public Cell GetTimeScaleControl(int dataRow, int dataCol, ColumnDescription cd, object value)
        {
            string cell_value = "";

            PitAttributeValue pav = (PitAttributeValue)value;

            if (pav.Value != null)
            { cell_value = (string)pav.Value; }

            Cell c = new Cell(cell_value);

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();

            view.BackColor = cd.DefaultDataItemView.BackColor;
            // Every matching entry is applied in turn, so the last entry with the same Item
            // decides the colour.
            if (cd.AppointItemContextMenu != null)
            {
                foreach (AppointmentContextMenuItem menuItem in cd.AppointItemContextMenu)
                {
                    if (cell_value == menuItem.Item)
                    {
                        view.BackColor = menuItem.BackColor;
                    }
                }
            }

            view.ForeColor = cd.DefaultDataItemView.ForeColor;
            view.Font = cd.DefaultDataItemView.CellFont;

            view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;

            bool isDisabled = false;
            // A period counts as passed when now is later than its start date in _DateTimeList at
            // index Ident.
            if (_GridDescription.DisablePassedItems == true)
            {
                int ident = Convert.ToInt32(_GridDescription.GetColumnDescription(dataCol).Ident);

                DateTime dtFrom = new DateTime();

                // An Ident outside the list leaves dtFrom at DateTime.MinValue, so such a column
                // is always treated as passed.
                if (ident >= 0 && ident < _GridDescription.TimeScale._DateTimeList.Count)
                {
                    dtFrom = _GridDescription.TimeScale._DateTimeList[ident];
                }

                if (DateTime.Now > dtFrom)
                {
                    isDisabled = true;
                    view.BackColor = GetDisableColor(view.BackColor);
                }
            }
            c.View = view;

            // The time-scale controller is added first, so its click and menu handling runs before
            // the data-changed controller sees the resulting value.
            EventOverloadsTimeScaleControl timeScaleControl = new EventOverloadsTimeScaleControl(cd, c, _pitData._RowList[dataRow], isDisabled);
            c.AddController(timeScaleControl);

            EventOverloadsControl_OnDataChanged eventOverloads =
                new EventOverloadsControl_OnDataChanged(dataRow, dataCol, cd);

            eventOverloads.EvtOnValueChanged += new DelegateCellValueChanged(evtValueChanged_EvtOnValueChanged);
            eventOverloads.EvtShowEntityDialog += new DelegateNativeWrapperShowEntityDialog(evtValueChanged_EvtShowEntityDialog);
            c.AddController(eventOverloads);

            return c;
        }
        /// <summary>
        /// Central handler for every reported cell change. It recolours mandatory cells, clears the
        /// selection, stores the value in PitData and raises EvtUpdateAttribute. Time-scale changes
        /// send a new attribute holding the period's start date; other changes refit the cell and
        /// send the stored attribute.
        /// </summary>
        void evtValueChanged_EvtOnValueChanged(SourceGrid.CellContext sender, int dataRow, int dataCol, object value)
        {
            //Mandatory Color
            ColumnDescription cd = _GridDescription.GetColumnDescription(dataCol);
            // A mandatory cell gets its default colour back once it holds non-empty text, and
            // _NeededColor when it is empty again.
            if (cd.Needed == true)
            {
                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                {
                    SourceGrid.Cells.Views.Cell view = (SourceGrid.Cells.Views.Cell)sender.Cell.View;
                    view.BackColor = _GridDescription.GetColumnDescription(dataCol).DefaultDataItemView.BackColor;
                }
                else
                {
                    SourceGrid.Cells.Views.Cell view = (SourceGrid.Cells.Views.Cell)sender.Cell.View;
                    view.BackColor = _NeededColor;
                }
            }

            // The selection is cleared before the data changes.
            _pGrid.Selection.ResetSelection(false);

            // The raw reported value, always a string from the controller, replaces the
            // attribute's Value.
            _pitData._RowList[dataRow]._ColList[dataCol].Value = value;

            if (cd.PitAttributeType == PitAttributeType.TIMESCALE)
            {
                // As in GetTimeScaleControl, an Ident outside _DateTimeList leaves dtFrom at
                // DateTime.MinValue.
                int ident = Convert.ToInt32(cd.Ident);

                DateTime dtFrom = new DateTime();

                if (ident >= 0 && ident < _GridDescription.TimeScale._DateTimeList.Count)
                {
                    dtFrom = _GridDescription.TimeScale._DateTimeList[ident];
                }

                // The update carries the cell text as DisplayName and the period's start date, as
                // text, as Value, instead of the stored attribute.
                PitAttributeValue pav = new PitAttributeValue();
                pav.DisplayName = value.ToString();
                pav.Value = dtFrom.ToString();


                if (EvtUpdateAttribute != null)
                    EvtUpdateAttribute(dataRow, dataCol, _pitData._RowList[dataRow]._pitEntityID, pav);
            }
            else
            {

                // Refits so the new text can widen the column or grow the row before the update is
                // sent.
                FitCells((Cell)sender.Cell,
                    _GridDescription.GetColumnDescription(dataCol));

                if (EvtUpdateAttribute != null)
                    EvtUpdateAttribute(dataRow, dataCol, _pitData._RowList[dataRow]._pitEntityID,
                       _pitData._RowList[dataRow]._ColList[dataCol]);
            }
        }

        /// <summary>
        /// Text used for grouping and group labels: DisplayName for COMBOBOX and REFERENCE,
        /// otherwise Value.ToString(). A null attribute or null Value gives "".
        /// </summary>
        public string GetCellTextFromDataColumn(PitAttributeValue pav, PitAttributeType type)
        {
            if (pav == null)
            {
                return string.Empty;
            }
            if ((type == PitAttributeType.COMBOBOX) || (type == PitAttributeType.REFERENCE))
            {
                return pav.DisplayName;
            }
            else
            {
                if (pav.Value != null)
                    return pav.Value.ToString();
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Appends a grid row and writes a group header at gridPosition, which callers pass as the
        /// row just appended. With GroupDisplayColumns set, the listed columns' texts fill columns
        /// 1..n and one empty cell spans the rest. Otherwise a single cell spans the whole row with
        /// the group column's text.
        /// </summary>
        public void AddRowGroup(int dataRowPosition, int gridPosition, int groupColumn, int groupIndex)
        {
            if ((this._GridDescription.GroupDisplayColumns != null) && (this._GridDescription.GroupDisplayColumns.Length > 0))
            {
                //für jede Spalte die anzeigen soll holen
                this._pGrid.Redim(_pGrid.RowsCount + 1, _pGrid.ColumnsCount);

                // Column 0 stays an empty group cell in this layout, beside the row-header column.
                _pGrid[gridPosition, 0] = GetRowGroupCell(groupIndex, this._GridDescription, "");

                int lastColSpan = 0;
                // Display text i goes into grid column i + 1, not into the column it came from.
                for (int i = 0; i < _GridDescription.GroupDisplayColumns.Length; i++)
                {
                    string cellText = GetCellTextFromDataColumn(this._pitData._RowList[dataRowPosition]._ColList[this._GridDescription.GroupDisplayColumns[i]],
                        this._GridDescription.GetColumnDescription(this._GridDescription.GroupDisplayColumns[i]).PitAttributeType);

                    _pGrid[gridPosition, i+1] = GetRowGroupCell(groupIndex, this._GridDescription, cellText);
                    lastColSpan = i+1;
                }
                // Example: 10 columns and 2 display columns put the texts in columns 1 and 2, and
                // the filler at column 3 spans 10 - 2 - 1 = 7 columns, up to column 9.
                _pGrid[gridPosition, lastColSpan + 1] = GetRowGroupCell(groupIndex, _GridDescription, "");
                _pGrid[gridPosition, lastColSpan + 1].ColumnSpan = 
                    _GridDescription.ObjectColumnDescriptionList.Count + 
                    _GridDescription.DataColumnDescriptionList.Count - 
                    lastColSpan - 1;
            }
            else
            {
                string val = "";
                // A group column outside the row gives an empty label instead of an exception.
                if ((groupColumn >= 0) && (groupColumn < this._pitData._RowList[dataRowPosition]._ColList.Count))
                {
                    val = GetCellTextFromDataColumn(
                        this._pitData._RowList[dataRowPosition]._ColList[groupColumn],
                        this._GridDescription.GetColumnDescription(groupColumn).PitAttributeType);
                }

                this._pGrid.Redim(_pGrid.RowsCount + 1, _pGrid.ColumnsCount);

                _pGrid[gridPosition, 0] = GetRowGroupCell(groupIndex, _GridDescription, val);
                _pGrid[gridPosition, 0].ColumnSpan = _GridDescription.ObjectColumnDescriptionList.Count +
                                                     _GridDescription.DataColumnDescriptionList.Count;
            }
        }

        /// <summary>
        /// Fills valPrev and valCurrent with the group column's text for the rows at
        /// dataRowPosition - 1 and dataRowPosition. An invalid position or column, or a null Value,
        /// leaves that ref unchanged, so callers must start both at the same value.
        /// </summary>
        public void GetGroupCompareValues(ref string valPrev, ref string valCurrent, int dataRowPosition, int groupColumn)
        {
            if ((dataRowPosition > 0) && (dataRowPosition < this._pitData._RowList.Count))
            {
                PitDataRow actualRow = this._pitData._RowList[dataRowPosition - 1];
                PitDataRow newRow = this._pitData._RowList[dataRowPosition];

                if ((groupColumn >= 0) && (groupColumn < actualRow._ColList.Count))
                {
                    // COMBOBOX and REFERENCE columns are compared by DisplayName, matching the
                    // text AddRowGroup shows.
                    if ((this._GridDescription.GetColumnDescription(groupColumn).PitAttributeType == PitAttributeType.COMBOBOX) ||
                        (this._GridDescription.GetColumnDescription(groupColumn).PitAttributeType == PitAttributeType.REFERENCE))
                    {
                        valPrev = actualRow._ColList[groupColumn].DisplayName;
                        valCurrent = newRow._ColList[groupColumn].DisplayName;
                    }
                    else
                    {
                        PitAttributeValue pavActual = actualRow._ColList[groupColumn];
                        PitAttributeValue pavNew = newRow._ColList[groupColumn];
                        // With two null Values both refs keep their "" starting value, so the rows
                        // count as the same group.
                        if (pavActual.Value != null)
                        {
                            valPrev = pavActual.Value.ToString();
                        }

                        if (pavNew.Value != null)
                        {
                            valCurrent = pavNew.Value.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of rows it inserted, 0 or 1. Row 0 always starts a group; later rows
        /// start one only when their group text differs from the previous row's. Without
        /// GroupColumns it does nothing.
        /// </summary>
        public int CheckGroup(int dataRow, int gridRow)
        {

            if ((_GridDescription.GroupColumns == null) || (_GridDescription.GroupColumns.Length == 0))
            {
                return 0;
            }
            int group_idx = 0;
            // Only the first entry of GroupColumns is used, and its ItemID is taken as the data
            // column index.
            int group_colpos = Convert.ToInt32(_GridDescription.GroupColumns[group_idx].ItemID);

            if (dataRow == 0)
            {
                //Erste muss anders gehandelt werden
                AddRowGroup(dataRow, gridRow, group_colpos, group_idx);
                return 1;
            }

            string prevValue = string.Empty;
            string newValue = string.Empty;


            // Compares this row with the previous PitData row, not with the previous grid row, so
            // rows must be added in list order for grouping to match.
            GetGroupCompareValues(ref prevValue, ref newValue, dataRow, group_colpos);

            if (prevValue != newValue)
            {
                AddRowGroup(dataRow, gridRow, group_colpos, group_idx);
                return 1;
            }

            // Same group as the previous row, so no header is added and the data row stays at the
            // given grid position.
            return 0;
        }
    }
}
