/*
 * Serves the company-role pages for class types, which form a parent/child tree: a tree-ordered
 * list, a dropdown partial, and actions to save and delete. Each action decrypts the "Solmedex"
 * cookie for the company id and loads that company's types through QuameTia.Edu_ClassType.
 * Register and Delete check submitted ids against that list before writing. Results go to
 * TempData, and the redirecting actions return to /Company/ClassType.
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
    public class CompanyClassTypeController : Controller
    {
        /// <summary>
        /// Lists the company's class types in tree order. If loading fails, the view gets the list
        /// as filled so far, and the error is put in TempData.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            List<QuameTia.Edu_ClassType> typeList = new List<Edu_ClassType>();

            try
            {
                // A missing cookie or CompanyID leaves companyId at 0. A malformed value throws
                // and is reported by the catch.
                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                List<QuameTia.Edu_ClassType> ctypeList = QuameTia.Edu_ClassType.SelectAllEdu_ClassType(companyId, null, null);

                // Only records reachable from a top-level type (null parent) are added; one whose
                // parent is absent from the list is left out.
                AddClassType(ref typeList, ctypeList, null);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/ClassType/Index.cshtml", typeList);


        }
        /// <summary>
        /// Pre-order walk: each child of parentId is appended, then its whole subtree, before the
        /// next sibling. Example: X (root), Y (parent X), Z (root) gives X, Y, Z.
        /// </summary>
        private void AddClassType(ref List<QuameTia.Edu_ClassType> model, List<QuameTia.Edu_ClassType> typeList, long? parentId)
        {
            foreach (QuameTia.Edu_ClassType chargePlace in typeList.Where(x => x.ClassType_Parent_Ref == parentId).ToList())
            {
                model.Add(chargePlace);

                AddClassType(ref model, typeList, chargePlace.ClassType_ID);
            }
        }
        /// <summary>
        /// Dropdown partial for the company's class types with false as the last filter argument,
        /// whereas Index passes null. ClassTypeID is preset to the first type's id, or stays 0 when
        /// the list is empty or loading fails.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(string All = "No")
        {
            List<QuameTia.Edu_ClassType> typeList = new List<Edu_ClassType>();
            ViewBag.All = All;
            ViewBag.ClassTypeID = 0;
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

                typeList = QuameTia.Edu_ClassType.SelectAllEdu_ClassType(companyId, null, false);

                ViewBag.ClassTypeID = typeList.Count > 0 ? typeList.First().ClassType_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/ClassType/ComboBox.cshtml", typeList);
        }
        /// <summary>
        /// Saves one class type: ClassType_ID "0" inserts, and any other value updates that id.
        /// Here the fields are parsed before the cookie is read, so a malformed id or parent throws
        /// first. Either way the catch turns it into a TempData error.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string ClassType_ID = "0", string ClassType_Parent_Ref = "0", string ClassType_Name = "", string ClassType_Archive = "")
        {

            try
            {
                QuameTia.Edu_ClassType info = new QuameTia.Edu_ClassType();
                info.ClassType_ID = long.Parse(ClassType_ID);


                // "0" from the form stands for no parent and is stored as null.
                if (ClassType_Parent_Ref == "0")
                    info.ClassType_Parent_Ref = null;
                else
                    info.ClassType_Parent_Ref = long.Parse(ClassType_Parent_Ref);

                info.ClassType_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(ClassType_Name));
                // The checkbox counts as set only when its posted value is "on".
                info.ClassType_Archive = ClassType_Archive == "on";

                long companyId = 0;
                #region ### استخراج اطلاعات کوکی ###
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cooky = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cooky["CompanyID"]))
                        companyId = long.Parse(cooky["CompanyID"]);
                }

                #endregion

                List<QuameTia.Edu_ClassType> companyTypes = QuameTia.Edu_ClassType.SelectAllEdu_ClassType(companyId, null, null);
                // An updated id must belong to the company, and a non-null parent must too.
                // Otherwise UnauthorizedAccessException stops the save before any write.
                if ((ClassType_ID != "0" && !companyTypes.Any(x => x.ClassType_ID == info.ClassType_ID))
                    || (info.ClassType_Parent_Ref != null && !companyTypes.Any(x => x.ClassType_ID == info.ClassType_Parent_Ref)))
                    throw new UnauthorizedAccessException();

                // Only an insert stamps the cookie's company id and a null branch; an update
                // leaves both unassigned.
                if (ClassType_ID != "0")
                {
                    QuameTia.Edu_ClassType.UpdateEdu_ClassType(info);
                }
                else
                {
                    info.ClassType_Company_Ref = companyId;
                    info.ClassType_Branch_Ref = null;
                    QuameTia.Edu_ClassType.InsertEdu_ClassType(ref info);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/ClassType");
        }

        /// <summary>
        /// Deletes a class type only if the ID is among the company's records; otherwise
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

                if (!QuameTia.Edu_ClassType.SelectAllEdu_ClassType(companyId, null, null).Any(x => x.ClassType_ID == ID))
                    throw new UnauthorizedAccessException();

                // A non-empty result means the type is still in use. It is trimmed of dashes and
                // spaces, added to the error message, and nothing is deleted.
                string msg = QuameTia.Edu_ClassType.CanDeleteClassType(ID);

                if (!string.IsNullOrEmpty(msg))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + msg.Trim(new char[] { '-', ' ' });

                }
                else
                {
                    QuameTia.Edu_ClassType.DeleteEdu_ClassType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/ClassType");
        }
    }
}
