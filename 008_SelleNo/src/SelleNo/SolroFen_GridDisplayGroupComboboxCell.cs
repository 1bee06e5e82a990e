using System;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    /// <summary>
    /// Group header cell that shows the group's value as text and, when the column allows group
    /// header editing, edits it with a dropdown.
    /// </summary>
    public class SolroFen_GridDisplayGroupComboboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupComboboxCell()
        {
            Init();
        }

        public SolroFen_GridDisplayGroupComboboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDisc)
            :
            base("", gridCell)
        {
            ColumnDesc = columnDisc;
            Init();
        }

        private void Init()
        {
            // The first group view, if any, overrides the column's default data view, so every
            // group header row gets the same style.
            PitItemView[] _GroupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView _DefaultView = ColumnDesc.DefaultDataItemView;

            if (_GroupViewList.Length > 0)
            {
                _DefaultView = _GroupViewList[0];
            }

            // Shows the group value's display name rather than the value object itself.
            Value = GridCell.Value.DisplayName;

            
            SourceGrid.Cells.Views.Cell View1 = new SourceGrid.Cells.Views.Cell();
            if (ColumnDesc.SetGroupHeaderEditable)
            {
                SourceGrid.Cells.Editors.ComboBox srcGridComboBox =
                           new SourceGrid.Cells.Editors.ComboBox(typeof(string), ColumnDesc.ComboBoxItems, true); //true == limit item to list, turn it off, ur can manual input anythings not follow the list
                // Editing starts only on double click, so a single click can select the header
                // without opening the dropdown.
                srcGridComboBox.EditableMode = SourceGrid.EditableMode.DoubleClick;
                Editor = srcGridComboBox;
            }
            View1.BackColor = _DefaultView.BackColor;
            View1.ForeColor = _DefaultView.ForeColor;
            View1.Font = _DefaultView.CellFont;
            View = View1;

            EventOverloadsComboboxCell eventOverload = new EventOverloadsComboboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
            // Changes reach the grid handler through this controller; GridCellValueChanged is
            // called with this cell as the source.
            AddController(eventOverload);		
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }
    }
}
