/*
 * Builds the grid's column header inside a PFrontend. The constructor appends two rows to the
 * frontend's RowList. It fills the first of them with ten styled columns and then with twelve
 * month columns. The second row gets no columns here. RowCount is fixed at 2 to match these rows,
 * and PFrontend.GetViewRowList uses it to decide how many leading rows to treat as header.
 * ColumnCount reads the first row of the list, which after construction is this header row.
 */
using System;

namespace SelleNo.PitFrontend
{
    public class PHeader
    {
        private DateTime _startDate = new DateTime(2010, 1, 1);
        private DateTime _endDate = new DateTime(2010, 12, 31);
        private PFrontend _frontend;
        private bool _IsDynamicAppend = true;
        private bool _CalandarItems = false;
        private string _CalendarCaption = "";
        private PRow _currentRow;
        private int _AutoItemStart;
        
        public PFrontend Frontend
        {
            get { return _frontend; }
            set { _frontend = value; }
        }
        public bool DynamicAppend
        {
            get { return _IsDynamicAppend; }
            set { _IsDynamicAppend = value; }
        }
        public bool ShowCalandarItems
        {
            get { return _CalandarItems; }
            set { _CalandarItems = value; }
        }
        public int AutoItemStart
        {
            get { return _AutoItemStart; }
        }
        public string CalendarCaption
        {
            get { return _CalendarCaption; }
            set { _CalendarCaption = value; }
        }
        public int ColumnCount
        {
            get 
            {
                // Returns 0 when RowList is empty; otherwise it counts only the first row's items.
                if (Frontend.RowList.Count > 0)
                    return Frontend.RowList[0].ItemCount; 
                return 0;
            }
        }
        public int RowCount
        {
            get { return 2; }
        }
        public PHeader(PFrontend frontend)
        {
            Frontend = frontend;

            // These two rows take positions 0 and 1 of RowList, so they must be added before any
            // other rows exist.
            Frontend.RowList.Add(new PRow());
            Frontend.RowList.Add(new PRow());
            _currentRow = Frontend.RowList[0];

            // Even indexes (0, 2, …, 8) are rotated 90 degrees. Odd indexes (1, 3, …, 9) are
            // bottom-centre aligned, blue on Gainsboro, in 15-point italic Arial. Each column's
            // text is a fixed prefix followed by its index.
            for (int i = 0; i < 10; i++)
            {
                PColumn item = new PColumn(Frontend, _currentRow, ".MeasureString(DisplayText," + i.ToString());
                if (i % 2 == 0)
                {
                    item.TextRotationAngle = 90;
                }
                else
                {
                    item.TextAlignment = System.Drawing.ContentAlignment.BottomCenter;
                    item.BackColor = System.Drawing.Color.Gainsboro;
                    item.ForeColor = System.Drawing.Color.Blue;
                    item.ItemFont= new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Italic);
                }
                // Turns off AutoExpand only for columns whose rotation is still 0, which excludes
                // the even ones set to 90 above.
                if (item.TextRotationAngle == 0)
                {
                    item.AutoExpand = false;
                }
                _currentRow.Items.Add(item);
            }
            // Taken after the ten fixed columns and before AddCalandar, so it marks where the
            // month columns begin.
            _AutoItemStart = _currentRow.ItemCount;
            AddCalandar();
        }
        public void AddCalandar()
        {
            // AddMonths(i) with format "MMMM" gives the full month name in the current culture,
            // January through December. Each call appends another twelve columns to row 0, rotated
            // by -90 degrees.
            DateTime vStartDate = new DateTime(2010, 1, 1);
            for (int i = 0; i < 12; i++)
            {
                PColumn pCol = new PColumn(Frontend, Frontend.RowList[0], vStartDate.AddMonths(i).ToString("MMMM"));
                pCol.TextRotationAngle = -90;
                Frontend.RowList[0].Items.Add(pCol);
            }
        }
    }
}
