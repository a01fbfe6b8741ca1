/*
 * Declares an empty client class whose constructor does nothing and which has no other members.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;

namespace CYDARA.Network
{
    class AppHttpClient
    {
        public AppHttpClient()
        {
        }
    }
}
