/*
 * Serves the company-role pages for request types, which are kept as a flat list with no parent
 * field: list, save and delete. Each action decrypts the "Solmedex" cookie for the company id and
 * works through QuameTia.Req_RequestType. Register and Delete check a submitted id against the
 * company's list before writing. Messages go to TempData, and the redirecting actions return to
 * /Company/RequestType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Mvc;
using System.Web.Security;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyRequestTypeController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {

            // Starts empty so the view still gets a list when loading throws.
            List<Req_RequestType> typeList = new List<Req_RequestType>();
            try
            {
                // companyId stays 0 without the cookie or its CompanyID value. A malformed value
                // throws into the catch.
                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                // Loaded as is, with no tree reordering, because request types carry no parent
                // link here.
                typeList = QuameTia.Req_RequestType.SelectAllReq_RequestType(companyId, null, null, null, null, null);
               
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/RequestType.cshtml", typeList);

        }
       

        /// <summary>
        /// Saves one request type: RequestType_ID "0" inserts, and any other value updates. The
        /// Archive, Student, Teacher and Personel flags are true only when posted as "on". A
        /// non-numeric id makes long.Parse throw, and the error is shown.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string RequestType_ID = "0", string RequestType_Name = "", string RequestType_Archive = "", string RequestType_Student = "", string RequestType_Teacher = "", string RequestType_Personel = "")
        {
            try
            {
                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                QuameTia.Req_RequestType info = new QuameTia.Req_RequestType();
                info.RequestType_ID = long.Parse(RequestType_ID);
                info.RequestType_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(RequestType_Name));
                info.RequestType_Archive = RequestType_Archive == "on";
                info.RequestType_Student = RequestType_Student == "on";
                info.RequestType_Teacher = RequestType_Teacher == "on";
                info.RequestType_Personel = RequestType_Personel == "on";
               
                // Only updates are checked against the company's list; a new record has no id yet
                // and gets the company id at insert.
                if (RequestType_ID != "0" && !QuameTia.Req_RequestType.SelectAllReq_RequestType(companyId, null, null, null, null, null).Any(x => x.RequestType_ID == info.RequestType_ID))
                    throw new UnauthorizedAccessException();

                if (RequestType_ID != "0")
                {
                    QuameTia.Req_RequestType.UpdateReq_RequestType(info);
                }
                else
                {
                    // Company_Ref is assigned only on insert; an update does not set it.
                    info.RequestType_Company_Ref = companyId;
                    QuameTia.Req_RequestType.InsertReq_RequestType(ref info);
                }
                
                TempData["Message"] = "نوع درخواست ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/RequestType");
        }
        /// <summary>
        /// Deletes a request type only if the ID belongs to the company; otherwise
        /// UnauthorizedAccessException is reported as an error.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                if (!QuameTia.Req_RequestType.SelectAllReq_RequestType(companyId, null, null, null, null, null).Any(x => x.RequestType_ID == ID))
                    throw new UnauthorizedAccessException();

                // A non-empty result means the type is still in use. The text is trimmed of dashes
                // and spaces, shown with the error, and nothing is deleted.
                string msg = QuameTia.Req_RequestType.CanDeleteRequestType(ID);

                if (!string.IsNullOrEmpty(msg))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + msg.Trim(new char[] { '-', ' ' });

                }
                else
                {
                    QuameTia.Req_RequestType.DeleteReq_RequestType(ID);
                    TempData["Message"] = "نوع درخواست حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The redirect happens whatever the outcome, and TempData carries the result to the
            // list page.
            return Redirect("/Company/RequestType");
        }
    }
}
