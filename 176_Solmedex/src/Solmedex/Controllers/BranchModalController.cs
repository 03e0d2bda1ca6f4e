/*
 * Serves the Branch role's modal dialogs as partial views. Search, RFID, Class and Message return
 * fixed views with no model. Report reads the company and branch IDs from the decrypted "Solmedex"
 * cookie and passes a Pub_Report list to its view.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// مودال
    /// </summary>
    public class BranchModalController : Controller
    {
        #region Search
        /// <summary>
        /// جستجو
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Search()
        {
            return PartialView("~/Views/Branch/Modal/Search.cshtml");
        }
        #endregion
        #region RFID
        /// <summary>
        /// RFID
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult RFID()
        {
            return PartialView("~/Views/Branch/Modal/RFID.cshtml");
        }
        #endregion
        #region Class
        /// <summary>
        /// کلاس
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Class()
        {
            return PartialView("~/Views/Branch/Modal/Class.cshtml");
        }
        #endregion
        #region Message
        /// <summary>
        /// پیام
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Message()
        {
            return PartialView("~/Views/Branch/Modal/Message.cshtml");
        }
        #endregion
        #region Report
        /// <summary>
        /// گزارش
        /// </summary>
        /// <param name="ID">شماره نمایش در</param>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Report(byte ID = 0)
        {
            // The list is created before the try, so the view always gets a non-null model. If the
            // cookie parse or the query throws, the error text goes to TempData instead.
            List<Pub_Report> Model = new List<Pub_Report>();
            try
            {
                //شماره مجموعه
                long CompanyID = 0;
                //شماره شعبه
                long BranchID = 0;
                // A missing cookie or an empty value leaves that ID at 0, and 0 is passed on
                // unchanged. Non-numeric text makes long.Parse throw, which ends in the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }
                // ID 0 means no display filter and becomes null. ID 3, for example, passes Display
                // = 3. The final true argument is passed to SelectAllPub_Report as a fixed value.
                byte? Display = null;
                if (ID != 0)
                    Display = ID;
                Model = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, Display, true);
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return PartialView("~/Views/Branch/Modal/Report.cshtml", Model);
        }
        #endregion
    }
}
