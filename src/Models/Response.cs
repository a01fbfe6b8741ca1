using System;
using System.Xml;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("response")]
    public class Response
    {
        /// <summary>
        /// this is used when receiving a login response
        /// </summary>
        public string response_data1 { get; set; }
        /// <summary>
        /// this is used when receiving a login response
        /// </summary>
        public string response_data2 { get; set; }
        /// <summary>
        /// this is used when receiving a login response
        /// </summary>
        public string response_data3 { get; set; }
        /// <summary>
        /// http style response code: 200 for ok
        /// </summary>
        public string response_code { get; set; }
        /// <summary>
        /// the original date the response was sent
        /// </summary>
        public string response_date { get; set; }
        /// <summary>
        /// the response message info text
        /// </summary>
        public string response_message { get; set; }
        /// <summary>
        /// for "easy" nested xml reading
        /// </summary>
        public string response_simpledata { get; set; }
        /// <summary>
        /// this is used to receive "complex" xml
        /// </summary>
        public XmlNode response_xml { get; set; }
        public string OriginalResponseXml { get; set; }

        /// <summary>
        /// with this method we retrieve the XML data 
        /// after the basic XML response has been parsed
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetData()
        {
            // This throws when response_xml is null; an empty inner XML returns null rather than a
            // document.
            if (!String.IsNullOrEmpty(this.response_xml.InnerXml.ToString()))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A fresh data root is built so the returned document has data as its root,
                // whatever wraps it in the response.
                xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                  "<data xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"></data>");
                // Only the children of the first data element under response_xml are copied; if
                // there is no such element this throws.
                foreach (XmlNode node in this.response_xml.SelectSingleNode("data").ChildNodes)
                {
                    // Nodes from another document must be imported before they can be appended
                    // here.
                    XmlNode importNode = xmlDoc.ImportNode(node, true);
                    xmlDoc.DocumentElement.AppendChild(importNode);
                }
                return xmlDoc;
            }
            return null;
        }
    }
}
