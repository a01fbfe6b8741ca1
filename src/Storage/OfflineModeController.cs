/*
 * Moves the app between online and offline work by caching server responses as files and later
 * uploading offline edits. SetOfflineMode checks permission, logs in again, then runs the private
 * Get helpers in turn. Each helper stores its request's offline file name in the shared static
 * filename before sending, and the caller writes the returned XML under that name at once, so a
 * helper call and its file write must stay paired. GetCachedData, SetCachedData and
 * DeleteCacheFile read, replace or remove single cache files. SetOnlineMode uploads changed time
 * entries, then their confirmation reports, and only then clears the offline state.
 */
using CYDARA;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using PCLStorage;
using CYDARA.Network.Requests;
using CYDARA.Models;
using CYDARA.Utils;

namespace CYDARA.Storage
{
    public class OfflineModeController
    {
        /// <summary>
        /// Shared static state set by every Get helper to the offline file name of the request it
        /// just built. It is meaningful only right after a helper returns, because the next helper
        /// overwrites it.
        /// </summary>
        private static string filename;

        /// <summary>
        /// Fails unless the config value cydara.allowoffline is exactly "1", where a missing key
        /// counts as "0", and also fails when already offline. IsOffline becomes true only as the
        /// last step, so if any request or write throws, the app stays online while the persisted
        /// offline_date and the files written so far remain.
        /// </summary>
        public static async Task SetOfflineMode()
        {
            // set data
            DataManager _data = ((App)Application.Current).Data;

            if (_data.ConfigData.GetValue("cydara.allowoffline", "0") != "1") throw new Exception("Leider besitzen Sie aktuell nicht die Erlaubnis, diese App im Offline-Modus zu verwenden. Bitte wenden Sie sich an Ihren Ansprechpartner Ihres Unternehmens, um zu erfahren, wie dieses Leistungsmerkmal für Sie aktiviert werden kann.");
            if (_data.IsOffline) throw new InvalidOperationException("Die App ist bereits im Offline-Modus");
            // Records the switch date persistently; SetOnlineMode clears it with an empty string.
            // SelectedDate is set to CurrentDate right after this, because the date-based helpers
            // below build their requests from SelectedDate.
            _data.SetAppProperty("offline_date", _data.CurrentDate, persist: true);

            // set selected date to today
            _data.SelectedDate = _data.CurrentDate;

            // OFFLINE_MODE

            // create folder structure
            StorageManager sm = new StorageManager();
            await sm.InitializeFolders();

            string cd;
            // config data
            cd = await GetConfigData();
            // Here filename is the one GetConfigData just set. ReplaceExisting overwrites a cache
            // file left from an earlier offline session.
            IFile file01 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file01.WriteAllTextAsync(cd);

            // login

            Models.Person u = new Models.Person();
            u.Username = ((App)Application.Current).Data.GetAppProperty("username", false, null) as string;
            u.Password = ((App)Application.Current).Data.GetAppProperty("password", false, null) as string;

            // Logs in again with the stored username and password. On code "200" the token from
            // response_data2 is stored, and the raw login XML is cached under the login request's
            // own file name rather than the shared filename field.
            RequestLogin request_login = new RequestLogin(u);
            Models.Response resp0 = await request_login.SendRequest();

            if (resp0.response_code == "200")
            {
                ((App)Application.Current).Data.SetAppProperty("token", resp0.response_data2);

                IFile filelogin = await sm.OfflineCacheFolder.CreateFileAsync(request_login.GetOfflineFilename(), CreationCollisionOption.ReplaceExisting);
                await filelogin.WriteAllTextAsync(resp0.OriginalResponseXml);
            }
            else
            {
                throw new PriteZoAPIException(int.Parse(resp0.response_code), resp0.response_message);
            }

            // dashboard

            string act = await GetActivities4Dashboard();
            IFile file0 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file0.WriteAllTextAsync(act);

            // The time entries for SelectedDate are cached and also parsed below to find which
            // confirmation reports to fetch.
            string rpdl = await GetReportPersonsDetails4Jobs();
            IFile file = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file.WriteAllTextAsync(rpdl);

            // confirmation reports
            XmlDocument x = new XmlDocument();
            x.LoadXml(rpdl);

            List<string> sigguids = new List<string>();
            // Collects the distinct signature guids of confirmed entries so each confirmation
            // report is requested once. For example, three confirmed entries with guid A and one
            // with guid B give the list [A, B] and two requests.
            foreach (XmlNode xn in x.SelectNodes("data/reportpersonsdetails/reportpersondetail[isconfirmed='1']"))
            {
                string sigguid = xn.SelectSingleNode("signatureguid").InnerText;
                if (!sigguids.Contains(sigguid)) sigguids.Add(sigguid);
            }

            foreach (string sigguid in sigguids)
            {
                // Each report is cached under the name GetConfirmationReport set for that guid;
                // SetOnlineMode calls the same helper again for the guids it syncs.
                string confrep = await GetConfirmationReport(sigguid);
                IFile fileconfrep = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
                await fileconfrep.WriteAllTextAsync(confrep);
            }

            // dispotime

            string job1 = await GetJobList4DispoTime(false);
            IFile file1 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file1.WriteAllTextAsync(job1);

            string job2 = await GetJobList4DispoTime(true);
            IFile file2 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file2.WriteAllTextAsync(job2);

            // job list dashboard
            string job3 = await GetJobList4Dashboard();
            IFile file3 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file3.WriteAllTextAsync(job3);

            // detail types

            string ddt = await GetDispoTimeDetailTypes("START");
            IFile file4 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file4.WriteAllTextAsync(ddt);

            string ddt1 = await GetDispoTimeDetailTypes("INSERT_WIZARD_WORKTIME");
            IFile file5 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file5.WriteAllTextAsync(ddt1);

            string ddt2 = await GetDispoTimeDetailTypes("OTHER");
            IFile file6 = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file6.WriteAllTextAsync(ddt2);

            // done
            _data.IsOffline = true;
        }

        /// <summary>
        /// Reads the cache file named by the request's GetOfflineFilename and parses it as XML. The
        /// request must implement IRequestOfflineCapable, or the cast throws InvalidCastException.
        /// Text that is not well-formed XML makes LoadXml throw XmlException.
        /// </summary>
        public static async Task<XmlDocument> GetCachedData(Request r)
        {
            // create folder structure
            StorageManager sm = new StorageManager();
            await sm.PrepareFolders();

            string filename = ((IRequestOfflineCapable)r).GetOfflineFilename();
            IFile file = await sm.OfflineCacheFolder.GetFileAsync(filename);
            (await file.OpenAsync(FileAccess.Read)).Dispose();
            string data = await file.ReadAllTextAsync();
            XmlDocument x = new XmlDocument();
            x.LoadXml(data);
            return x;
        }

        /// <summary>
        /// Works like the request overload but takes the cache file name directly and skips the
        /// open-and-close step before reading.
        /// </summary>
        public static async Task<XmlDocument> GetCachedData(string filename)
        {
            // create folder structure
            StorageManager sm = new StorageManager();
            await sm.PrepareFolders();

            IFile file = await sm.OfflineCacheFolder.GetFileAsync(filename);
            string data = await file.ReadAllTextAsync();
            XmlDocument x = new XmlDocument();
            x.LoadXml(data);
            return x;
        }


        /// <summary>
        /// Writes the document's OuterXml as the whole new content of the cache file, creating the
        /// file or replacing what was there.
        /// </summary>
        public static async Task SetCachedData(string filename, XmlDocument x)
        {
            // create folder structure
            StorageManager sm = new StorageManager();
            await sm.PrepareFolders();

            IFile file = await sm.OfflineCacheFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);
            await file.WriteAllTextAsync(x.OuterXml);
        }

        /// <summary>
        /// Looks the cache file up by name in the offline folder, then deletes it.
        /// </summary>
        public static async Task DeleteCacheFile(string filename)
        {
            // create folder structure
            StorageManager sm = new StorageManager();
            await sm.PrepareFolders();

            IFile file = await sm.OfflineCacheFolder.GetFileAsync(filename);
            await file.DeleteAsync();
        }

        /// <summary>
        /// Runs in two phases. First each changed time entry is uploaded. Then, for each signature
        /// guid found among the uploaded entries, the confirmation report is fetched, given those
        /// entries and uploaded. A FileOperationException, which the helpers raise on response code
        /// "901", clears offline_date and IsOffline before it is rethrown; any other failure leaves
        /// offline mode set.
        /// </summary>
        public static async Task SetOnlineMode()
        {
            DataManager _data = ((App)Application.Current).Data;

            // Maps each signature guid to the entries uploaded for it. SortedList keeps the keys
            // ordered, so reports are sent in key order, not in entry order.
            SortedList<string, List<ReportPersonDetail>> confirmationReportSignatureIDs = new SortedList<string, List<ReportPersonDetail>>();

            try
            {
                // sanity check
                if (!_data.IsOffline) throw new InvalidOperationException("Die App ist bereits im Online-Modus");

                // sync timesheets
                try
                {
                    // Requested while still offline; a "901" answer becomes the
                    // FileOperationException handled below.
                    string rpdl = await GetReportPersonsDetails4Jobs();

                    // transfer times
                    ReportPersonsDetailList reportPersonDetailsList = (ReportPersonsDetailList)Conv.XMLStringToObject(rpdl, typeof(ReportPersonsDetailList));
                    // IsOfflineCanSync is true only while entries are uploaded, and the finally
                    // block resets it even when an upload throws.
                    _data.IsOfflineCanSync = true;
                    try
                    {
                        foreach (ReportPersonDetail rp in reportPersonDetailsList.ReportPersonDetails)
                        {
                            // Only entries flagged dirty are sent. An entry that is both new and
                            // deleted is skipped. A new entry goes up with an empty guid, and an
                            // existing one keeps its guid.
                            if (rp.cache_isdirty)
                            {
                                if ((rp.cache_isnew) && (rp.cache_isdeleted))
                                {
                                    // skip; never synced and removed -> does not make sense
                                }
                                else
                                {
                                    if (rp.cache_isnew) rp.guid = "";

                                    // The group key is created before the upload, but the entry
                                    // joins the group only after a "200" answer.
                                    if (rp.signatureguid.Trim().Length > 0 && !confirmationReportSignatureIDs.ContainsKey(rp.signatureguid))
                                    {
                                        confirmationReportSignatureIDs.Add(rp.signatureguid, new List<ReportPersonDetail>());
                                    }

                                    TransferReportPersonDetails trp = new TransferReportPersonDetails(rp);
                                    RequestSetDispotimeReportPersonDetails req = new RequestSetDispotimeReportPersonDetails(trp);
                                    Response resp = await req.SendRequest();
                                    // A refused upload stops the sync and leaves offline mode set,
                                    // so the entry stays in the cache for a retry.
                                    if (resp.response_code != "200") throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
                                    // The server's guid replaces the local one, so new entries
                                    // carry their server guid into the confirmation report sent
                                    // later.
                                    rp.guid = resp.response_data1;

                                    // Contains keeps an entry from being listed twice under one
                                    // guid.
                                    if (rp.signatureguid.Trim().Length > 0 && !confirmationReportSignatureIDs[rp.signatureguid].Contains(rp))
                                    {
                                        confirmationReportSignatureIDs[rp.signatureguid].Add(rp);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        _data.IsOfflineCanSync = false;
                    }
                }
                catch (FileOperationException ex)
                {
                    // A cache load failure ends offline mode without syncing: offline_date is
                    // cleared persistently and IsOffline is reset before the exception goes on.
                    _data.SetAppProperty("offline_date", "", persist: true);
                    _data.IsOffline = false;
                    throw ex;
                }

                // sync clientconfirmations
                foreach (string signatureguid in confirmationReportSignatureIDs.Keys)
                {
                    // Each guid is handled on its own; a failure stops the loop, so guids later in
                    // key order are not sent.
                    try
                    {
                        string crs = await GetConfirmationReport(signatureguid);

                        _data.IsOfflineCanSync = true;
                        try
                        {
                            ConfirmationReport cr = (ConfirmationReport)Conv.XMLStringToObject(crs, typeof(ConfirmationReport));

                            // Entries are looked up by the report's own Guid, so it must equal the
                            // signature guid it was requested with, or the SortedList indexer
                            // throws KeyNotFoundException. Uploaded entries are appended to any
                            // the report already holds.
                            foreach (ReportPersonDetail rp in confirmationReportSignatureIDs[cr.Guid])
                            {
                                cr.ReportPersonDetails.Add(rp);
                            }

                            TransferConfirmationReport tr = new TransferConfirmationReport(cr);

                            RequestSetDispoTimeConfirmationReport req = new RequestSetDispoTimeConfirmationReport(tr);
                            Response resp = await req.SendRequest();
                            // A refused report aborts the sync with offline mode still set, and
                            // reports for earlier keys have already been sent.
                            if (resp.response_code != "200") throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        finally
                        {
                            _data.IsOfflineCanSync = false;
                        }
                    }
                    catch (FileOperationException ex)
                    {
                        // Handles a cache load failure the same way as the first phase.
                        _data.SetAppProperty("offline_date", "", persist: true);
                        _data.IsOffline = false;
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached only when every upload in both phases was answered with "200".
            _data.SetAppProperty("offline_date", "", persist: true);
            _data.IsOffline = false;
        }

        #region get data

        /// <summary>
        /// Each Get helper follows one pattern: build the request, store its offline file name in
        /// filename, send it, and return the response data as an XML string on code "200". Any
        /// other code throws PriteZoAPIException with the parsed code and message.
        /// </summary>
        private static async Task<string> GetActivities4Dashboard()
        {
            RequestGetActivities request = new RequestGetActivities(true);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        /// <summary>
        /// Requests the time entries for SelectedDate. Code "901" becomes FileOperationException,
        /// which SetOnlineMode treats as a cache load failure.
        /// </summary>
        private static async Task<string> GetReportPersonsDetails4Jobs()
        {
            DataManager _data = ((App)Application.Current).Data;

            RequestGetDispotimeReportPersonDetails request = new RequestGetDispotimeReportPersonDetails(_data.SelectedDate);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            else if (resp.response_code == "901")
            {
                throw new FileOperationException("Cache-Ladefehler", resp.response_message);
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        private static async Task<string> GetJobList4DispoTime(bool isWithScheduleInfo)
        {
            DataManager _data = ((App)Application.Current).Data;
            // Limits the list to scheduled jobs only when cydara.dispotime.limittoschedule is
            // exactly "1"; a missing key counts as "0".
            bool isOnlyScheduled = _data.ConfigData.GetValue("cydara.dispotime.limittoschedule", "0") == "1";

            RequestGetJobList request = new RequestGetJobList(_data.SelectedDate, isWithScheduleInfo, isOnlyScheduled, true, false);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        private static async Task<string> GetJobList4Dashboard()
        {
            DataManager _data = ((App)Application.Current).Data;

            // Unlike GetJobList4DispoTime, this helper passes fixed flags and reads no
            // configuration.
            RequestGetJobList request = new RequestGetJobList(_data.SelectedDate, true, true, false, false);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        private static async Task<string> GetDispoTimeDetailTypes(string mode)
        {
            DataManager _data = ((App)Application.Current).Data;
            // An empty string is passed on when cydara.dispotime.disabledetailkeys is not
            // configured.
            string disabletypes = _data.ConfigData.GetValue("cydara.dispotime.disabledetailkeys", "");

            RequestGetDispoTimeDetailTypes request = new RequestGetDispoTimeDetailTypes(-1, _data.SelectedDate, mode, disabletypes);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        /// <summary>
        /// Like GetReportPersonsDetails4Jobs, this helper maps code "901" to
        /// FileOperationException. Both SetOfflineMode and SetOnlineMode call it.
        /// </summary>
        private static async Task<string> GetConfirmationReport(string signatureid)
        {
            RequestGetDispotimeConfirmationReport request = new RequestGetDispotimeConfirmationReport(signatureid);
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            else if (resp.response_code == "901")
            {
                throw new FileOperationException("Cache-Ladefehler", resp.response_message);
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        /// <summary>
        /// Sets filename to the configuration cache name, and SetOfflineMode writes the result
        /// before it logs in.
        /// </summary>
        private static async Task<string> GetConfigData()
        {
            RequestGetConfigData request = new RequestGetConfigData();
            filename = request.GetOfflineFilename();
            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                return resp.GetData().OuterXml.ToString();
            }
            throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
        }

        #endregion



    }

}
