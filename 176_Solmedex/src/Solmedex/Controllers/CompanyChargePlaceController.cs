/*
 * Serves the company-role pages for charge places, which are stored as a parent/child tree: a
 * tree-ordered list, a dropdown partial, and actions to save and delete. Every action first
 * decrypts the "Solmedex" cookie to get the company id and loads that company's charge places
 * through QuameTia.ChargePlaces. Register and Delete check any submitted id against that list
 * before writing, and Register also rejects a parent that would close a loop. Outcomes and errors
 * are put in TempData, and the redirecting actions return the browser to /Company/ChargePlace,
 * where the next request can show them.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using System.Web;
using System.Web.Mvc;
 
using QuameTia;
 
using System.Web.Security;


namespace Solmedex.Controllers
{
    /// <summary>
    /// Admin pages for a company's cost centres. Every action reads the company id from the
    /// encrypted "Solmedex" cookie and works only on records listed for that company.
    /// </summary>
    public class CompanyChargePlaceController : Controller
    {
        /// <summary>
        /// Builds the list page from the company's charge places, reordered as a tree by
        /// AddChargePlace, and also loads the charge types for the form. On any exception the error
        /// text goes into TempData, and the view still renders with whatever the model holds by
        /// then.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            ChargePlaceModel model = new ChargePlaceModel();
            try
            {
                // companyId stays 0 when the cookie or its CompanyID entry is absent. A
                // non-numeric CompanyID makes long.Parse throw, and the catch below reports that
                // like any other error. The same block is repeated in each action.
                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                // Index passes null as the last argument, while ComboBox passes false there.
                List<QuameTia.ChargePlaces> chargePlaceList = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, null, null, null);

                // The walk starts at parentId null, so only top-level records begin it. A record
                // whose parent id is set but not present in the list is never reached and does not
                // appear on the page.
                AddChargePlace(ref model, chargePlaceList, null);
                model.ChargeTypeList = QuameTia.Pub_ChargeType.SelectAllPub_ChargeType();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return View("~/Views/Company/ChargePlace/Index.cshtml", model);
        }
        /// <summary>
        /// Depth-first, pre-order walk: each child of parentId, in list order, is appended and then
        /// followed by all of its descendants before the next sibling. Example: A (root), B (parent
        /// A), C (root), D (parent B) gives A, B, D, C. Every level rescans the whole list.
        /// </summary>
        private void AddChargePlace(ref ChargePlaceModel model, List<QuameTia.ChargePlaces> chargePlaceList, long? parentId)
        {
            foreach (QuameTia.ChargePlaces chargePlace in chargePlaceList.Where(x => x.ChargePlace_Parent_Ref == parentId).ToList())
            {
                model.ChargePlaceList.Add(chargePlace);

                AddChargePlace(ref model, chargePlaceList, chargePlace.ChargePlace_ID);
            }
        }

        /// <summary>
        /// Deletes one charge place only if its ID is among the company's records. Any other ID
        /// raises UnauthorizedAccessException, which the catch shows as an error, and nothing is
        /// removed.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(int ID = 0)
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

                if (!QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, null, null, null).Any(x => x.ChargePlace_ID == ID))
                    throw new UnauthorizedAccessException();

                // A non-empty result means the record is still in use. Its leading and trailing
                // dashes and spaces are trimmed, it is appended to a fixed Persian message, and
                // the delete is skipped.
                string msg = QuameTia.ChargePlaces.CanDeleteChargePlace(ID);

                if (!string.IsNullOrEmpty(msg))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + msg.Trim(new char[] { '-', ' ' });
                    
                }
                else
                {
                    QuameTia.ChargePlaces.DeletePub_ChargePlace(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The redirect happens whatever the outcome; TempData carries the message or error to
            // the list page.
            return Redirect("/Company/ChargePlace");
        }

        /// <summary>
        /// Saves one charge place from form fields that all arrive as strings. ChargePlace_ID "0"
        /// means insert, and any other value means update of that id. A checkbox counts as true
        /// only when its value is "on", so a missing field gives false. The code fields go through
        /// long.Parse, so an empty or non-numeric value throws before anything is written.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string 
            ChargePlace_Parent_Ref = "0",
            string ChargePlace_ID = "0",
            string ChargePlace_Name = "",
            string ChargePlace_ChargeType_Ref = "0",
            string ChargePlace_Coll = "0",
            string ChargePlace_Moin = "0",
            string ChargePlace_Joz1 = "0",
            string ChargePlace_Joz2 = "0",
            string ChargePlace_Joz3 = "0",
            string ChargePlace_Joz4 = "0",
            string ChargePlace_Joz5 = "0",
            string ChargePlace_IsTafsily = "",
            string ChargePlace_Mutual_Coll = "0",
            string ChargePlace_Mutual_Moin = "0",
            string ChargePlace_Mutual_Joz1 = "0",
            string ChargePlace_Mutual_Joz2 = "0",
            string ChargePlace_Mutual_Joz3 = "0",
            string ChargePlace_Mutual_Joz4 = "0",
            string ChargePlace_Mutual_Joz5 = "0",
            string ChargePlace_Mutual_IsTafsily = "",
            string ChargePlace_IsDepartment = "",
            string ChargePlace_Archive = "")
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

                QuameTia.ChargePlaces info = new QuameTia.ChargePlaces();
                info.ChargePlace_ID = long.Parse(ChargePlace_ID);

                // The name passes through two QuameTia.GlobalFunctions helpers, applied in this
                // nested order, before it is stored.
                info.ChargePlace_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(ChargePlace_Name));

                // Parent_Ref is assigned only for a value other than "0". The checks below treat a
                // null parent as top-level.
                if (ChargePlace_Parent_Ref != "0")
                    info.ChargePlace_Parent_Ref = long.Parse(ChargePlace_Parent_Ref);

                if (ChargePlace_ChargeType_Ref != "0")
                    info.ChargePlace_ChargeType_Ref = long.Parse(ChargePlace_ChargeType_Ref);

                // ChargePlace_Code is set to 0 on every save; no form field feeds it.
                info.ChargePlace_Code = 0;

                info.ChargePlace_Coll = long.Parse(ChargePlace_Coll);
                info.ChargePlace_Moin = long.Parse(ChargePlace_Moin);
                info.ChargePlace_Joz1 = long.Parse(ChargePlace_Joz1);
                info.ChargePlace_Joz2 = long.Parse(ChargePlace_Joz2);
                info.ChargePlace_Joz3 = long.Parse(ChargePlace_Joz3);
                info.ChargePlace_Joz4 = long.Parse(ChargePlace_Joz4);
                info.ChargePlace_Joz5 = long.Parse(ChargePlace_Joz5);
                info.ChargePlace_IsTafsily = ChargePlace_IsTafsily == "on";

                info.ChargePlace_Mutual_Coll = long.Parse(ChargePlace_Mutual_Coll);
                info.ChargePlace_Mutual_Moin = long.Parse(ChargePlace_Mutual_Moin);
                info.ChargePlace_Mutual_Joz1 = long.Parse(ChargePlace_Mutual_Joz1);
                info.ChargePlace_Mutual_Joz2 = long.Parse(ChargePlace_Mutual_Joz2);
                info.ChargePlace_Mutual_Joz3 = long.Parse(ChargePlace_Mutual_Joz3);
                info.ChargePlace_Mutual_Joz4 = long.Parse(ChargePlace_Mutual_Joz4);
                info.ChargePlace_Mutual_Joz5 = long.Parse(ChargePlace_Mutual_Joz5);
                info.ChargePlace_Mutual_IsTafsily = ChargePlace_Mutual_IsTafsily == "on";

                info.ChargePlace_IsDepartment = ChargePlace_IsDepartment == "on";

                info.ChargePlace_Archive = ChargePlace_Archive == "on";

                // One company list serves three checks: an updated id must be in it, a chosen
                // parent must be in it, and the parent chain must not lead back to the record
                // itself.
                List<QuameTia.ChargePlaces> companyChargePlaces = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, null, null, null);
                // Either failure throws UnauthorizedAccessException before any write, so a record
                // of another company cannot be edited or used as a parent.
                if ((ChargePlace_ID != "0" && !companyChargePlaces.Any(x => x.ChargePlace_ID == info.ChargePlace_ID))
                    || (info.ChargePlace_Parent_Ref != null && !companyChargePlaces.Any(x => x.ChargePlace_ID == info.ChargePlace_Parent_Ref)))
                    throw new UnauthorizedAccessException();

                // On update the chosen parent may not be the record itself or one of its descendants.
                if (ChargePlace_ID != "0" && IsSelfOrDescendant(companyChargePlaces, info.ChargePlace_ID, info.ChargePlace_Parent_Ref))
                    throw new InvalidOperationException("مرکز هزینه بالاتر نمی تواند خود مرکز یا زیرمجموعه آن باشد.");

                // On update, the company, branch and lock fields are not assigned here. Only an
                // insert stamps the cookie's company id, a null branch and Locked false.
                if (ChargePlace_ID != "0")
                {
                    QuameTia.ChargePlaces.UpdatePub_ChargePlace(info);
                }
                else
                {
                    info.ChargePlace_Company_Ref = companyId;
                    info.ChargePlace_Branch_Ref = null;

                    info.ChargePlace_Locked = false;

                    QuameTia.ChargePlaces.InsertPub_ChargePlace(ref info);
                }

                // Reached only when the update or insert returned without throwing.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/ChargePlace");
        }

        /// <summary>
        /// Walks up the parent chain from parentId and reports whether it reaches id.
        /// </summary>
        private static bool IsSelfOrDescendant(List<QuameTia.ChargePlaces> chargePlaceList, long id, long? parentId)
        {
            // seen ends the walk if the stored data already contains a parent loop, so the method
            // stops instead of looping forever.
            HashSet<long> seen = new HashSet<long>();
            // Example: record 5 has child 7, and 7 has child 9. Choosing 9 as 5's parent walks 9,
            // then 7, then 5, which equals id and returns true. A null parentId returns false at
            // once.
            while (parentId != null && seen.Add(parentId.Value))
            {
                if (parentId.Value == id)
                    return true;
                QuameTia.ChargePlaces parent = chargePlaceList.FirstOrDefault(x => x.ChargePlace_ID == parentId.Value);
                // A parent id missing from the list ends the walk, and the method returns false.
                parentId = parent == null ? null : parent.ChargePlace_Parent_Ref;
            }
            return false;
        }

        /// <summary>
        /// Returns the dropdown partial for the company's charge places, passing false as the last
        /// filter argument. All, AllText and ControlID are passed to the view unchanged. Defaults
        /// are set before the try, so the partial still renders with an empty list if loading
        /// fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه", string ControlID = "ChargePlace")
        {
            List<QuameTia.ChargePlaces> chargePlaceList = new List<ChargePlaces>();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            ViewBag.ChargePlaceID = 0;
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

                chargePlaceList = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, null, null, false);

                // The preselected id is the first listed record's id, or 0 when the list is empty.
                ViewBag.ChargePlaceID = chargePlaceList.Count > 0 ? chargePlaceList.First().ChargePlace_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/ChargePlace/ComboBox.cshtml", chargePlaceList);
        }
    }
}
