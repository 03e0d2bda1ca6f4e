/*
 * Serves the branch-side payment panel of a store document. Payment collects the document's
 * existing payments, the customer's credit and the unpaid remainder for a partial view.
 * PaymentRegister checks an optional receipt image, stores it under a dated folder and passes the
 * parsed form fields to RegisterPayment. PaymentDelete removes a payment unless an accounting
 * record already points at it. Company, branch, user and year IDs come from the decrypted Solmedex
 * cookie on each request, and stored picture paths always go back through MapFilesPath before any
 * file is deleted. CheckDetails validates a JSON list of document rows against stock and order
 * quantities and reports the first failure through TempData.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        /// <summary>
        /// Defaults go into ViewBag before the try, so the view still renders with zero credit, a
        /// "0" remainder and an empty payment-type list when the cookie is missing, the document
        /// doesn't exist or a lookup throws; errors reach the user only through TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(long ID = 0)
        {
            List<CashPaymentCredit> PaymentList = new List<CashPaymentCredit>();
            ViewBag.StudentCredit = 0;
            ViewBag.Remain = "0";
            ViewBag.DocumentID = ID;
            ViewBag.Kind = 0;
            ViewBag.PaymentTypeList = new List<Pub_PaymentType>();

            try
            {
                // UserID stays 0 without a cookie and is passed as the last filter of the payment
                // query.
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        ViewBag.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(long.Parse(aCookie["CompanyID"]), false);
                }
                // A Document_ID of 0 means the document was not found, and the payment, credit,
                // remainder and kind lookups are all skipped.
                Str_Document Document = Str_Document.SelectStr_Document(ID);
                if (Document.Document_ID != 0)
                {
                    PaymentList = CashPaymentCredit.SelectAllCashPaymentCredit(null, null, null, null, null, null, ID, null, null, null, null, null, null, null, UserID);
                    // The explicit cast throws when the document has no customer; that lands in
                    // the catch and leaves the earlier defaults for credit and remainder.
                    ViewBag.StudentCredit = Csh_Credit.fncGetCustomerCredit((long)Document.Document_Customer_Ref, Document.Document_Branch_Ref);
                    ViewBag.Remain = GlobalFunctions.GetStringMoney(Str_Document.fncGetRemainDocument(ID));
                    // Kind is inverted from the document kind: a document of kind 0 gives 1, and
                    // any other kind gives 0.
                    ViewBag.Kind = (Document.Document_Kind == 0 ? 1 : 0);
                }
            }
            catch (Exception Err)
            {
                TempData["Error"] = Err.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Payment.cshtml", PaymentList);
        }

        /// <summary>
        /// Every form field arrives as a string and is parsed inside the try, so a non-numeric
        /// value such as Payment_Price throws and is reported through TempData instead of being
        /// saved.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentRegister(string Payment_ID = "0", string Payment_Document_Ref = "0", string Payment_Price = "0", string Payment_Date = "", string Payment_Kind = "0",
      string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0", string Cash_BankName = "",
      string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "", string Cash_Description = "", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0",
      string OldPicture = "", HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            try
            {
                // Without a new upload, the picture path posted back in OldPicture is kept
                // unchanged.
                string Picture = OldPicture;
                // Set only when a new file replaces the picture of an existing payment; the old
                // file is deleted only after RegisterPayment succeeds, so a refused save leaves
                // the previous image on disk.
                string OldPicturePath = null;
                if (Cash_Picture != null)
                {
                    long BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                            BranchID = long.Parse(aCookie["BranchID"]);
                    }
                    Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);

                    // Branch_MaxUploadSize is in megabytes; for example, a limit of 2 allows up to
                    // 2 * 1048576 = 2097152 bytes. Without a BranchID cookie, the branch is looked
                    // up with ID 0.
                    if (Cash_Picture.ContentLength > Branch.Branch_MaxUploadSize * 1048576) //Branch_MaxUploadSize Mg
                    {
                        TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + Branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect(returnUrl);
                    }

                    // The extension is lowercased first, so the whitelist test ignores case; a
                    // file name without an extension gives an empty string and is rejected.
                    string aExtension = System.IO.Path.GetExtension(Cash_Picture.FileName).ToLowerInvariant();
                    if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }, aExtension) < 0)
                    {
                        TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                        return Redirect(returnUrl);
                    }

                    // Files are grouped by server-local date as year, two-digit month and
                    // two-digit day under /Files, and only this relative part is stored on the
                    // payment.
                    string RelativePath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string path = "/Files/" + RelativePath;

                    if (!Directory.Exists(Server.MapPath(path)))
                        Directory.CreateDirectory(Server.MapPath(path));

                    // The name is "Cash" followed by hour, minute, second and millisecond, so it
                    // is unique only to the millisecond within that day's folder.
                    string aFileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + aExtension;

                    Cash_Picture.SaveAs(Server.MapPath(path + "/" + aFileName));
                    Picture = RelativePath + "/" + aFileName;
                    // Payment_ID is parsed here only to find the existing record's picture; for a
                    // new payment (0), no old file is marked for deletion.
                    long OldPaymentID = long.Parse(Payment_ID);
                    if (OldPaymentID != 0)
                        OldPicturePath = MapFilesPath(CashPaymentCredit.SelectCashPaymentCredit(OldPaymentID, null, null).Cash_Picture);
                }
                // A form value of "0" means none and maps to null for department and term; an
                // empty cheque date leaves the cheque date null.
                long? Cash_Department = null;
                long? Cash_Term = null;
                DateTime? Cash_ChequeDate_Ref = null;
                if (Cash_Department_Ref != "0")
                    Cash_Department = long.Parse(Cash_Department_Ref);
                if (Cash_Term_Ref != "0")
                    Cash_Term = long.Parse(Cash_Term_Ref);
                if (!string.IsNullOrEmpty(Cash_ChequeDate))
                    Cash_ChequeDate_Ref = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                // RegisterPayment sets its own TempData error before returning false, and in that
                // case no success message is set and the old picture is kept. An empty Cash_Number
                // becomes 0, which RegisterPayment treats as a request to allocate the next
                // number.
                if (RegisterPayment(long.Parse(Payment_ID), long.Parse(Payment_Document_Ref), decimal.Parse(Payment_Price), GlobalFunctions.ConvertPersianDate(Payment_Date), byte.Parse(Payment_Kind),
                  string.IsNullOrEmpty(Cash_Number) ? 0: long.Parse(Cash_Number), long.Parse(Cash_PaymentType_Ref), Cash_ChequeDate_Ref,
                  long.Parse(Cash_Account_Ref), Cash_BankName, Cash_BranchName, Cash_ChequeNumber, Cash_RefferenceNumber,
                  Picture, Cash_Description, Cash_Department, Cash_Term))
                {
                    TempData["Message"] = "سند مالی ثبت شد.";
                    if (OldPicturePath != null && System.IO.File.Exists(OldPicturePath))
                        System.IO.File.Delete(OldPicturePath);
                }
            }
            catch (Exception Err)
            {
                TempData["Error"] = Err.Message;
            }
            // A returnUrl that is not local is replaced with the site root.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        /// <summary>
        /// A payment row is either a credit entry (Credit_ID set) or a cash entry, and each kind is
        /// blocked from deletion once its own accounting link table has a row for it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                CashPaymentCredit Payment = CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if(Payment.Credit_ID != null)
                {
                    if (Acc_CreditRel.ExistsAcc_CreditRel((long)Payment.Credit_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (Acc_CashRel.ExistsAcc_CashRel(null, Payment.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                // The image file is deleted before the database row. MapFilesPath yields null for
                // a path outside /Files, which skips the delete.
                string PicturePath = MapFilesPath(Payment.Cash_Picture);
                if (PicturePath != null && System.IO.File.Exists(PicturePath))
                    System.IO.File.Delete(PicturePath);

                // The success message is set only when the delete reports at least one affected
                // row.
                if (Csh_Payment.DeleteCsh_Payment(ID) > 0)
                    TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception Err)
            {
                TempData["Error"] = Err.Message;
            }
            return Redirect(returnUrl);
        }

        #region متدها
        /// <summary>
        /// Maps a path relative to the Files folder; returns null when it resolves outside that folder.
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            // baseDir is normalised to exactly one trailing separator, so the prefix test cannot
            // match a sibling folder whose name merely begins with "Files". GetFullPath collapses
            // ".." segments first, so a relative path such as "../web.config" resolves above the
            // base and yields null.
            string baseDir = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                return null;
            return fullPath;
        }

        /// <summary>
        /// بررسی موجودی ردیفهای سند
        /// </summary>
        private bool CheckDetails(string DetailsList = "[]", string DetailsDelete = "", bool checkStock = false)
        {
            // YearID comes from the cookie and feeds the stock query; it stays 0 without a cookie.
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["YearID"]))
                    YearID = long.Parse(aCookie["YearID"]);
            }
            // DetailsList is a JSON array read with DataContractJsonSerializer into
            // DocumentDetails; the default "[]" gives an empty list and goes straight to the
            // deletion checks.
            byte[] jsonBytes = Encoding.UTF8.GetBytes(DetailsList);
            MemoryStream memoryStream = new MemoryStream(jsonBytes);
            DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(List<DocumentDetails>));
            List<DocumentDetails> Details = dataContractJsonSerializer.ReadObject(memoryStream) as List<DocumentDetails>;
            foreach (DocumentDetails DDetails in Details)
            {
                var Stuff = Str_Stuff.SelectStr_Stuff(DDetails.DocumentDtl_Stuff_Ref);
                // New rows are checked against current stock only when checkStock is true and the
                // item has Stuff_CheckStock set; for example, a count of 5 against 3 in that
                // storage fails.
                if (DDetails.isNew)
                {
                    //موجودی کافی نیست
                    if (checkStock && Stuff.Stuff_CheckStock && Str_Stuff.fncGetStuffCount(DDetails.DocumentDtl_Stuff_Ref, (long)DDetails.DocumentDtl_Storage_Ref, YearID) < DDetails.DocumentDtl_Count)
                    {
                        TempData["Error"] = "موجودی " + DDetails.Stuff_Name + " کافی نیست";
                        return false;
                    }
                }
                else
                {
                    // An existing row linked to an order line may grow only by what is still open
                    // on that order. The increase over the saved count is compared with
                    // OrderDtl_RemainCount: a saved count of 4, a new count of 7 and 2 remaining
                    // gives 3 > 2, which fails. A decrease gives a negative difference and always
                    // passes.
                    if (DDetails.DocumentDtl_OrderDtl_Ref != null && DDetails.DocumentDtl_OrderDtl_Ref != 0)
                    {
                        OrderDetails OrderDetail = OrderDetails.SelectOrderDetails((long)DDetails.DocumentDtl_OrderDtl_Ref);
                        DocumentDetails BeforeDetail = DocumentDetails.SelectDocumentDetails(DDetails.DocumentDtl_ID);
                        if ((DDetails.DocumentDtl_Count - BeforeDetail.DocumentDtl_Count) > OrderDetail.OrderDtl_RemainCount)
                        {
                            TempData["Error"] = "تعداد '" + DDetails.Stuff_Name + "' از تعداد سفارش داده شده بیشتر است";
                            return false;
                        }
                    }
                }
            }
            memoryStream.Close();
            // DetailsDelete is a comma-separated list of row IDs. Every one must be deletable, and
            // the first that isn't ends the check with its item name in the error.
            if (!string.IsNullOrEmpty(DetailsDelete))
            {
                string[] ids = DetailsDelete.Split(',');
                foreach (string id in ids)
                {
                    if (!Str_DocumentDtl.CanDeleteStr_DocumentDtl(long.Parse(id)))
                    {
                        DocumentDetails DocDetails = DocumentDetails.SelectDocumentDetails(long.Parse(id));
                        TempData["Error"] = "امکان حذف '" + DocDetails.Stuff_Name + "' وجود ندارد";
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion متدها

    }
}
