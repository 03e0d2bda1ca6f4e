/*
 * Serves branch users' payroll screens: working out personnel pay for a period, listing and
 * exporting the computed records, showing one record's line items, and recording, editing or
 * deleting the cash or credit payments made against them. Almost every action first decrypts the
 * "Solmedex" cookie to get the company, branch, fiscal year and user IDs, each left at 0 when
 * absent, and passes them to the QuameTia data layer. Actions that change data report through
 * TempData["Error"], ["Message"] or ["Warning"] and redirect to returnUrl. List actions return
 * partial views and export actions return an in-memory Excel stream. Payment attachments live
 * under /Files, and every path built from a stored name goes through PictureFilePath before a file
 * is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Branch role. Exceptions are caught inside each action and shown as
    /// TempData text or swallowed, so they never reach the caller.
    /// </summary>
    public class BranchPersonelPaymentController : Controller
    {
        // GET: /Branch/BranchPersonelPayment/
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Defaults are set before the try so the view still gets a usable period if any lookup
            // below throws: today through one month later less a day, start day 1, unlocked.
            BranchPersonelPaymentModel model = new BranchPersonelPaymentModel();
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now.AddMonths(1).AddDays(-1);
            ViewBag.StartDay = 1;
            ViewBag.LockDate = false;
            try
            {
                // Each ID stays 0 when the cookie or its key is missing. A malformed value makes
                // Int64.Parse throw, which lands in the catch below and leaves the defaults in
                // place.
                Int64 BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = Int64.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                }
                model.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                model.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
                // Accounts are selected by company, branch and the signed-in user's name, so
                // different users of one branch can see different lists.
                model.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name);
                QuameTia.Pub_Branch branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                Int32 startday = branch.Branch_PersonelPaymentStartDay;
                System.Globalization.PersianCalendar pc = new System.Globalization.PersianCalendar();
                // Picks the Persian month in which the current pay period began. If today's
                // Persian day is before the branch's start day, the period started last month.
                // Example: with start day 25 and today the 10th, day moves one month back, so the
                // period opens on the 25th of the previous month. On the 25th or later the current
                // month is used.
                DateTime day = (pc.GetDayOfMonth(DateTime.Now) < startday) ? pc.AddMonths(DateTime.Now, -1) : DateTime.Now;
                DateTime startdate = GlobalFunctions.GetPersianStartDate(day, startday);
                ViewBag.BeginDate = startdate;
                // The end date is derived from the start date by GetPersianOneMonthLater, so the
                // range shown spans one pay period beginning at startday.
                ViewBag.EndDate = GlobalFunctions.GetPersianOneMonthLater(startdate);
                // Formatted as two digits for the view, for example 5 becomes "05".
                ViewBag.StartDay = startday.ToString("00");
                // The branch's lock flag goes straight to the view in place of the default false.
                ViewBag.LockDate = branch.Branch_PersonelPaymentLocked;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/PersonelPayment/Index.cshtml", model);
        }
        /// <summary>
        /// Deletes a computed payroll record after asking the data layer whether anything still
        /// depends on it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            // Only local return URLs are followed. Anything else is replaced with the site root,
            // and every exit of this action redirects there.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Content("~/");
            try
            {

                // An empty or null message means nothing references the record. Otherwise the
                // message lists the blocking uses and the record is kept.
                string message = Pay_PersonelPayments.CanDeletePersonelPayments(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    // Leading and trailing dashes and spaces are trimmed from the dependency list
                    // before it is appended to the localized error.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pay_PersonelPayments.DeletePay_PersonelPayments(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }
        /// <summary>
        /// Runs the payroll calculation for the branch over the posted Persian date range, either
        /// for every person or for the one chosen person.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string PersonelPayment_Customer_Ref = "0", string PersonelPayment_FromDate = "", string PersonelPayment_ToDate = "", string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Content("~/");
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                }
                Int64? customerID = null;
                // "0" means all personnel and leaves customerID null. Any other value must parse
                // as an ID, or the catch reports the parse error.
                if (PersonelPayment_Customer_Ref != "0") customerID = Int64.Parse(PersonelPayment_Customer_Ref);
                //محاسبه حقوق
                if (QuameTia.Pay_PersonelPayments.CalculatePersonelPayments(BranchID, GlobalFunctions.ConvertPersianDate(PersonelPayment_FromDate), GlobalFunctions.ConvertPersianDate(PersonelPayment_ToDate).AddMilliseconds(-1), true, true, customerID) == 0)
                {
                    // A return value of 0 from CalculatePersonelPayments counts as success and any
                    // other value as a failure. The upper bound passed to it is the converted
                    // ToDate minus one millisecond, so the range ends just before that instant
                    // rather than at it.
                    TempData["Message"] = "حقوق محاسبه شد.";
                }
                else
                {
                    TempData["Error"] = "اشکال در محاسبه حقوق.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        // GET: /Branch/PersonelPayment/Data/
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string CustomerID = "0", string CustomerGroupID = "0", string FromDate = "", string ToDate = "")
        {
            // Filter values are echoed to ViewBag before the query so the partial view can rebuild
            // its filter form and links even when the query fails.
            List<PersonelPayment> model = new List<PersonelPayment>();
            ViewBag.PersonelPaymentID = 0;
            ViewBag.CustomerID = CustomerID;
            ViewBag.CustomerGroupID = CustomerGroupID;
            ViewBag.FromDate = FromDate;
            ViewBag.ToDate = ToDate;
            try
            {
                Int64 BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = Int64.Parse(cookie["CompanyID"]);
                }
                // "0" and the empty string mean "no filter" and become null for the select call.
                // Any other ID must parse as Int64.
                Int64? customerID = null, customergroupID = null;
                DateTime? fromDate = null, toDate = null;
                if (CustomerID != "0") customerID = Int64.Parse(CustomerID);
                if (CustomerGroupID != "0") customergroupID = Int64.Parse(CustomerGroupID);
                if (FromDate != "") fromDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);
                // The upper date is taken at 23:59:59.996 of the ToDate day so that records during
                // the whole last day fall inside the range.
                if (ToDate != "") toDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);
                model = QuameTia.PersonelPayment.SelectAllPersonelPayment(CompanyID, BranchID, customerID, customergroupID, fromDate, toDate);
                try
                {
                    // The first record's ID becomes the view's default selection. With an empty
                    // list it stays 0.
                    ViewBag.PersonelPaymentID = model.Count > 0 ? model.First().PersonelPayments_ID : 0;
                }
                catch { }

            }
            catch
            {
            }
            // Failures above are swallowed without any message, so the view gets an empty list, or
            // whatever was loaded before the error.
            return PartialView("~/Views/Branch/PersonelPayment/Data.cshtml", model);
        }
        // POST: /Branch/PersonelPayment/Excel/
        [Authorize(Roles = "Branch")]
        public FileResult Excel(string CustomerID = "0", string CustomerGroupID = "0", string FromDate = "", string ToDate = "")
        {
            // The stream starts empty and is returned even when building the workbook fails. In
            // that case the error goes to TempData and the download is an empty file.
            MemoryStream memory = new MemoryStream();
            try
            {
                Int64 BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = Int64.Parse(cookie["CompanyID"]);
                }
                // Filters are parsed exactly as in Data, so the export covers the same records as
                // the list on screen.
                Int64? customerID = null, customergroupID = null;
                DateTime? fromDate = null, toDate = null;
                if (CustomerID != "0") customerID = Int64.Parse(CustomerID);
                if (CustomerGroupID != "0") customergroupID = Int64.Parse(CustomerGroupID);
                if (FromDate != "") fromDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);
                if (ToDate != "") toDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);
                DataTable dt = QuameTia.PersonelPayment.SelectAllPersonelPaymentDT(CompanyID, BranchID, customerID, customergroupID, fromDate, toDate);
                dt.TableName = "PersonelPayment";
                // These added string columns hold Persian renderings of the stored dates. Rows
                // whose date is DBNull keep DBNull here, which matters for the empty-column pass
                // below.
                dt.Columns.Add("FromDate", System.Type.GetType("System.String"));
                dt.Columns.Add("ToDate", System.Type.GetType("System.String"));
                foreach (DataRow row in dt.Rows)
                {
                    if (row["PersonelPayments_FromDate"] != DBNull.Value) row["FromDate"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(row["PersonelPayments_FromDate"]));
                    if (row["PersonelPayments_ToDate"] != DBNull.Value) row["ToDate"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(row["PersonelPayments_ToDate"]));
                }
                // Keys are data column names and values are the header texts handed to
                // DataTableToExcel.Convert together with the table.
                NameValueCollection column = new NameValueCollection();
                column.Add("Customer_FName", "نام");
                column.Add("Customer_LName", "نام خانوادگی");
                column.Add("PersonelPayments_IsAssure", "بیمه پذیر");
                column.Add("FromDate", "از");
                column.Add("ToDate", "تا");
                column.Add("PersonelPayments_RoundPlus", "رند +");
                column.Add("PersonelPayments_RoundSub", "رند -");
                column.Add("PersonelPayments_RemindDebit", "بدهی قبلی");
                column.Add("PersonelPayments_RemindCredit", "طلب قبلی");
                column.Add("PersonelPayments_AssurePrice", "بیمه کارگر");
                column.Add("PersonelPayments_AssessmentPrice", "مالیات");
                column.Add("PersonelPayments_Assure_AllPrice", "مزایای مشمول بیمه");
                column.Add("PersonelPayments_Assess_AllPrice", "مزایای مشمول مالیات");
                column.Add("PersonelPayments_SumPremium", "جمع مزایا");
                column.Add("PersonelPayments_SumDeficit", "جمع کسورات");
                column.Add("PersonelPayments_SanavatPay", "سنوات");
                column.Add("Payable", "قابل پرداخت");
                column.Add("PricePaying", "پرداخت شده");
                column.Add("Remained", "مانده");
                column.Add("PersonelPayments_AssurePriceEmployer", "سهم بیمه کارفرما");
                // Adds one extra string column per premium type of the company, ordered by
                // PremiumType_Effect. The type name is both the column name and the header. Names
                // must therefore be unique and must not repeat an existing column name, because
                // DataColumnCollection.Add rejects duplicates.
                foreach (Pay_PremiumType type in Pay_PremiumType.SelectAllPay_PremiumType(CompanyID).OrderBy(x => x.PremiumType_Effect))
                {
                    dt.Columns.Add(type.PremiumType_Name, System.Type.GetType("System.String"));
                    column.Add(type.PremiumType_Name, type.PremiumType_Name);
                }
                foreach (DataRow row in dt.Rows)
                {
                    // Runs one details query per payroll row and fills the matching premium
                    // column. Effect 2 types store their text value. Other types store the price
                    // as a whole number via "F0", for example 1250000.6 becomes "1250001".
                    foreach (PersonelPaymentsDetails details in PersonelPaymentsDetails.SelectAllPersonelPaymentsDetails(Convert.ToInt64(row["PersonelPayments_ID"])))
                    {
                        row[details.PremiumType_Name] = details.PremiumType_Effect == 2 ? details.PersonelPaymentsDtl_Value : details.PersonelPaymentsDtl_Price.ToString("F0");
                    }
                }
                //حذف سطون خالي
                List<string> columnToRemove = new List<string>();
                // A column is dropped when every row holds DBNull in it, which includes premium
                // columns no record uses. With zero rows every column counts as empty, so all are
                // dropped.
                foreach (DataColumn dc in dt.Columns)
                {
                    bool IsEmpty = true;
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row[dc.ColumnName] != DBNull.Value)
                        {
                            IsEmpty = false;
                            break;
                        }
                    }
                    if (IsEmpty)
                    {
                        columnToRemove.Add(dc.ColumnName);
                    }
                }
                // Names are collected first and removed only after the scan, because the column
                // collection is being enumerated above. Each name also leaves the header map so
                // the two stay in step.
                foreach (string columnName in columnToRemove)
                {
                    dt.Columns.Remove(columnName);
                    column.Remove(columnName);
                }
                memory = DataTableToExcel.Convert(dt, column);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return File(memory, "application/ms-excel", "PersonelPayments.xlsx");
        }
        /// <summary>
        /// Loads one payroll record and its detail lines for the details partial view. The ID is
        /// echoed to ViewBag even when loading fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Details(Int64 ID = 0)
        {
            PersonelPaymentDetailsModel model = new PersonelPaymentDetailsModel();
            ViewBag.PersonelPaymentID = ID;
            try
            {
                model.Data = PersonelPayment.SelectPersonelPayment(ID);
                model.DetailsList = PersonelPaymentsDetails.SelectAllPersonelPaymentsDetails(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/PersonelPayment/Details.cshtml", model);
        }
        /// <summary>
        /// Builds a one-record payslip sheet: detail lines first, then fixed adjustment rows taken
        /// from the record, then a totals row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public FileResult DetailsExcel(Int64 ID = 0)
        {
            MemoryStream memory = new MemoryStream();
            try
            {
                PersonelPayment data = PersonelPayment.SelectPersonelPayment(ID);
                List<QuameTia.PersonelPaymentsDetails> details = QuameTia.PersonelPaymentsDetails.SelectAllPersonelPaymentsDetails(ID);
                // Increase and Decrease are decimal columns for amounts. The last column is text
                // for lines whose value has no monetary effect.
                DataTable dt = new DataTable("PersonelPaymentDetails");
                dt.Columns.Add("PremiumType_Name", System.Type.GetType("System.String"));
                dt.Columns.Add("Increase", System.Type.GetType("System.Decimal"));
                dt.Columns.Add("Decrease", System.Type.GetType("System.Decimal"));
                dt.Columns.Add("PersonelPaymentsDtl_Value", System.Type.GetType("System.String"));
                DataRow row;
                foreach (PersonelPaymentsDetails detail in details)
                {
                    row = dt.NewRow();
                    row["PremiumType_Name"] = detail.PremiumType_Name;
                    // Effect 0 puts the price in Increase, effect 1 puts it in Decrease, and
                    // effect 2 puts the text value in the last column. The other cells of the row
                    // get 0 or an empty string. A line with effect 5, for example, would show 0, 0
                    // and "".
                    row["Increase"] = detail.PremiumType_Effect == 0 ? detail.PersonelPaymentsDtl_Price : 0;
                    row["Decrease"] = detail.PremiumType_Effect == 1 ? detail.PersonelPaymentsDtl_Price : 0;
                    row["PersonelPaymentsDtl_Value"] = detail.PremiumType_Effect == 2 ? detail.PersonelPaymentsDtl_Value : "";
                    dt.Rows.Add(row);
                }
                // The fixed rows come from the record itself. RoundPlus and RemindCredit go to
                // Increase. RoundSub, RemindDebit, AssurePrice and AssessmentPrice go to Decrease.
                row = dt.NewRow();
                row["PremiumType_Name"] = "رند +";
                row["Increase"] = data.PersonelPayments_RoundPlus;
                row["Decrease"] = 0;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                row["PremiumType_Name"] = "رند -";
                row["Increase"] = 0;
                row["Decrease"] = data.PersonelPayments_RoundSub;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                row["PremiumType_Name"] = "بدهی قبلی";
                row["Increase"] = 0;
                row["Decrease"] = data.PersonelPayments_RemindDebit;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                row["PremiumType_Name"] = "طلب قبلی";
                row["Increase"] = data.PersonelPayments_RemindCredit;
                row["Decrease"] = 0;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                row["PremiumType_Name"] = "بیمه کارگر";
                row["Increase"] = 0;
                row["Decrease"] = data.PersonelPayments_AssurePrice;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                row["PremiumType_Name"] = "مالیات";
                row["Increase"] = 0;
                row["Decrease"] = data.PersonelPayments_AssessmentPrice;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                row = dt.NewRow();
                // The closing row takes SumPremium and SumDeficit as stored on the record, not
                // re-added from the rows above.
                row["PremiumType_Name"] = "جمع";
                row["Increase"] = data.PersonelPayments_SumPremium;
                row["Decrease"] = data.PersonelPayments_SumDeficit;
                row["PersonelPaymentsDtl_Value"] = "";
                dt.Rows.Add(row);
                NameValueCollection column = new NameValueCollection();
                column.Add("PremiumType_Name", "نام");
                column.Add("Increase", "مزایا");
                column.Add("Decrease", "کسورات");
                column.Add("PersonelPaymentsDtl_Value", "بدون تاثیر");

                memory = DataTableToExcel.Convert(dt, column);
            }
            catch
            {

            }
            // Failures here are swallowed silently, so a bad ID yields an empty download and no
            // TempData message.
            return File(memory, "application/ms-excel", "PersonelPaymentDetails.xlsx");
        }
        /// <summary>
        /// Lists the payments already recorded against one payroll record.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(Int64 ID = 0)
        {
            List<CashPaymentCredit> model = new List<CashPaymentCredit>();
            ViewBag.PersonelPaymentID = ID;
            try
            {
                Int64 UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) UserID = Int64.Parse(cookie["UserID"]);
                }
                // The payroll record ID goes in the eighth argument and the user ID in the last.
                // Every other filter is null.
                model = QuameTia.CashPaymentCredit.SelectAllCashPaymentCredit(null, null, null, null, null, null, null, ID, null, null, null, null, null, null, UserID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/PersonelPayment/Payment.cshtml", model);
        }
        /// <summary>
        /// Pays every filtered payroll record its remaining balance in one request. It creates one
        /// cash document or one credit entry per person, all sharing the posted form values.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentGroup(string CustomerID = "0", string CustomerGroupID = "0", string FromDate = "", string ToDate = "", string Payment_Date = "", string Payment_Kind = "0", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0", string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "", string Cash_Description = "", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0", string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Content("~/");
            // Multiplier for credit amounts when Payment_Kind is "1", turning them negative.
            Int32 plus = -1;
            try
            {
                Int64 BranchID = 0, CompanyID = 0, yearID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = Int64.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearID = Int64.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) UserID = Int64.Parse(cookie["UserID"]);
                }
                // Messages start as empty strings so per-person texts can be appended with +=.
                // They are turned back into null at the end if nothing was added.
                TempData["Error"] = "";
                TempData["Message"] = "";
                TempData["Warning"] = "";
                Int64? customerID = null, customergroupID = null;
                DateTime? fromDate = null, toDate = null;
                if (CustomerID != "0") customerID = Int64.Parse(CustomerID);
                if (CustomerGroupID != "0") customergroupID = Int64.Parse(CustomerGroupID);
                if (FromDate != "") fromDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);
                if (ToDate != "") toDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);
                // Uses the same selection as Data and Excel, so the group payment covers exactly
                // the rows the user was viewing with those filters.
                List<QuameTia.PersonelPayment> models = QuameTia.PersonelPayment.SelectAllPersonelPayment(CompanyID, BranchID, customerID, customergroupID, fromDate, toDate);
                foreach (QuameTia.PersonelPayment data in models)
                {
                    // Records whose Remained is 0 get a warning naming the person and produce no
                    // document.
                    if (data.Remained == 0)
                    {
                        TempData["Warning"] += data.Customer_FName + " " + data.Customer_LName + ": مانده ندارد\n";
                        continue;
                    }
                    QuameTia.CashPaymentCredit model = new QuameTia.CashPaymentCredit();
                    string chargePlaceType = "ACCTYPE_PAY_PERSONEL";
                    // Both branches below book against this company and branch's charge place of
                    // type ACCTYPE_PAY_PERSONEL. It is looked up again for every person.
                    QuameTia.ChargePlaces chargePlace = QuameTia.ChargePlaces.SelectChargePlaces(CompanyID, BranchID, chargePlaceType);
                    // A selected payment type produces a cash-style document. "0" books the amount
                    // as customer credit instead.
                    if (Cash_PaymentType_Ref != "0")//پرداخت پرسنل
                    {
                        QuameTia.Pub_PaymentType typeModel = QuameTia.Pub_PaymentType.SelectPub_PaymentType(Int64.Parse(Cash_PaymentType_Ref));
                        model.Cash_Account_Ref = Int64.Parse(Cash_Account_Ref);
                        model.Cash_Archive = true;
                        // Free-text inputs go through PersianArabicNumberToEnglish and then
                        // ArabicToPersian before storing. The same normalization is applied to
                        // every person's document.
                        model.Cash_BankName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                        model.Cash_BranchName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                        model.Cash_ChequeNumber = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                        model.Cash_RefferenceNumber = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                        model.Cash_Branch_Ref = BranchID;
                        model.Cash_Cancel = false;
                        if (!string.IsNullOrEmpty(Cash_ChequeDate)) model.Cash_ChequeDate = QuameTia.GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                        model.Cash_Date = QuameTia.GlobalFunctions.ConvertPersianDate(Payment_Date);
                        model.Cash_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                        model.Cash_Barat = "";
                        model.Cash_For = "";
                        // Payment_Kind must be a number from 0 to 255, or Convert.ToByte throws
                        // and the catch ends the run.
                        model.Cash_Kind = Convert.ToByte(Payment_Kind);
                        model.Cash_PaymentType_Ref = Int64.Parse(Cash_PaymentType_Ref);
                        model.Cash_PayTo = "";
                        // Each person is paid their whole Remained amount. This action has no way
                        // to pay part of it.
                        model.Cash_Price = data.Remained;
                        model.Cash_Type = typeModel.PaymentType_Type;
                        model.Cash_User_Ref = UserID;
                        model.Cash_Wage = 0;
                        model.Payment_PersonelPayment_Ref = data.PersonelPayments_ID;
                        model.Payment_IsReturn = false;
                        model.Payment_IsDue = false;
                        if (Cash_Department_Ref == "0")
                        {
                            model.Cash_Department_Ref = null;
                        }
                        else
                        {
                            model.Cash_Department_Ref = Int64.Parse(Cash_Department_Ref);
                        }
                        if (Cash_Term_Ref == "0")
                        {
                            model.Cash_Term_Ref = null;
                        }
                        else
                        {
                            model.Cash_Term_Ref = Int64.Parse(Cash_Term_Ref);
                        }
                        // The cash number and the document number are re-read from the database
                        // for every person. Each insert must therefore be stored before the next
                        // iteration's lookup, or two documents would get the same number.
                        model.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(BranchID, yearID) + 1;
                        string DocNumber = QuameTia.Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), yearID, Int64.Parse(Cash_Account_Ref));
                        // Every run of digits in the last document number is incremented on its
                        // own: "A-0099" becomes "A-100" (leading zeros are not kept) and "12/7"
                        // becomes "13/8". With no previous number for this kind, year and account,
                        // the sequence starts at "1".
                        if (!string.IsNullOrEmpty(DocNumber))
                        {
                            DocNumber = Regex.Replace(DocNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                        }
                        else
                        {
                            DocNumber = "1";
                        }
                        model.Cash_DocNumber = DocNumber;
                        model.Cash_RegDate = System.DateTime.Now;
                        model.Cash_Customer_Ref = data.PersonelPayments_Customer_Ref;
                        model.Cash_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                        model.Cash_Year_Ref = yearID;
                        model.Cash_Coll = 0;
                        model.Cash_Moin = 0;
                        model.Cash_Joz1 = 0;
                        model.Cash_Joz2 = 0;
                        model.Cash_Joz3 = 0;
                        model.Cash_Joz4 = 0;
                        model.Cash_Joz5 = 0;
                        model.Cash_PayTo_Coll = 0;
                        model.Cash_PayTo_Moin = 0;
                        model.Cash_PayTo_Joz1 = 0;
                        model.Cash_PayTo_Joz2 = 0;
                        model.Cash_PayTo_Joz3 = 0;
                        model.Cash_PayTo_Joz4 = 0;
                        model.Cash_PayTo_Joz5 = 0;
                        model.Cash_Picture = "";

                        QuameTia.CashPaymentCredit.InsertCashPaymentPersonelPayment(ref model);
                    }
                    else
                    {
                        // For kind "1" the customer's available credit has to cover the amount.
                        // When it falls short, the whole action returns at once. Documents
                        // inserted in earlier iterations stay inserted, and the accumulated
                        // TempData strings are left as they are.
                        if (Payment_Kind == "1" && QuameTia.Csh_Credit.fncGetCustomerCredit(data.PersonelPayments_Customer_Ref, BranchID) < data.Remained - model.Payment_Price)
                        {
                            TempData["Error"] += data.Customer_FName + " " + data.Customer_LName + ": اعتبار کافی نیست\n";
                            return Redirect(returnUrl);
                        }
                        model.Credit_Branch_Ref = BranchID;
                        model.Credit_Customer_Ref = data.PersonelPayments_Customer_Ref;
                        model.Credit_Price = data.Remained;
                        // Kind "1" stores the credit as a negative amount: a Remained of 5000000
                        // becomes -5000000.
                        if (Payment_Kind == "1") model.Credit_Price *= plus;
                        model.Credit_Date = QuameTia.GlobalFunctions.ConvertPersianDate(Payment_Date);
                        if (Cash_Department_Ref == "0")
                        {
                            model.Credit_Department_Ref = null;
                        }
                        else
                        {
                            model.Credit_Department_Ref = Int64.Parse(Cash_Department_Ref);
                        }
                        if (Cash_Term_Ref == "0")
                        {
                            model.Credit_Term_Ref = null;
                        }
                        else
                        {
                            model.Credit_Term_Ref = Int64.Parse(Cash_Term_Ref);
                        }
                        model.Credit_Year_Ref = yearID;
                        model.Credit_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                        model.Credit_User_Ref = UserID;
                        model.Credit_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                        model.Payment_PersonelPayment_Ref = data.PersonelPayments_ID;
                        model.Payment_IsReturn = false;
                        model.Payment_IsDue = false;
                        QuameTia.CashPaymentCredit.InsertCreditPaymentPersonelPayment(ref model);

                    }
                    // Appended for every person who got a document, whichever branch was taken.
                    TempData["Message"] += data.Customer_FName + " " + data.Customer_LName + ": سند مالی ثبت شد.\n";
                }
                // Empty accumulators become null so the view sees only the kinds of message that
                // actually occurred.
                if (string.IsNullOrEmpty(TempData["Error"].ToString())) TempData["Error"] = null;
                if (string.IsNullOrEmpty(TempData["Message"].ToString())) TempData["Message"] = null;
                if (string.IsNullOrEmpty(TempData["Warning"].ToString())) TempData["Warning"] = null;
            }
            catch (Exception ex)
            {
                // An exception replaces all accumulated error text with its own message. Message
                // and Warning keep what had been appended so far, empty strings included.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Creates or edits one payment against one payroll record. It is either a cash document
        /// with an optional image attachment or a customer credit entry.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentRegister(string Payment_ID = "0", string Payment_PersonelPayment_Ref = "0", string Payment_Price = "0", string Payment_Date = "", string Payment_Kind = "0", string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0", string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "", string Cash_Description = "", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0", string OldPicture = "", HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Content("~/");
            // Same sign multiplier for kind "1" credits as in PaymentGroup.
            Int32 plus = -1;
            try
            {
                Int64 BranchID = 0, CompanyID = 0, yearID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = Int64.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = Int64.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearID = Int64.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) UserID = Int64.Parse(cookie["UserID"]);
                }
                QuameTia.Pay_PersonelPayments data = QuameTia.Pay_PersonelPayments.SelectPay_PersonelPayments(Int64.Parse(Payment_PersonelPayment_Ref));
                QuameTia.CashPaymentCredit model = new QuameTia.CashPaymentCredit();
                // Payment_ID "0" creates a new payment. Any other value loads the existing
                // payment, which is then overwritten field by field and updated.
                if (Payment_ID != "0")
                {
                    model = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(Int64.Parse(Payment_ID), null, null);
                }
                // The charge place type is ACCTYPE_PAY_PERSONEL whatever Payment_Kind holds.
                string chargePlaceType = "ACCTYPE_PAY_PERSONEL";
                if (Payment_Kind == "0")
                {
                    chargePlaceType = "ACCTYPE_PAY_PERSONEL";
                }
                QuameTia.ChargePlaces chargePlace = QuameTia.ChargePlaces.SelectChargePlaces(CompanyID, BranchID, chargePlaceType);
                if (Cash_PaymentType_Ref != "0")//پرداخت پرسنل
                {
                    // An empty Cash_Number takes the number after the branch's highest for the
                    // year. A typed number is accepted only when no other cash document of that
                    // branch and year uses it. The record being edited is excluded by its Cash_ID,
                    // and a new record passes 0.
                    if (string.IsNullOrEmpty(Cash_Number))
                    {
                        model.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(BranchID, yearID) + 1;
                    }
                    else
                    {
                        if (QuameTia.Csh_Cash.ExistsCashNumber(model.Cash_ID == null ? 0 : model.Cash_ID.Value, Int64.Parse(Cash_Number), BranchID, yearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        else
                        {
                            model.Cash_Number = Int64.Parse(Cash_Number);
                        }
                    }
                    QuameTia.Pub_PaymentType typeModel = QuameTia.Pub_PaymentType.SelectPub_PaymentType(Int64.Parse(Cash_PaymentType_Ref));
                    model.Cash_Branch_Ref = BranchID;
                    model.Cash_Account_Ref = Int64.Parse(Cash_Account_Ref);
                    model.Cash_Archive = true;
                    model.Cash_BankName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    model.Cash_BranchName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    model.Cash_RefferenceNumber = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    model.Cash_ChequeNumber = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // The cheque number check runs only when a payment is created, not when one is
                    // edited.
                    if (Payment_ID == "0") QuameTia.Csh_Cash.CheckCashChequeNumber((model.Cash_ID == null ? 0 : model.Cash_ID.Value), BranchID, model.Cash_ChequeNumber);
                    model.Cash_Cancel = false;
                    if (!string.IsNullOrEmpty(Cash_ChequeDate)) model.Cash_ChequeDate = QuameTia.GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    model.Cash_Date = QuameTia.GlobalFunctions.ConvertPersianDate(Payment_Date);
                    model.Cash_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    model.Cash_Barat = "";
                    model.Cash_For = "";
                    model.Cash_Kind = Convert.ToByte(Payment_Kind);
                    model.Cash_PaymentType_Ref = Int64.Parse(Cash_PaymentType_Ref);
                    model.Cash_PayTo = "";
                    model.Cash_Price = decimal.Parse(Payment_Price);
                    model.Cash_Type = typeModel.PaymentType_Type;
                    model.Cash_User_Ref = UserID;
                    model.Cash_Wage = 0;
                    model.Payment_PersonelPayment_Ref = Int64.Parse(Payment_PersonelPayment_Ref);
                    model.Payment_IsReturn = false;
                    model.Payment_IsDue = false;
                    if (Cash_Department_Ref == "0")
                    {
                        model.Cash_Department_Ref = null;
                    }
                    else
                    {
                        model.Cash_Department_Ref = Int64.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        model.Cash_Term_Ref = null;
                    }
                    else
                    {
                        model.Cash_Term_Ref = Int64.Parse(Cash_Term_Ref);
                    }
                    //حذف عکس
                    if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(model.Cash_Picture))
                    {
                        // An empty OldPicture together with a stored picture means the user
                        // cleared the attachment, so the stored file is deleted. PictureFilePath
                        // returns null for names outside /Files, and File.Exists(null) is false,
                        // so such names delete nothing.
                        string currentPicturePath = PictureFilePath(model.Cash_Picture);
                        if (System.IO.File.Exists(currentPicturePath))
                        {
                            System.IO.File.Delete(currentPicturePath);
                        }
                    }
                    // The stored name is saved before Cash_Picture is overwritten with the posted
                    // OldPicture, because the replacement step below compares against it.
                    string storedPicture = model.Cash_Picture;
                    model.Cash_Picture = OldPicture;
                    if (Cash_Picture != null)
                    {
                        QuameTia.Pub_Branch branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                        // Branch_MaxUploadSize is in megabytes. A limit of 2 allows 2 * 1048576 =
                        // 2097152 bytes, and anything larger is rejected before anything is saved.
                        if (Cash_Picture.ContentLength > branch.Branch_MaxUploadSize * 1048576)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + branch.Branch_MaxUploadSize.ToString() + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }
                        // Only common image extensions are accepted, compared in lower case so
                        // ".JPG" passes. A file with no extension gives "" and is rejected.
                        string ext = (System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(ext))
                        {
                            TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                            return Redirect(returnUrl);
                        }
                        // Files go into a year/month/day folder for the current date under /Files,
                        // created on first use. The record stores the path relative to /Files.
                        string dir = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                        string path = "/Files/" + dir;
                        if (!System.IO.Directory.Exists(Server.MapPath(path)))
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(path));
                        }
                        //ذخیره سازی فایل با نام جدید
                        string fileName = "Cash" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + System.DateTime.Now.Millisecond.ToString("000") + ext;
                        // The new name is built from the time of day down to milliseconds: an
                        // upload at 14:05:09.042 becomes Cash140509042 plus the extension.
                        Cash_Picture.SaveAs(Server.MapPath(path + "/" + fileName));
                        model.Cash_Picture = dir + "/" + fileName;

                        //حذف تصوير قبلی
                        string oldPicturePath = PictureFilePath(OldPicture);
                        // The previous file is deleted only when the posted OldPicture equals the
                        // name stored on the record, so a posted name that is not this payment's
                        // own picture is never removed.
                        if (OldPicture == storedPicture && System.IO.File.Exists(oldPicturePath)) System.IO.File.Delete(oldPicturePath);

                    }

                    // New payments get a fresh document number, registration time, customer,
                    // charge place, year and zeroed account fields. Edits keep these values from
                    // the loaded record.
                    if (Payment_ID == "0")
                    {
                        string DocNumber = QuameTia.Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), yearID, Int64.Parse(Cash_Account_Ref));
                        if (!string.IsNullOrEmpty(DocNumber))
                        {
                            DocNumber = Regex.Replace(DocNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                        }
                        else
                        {
                            DocNumber = "1";
                        }
                        model.Cash_DocNumber = DocNumber;
                        model.Cash_RegDate = System.DateTime.Now;
                        model.Cash_Customer_Ref = data.PersonelPayments_Customer_Ref;
                        model.Cash_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                        model.Cash_Year_Ref = yearID;
                        model.Cash_Coll = 0;
                        model.Cash_Moin = 0;
                        model.Cash_Joz1 = 0;
                        model.Cash_Joz2 = 0;
                        model.Cash_Joz3 = 0;
                        model.Cash_Joz4 = 0;
                        model.Cash_Joz5 = 0;
                        model.Cash_PayTo_Coll = 0;
                        model.Cash_PayTo_Moin = 0;
                        model.Cash_PayTo_Joz1 = 0;
                        model.Cash_PayTo_Joz2 = 0;
                        model.Cash_PayTo_Joz3 = 0;
                        model.Cash_PayTo_Joz4 = 0;
                        model.Cash_PayTo_Joz5 = 0;

                        QuameTia.CashPaymentCredit.InsertCashPaymentPersonelPayment(ref model);
                    }
                    else
                    {
                        // An edit is refused once an accounting document is linked to this cash
                        // record.
                        if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, model.Cash_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        QuameTia.CashPaymentCredit.UpdateCashPayment(model);
                    }

                }
                else
                {
                    // Kind "1" needs enough available credit for the increase over the amount the
                    // payment already holds. Raising an existing 3000000 payment to 5000000 needs
                    // 2000000 of credit.
                    if (Payment_Kind == "1" && QuameTia.Csh_Credit.fncGetCustomerCredit(data.PersonelPayments_Customer_Ref, BranchID) < (decimal.Parse(Payment_Price) - model.Payment_Price))
                    {
                        TempData["Error"] = "اعتبار کافی نیست";
                        return Redirect(returnUrl);
                    }
                    model.Credit_Branch_Ref = BranchID;
                    model.Credit_Customer_Ref = data.PersonelPayments_Customer_Ref;
                    model.Credit_Price = decimal.Parse(Payment_Price);
                    if (Payment_Kind == "1") model.Credit_Price *= plus;
                    model.Credit_Date = QuameTia.GlobalFunctions.ConvertPersianDate(Payment_Date);
                    if (Cash_Department_Ref == "0")
                    {
                        model.Credit_Department_Ref = null;
                    }
                    else
                    {
                        model.Credit_Department_Ref = Int64.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        model.Credit_Term_Ref = null;
                    }
                    else
                    {
                        model.Credit_Term_Ref = Int64.Parse(Cash_Term_Ref);
                    }
                    model.Credit_Year_Ref = yearID;
                    model.Credit_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                    model.Credit_User_Ref = UserID;
                    model.Credit_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    model.Payment_PersonelPayment_Ref = Int64.Parse(Payment_PersonelPayment_Ref);
                    model.Payment_IsReturn = false;
                    model.Payment_IsDue = false;
                    if (Payment_ID == "0")
                    {
                        QuameTia.CashPaymentCredit.InsertCreditPaymentPersonelPayment(ref model);
                    }
                    else
                    {
                        // Editing a credit payment needs the loaded record to carry a Credit_ID.
                        // The edit is refused once an accounting document is linked to it.
                        if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel(model.Credit_ID.Value))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        QuameTia.CashPaymentCredit.UpdateCreditPayment(model);
                    }

                }
                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Deletes one payment and its attachment unless an accounting document is already linked
        /// to it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentDelete(Int64 ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Content("~/");
            try
            {
                // A payment with a Credit_ID is checked against credit accounting links, otherwise
                // against cash links. Either link blocks deletion.
                QuameTia.CashPaymentCredit data = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if (data.Credit_ID != null)
                {
                    if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel(data.Credit_ID.Value))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, data.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                //حذف عکس
                string picturePath = PictureFilePath(data.Cash_Picture);
                // The attachment file is removed before the payment row. For a null or empty name
                // the path resolves to null or to the /Files folder itself, and File.Exists is
                // false for both.
                if (System.IO.File.Exists(picturePath))
                {
                    System.IO.File.Delete(picturePath);
                }
                // The success message is set only when DeleteCsh_Payment reports at least one
                // affected row. Otherwise the action redirects with no message.
                if (QuameTia.Csh_Payment.DeleteCsh_Payment(ID) > 0)
                {
                    TempData["Message"] = "سند مالی حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        /// <summary>
        /// Maps a stored attachment name to a physical path under /Files, or returns null when the
        /// name would lead anywhere else.
        /// </summary>
        private string PictureFilePath(string picture)
        {
            // The base directory gets exactly one trailing separator so that a sibling folder such
            // as "/FilesOld" cannot pass the prefix test.
            string baseDir = System.IO.Path.GetFullPath(Server.MapPath("/Files")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + picture));
            // The full path is returned only when it stays inside /Files, compared
            // case-insensitively. "a/b/Cash1.jpg" resolves inside and is returned. "../Web.config"
            // resolves above /Files and gives null.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

    }
}
