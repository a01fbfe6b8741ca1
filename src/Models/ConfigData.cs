/*
 * Represents key/value configuration entries read from XML and looks up a value by key, with a
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("configdata")]

    public class ConfigData
    {
        public int id { get; set; }
        public string data_key { get; set; }
        public string data_type { get; set; }
        public string data_value { get; set; }
        public ConfigData() { }
    }






    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(ConfigData))]

    public class ConfigDataList
    {
        [XmlArray("configdatalist")]
        [XmlArrayItem("configdata")]
        public List<ConfigData> ConfigData { get; set; }

        public ConfigDataList() { }

        /// <summary>
        /// Scans in list order and returns the first entry whose data_key equals key exactly, case
        /// included. With no match it returns defaultvalue. The foreach throws if ConfigData was
        /// never filled.
        /// </summary>
        public string GetValue(string key, string defaultvalue = "")
        {
            foreach (ConfigData aconfigdata in ConfigData)
            {
                if (aconfigdata.data_key == key)
                    return aconfigdata.data_value;
            }

            return defaultvalue;
        }

    }
}
