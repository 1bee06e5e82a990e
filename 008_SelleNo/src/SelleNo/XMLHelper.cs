using System;
using System.IO;
using System.Xml.Serialization;

namespace SelleNo
{
    /// <summary>
    /// Serialisiert Beschreibungen mit dem XmlSerializer in einen String und zurück.
    /// </summary>
    public static class XMLHelper
    {
        public static string ToXML(object obj, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static object FromXML(string xml, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
