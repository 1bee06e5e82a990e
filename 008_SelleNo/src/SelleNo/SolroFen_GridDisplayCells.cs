/*
 * Display cells for the group rows and data rows that the cell loader builds. Each constructor
 * copies back color, fore color and font from the column's default view or the group view, sets an
 * editor where the cell can be edited, and attaches a controller. The controller's events are
 * passed on to the handler found through GridCell.PidGridRow.RowGroup.Handler: value changes to
 * GridCellValueChanged, clicks on reference symbols to OpenSelectEntityDialog, and collapsing to
 * InvalidateGrid. Required data cells with an empty display name are drawn in NeededColor.
 * Calendar cells take color and text from the column's appointment menu and the description's
 * class views and may be disabled for past periods.
 */
using System;
using System.Drawing;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    /// <summary>
    /// Spalte 0 einer Gruppenzeile: zeigt auf/zu und klappt die Gruppe beim Klick um.
    /// </summary>
    public class SolroFen_GridDisplayGroupCellCollapsed : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupCellCollapsed(string text, SolroFen_GridCell gridCell)
            : base(text, gridCell)
        {
            // No column description is passed, so the cell takes the first group view or, lacking
            // one, a new default PitItemView.
            PitItemView defaultView = GroupView(GridCell);

            // "True" = Gruppe offen, "False" = zugeklappt (GroupHeaderControlView)
            Value = (!GridCell.PidGridRow.RowGroup.Collapsed).ToString();

            GroupHeaderControlView view = new GroupHeaderControlView();
            view.BackColor = defaultView.BackColor;
            view.ForeColor = defaultView.ForeColor;
            view.Font = defaultView.CellFont;
            View = view;

            // The controller raises the update event; the handler only redraws, and the groups
            // stay as they are.
            EventOverloadsColapsedGroupCell eventOverload = new EventOverloadsColapsedGroupCell();
            eventOverload.EvtDelegateUpdateGrid += new DelegateUpdateGridNew(eventOverload_EvtDelegateUpdateGrid);
            AddController(eventOverload);
        }

        void eventOverload_EvtDelegateUpdateGrid()
        {
            // Neu zeichnen ohne neu zu gruppieren, sonst ginge der Zustand Collapsed verloren
            GridCell.PidGridRow.RowGroup.Handler.InvalidateGrid();
        }

        /// <summary>
        /// Darstellung einer Gruppenzeile: die erste Gruppenansicht, sonst die Standardansicht der Spalte.
        /// </summary>
        internal static PitItemView GroupView(SolroFen_GridCell gridCell, ColumnDescription cd = null)
        {
            // Order of choice: the first entry of GroupViewList whatever the column, then the
            // column's default view, then a new PitItemView; e.g. with an empty list and no cd the
            // last one is used.
            PitItemView[] groupViewList = gridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            if (groupViewList != null && groupViewList.Length > 0)
                return groupViewList[0];
            if (cd != null)
                return cd.DefaultDataItemView;
            return new PitItemView();
        }
    }

    /// <summary>
    /// Text-, Zahl- oder mehrzeilige Zelle einer Gruppenzeile; editierbar, wenn SetGroupHeaderEditable.
    /// </summary>
    public class SolroFen_GridDisplayGroupTextCell : SolroFen_GridDisplayItem
    {
        /// <summary>
        /// Shows the group's display name; a TextBox editor is added only if the column sets
        /// SetGroupHeaderEditable, while the value-change controller is attached either way.
        /// </summary>
        public SolroFen_GridDisplayGroupTextCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.DisplayName, gridCell)
        {
            ColumnDesc = columnDesc;
            IsGroupHeaderEditable = columnDesc.SetGroupHeaderEditable;
            PitItemView defaultView = SolroFen_GridDisplayGroupCellCollapsed.GroupView(gridCell, columnDesc);

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = defaultView.BackColor;
            view.ForeColor = defaultView.ForeColor;
            view.Font = defaultView.CellFont;
            View = view;

            if (columnDesc.SetGroupHeaderEditable)
            {
                SourceGrid.Cells.Editors.TextBox editor = new SourceGrid.Cells.Editors.TextBox(typeof(string));
                editor.EditableMode = SourceGrid.EditableMode.DoubleClick;
                Editor = editor;
            }

            EventOverloadsTextboxCell eventOverload = new EventOverloadsTextboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
            AddController(eventOverload);
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, EventArgs e)
        {
            // Passes this cell on to the handler together with true.
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }

    /// <summary>
    /// Referenzzelle einer Gruppenzeile: der Klick auf das Symbol ändert die ganze Gruppe.
    /// </summary>
    public class SolroFen_GridDisplayGroupReferenceCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupReferenceCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.DisplayName, gridCell)
        {
            ColumnDesc = columnDesc;
            IsGroupHeaderEditable = columnDesc.SetGroupHeaderEditable;
            PitItemView defaultView = SolroFen_GridDisplayGroupCellCollapsed.GroupView(gridCell, columnDesc);

            SourceGrid.Cells.Views.Cell view;
            // The reference symbol view is used only when group headers are editable and the
            // column isn't read-only; the click controller is attached whichever view was chosen.
            if (columnDesc.SetGroupHeaderEditable && !columnDesc.Readonly)
                view = new ReferenceControlView();
            else
                view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = defaultView.BackColor;
            view.ForeColor = defaultView.ForeColor;
            view.Font = defaultView.CellFont;
            View = view;

            EventOverloadsReferenceCell eventOverload = new EventOverloadsReferenceCell();
            eventOverload.EvtOpenSelectDialog += new DelegateReferenceCellClicked(eventOverload_EvtOpenSelectDialog);
            AddController(eventOverload);
        }

        void eventOverload_EvtOpenSelectDialog(SourceGrid.CellContext sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Opens the selection dialog through the group's handler, passing this group cell and
            // true.
            GridCell.PidGridRow.RowGroup.Handler.OpenSelectEntityDialog(this, true);
        }
    }

    /// <summary>
    /// Referenzzelle: zeigt den Namen des referenzierten Objekts, das Symbol öffnet den Auswahldialog des Hosts.
    /// </summary>
    public class SolroFen_GridDisplayReferenceCell : SolroFen_GridDisplayItem
    {
        /// <summary>
        /// Shows the referenced name; read-only columns get a plain cell without the symbol.
        /// </summary>
        public SolroFen_GridDisplayReferenceCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.DisplayName, gridCell)
        {
            ColumnDesc = columnDesc;

            SourceGrid.Cells.Views.Cell view;
            if (!columnDesc.Readonly)
                view = new ReferenceControlView();
            else
                view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = columnDesc.DefaultDataItemView.BackColor;
            // A required column with an empty display name overrides the column's back color with
            // NeededColor.
            if (columnDesc.Needed && String.IsNullOrEmpty(gridCell.Value.DisplayName))
                view.BackColor = NeededColor;
            view.ForeColor = columnDesc.DefaultDataItemView.ForeColor;
            view.Font = columnDesc.DefaultDataItemView.CellFont;
            View = view;

            EventOverloadsReferenceCell eventOverload = new EventOverloadsReferenceCell();
            eventOverload.EvtOpenSelectDialog += new DelegateReferenceCellClicked(eventOverload_EvtOpenSelectDialog);
            AddController(eventOverload);
        }

        void eventOverload_EvtOpenSelectDialog(SourceGrid.CellContext sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Passes the click on to the handler's selection dialog with this data cell and true.
            GridCell.PidGridRow.RowGroup.Handler.OpenSelectEntityDialog(this, true);
        }
    }

    /// <summary>
    /// Text-, INT-, DOUBLE- oder mehrzeilige Textzelle mit TextBox-Editor (Doppelklick).
    /// </summary>
    public class SolroFen_GridDisplayTextCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayTextCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.DisplayName, gridCell)
        {
            ColumnDesc = columnDesc;

            // The editor is multiline for MultilineText columns or MULTILINETEXT attributes; for
            // read-only columns EnableEdit is false, so a double click does not start editing.
            SourceGrid.Cells.Editors.TextBox editor = new SourceGrid.Cells.Editors.TextBox(typeof(string));
            editor.Control.Multiline = columnDesc.MultilineText || columnDesc.PitAttributeType == PitAttributeType.MULTILINETEXT;
            editor.EditableMode = SourceGrid.EditableMode.DoubleClick;
            editor.EnableEdit = !columnDesc.Readonly;
            Editor = editor;

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.WordWrap = columnDesc.ContentWordWrap;
            // INT and DOUBLE values are right-aligned; all other types keep the default alignment.
            if (columnDesc.PitAttributeType == PitAttributeType.INT || columnDesc.PitAttributeType == PitAttributeType.DOUBLE)
            {
                view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
            }
            view.BackColor = columnDesc.DefaultDataItemView.BackColor;
            // Pflichtfeld ohne Wert markieren
            if (columnDesc.Needed && String.IsNullOrEmpty(gridCell.Value.DisplayName))
                view.BackColor = NeededColor;
            view.ForeColor = columnDesc.DefaultDataItemView.ForeColor;
            view.Font = columnDesc.DefaultDataItemView.CellFont;
            View = view;

            EventOverloadsTextboxCell eventOverload = new EventOverloadsTextboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
            AddController(eventOverload);
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }

    /// <summary>
    /// Auswahlzelle mit ComboBox-Editor über die ComboBoxItems der Spalte.
    /// </summary>
    public class SolroFen_GridDisplayComboboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayComboboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.DisplayName, gridCell)
        {
            ColumnDesc = columnDesc;

            // Columns without ComboBoxItems get an empty list instead of null.
            SourceGrid.Cells.Editors.ComboBox editor =
                new SourceGrid.Cells.Editors.ComboBox(typeof(string), columnDesc.ComboBoxItems ?? new string[0], true);
            editor.EditableMode = SourceGrid.EditableMode.DoubleClick;
            editor.EnableEdit = !columnDesc.Readonly;
            Editor = editor;

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = columnDesc.DefaultDataItemView.BackColor;
            if (columnDesc.Needed && String.IsNullOrEmpty(gridCell.Value.DisplayName))
                view.BackColor = NeededColor;
            view.ForeColor = columnDesc.DefaultDataItemView.ForeColor;
            view.Font = columnDesc.DefaultDataItemView.CellFont;
            View = view;

            EventOverloadsComboboxCell eventOverload = new EventOverloadsComboboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
            AddController(eventOverload);
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, EventArgs e)
        {
            // Passes the changed combobox value on to the handler with this cell and true.
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }

    /// <summary>
    /// Checkbox-Zelle (bool); ein Doppelklick schaltet um.
    /// </summary>
    public class SolroFen_GridDisplayCheckboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayCheckboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            : base(gridCell.Value.Value is bool ? gridCell.Value.Value : false, gridCell)
        {
            ColumnDesc = columnDesc;

            CheckboxControlView view = new CheckboxControlView();
            view.BackColor = columnDesc.DefaultDataItemView.BackColor;
            view.ForeColor = columnDesc.DefaultDataItemView.ForeColor;
            View = view;

            // Read-only checkbox cells get no controller, so no value change reaches the handler.
            if (!columnDesc.Readonly)
            {
                EventOverloadsCheckboxCell eventOverload = new EventOverloadsCheckboxCell();
                eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
                AddController(eventOverload);
            }
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }

    /// <summary>
    /// Zelle eines Zeitabschnitts der Zeitskala: zeigt den Termin (Kurzname) in der Farbe seines Typs.
    /// </summary>
    public class SolroFen_GridDisplayCalandarItemCell : SolroFen_GridDisplayItem
    {
        /// <summary>
        /// Created on the first Init only; later calls to Init reuse it, so controllers don't pile
        /// up.
        /// </summary>
        private EventOverloadsTimeScaleCell _eventOverload;
        private bool isOverloadedView;
        /// <summary>
        /// Class view that matched the value in the last Init, or null if none matched.
        /// </summary>
        private PitItemClassView _OverloadView;
        /// <summary>
        /// Grid column index including object columns; GetDateTimeValue subtracts the object column
        /// count from it.
        /// </summary>
        int _ColumnIdx;

        public PitItemClassView OverloadView
        {
            get { return _OverloadView; }
            set { _OverloadView = value; }
        }

        public bool IsOverloadedView
        {
            get { return isOverloadedView; }
            set { isOverloadedView = value; }
        }

        /// <summary>
        /// col ist der Spaltenindex im Grid inklusive der Objektspalten.
        /// </summary>
        public SolroFen_GridDisplayCalandarItemCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc, int col)
            : base("", gridCell)
        {
            ColumnDesc = columnDesc;
            _ColumnIdx = col;
            Init();
        }

        /// <summary>
        /// Baut Wert und Darstellung aus dem Wert der GridCell neu auf.
        /// </summary>
        public void Init()
        {
            // Can be called again to rebuild the cell; the overload state is reset first, and the
            // disabled flag reaches the controller only in the call that creates it.
            GridDescription gd = GridCell.PidGridRow.RowGroup.Handler.GridDescription;
            string displayName = GridCell.Value.DisplayName ?? "";

            Color backColor = ColumnDesc.DefaultDataItemView.BackColor;
            Color foreColor = ColumnDesc.DefaultDataItemView.ForeColor;
            _OverloadView = null;
            IsOverloadedView = false;

            // Terminart aus dem Kontextmenü der Spalte
            foreach (AppointmentContextMenuItem item in ColumnDesc.AppointItemContextMenu)
            {
                if (displayName != "" && item.Item == displayName)
                {
                    backColor = item.BackColor;
                    break;
                }
            }

            // Eine Klassenansicht für diesen Wert überlagert die Terminart
            if (gd.AppointmentClassViewList != null)
            {
                // A class view whose ClassName equals the value sets both colors and, if its Value
                // isn't empty, the shown text: a value matching a class view whose Value is "Y"
                // shows "Y".
                foreach (PitItemClassView classView in gd.AppointmentClassViewList)
                {
                    if (displayName != "" && classView.ClassName == displayName)
                    {
                        _OverloadView = classView;
                        IsOverloadedView = true;
                        backColor = classView.BackColor;
                        foreColor = classView.ForeColor;
                        if (!String.IsNullOrEmpty(classView.Value))
                            displayName = classView.Value;
                        break;
                    }
                }
            }

            bool isDisabled = false;
            // Vergangene Elemente sollen deaktiviert werden
            if (gd.DisablePassedItems)
            {
                object start = GetDateTimeValue();
                // A start before now, or no start at all outside the time scale, disables the cell
                // and darkens its back color.
                if (start == null || DateTime.Now > (DateTime)start)
                {
                    isDisabled = true;
                    backColor = GetDisableColor(backColor);
                }
            }

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = backColor;
            view.ForeColor = foreColor;
            view.Font = ColumnDesc.DefaultDataItemView.CellFont;
            view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
            View = view;
            Value = displayName;

            if (_eventOverload == null)
            {
                _eventOverload = new EventOverloadsTimeScaleCell(ColumnDesc, isDisabled);
                _eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
                AddController(_eventOverload);
            }
        }

        /// <summary>
        /// Beginn des Zeitabschnitts dieser Spalte, null außerhalb der Zeitskala.
        /// </summary>
        public object GetDateTimeValue()
        {
            GridDescription gd = GridCell.PidGridRow.RowGroup.Handler.GridDescription;
            // Example: with 3 object columns, grid column 5 gives idx 2, the third entry of
            // _DateTimeList.
            int idx = _ColumnIdx - gd.ObjectColumnDescriptionList.Count;
            if (gd.TimeScale == null || idx < 0 || idx >= gd.TimeScale._DateTimeList.Count)
                return null;
            return gd.TimeScale._DateTimeList[idx];
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, EventArgs e)
        {
            // Passes the value change on to the handler with this cell and true.
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }

        Color GetDisableColor(Color color)
        {
            // Each channel is cut to 90 percent and truncated, so (200, 100, 50) becomes (180, 90,
            // 45), fully opaque.
            return Color.FromArgb((int)(color.R * 0.9), (int)(color.G * 0.9), (int)(color.B * 0.9));
        }
    }
}
