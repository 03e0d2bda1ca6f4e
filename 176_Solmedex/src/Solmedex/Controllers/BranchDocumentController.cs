/*
 * Builds the branch cash document page. It reads company and branch ids from the encrypted
 * "Solmedex" cookie, loads payment types, the user's accounts and reports for them into one model,
 * and renders the cash index view; any failure while loading is stored in TempData["Error"] and
 * the view still renders.
 */
using System;
using System.Collections.Concurrent;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using QuameTia;
using BotDetect.Web.Mvc;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using System.ServiceModel;
using System.Transactions;
using System.Data.SqlClient;
using RaltaNia;
using Stimulsoft.Report.Mvc;
using Solmedex.Models.Branch;


namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        #region Document

        #region Cash

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public ActionResult Cash()
        {
            var model = new BranchCashDocumentModel();
            try
            {
                // Both ids stay 0 when the cookie or either value is missing, and those zeros are
                // still passed to the lookups below.
                long companyId = 0, branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // long.Parse throws on a non-numeric value; the catch below handles it.
                    if (!string.IsNullOrEmpty(userInfo["CompanyID"]))
                        companyId = long.Parse(userInfo["CompanyID"]);

                    if (!string.IsNullOrEmpty(userInfo["BranchID"]))
                        branchId = long.Parse(userInfo["BranchID"]);
                }

                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyId, null);
                // Accounts are also filtered by the signed-in user's name.
                model.AccountList = Csh_Account.SelectUser_Accounts(companyId, branchId, User.Identity.Name, null, null);
                model.ReportList = Pub_Report.SelectAllPub_Report(companyId, branchId, null, true);
            }
            catch (Exception ex)
            {
                // Lists loaded before the exception stay on the model, so the view may get it
                // partly filled.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Document/Cash/Index.cshtml", model);
        }

        #endregion
        #endregion

    }
}
