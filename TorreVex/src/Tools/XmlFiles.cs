using System.Xml;

namespace TorreVex.Tools
{
    /// <summary>
    /// An XML file read for single values.
    /// </summary>
    public class XmlFiles
    {
        private XmlDocument document = new XmlDocument();

        public XmlFiles(string path)
        {
            document.Load(path);
        }

        /// <summary>
        /// Text of the first node the XPath selects, or null when there is none.
        /// </summary>
        public string GetNodeValue(string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }
    }
}
