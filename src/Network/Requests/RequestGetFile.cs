/*
 * Requests one file download, identified by a scope, three scope data strings, a guid and a file
 * name, all sent as given. Both constructors set IsFileDownload to true along with the request
 * type and serializer, so even an instance built without arguments is flagged as a download.
 */
using System;
using System.Xml.Serialization;
using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetFile : Request
    {
        public string scope
        {
            get;
            set;
        }
        public string scopedata1
        {
            get;
            set;
        }
        public string scopedata2
        {
            get;
            set;
        }
        public string scopedata3
        {
            get;set;
        }
        public string guid
        {
            get;
            set;
        }
        public string filename
        {
            get;
            set;
        }

        /// <summary>
        /// The three scopedata values travel as plain strings. This class does not check them
        /// against scope.
        /// </summary>
        public RequestGetFile(string scope,string scopedata1,string scopedata2,string scopedata3, string guid,string filename)
        {
            RequestType = RequestTypes.GET_CYDARA_FILE;
            IsFileDownload = true;
            this.scope = scope;
            this.scopedata1 = scopedata1;
            this.scopedata2 = scopedata2;
            this.scopedata3 = scopedata3;
            this.guid = guid;
            this.filename = filename;
            serializerRequest = new XmlSerializer(typeof(RequestGetFile));
        }

        public RequestGetFile() {
            IsFileDownload = true;
            RequestType = RequestTypes.GET_CYDARA_FILE;
            serializerRequest = new XmlSerializer(typeof(RequestGetFile));
        }
    }
}
