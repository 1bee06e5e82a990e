/*
 * Describes column headers read from XML. GridHeaderBase takes FORECOLOR and BACKCOLOR from its
 * node and turns each child node into a GridColHeaderDescription, which reads NAME and EXPAND. The
 * object, data and group header classes inherit this unchanged, so they share one loading path and
 * differ only by type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;

namespace DataGridProvider
{
    /// <summary>
    /// Represents one header column: its text and an expand flag, taken from constructor arguments
    /// or from XML.
    /// </summary>
    public class GridColHeaderDescription
    {
        private string _description = "";
        private bool _expand;

        public GridColHeaderDescription(string desc, bool exp)
        {
            this._description = desc;
            this._expand = exp;
        }

        public GridColHeaderDescription(XmlNode node)
        {
            this.XmlData = node;
        }

        public GridColHeaderDescription()
        {
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool Expand
        {
            get { return _expand; }
            set { _expand = value; }
        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            // A null node clears the text to null and the flag to false. A present NAME or EXPAND
            // overwrites its field, and EXPAND must read true or false in any letter case or
            // Convert.ToBoolean throws.
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this.Description = null;
                    this.Expand = false;
                }
                else
                {
                    if (_xmlNode.Attributes.GetNamedItem("NAME") != null)
                        this.Description = _xmlNode.Attributes.GetNamedItem("NAME").Value;
                    if (_xmlNode.Attributes.GetNamedItem("EXPAND") != null)
                        this.Expand = Convert.ToBoolean(_xmlNode.Attributes.GetNamedItem("EXPAND").Value);
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Description#" + _description);
            sb.AppendLine("Expand#" + _expand.ToString());
            return base.ToString() + "\n" + sb.ToString();
        }
    }
    public class GridHeaderBase
    {
        /// <summary>
        /// These defaults are restored when a null node is assigned.
        /// </summary>
        private Color _foreColor = Color.Black;
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        private Color _backColor = Color.White;
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        private List<GridColHeaderDescription> _colDataHeader = new List<GridColHeaderDescription>();
        public List<GridColHeaderDescription> HeaderDescription
        {
            get
            {
                return _colDataHeader;
            }
        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            // A null node restores black on white and empties the description list. Otherwise,
            // colors missing from the node keep their values, and the children are added after any
            // entries already in the list.
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this._foreColor = Color.Black;
                    this._backColor = Color.White;
                    _colDataHeader.Clear();
                }
                else
                {
                    if (_xmlNode.Attributes.GetNamedItem("FORECOLOR") != null)
                    {
                        // An unknown color name gives a color with all ARGB components zero rather
                        // than an error.
                        this.ForeColor = Color.FromName(_xmlNode.Attributes.GetNamedItem("FORECOLOR").Value);
                    }
                    if (_xmlNode.Attributes.GetNamedItem("BACKCOLOR") != null)
                    {
                        this.BackColor = Color.FromName(_xmlNode.Attributes.GetNamedItem("BACKCOLOR").Value);
                    }
                    for (int i = 0; i < _xmlNode.ChildNodes.Count; i++)
                    {
                        this._colDataHeader.Add(new GridColHeaderDescription(_xmlNode.ChildNodes[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Prints both colors, then each description's own multi-line text, all after the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ForeColor#" + _foreColor.ToString());
            sb.AppendLine("BackColor#" + _backColor.ToString());

            for (int i = 0; i < _colDataHeader.Count; i++)
            {
                sb.AppendLine(_colDataHeader[i].ToString());
            }

            return base.ToString() + "\n" + sb.ToString();
        }

    }
    /// <summary>
    /// Adds nothing to GridHeaderBase; only the type tells these headers apart.
    /// </summary>
    public class GridObjectHeader : GridHeaderBase
    {
    }
    public class GridDataHeader : GridHeaderBase
    {
    }
    public class GridGroupHeader : GridHeaderBase
    {
    }
}
