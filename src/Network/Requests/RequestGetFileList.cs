/*
 * Requests the list of files for a scope and three scope data strings. This is the same addressing
 * RequestGetFile uses for a single file, but without the download flag.
 */
using System;
using System.Xml.Serialization;
using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetFileList : Request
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
            get;
            set;
        }

        public RequestGetFileList(string scope,string scopedata1,string scopedata2,string scopedata3)
        {
            RequestType = RequestTypes.GET_CYDARA_FILELIST;
            this.scope = scope;
            this.scopedata1 = scopedata1;
            this.scopedata2 = scopedata2;
            this.scopedata3 = scopedata3;
            serializerRequest = new XmlSerializer(typeof(RequestGetFileList));
        }

        /// <summary>
        /// Sets the type and serializer but no scope values. All four elements stay null and are
        /// omitted from the XML until assigned.
        /// </summary>
        public RequestGetFileList()
        {

            RequestType = RequestTypes.GET_CYDARA_FILELIST;
            serializerRequest = new XmlSerializer(typeof(RequestGetFileList));
        }
    }
}
