/*
 * Holds the grid-wide settings and fills them from an XML node. The node's first child supplies
 * display attributes and one ItemStatus per child, and its second child supplies one ErrorMessage
 * per child. Assigning XmlData drives all of this: null restores the defaults and clears both
 * lists, while a node runs InitXmlData. The two lists have no setters, so callers edit them in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;

namespace DataGridProvider
{
    public class GridGlobaldata
    {
        /// <summary>
        /// This is the display year until a YEAR attribute replaces it, and ResetXmlData sets the
        /// same value back.
        /// </summary>
        private DateTime _displayYear = new DateTime(2010, 1, 1);
        public DateTime DisplayYear
        {
            get { return _displayYear; }
            set { _displayYear = value; }
        }

        private bool _showPassedItems = false;
        private Color _passedItemsColor = Color.WhiteSmoke;
        private ShowOption _showOption = ShowOption.ShowAsWeek;
        private ItemType _itemType = ItemType.TextItem;
        private List<ItemStatus> _itemStatusList = new List<ItemStatus>();
        private List<ErrorMessage> _errorMsgList = new List<ErrorMessage>();

        public bool ShowPassedItem
        {
            get { return _showPassedItems; }
            set { _showPassedItems = value; }
        }
        public Color PassedItemsColor
        {
            get { return _passedItemsColor; }
            set { _passedItemsColor = value; }
        }
        public ShowOption ShowOptions
        {
            get { return _showOption; }
            set { _showOption = value; }
        }
        public ItemType ItemAnzeige
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        /// <summary>
        /// The returned list is the live field, so adding to it changes this object's state and
        /// what ToString prints.
        /// </summary>
        public List<ItemStatus> ItemStatusList
        {
            get
            {
                return _itemStatusList;
            }
        }
        public List<ErrorMessage> ErrorMessageList
        {
            get
            {
                return _errorMsgList;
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
                // The node is stored first because InitXmlData reads the field rather than a
                // parameter.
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

        private void ResetXmlData()
        {
            this._displayYear = new DateTime(2010, 1, 1);
            this._showPassedItems = false;
            this._passedItemsColor = Color.WhiteSmoke;
            this._showOption = ShowOption.ShowAsWeek;
            this._itemType = ItemType.TextItem;
            this._itemStatusList.Clear();
            this._errorMsgList.Clear();
        }
        /// <summary>
        /// The node needs at least two children, because ChildNodes[0] and ChildNodes[1] are
        /// indexed without a count check. Attributes absent from the first child keep their current
        /// values. The lists are appended to and not cleared, so a second non-null assignment adds
        /// to the entries loaded by the first.
        /// </summary>
        private void InitXmlData()
        {
            if (_xmlNode == null)
                return;

            if (_xmlNode.ChildNodes[0].Attributes.GetNamedItem("YEAR") != null)
            {
                // YEAR must parse as an integer: "2012" gives 1 January 2012, and any other text
                // makes Convert.ToInt32 throw FormatException.
                int year = Convert.ToInt32(_xmlNode.ChildNodes[0].Attributes.GetNamedItem("YEAR").Value);
                this.DisplayYear = new DateTime(year, 1, 1);
            }
            if (_xmlNode.ChildNodes[0].Attributes.GetNamedItem("SHOWPASSEDITEMS") != null)
            {
                this.ShowPassedItem = Convert.ToBoolean(_xmlNode.ChildNodes[0].Attributes.GetNamedItem("SHOWPASSEDITEMS").Value);
            }
            if (_xmlNode.ChildNodes[0].Attributes.GetNamedItem("PASSEDITEMCOLOR") != null)
            {
                // Color.FromName gives a color with all ARGB components zero when the name is not
                // a known color.
                this.PassedItemsColor = Color.FromName(_xmlNode.ChildNodes[0].Attributes.GetNamedItem("PASSEDITEMCOLOR").Value);
            }
            if (_xmlNode.ChildNodes[0].Attributes.GetNamedItem("SHOWASMONTH") != null)
            {
                // SHOWASMONTH "True" selects ShowAsmonth and "False" selects ShowAsWeek;
                // Convert.ToBoolean throws on any other text.
                bool showAsMonth = Convert.ToBoolean(_xmlNode.ChildNodes[0].Attributes.GetNamedItem("SHOWASMONTH").Value);
                if (showAsMonth)
                    ShowOptions = ShowOption.ShowAsmonth;
                else
                    ShowOptions = ShowOption.ShowAsWeek;

            }
            if (_xmlNode.ChildNodes[0].Attributes.GetNamedItem("CHECKBOXITEMS") != null)
            {
                // CHECKBOXITEMS uses the same mapping: true gives CheckboxItem and false gives
                // TextItem.
                bool checkboxItems = Convert.ToBoolean(_xmlNode.ChildNodes[0].Attributes.GetNamedItem("CHECKBOXITEMS").Value);
                if (checkboxItems)
                    ItemAnzeige = ItemType.CheckboxItem;
                else
                    ItemAnzeige = ItemType.TextItem;
            }
            // Every child of the first node becomes a status entry, in document order.
            for (int p = 0; p < _xmlNode.ChildNodes[0].ChildNodes.Count; p++)
            {
                this.ItemStatusList.Add(new ItemStatus(_xmlNode.ChildNodes[0].ChildNodes[p]));
            }
            for (int p = 0; p < _xmlNode.ChildNodes[1].ChildNodes.Count; p++)
            {
                this.ErrorMessageList.Add(new ErrorMessage(_xmlNode.ChildNodes[1].ChildNodes[p]));
            }
        }

        /// <summary>
        /// Prints one value per line after the type name: year, flag, color, show option and item
        /// type, then each list preceded by its count.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(_displayYear.ToString());
            sb.AppendLine(_showPassedItems.ToString());
            sb.AppendLine(_passedItemsColor.ToString());
            sb.AppendLine(_showOption.ToString());
            sb.AppendLine(_itemType.ToString());

            sb.AppendLine(_itemStatusList.Count.ToString());
            if(_itemStatusList.Count > 0)
            {
                for (int i = 0; i < _itemStatusList.Count; i++)
                    sb.AppendLine(_itemStatusList[i].ToString());
            }

            sb.AppendLine(_errorMsgList.Count.ToString());
            if(_errorMsgList.Count > 0)
            {
                for (int i = 0; i < _errorMsgList.Count; i++)
                    sb.AppendLine(_errorMsgList[i].ToString());
            }

            return base.ToString() + "\n" + sb.ToString();
        }
    }
}
