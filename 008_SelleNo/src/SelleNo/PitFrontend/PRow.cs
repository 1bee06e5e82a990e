using System.Collections.Generic;
using System.Drawing;

namespace SelleNo.PitFrontend
{
    /// <summary>
    /// Eine Zeile des Frontends mit ihren Spalteneinträgen.
    /// </summary>
    public class PRow
    {
        /// <summary>
        /// The list is created once and handed out as is, so callers change the cells directly, and
        /// ItemCount follows.
        /// </summary>
        private List<PColumn> _items = new List<PColumn>();

        public List<PColumn> Items
        {
            get { return _items; }
        }

        public int ItemCount
        {
            get { return _items.Count; }
        }
    }

    /// <summary>
    /// Zeilengruppe: GroupRowCount aufeinanderfolgende Zeilen, zugeklappt nur die erste sichtbar.
    /// </summary>
    public class PRowGroup
    {
        private PFrontend _frontend;

        public PRowGroup(PFrontend frontend)
        {
            _frontend = frontend;
        }

        public int GroupRowCount { get; set; }

        public bool ShowCollapsed { get; set; }
    }

    /// <summary>
    /// Spaltengruppe des Frontends.
    /// </summary>
    public class PColGroup
    {
        private PFrontend _frontend;

        public PColGroup(PFrontend frontend)
        {
            _frontend = frontend;
        }
    }

    /// <summary>
    /// Ein Eintrag (Zelle) einer Zeile mit Text und Darstellung.
    /// </summary>
    public class PColumn
    {
        private PFrontend _frontend;
        private PRow _row;
        /// <summary>
        /// AutoExpand starts true, unlike a default bool.
        /// </summary>
        private bool _AutoExpand = true;

        /// <summary>
        /// The cell remembers its row but does not add itself to row.Items. The caller has to do
        /// that.
        /// </summary>
        public PColumn(PFrontend frontend, PRow row, string text)
        {
            _frontend = frontend;
            _row = row;
            Text = text;
            // A new cell is black on white and middle-left aligned. ItemFont stays null and
            // TextRotationAngle stays 0.
            TextAlignment = ContentAlignment.MiddleLeft;
            BackColor = Color.White;
            ForeColor = Color.Black;
        }

        public string Text { get; set; }
        public int TextRotationAngle { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font ItemFont { get; set; }

        public bool AutoExpand
        {
            get { return _AutoExpand; }
            set { _AutoExpand = value; }
        }
    }
}
