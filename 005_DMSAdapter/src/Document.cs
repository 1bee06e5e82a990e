/*
 * Groups a document ID string with a list of DocProperty entries; the constructor starts the list
 * empty, so DocProperties is non-null until a caller assigns null.
 */
using System.Collections.Generic;

namespace DMSAdapter
{
    public class Document
    {
        private string m_sID;
        private List<DocProperty> m_DocPropList;

        public string ID
        {
            get { return m_sID; }
            set { m_sID = value; }
        }

        public List<DocProperty> DocProperties
        {
            get { return m_DocPropList; }
            set { m_DocPropList = value; }
        }

        public Document()
        {
            this.DocProperties = new List<DocProperty>();
        }
    
    }
}
