/*
 * Posts a branch's selected store invoices into accounting vouchers and lists those invoices for
 * the branch's invoice page. Index returns the page shell, Data renders the filtered and paged
 * invoice list as a partial view, and Register receives the chosen invoice IDs. Register takes
 * company, user, year and branch IDs from the encrypted Solmedex cookie and resolves ledger
 * codings from the branch's AccountingSetting and ChargePlaces rows. It then finds or creates the
 * target Acc_Document, adds a positive and a negative detail line per invoice, and links them
 * through Acc_InvoiceRel. Outcomes travel in the TempData Error, Message and Warning strings,
 * followed by a redirect to /Branch/Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds no fields. Each action reads company, year and branch from the Solmedex cookie, so
    /// request state lives only in that cookie, in TempData and in the database.
    /// </summary>
    public class BranchAccountingInvoiceController : Controller
    {
        /// <summary>
        /// Returns the page view by explicit path and passes no model. The filtered list is
        /// produced by Data as a partial view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/BranchAccounting/Invoice/Index.cshtml");
        }
        /// <summary>
        /// Invoice_ID is a comma-separated list of store document IDs. RegisterType "New" creates a
        /// voucher, and any other value appends to the existing voucher numbered Document_Number.
        /// NewDocType "Group" puts all invoices in one voucher, and any other value inserts a
        /// voucher per posted invoice. An empty Document_Date means the year's latest voucher date.
        /// InvoiceTypeInDesc is "on" when ticked, which fills the detail descriptions.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Register(string Invoice_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0", string InvoiceTypeInDesc = "")
        {
            // Any exception replaces Error with the exception text and falls through to the same
            // redirect. Examples are a bad ID, a customer with no branch link reaching First(), or
            // an unparsable date. Rows already inserted for earlier invoices are not undone by
            // this method.
            try
            {
                // Each ID stays 0 when the cookie or its key is missing. A malformed value makes
                // long.Parse throw, which lands in the catch.
                long companyID = 0;
                long userID = 0;
                long yearID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        userID = long.Parse(cookie["UserID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        yearID = long.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }
                // The year row supplies the date bounds checked for new vouchers and the Year_No
                // stamped on any voucher inserted below.
                Pub_Year y = Pub_Year.SelectPub_Year(yearID);
                // Only a null or empty Invoice_ID skips all work, and then TempData is left
                // untouched. The default "0" passes this check and is later looked up as store
                // document 0.
                if (!string.IsNullOrEmpty(Invoice_ID))
                {
                    // Codings are resolved once per request from the branch settings. Where a
                    // charge place is marked tafsily, the import and export codings are recomputed
                    // per invoice further down. A Coding_ID of 0 is treated as not found.
                    AccountingSetting s = AccountingSetting.SelectAccountingSetting(companyID, branchID);
                    Coding cStorage = Coding.SelectCoding(s.Storage_Coll, s.Storage_Moin, s.Storage_Joz, s.Storage_T1, s.Storage_T2, s.Storage_T3, s.Storage_T4, yearID, companyID, branchID);
                    Coding cCostOf = Coding.SelectCoding(s.CostOf_Coll, s.CostOf_Moin, s.CostOf_Joz, s.CostOf_T1, s.CostOf_T2, s.CostOf_T3, s.CostOf_T4, yearID, companyID, branchID);
                    ChargePlaces cpImport = ChargePlaces.SelectChargePlaces(companyID, branchID, "ACCTYPE_IMPORT_CODING");
                    Coding cImport = Coding.SelectCoding(cpImport.ChargePlace_Coll, cpImport.ChargePlace_Moin, cpImport.ChargePlace_Joz1
                        , cpImport.ChargePlace_Joz2, cpImport.ChargePlace_Joz3, cpImport.ChargePlace_Joz4, cpImport.ChargePlace_Joz5, yearID, companyID, branchID);
                    ChargePlaces cpExport = ChargePlaces.SelectChargePlaces(companyID, branchID, "ACCTYPE_FREE_EXPORT_CODING");
                    Coding cExport = Coding.SelectCoding(cpExport.ChargePlace_Coll, cpExport.ChargePlace_Moin, cpExport.ChargePlace_Joz1
                        , cpExport.ChargePlace_Joz2, cpExport.ChargePlace_Joz3, cpExport.ChargePlace_Joz4, cpExport.ChargePlace_Joz5, yearID, companyID, branchID);
                    // The counterpart coding comes from the Mutual_ fields of the same export
                    // charge place. It is used only for kind 3 invoices.
                    Coding cExportMutual = Coding.SelectCoding(cpExport.ChargePlace_Mutual_Coll, cpExport.ChargePlace_Mutual_Moin, cpExport.ChargePlace_Mutual_Joz1
                        , cpExport.ChargePlace_Mutual_Joz2, cpExport.ChargePlace_Mutual_Joz3, cpExport.ChargePlace_Mutual_Joz4, cpExport.ChargePlace_Mutual_Joz5, yearID, companyID, branchID);

                    // doc starts empty. It is either filled and inserted, or replaced by the
                    // voucher loaded by number.
                    Acc_Document doc = new Acc_Document();
                    DateTime newDate = DateTime.Now;
                    // With no date given, the new voucher takes the latest voucher date of the
                    // year, branch and company. Otherwise the Persian date string is converted.
                    if (Document_Date == "")
                    {
                        newDate = Acc_Document.SelectAcc_DocumentMaxDate(yearID, companyID, branchID);
                    }
                    else
                    {
                        newDate = GlobalFunctions.ConvertPersianDate(Document_Date);
                    }
                    // Only new vouchers are checked against the fiscal year. When appending to an
                    // existing voucher, newDate is never used.
                    if (RegisterType == "New")
                    {
                        // Both year bounds are inclusive, so a date equal to the first or last day
                        // of the year is accepted.
                        if (y.Year_BeginDate > newDate || y.Year_EndDate < newDate)
                        {
                            // Returns before anything is inserted, so a date outside the year
                            // leaves the database unchanged.
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Branch/Result");
                        }
                        // In group mode the single voucher is inserted before any invoice is
                        // examined, so every posted invoice adds its lines to it. The voucher
                        // exists even if all invoices are later skipped.
                        if (NewDocType == "Group")
                        {
                            doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                            doc.Document_Date = newDate;
                            doc.Document_Company_Ref = companyID;
                            doc.Document_Branch_Ref = branchID;
                            doc.Document_User_Ref = userID;
                            doc.Document_Year_Ref = yearID;
                            doc.Document_Year_No = y.Year_No;
                            doc.Document_Archive = false;
                            doc.Document_Cancel = false;
                            doc.Document_Control = false;
                            Acc_Document.InsertAcc_Document(ref doc);
                        }
                    }
                    else
                    {
                        // Document_Number goes through int.Parse, so a non-numeric value throws
                        // into the catch. A returned Document_ID of 0 is taken to mean no voucher
                        // has that number.
                        doc = Acc_Document.SelectAcc_DocumentByNumber(yearID, int.Parse(Document_Number), companyID, branchID);
                        if (doc.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Branch/Result");
                        }
                    }
                    // Resetting to empty strings lets the += appends below work and clears text
                    // left over in TempData. After the loop, empty entries become null.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";
                    // long.Parse accepts surrounding spaces, so "12, 13" works. An empty piece, as
                    // in "12,,13", throws after invoice 12 is already posted, and the remaining
                    // IDs are never processed.
                    foreach (string iID in Invoice_ID.Split(','))
                    {
                        Str_Document invoice = Str_Document.SelectStr_Document(long.Parse(iID));
                        // Invoices belonging to another branch are skipped with no message at all.
                        if (invoice.Document_Branch_Ref != branchID)
                            continue;
                        // Only kinds 9 and 3 are posted. Any other kind is skipped silently.
                        if (invoice.Document_DocumentKind_Ref == 9)
                        {
                            // An existing Acc_InvoiceRel row marks the invoice as already posted.
                            // It yields a warning rather than an error, and nothing is inserted.
                            if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(invoice.Document_ID))
                            {
                                TempData["Warning"] += "فاکتور خرید کد " + invoice.Document_Number + ": سند ثبت شده است" + "\n";
                                continue;
                            }
                            Acc_InvoiceRel invoiceRel = new Acc_InvoiceRel();
                            invoiceRel.InvoiceRel_Document_Ref = invoice.Document_ID;
                            // Import Charge Place
                            if (cpImport.ChargePlace_IsTafsily)
                            {
                                long p1 = cpImport.ChargePlace_Coll;
                                long p2 = cpImport.ChargePlace_Moin;
                                long p3 = cpImport.ChargePlace_Joz1;
                                long p4 = cpImport.ChargePlace_Joz2;
                                long p5 = cpImport.ChargePlace_Joz3;
                                long p6 = cpImport.ChargePlace_Joz4;
                                long p7 = cpImport.ChargePlace_Joz5;
                                long customerId = ((long)invoice.Document_Customer_Ref);
                                // First() throws when the customer has no branch link. The catch
                                // then ends processing for every remaining invoice.
                                long accCodeId = BranchCustomer.SelectBranchCustomer(customerId, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                {
                                    // This continue applies to the foreach, so the invoice is
                                    // skipped and the loop moves on.
                                    if (accCodeId == 0)
                                    {
                                        TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n"; continue;
                                    }
                                    if (p2 == 0) { p2 = accCodeId; }
                                    else if (p3 == 0) { p3 = accCodeId; }
                                    else if (p4 == 0) { p4 = accCodeId; }
                                    else if (p5 == 0) { p5 = accCodeId; }
                                    else if (p6 == 0) { p6 = accCodeId; }
                                    else if (p7 == 0) { p7 = accCodeId; }
                                }
                                // cImport is overwritten, but IsTafsily is fixed for the request.
                                // Each kind 9 invoice therefore recomputes it, and one customer's
                                // coding is never reused for another.
                                cImport = Coding.SelectCoding(p1, p2, p3, p4, p5, p6, p7, yearID, companyID, branchID);
                            }
                            // All checks run before the per-invoice voucher insert, so a failing
                            // invoice never creates an empty voucher in that mode.
                            if (cImport.Coding_ID == 0)
                            {
                                TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": سرفصل خرید یافت نشد." + "\n"; continue;
                            }
                            if (cStorage.Coding_ID == 0)
                            {
                                TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": سرفصل انبار یافت نشد." + "\n"; continue;
                            }
                            // Per-invoice mode inserts only once the invoice has passed every
                            // check. Each posting invoice makes its own InsertAcc_Document call on
                            // the shared doc variable.
                            if (RegisterType == "New" && NewDocType != "Group")
                            {
                                doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                doc.Document_Date = newDate;
                                doc.Document_Company_Ref = companyID;
                                doc.Document_Branch_Ref = branchID;
                                doc.Document_User_Ref = userID;
                                doc.Document_Year_Ref = yearID;
                                doc.Document_Year_No = y.Year_No;
                                doc.Document_Archive = false;
                                doc.Document_Cancel = false;
                                doc.Document_Control = false;
                                Acc_Document.InsertAcc_Document(ref doc);
                            }
                            // Both lines of the pair use the invoice's FinalPrice, one positive
                            // and one negative, so each pair sums to zero. For example, 2,500,000
                            // gives +2,500,000 on storage and −2,500,000 on the import coding.
                            Documents docPrices = Documents.SelectDocumentPrices(invoice.Document_ID);
                            Acc_DocumentDtl detail = new Acc_DocumentDtl();
                            detail.DocumentDtl_Document_Ref = doc.Document_ID;
                            detail.DocumentDtl_Coding_Ref = cStorage.Coding_ID;
                            // A Tafsily_ID of 0 is stored as null rather than as 0.
                            if (cStorage.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cStorage.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                            {
                                detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "خرید" : "";
                                detail.DocumentDtl_Price = docPrices.Document_FinalPrice;
                            }
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                            // The insert fills DocumentDtl_ID through ref, and that ID is kept in
                            // the relation so the posting can be traced back to its lines.
                            invoiceRel.InvoiceRel_Bed_Ref = detail.DocumentDtl_ID;
                            // A fresh object is required because the previous one already carries
                            // the inserted line's ID.
                            detail = new Acc_DocumentDtl();
                            detail.DocumentDtl_Document_Ref = doc.Document_ID;
                            detail.DocumentDtl_Coding_Ref = cImport.Coding_ID;
                            if (cImport.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cImport.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                            {
                                detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "خرید" : "";
                                detail.DocumentDtl_Price = docPrices.Document_FinalPrice * -1;
                            }
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                            invoiceRel.InvoiceRel_Bes_Ref = detail.DocumentDtl_ID;
                            // The relation is inserted only after both lines exist. Its presence
                            // makes later Register calls for this invoice warn instead of posting
                            // again.
                            Acc_InvoiceRel.InsertAcc_InvoiceRel(ref invoiceRel);
                            TempData["Message"] += "فاکتور خرید کد " + invoice.Document_Number + ": سند ثبت شد" + "\n";
                        }
                        else if (invoice.Document_DocumentKind_Ref == 3)
                        {
                            // Kind 3 invoices use the same duplicate check as kind 9.
                            if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(invoice.Document_ID))
                            {
                                TempData["Warning"] += "فاکتور فروش کد " + invoice.Document_Number + ": سند ثبت شده است" + "\n";
                                continue;
                            }
                            Acc_InvoiceRel invoiceRel = new Acc_InvoiceRel();
                            invoiceRel.InvoiceRel_Document_Ref = invoice.Document_ID;
                            // Export Charge Place
                            if (cpExport.ChargePlace_IsTafsily)
                            {
                                long p1 = cpExport.ChargePlace_Coll;
                                long p2 = cpExport.ChargePlace_Moin;
                                long p3 = cpExport.ChargePlace_Joz1;
                                long p4 = cpExport.ChargePlace_Joz2;
                                long p5 = cpExport.ChargePlace_Joz3;
                                long p6 = cpExport.ChargePlace_Joz4;
                                long p7 = cpExport.ChargePlace_Joz5;
                                long customerId = ((long)invoice.Document_Customer_Ref);
                                long accCodeId = BranchCustomer.SelectBranchCustomer(customerId, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                {
                                    if (accCodeId == 0)
                                    {
                                        TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n"; continue;
                                    }
                                    if (p2 == 0) { p2 = accCodeId; }
                                    else if (p3 == 0) { p3 = accCodeId; }
                                    else if (p4 == 0) { p4 = accCodeId; }
                                    else if (p5 == 0) { p5 = accCodeId; }
                                    else if (p6 == 0) { p6 = accCodeId; }
                                    else if (p7 == 0) { p7 = accCodeId; }
                                }
                                cExport = Coding.SelectCoding(p1, p2, p3, p4, p5, p6, p7, yearID, companyID, branchID);
                            }
                            // Both the export and mutual codings must resolve before anything is
                            // inserted for this invoice.
                            if (cExport.Coding_ID == 0)
                            {
                                TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": سرفصل فروش یافت نشد." + "\n"; continue;
                            }
                            // Export Charge Place Mutual
                            if (cpExport.ChargePlace_Mutual_IsTafsily)
                            {
                                long p1 = cpExport.ChargePlace_Mutual_Coll;
                                long p2 = cpExport.ChargePlace_Mutual_Moin;
                                long p3 = cpExport.ChargePlace_Mutual_Joz1;
                                long p4 = cpExport.ChargePlace_Mutual_Joz2;
                                long p5 = cpExport.ChargePlace_Mutual_Joz3;
                                long p6 = cpExport.ChargePlace_Mutual_Joz4;
                                long p7 = cpExport.ChargePlace_Mutual_Joz5;
                                long customerId = ((long)invoice.Document_Customer_Ref);
                                long accCodeId = BranchCustomer.SelectBranchCustomer(customerId, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                {
                                    if (accCodeId == 0)
                                    {
                                        TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n"; continue;
                                    }
                                    if (p2 == 0) { p2 = accCodeId; }
                                    else if (p3 == 0) { p3 = accCodeId; }
                                    else if (p4 == 0) { p4 = accCodeId; }
                                    else if (p5 == 0) { p5 = accCodeId; }
                                    else if (p6 == 0) { p6 = accCodeId; }
                                    else if (p7 == 0) { p7 = accCodeId; }
                                }
                                cExportMutual = Coding.SelectCoding(p1, p2, p3, p4, p5, p6, p7, yearID, companyID, branchID);
                            }
                            if (cExportMutual.Coding_ID == 0)
                            {
                                TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": سرفصل متقابل فروش یافت نشد." + "\n"; continue;
                            }
                            if (RegisterType == "New" && NewDocType != "Group")
                            {
                                doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                doc.Document_Date = newDate;
                                doc.Document_Company_Ref = companyID;
                                doc.Document_Branch_Ref = branchID;
                                doc.Document_User_Ref = userID;
                                doc.Document_Year_Ref = yearID;
                                doc.Document_Year_No = y.Year_No;
                                doc.Document_Archive = false;
                                doc.Document_Cancel = false;
                                doc.Document_Control = false;
                                Acc_Document.InsertAcc_Document(ref doc);
                            }
                            Documents docPrices = Documents.SelectDocumentPrices(invoice.Document_ID);
                            Acc_DocumentDtl detail = new Acc_DocumentDtl();
                            detail.DocumentDtl_Document_Ref = doc.Document_ID;
                            // The sign placement mirrors kind 9. Here the positive line goes to
                            // the mutual coding and the negative line to the export coding.
                            detail.DocumentDtl_Coding_Ref = cExportMutual.Coding_ID;
                            if (cExportMutual.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cExportMutual.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                            {
                                detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "فروش" : "";
                                detail.DocumentDtl_Price = docPrices.Document_FinalPrice;
                            }
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                            invoiceRel.InvoiceRel_Bed_Ref = detail.DocumentDtl_ID;
                            detail = new Acc_DocumentDtl();
                            detail.DocumentDtl_Document_Ref = doc.Document_ID;
                            detail.DocumentDtl_Coding_Ref = cExport.Coding_ID;
                            if (cExport.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cExport.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                            {
                                detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "فروش" : "";
                                detail.DocumentDtl_Price = docPrices.Document_FinalPrice * -1;
                            }
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                            invoiceRel.InvoiceRel_Bes_Ref = detail.DocumentDtl_ID;
                            Acc_InvoiceRel.InsertAcc_InvoiceRel(ref invoiceRel);
                            // The cost-of pair is added only when both cost-of and storage codings
                            // are configured. Otherwise it is skipped with no message, and the
                            // invoice is still reported as posted. Its amount is the same
                            // FinalPrice used for the sale lines.
                            if (cCostOf.Coding_ID != 0 && cStorage.Coding_ID != 0)
                            {
                                detail = new Acc_DocumentDtl();
                                detail.DocumentDtl_Document_Ref = doc.Document_ID;
                                detail.DocumentDtl_Coding_Ref = cCostOf.Coding_ID;
                                if (cCostOf.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cCostOf.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                                {
                                    detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "فروش" : "";
                                    detail.DocumentDtl_Price = docPrices.Document_FinalPrice;
                                }
                                Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                                invoiceRel.InvoiceRel_Bed_Ref = detail.DocumentDtl_ID;
                                detail = new Acc_DocumentDtl();
                                detail.DocumentDtl_Document_Ref = doc.Document_ID;
                                detail.DocumentDtl_Coding_Ref = cStorage.Coding_ID;
                                if (cStorage.Tafsily_ID != 0) { detail.DocumentDtl_Tafsily_Ref = cStorage.Tafsily_ID; } else { detail.DocumentDtl_Tafsily_Ref = null; }
                                {
                                    detail.DocumentDtl_Des = (InvoiceTypeInDesc == "on") ? "فروش" : "";
                                    detail.DocumentDtl_Price = docPrices.Document_FinalPrice * -1;
                                }
                                Acc_DocumentDtl.InsertAcc_DocumentDtl(ref detail);
                                invoiceRel.InvoiceRel_Bes_Ref = detail.DocumentDtl_ID;
                                Acc_InvoiceRel.InsertAcc_InvoiceRel(ref invoiceRel);
                            }
                            TempData["Message"] += "فاکتور فروش کد " + invoice.Document_Number + ": سند ثبت شد" + "\n";
                        }
                    }
                    // All three entries were set to strings before the loop, so ToString does not
                    // meet null here. An empty text becomes null, letting the result page test
                    // only for presence.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString())) { TempData["Error"] = null; }
                    if (string.IsNullOrEmpty(TempData["Message"].ToString())) { TempData["Message"] = null; }
                    if (string.IsNullOrEmpty(TempData["Warning"].ToString())) { TempData["Warning"] = null; }
                }
            }
            catch (Exception ex)
            {
                // The exception text replaces any accumulated Error lines. Message and Warning
                // lines for invoices posted before the failure are kept.
                TempData["Error"] = ex.Message;
            }
            // Every path ends here except the two early returns for an out-of-year date and a
            // missing voucher.
            return Redirect("/Branch/Result");
        }
        /// <summary>
        /// String filters of "0" or "" mean no filter. The raw values are echoed into ViewBag so
        /// the filter form and pager can send them back.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Document_Department_Ref = "0", string Document_Term_Ref = "0"
            , string Document_Customer_Ref = "0", string Document_DocumentKind_Ref = "0", string Document_DateFrom = "", string Document_DateTo = ""
            , string Document_NumberFrom = "", string Document_NumberTo = "")
        {
            List<DocumentReport> ListDocument = new List<DocumentReport>();
            ViewBag.Document_Department_Ref = Document_Department_Ref;
            ViewBag.Document_Term_Ref = Document_Term_Ref;
            ViewBag.Document_Customer_Ref = Document_Customer_Ref;
            ViewBag.Document_DocumentKind_Ref = Document_DocumentKind_Ref;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Document_NumberFrom = Document_NumberFrom;
            ViewBag.Document_NumberTo = Document_NumberTo;
            ViewBag.PageSize = PageSize;
            // Preset to 0 so the view has pager values even when the query below throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long userID = 0;
                long companyID = 0;
                long yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // This value comes from the BranchID cookie key and is passed as
                    // Document_Branch_Ref, which limits the list to the user's branch.
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        userID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                        yearID = long.Parse(cookie["YearID"]);
                }

                // A non-numeric PageSize throws here, and the view then receives the empty list.
                int pSize = int.Parse(PageSize);
                long? DepartmentID = null;
                if (Document_Department_Ref != "0")
                    DepartmentID = long.Parse(Document_Department_Ref);
                long? TermID = null;
                if (Document_Term_Ref != "0")
                    TermID = long.Parse(Document_Term_Ref);
                long? CustomerID = null;
                if (Document_Customer_Ref != "0")
                    CustomerID = long.Parse(Document_Customer_Ref);
                if (Document_DocumentKind_Ref != "0")
                    long.Parse(Document_DocumentKind_Ref);
                DateTime? dateFrom = null;
                if (Document_DateFrom != "")
                    dateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? dateTo = null;
                // The end bound is set to the last moment of the chosen day, so documents from
                // anywhere in that day are included.
                if (Document_DateTo != "")
                    dateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                long? NumberFrom = null;
                if (Document_NumberFrom != "")
                    NumberFrom = long.Parse(Document_NumberFrom);
                long? NumberTo = null;
                if (Document_NumberTo != "")
                    NumberTo = long.Parse(Document_NumberTo);

                // Page numbers of 0 or below are treated as page 1.
                int pageIndex = PageIndex;
                if (pageIndex <= 0)
                    pageIndex = 1;

                int total = 0;
                // total comes back through ref and drives the page count. The literal "3" is
                // passed through unchanged.
                ListDocument = DocumentReport.SelectAllDocumentReport(pageIndex, pSize, ref total, companyID, yearID, "3"
                    , Document_Branch_Ref: userID
                    , Document_Department_Ref: DepartmentID
                    , Document_Term_Ref: TermID
                    , Document_Customer_Ref: CustomerID
                    , Document_DateFrom: dateFrom
                    , Document_DateTo: dateTo
                    , Document_NumberFrom: NumberFrom
                    , Document_NumberTo: NumberTo);

                // If the requested page lies past the last page and at least one page exists, the
                // query reruns for the last page. For example, a request for page 8 with pageCount
                // 5 loads page 5 instead of showing an empty page.
                int pageCount = GlobalFunctions.GetPageCount(total, pSize);
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    ListDocument = DocumentReport.SelectAllDocumentReport(pageIndex, pSize, ref total, companyID, yearID, "3"
                        , Document_Branch_Ref: userID
                        , Document_Department_Ref: DepartmentID
                        , Document_Term_Ref: TermID
                        , Document_Customer_Ref: CustomerID
                        , Document_DateFrom: dateFrom
                        , Document_DateTo: dateTo
                        , Document_NumberFrom: NumberFrom
                        , Document_NumberTo: NumberTo);
                }

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                // The partial view still renders, with whatever list was last assigned, which is
                // empty if the first query failed.
                TempData["Error"] = ex.Message;
            }
            // Rendered by explicit path, with the list as model and the filters and pager values
            // in ViewBag.
            return PartialView("~/Views/BranchAccounting/Invoice/Data.cshtml", ListDocument);
        }
    }
}
