using System;
using System.Text;
using System.Xml;

namespace DataGridProvider
{
    /// <summary>
    /// class to store the datas of an grid item
    /// </summary>
    public class GridItem
    {
        private int _id = -1;
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _status = -1;
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private bool _disable = false;
        public bool Disable
        {
            get { return _disable; }
            set { _disable = value; }
        }

        private bool _modified = false;
        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        /// <summary>
        /// Set only by the constructor; the item creates and removes its XML through this row's
        /// node.
        /// </summary>
        private GridRow _row;
        public GridRow Row
        {
            get { return _row; }
        }

        public GridItem(GridRow row)
        {
            this._row = row;
        }

        private XmlNode _xmlItemNode;
        public XmlNode XmlItemNode
        {
            get
            {
                return _xmlItemNode;
            }
            set
            {
                _xmlItemNode = value;

                int item = -1;
                int status = -1;
                bool disable = false;
                bool modified = false;

                // Each assignment resets all four fields: an absent attribute gives -1 or false
                // rather than keeping the old value.
                if (_xmlItemNode.Attributes.GetNamedItem("ITEM") != null)
                    item = Convert.ToInt32(_xmlItemNode.Attributes.GetNamedItem("ITEM").Value);
                if (_xmlItemNode.Attributes.GetNamedItem("STATUS") != null)
                    status = Convert.ToInt32(_xmlItemNode.Attributes.GetNamedItem("STATUS").Value);
                if (_xmlItemNode.Attributes.GetNamedItem("DISABLE") != null)
                    disable = Convert.ToBoolean(_xmlItemNode.Attributes.GetNamedItem("DISABLE").Value);
                if (_xmlItemNode.Attributes.GetNamedItem("MODIFIED") != null)
                    modified = Convert.ToBoolean(_xmlItemNode.Attributes.GetNamedItem("MODIFIED").Value);

                this.ID = item;
                this.Status = status;
                this.Disable = disable;
                this.Modified = modified;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ID#" + _id.ToString());
            sb.AppendLine("Status#" + _status.ToString());
            sb.AppendLine("Disable#" + _disable.ToString());
            sb.AppendLine("Modified#" + _modified.ToString());

            return base.ToString() + "\n" + sb.ToString();
        }

        public void WriteXmlNode()
        {
            // Only STATUS and MODIFIED are written back, while ID and DISABLE stay as loaded. A
            // missing attribute is added, since the loader treats both as optional.
            if (_xmlItemNode != null)
            {
                ((XmlElement)this._xmlItemNode).SetAttribute("STATUS", this.Status.ToString());
                ((XmlElement)this._xmlItemNode).SetAttribute("MODIFIED", this.Modified.ToString());
            }
        }
        /// <summary>
        /// Appends a rowdata element to the row's item node (its second child, where GridRow reads
        /// the items) and makes it this item's node. ITEM and DISABLE take the fields; STATUS and
        /// MODIFIED start empty, so WriteXmlNode has to follow to fill them. Row.XmlData must be
        /// set.
        /// </summary>
        public void CreateXmlNode()
        {
            //create a new Node for modified data
            XmlElement newItem = this._row.XmlData.OwnerDocument.CreateElement("rowdata");
            XmlAttribute aID = this._row.XmlData.OwnerDocument.CreateAttribute("ITEM");
            XmlAttribute aStatus = this._row.XmlData.OwnerDocument.CreateAttribute("STATUS");
            XmlAttribute aDisable = this._row.XmlData.OwnerDocument.CreateAttribute("DISABLE");
            XmlAttribute aModified = this._row.XmlData.OwnerDocument.CreateAttribute("MODIFIED");
            aID.Value = this.ID.ToString();
            aDisable.Value = this.Disable.ToString();
            //write attributes and append to parent node
            newItem.Attributes.Append(aID);
            newItem.Attributes.Append(aStatus);
            newItem.Attributes.Append(aDisable);
            newItem.Attributes.Append(aModified);
            this._row.XmlData.ChildNodes[1].AppendChild(newItem);
            this._xmlItemNode = newItem;
        }
        public void DeleteXmlNode()
        {
            // The node lies in the row's item node, where GridRow reads it and CreateXmlNode puts
            // it. The reference is kept after removal.
            if (_xmlItemNode != null)
                this._row.XmlData.ChildNodes[1].RemoveChild(_xmlItemNode);
        }
    }
}
