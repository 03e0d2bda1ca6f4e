/*
 * Serves the accounting-document screens for users in the Company role: listing, creating,
 * editing, flagging, copying, renumbering and deleting documents and their detail rows. Almost
 * every action first rebuilds the caller's context from the encrypted "Solmedex" cookie, reading
 * CompanyID and sometimes UserID and YearID, and leaves each at 0 when the cookie or value is
 * missing. The paged list actions return partial views. The write actions store a message or error
 * in TempData and then redirect, either to a checked local return URL or to "/Company/Result".
 * Actions that change an existing document or detail row first call OwnsDocument to compare the
 * document's company with the cookie's company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyAccountingDocumentController : Controller
    {
        /// <summary>
        /// Row count per page, shared by the document list in Data and the detail list in
        /// DetailData.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts as an empty list so the view still gets a model when the cookie parse or the
            // report query throws.
            List<Pub_Report> report = new List<Pub_Report>();

            try
            {
                // A missing cookie or CompanyID leaves 0 here, so the report query then runs for
                // company 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }

                report = Pub_Report.SelectAllPub_Report(CompanyID, null, null, false);
                
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the user. The view below is still returned
                // with whatever list was built.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyAccounting/Document/Index.cshtml", report);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Keyword = "")
        {
            // The ViewBag defaults below are what the partial view sees when anything in the try
            // block throws before the real values are assigned.
            List<Acc_Document> documentList = new List<Acc_Document>();
            ViewBag.Keyword = Keyword;
            ViewBag.DocumentID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // The keyword's digits and characters are normalized before the count and page
                // queries, so both queries filter on the same text.
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }
                int _pageIndex = PageIndex;
                // Counts the matching documents first so the requested page can be clamped before
                // fetching rows.
                int pageCount = GlobalFunctions.GetPageCount(QuameTia.Acc_Document.SelectAllAcc_DocumentCount(CompanyID, YearID, null, Keyword), pageSize);
                // The upper clamp runs before the lower one. When pageCount is 0 (no matches) a
                // request for page 5 first becomes 0 and then 1, so the page query never gets a
                // zero or negative page. With pageCount 3, page 7 becomes 3.
                if (_pageIndex > pageCount) { _pageIndex = pageCount; }
                if (_pageIndex <= 0) { _pageIndex = 1; }

                documentList = QuameTia.Acc_Document.SelectAllAcc_Document(_pageIndex, pageSize, CompanyID, YearID, null, Keyword);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _pageIndex;
                // Exposes the first row's ID, or 0 for an empty page, for the view to use as its
                // initial selection.
                ViewBag.DocumentID = documentList.Count > 0 ? documentList.First().Document_ID : 0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Document/Data.cshtml", documentList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Cancel(Int64 ID = 0, Boolean Document_Cancel = false, string returnUrl = "")
        {
            try
            {
                // Rejects the request when the document's company differs from the cookie's
                // company. The thrown message ends up in TempData through the catch below.
                if (!OwnsDocument(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // Sets the cancel flag to the posted value, so the same action both sets and
                // clears it.
                QuameTia.Acc_Document.UpdateAcc_Document_Cancel(ID, Document_Cancel);
                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // LocalUrl only follows the caller's return URL when it is local; otherwise it
            // redirects to "/Company/Result".
            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Control(Int64 ID = 0, Boolean Document_Control = false, string returnUrl = "")
        {
            try
            {
                // Same ownership gate as Cancel, applied before the control flag is written.
                if (!OwnsDocument(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                QuameTia.Acc_Document.UpdateAcc_Document_Control(ID, Document_Control);
                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Archive(Int64 ID = 0, Boolean Document_Archive = false, string returnUrl = "")
        {
            try
            {
                // Same ownership gate as Cancel, applied before the archive flag is written.
                if (!OwnsDocument(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                QuameTia.Acc_Document.UpdateAcc_Document_Archive(ID , Document_Archive);
                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Document_ID = "0", string Document_Des = "", string Document_Date = "", string Document_Type = "0", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                // Loads the fiscal year that the date check and, for new documents, the year
                // number come from.
                var year = QuameTia.Pub_Year.SelectPub_Year(YearID);

                // The loaded object is used as the record to fill in both cases. For "0" the
                // returned object is populated and then inserted. A non-numeric ID throws here and
                // only its message is shown.
                Acc_Document document = QuameTia.Acc_Document.SelectAcc_Document(Int64.Parse(Document_ID));
                // Skips the ownership check for "0", because a new document gets the caller's
                // CompanyID further down.
                if (Document_ID != "0" && document.Document_Company_Ref != CompanyID) throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                document.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                document.Document_Type = Int32.Parse(Document_Type);
                // The Persian-calendar text is converted before the range test below. An
                // unparseable date fails inside the try and becomes an error message.
                document.Document_Date = GlobalFunctions.ConvertPersianDate(Document_Date);

                // Both bounds are inclusive. A date equal to Year_BeginDate or Year_EndDate
                // passes, and only dates strictly outside them are rejected.
                if (year.Year_BeginDate > document.Document_Date || year.Year_EndDate < document.Document_Date)
                {
                    TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                    // Returns before any insert or update, so an out-of-range date changes
                    // nothing.
                    return Redirect(LocalUrl(returnUrl));
                }

                if (Document_ID != "0")
                {
                    // Updates keep the document's stored company, user and year references and
                    // change only description, type and date.
                    QuameTia.Acc_Document.UpdateAcc_Document(document);
                }
                else
                {
                    // New documents take their company, user and year from the cookie, not from
                    // the form, and start with the archive, cancel and control flags cleared.
                    document.Document_Company_Ref = CompanyID;
                    document.Document_Branch_Ref = null;
                    document.Document_User_Ref = UserID;
                    document.Document_Year_Ref = YearID;
                    document.Document_Year_No = year.Year_No;

                    document.Document_Archive = false;
                    document.Document_Cancel = false;
                    document.Document_Control = false;

                    // Passed by ref so the insert can write back into the document object.
                    QuameTia.Acc_Document.InsertAcc_Document(ref document);
                }


                // The success message is set only after the insert or update returns without
                // throwing.
                TempData["Message"] = "سند ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Insert(string Document_Number = "", string Document_Date = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                var year = QuameTia.Pub_Year.SelectPub_Year(YearID);

                Acc_Document document = new Acc_Document();
                // All fields are filled before the range test, but nothing is stored unless the
                // date lies within the year.
                document.Document_Date = GlobalFunctions.ConvertPersianDate(Document_Date);
                document.Document_Company_Ref = CompanyID;
                document.Document_Branch_Ref = null;
                document.Document_User_Ref = UserID;
                document.Document_Year_Ref = YearID;
                document.Document_Year_No = year.Year_No;
                // An empty or non-numeric Document_Number throws here, so the default "" always
                // ends in an error message.
                document.Document_Number = Int32.Parse(Document_Number);

                if (year.Year_BeginDate > document.Document_Date || year.Year_EndDate < document.Document_Date)
                {
                    TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                    return Redirect(LocalUrl(returnUrl));
                }

                document.Document_Archive = false;
                document.Document_Cancel = false;
                document.Document_Control = false;                

                // Inserts through the number-specific insert, unlike Register, which uses
                // InsertAcc_Document.
                QuameTia.Acc_Document.InsertAcc_DocumentNumber(ref document);
                
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Result");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Copy(string Document_NumberSource = "", string Document_NumberDestination = "")
        {
            try
            {
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                QuameTia.Acc_Document.CopyAcc_Document(Int32.Parse(Document_NumberSource), Int32.Parse(Document_NumberDestination), CompanyID, YearID, null);
                TempData["Message"] = "کپی انجام شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Result");

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // Ownership is checked before the dependency check, so another company's document
                // never reaches CanDeleteDocument.
                if (!OwnsDocument(ID)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // A non-empty result means other records still use the document. The text is shown
                // to the user and no delete happens.
                string deleteResult = QuameTia.Acc_Document.CanDeleteDocument(ID);
                if (!string.IsNullOrEmpty(deleteResult))
                {
                    // Trim removes leading and trailing dashes and spaces from the dependency
                    // text. For example, "- Receipt -" is shown as "Receipt".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + deleteResult.Trim('-', ' ');
                }
                else
                {
                    QuameTia.Acc_Document.DeleteAcc_Document(ID);
                    TempData["Message"] = "سند حذف شد.";
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult DetailRegister(string DocumentDtl_ID = "0", string DocumentDtl_Document_Ref = "0" , string Coll_Code = "", string Moin_Code = "", string  Joz1_Code = "", string  Joz2_Code = "" , string Joz3_Code = "" , string Joz4_Code = "" , string Joz5_Code = "", string DocumentDtl_Des = "", string DocumentDtl_Price = "0" , string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                var year = QuameTia.Pub_Year.SelectPub_Year(YearID);

                // Blank code levels become "0" so the Int64.Parse calls below do not throw. Only
                // the levels actually supplied take part in the lookup.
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

                // Resolves the seven code levels to one coding record within the cookie's year and
                // company.
                Coding coding = Coding.SelectCoding(Int64.Parse(Coll_Code) , Int64.Parse(Moin_Code), Int64.Parse(Joz1_Code), Int64.Parse(Joz2_Code), Int64.Parse(Joz3_Code), Int64.Parse(Joz4_Code), Int64.Parse(Joz5_Code), YearID, CompanyID, null);

                // A Coding_ID of 0 is treated as "not found", and the action stops before touching
                // any detail row.
                if (coding.Coding_ID == 0)
                {
                    TempData["Error"] = "سرفصل یافت نشد";
                    return Redirect(LocalUrl(returnUrl));
                }


                // Loaded before the check so that, for edits, the row's current document is known
                // and can be checked.
                Acc_DocumentDtl documentDtl = QuameTia.Acc_DocumentDtl.SelectAcc_DocumentDtl(Int64.Parse(DocumentDtl_ID));
                // For an edit, both the document the row belongs to now and the target document
                // must belong to the caller. For a new row ("0"), only the target document is
                // checked.
                if ((DocumentDtl_ID != "0" && !OwnsDocument(documentDtl.DocumentDtl_Document_Ref)) || !OwnsDocument(Int64.Parse(DocumentDtl_Document_Ref))) throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                // The target document reference is assigned even on edits, so an edit can move a
                // row to another document the caller owns.
                documentDtl.DocumentDtl_Document_Ref = Int64.Parse(DocumentDtl_Document_Ref);
                documentDtl.DocumentDtl_Coding_Ref = coding.Coding_ID;
                // A Tafsily_ID of 0 is stored as null rather than 0, so rows without that level
                // have no reference.
                if (coding.Tafsily_ID == 0)
                {
                    documentDtl.DocumentDtl_Tafsily_Ref = null;
                }
                else
                {
                    documentDtl.DocumentDtl_Tafsily_Ref = coding.Tafsily_ID;
                }
                documentDtl.DocumentDtl_Des = DocumentDtl_Des;
                // Decimal.Parse uses the server's current culture, and a blank price throws and
                // becomes an error message.
                documentDtl.DocumentDtl_Price = Decimal.Parse(DocumentDtl_Price);

                if (DocumentDtl_ID == "0")
                {
                    QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref documentDtl);
                }
                else
                {
                    QuameTia.Acc_DocumentDtl.UpdateAcc_DocumentDtl(documentDtl);
                }

                TempData["Message"] = "آرتیکل ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Result");

        }

        [Authorize(Roles = "Company")]
        public PartialViewResult DetailData(Int64 ID = 0 , int PageIndex = 1)
        {
            List<Acc_DocumentDtl> documentDtlList = new List<Acc_DocumentDtl>();
            // The ViewBag defaults keep the partial view renderable when the count, page or
            // document query throws.
            ViewBag.DocumentID = ID;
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
                int _pageIndex = PageIndex;
                // Same count-then-clamp paging as Data. With no rows pageCount is 0, and
                // _pageIndex still ends at 1.
                int pageCount = GlobalFunctions.GetPageCount(QuameTia.Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(ID), pageSize);
                if (_pageIndex > pageCount) { _pageIndex = pageCount; }
                if (_pageIndex <= 0) { _pageIndex = 1; }

                documentDtlList = QuameTia.Acc_DocumentDtl.SelectAllAcc_DocumentDtl(_pageIndex, pageSize , ID);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _pageIndex;
                ViewBag.DetailID = documentDtlList.Count > 0 ? documentDtlList.First().DocumentDtl_ID : 0;

                Acc_Document document = Acc_Document.SelectAcc_Document(ID);
                // Formatted with group separators and no decimals in the current culture. For
                // example, 1234567 becomes "1,234,567" under an English culture.
                ViewBag.Debt = document.Document_Debt.ToString("N0");
                ViewBag.Demand = document.Document_Demand.ToString("N0");
                // The remainder is debt minus demand. With debt 1500 and demand 1000,
                // GetStringMoney receives 500, and a larger demand gives a negative value.
                ViewBag.Remain = GlobalFunctions.GetStringMoney(document.Document_Debt - document.Document_Demand);
                // Passes the archive and cancel flags so the view can reflect the document's
                // state.
                ViewBag.Archive = document.Document_Archive;
                ViewBag.Cancel = document.Document_Cancel;


            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Document/Detail.cshtml", documentDtlList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult DetailDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // Loads the row only to find its parent document, then checks that document's
                // owner before deleting.
                if (!OwnsDocument(QuameTia.Acc_DocumentDtl.SelectAcc_DocumentDtl(ID).DocumentDtl_Document_Ref)) throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                QuameTia.Acc_DocumentDtl.DeleteAcc_DocumentDtl(ID);
                TempData["Message"] = "آرتیکل حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));

        }

        [Authorize(Roles = "Company")]
        public RedirectResult DetailClassRegister(string DocumentDtl_ID = "0", string DocumentDtl_Class_Ref = "0")
        {
            try
            {
                // An unparseable DocumentDtl_ID throws here, and the message is shown in place of
                // the success text.
                Acc_DocumentDtl documentDtl = QuameTia.Acc_DocumentDtl.SelectAcc_DocumentDtl(Int64.Parse(DocumentDtl_ID));

                if (DocumentDtl_Class_Ref == "0")
                {
                    documentDtl.DocumentDtl_Class_Ref = null;
                }
                else
                {
                    documentDtl.DocumentDtl_Class_Ref = Int64.Parse(DocumentDtl_Class_Ref);
                }
                // Writes the whole row back, so the other fields keep the values just loaded.
                QuameTia.Acc_DocumentDtl.UpdateAcc_DocumentDtl(documentDtl);

                TempData["Message"] = "اطلاعات کلاس ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Result");

        }

        [Authorize(Roles = "Company")]
        public RedirectResult DetailInfoRegister(string DocumentDtl_ID = "0", string DocumentDtl_ChargePlace_Ref = "0", string DocumentDtl_Number = "0" ,string DocumentDtl_Date = "")
        {
            try
            {
                Acc_DocumentDtl documentDtl = QuameTia.Acc_DocumentDtl.SelectAcc_DocumentDtl(Int64.Parse(DocumentDtl_ID));

                if (string.IsNullOrEmpty(DocumentDtl_Date))
                {
                    documentDtl.DocumentDtl_Date = null;
                }
                else
                {
                    documentDtl.DocumentDtl_Date = GlobalFunctions.ConvertPersianDate(DocumentDtl_Date);
                }
                // Double.Parse is culture-dependent, and non-numeric text throws into the catch
                // below.
                documentDtl.DocumentDtl_Number = Double.Parse(DocumentDtl_Number);

                if (DocumentDtl_ChargePlace_Ref == "0")
                {
                    documentDtl.DocumentDtl_ChargePlace_Ref = null;
                }
                else
                {
                    documentDtl.DocumentDtl_ChargePlace_Ref = Int64.Parse(DocumentDtl_ChargePlace_Ref);
                }
                QuameTia.Acc_DocumentDtl.UpdateAcc_DocumentDtl(documentDtl);

                TempData["Message"] = "اطلاعات تکمیلی ثبت شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Result");

        }
        [Authorize(Roles = "Company")]
        public PartialViewResult Search(string Code = "0", string Keyword = "0")
        {
            AccountSearchCodingModel searchModel = new AccountSearchCodingModel();
            try
            {
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                var year = QuameTia.Pub_Year.SelectPub_Year(YearID);

                Acc_Coding code = new Acc_Coding();
                // For a specific code, the coding record is looked up in the cookie's company by
                // the year number, not by the year ID.
                if (Code != "0")
                {
                    code = QuameTia.Acc_Coding.SelectAcc_Coding(CompanyID, null, null, Int64.Parse(Code), year.Year_No);
                }

                // ID stays null for Code "0", so the coding search is not narrowed. Otherwise it
                // holds the looked-up record's Coding_ID.
                long? ID = null;
                if (Code != "0")
                {
                    ID = code.Coding_ID;
                }

                searchModel.CodingList = QuameTia.Acc_Coding.SearchAcc_Coding(year.Year_No, CompanyID, null, Keyword , ID );
                // The tafsily search gets the Coding_ID of the looked-up record, or that of the
                // new Acc_Coding when Code is "0".
                searchModel.TafsilyList = QuameTia.Acc_Tafsily.SearchAcc_Tafsily(year.Year_No,code.Coding_ID, null, Keyword);

            }
            catch (Exception)
            {
            }
            // Exceptions are discarded without a message, so a failure gives a model with
            // whichever lists were already assigned.
            return PartialView("~/Views/CompanyAccounting/Document/Search.cshtml", searchModel);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Sort(string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                QuameTia.Acc_Document.SortAcc_Document(CompanyID, YearID, null);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalUrl(returnUrl));
        }

        /// <summary>
        /// Returns returnUrl only when Url.IsLocalUrl accepts it. Empty, absolute or other-host
        /// values fall back to "/Company/Result".
        /// </summary>
        private string LocalUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Result";
        }

        /// <summary>
        /// Reports whether the document with this ID belongs to the company in the caller's cookie.
        /// A null ID is looked up as 0.
        /// </summary>
        private bool OwnsDocument(long? documentID)
        {
            // Without the cookie or its CompanyID this stays 0, and the comparison then only
            // matches documents whose company reference is 0.
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(cookie["CompanyID"]);
                }
            }
            // Relies on the lookup returning an object even for unknown IDs. Otherwise the
            // property access throws, which every caller catches and turns into an error message.
            return QuameTia.Acc_Document.SelectAcc_Document(documentID.GetValueOrDefault()).Document_Company_Ref == CompanyID;
        }
    }

}
