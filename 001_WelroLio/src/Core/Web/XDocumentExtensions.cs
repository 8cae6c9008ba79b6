/*
 * Converts between LINQ to XML and XmlDocument trees by loading one from a reader over the other.
 */
using System.Xml;
using System.Xml.Linq;

namespace WelroLio.Core.Web
{
    public static class XDocumentExtensions
    {
        //Grabs XmlDocument from XDocument.
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            using (XmlReader xmlReader = xDocument.CreateReader())
                xmlDocument.Load(xmlReader);

            return xmlDocument;
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var nodeReader = new XmlNodeReader(xmlDocument))
            {
                // Moving to content skips leading comments and processing instructions, so they do
                // not reach the new XDocument.
                nodeReader.MoveToContent();
                return XDocument.Load(nodeReader);
            }
        }
    }
}
