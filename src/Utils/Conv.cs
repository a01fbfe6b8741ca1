/*
 * Static helpers for XML serialization round trips and SHA-1 hex hashing, plus the exception
 * thrown on non-200 API responses, an OK/Cancel page result enum and a StringWriter that reports
 * UTF-8.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace CYDARA.Utils
{
    public static class Conv
    {
        public static string ObjectToXMLString(object obj)
        {
            // The serializer is built from the runtime type, so a derived object is written with
            // its own members.
            XmlSerializer _serializer = new XmlSerializer(obj.GetType());
            StringWriter _stringWriter = new StringWriter();

            _serializer.Serialize(_stringWriter, obj);
            // A plain StringWriter reports UTF-16, so the XML declaration in this string names
            // utf-16.
            return _stringWriter.ToString();
        }

        public static object XMLStringToObject(string xmlstring, Type t)
        {
            XmlSerializer _serializer = new XmlSerializer(t);
            StringReader _stringReader = new StringReader(xmlstring);
            object _o = _serializer.Deserialize(_stringReader);
            return _o;
        }

        public static string Hash(string input)
        {
            var hash = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(input));
            // Each of the 20 SHA-1 bytes becomes two lowercase hex digits, giving a 40-character
            // string.
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }
    }

    internal class PriteZoAPIException : Exception
    {
        public int ResponseCode { get; }
        public PriteZoAPIException(int responsecode, string message)
            : base(message)
        {
            ResponseCode = responsecode;
        }
    }

    public class Enums
    {
        public enum PageResultsOKCANCEL{CANCEL, OK};
        public Enums()
        {
            //nothing here
        }
    }
    
    
    internal class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Overriding Encoding makes XmlSerializer write utf-8 in the XML declaration instead of
        /// utf-16.
        /// </summary>
        public override Encoding Encoding => Encoding.UTF8;
    }
}
