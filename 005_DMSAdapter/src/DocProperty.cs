/*
 * Holds one metadata entry of a document: its name, its value of any type, and a separate PitName
 * string, each a plain settable property.
 */
namespace DMSAdapter
{
    public class DocProperty
    {
        private string m_sName;
        private object m_oValue;
        private string m_sPitName;

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public object Value
        {
            get { return m_oValue; }
            set { m_oValue = value; }
        }

        public string PitName
        {
            get { return m_sPitName; }
            set { m_sPitName = value; }
        }
    }
}
