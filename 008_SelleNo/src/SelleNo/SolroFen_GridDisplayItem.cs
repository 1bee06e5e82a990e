using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Containers;

using System.Drawing.Drawing2D;

namespace SelleNo
{
    // Stellt einen Gridzeileninhalt dar, der genutzt werden kann, wenn es sich um eine Combobox, um eine Checkbox oder auch nur um einen simplen Inhalt
    // handelt
    public class SolroFen_GridDisplayItem : SourceGrid.Cells.Cell
    {
        /// <summary>
        /// Coral is the default until a caller sets NeededColor.
        /// </summary>
        private Color _NeededColor = Color.Coral;

        /// <summary>
        /// On by default, so every value change is reported unless a caller switches it off.
        /// </summary>
        private bool _NotifySolroFenCore = true;
        private bool _IsGroupHeaderEditable = false;

        private SelleNo.SolroFen_GridCell _GridCell = null;



        //  Gibt an, ob für diese Gridkomponente ein NotifyChange ausgelöst werden soll, wenn der Wert sich in dieser Zelle ändert.
        // Auf diese Art und Weise ist es der SolroFen_Core möglich, Koordinatenänderungen entsprechend im Data-Objekt für die Berechnungen nachzuführen
        public bool NotifySolroFenCore
        {
            get
            {
                return _NotifySolroFenCore;
            }
            set
            {
                _NotifySolroFenCore = value;
            }
        }

        //Farbe, in der die Zelle gezeichnet werden soll, wenn nicht der Standard genutzt werden soll
        public Color NeededColor
        {
            get
            {
                return _NeededColor;
            }
            set
            {
                _NeededColor = value;
            }
        }

        public bool IsGroupHeaderEditable
        {
            get { return _IsGroupHeaderEditable; }
            set { _IsGroupHeaderEditable = value; }
        }

        public ColumnDescription ColumnDesc
        {
            get;
            set;
        }

        /// <summary>
        /// Assigning the grid cell also points that cell's Cell back to this item, so both sides
        /// stay linked. Assigning null throws, because the back-link is written without a check.
        /// </summary>
        public SolroFen_GridCell GridCell
        {
            get { return _GridCell; }
            set
            {
                _GridCell = value;
                _GridCell.Cell = this;
            }
        }

        /// <summary>
        /// The parameterless constructor leaves GridCell null; the back-link is made only when
        /// GridCell is set later.
        /// </summary>
        public SolroFen_GridDisplayItem()
        {
        }

        /// <summary>
        /// The constructor goes through the GridCell setter, so the given grid cell is linked back
        /// to this item at once and must not be null.
        /// </summary>
        public SolroFen_GridDisplayItem(Object value, SolroFen_GridCell gridCell) : base(value)
        {
            GridCell = gridCell;
        }
    }
}
