/*
 * Posts selected stock invoices into accounting vouchers and serves a paged invoice list for
 * company users. Register reads the company, user and fiscal year ids from the encrypted Solmedex
 * cookie and resolves the ledger codings set up for storage, cost, purchase and sale. It then
 * creates a voucher or loads an existing one by number, and appends pairs of lines with opposite
 * amounts for each invoice, linking them back through an invoice relation record. Outcomes build
 * up in TempData Error, Message and Warning, and Register always redirects to /Company/Result.
 * Data turns string filters into typed values and returns one page of report rows.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All three actions require the Company role, and both data actions take the company and year
    /// from the same encrypted cookie rather than from request parameters.
    /// </summary>
    public class CompanyAccountingInvoiceController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // The full view path is given because the views live under CompanyAccounting/Invoice,
            // not under a folder named after this controller.
            return View(@"~/Views/CompanyAccounting/Invoice/Index.cshtml");
        }

        /// <summary>
        /// Invoice_ID is a comma-separated list of stock document ids. RegisterType "New" creates a
        /// voucher, and any other value appends to the voucher with Document_Number. NewDocType
        /// "Group" puts every invoice into one voucher, and any other value gives each invoice its
        /// own. An empty Document_Date falls back to the latest existing voucher date.
        /// InvoiceTypeInDesc "on" adds a short description to each line.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Invoice_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0", string InvoiceTypeInDesc = "")
        {
            try
            {
                // The ids stay 0 when the cookie or one of its keys is missing, and every lookup
                // below then runs with 0.
                long company_id = 0, user_id = 0, year_id = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie values are read only after decryption, and a value that is not a
                    // number makes long.Parse throw into the catch below.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        company_id = long.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        user_id = long.Parse(cookie["UserID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        year_id = long.Parse(cookie["YearID"]);
                    }
                }
                // The fiscal year row supplies the date range checked for new vouchers and the
                // Year_No stamped on them.
                Pub_Year py = Pub_Year.SelectPub_Year(year_id);
                // With an empty Invoice_ID nothing is posted and TempData is left untouched before
                // the redirect.
                if (!String.IsNullOrEmpty(Invoice_ID))
                {
                    // The storage and cost codings are resolved once per request from the
                    // company's seven-level setting keys and are shared by every invoice in the
                    // loop.
                    AccountingSetting setting = AccountingSetting.SelectAccountingSetting(company_id);
                    Coding storage_coding = Coding.SelectCoding(setting.Storage_Coll, setting.Storage_Moin, setting.Storage_Joz, setting.Storage_T1, setting.Storage_T2, setting.Storage_T3, setting.Storage_T4, year_id, company_id);
                    Coding cost_coding = Coding.SelectCoding(setting.CostOf_Coll, setting.CostOf_Moin, setting.CostOf_Joz, setting.CostOf_T1, setting.CostOf_T2, setting.CostOf_T3, setting.CostOf_T4, year_id, company_id);
                    // This charge place gives the base purchase coding. When ChargePlace_IsTafsily
                    // is set, the coding is looked up again per invoice with the customer's code
                    // inserted.
                    ChargePlaces cp_purchase = ChargePlaces.SelectChargePlaces(company_id, null, "ACCTYPE_IMPORT_CODING");
                    Coding purchase_coding = Coding.SelectCoding(cp_purchase.ChargePlace_Coll, cp_purchase.ChargePlace_Moin, cp_purchase.ChargePlace_Joz1, cp_purchase.ChargePlace_Joz2, cp_purchase.ChargePlace_Joz3, cp_purchase.ChargePlace_Joz4, cp_purchase.ChargePlace_Joz5, year_id, company_id);
                    // The sale charge place supplies two codings: its main keys for sale_coding
                    // and its Mutual keys for mutual_coding_sale. Each is recomputed per invoice
                    // when its own IsTafsily flag is set.
                    ChargePlaces cp_sell = ChargePlaces.SelectChargePlaces(company_id, null, "ACCTYPE_FREE_EXPORT_CODING");
                    Coding sale_coding = Coding.SelectCoding(cp_sell.ChargePlace_Coll, cp_sell.ChargePlace_Moin, cp_sell.ChargePlace_Joz1, cp_sell.ChargePlace_Joz2, cp_sell.ChargePlace_Joz3, cp_sell.ChargePlace_Joz4, cp_sell.ChargePlace_Joz5, year_id, company_id);
                    Coding mutual_coding_sale = Coding.SelectCoding(cp_sell.ChargePlace_Mutual_Coll, cp_sell.ChargePlace_Mutual_Moin, cp_sell.ChargePlace_Mutual_Joz1, cp_sell.ChargePlace_Mutual_Joz2, cp_sell.ChargePlace_Mutual_Joz3, cp_sell.ChargePlace_Mutual_Joz4, cp_sell.ChargePlace_Mutual_Joz5, year_id, company_id);

                    Acc_Document doc = new Acc_Document();
                    // dt only reaches the voucher when a new one is created, because an existing
                    // voucher keeps its own date.
                    DateTime dt = DateTime.Now;
                    if (Document_Date == "")
                    {
                        // With no date given, the voucher takes the latest date already used in
                        // this year and company, so it sorts after the existing vouchers.
                        dt = Acc_Document.SelectAcc_DocumentMaxDate(year_id, company_id);
                    }
                    else
                    {
                        // The input is a Persian calendar date string, and a malformed one throws
                        // into the catch.
                        dt = GlobalFunctions.ConvertPersianDate(Document_Date);
                    }

                    if (RegisterType == "New")
                    {
                        // Only new vouchers are checked against the fiscal year bounds. The bounds
                        // are inclusive because only dates strictly before the start or after the
                        // end are rejected.
                        if (py.Year_BeginDate > dt || py.Year_EndDate < dt)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Company/Result");
                        }

                        // In Group mode the voucher is inserted before any invoice is examined,
                        // and every later line reads doc.Document_ID as set by this ref call.
                        if (NewDocType == "Group")
                        {
                            doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                            doc.Document_Date = dt;
                            doc.Document_Company_Ref = company_id;
                            doc.Document_Branch_Ref = null;
                            doc.Document_User_Ref = user_id;
                            doc.Document_Year_Ref = year_id;
                            doc.Document_Year_No = py.Year_No;
                            doc.Document_Archive = false;
                            doc.Document_Cancel = false;
                            doc.Document_Control = false;
                            Acc_Document.InsertAcc_Document(ref doc);
                        }
                    }
                    else
                    {
                        // Appending needs a numeric Document_Number, because int.Parse throws on
                        // text and that ends the request through the catch.
                        doc = Acc_Document.SelectAcc_DocumentByNumber(year_id, int.Parse(Document_Number), company_id);
                        // A Document_ID of 0 is how the lookup signals that no voucher has this
                        // number.
                        if (doc.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Company/Result");
                        }
                    }

                    // The three channels start as empty strings, so the += appends below begin
                    // clean and the ToString calls after the loop never meet a null.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";

                    // Each id is parsed separately. An empty or non-numeric entry, such as the
                    // middle one in "12,,13", throws and stops the loop. Invoices before it stay
                    // posted.
                    foreach (string doc_id in (Invoice_ID).Split(','))
                    {
                        Str_Document invoice = Str_Document.SelectStr_Document(long.Parse(doc_id));
                        // Only document kinds 9 and 3 are posted. Any other kind is passed over
                        // without a message.
                        if (invoice.Document_DocumentKind_Ref == 9)
                        {
                            // An existing relation row marks the invoice as already posted, so it
                            // only gets a warning and no second set of lines.
                            if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(invoice.Document_ID))
                            {
                                TempData["Warning"] += "فاکتور خرید کد " + invoice.Document_Number + ": سند ثبت شده است" + "\n";
                            }
                            else
                            {
                                Acc_InvoiceRel rel = new Acc_InvoiceRel();
                                rel.InvoiceRel_Document_Ref = invoice.Document_ID;
                                // With IsTafsily set, the customer's code fills the first zero
                                // level of the purchase key before the coding is looked up.
                                if (cp_purchase.ChargePlace_IsTafsily)
                                {
                                    Int64 coll = cp_purchase.ChargePlace_Coll, moin = cp_purchase.ChargePlace_Moin, joz1 = cp_purchase.ChargePlace_Joz1, joz2 = cp_purchase.ChargePlace_Joz2, joz3 = cp_purchase.ChargePlace_Joz3, joz4 = cp_purchase.ChargePlace_Joz4, joz5 = cp_purchase.ChargePlace_Joz5;
                                    // First() throws when the customer has no row for this branch,
                                    // and .Value throws when the invoice has no customer. Either
                                    // case ends the whole loop through the catch.
                                    Int64 CustomerTafsilyCode = BranchCustomer.SelectBranchCustomer(invoice.Document_Customer_Ref.Value, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                    if (CustomerTafsilyCode == 0)
                                    {
                                        TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n";
                                        // A zero code skips only this invoice, and the remaining
                                        // ids are still processed.
                                        continue;
                                    }
                                    // The levels are filled in order. For example, coll 1, moin 10
                                    // and joz1 0 with customer code 500 looks up 1/10/500/0/0/0/0.
                                    // If every level is already nonzero, the key is used
                                    // unchanged.
                                    if (moin == 0) moin = CustomerTafsilyCode;
                                    else if (joz1 == 0) joz1 = CustomerTafsilyCode;
                                    else if (joz2 == 0) joz2 = CustomerTafsilyCode;
                                    else if (joz3 == 0) joz3 = CustomerTafsilyCode;
                                    else if (joz4 == 0) joz4 = CustomerTafsilyCode;
                                    else if (joz5 == 0) joz5 = CustomerTafsilyCode;
                                    // This assignment replaces the shared purchase_coding, so with
                                    // IsTafsily set each invoice is looked up with its own
                                    // customer's key.
                                    purchase_coding = Coding.SelectCoding(coll, moin, joz1, joz2, joz3, joz4, joz5, year_id, company_id);
                                }
                                // The purchase coding is checked before the storage coding, and an
                                // invoice that fails either check gets an error and no lines.
                                if (purchase_coding.Coding_ID == 0)
                                {
                                    TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": سرفصل خرید یافت نشد." + "\n";
                                }
                                else if (storage_coding.Coding_ID == 0)
                                {
                                    TempData["Error"] += "فاکتور خرید کد " + invoice.Document_Number + ": سرفصل انبار یافت نشد." + "\n";
                                }
                                else
                                {
                                    // Outside Group mode the voucher is inserted only after the
                                    // codings check out, so a failing invoice never gets a
                                    // voucher.
                                    if (RegisterType == "New" && NewDocType != "Group")
                                    {
                                        doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                        doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                        doc.Document_Date = dt;
                                        doc.Document_Company_Ref = company_id;
                                        doc.Document_Branch_Ref = null;
                                        doc.Document_User_Ref = user_id;
                                        doc.Document_Year_Ref = year_id;
                                        doc.Document_Year_No = py.Year_No;
                                        doc.Document_Archive = false;
                                        doc.Document_Cancel = false;
                                        doc.Document_Control = false;
                                        Acc_Document.InsertAcc_Document(ref doc);
                                    }

                                    // Both lines of the pair use the invoice's final price from
                                    // this lookup.
                                    Documents prices = Documents.SelectDocumentPrices(invoice.Document_ID);

                                    // The storage line takes the positive amount, and its id
                                    // becomes the relation's Bed reference.
                                    Acc_DocumentDtl dtl = new Acc_DocumentDtl();
                                    dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                    dtl.DocumentDtl_Coding_Ref = storage_coding.Coding_ID;
                                    // A Tafsily_ID of 0 is stored as null, not as a reference to
                                    // row 0.
                                    if (storage_coding.Tafsily_ID == 0)
                                    {
                                        dtl.DocumentDtl_Tafsily_Ref = null;
                                    }
                                    else
                                    {
                                        dtl.DocumentDtl_Tafsily_Ref = storage_coding.Tafsily_ID;
                                    }
                                    // "on" is the value a checked HTML checkbox posts. Any other
                                    // value, including the default empty string, leaves the
                                    // description empty.
                                    dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "خرید" : "";
                                    dtl.DocumentDtl_Price = prices.Document_FinalPrice;
                                    Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                    rel.InvoiceRel_Bed_Ref = dtl.DocumentDtl_ID;

                                    // The purchase line carries the same amount negated, so the
                                    // pair sums to zero. A final price of 1,500,000 gives
                                    // +1,500,000 on storage and -1,500,000 on purchase.
                                    dtl = new Acc_DocumentDtl();
                                    dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                    dtl.DocumentDtl_Coding_Ref = purchase_coding.Coding_ID;
                                    if (purchase_coding.Tafsily_ID == 0)
                                    {
                                        dtl.DocumentDtl_Tafsily_Ref = null;
                                    }
                                    else
                                    {
                                        dtl.DocumentDtl_Tafsily_Ref = purchase_coding.Tafsily_ID;
                                    }
                                    dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "خرید" : "";
                                    dtl.DocumentDtl_Price = prices.Document_FinalPrice * -1;
                                    Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                    rel.InvoiceRel_Bes_Ref = dtl.DocumentDtl_ID;

                                    // The relation is inserted after both lines so it holds both
                                    // ids. Its existence is what the duplicate check at the top of
                                    // this branch tests on later runs.
                                    Acc_InvoiceRel.InsertAcc_InvoiceRel(ref rel);
                                    TempData["Message"] += "فاکتور خرید کد " + invoice.Document_Number + ": سند ثبت شد" + "\n";
                                }
                            }
                        }
                        else if (invoice.Document_DocumentKind_Ref == 3)
                        {
                            // Kind 3 invoices get the same already-posted check as kind 9.
                            if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(invoice.Document_ID))
                            {
                                TempData["Warning"] += "فاکتور فروش کد " + invoice.Document_Number + ": سند ثبت شده است" + "\n";
                            }
                            else
                            {
                                Acc_InvoiceRel rel = new Acc_InvoiceRel();
                                rel.InvoiceRel_Document_Ref = invoice.Document_ID;
                                // The customer code is inserted the same way as for kind 9, but
                                // into the sale charge place's main key.
                                if (cp_sell.ChargePlace_IsTafsily)
                                {
                                    Int64 coll = cp_sell.ChargePlace_Coll, moin = cp_sell.ChargePlace_Moin, joz1 = cp_sell.ChargePlace_Joz1, joz2 = cp_sell.ChargePlace_Joz2, joz3 = cp_sell.ChargePlace_Joz3, joz4 = cp_sell.ChargePlace_Joz4, joz5 = cp_sell.ChargePlace_Joz5;
                                    Int64 CustomerTafsilyCode = BranchCustomer.SelectBranchCustomer(invoice.Document_Customer_Ref.Value, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                    if (CustomerTafsilyCode == 0)
                                    {
                                        TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n";
                                        continue;
                                    }
                                    if (moin == 0) moin = CustomerTafsilyCode;
                                    else if (joz1 == 0) joz1 = CustomerTafsilyCode;
                                    else if (joz2 == 0) joz2 = CustomerTafsilyCode;
                                    else if (joz3 == 0) joz3 = CustomerTafsilyCode;
                                    else if (joz4 == 0) joz4 = CustomerTafsilyCode;
                                    else if (joz5 == 0) joz5 = CustomerTafsilyCode;
                                    sale_coding = Coding.SelectCoding(coll, moin, joz1, joz2, joz3, joz4, joz5, year_id, company_id);
                                }
                                if (sale_coding.Coding_ID == 0)
                                {
                                    TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": سرفصل فروش یافت نشد." + "\n";
                                }
                                else
                                {
                                    // The mutual coding gets its own insertion of the customer
                                    // code, controlled by the separate
                                    // ChargePlace_Mutual_IsTafsily flag.
                                    if (cp_sell.ChargePlace_Mutual_IsTafsily)
                                    {
                                        Int64 coll = cp_sell.ChargePlace_Mutual_Coll, moin = cp_sell.ChargePlace_Mutual_Moin, joz1 = cp_sell.ChargePlace_Mutual_Joz1, joz2 = cp_sell.ChargePlace_Mutual_Joz2, joz3 = cp_sell.ChargePlace_Mutual_Joz3, joz4 = cp_sell.ChargePlace_Mutual_Joz4, joz5 = cp_sell.ChargePlace_Mutual_Joz5;
                                        Int64 CustomerTafsilyCode = BranchCustomer.SelectBranchCustomer(invoice.Document_Customer_Ref.Value, invoice.Document_Branch_Ref).First().CustomerBranchRel_AccCode;
                                        if (CustomerTafsilyCode == 0)
                                        {
                                            TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": کد تفصیلی نفر یافت نشد." + "\n";
                                            // This skip happens after the sale coding is resolved
                                            // but before anything is inserted, so the invoice
                                            // leaves no partial lines.
                                            continue;
                                        }
                                        if (moin == 0) moin = CustomerTafsilyCode;
                                        else if (joz1 == 0) joz1 = CustomerTafsilyCode;
                                        else if (joz2 == 0) joz2 = CustomerTafsilyCode;
                                        else if (joz3 == 0) joz3 = CustomerTafsilyCode;
                                        else if (joz4 == 0) joz4 = CustomerTafsilyCode;
                                        else if (joz5 == 0) joz5 = CustomerTafsilyCode;
                                        mutual_coding_sale = Coding.SelectCoding(coll, moin, joz1, joz2, joz3, joz4, joz5, year_id, company_id);
                                    }
                                    if (mutual_coding_sale.Coding_ID == 0)
                                    {
                                        TempData["Error"] += "فاکتور فروش کد " + invoice.Document_Number + ": سرفصل متقابل فروش یافت نشد." + "\n";
                                    }
                                    else
                                    {
                                        // Outside Group mode the voucher is created only once both
                                        // the sale and mutual codings exist.
                                        if (RegisterType == "New" && NewDocType != "Group")
                                        {
                                            doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                            doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                            doc.Document_Date = dt;
                                            doc.Document_Company_Ref = company_id;
                                            doc.Document_Branch_Ref = null;
                                            doc.Document_User_Ref = user_id;
                                            doc.Document_Year_Ref = year_id;
                                            doc.Document_Year_No = py.Year_No;
                                            doc.Document_Archive = false;
                                            doc.Document_Cancel = false;
                                            doc.Document_Control = false;
                                            Acc_Document.InsertAcc_Document(ref doc);
                                        }

                                        Documents prices = Documents.SelectDocumentPrices(invoice.Document_ID);

                                        // In this pair the mutual line carries the positive amount
                                        // and the sale line the negative one. This is the reverse
                                        // of the storage and purchase roles in the kind 9 branch.
                                        Acc_DocumentDtl dtl = new Acc_DocumentDtl();
                                        dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                        dtl.DocumentDtl_Coding_Ref = mutual_coding_sale.Coding_ID;
                                        if (mutual_coding_sale.Tafsily_ID == 0)
                                        {
                                            dtl.DocumentDtl_Tafsily_Ref = null;
                                        }
                                        else
                                        {
                                            dtl.DocumentDtl_Tafsily_Ref = mutual_coding_sale.Tafsily_ID;
                                        }
                                        dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "فروش" : "";
                                        dtl.DocumentDtl_Price = prices.Document_FinalPrice;
                                        Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                        rel.InvoiceRel_Bed_Ref = dtl.DocumentDtl_ID;

                                        dtl = new Acc_DocumentDtl();
                                        dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                        dtl.DocumentDtl_Coding_Ref = sale_coding.Coding_ID;
                                        if (sale_coding.Tafsily_ID == 0)
                                        {
                                            dtl.DocumentDtl_Tafsily_Ref = null;
                                        }
                                        else
                                        {
                                            dtl.DocumentDtl_Tafsily_Ref = sale_coding.Tafsily_ID;
                                        }
                                        dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "فروش" : "";
                                        dtl.DocumentDtl_Price = prices.Document_FinalPrice * -1;
                                        Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                        rel.InvoiceRel_Bes_Ref = dtl.DocumentDtl_ID;

                                        // This relation records the sale pair and marks the
                                        // invoice as posted.
                                        Acc_InvoiceRel.InsertAcc_InvoiceRel(ref rel);

                                        // The second pair, cost positive and storage negative at
                                        // the same final price, is added only when both codings
                                        // exist. If either is missing, the pair is dropped without
                                        // any message.
                                        if (cost_coding.Coding_ID != 0 && storage_coding.Coding_ID != 0)
                                        {
                                            dtl = new Acc_DocumentDtl();
                                            dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                            dtl.DocumentDtl_Coding_Ref = cost_coding.Coding_ID;
                                            if (cost_coding.Tafsily_ID == 0)
                                            {
                                                dtl.DocumentDtl_Tafsily_Ref = null;
                                            }
                                            else
                                            {
                                                dtl.DocumentDtl_Tafsily_Ref = cost_coding.Tafsily_ID;
                                            }
                                            dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "فروش" : "";
                                            dtl.DocumentDtl_Price = prices.Document_FinalPrice;
                                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                            // rel is reused here, and its Bed and Bes references
                                            // are overwritten with the ids of the cost pair before
                                            // the second insert call.
                                            rel.InvoiceRel_Bed_Ref = dtl.DocumentDtl_ID;

                                            dtl = new Acc_DocumentDtl();
                                            dtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                            dtl.DocumentDtl_Coding_Ref = storage_coding.Coding_ID;
                                            if (storage_coding.Tafsily_ID == 0)
                                            {
                                                dtl.DocumentDtl_Tafsily_Ref = null;
                                            }
                                            else
                                            {
                                                dtl.DocumentDtl_Tafsily_Ref = storage_coding.Tafsily_ID;
                                            }
                                            dtl.DocumentDtl_Des = InvoiceTypeInDesc == "on" ? "فروش" : "";
                                            dtl.DocumentDtl_Price = prices.Document_FinalPrice * -1;
                                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref dtl);
                                            rel.InvoiceRel_Bes_Ref = dtl.DocumentDtl_ID;

                                            Acc_InvoiceRel.InsertAcc_InvoiceRel(ref rel);
                                        }

                                        // The success message is added whether or not the optional
                                        // cost pair was written.
                                        TempData["Message"] += "فاکتور فروش کد " + invoice.Document_Number + ": سند ثبت شد" + "\n";
                                    }
                                }
                            }
                        }
                    }
                    // A channel that received no text is set to null, so it carries no value
                    // instead of an empty string.
                    if (String.IsNullOrEmpty(TempData["Error"].ToString()))
                    {
                        TempData["Error"] = null;
                    }
                    if (String.IsNullOrEmpty(TempData["Message"].ToString()))
                    {
                        TempData["Message"] = null;
                    }
                    if (String.IsNullOrEmpty(TempData["Warning"].ToString()))
                    {
                        TempData["Warning"] = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception replaces the Error text with its message. Message and Warning keep
                // what was appended and skip the cleanup above, so they may be left as empty
                // strings.
                TempData["Error"] = ex.Message;
            }

            // Every path, including early returns and errors, ends on the same result page, which
            // reads the outcome from TempData.
            return Redirect("/Company/Result");
        }

        /// <summary>
        /// Returns one page of report rows for the invoice list, after turning the string filters
        /// into nullable typed values.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Document_Branch_Ref = "0", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Document_Customer_Ref = "0", string Document_DocumentKind_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Document_NumberFrom = "", string Document_NumberTo = "")
        {
            List<DocumentReport> res = new List<DocumentReport>();

            // The raw filter strings are echoed back so the partial view can keep them in its
            // filter and paging controls.
            ViewBag.Document_Branch_Ref = Document_Branch_Ref;
            ViewBag.Document_Department_Ref = Document_Department_Ref;
            ViewBag.Document_Term_Ref = Document_Term_Ref;
            ViewBag.Document_Customer_Ref = Document_Customer_Ref;
            ViewBag.Document_DocumentKind_Ref = Document_DocumentKind_Ref;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Document_NumberFrom = Document_NumberFrom;
            ViewBag.Document_NumberTo = Document_NumberTo;
            ViewBag.PageSize = PageSize;
            // PageCount and PageIndex stay 0 unless the query succeeds, and that is what the view
            // receives after an error.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // The company and year come from the same encrypted cookie as in Register and stay
                // 0 when absent.
                long company_id = 0, year_id = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        company_id = long.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        year_id = long.Parse(cookie["YearID"]);
                    }
                }
                // A PageSize that is not numeric throws here, before any query runs.
                int PS = int.Parse(PageSize);
                long? BranchRef = null, DepartmentRef = null, TermRef = null, CustomerRef = null;
                // "0" is the sentinel for no filter and becomes null. Any other value must parse
                // as a number.
                if (Document_Branch_Ref != "0")
                {
                    BranchRef = long.Parse(Document_Branch_Ref);
                }
                if (Document_Department_Ref != "0")
                {
                    DepartmentRef = long.Parse(Document_Department_Ref);
                }
                if (Document_Term_Ref != "0")
                {
                    TermRef = long.Parse(Document_Term_Ref);
                }
                if (Document_Customer_Ref != "0")
                {
                    CustomerRef = long.Parse(Document_Customer_Ref);
                }
                if (Document_DocumentKind_Ref != "0")
                {
                    long.Parse(Document_DocumentKind_Ref);
                }
                // An empty string leaves a date bound null, which means that side of the range is
                // open.
                DateTime? DateFrom = null, DateTo = null;
                if (Document_DateFrom != "")
                {
                    DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                if (Document_DateTo != "")
                {
                    // The upper bound is moved to 23:59:59.996 on the given day, so documents from
                    // anywhere in that last day are included.
                    DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                // The number range works like the date range: an empty string leaves that side
                // open.
                long? DocumentNumberFrom = null, DocumentNumberTo = null;
                if (Document_NumberFrom != "")
                {
                    DocumentNumberFrom = long.Parse(Document_NumberFrom);
                }
                if (Document_NumberTo != "")
                {
                    DocumentNumberTo = long.Parse(Document_NumberTo);
                }

                int PI = PageIndex;
                // Page indexes below 1 are raised to 1 before the first query.
                if (PI <= 0) PI = 1;
                int recordCount = 0;
                // recordCount comes back by ref as the total number of matching rows and drives
                // the page count below.
                res = DocumentReport.SelectAllDocumentReport(PI, PS, ref recordCount, company_id, year_id, "3", BranchRef, DepartmentRef, TermRef, null, null, null, null, CustomerRef, DateFrom, DateTo, DocumentNumberFrom, DocumentNumberTo);

                int pagecount = GlobalFunctions.GetPageCount(recordCount, PS);
                // A page past the end is clamped and queried again. Asking for page 5 when only 3
                // pages exist returns page 3. With no matches, pagecount is 0 and the first result
                // is kept.
                if (PI > pagecount && pagecount > 0)
                {
                    PI = pagecount;
                    res = DocumentReport.SelectAllDocumentReport(PI, PS, ref recordCount, company_id, year_id, "3", BranchRef, DepartmentRef, TermRef, null, null, null, null, CustomerRef, DateFrom, DateTo, DocumentNumberFrom, DocumentNumberTo);
                }

                ViewBag.PageCount = pagecount;
                ViewBag.PageIndex = PI;
            }
            catch (Exception ex)
            {
                // On error the message goes to TempData and res keeps what it held, which is the
                // empty list if the failure came before the query.
                TempData["Error"] = ex.Message;
            }

            // The full path is needed because the partial lives under CompanyAccounting/Invoice,
            // not under this controller's name.
            return PartialView(@"~/Views/CompanyAccounting/Invoice/Data.cshtml", res);
        }
    }
}
