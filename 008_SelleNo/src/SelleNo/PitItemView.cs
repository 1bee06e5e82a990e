/*
 * Holds a cell's fore color, back color and font, and mirrors each one as a string so the values
 * can pass through XML serialization. The Color and Font properties are marked XmlIgnore, and the
 * AsString properties convert through the TypeDescriptor converters for Color and Font. The
 * default constructor sets black text on white with Arial 9, and both constructors route through
 * InitClass.
 */
namespace SelleNo
{
    using System.Text;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Drawing;

    public class PitItemView
    {
        private Color _BackColor;
        private Color _ForeColor = Color.Black;
        private Font _CellFont;

        [XmlIgnore]
        public Color ForeColor { get { return _ForeColor;} set {_ForeColor = value;} }

        [Category("ViewDescription"), Browsable(false)]
        public string BackColorAsString
        {
            // The getter and setter use the same Color converter, so text written by the getter
            // can be read back by the setter.
            get {TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));	return converter.ConvertToString(_BackColor);}
            set {TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color)); _BackColor = (Color) converter.ConvertFromString(value);}
        }

        [XmlIgnore]
        public Color BackColor {get {return _BackColor; } set{_BackColor = value;}}

        [Browsable(false), Category("ViewDescription")]
        public string ForeColorAsString
        {
            get{TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));return converter.ConvertToString(_ForeColor);}
            set{TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color)); _ForeColor = (Color) converter.ConvertFromString(value);}
        }

        [XmlIgnore]
        public Font CellFont {get {return _CellFont;} set {_CellFont = value;}}

        [Browsable(false), Category("ViewDescription")]
        public string FontAsString
        {
            get{TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));return converter.ConvertToString(_CellFont);}
            set{TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));_CellFont =(Font) converter.ConvertFromString(value);}
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // AppendLine adds a line break, so the result is the fore color, back color and font,
            // separated by commas, followed by a newline.
            sb.AppendLine(this.ForeColorAsString + ", "+ this.BackColorAsString + ", " + this.FontAsString);
            return sb.ToString() ;
        }


        public PitItemView()
        {
            this.InitClass(Color.Black, Color.White, new Font("Arial", 9f));
        }

        public PitItemView(Color foreColor, Color backColor, Font cellFont)
        {
            this.InitClass(foreColor, backColor, cellFont);
        }

        /// <summary>
        /// Protected so a subclass can set all three values in one call; the Font reference is
        /// stored as given, so the caller and this object share the same Font instance.
        /// </summary>
        protected void InitClass(Color foreColor, Color backColor, Font cellFont)
        {
            this._ForeColor = foreColor;
            this._BackColor = backColor;
            this._CellFont = cellFont;
        }
    }
}
