/*
 * Extension methods that return an XElement's markup as a string, either its content alone or the
 * element with its own tags.
 */
using System.Xml.Linq;

namespace GarneBex.BusinessObjects.Text
{
    public static class XmlHelper 
    {
            public static string ReadInnerXml(this XElement element)
            {
                using (var reader = element.CreateReader())
                {
                    // A new reader starts before the first node, where reading inner or outer XML
                    // gives an empty string, so it must first be moved onto the element.
                    reader.MoveToContent();
                    return reader.ReadInnerXml();
                }
            }

            public static string ReadOuterXml(this XElement element) // http://stackoverflow.com/questions/6578907/xelement-reading-inner-xml-as-text
            {
                using (var reader = element.CreateReader())
                {
                    reader.MoveToContent();
                    return reader.ReadOuterXml();
                }
            }    
    }
}
