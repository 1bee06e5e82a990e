/*
 * Describes one item status: a display name, a value, a numeric ID and a background color. These
 * come from constructor arguments or from the DISPLAYNAME, VALUE, ID and BACKCOLOR attributes of
 * an XML node. GridGlobaldata creates one for each child of its first settings child.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;

namespace DataGridProvider
{
    public class ItemStatus
    {
        public ItemStatus(string dispName, int id, string value, Color backColor)
        {
            this._displayName   = dispName; 
            this._id            = id;
            this._value         = value;
            this._backColor     = backColor;
        }

        public ItemStatus()
        {
        }

        public ItemStatus(XmlNode node)
        {
            this.XmlData = node;
        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            // A null node gives null strings, ID -1 and green, whereas the plain constructor
            // starts with empty strings. With a node, each present attribute overwrites its field
            // and absent ones keep what was there.
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this.DisplayName = null;
                    this.Value = null;
                    this.ID = -1;
                    this.BackColor = Color.Green;
                }
                else
                {
                    if (_xmlNode.Attributes.GetNamedItem("DISPLAYNAME") != null)
                        this.DisplayName = _xmlNode.Attributes.GetNamedItem("DISPLAYNAME").Value;
                    if (_xmlNode.Attributes.GetNamedItem("VALUE") != null)
                        this.Value = _xmlNode.Attributes.GetNamedItem("VALUE").Value;
                    if (_xmlNode.Attributes.GetNamedItem("ID") != null)
                        this.ID = Convert.ToInt32(_xmlNode.Attributes.GetNamedItem("ID").Value);
                    if (_xmlNode.Attributes.GetNamedItem("BACKCOLOR") != null)
                    {
                        // An unknown name gives a color with all ARGB components zero.
                        this.BackColor = Color.FromName(_xmlNode.Attributes.GetNamedItem("BACKCOLOR").Value);
                    }
                }
            }
        }

        private string _displayName = "";
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private string _value = "";
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// A value of -1 means neither a constructor nor the node has supplied an ID.
        /// </summary>
        private int _id = -1;
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private Color _backColor = Color.Green;
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Output is the type name, a newline, then Displayname#, ID#, Value# and BackColor# lines.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Displayname#" + _displayName);
            sb.AppendLine("ID#" + _id.ToString());
            sb.AppendLine("Value#" + _value);
            sb.AppendLine("BackColor#" + _backColor.ToString());
            return base.ToString() + "\n" + sb.ToString();
        }
    }
}
