/*
 * Gives each request kind the network layer can send an explicit integer code. Session actions sit
 * below ten, GET codes run from 900 to 1410 and SET codes from 1000 to 1800. Because every value
 * is written out, reordering members changes no code.
 */
using System.Security.Cryptography;
using CYDARA.Utils;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    public enum RequestTypes
    {
        DEFAULT = 0,
        LOGIN = 1,
        LOGOUT = 2,
        PING = 3,
        GET_CYDARA_CONFIGDATA = 900,
        GET_CYDARA_FILELIST = 910,
        GET_CYDARA_FILE = 920,
        GET_CYDARA_JOBLIST = 1100,
        GET_CYDARA_CONTACTLIST = 1200,
        GET_CYDARA_ACTIVITIES = 1210,
        GET_CYDARA_AWAYTIMES = 1220,
        GET_CYDARA_CCMITEM = 1250,
        GET_CYDARA_DISPOTIME_DETAILTYPES = 1300,
        GET_CYDARA_DISPOTIME_REPORTPERSONS = 1310,
        GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS = 1320,
        GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILSCHECK = 1321,
        GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS4CALENDAR = 1322,
        GET_CYDARA_DISPOTIME_CONFIRMATIONREPORT = 1324,
        GET_CYDARA_DISPOTIME_REPORT = 1330,
        GET_CYDARA_SCHEDULEJOBLIST = 1400,
        GET_CYDARA_SCHEDULEDUEDATES = 1410,
        /// <summary>
        /// Declared after the GET members but numbered 1000, between the GET codes. A member is
        /// identified by its value, not its position, and two members given one value would be
        /// aliases.
        /// </summary>
        SET_CYDARA_DISPOTIME = 1000,
        SET_CYDARA_DISPOTIME_CONFIRMATIONREPORT = 1500,
        SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS = 1510,
        SET_CYDARA_DISPOTIME_REPORTPART = 1520,
        SET_CYDARA_AWAYTIMES = 1700,
        SET_CYDARA_SCHEDULEDUEDATEREQUEST = 1800,
    }
}
