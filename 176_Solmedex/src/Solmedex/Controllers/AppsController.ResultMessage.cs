/*
 * Declares a nested plain data class that pairs an order ID and a sale reference ID with a message
 * text.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using BotDetect.Web;
using BotDetect.Web.Mvc;
using ClosedXML.Excel;
using QuameTia;
using RaltaNia;
using Newtonsoft.Json;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public class ResultMessage
        {
            public long OrderID { get; set; }

            public long SaleRefrenceID { get; set; }

            /// <summary>
            /// Left null unless assigned, while both IDs default to zero.
            /// </summary>
            public string Messages { get; set; }
        }
    }
}
