/*
 * Turns values of T into XML strings and back with XmlSerializer. It writes through a StringWriter
 * into a StringBuilder and reads from a StringReader.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GarneBex.BusinessObjects.Text
{
    public class GenericXmlSerializer<T>
    {
        public string Serialize(T data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                XmlTextWriter xmlTextWriter = new XmlTextWriter(writer);
                serializer.Serialize(xmlTextWriter, data);
            }
            return sb.ToString();
        }

        public T Deserialize(string xmlString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T data;
            using (StringReader writer = new StringReader(xmlString))
            {
                XmlTextReader xmlTextWriter = new XmlTextReader(writer);
                // With DTD processing prohibited, input containing a DOCTYPE throws an
                // XmlException. The null resolver keeps the reader from loading any external
                // resource.
                xmlTextWriter.DtdProcessing = DtdProcessing.Prohibit;
                xmlTextWriter.XmlResolver = null;
                data = (T) serializer.Deserialize(xmlTextWriter);
            }
            return data;
        }
    }
}
