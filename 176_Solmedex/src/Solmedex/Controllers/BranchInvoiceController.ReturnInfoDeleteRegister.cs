/*
 * Serves the branch-side invoice screens: opening a sale for return, an info panel with totals,
 * deletion, stock-item lists for pickers, and saving a document with its lines and payments. Each
 * action decrypts the "Solmedex" cookie for the branch, company, year or user IDs it needs, and
 * each ID stays 0 when the cookie or key is absent. Any document fetched by ID is matched against
 * the cookie's branch before it is shown or changed. Errors are caught into TempData["Error"].
 * Delete and Register then redirect to a local returnUrl. Register validates first, then saves the
 * header, then the lines, line deletions and payments, in that order.
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        #region " Return "
        /// <summary>
        /// Loads an invoice with its lines and customer name for the return screen. An exception is
        /// caught, and the view is still rendered with whatever was filled before it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Return(long ID = 0)
        {
            BranchInvoiceUpdateModel item = new BranchInvoiceUpdateModel();
            ViewBag.CustomerName = "";
            try
            {
                // With no cookie, BranchID stays 0, so the branch check below only passes for
                // documents whose branch ref is 0.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"])) long.Parse(authTicket["CompanyID"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"])) BranchID = long.Parse(authTicket["BranchID"]);
                }
                item.Document = Str_Document.SelectStr_Document(ID);
                // A document from another branch sends the user to the branch entry page, carrying
                // the current path as returnUrl.
                if (item.Document.Document_Branch_Ref != BranchID)
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }
                // Only documents with Document_Kind 0 can be opened here; any other kind goes back
                // to /Branch.
                if (item.Document.Document_Kind != 0)
                {
                    return Redirect("/Branch");
                }
                item.DocumentDetailList = DocumentDetails.SelectAllDocumentDetails(ID);
                var Customer = Pub_Customer.SelectPub_Customer("", null, item.Document.Document_Customer_Ref.Value);
                // The name shown is first name, a space, then last name.
                ViewBag.CustomerName = Customer.Customer_FName + " " + Customer.Customer_LName;
            }
            catch(Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Return.cshtml", item);
        }
        #endregion
        #region " Info "
        /// <summary>
        /// Builds the invoice info partial with lines, price records and two computed totals in
        /// ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Info(long ID = 0)
        {
            BranchInvoiceUpdateModel item = new BranchInvoiceUpdateModel();
            // These defaults let the partial render zero totals when the document is missing,
            // foreign, or loading throws.
            ViewBag.Price = 0;
            ViewBag.Tax = 0;
            ViewBag.DocumentID = ID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"])) BranchID = long.Parse(authTicket["BranchID"]);
                }
                item.Document = Str_Document.SelectStr_Document(ID);
                if (item.Document == null || item.Document.Document_Branch_Ref != BranchID)
                {
                    // A missing or foreign document gets an empty model, but ViewBag still holds
                    // zero totals and the requested DocumentID.
                    return PartialView("~/Views/Branch/Invoice/Info.cshtml", new BranchInvoiceUpdateModel());
                }
                item.DocumentDetailList = DocumentDetails.SelectAllDocumentDetails(ID);
                item.Prices = Documents.SelectDocumentPrices(ID);
                // Net price is count times unit price minus the line discount, summed over lines:
                // count 3, unit price 100, discount 20 gives 280.
                ViewBag.Price = item.DocumentDetailList.Sum(x => (x.DocumentDtl_Count * x.DocumentDtl_UnitPrice) - x.DocumentDtl_Discount);
                // Tax uses the undiscounted unit price: count 3, unit price 100, added tax 9 gives
                // 3 × (100 × 9 / 100) = 27.
                ViewBag.Tax = item.DocumentDetailList.Sum(x => x.DocumentDtl_Count * (x.DocumentDtl_UnitPrice * x.DocumentDtl_AddedTax / 100));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Info.cshtml", item);
        }
        #endregion
        #region " Delete "
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Only local paths are kept as the redirect target; the empty default or any non-local
            // URL becomes /Branch.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch";
            try
            {
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["YearID"])) YearID = long.Parse(authTicket["YearID"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"])) BranchID = long.Parse(authTicket["BranchID"]);
                }
                // Deletion is refused once the cookie's fiscal year has Year_StorageEnd set,
                // before the document is even loaded.
                if (Pub_Year.SelectPub_Year(YearID).Year_StorageEnd)
                {
                    TempData["Error"] = "امکان حذف به دلیل بسته شدن سال مالی وجود ندارد";
                    return Redirect(returnUrl);
                }
                var Document = Str_Document.SelectStr_Document(ID);
                if (Document == null || Document.Document_Branch_Ref != BranchID)
                {
                    TempData["Error"] = "امکان حذف وجود ندارد";
                    return Redirect(returnUrl);
                }
                // A non-empty message from CanDeleteStr_Document blocks deletion and is shown to
                // the user. Spaces and dashes are trimmed from both ends, so "- reason -" is shown
                // as "reason".
                string Message = Str_Document.CanDeleteStr_Document(ID);
                if (!string.IsNullOrEmpty(Message))
                {
                    TempData["Error"] = "امکان حذف وجود ندارد:" + Message.Trim(new char[] { ' ', '-' });
                    return Redirect(returnUrl);
                }
                Str_Document.DeleteStr_Document(ID);
                TempData["Message"] = "اطلاعات حذف شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
        #region " Stuff "
        /// <summary>
        /// Lists the branch's stock items for the invoice item picker. StorageID "0" means no
        /// storage filter. IsAsset "" means no asset filter, "true" means true, and any other text
        /// means false.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Stuff(string StorageID = "0", string IsAsset = "")
        {
            List<Str_Stuff> stuffList = new List<Str_Stuff>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"])) CompanyID = long.Parse(authTicket["CompanyID"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"])) BranchID = long.Parse(authTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(authTicket["YearID"])) YearID = long.Parse(authTicket["YearID"]);
                }
                long? StorageRef = null;
                bool? IsAssetB = null;
                // A StorageID that is not numeric throws here, and the empty list is then
                // rendered.
                if (StorageID != "0") StorageRef = long.Parse(StorageID);
                if (!string.IsNullOrEmpty(IsAsset)) IsAssetB = IsAsset == "true";
                stuffList = Str_Stuff.SelectAllBranchStuff(CompanyID, BranchID, YearID, StorageRef, false, null, IsAssetB);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Stuff.cshtml", stuffList);
        }
        /// <summary>
        /// Lists stock items for the whole company from the cookie's CompanyID, not only the
        /// branch's items, using the same partial.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult CompanyStuff()
        {
            List<Str_Stuff> stuffList = new List<Str_Stuff>();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"])) CompanyID = long.Parse(authTicket["CompanyID"]);
                }
                stuffList = Str_Stuff.SelectAllStr_Stuff(CompanyID, null, null, null, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Stuff.cshtml", stuffList);
        }
        #endregion

        #region " Register "
        /// <summary>
        /// Creates or edits a branch document from posted strings, then saves its lines, removes
        /// the listed lines and records payments. Numeric fields arrive as text and are parsed one
        /// by one, so any bad value throws and lands in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Document_ID = "0", string Document_Storage_Ref = "0", string Document_Customer_Ref = "0", string Document_DocumentKind_Ref = "0", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Document_Registration_Ref = "0"
            , string Document_WaitingList_Ref = "0", string Document_Discount = "0", string Document_PercDiscount = "0", string Document_Date = "", string Document_Description = "", string Document_FNumber = "0", string Document_Fare = "0", string Document_ReceiveType = "0", string Document_ReceiveStatus = "0", string Document_TrackingCode = ""
            , string Document_Price = "0", string Document_Kind = "0", string DetailsList = "[]", string DetailsDelete = "", string PaymentList = "[]", string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch";
            try
            {
                // Line and deletion data are checked before anything is read or written, with a
                // flag that is true only when Document_Kind is "0". A false result redirects with
                // no changes.
                if (!CheckDetails(DetailsList, DetailsDelete, Document_Kind == "0")) return Redirect(returnUrl);
                long BranchID = 0;
                long YearID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"])) BranchID = long.Parse(authTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(authTicket["YearID"])) YearID = long.Parse(authTicket["YearID"]);
                    if (!string.IsNullOrEmpty(authTicket["UserID"])) UserID = long.Parse(authTicket["UserID"]);
                }
                // The posted date is a Persian-calendar string. It must fall within the fiscal
                // year's begin and end dates, both inclusive.
                DateTime Date = GlobalFunctions.ConvertPersianDate(Document_Date);
                var YearData = Pub_Year.SelectPub_Year(YearID);
                if (YearData.Year_BeginDate > Date || YearData.Year_EndDate < Date)
                {
                    TempData["Error"] = "تاریخ ثبت در بازه تعریف شده سال مالی قرار ندارد";
                    return Redirect(returnUrl);
                }
                if (YearData.Year_StorageEnd)
                {
                    TempData["Error"] = "امکان ثبت یا ویرایش به دلیل بسته شدن سال مالی وجود ندارد";
                    return Redirect(returnUrl);
                }
                // Document_ID "0" means a new document. Otherwise the stored one is loaded and
                // must belong to the cookie's branch.
                Str_Document document = new Str_Document();
                if (Document_ID != "0")
                {
                    document = Str_Document.SelectStr_Document(long.Parse(Document_ID));
                    if (document == null || document.Document_Branch_Ref != BranchID)
                    {
                        TempData["Error"] = "امکان ثبت یا ویرایش وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                // Branch, year and user always come from the cookie, never from the form, and they
                // overwrite the stored values on edit.
                document.Document_Branch_Ref = BranchID;
                document.Document_Storage_Ref = long.Parse(Document_Storage_Ref);
                document.Document_Customer_Ref = long.Parse(Document_Customer_Ref);
                document.Document_DocumentKind_Ref = long.Parse(Document_DocumentKind_Ref);
                document.Document_Year_Ref = YearID;
                document.Document_User_Ref = UserID;
                // For these optional references, "0" is stored as null rather than as ID 0.
                if (Document_Department_Ref == "0") document.Document_Department_Ref = null; else document.Document_Department_Ref = long.Parse(Document_Department_Ref);
                if (Document_Term_Ref == "0") document.Document_Term_Ref = null; else document.Document_Term_Ref = long.Parse(Document_Term_Ref);
                if (Document_Registration_Ref == "0") document.Document_Registration_Ref = null; else document.Document_Registration_Ref = long.Parse(Document_Registration_Ref);
                if (Document_WaitingList_Ref == "0") document.Document_WaitingList_Ref = null; else document.Document_WaitingList_Ref = long.Parse(Document_WaitingList_Ref);
                document.Document_Kind = byte.Parse(Document_Kind);
                // The prepayment is reset to 0 on every save, including edits.
                document.Document_Prepayment = 0;
                document.Document_PercDiscount = int.Parse(Document_PercDiscount);
                document.Document_Discount = decimal.Parse(Document_Discount);
                document.Document_Date = Date;
                // The description's Persian and Arabic digits become English digits, and Arabic
                // letters become Persian ones.
                document.Document_Description = Document_Description.PersianArabicNumberToEnglish().ArabicToPersian();
                document.Document_FNumber = long.Parse(Document_FNumber);
                document.Document_Fare = decimal.Parse(Document_Fare);
                document.Document_ReceiveType = byte.Parse(Document_ReceiveType);
                document.Document_ReceiveStatus = byte.Parse(Document_ReceiveStatus);
                document.Document_TrackingCode = Document_TrackingCode;
                if (Document_ID != "0")
                {
                    // Edits are refused once an accounting voucher is linked to the invoice. The
                    // in-memory changes above are then discarded without being saved.
                    if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(document.Document_ID))
                    {
                        TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                    Str_Document.UpdateStr_Document(document);
                }
                else
                {
                    // New documents start as not cancelled, not archived, confirmed and not from
                    // the web.
                    document.Document_Cancel = false;
                    document.Document_Archive = false;
                    document.Document_Ok = true;
                    document.Document_FromWeb = false;
                    long? StorageIdNullable = null;
                    // Only kind "1" passes the storage to the number lookup. Other kinds are
                    // numbered across year, document kind and branch with no storage filter.
                    if (Document_Kind == "1")
                    {
                        StorageIdNullable = long.Parse(Document_Storage_Ref);
                    }
                    // The next number is the current maximum plus one: a maximum of 41 gives 42.
                    document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(YearID, long.Parse(Document_DocumentKind_Ref), BranchID, StorageIdNullable) + 1;
                    // The insert fills in document.Document_ID through the ref parameter, and the
                    // lines and payments below are attached to that ID.
                    Str_Document.InsertStr_Document(ref document);
                }
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(DetailsList));
                // DetailsList is parsed as a JSON array with DataContractJsonSerializer. The
                // default "[]" yields no lines.
                List<DocumentDetails> Details = (new DataContractJsonSerializer(typeof(List<DocumentDetails>)).ReadObject(stream) as List<DocumentDetails>);
                foreach (var subitem in Details)
                {
                    var detail = subitem;
                    detail.DocumentDtl_Document_Ref = document.Document_ID;
                    // Each line's description is replaced with the document's description,
                    // whatever the posted line held.
                    detail.DocumentDtl_Description = document.Document_Description.PersianArabicNumberToEnglish().ArabicToPersian();
                    // An order-detail reference of 0 is stored as null, meaning the line is not
                    // tied to an order line.
                    if (detail.DocumentDtl_OrderDtl_Ref == 0) detail.DocumentDtl_OrderDtl_Ref = null;
                    // Every posted line goes through the insert call together with the fiscal year
                    // ID.
                    DocumentDetails.InsertStr_DocumentDtl(ref detail, YearID);
                }
                stream.Close();
                if (!string.IsNullOrEmpty(DetailsDelete))
                {
                    // DetailsDelete is a comma-separated list of line IDs. A line is deleted only
                    // if it belongs to this document; other IDs are silently skipped.
                    string[] IDs = DetailsDelete.Split(',');
                    foreach (string ID in IDs)
                    {
                        // A non-numeric ID throws here, after the header and new lines are already
                        // saved.
                        if (DocumentDetails.SelectDocumentDetails(long.Parse(ID)).DocumentDtl_Document_Ref == document.Document_ID)
                            Str_DocumentDtl.DeleteStr_DocumentDtl(long.Parse(ID), null);
                    }
                }
                stream = new MemoryStream(Encoding.UTF8.GetBytes(PaymentList));
                // Payments are parsed the same way. A null Cash_Number is sent as 0, while the
                // payment type and account references must be present or .Value throws.
                List<CashPaymentCredit> Payments = (new DataContractJsonSerializer(typeof(List<CashPaymentCredit>)).ReadObject(stream) as List<CashPaymentCredit>);
                foreach (var subitem in Payments)
                {
                    RegisterPayment(0, document.Document_ID, subitem.Payment_Price, subitem.Payment_Date, subitem.Payment_Kind, subitem.Cash_Number == null ? 0 : subitem.Cash_Number.Value
                        , subitem.Cash_PaymentType_Ref.Value, subitem.Cash_ChequeDate, subitem.Cash_Account_Ref.Value, subitem.Cash_BankName, subitem.Cash_BranchName, subitem.Cash_ChequeNumber
                        , subitem.Cash_RefferenceNumber, subitem.Cash_Picture, subitem.Cash_Description, subitem.Cash_Department_Ref, subitem.Cash_Term_Ref);
                }
                stream.Close();
                TempData["Message"] = "اطلاعات ثبت شد.";
                // The saved document's ID is handed to the page behind returnUrl through TempData.
                TempData["DocumentID"] = document.Document_ID;
            }
            catch (Exception ex)
            {
                // A failure part-way through does not roll back the header, lines or payments
                // already saved above; only the message is recorded.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
    }
}
