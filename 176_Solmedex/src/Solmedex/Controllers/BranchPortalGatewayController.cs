/*
 * Serves the branch portal's gateway pages, for users in the Branch role. Index builds the list
 * page for the branch stored in the encrypted "Solmedex" cookie, together with the department,
 * gateway-type and account choices for the edit form. Register and Delete change gateway rows, and
 * the Details actions edit each gateway's key/value detail rows. Every action catches its
 * exceptions into TempData["Error"] and then renders or redirects, so a failed step is shown as a
 * message and no error page appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalGatewayController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created before the try block, so the view always receives one even when
            // a lookup throws.
            BranchGatewayModel Model = new BranchGatewayModel();
            ViewBag.GatewayID = 0;
            try
            {
                long xCompanyNo = 0;
                long xBranchNo = 0;
                // With no cookie, the company and branch numbers stay 0 and are passed to the
                // lookups as they are.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(_cookie["CompanyID"]))
                        xCompanyNo = long.Parse(_cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(_cookie["BranchID"]))
                        xBranchNo = long.Parse(_cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(_cookie["YearID"]))
                        long.Parse(_cookie["YearID"]);
                }
                Model.GatewayList = Csh_Gateway.SelectAllCsh_Gateway(xBranchNo);
                // The first gateway is preselected: for a list with IDs [7, 9], GatewayID becomes
                // 7. An empty list gives 0.
                ViewBag.GatewayID = Model.GatewayList.Count > 0 ? Model.GatewayList.First().Gateway_ID : 0;

                //لیست واحدهای سازمانی کاربر در شعبه جاری
                Model.DepartmentList = Pub_Department.SelectUser_Departments(xCompanyNo, xBranchNo, User.Identity.Name);

                //لیست تعریف درگاه ها
                Model.GatewayTypeList = Pub_GatewayType.SelectAllPub_GatewayType();

                //لیست حساب های تفصیلی کاربر در شعبه جاری
                Model.AccountList = Csh_Account.SelectUser_Accounts(xCompanyNo, xBranchNo, User.Identity.Name, -1, false);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/Gateway/Index.cshtml", Model); ;
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty result means the gateway is referenced elsewhere. Leading and
                // trailing dashes and spaces are trimmed before it is shown, so "- X -" becomes
                // "X".
                string Result = Csh_Gateway.CanDeleteGateway(ID);
                if (!string.IsNullOrEmpty(Result))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Result.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Csh_Gateway.DeleteCsh_Gateway(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Gateway");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Gateway_ID = "0", string Gateway_GatewayType_Ref = "0", string Gateway_Department_Ref = "0", string Gateway_Account_Ref = "0",
        string Gateway_Name = "", string Gateway_Active = "")
        {
            try
            {
                Csh_Gateway _Record = new Csh_Gateway();
                // long.Parse throws on non-numeric text. The catch then records the error and
                // nothing is saved.
                _Record.Gateway_ID = long.Parse(Gateway_ID);
                _Record.Gateway_Account_Ref = long.Parse(Gateway_Account_Ref);
                // "0" means no department was chosen, and it is stored as null.
                if (Gateway_Department_Ref == "0")
                    _Record.Gateway_Department_Ref = null;
                else
                    _Record.Gateway_Department_Ref = long.Parse(Gateway_Department_Ref);
                _Record.Gateway_Name = Gateway_Name;
                // A checked HTML checkbox posts "on", and an unchecked one posts nothing. The ""
                // default therefore yields false.
                _Record.Gateway_Active = Gateway_Active == "on" ? true : false;

                // An ID of "0" marks a new record. The update path never sets branch or gateway
                // type, so those two are only written when the gateway is inserted.
                if (Gateway_ID != "0")
                    Csh_Gateway.UpdateCsh_Gateway(_Record);
                else
                {
                    long xBranchNo = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(_cookie["BranchID"]))
                            xBranchNo = long.Parse(_cookie["BranchID"]);
                    }
                    _Record.Gateway_Branch_Ref = xBranchNo;
                    _Record.Gateway_GatewayType_Ref = long.Parse(Gateway_GatewayType_Ref);
                    Csh_Gateway.InsertCsh_Gateway(ref _Record);

                    // Seeds one detail row, with an empty value, for each property defined by the
                    // chosen gateway type. The rows link to the parent through _Record.Gateway_ID
                    // as it stands after the insert above. If this loop throws partway, the
                    // gateway row is already saved with only some of its details.
                    var UserGatewayProeprty = Pub_GatewayProperty.SelectAllPub_GatewayProperty(long.Parse(Gateway_GatewayType_Ref));
                    foreach (var item in UserGatewayProeprty)
                    {
                        Csh_GatewayDtl _Temp = new Csh_GatewayDtl();
                        _Temp.GatewayDtl_Gateway_Ref = _Record.Gateway_ID;
                        _Temp.GatewayDtl_FaName = item.GatewayProperty_FaName;
                        _Temp.GatewayDtl_Name = item.GatewayProperty_Name;
                        _Temp.GatewayDtl_Value = "";
                        Csh_GatewayDtl.InsertCsh_GatewayDtl(ref _Temp);

                    }

                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Gateway");
        }

        #region |  Gateway Details  |

        [Authorize(Roles = "Branch")]
        public PartialViewResult Details(long ID = 0)
        {
            List<Csh_GatewayDtl> _Record = new List<Csh_GatewayDtl>();
            // The ID is stored even if loading fails, so the partial view still knows which
            // gateway it belongs to.
            ViewBag.GatewayID = ID;
            try
            {
                _Record = Csh_GatewayDtl.SelectAllCsh_GatewayDtl(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/BranchPortal/Gateway/Details.cshtml", _Record);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Csh_GatewayDtl.DeleteCsh_GatewayDtl(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Request validation is turned off for this action, so submitted values containing
        /// markup-like text reach the method instead of being rejected.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailsRegister(string GatewayDtl_ID = "0", string GatewayDtl_Gateway_Ref = "0", string GatewayDtl_Name = "", string GatewayDtl_FaName = "", string GatewayDtl_Value = "", string returnUrl = "")
        {
            try
            {
                Csh_GatewayDtl _Record = new Csh_GatewayDtl();
                _Record.GatewayDtl_ID = long.Parse(GatewayDtl_ID);
                _Record.GatewayDtl_Gateway_Ref = long.Parse(GatewayDtl_Gateway_Ref);
                _Record.GatewayDtl_FaName = GatewayDtl_FaName;
                _Record.GatewayDtl_Name = GatewayDtl_Name;
                _Record.GatewayDtl_Value = GatewayDtl_Value;

                // As with gateways, "0" inserts a new detail row and any other ID updates the
                // existing one.
                if (GatewayDtl_ID != "0")
                    Csh_GatewayDtl.UpdateCsh_GatewayDtl(_Record);
                else
                    Csh_GatewayDtl.InsertCsh_GatewayDtl(ref _Record);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return RedirectToLocal(returnUrl);
        }

        private RedirectResult RedirectToLocal(string returnUrl)
        {
            // Url.IsLocalUrl rejects empty, absolute and other-host URLs. Any returnUrl that fails
            // the check falls back to the gateway list page.
            if (!string.IsNullOrEmpty(returnUrl) && Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect("/Branch/Portal/Gateway");
        }
        #endregion
    }
}
