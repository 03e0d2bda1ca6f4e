/*
 * Serves the branch-role pages for accounting documents and their detail rows. It lists and pages
 * documents, creates, edits, copies, sorts and deletes them, sets their cancel, control and
 * archive flags, and edits detail rows with their coding, class and extra info. Nearly every
 * action rebuilds its company, branch, year and user IDs by decrypting the auth cookie, and each
 * ID stays 0 when its key is missing. Write actions put a message in TempData["Error"] or
 * TempData["Message"] and then redirect, so the landing page shows the outcome; exceptions are
 * caught and their text is reported the same way. Data and DetailData render partial views and
 * clamp the requested page into range first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchAccountingDocumentController : Controller
    {
        /// <summary>
        /// Rows per page for both the document list in Data and the detail list in DetailData;
        /// changing it changes the page counts and offsets of both.
        /// </summary>
        private int pageSize = 10;

        private RedirectResult RedirectLocal(string returnUrl)
        {
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Result");
        }

        /// <summary>
        /// Returns true only when the document exists and its company and branch refs both equal
        /// the IDs decoded from the cookie. Without the cookie both IDs stay 0, so only a document
        /// stored with company 0 and branch 0 would match. A non-numeric cookie value makes
        /// long.Parse throw, and the calling action's catch reports that error.
        /// </summary>
        private bool OwnsDocument(long documentID)
        {
            // Both IDs default to 0 so that a missing cookie or key still yields a comparable
            // value instead of an exception.
            long cmpID = 0, branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                {
                    cmpID = long.Parse(authCookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                {
                    branchID = long.Parse(authCookie["BranchID"]);
                }
            }
            Acc_Document doc = Acc_Document.SelectAcc_Document(documentID);
            // The null check comes first so that a missing document reads as "not owned" rather
            // than a NullReferenceException.
            return doc != null && doc.Document_Company_Ref == cmpID && doc.Document_Branch_Ref == branchID;
        }

        /// <summary>
        /// Landing page: loads the company's reports that carry the branch flag. Any error leaves
        /// the model as an empty list, so the view always receives a non-null list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Pub_Report> model = new List<Pub_Report>();
            try
            {
                long cmpID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                }
                // The named argument Report_ForBranch: true narrows the list to reports meant for
                // the branch side.
                model = Pub_Report.SelectAllPub_Report(cmpID, Report_ForBranch: true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAccounting/Document/Index.cshtml", model);
        }
        /// <summary>
        /// Renders one page of the branch's documents for the current company and year, filtered by
        /// Keyword. It also hands the view the page count, the clamped page index and the first
        /// row's ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Keyword = "")
        {
            List<Acc_Document> model = new List<Acc_Document>();
            // The ViewBag defaults are set before the try block, so the partial view still gets
            // numeric values when the lookup throws.
            ViewBag.Keyword = Keyword;
            ViewBag.DocumentID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // The keyword goes through the same two GlobalFunctions normalizers used elsewhere
                // in this controller before it reaches the count and the page query, so both
                // queries filter on identical text.
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long cmpID = 0, yearID = 0, branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                }
                // The page index is clamped to pageCount before it is raised to 1, so an empty
                // result still gives page 1. Example: if GetPageCount returns 3 and PageIndex is
                // 7, the index becomes 3; if it returns 0, the index goes 1 → 0 → 1.
                int tempPageIndex = PageIndex;
                int pageCount =
                    GlobalFunctions.GetPageCount(
                        Acc_Document.SelectAllAcc_DocumentCount(cmpID, yearID, branchID, Keyword), pageSize);
                if (tempPageIndex > pageCount)
                {
                    tempPageIndex = pageCount;
                }
                if (tempPageIndex <= 0)
                {
                    tempPageIndex = 1;
                }
                model = Acc_Document.SelectAllAcc_Document(tempPageIndex, pageSize, cmpID, yearID, branchID, Keyword);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = tempPageIndex;
                // The first row's ID presumably lets the view preselect a document; it is 0 when
                // the page is empty.
                ViewBag.DocumentID = model.Count > 0 ? model.First().Document_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchAccounting/Document/Data.cshtml", model);
        }

        /// <summary>
        /// Sets or clears the cancel flag of a document, but only after OwnsDocument confirms it
        /// belongs to the cookie's company and branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Cancel(long ID = 0, bool Document_Cancel = false,string returnUrl="")
        {
            try
            {
                if (!OwnsDocument(ID))
                {
                    // A missing document and a document owned elsewhere produce the same error,
                    // and nothing is written.
                    TempData["Error"] = "سند یافت نشد.";
                    return RedirectLocal(returnUrl);
                }
                Acc_Document.UpdateAcc_Document_Cancel(ID, Document_Cancel);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Writes the control flag for the given document ID and redirects through RedirectLocal.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Control(long ID = 0, bool Document_Control = false, string returnUrl = "")
        {
            try
            {
                Acc_Document.UpdateAcc_Document_Control(ID, Document_Control);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Writes the archive flag for the given document ID and redirects through RedirectLocal.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Archive(long ID = 0, bool Document_Archive = false, string returnUrl = "")
        {
            try
            {
                Acc_Document.UpdateAcc_Document_Archive(ID, Document_Archive);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Saves a document header. A Document_ID of "0" inserts a new document stamped with the
        /// cookie's company, branch, user and year; any other value loads and updates that
        /// document. Either way, the date must fall inside the current fiscal year.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Document_ID = "0", string Document_Des = "", string Document_Date = "", string Document_Type = "0", string returnUrl = "")
        {
            try
            {
                long cmpID = 0, userID = 0, yearID = 0, branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                    {
                        userID = long.Parse(authCookie["UserID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                }
                // The fiscal year row supplies both the allowed date range and the Year_No that is
                // copied onto new documents.
                Pub_Year year = Pub_Year.SelectPub_Year(yearID);
                Acc_Document data = Acc_Document.SelectAcc_Document(long.Parse(Document_ID));
                data.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                data.Document_Type = int.Parse(Document_Type);
                // The fields are changed on the loaded object before the year check, but the
                // object is saved only after the check passes, so an out-of-range date leaves the
                // stored row untouched.
                data.Document_Date = GlobalFunctions.ConvertPersianDate(Document_Date);
                // Both bounds are inclusive: a date equal to Year_BeginDate or Year_EndDate is
                // accepted.
                if (year.Year_BeginDate > data.Document_Date || year.Year_EndDate < data.Document_Date)
                {
                    TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                    return RedirectLocal(returnUrl);
                }
                // This compares the raw string rather than the parsed number to choose between
                // update and insert.
                if (Document_ID != "0")
                {
                    Acc_Document.UpdateAcc_Document(data);
                }
                else
                {
                    // Ownership, year and flag fields are set only on insert. An update keeps
                    // whatever company, branch, user and year refs the loaded document already
                    // had.
                    data.Document_Company_Ref = cmpID;
                    data.Document_Branch_Ref = branchID;
                    data.Document_User_Ref = userID;
                    data.Document_Year_Ref = yearID;
                    data.Document_Year_No = year.Year_No;
                    data.Document_Archive = false;
                    data.Document_Cancel = false;
                    data.Document_Control = false;
                    // Passed by ref, so the insert can write generated values back into data.
                    Acc_Document.InsertAcc_Document(ref data);
                }
                TempData["Message"] = "سند ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Creates a new document with a caller-chosen Document_Number and date, stamped with the
        /// cookie's company, branch, user and year. The number must parse as an int, and the date
        /// must lie inside the fiscal year. On success no TempData message is set.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Insert(string Document_Number="", string Document_Date="",string returnUrl="")
        {
            try
            {
                long cmpID = 0, userID = 0, yearID = 0, branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                    {
                        userID = long.Parse(authCookie["UserID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                }
                Pub_Year year = Pub_Year.SelectPub_Year(yearID);
                Acc_Document data = new Acc_Document();
                data.Document_Date = GlobalFunctions.ConvertPersianDate(Document_Date);
                data.Document_Company_Ref = cmpID;
                data.Document_Branch_Ref = branchID;
                data.Document_User_Ref = userID;
                data.Document_Year_Ref = yearID;
                data.Document_Year_No = year.Year_No;
                // int.Parse throws on an empty or non-numeric number; the catch turns that into a
                // TempData error and no insert happens.
                data.Document_Number = int.Parse(Document_Number);
                if (year.Year_BeginDate > data.Document_Date || year.Year_EndDate < data.Document_Date)
                {
                    TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                    return RedirectLocal(returnUrl);
                }
                // New documents always start uncancelled, uncontrolled and unarchived.
                data.Document_Archive = false;
                data.Document_Cancel = false;
                data.Document_Control = false;
                Acc_Document.InsertAcc_DocumentNumber(ref data);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Copies the document with the source number into the destination number, within the
        /// cookie's company, year and branch. It always lands on /Branch/Result because it takes no
        /// returnUrl.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Copy(string Document_NumberSource = "", string Document_NumberDestination = "")
        {
            try
            {
                long cmpID = 0, yearID = 0, branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                }
                Acc_Document.CopyAcc_Document(int.Parse(Document_NumberSource), int.Parse(Document_NumberDestination),
                    cmpID, yearID, branchID);
                TempData["Message"] = "کپی انجام شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Deletes a document only when the cookie's company and branch own it and
        /// CanDeleteDocument reports no uses of it elsewhere.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0,string returnUrl = "")
        {
            try
            {
                if (!OwnsDocument(ID))
                {
                    TempData["Error"] = "سند یافت نشد.";
                    return RedirectLocal(returnUrl);
                }
                // An empty or null result means the document is free to delete. Otherwise the
                // string describes where the document is used and is appended to the error
                // message.
                string s = Acc_Document.CanDeleteDocument(ID);
                if (!string.IsNullOrEmpty(s))
                {
                    // The Trim strips leading and trailing dashes and spaces from the usage text.
                    // For example, "- Payments - " becomes "Payments".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + s.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Acc_Document.DeleteAcc_Document(ID);
                    TempData["Message"] = "سند حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Saves one detail row (article). The account is found from the seven-level code (Coll,
        /// Moin, Joz1 to Joz5) within the cookie's year, company and branch, and then stored on the
        /// row with its Tafsily ref, description and price. A DocumentDtl_ID of "0" inserts; any
        /// other value updates.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailRegister(string DocumentDtl_ID = "0", string DocumentDtl_Document_Ref = "0", string Coll_Code = "", string Moin_Code = "", string Joz1_Code = "", string Joz2_Code = "", string Joz3_Code = "", string Joz4_Code = "", string Joz5_Code = "", string DocumentDtl_Des = "", string DocumentDtl_Price = "0", string returnUrl = "")
        {
            try
            {
                long cmpID = 0, branchID = 0, userID = 0, yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                    {
                        userID = long.Parse(authCookie["UserID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                }
                Pub_Year year = Pub_Year.SelectPub_Year(yearID);
                // Empty code levels become "0" so that the long.Parse calls below do not throw on
                // unused levels. For example, a two-level account with only Coll and Moin filled
                // passes 0 for all five Joz levels.
                if (string.IsNullOrEmpty(Coll_Code))
                {
                    Coll_Code = "0";
                }
                if (string.IsNullOrEmpty(Moin_Code))
                {
                    Moin_Code = "0";
                }
                if (string.IsNullOrEmpty(Joz1_Code))
                {
                    Joz1_Code = "0";
                }
                if (string.IsNullOrEmpty(Joz2_Code))
                {
                    Joz2_Code = "0";
                }
                if (string.IsNullOrEmpty(Joz3_Code))
                {
                    Joz3_Code = "0";
                }
                if (string.IsNullOrEmpty(Joz4_Code))
                {
                    Joz4_Code = "0";
                }
                if (string.IsNullOrEmpty(Joz5_Code))
                {
                    Joz5_Code = "0";
                }
                Coding data = Coding.SelectCoding(long.Parse(Coll_Code), long.Parse(Moin_Code), long.Parse(Joz1_Code), long.Parse(Joz2_Code), long.Parse(Joz3_Code), long.Parse(Joz4_Code), long.Parse(Joz5_Code), yearID, cmpID, branchID);
                // A Coding_ID of 0 is treated as "no such account"; the method reports it and
                // writes nothing.
                if (data.Coding_ID == 0)
                {
                    TempData["Error"] = "سرفصل یافت نشد";
                    return RedirectLocal(returnUrl);
                }
                Acc_DocumentDtl model = Acc_DocumentDtl.SelectAcc_DocumentDtl(long.Parse(DocumentDtl_ID));
                model.DocumentDtl_Document_Ref = long.Parse(DocumentDtl_Document_Ref);
                model.DocumentDtl_Coding_Ref = data.Coding_ID;
                // A Tafsily_ID of 0 is stored as null rather than 0, so the row keeps no
                // detail-account reference.
                if (data.Tafsily_ID == 0)
                {
                    model.DocumentDtl_Tafsily_Ref = null;
                }
                else
                {
                    model.DocumentDtl_Tafsily_Ref = data.Tafsily_ID;
                }
                model.DocumentDtl_Des = DocumentDtl_Des;
                // decimal.Parse follows the current culture's number format and throws on an empty
                // string. The catch then reports the error, and the row is not saved.
                model.DocumentDtl_Price = decimal.Parse(DocumentDtl_Price);
                if (DocumentDtl_ID == "0")
                {
                    Acc_DocumentDtl.InsertAcc_DocumentDtl(ref model);
                }
                else
                {
                    Acc_DocumentDtl.UpdateAcc_DocumentDtl(model);
                }
                TempData["Message"] = "آرتیکل ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Renders one page of detail rows for document ID, along with the document header's debit
        /// and credit totals, their difference and its archive and cancel flags. The view uses
        /// these totals and flags to show the balance and the document's state.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult DetailData(long ID = 0, int PageIndex = 1)
        {
            List<Acc_DocumentDtl> model = new List<Acc_DocumentDtl>();
            ViewBag.DocumentID = ID;
            // The defaults are set before the try block, so the view still gets values if the
            // count, list or header lookup throws part-way through.
            ViewBag.Debt = 0;
            ViewBag.Demand = 0;
            ViewBag.Remain = 0;
            ViewBag.Archive = false;
            ViewBag.Cancel = false;
            ViewBag.DetailID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                int tempPageIndex = PageIndex;
                int pageCount =
                    GlobalFunctions.GetPageCount(
                        Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(ID), pageSize);
                // This uses the same clamping as Data: clamp down to pageCount first, then raise
                // anything at or below 0 to 1.
                if (tempPageIndex > pageCount)
                {
                    tempPageIndex = pageCount;
                }
                if (tempPageIndex <= 0)
                {
                    tempPageIndex = 1;
                }
                model = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(tempPageIndex, pageSize, ID);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = tempPageIndex;
                ViewBag.DetailID = model.Count > 0 ? model.First().DocumentDtl_ID : 0;
                Acc_Document header = Acc_Document.SelectAcc_Document(ID);
                // "N0" formats with group separators and no decimals, for example 1234567 →
                // "1,234,567" under an English culture.
                ViewBag.Debt = header.Document_Debt.ToString("N0");
                ViewBag.Demand = header.Document_Demand.ToString("N0");
                // Remain is debit minus credit, formatted by GetStringMoney. For example, 1,500
                // debit and 1,200 credit pass 300.
                ViewBag.Remain = GlobalFunctions.GetStringMoney(header.Document_Debt - header.Document_Demand);
                ViewBag.Archive = header.Document_Archive;
                ViewBag.Cancel = header.Document_Cancel;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchAccounting/Document/Detail.cshtml", model);
        }

        /// <summary>
        /// Deletes one detail row after checking that its parent document belongs to the cookie's
        /// company and branch. The row is loaded first only to learn which parent document to
        /// check.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Acc_DocumentDtl dtl = Acc_DocumentDtl.SelectAcc_DocumentDtl(ID);
                if (!OwnsDocument(dtl.DocumentDtl_Document_Ref))
                {
                    TempData["Error"] = "سند یافت نشد.";
                    return RedirectLocal(returnUrl);
                }
                Acc_DocumentDtl.DeleteAcc_DocumentDtl(ID);
                TempData["Message"] = "آرتیکل حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }

        /// <summary>
        /// Sets or clears a detail row's class ref; "0" stores null. It always redirects to
        /// /Branch/Result.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailClassRegister(string DocumentDtl_ID = "0",
            string DocumentDtl_Class_Ref = "0")
        {
            try
            {
                Acc_DocumentDtl data = Acc_DocumentDtl.SelectAcc_DocumentDtl(long.Parse(DocumentDtl_ID));
                if (DocumentDtl_Class_Ref == "0")
                {
                    data.DocumentDtl_Class_Ref = null;
                }
                else
                {
                    data.DocumentDtl_Class_Ref = long.Parse(DocumentDtl_Class_Ref);
                }
                Acc_DocumentDtl.UpdateAcc_DocumentDtl(data);
                TempData["Message"] = "اطلاعات کلاس ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Updates a detail row's optional extra info: date, number and charge place. An empty date
        /// and a "0" charge place are stored as null. It always redirects to /Branch/Result.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailInfoRegister(string DocumentDtl_ID = "0",
            string DocumentDtl_ChargePlace_Ref = "0", string DocumentDtl_Number = "0", string DocumentDtl_Date = "")
        {
            try
            {
                Acc_DocumentDtl data = Acc_DocumentDtl.SelectAcc_DocumentDtl(long.Parse(DocumentDtl_ID));
                if (string.IsNullOrEmpty(DocumentDtl_Date))
                {
                    data.DocumentDtl_Date = null;
                }
                else
                {
                    data.DocumentDtl_Date = GlobalFunctions.ConvertPersianDate(DocumentDtl_Date);
                }
                // double.Parse throws on an empty string, so callers must send "0" rather than
                // nothing when the row has no number.
                data.DocumentDtl_Number = double.Parse(DocumentDtl_Number);
                if (DocumentDtl_ChargePlace_Ref == "0")
                {
                    data.DocumentDtl_ChargePlace_Ref = null;
                }
                else
                {
                    data.DocumentDtl_ChargePlace_Ref = long.Parse(DocumentDtl_ChargePlace_Ref);
                }
                Acc_DocumentDtl.UpdateAcc_DocumentDtl(data);
                TempData["Message"] = "اطلاعات تکمیلی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Fills the coding picker: account codings that match Keyword, and Tafsily entries under
        /// the selected account, for the cookie's company, branch and fiscal year. A Code of "0"
        /// means no account is selected.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Search(string Code = "0", string Keyword = "0")
        {
            AccountSearchCodingModel model = new AccountSearchCodingModel();
            try
            {
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long cmpID = 0, branchID = 0, yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                }
                Pub_Year year = Pub_Year.SelectPub_Year(yearID);
                Acc_Coding data = new Acc_Coding();
                // The account is looked up by its code only when one is given. Its Coding_ID then
                // scopes both searches below.
                if (Code != "0")
                {
                    data = Acc_Coding.SelectAcc_Coding(cmpID,branchID,Coding_Code:long.Parse(Code),Year_No:year.Year_No);
                }
                // codingID stays null when no code was given, so SearchAcc_Coding receives no
                // coding filter.
                long? codingID = null;
                if (Code != "0")
                {
                    codingID = data.Coding_ID;
                }
                model.CodingList = Acc_Coding.SearchAcc_Coding(year.Year_No,cmpID,branchID,Keyword, codingID);
                // When Code is "0", data is the fresh Acc_Coding created above, so its default
                // Coding_ID is what scopes the Tafsily search.
                model.TafsilyList = Acc_Tafsily.SearchAcc_Tafsily(year.Year_No,data.Coding_ID,branchID,Keyword);
            }
            catch (Exception)
            {
            }
            // Errors are swallowed here without a TempData message; the view then gets whichever
            // lists were filled before the failure.
            return PartialView("~/Views/BranchAccounting/Document/Search.cshtml", model);
        }

        /// <summary>
        /// Runs SortAcc_Document over the documents of the cookie's company, year and branch, then
        /// redirects through RedirectLocal. No success message is set; only a failure writes
        /// TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Sort(string returnUrl = "")
        {
            try
            {
                long cmpID = 0, branchID = 0, yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        cmpID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        branchID = long.Parse(authCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(authCookie["YearID"]))
                    {
                        yearID = long.Parse(authCookie["YearID"]);
                    }
                }
                Acc_Document.SortAcc_Document(cmpID, yearID, branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectLocal(returnUrl);
        }
    }
}
