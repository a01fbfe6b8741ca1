/*
 * Describes a kind of detail entry: key, name, editor type and how its value is labelled,
 * defaulted and formatted.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("detailtype")]
    public class ReportPersonDetailType
    {
        public string key { get; set; }
        public string name { get; set; }
        /// <summary>
        /// ReportPersonDetail.ReadableValue looks in this for ";editdatetime;" and ";editvalue;",
        /// and the format string goes to decimal.ToString.
        /// </summary>
        public string editortype { get; set; }
        public string editvaluelabel { get; set; }
        public string editvaluedefault { get; set; }
        public string editvalueformatstring { get; set; }
        public string editvalueformatstringsuffix { get; set; }
    }
}
