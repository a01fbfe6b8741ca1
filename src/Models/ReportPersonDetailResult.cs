/*
 * The result of an entry as a key, with a German text for display.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class ReportPersonDetailResult
    {
        [XmlElement("resultkey")]
        public string ResultKey { get; set; }

        public string ResultName
        {
            get
            {
                // Only "ok" and "notok" have their own texts. Null and every other key give "Keine
                // Angabe".
                switch (ResultKey)
                {
                    case "ok":
                        return "Keine Mängel sind aufgetreten";
                    case "notok":
                        return "Folgende Mängel sind aufgetreten";
                    default:
                        return "Keine Angabe";
                }
            }
        }

        public ReportPersonDetailResult() { }
        public ReportPersonDetailResult(string key)
        {
            ResultKey = key;
        }
    }
}
