/*
 * Field-only data classes for the terminal's exchanges with the game server: the requests it
 * builds, and the responses, whose shared ID, Status and Message come from ResponseBase.
 * Static_RuntimeVariable keeps one Common_Request and the logged-in retailer's
 * RetailerLogin_Response, and PrintHandler takes a list of TicketDetails lines.
 */
using System.Collections.Generic;

namespace Models
{
    public class Common_Request
    {
        public string AccessCode;
        public string AuthToken;
        public int RetailerID;
        public bool ShowAllDraw;
    }

    public class ResponseBase
    {
        public int ID;
        public bool Status;
        public string Message;
    }

    public class RetailerLogin_Request
    {
        public string AccessCode;
        public string AuthToken;
        public string City;
        public string Code;
        public string Country;
        public string DeviceID;
        public string IPAddr;
        public string ISP;
        public string Password;
        public byte PlatformID;
        public string Region;
        public string SystemID;
    }

    public class RetailerLogin_Response : ResponseBase
    {
        public string AuthToken;
        public bool ShowAllDraw;
        public bool ShowJackpot;
        public bool IsPrintTicket;
    }

    public class Sett_CommonKeyVal_Response : ResponseBase
    {
        /// <summary>
        /// Each setting is a key and value pair of strings. On a newly made object the list is
        /// null.
        /// </summary>
        public List<KeyValuePair<string, string>> datalist;
    }

    public class TicketPost_Request
    {
        public class TicketDetails
        {
            public string Number;
            public int Quantity;
            public decimal Amount;
        }
    }
}
