/*
 * Builds an XML request from its own public properties, posts it to the web service and turns the
 * reply into a Response object. SendRequest first fills the header fields from stored app
 * properties and serializes the instance with serializerRequest. It then takes the online path or
 * the offline path, depending on the app's offline flags. Online, it waits briefly for a data
 * connection and either saves a downloaded file or parses the reply XML; on a 401 it logs in again
 * once with saved credentials and resends. Offline, only request types implementing
 * IRequestOfflineCapable are answered, from the local cache, and failures come back as codes 901
 * or 900.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

using CYDARA.Models;
using CYDARA.Storage;
using CYDARA.Utils;

using PCLStorage;

using Xamarin.Essentials;

namespace CYDARA.Network.Requests
{
    /// <summary>
    /// Dient als Generische Anfrage-Instanz und als Basisklasse
    /// für konkrete Anfragen an den Webservice.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Never assigned in this class, so a subclass must set it before SendRequest, which
        /// serializes the whole instance with it.
        /// </summary>
        protected XmlSerializer serializerRequest; //Serialisierer für Request-Objekte
        
        /// <summary>
        /// The constructor overwrites this initial value with the stored portalurl property, so
        /// posts go to that address.
        /// </summary>
        private string url = "https://service.example/interfaces/pritezo_apps_data_receiver.php"; //URL des Pritezo-Webservice
        /// <summary>
        /// The XmlElement names set the element names of the posted body, because SendRequest
        /// serializes this instance as a whole.
        /// </summary>
        [XmlElement("appid")]
        public string AppID { get; set; } = "CYDARA"; //PriteZo App ID
        [XmlElement("request_type")]
        public RequestTypes RequestType { get; set; } //Typ der Anfrage
        [XmlElement("token_type")]
        public TokenTypes TokenType { get; set; } //Typ des Token
        [XmlElement("token")]
        public string Token { get; set; } //Token


        [XmlElement("request_customer_name")]
        public string RequestCustomerName { get; set; } //Name des aufrufenden Kunden / Mandanten
        [XmlElement("deviceid")]
        public string DeviceID { get; set; } //ID des Android-Devices (IMEI)
        [XmlElement("device_model")]
        public string DeviceModel { get; set; }
        [XmlElement("appversion")]
        public string AppVersion { get; set; } //Version der App
        [XmlElement("portal")]
        public string Portal { get; set; } //Portal des Kunden (CustomerCode)

        protected StringWriter sw = new StringWriter();
        protected XmlSerializer serializerResponse = new XmlSerializer(typeof(Response));
        protected HttpClient httpClient = new HttpClient();
        protected Response resp = new Response();
        protected bool IsFileDownload { get; set; }
        /// <summary>
        /// Holds the serialized request body of the latest SendRequest call.
        /// </summary>
        protected string Xml { get; set; }
        /// <summary>
        /// Set after a successful re-login so that the resent request returns a second 401 instead
        /// of logging in again; it stays set on this instance afterwards.
        /// </summary>
        private bool suppressAutoRenewToken { get; set; } = false;

        private NetworkStatusMonitor netstatus = new NetworkStatusMonitor();
        //----------------------------------------------------------------------------------------------------------------------

        public Request()
        {
            // GetAppProperty returns an object, and the as-cast leaves url null when the stored
            // value is not a string.
            url = ((App)App.Current).Data.GetAppProperty(@"portalurl", true) as string;
        }

        /// <summary>
        /// Asynchrones Anfordern von Daten vom Webserver
        /// </summary>
        /// <returns>Response: Antwortobjekt vom Webservice</returns>
        public async Task<Response> SendRequest()
        {
            // Must come before serialization: BuildHttpClient calls SetHeaderData, which copies
            // token, device and customer data into the properties serialized next.
            httpClient = BuildHttpClient();

            //String für abgehende Request erzeugen
            Utf8StringWriter str_writer = new Utf8StringWriter();
            //XML-Serialisieren
            serializerRequest.Serialize(str_writer, this);
            //XML-String aus dem Writer holen
            Xml = str_writer.ToString();

            /* Online-Mode */
            if (!((App)App.Current).Data.IsOffline || ((App)App.Current).Data.IsOfflineCanSync)
            {
                //Wait for network ready
                netstatus.UpdateNetworkStatus();
                // Polls at most 11 times at 200 ms each and blocks the current thread while doing
                // so. After the first failed check, i climbs to 11 after 11 sleeps, so roughly 2.2
                // seconds without a data connection end SendRequest with a TimeoutException.
                int i = 0;
                while (netstatus.State != NetworkState.ConnectedData)
                {
                    System.Threading.Thread.Sleep(200);
                    netstatus.UpdateNetworkStatus();
                    i++;
                    if (i > 10)
                        throw new TimeoutException();
                }

                //Asynchroner HTTP-Post
                var requestContent = new StringContent(Xml, Encoding.UTF8, "text/html");
                // The POST goes to url from the portalurl property; the HTTP status code is checked
                // only for a file download, an XML reply by its response_code.
                HttpResponseMessage hresp = await httpClient.PostAsync(url, requestContent);

                //Respone auswerten: Datei herunterladen oder XML laden
                if (IsFileDownload)
                {
                    // A file the server cannot send (e.g. 404) is not saved and opened as if it were the file.
                    hresp.EnsureSuccessStatusCode();
                    byte[] respdata = await hresp.Content.ReadAsByteArrayAsync();
                    string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    // Only RequestGetFile instances may set IsFileDownload, since the file name is
                    // read through a cast that throws InvalidCastException for any other type.
                    string filename = ((RequestGetFile)this).filename;

                    // WriteAllBytes replaces an existing file of the same name in the local
                    // application data folder.
                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(path, filename), respdata);

                    // Code 820 marks a finished download, and the message carries the full saved
                    // path rather than text.
                    Response download_resp = new Response();
                    download_resp.response_code = "820";
                    download_resp.response_message = System.IO.Path.Combine(path, filename);

                    return download_resp;
                }
                else
                {
                    string httpreceived = await hresp.Content.ReadAsStringAsync();
                    // The reply is HTML-decoded before parsing, so entity-escaped markup in the
                    // body becomes parseable XML.
                    string xml = System.Web.HttpUtility.HtmlDecode(httpreceived);
                    using (System.IO.TextReader sr = new System.IO.StringReader(xml))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, Load does not fetch external DTDs or entities
                        // referenced by the reply.
                        doc.XmlResolver = null;
                        doc.Load(sr);
                        Response respdata = new Response();
                        // Each of these elements must exist, because InnerText is read without a
                        // null check and a missing one throws NullReferenceException. response_xml
                        // is kept as a node and may be null.
                        respdata.response_code = doc.SelectSingleNode("response/response_code").InnerText;
                        respdata.response_data1 = doc.SelectSingleNode("response/response_data1").InnerText;
                        respdata.response_data2 = doc.SelectSingleNode("response/response_data2").InnerText;
                        respdata.response_data3 = doc.SelectSingleNode("response/response_data3").InnerText;
                        respdata.response_date = doc.SelectSingleNode("response/response_date").InnerText;
                        respdata.response_message = doc.SelectSingleNode("response/response_message").InnerText;
                        respdata.response_simpledata = doc.SelectSingleNode("response/response_simpledata").InnerText;
                        respdata.response_xml = doc.SelectSingleNode("response/response_xml");
                        respdata.OriginalResponseXml = doc.OuterXml;

                        //Falls Authentifizierung fehlgeschlagen: Token abgelaufen? neu einloggen, falls speichern der Userdaten zugelassen ist
                        if (respdata.response_code == @"401" && this.GetType() != typeof(RequestLogin) && ((int)((App)App.Current).Data.GetAppProperty(@"issavelogindata", false, 0) == 1)
                            && !suppressAutoRenewToken)
                        {
                            // Reached only for a 401 on a request that is not exactly a
                            // RequestLogin, when issavelogindata is 1 and no retry has happened
                            // yet. Any exception from the login is swallowed, and the original 401
                            // response is then returned.
                            bool isretried = false;
                            Response retryresp = null;
                            Person p = new Person();
                            p.Username = ((App)App.Current).Data.GetAppProperty(@"username", false) as string;
                            p.Password = ((App)App.Current).Data.GetAppProperty(@"password", false) as string;
                            try
                            {
                                RequestLogin rq_login = new RequestLogin(p);
                                retryresp = await rq_login.SendRequest();

                                if (retryresp.response_code == @"200")
                                {
                                    isretried = true;
                                }

                                rq_login = null;
                            }
                            catch { }

                            //Ursprüngliche Request normal senden
                            if (isretried)
                            {
                                ((App)App.Current).Data.SetAppProperty(@"token", retryresp.response_data2, false);
                                // The new token is stored first so that the recursive SendRequest
                                // picks it up through SetHeaderData. It also rebuilds the client
                                // and reserializes this instance.
                                suppressAutoRenewToken = true;

                                var respRetry = await SendRequest();

                                return respRetry;
                            }

                            retryresp = null;
                            p = null;
                        }
                        return respdata;
                    }
                }
            }
            /* Offline-Mode */
            else
            {
                //Prüfen, ob der RequestTyp aus dem Cache geladen werdne kann
                if (!(this is IRequestOfflineCapable))
                    throw new InvalidOperationException("Request: " + this.GetType().FullName + "\nDiese Anfrage kann im Offline-Modus nicht ausgeführt werden.");
                else //Geht klar - Daten aus dem Cache laden
                {
                    // Defaults for a cached answer; the SupportsOfflineGetResponse branch below
                    // can replace every field with cached values.
                    Response respdata = new Response();
                    respdata.response_code = "200";
                    respdata.response_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    respdata.response_message = "OK - Cached";

                    try
                    {
                        // The three capability checks are independent, so a request may store
                        // data, supply a data payload, supply a full response, or any mix of
                        // these.
                        if (((IRequestOfflineCapable)this).SupportsOfflineSet())
                            await ((IRequestOfflineCapable)this).SetOfflineData();

                        if (((IRequestOfflineCapable)this).SupportsOfflineGetResponseXml())
                        {
                            // Wraps the children of the cached document's top-level data element
                            // in a new data element. If that element is missing, SelectSingleNode
                            // returns null and the resulting exception becomes code 900.
                            XmlDocument cacheresponsedoc = await OfflineModeController.GetCachedData(this);
                            respdata.response_xml = cacheresponsedoc.CreateNode(XmlNodeType.Element, "response_xml", "");
                            respdata.response_xml.InnerXml = "<data>" + cacheresponsedoc.SelectSingleNode("data").InnerXml + "</data>";
                        }


                        // When this is supported as well, its response_xml overwrites the one
                        // built above.
                        if (((IRequestOfflineCapable)this).SupportsOfflineGetResponse())
                        {
                            XmlDocument cache_gtresponsedoc = await OfflineModeController.GetCachedData(this);
                            respdata.response_code = cache_gtresponsedoc.SelectSingleNode("response/response_code").InnerText;
                            respdata.response_data1 = cache_gtresponsedoc.SelectSingleNode("response/response_data1").InnerText;
                            respdata.response_data2 = cache_gtresponsedoc.SelectSingleNode("response/response_data2").InnerText;
                            respdata.response_data3 = cache_gtresponsedoc.SelectSingleNode("response/response_data3").InnerText;
                            respdata.response_date = cache_gtresponsedoc.SelectSingleNode("response/response_date").InnerText;
                            respdata.response_message = cache_gtresponsedoc.SelectSingleNode("response/response_message").InnerText;
                            respdata.response_simpledata = cache_gtresponsedoc.SelectSingleNode("response/response_simpledata").InnerText;
                            respdata.response_xml = cache_gtresponsedoc.SelectSingleNode("response/response_xml");
                            respdata.OriginalResponseXml = cache_gtresponsedoc.OuterXml;
                            cache_gtresponsedoc = null;
                        }

                    }
                    catch (PCLStorage.Exceptions.FileNotFoundException ex) //Datei noch nicht auf dem Gerät vorhanden -> Request wurde noch nie ausgeführt
                    {
                        // This handler must stay ahead of the general Exception handler, or a
                        // missing cache file would be reported as 900. Both error codes are also
                        // saved as lastresponsecode.
                        Response dataresp = new Response();
                        dataresp.response_code = "901";
                        dataresp.response_message = "Request: " + GetType().FullName + "\nFehler bei Datenabruf im Offline-Modus.\n" + ex.Message;
                        ((App)App.Current).Data.SetAppProperty(@"lastresponsecode", dataresp.response_code.ToString(), false);

                        return dataresp;
                    }
                    catch (Exception ex) //Sonstiger Fehler
                    {
                        Response dataresp = new Response();
                        dataresp.response_code = "900";
                        dataresp.response_message = "Request: " + GetType().FullName + "\nFehler bei Datenabruf im Offline-Modus.\n" + ex.Message;
                        ((App)App.Current).Data.SetAppProperty(@"lastresponsecode", dataresp.response_code.ToString(), false);

                        return dataresp;
                    }

                    // Reached only without an exception; returns the defaults or the cached values
                    // filled in above.
                    return respdata;
                }
            }
        }

        protected HttpClient BuildHttpClient()
        {
            // Header fields are refreshed on every call, so a token stored since the last send is
            // used.
            SetHeaderData();

            // Each send gets a new handler and client, which replaces the client held in
            // httpClient instead of reusing it.
            HttpClientHandler handler = new HttpClientHandler();
            httpClient = new HttpClient(handler);

            return httpClient;
        }

        private void SetHeaderData()
        {
            // The as-casts leave a field null when the stored value is not a string.
            AppVersion = AppInfo.VersionString;
            DeviceModel = ((App)App.Current).Data.GetAppProperty(@"model", true) as string;
            DeviceID = ((App)App.Current).Data.GetAppProperty(@"devid", true) as string;
            RequestCustomerName = ((App)App.Current).Data.GetAppProperty(@"clientcode", true) as string;
            Token = ((App)App.Current).Data.GetAppProperty(@"token", false) as string;
            // The token type is always SIMPLE, whatever token is stored.
            TokenType = TokenTypes.SIMPLE;
        }

        /// <summary>
        /// Fügt ein neues Element dem XMLDokument hinzu.
        /// </summary>
        /// <param name="x">XML-Dokument</param>
        /// <param name="parent">XML-Node, dem das neue Element untergemordnet werden soll. Wenn null => Wurzelelement wird erstellt</param>
        /// <param name="name">Name des neuen Elements</param>
        /// <param name="innertext">Inhalt des neuen Elements</param>
        /// <returns></returns>
        protected XmlNode AddXmlElement(XmlDocument x, XmlNode parent, string name, string innertext = "")
        {
            XmlElement e = x.CreateElement(name);
            e.InnerText = innertext;

            if (parent != null)
            {
                parent.AppendChild(e);
            }
            else //kein Parent -> Wurzelelement erstellen
            {
                // An XmlDocument accepts only one root element, so a second call with a null
                // parent on the same document throws InvalidOperationException.
                x.AppendChild(e);
            }

            // Returning the new element lets callers pass it as parent for nested children.
            return e;
        }

        protected string GetXmlText(XmlNode xn, string defaultvalue = "")
        {
            // Example: for a node that SelectSingleNode did not find, GetXmlText(node, "0")
            // returns "0" instead of throwing.
            if (xn == null) return defaultvalue;
            else return xn.InnerText;
        }
    }
}
