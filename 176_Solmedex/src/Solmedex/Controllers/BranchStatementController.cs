/*
 * Serves the pages for users in the "Branch" role that list a branch's customers and their
 * statements, return statement details as JSON, and save or delete statements with their detail
 * rows. Every action decrypts the "Solmedex" cookie again to get BranchID, and sometimes
 * CompanyID, so queries and writes are scoped to that branch. Either ID stays 0 when the cookie or
 * value is missing. Index loads the lookup lists. Customer and Data return partial views and put
 * the first row's ID into ViewBag. Register and Delete first check that an existing statement
 * belongs to the branch, report results through TempData, and always redirect to a local return
 * URL.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchStatementController : Controller
    {
        /// <summary>
        /// Rows per page for Customer, used both in the query and in the page-count calculation.
        /// </summary>
        int pageSize = 10;

        // GET: BranchStatement
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Created before the try so the view always gets a model; lists loaded before an
            // exception keep their values.
            BranchStatementModel objBranchStatementModel = new BranchStatementModel();
            try
            {
                // Both IDs stay 0 if the cookie or a value is missing; long.Parse throws on a
                // non-numeric value, and the catch below handles it.
                long _branchID = 0, _companyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Security_["CompanyID"]))
                    {
                        _companyID = long.Parse(Security_["CompanyID"]);
                    }
                }

                // لیست بیمه ها
                objBranchStatementModel.AssureList = Pay_Assure.SelectAllPay_Assure(_companyID);

                // لیست نوع پرسنل
                objBranchStatementModel.EmployTypeList = Pay_EmployType.SelectAllPay_EmployType(_companyID);

                // لیست حق بیمه
                objBranchStatementModel.EmployPremiumsList = EmployPremiums.SelectAllEmployPremiums(null, 1, _companyID);

                // لیست گزارشات
                objBranchStatementModel.ReportList = Pub_Report.SelectAllPub_Report(_companyID, _branchID, null, true);
            }
            catch (Exception ex)
            {
                // The error is only recorded; the full view is still rendered with whatever was
                // loaded.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Statement/Index.cshtml", objBranchStatementModel);
        }

        // لیست مشتریان
        [Authorize(Roles = "Branch")]
        public PartialViewResult Customer(int PageIndex = 1, string Keyword = "")
        {
            List<BranchCustomer> objBranchCustomerList = new List<BranchCustomer>();
            // Defaults are set before the try so the partial view has usable ViewBag values even
            // if the query fails.
            ViewBag.Keyword = Keyword; ViewBag.PageCount = 0; ViewBag.PageIndex = 0; ViewBag.CustomerID = 0;
            try
            {
                long _branchID = 0, _companyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(Security_["CompanyID"]))
                    {
                        _companyID = long.Parse(Security_["CompanyID"]);
                    }
                }

                // The keyword is put through the same two text helpers that Register applies to
                // its free-text fields before storing them, so the search text is in the same form
                // as saved text.
                string searchString_ = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int _PageIndex = PageIndex;
                // A page index of zero or less is treated as page 1.
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }

                // لیست مشتریان
                int totalRecords_ = 0;
                // totalRecords_ is filled through ref by this call, and the page count below
                // depends on it.
                objBranchCustomerList = BranchCustomer.SelectAllBranchCustomer(_PageIndex, pageSize, ref totalRecords_, _companyID, _branchID, searchString_, true, "2");
                int _pageCount = GlobalFunctions.GetPageCount(totalRecords_, pageSize);
                // If the requested page is past the last one, for example PageIndex 5 when
                // _pageCount is 3, the list is fetched again for page 3. With no records
                // _pageCount is 0 and no second query runs.
                if (_PageIndex > _pageCount && _pageCount > 0)
                {
                    _PageIndex = _pageCount;
                    objBranchCustomerList = BranchCustomer.SelectAllBranchCustomer(_PageIndex, pageSize, ref totalRecords_, _companyID, _branchID, searchString_, true, "2");
                }

                // CustomerID is the first listed customer, or 0 when the page is empty.
                ViewBag.PageCount = _pageCount; ViewBag.PageIndex = _PageIndex; ViewBag.CustomerID = objBranchCustomerList.Count > 0 ? objBranchCustomerList.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Statement/Customer.cshtml", objBranchCustomerList);
        }

        // لیست احکام
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Statements> objStatementsList = new List<Statements>();
            // CustomerID echoes the requested ID even if loading fails.
            ViewBag.CustomerID = ID; ViewBag.StatementID = 0; ViewBag.StatementNumber = 0;
            try
            {
                long _branchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }
                }

                // لیست احکام
                objStatementsList = Statements.SelectAllStatements(_branchID, ID);
                // StatementID is the first statement in the list, or 0 when the customer has none.
                ViewBag.StatementID = objStatementsList.Count > 0 ? objStatementsList.First().Statement_ID : 0;
                // The suggested number for a new statement is one past the branch's current
                // maximum; for example, a maximum of 41 gives 42.
                ViewBag.StatementNumber = Pay_Statement.SelectPay_StatementMaxNumber(_branchID) + 1;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Statement/Data.cshtml", objStatementsList);
        }

        // دريافت جزئيات حكم
        [Authorize(Roles = "Branch")]
        public JsonResult Details(long ID = 0)
        {
            long _branchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Security_["BranchID"]))
                {
                    _branchID = long.Parse(Security_["BranchID"]);
                }
            }

            // Ownership check: the statement's rows are filtered to the caller's branch, and no
            // match means the statement is missing or belongs to another branch. The caller then
            // gets a message string instead of a list. This action has no try/catch, so exceptions
            // propagate.
            if (Statements.SelectStatementsDT(ID).Select("Statement_Branch_Ref = " + _branchID).Length == 0) return Json("دسترسی مجاز نیست.", JsonRequestBehavior.AllowGet);
            List<StatementDetails> objStatementDetailsList = StatementDetails.SelectAllStatementDetails(ID);
            return Json(objStatementDetailsList, JsonRequestBehavior.AllowGet);
        }

        // ثبت حکم
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Statement_ID = "0", string Statement_Customer_Ref = "0", string Statement_EmployType_Ref = "0", string Statement_Number = "0"
            , string Statement_FromDate = "", string Statement_ToDate = "", string Statement_Assure_Ref = "0", string Statement_IsAssure = "", string Statement_AssureType = "0"
            , string Statement_AssureName = "", string Statement_Des = "",
            // جزئيات حكم
            string DetailsList = "[]", string DeleteDetails = ""
            , string returnUrl = "")
        {
            // Any non-local return URL is replaced with Index, so the redirect stays inside the
            // application.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = Url.Action("Index");
            }
            try
            {
                long _branchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }
                }

                // Only existing statements (ID not "0") are checked for branch ownership. The
                // exception is turned into a TempData error by the catch.
                if (Statement_ID != "0" && Statements.SelectStatementsDT(long.Parse(Statement_ID)).Select("Statement_Branch_Ref = " + _branchID).Length == 0) throw new Exception("دسترسی مجاز نیست.");
                // A duplicate number stops the request before anything is written.
                if (Pay_Statement.ExistsStatementNumber(_branchID, long.Parse(Statement_ID), int.Parse(Statement_Number)))
                {
                    TempData["Error"] = "شماره حکم قبلاً استفاده شده است";
                    return Redirect(returnUrl);
                }

                Pay_Statement objPay_Statement = new Pay_Statement();
                objPay_Statement.Statement_ID = long.Parse(Statement_ID);
                // The branch always comes from the cookie, never from the posted form.
                objPay_Statement.Statement_Branch_Ref = _branchID;
                objPay_Statement.Statement_Customer_Ref = long.Parse(Statement_Customer_Ref);
                objPay_Statement.Statement_EmployType_Ref = long.Parse(Statement_EmployType_Ref);
                objPay_Statement.Statement_Number = int.Parse(Statement_Number);
                objPay_Statement.Statement_FromDate = GlobalFunctions.ConvertPersianDate(Statement_FromDate);
                objPay_Statement.Statement_ToDate = GlobalFunctions.ConvertPersianDate(Statement_ToDate);
                objPay_Statement.Statement_Assure_Ref = long.Parse(Statement_Assure_Ref);
                // A checkbox posts "on" when ticked; any other value, including empty, gives
                // false.
                objPay_Statement.Statement_IsAssure = Statement_IsAssure == "on";
                objPay_Statement.Statement_AssureType = int.Parse(Statement_AssureType);
                objPay_Statement.Statement_AssureName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Statement_AssureName));
                objPay_Statement.Statement_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Statement_Des));

                // "0" means a new statement. The insert passes the object by ref, and the detail
                // loop later reads objPay_Statement.Statement_ID, so details link to whatever ID
                // the object holds after this call.
                if (Statement_ID == "0")
                {
                    Pay_Statement.InsertPay_Statement(ref objPay_Statement);
                }
                else
                {
                    // A statement already used in payment calculations is refused before the
                    // update. The uniqueness check above has already passed by this point.
                    if (Pay_PersonelPayments.ExistsPersonelPayment(long.Parse(Statement_ID)))
                    {
                        TempData["Error"] = "به علت استفاده در محاسبه حقوق، حکم غیر قابل تغییر است";
                        return Redirect(returnUrl);
                    }

                    Pay_Statement.UpdatePay_Statement(objPay_Statement);
                }

                // حذف جزئيات حكم
                if (DeleteDetails == "on")
                {
                    // Existing details of the posted Statement_ID are removed before the posted
                    // list is applied. This must happen before the inserts below, or the new rows
                    // would be deleted too.
                    Pay_StatementDtl.DeletePay_StatementDtl(long.Parse(Statement_ID));
                }

                // خواندن جزئيات حكم
                var serializer_ = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<StatementDetails>));
                // DetailsList is a JSON array of StatementDetails; the default "[]" yields an
                // empty list, and no details are touched.
                var memstream_ = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(DetailsList));
                var items_ = serializer_.ReadObject(memstream_) as List<StatementDetails>;
                foreach (var item_ in items_)
                {
                    StatementDetails StatementDetails_ = item_;
                    // Each detail is attached to the saved statement, whatever statement reference
                    // was posted with it.
                    StatementDetails_.StatementDtl_Statement_Ref = objPay_Statement.Statement_ID;
                    // The isNew flag from the client chooses between insert and update for each
                    // row.
                    if (item_.isNew)
                    {
                        // ثبت جزئيات حكم
                        StatementDetails.InsertPay_StatementDtl(ref StatementDetails_);
                    }
                    else
                    {
                        // به روز رسانی جزئيات حكم
                        StatementDetails.UpdatePay_StatementDtl(StatementDetails_);
                    }
                }
                memstream_.Close();

                // Set only after every detail is processed. If a detail fails, the statement
                // itself may already be saved while the error is reported.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Every path ends in a redirect, with the outcome passed through TempData.
            return Redirect(returnUrl);
        }

        // حذف حکم
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = Url.Action("Index");
            }
            try
            {
                long _branchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }
                }

                // Same branch-ownership check as Details; the exception becomes a TempData error
                // through the catch.
                if (Statements.SelectStatementsDT(ID).Select("Statement_Branch_Ref = " + _branchID).Length == 0) throw new Exception("دسترسی مجاز نیست.");
                // An empty result means nothing else uses the statement; otherwise the text lists
                // where it is used.
                string DeleteErrors = Pay_Statement.CanDeleteStatement(ID);
                if (!string.IsNullOrEmpty(DeleteErrors))
                {
                    // Leading and trailing dashes and spaces are trimmed from the usage list
                    // before it is shown.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + DeleteErrors.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                Pay_Statement.DeletePay_Statement(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
    }
}
