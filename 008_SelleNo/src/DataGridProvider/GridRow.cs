/*
 * Builds a group of grid rows from XML. GridRowGroup reads column names from its node's first
 * child and makes a GridRow for each later child. Each GridRow reads MAXITEMS and MESSAGEID, its
 * own column names, one GridItem per entry in its second child, and a caption from its third
 * child. Rows keep a link back to their group and items keep one to their row, which GridItem uses
 * to add and remove item nodes in the same XML.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DataGridProvider
{
    /// <summary>
    /// Holds one column name, from a constructor or from a node's NAME attribute. A null node sets
    /// it to null, and a missing NAME keeps the previous text.
    /// </summary>
    public class GridColDescription
    {
        private string _description = "";

        public GridColDescription(string desc)
        {
            this._description = desc;
        }

        public GridColDescription(XmlNode node)
        {
            this.XmlData = node;
        }

        public GridColDescription()
        {
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this.Description = null;
                }
                else
                {
                    if (_xmlNode.Attributes.GetNamedItem("NAME") != null)
                        this.Description = _xmlNode.Attributes.GetNamedItem("NAME").Value;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Description#" + _description);

            return base.ToString() + "\n" + sb.ToString();
        }

    }

    /// <summary>
    /// A row's node needs three children in order: column names, item nodes, and a caption node
    /// carrying TEXT. GridItem.CreateXmlNode and DeleteXmlNode work on the second child through
    /// XmlData, so XmlData must stay set while items change.
    /// </summary>
    public class GridRow
    {
        /// <summary>
        /// This stays zero until a MAXITEMS attribute supplies it, and ResetXmlData sets it back to
        /// zero.
        /// </summary>
        private int _maxItems = 0;
        public int MaxItems
        {
            get { return _maxItems; }
            set { _maxItems = value; }
        }

        private string _msgID = "";
        public string MsgID
        {
            get { return _msgID; }
            set { _msgID = value; }
        }

        private List<GridColDescription> _colDescription = new List<GridColDescription>();

        public List<GridColDescription> ColDescriptions
        {
            get
            {
                return _colDescription;
            }
        }

        private List<GridItem> _gridItem = new List<GridItem>();
        public List<GridItem> GridItems
        {
            get
            {
                return _gridItem;
            }
        }
        /// <summary>
        /// The constructor sets this and ResetXmlData clears it. With no setter, a row cannot be
        /// moved to another group.
        /// </summary>
        private GridRowGroup _rowGroup;
        public GridRowGroup RowGroup
        {
            get { return _rowGroup; }
        }

        private string _bezeichnung = "";
        public string Bezeichnung
        {
            get { return _bezeichnung; }
            set { _bezeichnung = value; }
        }

        public GridRow(GridRowGroup group)
        {
            this._rowGroup = group;

        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    ResetXmlData();
                }
                else
                {
                    InitXmlData();
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("MaxItems#" + _maxItems.ToString());
            sb.AppendLine("MsgID#" + _msgID.ToString());
            for (int i = 0; i < _colDescription.Count; i++)
            {
                sb.AppendLine(_colDescription[i].ToString());
            }
            for (int i = 0; i < _gridItem.Count; i++)
            {
                sb.AppendLine(_gridItem[i].ToString());
            }
            return base.ToString() + "\n" + sb.ToString();
        }

        /// <summary>
        /// ChildNodes[0], [1] and [2] are indexed without a count check. The third child must have
        /// a TEXT attribute, or reading Value from the null lookup result throws
        /// NullReferenceException.
        /// </summary>
        private void InitXmlData()
        {
            if (_xmlNode.Attributes.GetNamedItem("MAXITEMS") != null)
                MaxItems = Convert.ToInt32(_xmlNode.Attributes.GetNamedItem("MAXITEMS").Value);
            if (_xmlNode.Attributes.GetNamedItem("MESSAGEID") != null)
                MsgID = _xmlNode.Attributes.GetNamedItem("MESSAGEID").Value;

            XmlNode xNodeRowDesc = _xmlNode.ChildNodes[0];
            for (int i = 0; i < xNodeRowDesc.ChildNodes.Count; i++)
            {
                this.ColDescriptions.Add(new GridColDescription(xNodeRowDesc.ChildNodes[i]));
            }

            // Each item receives this row before its node, so it can later reach the row's XML.
            XmlNode xNodeRowData = _xmlNode.ChildNodes[1];
            for (int i = 0; i < xNodeRowData.ChildNodes.Count; i++)
            {
                GridItem gridItem = new GridItem(this);
                gridItem.XmlItemNode = xNodeRowData.ChildNodes[i];
                this.GridItems.Add(gridItem);
            }

            this.Bezeichnung    = this._xmlNode.ChildNodes[2].Attributes.GetNamedItem("TEXT").Value;
        }

        /// <summary>
        /// Also drops the group link, so after a null assignment the row no longer points to the
        /// group that created it, though the group's list may still hold the row.
        /// </summary>
        private void ResetXmlData()
        {
            this._maxItems = 0;
            this._msgID = "";
            this._colDescription.Clear();
            this._gridItem.Clear();
            this._rowGroup = null;

            this._bezeichnung = "";
        }
    }

    /// <summary>
    /// The group's first child holds the column names, and every child after it is parsed as a row.
    /// The row count is therefore the child count minus one: four children give three rows.
    /// </summary>
    public class GridRowGroup
    {
        private List<GridColDescription> _colDescription = new List<GridColDescription>();
        private List<GridRow> _gridRow = new List<GridRow>();


        public List<GridColDescription> ColDescriptions
        {
            get
            {
                return _colDescription;
            }
        }
        public List<GridRow> GridRows
        {
            get
            {
                return _gridRow;
            }
        }

        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            set
            {
                // A null node empties both lists, while a non-null node appends to them without
                // clearing first.
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this._colDescription.Clear();
                    this._gridRow.Clear();
                }
                else
                {
                    XmlNode xNodeColDesc = _xmlNode.ChildNodes[0];
                    for (int i = 0; i < xNodeColDesc.ChildNodes.Count; i++)
                    {
                        this.ColDescriptions.Add(new GridColDescription(xNodeColDesc.ChildNodes[i]));
                    }

                    // Starts at 1 to skip the column-name child read above.
                    for (int i = 1; i < _xmlNode.ChildNodes.Count; i++)
                    {
                        GridRow row = new GridRow(this);
                        row.XmlData = _xmlNode.ChildNodes[i];
                        this.GridRows.Add(row);
                    }

                }
            }
        }

        /// <summary>
        /// Prints the column descriptions first, then each row's text with its items, all after the
        /// type name.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _colDescription.Count; i++)
            {
                sb.AppendLine(_colDescription[i].ToString());
            }
            for (int i = 0; i < _gridRow.Count; i++)
            {
                sb.AppendLine(_gridRow[i].ToString());
            }
            return base.ToString() + "\n" + sb.ToString();
        }

    }
}
