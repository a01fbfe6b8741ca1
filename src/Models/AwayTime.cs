/*
 * XML shapes for away times: an AwayTimeList is read from a data root whose awaytimes element
 * holds awaytime entries, and each entry keeps its date, category description and basetype as
 * plain strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("awaytime")]
    public class AwayTime
    {
        public string date { get; set; }
        public string category_description { get; set; }
        public string basetype { get; set; }

        public AwayTime()
        { }
    }

    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(AwayTime))]
    public class AwayTimeList
    {

        [XmlArray("awaytimes")]
        [XmlArrayItem("awaytime")]
        public List<AwayTime> AwayTimes { get; set; }

        public AwayTimeList()
        { }

    }

}
