/*
 * Describes how one attribute appears in the grid: its identity and names, cell type, visibility
 * and size, plus optional column and item styles. The two UseDefault flags control the style
 * objects: clearing a flag creates a fresh AtteViewDescription with default colors, alignment and
 * font, and setting it drops that style to null. The constructor sets both flags, so a new
 * descriptor starts with no custom styles and Autosize off.
 */
using System.Drawing;
using System.ComponentModel;


namespace SelleNo
{
    /// <summary>
    /// Beschreibt ein Attribut für die Darstellung im Grid
    /// </summary>
    public class AtteDesc
    {
       
     
        /// <summary>
        /// CellHeaderDescriptionLoader renumbers this from 0 whenever it changes its list, so it
        /// follows the position among the visible descriptors.
        /// </summary>
        [ReadOnly(true), Category("ItemDescription")]
        public int ID { get; set; }

        [ReadOnly(true), Category("ItemDescription")]
        public string PitAttributeName { get; set; }

        [Category("ItemDescription")]
        public string DisplayName { get; set; }

        [Category("ItemDescription")]
        public SolroFen_CellTypen AttributeType { get; set; }

        [Category("ItemDescription")]
        public bool ShowInGrid { get; set; }

        private bool _useDefaultColumnView;
        [Category("ItemDescription")]
        public bool UseDefaultColumnView
        {
            get { return _useDefaultColumnView; }
            set
            {
                _useDefaultColumnView = value;
                // Switching to false always replaces ColumnView with a new default instance and
                // discards any earlier custom style; assigning ColumnView directly does not change
                // this flag.
                if (!_useDefaultColumnView)
                {
                    ColumnView = new AtteViewDescription(); 
                }
                else
                {
                    ColumnView = null;
                }
            }
        }

        private bool _useDefaultItemView;
        public bool UseDefaultItemView
        {
            get { return _useDefaultItemView; }
            set
            {
                // Same rule as UseDefaultColumnView, applied to ItemView.
                _useDefaultItemView = value;
                if (!_useDefaultItemView)
                {
                    ItemView = new AtteViewDescription();
                }
                else
                {
                    ItemView = null;
                }
            }
        }

        [Category("ColumnView")]
         [TypeConverter(typeof(ExpandableObjectConverter))]
        public AtteViewDescription ColumnView { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("ItemView")]
        public AtteViewDescription ItemView { get; set; }

        public AtteDesc()
        {
          // Going through the setters leaves ColumnView and ItemView null.
          UseDefaultColumnView = true;
          UseDefaultItemView = true;
          Autosize = false;
        }
        
        [Category("ItemDescription")]
        public bool Autosize { get; set; }
         [Category("ItemDescription")]
        public int ColWidth { get; set; }
         [Category("ItemDescription")]
        public int ColHeight { get; set; }
    }

    public class AtteViewDescription
    {

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }

        public Font Font { get; set; }


        public ContentAlignment Alignment { get; set; }

        /// <summary>
        /// Defaults are black text on white, middle-left alignment and Arial at 9 points.
        /// </summary>
        public AtteViewDescription()
        {
            ForeColor = Color.Black;
            BackColor = Color.White;
            Alignment = ContentAlignment.MiddleLeft ;
            Font = new Font("Arial", 9f);
        }

        /// <summary>
        /// A fixed label, shown as the collapsed value when the expandable property is displayed in
        /// a property grid.
        /// </summary>
        public override string ToString()
        {
            return "CellViewDescription"; 
        }
    
    
    }

 
    
}
