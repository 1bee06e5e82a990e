/*
 * Holds one error entry, an ID and a text. These come either from a constructor or from the ID and
 * STRING attributes of an XML node, and GridGlobaldata builds one for each child of its second
 * settings child.
 */
using System.Text;
using System.Xml;

namespace DataGridProvider
{
    public class ErrorMessage
    {
        private string _errorMsg = "";
        public string ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }

        private string _id = "";
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }


        private XmlNode _xmlNode;
        public XmlNode XmlData
        {
            get
            {
                return _xmlNode;
            }
            // A null node sets both strings to null. Otherwise each attribute that is present
            // overwrites its field, and a missing one leaves the earlier value, which is empty for
            // a new instance.
            set
            {
                _xmlNode = value;
                if (_xmlNode == null)
                {
                    this.ErrorMsg = null;
                    this.ID = null;
                }
                else
                {
                    if (_xmlNode.Attributes.GetNamedItem("STRING") != null)
                        this.ErrorMsg = _xmlNode.Attributes.GetNamedItem("STRING").Value;
                    if (_xmlNode.Attributes.GetNamedItem("ID") != null)
                        this.ID = _xmlNode.Attributes.GetNamedItem("ID").Value;
                }
            }
        }

        public ErrorMessage(string id, string msg)
        {
            this._id = id;
            this._errorMsg = msg;
        }

        public ErrorMessage()
        {
        }

        public ErrorMessage(XmlNode node)
        {
            this.XmlData = node;
        }

        /// <summary>
        /// Output is the type name, a newline, then one ErrorMessage# line and one ID# line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ErrorMessage#" + _errorMsg);
            sb.AppendLine("ID#" + _id);
            return base.ToString() + "\n" + sb.ToString();
        }

    }
}
