/*
 * Builds a grid cell for a group row in a time-scale column, styled from the first group view when
 * one exists, else from the column's default data view. Init picks the colours and font, then
 * decides whether the cell is disabled. When passed items are to be disabled, the column index
 * minus the count of object columns selects a time slot, and that slot's start is compared with
 * the current time. A non-editable group header or a read-only column also disables the cell. The
 * disabled flag goes into one EventOverloadsTimeScaleCell controller, whose value-change event is
 * forwarded to the row group's handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelleNo
{
    public class SolroFen_GridDisplayGroupCalandarItemCell : SolroFen_GridDisplayItem
    {
        /// <summary>
        /// Created once in Init and then reused, so a repeated Init call adds no second controller
        /// and keeps the disabled flag chosen the first time.
        /// </summary>
        private EventOverloadsTimeScaleCell _eventOverload;
        private bool isOverloadedView;
        private PitItemClassView _OverloadView;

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
        #region attributes

        /// <summary>
        /// Absolute grid column index, used only to derive the time slot, so it must be set before
        /// Init runs.
        /// </summary>
        int _ColumnIdx;

        #endregion

        #region constructor

        public SolroFen_GridDisplayGroupCalandarItemCell()
        {
            Init();
        }

        public SolroFen_GridDisplayGroupCalandarItemCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc, int col) : base("", gridCell)
        {
            ColumnDesc = columnDesc;
            _ColumnIdx = col;
            Init();
        }

        #endregion

        #region public	

        public void Init()
        {
            PitItemView[] groupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView defaultView = ColumnDesc.DefaultDataItemView;

            if (groupViewList.Length > 0)
            {
                defaultView = groupViewList[0];
            }

            bool isDisabled = false;
            Color foreColor = defaultView.ForeColor;
            Color backColor = defaultView.BackColor;
            Font font = defaultView.CellFont;
            _OverloadView = null;
            IsOverloadedView = false;
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = backColor;
            view.ForeColor = foreColor;
            view.Font = font;
            // Vergangene Elemente sollen deaktiviert werden
            if (GridCell.PidGridRow.RowGroup.Handler.GridDescription.DisablePassedItems)
            {
                // Object columns come first; for example, with 3 object columns, column 5 maps to
                // time slot 2.
                int timeSlot = _ColumnIdx - GridCell.PidGridRow.RowGroup.Handler.GridDescription.ObjectColumnDescriptionList.Count;
                DateTime start = new DateTime();

                // An out-of-range slot leaves start at DateTime.MinValue, so the current time is
                // always later and the cell ends up disabled.
                if (timeSlot >= 0 && timeSlot < GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList.Count)
                {
                    start = GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList[timeSlot];
                }

                if (DateTime.Now > start)
                {
                    isDisabled = true;
                }
            }

            View = view;

            // if it is disabled of the CellGroup, then is has not to become enabled
            if (!isDisabled)
            {
                isDisabled = !ColumnDesc.SetGroupHeaderEditable;
            }
            // If the cell should be readonly cell will get a readonly view
            if (ColumnDesc.Readonly == true)
            {
                isDisabled = true;
            }
            if (_eventOverload == null)
            {
                _eventOverload = new EventOverloadsTimeScaleCell(ColumnDesc, isDisabled);
                _eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
                AddController(_eventOverload);	
            }
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }		

        /// <summary>
        /// Darkens a colour by keeping 90% of each channel, truncated; for example, (200, 100, 55)
        /// gives (180, 90, 49). The input's alpha is not kept, so the result is opaque.
        /// </summary>
        Color GetDisableColor(Color color)
        {
            double red = color.R * 0.9;
            double green = color.G * 0.9;
            double blue = color.B * 0.9;

            return Color.FromArgb((int)red, (int)green, (int)blue);
        }
        #endregion
    }
}
