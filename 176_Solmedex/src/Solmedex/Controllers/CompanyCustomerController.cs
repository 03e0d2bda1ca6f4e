/*
 * Serves the company area's customer screens: the customer-group tree with its create, edit and
 * delete actions, the links from a group to tafsily groups and to codings, JSON lookups of one
 * customer's details, and a paged customer search. Most actions read the company id from the
 * decrypted "Solmedex" cookie and use 0 when the cookie or its CompanyID value is missing. Actions
 * that change data put a message or an exception text in TempData and then redirect back to a
 * listing page. Group edits and deletes first call IsCompanyGroup to confirm that the id appears
 * among the cookie company's groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyCustomerController : Controller
    {
        /// <summary>
        /// Builds the group page from two lists: the company's tafsily groups and its customer
        /// groups in tree order. ViewBag.CustomerGroupID is the first group in that order, or 0
        /// when there are none.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Group()
        {
            CustomerGroupModel model = new CustomerGroupModel();

            // Set before the try so the view still has a value when loading throws and the catch
            // only fills TempData.
            ViewBag.CustomerGroupID = 0;
            try
            {
                long CompanyID = 0;
                // A malformed cookie or a non-numeric CompanyID throws here and is caught below,
                // so the view gets an empty model.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                }
                model.TafsilyGroupList = Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(CompanyID);
                List<Pub_CustomerGroup> groupList = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID);
                List<Pub_CustomerGroup> groupModel = new List<Pub_CustomerGroup>();
                // Passing null as the parent starts from the root groups, which gives a
                // depth-first, pre-order list. For example, with A as a root, B as a child of A
                // and C as a root, the result is A, B, C, so each child directly follows its
                // parent.
                AddCustomerGroup(ref groupModel, groupList, null);
                model.CustomerGroupList = groupModel;
                ViewBag.CustomerGroupID = model.CustomerGroupList.Count > 0 ? model.CustomerGroupList.First().CustomerGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Customer/Group/Index.cshtml", model);
        }
        /// <summary>
        /// Appends to model every group whose parent ref equals parentId, and after each one
        /// recurses into that group's own children. A group is added only when its chain of parents
        /// reaches a null-parent root inside groupList.
        /// </summary>
        private void AddCustomerGroup(ref List<Pub_CustomerGroup> model, List<Pub_CustomerGroup> groupList, long? parentId)
        {
            // Every call scans the whole list, so n groups take about n squared comparisons.
            // ToList copies the matches before the loop runs.
            foreach (Pub_CustomerGroup group in groupList.Where(x => x.CustomerGroup_Parent_Ref == parentId).ToList())
            {
                model.Add(group);
                AddCustomerGroup(ref model, groupList, group.CustomerGroup_ID);
            }
        }
        /// <summary>
        /// Ownership check: loads all groups of the cookie's company and tests whether groupID is
        /// among them. With no cookie the company id is 0, and the result then depends on what the
        /// data layer returns for company 0.
        /// </summary>
        private bool IsCompanyGroup(long groupID)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            return Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID).Any(x => x.CustomerGroup_ID == groupID);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult GroupDelete(long ID = 0)
        {
            try
            {
                // An id outside the company's groups returns to the list without setting any
                // message.
                if (!IsCompanyGroup(ID))
                {
                    return Redirect("/Company/Customer/Group");
                }
                // A non-empty result describes where the group is still used, and the delete is
                // skipped. Leading and trailing dashes and spaces are trimmed off it before it is
                // added to the error text.
                var error = Pub_CustomerGroup.CanDeleteCustomerGroup(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: "+error.Trim(new[] { '-', ' ' });
                }
                else
                {
                    Pub_CustomerGroup.DeletePub_CustomerGroup(ID);
                    TempData["Message"] = "گروه حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Customer/Group");
        }
        /// <summary>
        /// CustomerGroup_ID "0" means insert, any other value means update. The ids arrive as
        /// strings, so non-numeric input throws in long.Parse and only sets TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult GroupRegister(string CustomerGroup_ID = "0", string CustomerGroup_Parent_Ref = "0", string CustomerGroup_Name = "")
        {
            try
            {
                Pub_CustomerGroup model = new Pub_CustomerGroup();
                // On the update path the object passed to UpdatePub_CustomerGroup has only its id
                // and name set. The parent, company and kind are never assigned there.
                model.CustomerGroup_ID = long.Parse(CustomerGroup_ID);
                model.CustomerGroup_Name = CustomerGroup_Name;
                if (CustomerGroup_ID != "0")
                {
                    if (!IsCompanyGroup(model.CustomerGroup_ID))
                    {
                        return Redirect("/Company/Customer/Group");
                    }
                    Pub_CustomerGroup.UpdatePub_CustomerGroup(model);
                }
                else
                {
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(myCookie["CompanyID"]);
                        }
                    }
                    model.CustomerGroup_Company_Ref = CompanyID;
                    model.CustomerGroup_Branch_Ref = null;
                    // A parent of "0" leaves the parent ref unset, which makes the group a root in
                    // Group's tree walk. The value goes through int.Parse, so an id above the int
                    // range throws and lands in the catch.
                    if (CustomerGroup_Parent_Ref != "0")
                    {
                        model.CustomerGroup_Parent_Ref = int.Parse(CustomerGroup_Parent_Ref);
                    }
                    // New groups are always created with kind Physical. GroupComboBox can later
                    // pick a default group by this kind.
                    model.CustomerGroup_Kind = (byte)CustomerGroupKind.Physical;
                    Pub_CustomerGroup.InsertPub_CustomerGroup(ref model);
                }

                TempData["Message"] = "گروه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Customer/Group");
        }
        /// <summary>
        /// Returns the group dropdown for the cookie's company. ID is passed as the second filter
        /// to the select, and All is only handed on to the view. ViewBag.GroupID is the default
        /// selection, and it stays 0 when nothing matches or an exception occurs.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult GroupComboBox(long ID = 0,string All = "No", string DefaultKind = "0")
        {
            List<Pub_CustomerGroup> groupList = new List<Pub_CustomerGroup>();
            ViewBag.GroupID = 0;
            ViewBag.All = All;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                }
                groupList = Pub_CustomerGroup.SelectAllPub_CustomerGroup(CompanyID, ID);
                if (DefaultKind == "0")
                {
                    ViewBag.GroupID = groupList.Count > 0 ? groupList.First().CustomerGroup_ID : 0;
                }
                else
                {
                    // DefaultKind is parsed inside the lambda, so an invalid value throws only
                    // when Count() runs the query, and the catch handles it. For example,
                    // DefaultKind "1" selects the first group whose kind byte is 1.
                    var data = groupList.Where(x => x.CustomerGroup_Kind == byte.Parse(DefaultKind));
                    ViewBag.GroupID = data.Count() > 0 ? data.First().CustomerGroup_ID : 0;
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Customer/Group/ComboBox.cshtml", groupList);
        }
        /// <summary>
        /// Lists the tafsily-group links of customer group ID. The ID also goes into ViewBag so the
        /// partial view can post new links for the same group.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult TafsilyGroup(long ID = 0)
        {
            List<Acc_CustomerGroupTafsilyGroup> model = new List<Acc_CustomerGroupTafsilyGroup>();
            ViewBag.CustomerGroupID = ID;
            try
            {
                model = Acc_CustomerGroupTafsilyGroup.SelectAllAcc_CustomerGroupTafsilyGroup(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Customer/Group/TafsilyGroup.cshtml", model);
        }
        /// <summary>
        /// Both refs are parsed before the insert, so a bad value stops the insert. The redirect
        /// still targets the tafsily page of the posted group string, even when the insert failed.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyGroupRegister(string CustomerGroupTafsilyGroup_CustomerGroup_Ref = "0",
string CustomerGroupTafsilyGroup_TafsilyGroup_Ref = "0")
        {
            try
            {
                Acc_CustomerGroupTafsilyGroup model = new Acc_CustomerGroupTafsilyGroup();
                model.CustomerGroupTafsilyGroup_CustomerGroup_Ref = long.Parse(CustomerGroupTafsilyGroup_CustomerGroup_Ref);
                model.CustomerGroupTafsilyGroup_TafsilyGroup_Ref = long.Parse(CustomerGroupTafsilyGroup_TafsilyGroup_Ref);
                model.CustomerGroupTafsilyGroup_Branch_Ref = null;
                Acc_CustomerGroupTafsilyGroup.InsertAcc_CustomerGroupTafsilyGroup(ref model);

                TempData["Message"] = "گروه تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Customer/Group/TafsilyGroup/" + CustomerGroupTafsilyGroup_CustomerGroup_Ref);
        }
        /// <summary>
        /// ID here is the link record's id, not the customer group's. returnUrl is followed only
        /// when Url.IsLocalUrl accepts it, and any other value falls back to the group page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult TafsilyGroupDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Acc_CustomerGroupTafsilyGroup.DeleteAcc_CustomerGroupTafsilyGroup(ID);
                TempData["Message"] = "گروه تفصیلی حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Customer/Group");
        }

        /// <summary>
        /// Same pattern as TafsilyGroup, but it lists the coding links of customer group ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Coding(long ID = 0)
        {
            List<Acc_CustomerGroupCoding> model = new List<Acc_CustomerGroupCoding>();
            ViewBag.CustomerGroupID = ID;
            try
            {
                model = Acc_CustomerGroupCoding.SelectAllAcc_CustomerGroupCoding(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Customer/Group/Coding.cshtml", model);
        }
        /// <summary>
        /// Mirrors TafsilyGroupRegister for coding links. The redirect goes to the Coding page of
        /// the posted group ref whether or not the insert succeeded.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult CodingRegister(string CustomerGroupCoding_CustomerGroup_Ref = "0",
string CustomerGroupCoding_Coding_Ref = "0")
        {
            try
            {
                Acc_CustomerGroupCoding model = new Acc_CustomerGroupCoding();
                model.CustomerGroupCoding_CustomerGroup_Ref = long.Parse(CustomerGroupCoding_CustomerGroup_Ref);
                model.CustomerGroupCoding_Coding_Ref = long.Parse(CustomerGroupCoding_Coding_Ref);
                model.CustomerGroupCoding_Branch_Ref = null;
                Acc_CustomerGroupCoding.InsertAcc_CustomerGroupCoding(ref model);

                TempData["Message"] = "ارتباط تفصیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Customer/Group/Coding/" + CustomerGroupCoding_CustomerGroup_Ref);
        }
        /// <summary>
        /// Deletes a coding link by its own id. The redirect uses the same local-URL check as
        /// TafsilyGroupDelete.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult CodingDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Acc_CustomerGroupCoding.DeleteAcc_CustomerGroupCoding(ID);
                TempData["Message"] = "ارتباط تفصیلی حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Customer/Group");
        }

        /// <summary>
        /// Looks up one customer by NCode inside the cookie's company. This action has no
        /// try/catch, so any exception here is not turned into a TempData message.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult Exists(string NCode = "0")
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            Pub_Customer model = Pub_Customer.SelectPub_Customer(NCode, CompanyID);
            // The password field is blanked before serialising, so the JSON response never carries
            // it.
            model.Customer_Password = "";
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// AllowGet is required because MVC's JsonResult rejects GET requests by default. The same
        /// applies to each JSON lookup below, which take a customer id and return its list without
        /// a company check.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult Phone(long ID = 0)
        {
            List<CustomerPhone> model = CustomerPhone.SelectAllCustomerPhone(ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult EducationHistory(long ID = 0)
        {
            List<Pub_EducationHistory> model = Pub_EducationHistory.SelectAllPub_EducationHistory(ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult Attachment(long ID = 0)
        {
            List<CustomerAttachment> model = CustomerAttachment.SelectAllCustomerAttachment(ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Unlike the other lookups, this one filters by both a branch id and a customer id.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult OrgLevel(long BranchID = 0, long CustomerID = 0)
        {
            List<Pub_CustomerOrgLevelRel> model = Pub_CustomerOrgLevelRel.SelectAllPub_CustomerOrgLevelRel(BranchID, CustomerID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Company")]
        public JsonResult Grade(long ID = 0)
        {
            List<CustomerGrade> model = CustomerGrade.SelectAllCustomerGrade(ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Combines the cookie's company id with ID to list the matching course and teacher rows.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult PossibleCourse(long ID = 0)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            List<CourseTeacher> model = CourseTeacher.SelectAllCourseTeacher(CompanyID, ID);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Returns one page of the company's customers, filtered by keyword, teacher flag and org
        /// level. It also returns paging data and a default-selected customer through ViewBag.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Search(string PageIndex = "1", string Keyword = "", string IsTeacher = "",string OrgLevelID="0")
        {
            List<Customer> model = new List<Customer>();
            ViewBag.Keyword = Keyword;
            ViewBag.IsTeacher = IsTeacher;
            ViewBag.OrgLevelID = OrgLevelID;
            ViewBag.CustomerID = 0;
            // These zero defaults stay in place when anything inside the try throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                }
                int PageSize = 10;
                // The keyword passes through GlobalFunctions.PersianArabicNumberToEnglish and then
                // ArabicToPersian before it is used in the search.
                string _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                bool? _IsTeacher = null;
                long? _OrgLevelID = null;
                // An empty IsTeacher applies no filter, "1" means true, and any other non-empty
                // value means false.
                if (IsTeacher != "")
                {
                    _IsTeacher = IsTeacher == "1" ? true : false;
                }
                // An OrgLevelID of "0" applies no org-level filter.
                if (OrgLevelID != "0")
                {
                    _OrgLevelID = long.Parse(OrgLevelID);
                }

                int _PageIndex = int.Parse(PageIndex);
                // A page index of zero or less is raised to 1 before the query runs.
                _PageIndex = _PageIndex <= 0 ? 1 : _PageIndex;
                int RecordCount = 0;
                // RecordCount comes back by ref as the total number of matches, and the page count
                // is derived from it.
                model = Customer.SelectAllCustomer(_PageIndex, PageSize, ref RecordCount, CompanyID, _Keyword, true, null, null, _IsTeacher, null, null, _OrgLevelID);
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, PageSize);
                // A request past the last page is clamped and run again. For example, if
                // GetPageCount gives 3 and page 5 was asked for, page 3 is queried. When nothing
                // matches, PageCount is 0 and the index is left as it is.
                if (_PageIndex > PageCount && PageCount > 0)
                {
                    _PageIndex = PageCount;
                    model = Customer.SelectAllCustomer(_PageIndex, PageSize, ref RecordCount, CompanyID, _Keyword, true, null, null, _IsTeacher, null, null, _OrgLevelID);
                }
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
                // The first customer on the page becomes the default selection, or 0 when the page
                // is empty.
                ViewBag.CustomerID = model.Count > 0 ? model.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Customer/Search.cshtml", model);
        }
    }
}
