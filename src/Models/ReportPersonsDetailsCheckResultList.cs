/*
 * Carries a list of check results under root "data".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ReportPersonsDetailsCheckResult))]
    [XmlRoot("data")]
    [Serializable]
    public class ReportPersonsDetailsCheckResultList
    {
        [XmlArray("reportpersonsdetailscheckresultlist")]
        [XmlArrayItem("reportpersonsdetailscheckresult")]
        public List<ReportPersonsDetailsCheckResult> CheckResult { get; set; }
    }
}
