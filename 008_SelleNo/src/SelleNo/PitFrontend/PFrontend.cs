/*
 * Keeps one flat list of grid rows and builds from it the list of rows that are actually
 * displayed. The constructor creates a PHeader, which appends its two header rows to that list.
 * Later rows are appended by GetNewRow, and row groups are registered by GetNewGroup.
 * GetViewRowList walks the list in order: first the header rows, then each group's block of rows.
 * Update calls an empty virtual DrawGrid, which a subclass overrides to draw.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SelleNo.PitFrontend
{
    public class PFrontend
    {
        private Graphics _gfx;
        private List<PRow> _rowList = new List<PRow>();
        private List<PRow> _ViewRowList = new List<PRow>();
        private List<PRowGroup> _groupList = new List<PRowGroup>();
        private List<PColGroup> _colGroupList = new List<PColGroup>();
        private PHeader _Header;
        private bool _EnableCollapsable = true;

        public Graphics GetGraphics()
        {
            return _gfx;
        }

        public void SetGraphics(Graphics gfx)
        {
            _gfx = gfx;
        }
        public List<PRow>RowList
        {
            get { return _rowList; }
        }
        public List<PColGroup> ColGroupList
        {
            get { return _colGroupList; }
        }
        public PHeader Header
        {
            get { return _Header; }
        }
        /// <summary>
        /// Counts the list built by the last GetViewRowList call, so it is 0 until that method has
        /// run once.
        /// </summary>
        public int MaxViewRows
        {
            get 
            { 
                return _ViewRowList.Count;
            }
        }
        public bool EnableCollapsable
        {
            get { return _EnableCollapsable; }
            set { _EnableCollapsable = value; }
        }
        /// <summary>
        /// Assumes each group's rows lie next to each other in _rowList, in the order the groups
        /// were created; i is the running index into _rowList across the header and all groups.
        /// </summary>
        public List<PRow> GetViewRowList()
        {
            _ViewRowList.Clear();
            int i = 0;

            // Header rows are always shown; with RowCount 2 this copies indices 0 and 1, and i
            // ends at 2.
            for(int j = 0; j < Header.RowCount; j++){
                _ViewRowList.Add(_rowList[j]);
                i++;
            }
            // Example: header 2 rows, a collapsed group of 3 rows, then an expanded group of 2
            // rows gives rows 0, 1, 2, 5 and 6. Rows past the last group are never shown. If
            // _rowList is shorter than the header plus all group counts, indexing throws
            // ArgumentOutOfRangeException.
            for (int j = 0; j < _groupList.Count; j++)
            {
                for (int k = 0; k < _groupList[j].GroupRowCount; k++)
                {
                    // A collapsed group keeps only its first row visible, but i still advances
                    // over all of its rows.
                    if (_groupList[j].ShowCollapsed)
                    {
                        if (k == 0)
                        {
                            _ViewRowList.Add(_rowList[i]);
                        }
                    }
                    else
                    {
                        _ViewRowList.Add(_rowList[i]);
                    }
                    i++;
                }
            }

            return _ViewRowList;
        }
        public PFrontend(Graphics gfx)
        {
            SetGraphics(gfx);
            // Inside the PHeader constructor, Header is still null, because _Header is assigned
            // only after that constructor returns; _rowList is already set by its field
            // initializer.
            _Header = new PHeader(this);
        }
        public PRow GetNewRow()
        {
            PRow r = new PRow();
            _rowList.Add(r);
            return r;
        }
        public PRowGroup GetNewGroup()
        {
            PRowGroup g = new PRowGroup(this);
            _groupList.Add(g);
            return g;
        }
        public PColGroup GetNewColGroup()
        {
            PColGroup cg = new PColGroup(this);
            _colGroupList.Add(cg);
            return cg;
        }
        public void Update()
        {   
            DrawGrid();
        }
        protected virtual void DrawGrid()
        {
        }
    }
}
