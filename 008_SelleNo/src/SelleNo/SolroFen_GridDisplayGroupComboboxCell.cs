/*
 * Builds a combo-box cell for a group row that shows the display name of the grid cell's value,
 * styled from the first group view or from the column's default data view. An editor is attached
 * only when the column allows an editable group header; otherwise the cell has none. A controller
 * forwards value changes to the row group's handler, passing this cell as the changed item.
 */
using System;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    public class SolroFen_GridDisplayGroupComboboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupComboboxCell()
        {
            Init();
        }

        public SolroFen_GridDisplayGroupComboboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
            :
            base("", gridCell)
        {
            ColumnDesc = columnDesc;
            Init();
        }

        private void Init()
        {
            PitItemView[] groupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView defaultView = ColumnDesc.DefaultDataItemView;

            // When there are several group views, only the first is used; an empty list falls back
            // to the column's default view.
            if (groupViewList.Length > 0)
            {
                defaultView = groupViewList[0];
            }

            // The cell shows DisplayName rather than the raw value object.
            Value = GridCell.Value.DisplayName;

            
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            if (ColumnDesc.SetGroupHeaderEditable)
            {
                // Only string values are edited, and the items offered are the column's
                // ComboBoxItems.
                SourceGrid.Cells.Editors.ComboBox editor =
                           new SourceGrid.Cells.Editors.ComboBox(typeof(string), ColumnDesc.ComboBoxItems, true); //true == limit item to list, turn it off, ur can manual input anythings not follow the list
                editor.EditableMode = SourceGrid.EditableMode.DoubleClick;
                Editor = editor;
            }
            view.BackColor = defaultView.BackColor;
            view.ForeColor = defaultView.ForeColor;
            view.Font = defaultView.CellFont;
            View = view;

            EventOverloadsComboboxCell eventOverload = new EventOverloadsComboboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
            AddController(eventOverload);		
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }
}
