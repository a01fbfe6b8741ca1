/*
 * Carries the list of detail types under root "data" with array "detailtypes".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(Job))]
    [XmlRoot("data")]
    [Serializable]
    public class ReportPersonDetailTypeList
    {
        [XmlArray("detailtypes")]
        [XmlArrayItem("detailtype")]
        public List<ReportPersonDetailType> DetailTypes { get; set; }
    }
}
