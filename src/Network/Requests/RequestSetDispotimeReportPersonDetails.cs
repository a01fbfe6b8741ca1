/*
 * Carries one report person detail entry as a set request and applies the same change to locally
 * cached XML when handled offline. The constructor wraps the entry and sets the request type.
 * SetOfflineData parses the request's Xml string and reads the entry's fields by XPath. It looks
 * up the job and detail type in caches keyed by the report date, then inserts a new
 * reportpersondetail or edits the one with the given guid. Finally it flags that node dirty, or
 * deleted, and writes the day's person details cache file back.
 */
using System;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

using Xamarin.Forms;
using Xamarin.Essentials;

using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]

    public class RequestSetDispotimeReportPersonDetails : Request, IRequestOfflineCapable
    {
        /// <summary>
        /// SetOfflineData expects this entry at request/request_xml/reportpersondetail in Xml.
        /// </summary>
        [XmlElement("request_xml")]
        public TransferReportPersonDetailsXMLWrapper m_reportpersondetails { get; set; }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; it leaves RequestType and serializerRequest
        /// unset.
        /// </summary>
        public RequestSetDispotimeReportPersonDetails()
        { }
        /// <summary>
        /// trp is stored inside the wrapper unchanged. The serializer is built for this concrete
        /// type, so serializing through it includes the wrapper.
        /// </summary>
        public RequestSetDispotimeReportPersonDetails(TransferReportPersonDetails trp)
        {
            RequestType = RequestTypes.SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS;

            m_reportpersondetails = new TransferReportPersonDetailsXMLWrapper();
            m_reportpersondetails.m_reportpersondetail = trp;

            serializerRequest = new XmlSerializer(typeof(RequestSetDispotimeReportPersonDetails));
        }

        /// <summary>
        /// Returns an empty name. With both get-response checks false and SupportsOfflineSet true,
        /// only the offline set path is declared for this request.
        /// </summary>
        public string GetOfflineFilename()
        {
            return "";
        }

        public bool SupportsOfflineGetResponse()
        {
            return false;
        }
        public bool SupportsOfflineGetResponseXml()
        {
            return false;
        }
        public bool SupportsOfflineSet()
        {
            return true;
        }

        /// <summary>
        /// Applies this request to the offline cache. The required fields date, jobid, shift and
        /// staffid must be present and parseable, or the method throws before any cache is loaded;
        /// optional fields fall back through GetXmlText. The steps run in order: parse, resolve
        /// staff, build ISO times, load three cached documents, insert or locate the entry,
        /// overwrite it or mark it deleted, flag it dirty and save. The person details document is
        /// saved only in the final step.
        /// </summary>
        public async Task SetOfflineData()
        {
            // Load current request
            var doc = new XmlDocument();
            doc.LoadXml(Xml);

            // Extract relevant Xml data
            DateTime rpddate = DateTime.Parse(doc.SelectSingleNode("request/request_xml/reportpersondetail/date").InnerText);
            // guid and persongroupguid stay empty when their elements are absent, and an empty
            // guid later selects the insert path.
            string guid = "";
            string persongroupguid = "";
            if (doc.SelectSingleNode("request/request_xml/reportpersondetail/guid") != null)
                guid = doc.SelectSingleNode("request/request_xml/reportpersondetail/guid").InnerText;
            if (doc.SelectSingleNode("request/request_xml/reportpersondetail/persongroupguid") != null)
                persongroupguid = doc.SelectSingleNode("request/request_xml/reportpersondetail/persongroupguid").InnerText;
            // int.Parse throws when jobid, shift or staffid is not an integer, and a missing
            // element throws on InnerText.
            int jobid = int.Parse(doc.SelectSingleNode("request/request_xml/reportpersondetail/jobid").InnerText);
            int shift = int.Parse(doc.SelectSingleNode("request/request_xml/reportpersondetail/shift").InnerText);
            int staffid = int.Parse(doc.SelectSingleNode("request/request_xml/reportpersondetail/staffid").InnerText);
            // Only the exact text "1" marks a delete; a missing element, "0" or "true" all keep
            // the entry.
            bool isdeleted = (GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/is_deleted"),"") == "1" ? true : false);

            // A staffid of 0 stands for the current user and is replaced by the app property
            // currentuserid.
            if (staffid == 0)
            {
                staffid = (int)((App)Application.Current).Data.GetAppProperty("currentuserid", false, 0);
            }

            // A missing detailtype falls back to work_time, and each of the other fields below
            // falls back to an empty string.
            string detailtype            = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/detailtype"), "work_time");
            string resultkey             = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/resultkey"), "");
            string partguid              = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/partguid"), "");
            string problems              = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/problems"), "");
            string recommendations       = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/recommendations"), "");
            string description           = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/description"), "");
            string is_outoforder         = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/is_outoforder"), "");
            string is_outoforder_cause   = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/is_outoforder_cause"), "");
            string employee_way_license_plate = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/employee_way_licence_plate"), "");
            string employee_way_km       = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/employee_way_km"), "");
            string employee_begin        = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/employee_begin"), "");
            string employee_end          = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/employee_end"), "");
            string employee_value        = GetXmlText(doc.SelectSingleNode("request/request_xml/reportpersondetail/employee_value"), "");

            // Convert employee_begin and employee_end times to DateTime 
            string employee_begin_iso = "";
            string employee_end_iso = "";
            // Only the time of day is kept from employee_begin, joined to the report date with the
            // device's offset on that date and time. For example, date 2021-05-03 and begin 07:30
            // give "2021-05-03T07:30:00+02:00" in Germany. employee_begin must hold a parseable
            // time, even when deleting.
            employee_begin_iso = rpddate.Add(DateTime.Parse(employee_begin).TimeOfDay).ToString("yyyy-MM-dd'T'HH:mm:sszzz");
            // begin and end serve only to compute the displayed duration; the stored times are the
            // ISO strings.
            DateTime begin = DateTime.Parse(employee_begin_iso);
            // end starts equal to begin, so an entry still running shows a duration of 00:00.
            DateTime end = DateTime.Parse(employee_begin_iso);
            if (employee_end != "")
            {
                // For example, begin 22:00 and end 06:00 put end before begin, so end moves one
                // day forward and the duration becomes 08:00. employee_end_iso itself keeps the
                // report date.
                employee_end_iso = rpddate.Add(DateTime.Parse(employee_end).TimeOfDay).ToString("yyyy-MM-dd'T'HH:mm:sszzz");
                end = DateTime.Parse(employee_end_iso);
                // An end before the begin lies on the next day (a night shift).
                if (end < begin) end = end.AddDays(1);
            }

            // Add job cache to xml
            bool isOnlyScheduled = ((App)Application.Current).Data.ConfigData.GetValue("cydara.dispotime.limittoschedule", "0") == "1";
            // The job list cache name encodes the report date and the limittoschedule flag; with
            // the flag on it reads RequestGetJobList_<yyyy-MM-dd>_1_0_1_0_0.xml, and with it off a
            // different file.
            string filename_joblist = "RequestGetJobList_" + rpddate.ToString("yyyy-MM-dd") + "_" + (isOnlyScheduled ? "1" : "0") + "_0_1_0_0.xml";
            var xmldoc_joblist = await CYDARA.Storage.OfflineModeController.GetCachedData(filename_joblist);
            // jobid is compared as text in the XPath. Only the insert path reads xml_job, and it
            // does so without a null check.
            var xml_job = xmldoc_joblist.SelectSingleNode("/data/joblist/job[jobid = '" + jobid.ToString() + "']");

            // Getting detailtype
            string filename_detailtypes = "RequestGetDispoTimeDetailTypes_" + rpddate.ToString("yyyy-MM-dd") + "_.xml";
            var xmldoc_detailtypes = await CYDARA.Storage.OfflineModeController.GetCachedData(filename_detailtypes);
            // Finds the cached catalogue entry whose key matches detailtype; its fields are copied
            // into the entry only on the non-delete path.
            var xml_catalog_detailtype = xmldoc_detailtypes.SelectSingleNode("/data/detailtypes/detailtype[key= '" + detailtype.ToString() + "']");

            // Load reportpersonsdetails
            string filename_rpd = "RequestGetDispotimeReportPersonDetails_" + rpddate.ToString("yyyy-MM-dd") + ".xml";
            // This is the one document that is modified and saved at the end; the job list and
            // detail type documents are only read.
            var xmldoc_rpd = await CYDARA.Storage.OfflineModeController.GetCachedData(filename_rpd);

            // Insert or edit entry in cache
            XmlNode xml_rpd;
            // An empty guid means a new entry: a node with a fresh GUID is appended under
            // data/reportpersonsdetails. Otherwise the existing node with that guid is edited.
            if (guid == "")
            {
                // Insert new
                xml_rpd = AddXmlElement(xmldoc_rpd, xmldoc_rpd.SelectSingleNode("data/reportpersonsdetails"), "reportpersondetail", "");
                // The generated GUID becomes the node's key for the guid lookup used by the edit
                // path.
                AddXmlElement(xmldoc_rpd, xml_rpd, "guid", Guid.NewGuid().ToString());
                if (persongroupguid != "")
                    AddXmlElement(xmldoc_rpd, xml_rpd, "persongroupguid", persongroupguid);
                AddXmlElement(xmldoc_rpd, xml_rpd, "staffid", staffid.ToString());
                // ispresence, job number, title, client and location are copied from the cached
                // job, and each of those child elements must exist there.
                AddXmlElement(xmldoc_rpd, xml_rpd, "ispresence", xml_job.SelectSingleNode("ispresence").InnerText);
                AddXmlElement(xmldoc_rpd, xml_rpd, "is_deleted", "0");

                // Add Job information
                AddXmlElement(xmldoc_rpd, xml_rpd, "jobid", jobid.ToString());
                AddXmlElement(xmldoc_rpd, xml_rpd, "jobnumber", xml_job.SelectSingleNode("jobnumber").InnerText);
                // The number and title are joined with " - ", e.g. "1042" and "Service" give "1042
                // - Service".
                AddXmlElement(xmldoc_rpd, xml_rpd, "jobnumbertitle", xml_job.SelectSingleNode("jobnumber").InnerText + " - " + xml_job.SelectSingleNode("jobtitle").InnerText);
                string staffname = "";
                // Searches every person group of the job for a person with this staffid and takes
                // the first match's name; a miss leaves staffname empty.
                var xml_staffname = xml_job.SelectSingleNode("persongroups/persongroup/persongrouppersons/persongroupperson[id=" + staffid.ToString() + "]/name");
                if (xml_staffname != null) staffname = xml_staffname.InnerText;
                AddXmlElement(xmldoc_rpd, xml_rpd, "staffname", staffname);
                AddXmlElement(xmldoc_rpd, xml_rpd, "clientid", xml_job.SelectSingleNode("clientid").InnerText);
                AddXmlElement(xmldoc_rpd, xml_rpd, "clientname", xml_job.SelectSingleNode("clientname").InnerText);
                AddXmlElement(xmldoc_rpd, xml_rpd, "locationname", xml_job.SelectSingleNode("locationname").InnerText);
                AddXmlElement(xmldoc_rpd, xml_rpd, "location", xml_job.SelectSingleNode("locationname").InnerText);

                AddXmlElement(xmldoc_rpd, xml_rpd, "reportid", "0");
                AddXmlElement(xmldoc_rpd, xml_rpd, "reportdate", rpddate.ToString("yyyy-MM-dd"));

                string persongroupname = "";
                string ccmitemname = "";
                string persongroupccmitemname = "";
                string ccmitemguid = "";

                // The group fields are added only when persongroupguid matches a group of the job;
                // otherwise persongroupname, persongroupccmitemname and ccmitemguid are absent
                // from the node.
                var xml_persongroup = xml_job.SelectSingleNode("persongroups/persongroup[guid='" + persongroupguid.ToString() + "']");
                if (xml_persongroup != null)
                {
                    persongroupname = xml_persongroup.SelectSingleNode("name").InnerText;
                    ccmitemname = xml_persongroup.SelectSingleNode("ccmitemname").InnerText;

                    // group name for list
                    persongroupccmitemname = persongroupname;
                    // The display name joins group and item; "Team A" and "Pump 3" give "Team A -
                    // Pump 3", and an empty group name leaves just "Pump 3".
                    if (ccmitemname != "")
                    {
                        if (persongroupccmitemname != "") persongroupccmitemname += " - ";
                        persongroupccmitemname += ccmitemname;
                    }

                    AddXmlElement(xmldoc_rpd, xml_rpd, "persongroupname", persongroupname);
                    AddXmlElement(xmldoc_rpd, xml_rpd, "persongroupccmitemname", persongroupccmitemname);
                    // ccmitemguid is written as an empty string here.
                    AddXmlElement(xmldoc_rpd, xml_rpd, "ccmitemguid", ccmitemguid);

                }
                AddXmlElement(xmldoc_rpd, xml_rpd, "isconfirmed", "0");
                AddXmlElement(xmldoc_rpd, xml_rpd, "signatureguid", "");

                // New entries from server are adding an empty elements
                AddXmlElement(xmldoc_rpd, xml_rpd, "cache_isnew", "1");
                // cache_isnew marks the node as inserted by this method; cache_isdirty is set
                // again after the branch for every path.
                AddXmlElement(xmldoc_rpd, xml_rpd, "cache_isdirty", "1");
                // These elements are created empty so that the shared update block below finds
                // every path it writes. A missing one would make SelectSingleNode return null and
                // the assignment throw.
                XmlNode xml_shift = AddXmlElement(xmldoc_rpd, xml_rpd, "shift", "");
                AddXmlElement(xmldoc_rpd, xml_shift, "shiftvalue", "");
                XmlNode xml_result = AddXmlElement(xmldoc_rpd, xml_rpd, "result", "");
                AddXmlElement(xmldoc_rpd, xml_result, "resultkey", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "partguid", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "ticketid", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "description", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "problems", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "recommendations", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "is_outoforder", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "is_outoforder_cause", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_way_licence_plate", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_begin", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_end", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_begin_readable", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_end_readable", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_way_km", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_value", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "employee_duration_readable", "");
                AddXmlElement(xmldoc_rpd, xml_rpd, "isrunning", "");
                XmlNode xml_detailtype = AddXmlElement(xmldoc_rpd, xml_rpd, "detailtype", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "key", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "name", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "editortype", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "editvaluelabel", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "editvaluedefault", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "editvalueformatstring", "");
                AddXmlElement(xmldoc_rpd, xml_detailtype, "editvalueformatstringsuffix", "");
            }
            else
            {
                // An unknown guid yields null, and the later SelectSingleNode calls on xml_rpd
                // then throw.
                xml_rpd = xmldoc_rpd.SelectSingleNode("data/reportpersonsdetails/reportpersondetail[guid='" + guid + "']");
            }

            // A non-delete overwrites every editable field, including those the request left
            // empty, so an absent element clears the cached value.
            if (!isdeleted)
            {
                xml_rpd.SelectSingleNode("shift/shiftvalue").InnerText = shift.ToString();
                xml_rpd.SelectSingleNode("result/resultkey").InnerText = resultkey;
                xml_rpd.SelectSingleNode("partguid").InnerText = partguid;
                // ticketid is cleared on every update.
                xml_rpd.SelectSingleNode("ticketid").InnerText = "";
                xml_rpd.SelectSingleNode("problems").InnerText = problems;
                xml_rpd.SelectSingleNode("recommendations").InnerText = recommendations;
                xml_rpd.SelectSingleNode("description").InnerText = description;
                xml_rpd.SelectSingleNode("is_outoforder").InnerText = is_outoforder;
                xml_rpd.SelectSingleNode("is_outoforder_cause").InnerText = is_outoforder_cause;
                xml_rpd.SelectSingleNode("employee_way_km").InnerText = employee_way_km;
                xml_rpd.SelectSingleNode("employee_value").InnerText = employee_value;
                xml_rpd.SelectSingleNode("employee_way_licence_plate").InnerText = employee_way_license_plate;
                // The _readable fields keep the raw input times as sent; employee_begin and
                // employee_end get the ISO strings with date and offset.
                xml_rpd.SelectSingleNode("employee_begin_readable").InnerText = employee_begin;
                xml_rpd.SelectSingleNode("employee_end_readable").InnerText = employee_end;
                // An empty end marks the entry as still running.
                xml_rpd.SelectSingleNode("isrunning").InnerText = (employee_end == "") ? "1" : "0";

                xml_rpd.SelectSingleNode("employee_begin").InnerText = employee_begin_iso;
                // employee_end_iso stays empty for a running entry.
                xml_rpd.SelectSingleNode("employee_end").InnerText = employee_end_iso;
                // Only Hours and Minutes are used; the span is always less than one day.
                xml_rpd.SelectSingleNode("employee_duration_readable").InnerText = (end - begin).Hours.ToString("00") + ":" + (end - begin).Minutes.ToString("00");
                // xml_catalog_detailtype is null when the detail type is missing from the cached
                // list, and these lines then throw.
                xml_rpd.SelectSingleNode("detailtype/key").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("key"), "");
                xml_rpd.SelectSingleNode("detailtype/name").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("name"), "");
                xml_rpd.SelectSingleNode("detailtype/editortype").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("editortype"), "");
                xml_rpd.SelectSingleNode("detailtype/editvaluelabel").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("editvaluelabel"), "");
                xml_rpd.SelectSingleNode("detailtype/editvaluedefault").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("editvaluedefault"), "");
                xml_rpd.SelectSingleNode("detailtype/editvalueformatstring").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("editvalueformatstring"), "");
                xml_rpd.SelectSingleNode("detailtype/editvalueformatstringsuffix").InnerText = GetXmlText(xml_catalog_detailtype.SelectSingleNode("editvalueformatstringsuffix"), "");
            }
            else
            {
                // Mark entry as deleted - will be deleted by server
                var xml_isdeleted = xml_rpd.SelectSingleNode("cache_isdeleted");
                // cache_isdeleted is added on the first delete and overwritten on later ones, so
                // deleting twice leaves one element. All other fields keep their last values.
                if (xml_isdeleted == null)
                {
                    AddXmlElement(xmldoc_rpd, xml_rpd, "cache_isdeleted", "1");
                } else
                {
                    xml_isdeleted.InnerText = "1";
                }
                // Inserted nodes always have is_deleted; an edited node must already carry it in
                // the cache.
                xml_rpd.SelectSingleNode("is_deleted").InnerText = "1";
            }

            // Mark entry as dirty
            var xml_isdirty = xml_rpd.SelectSingleNode("cache_isdirty");
            // Dirty is set on every path: insert, edit and delete. Inserted nodes already have the
            // element, so only its text is reset.
            if (xml_isdirty == null)
            {
                AddXmlElement(xmldoc_rpd, xml_rpd, "cache_isdirty", "1");
            }
            else
            {
                xml_isdirty.InnerText = "1";
            }


            // Save Document
            await CYDARA.Storage.OfflineModeController.SetCachedData(filename_rpd, xmldoc_rpd);
        }
    }

}
