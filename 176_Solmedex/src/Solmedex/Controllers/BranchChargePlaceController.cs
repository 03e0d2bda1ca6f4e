/*
 * Lets users in the "Branch" role list, add, edit and delete charge places arranged as a
 * parent/child tree. Each action reads the company and branch ids from the decrypted "Solmedex"
 * cookie, and either id stays 0 when the cookie or its value is absent. The tree is then loaded
 * with SelectAllChargePlaces for those ids. Index flattens that tree for display. Delete and
 * Register first check that the ids they get appear in that list, then redirect to
 * /Branch/ChargePlace, reporting through TempData "Message" or "Error". ComboBox renders the same
 * places as a partial selection control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchChargePlaceController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is built before the try block, so the view still gets an empty model when
            // loading fails and the exception text goes to TempData["Error"].
            var model = new ChargePlaceModel();

            try
            {
                long companyId = 0;
                long branchId = 0;

                #region Get Company ID and Branch ID
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                #endregion

                // The whole company/branch list is fetched once, and the recursion below filters
                // it in memory rather than querying per level.
                var cp = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, branchId, null, null);
                // Passing null as the parent starts the walk at the root places, those with no
                // parent reference.
                AddChargePlace(ref model, cp, null);
                
                // Charge types are loaded after the places; if the places query throws, this list
                // is never filled.
                model.ChargeTypeList = QuameTia.Pub_ChargeType.SelectAllPub_ChargeType();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/ChargePlace/Index.cshtml", model);
        }

        /// <summary>
        /// Appends places to the model in depth-first pre-order: each place is followed at once by
        /// all its descendants, then by its next sibling. For roots A and C and child B of A, the
        /// order is A, B, C. A place whose parent id is not in the list is never reached and so is
        /// left out.
        /// </summary>
        private void AddChargePlace(ref ChargePlaceModel model, List<QuameTia.ChargePlaces> chargePlaceList, long? parentId)
        {
            // ToList fixes the children of this level before recursing into each one.
            foreach (var item in chargePlaceList.Where(x => x.ChargePlace_Parent_Ref == parentId).ToList())
            {
                model.ChargePlaceList.Add(item);
                AddChargePlace(ref model, chargePlaceList, item.ChargePlace_ID);
            }
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(int ID = 0)
        {
            try
            {
                long companyId = 0;
                long branchId = 0;

                #region Get Company ID and Branch ID
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                #endregion

                #region Check Charge Place Belongs To Branch
                // Delete goes ahead only if the id is among this branch's places; any other id
                // just redirects, with no message.
                if (!QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, branchId, null, null).Any(x => x.ChargePlace_ID == ID))
                    return Redirect("/Branch/ChargePlace");
                #endregion

                #region Check For Used In Other Places
                // A non-empty result means the place is referenced elsewhere; the text names those
                // uses.
                string r = QuameTia.ChargePlaces.CanDeleteChargePlace(ID);
                if (!string.IsNullOrEmpty(r))
                {
                    // Leading and trailing dashes and spaces are trimmed from the usage text
                    // before it is appended to the fixed error message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + r.Trim(new char[] { '-', ' ' });
                    return Redirect("/Branch/ChargePlace");
                }
                #endregion

                #region Delete Charge Place
                // Reached only after both the branch check and the usage check have passed.
                QuameTia.ChargePlaces.DeletePub_ChargePlace(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
                #endregion
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/ChargePlace");
        }

        /// <summary>
        /// Form values arrive as strings. "0" means not set for the parent and charge-type
        /// references, and checkboxes count as true only when their value is "on". A missing or
        /// non-numeric value makes long.Parse throw, and its message ends up in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string ChargePlace_Parent_Ref = "0", string ChargePlace_ID = "0", string ChargePlace_Name = "", string ChargePlace_ChargeType_Ref = "0",
                                        string ChargePlace_Coll = "0", string ChargePlace_Moin = "0", string ChargePlace_Joz1 = "0", string ChargePlace_Joz2 = "0",
                                        string ChargePlace_Joz3 = "0", string ChargePlace_Joz4 = "0", string ChargePlace_Joz5 = "0", string ChargePlace_IsTafsily = "", 
                                        string ChargePlace_Mutual_Coll = "0", string ChargePlace_Mutual_Moin = "0", string ChargePlace_Mutual_Joz1 = "0", 
                                        string ChargePlace_Mutual_Joz2 = "0", string ChargePlace_Mutual_Joz3 = "0", string ChargePlace_Mutual_Joz4 = "0", 
                                        string ChargePlace_Mutual_Joz5 = "0", string ChargePlace_Mutual_IsTafsily = "", string ChargePlace_IsDepartment = "", 
                                        string ChargePlace_Archive = "")
        {
            try
            {
                long companyId = 0;
                long branchId = 0;

                #region Get Company ID and Branch ID
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                #endregion

                #region Update/Insert Charge Place
                var c = new QuameTia.ChargePlaces();
                // An id of 0 marks an insert; any other id is an update of an existing place.
                c.ChargePlace_ID = long.Parse(ChargePlace_ID);
                // Persian or Arabic digits in the name become English digits first, then Arabic
                // characters are mapped to Persian ones, and the result is trimmed.
                c.ChargePlace_Name = (QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(ChargePlace_Name))).Trim();
                // Parent and charge type are assigned only when not "0", so they keep the object's
                // default otherwise. The parent check below relies on this: it tests the parent
                // reference against null.
                if (ChargePlace_Parent_Ref != "0")
                    c.ChargePlace_Parent_Ref = long.Parse(ChargePlace_Parent_Ref);
                if (ChargePlace_ChargeType_Ref != "0")
                    c.ChargePlace_ChargeType_Ref = long.Parse(ChargePlace_ChargeType_Ref);
                // The code is always sent as 0 from here, for both insert and update.
                c.ChargePlace_Code = 0;
                c.ChargePlace_Coll = long.Parse(ChargePlace_Coll);
                c.ChargePlace_Moin = long.Parse(ChargePlace_Moin);
                c.ChargePlace_Joz1 = long.Parse(ChargePlace_Joz1);
                c.ChargePlace_Joz2 = long.Parse(ChargePlace_Joz2);
                c.ChargePlace_Joz3 = long.Parse(ChargePlace_Joz3);
                c.ChargePlace_Joz4 = long.Parse(ChargePlace_Joz4);
                c.ChargePlace_Joz5 = long.Parse(ChargePlace_Joz5);
                c.ChargePlace_IsTafsily = (ChargePlace_IsTafsily == "on");
                c.ChargePlace_Mutual_Coll = long.Parse(ChargePlace_Mutual_Coll);
                c.ChargePlace_Mutual_Moin = long.Parse(ChargePlace_Mutual_Moin);
                c.ChargePlace_Mutual_Joz1 = long.Parse(ChargePlace_Mutual_Joz1);
                c.ChargePlace_Mutual_Joz2 = long.Parse(ChargePlace_Mutual_Joz2);
                c.ChargePlace_Mutual_Joz3 = long.Parse(ChargePlace_Mutual_Joz3);
                c.ChargePlace_Mutual_Joz4 = long.Parse(ChargePlace_Mutual_Joz4);
                c.ChargePlace_Mutual_Joz5 = long.Parse(ChargePlace_Mutual_Joz5);
                c.ChargePlace_Mutual_IsTafsily = (ChargePlace_Mutual_IsTafsily == "on");
                c.ChargePlace_IsDepartment = (ChargePlace_IsDepartment == "on");
                c.ChargePlace_Archive = (ChargePlace_Archive == "on");

                #region Check Charge Places Belong To Branch
                var branchPlaces = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, branchId, null, null);
                // For an update, the edited id must be one of this branch's places. For any save,
                // a given parent must also be one of them. If either check fails, the action
                // redirects with no message and nothing is saved.
                if ((ChargePlace_ID != "0" && !branchPlaces.Any(x => x.ChargePlace_ID == c.ChargePlace_ID)) ||
                    (c.ChargePlace_Parent_Ref != null && !branchPlaces.Any(x => x.ChargePlace_ID == c.ChargePlace_Parent_Ref)))
                    return Redirect("/Branch/ChargePlace");
                #endregion

                if (ChargePlace_ID != "0")
                {
                    #region Update
                    // The company, branch and locked fields are not set on this path; only the
                    // insert path assigns them.
                    QuameTia.ChargePlaces.UpdatePub_ChargePlace(c);
                    #endregion
                }
                else
                {
                    #region Insert
                    // A new place is tied to the company and branch from the cookie and starts
                    // unlocked.
                    c.ChargePlace_Company_Ref = companyId;
                    c.ChargePlace_Branch_Ref = branchId;
                    c.ChargePlace_Locked = false;
                    // The object is passed by ref, so the insert may write back into c.
                    QuameTia.ChargePlaces.InsertPub_ChargePlace(ref c);
                    #endregion
                }
                // Set only when the update or insert returned without throwing.
                TempData["Message"] = "اطلاعات ثبت شد.";
                #endregion
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/ChargePlace");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه", string ControlID = "ChargePlace", string Mode = "ComboBox")
        {
            var cp = new List<QuameTia.ChargePlaces>();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            // Defaults to 0 so the view has a value even if loading fails or no places exist.
            ViewBag.ChargePlaceID = 0;
            try
            {
                long companyId = 0;
                long branchId = 0;

                #region Get Company ID and Branch ID
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchId = long.Parse(cookie["BranchID"]);
                }
                #endregion
                
                // Unlike Index, the fourth argument here is false, so this list can differ from
                // the one Index shows.
                cp = QuameTia.ChargePlaces.SelectAllChargePlaces(companyId, branchId, null, false);
                // Gives the first returned place's id as the initial selection, or 0 when the list
                // is empty.
                ViewBag.ChargePlaceID = (cp.Count > 0 ? cp.First().ChargePlace_ID : 0);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The view is chosen outside the try block, so after an exception it still renders,
            // with the empty list set at the start.
            if (Mode == "ComboBox")
                return PartialView("~/Views/Branch/ChargePlace/ComboBox.cshtml", cp);
            else
                return PartialView("~/Views/Branch/ChargePlace/MultiSelect.cshtml", cp);
        }
    }
}
