/*
 * Holds settings laid out for a property grid, where categories, default values and a type
 * converter tell the grid how to group and show each property. Columns and View start as empty
 * instances, so they are not null unless a setter assigns null.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SelleNo
{
    [DefaultProperty("SaveOnClose")]
    public class AppSettings
    {
        // Puro Bool
        [Category("Globale Einstellungen"),
        DefaultValue(true)]
        public bool ShowPassedItems { get; set; }

        
        [Category("Globale Einstellungen")]
        public string PitRessourceClass { get; set; }

        List<AtteDesc> _columns = new List<AtteDesc>();
        [Category("ColumnHeader")]
        public List<AtteDesc> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        AtteViewDescription view = new AtteViewDescription();
        [Category("ColumnHeader")]
        [TypeConverter(typeof(ViewOptionConverter))]
        public AtteViewDescription View
        {
            get { return view; }
            set { view = value; }
        }
    }
}
