/*
 * Shared helpers that the cash-document register actions call before saving: numbering, storing
 * the attachment, and building the record. A register action first calls GetCashNumber and
 * GetCashDocNumber, each of which reports a clash through TempData and its out flag. Then, where
 * the form carries an upload, it calls SavePicture. Last it calls InsertCash, which fills a
 * Csh_Cash from the form values and the user in the encrypted Solmedex cookie and passes it to
 * Csh_Cash.InsertCsh_Cash. Each helper reads the cookie keys it needs on its own, and a missing
 * key leaves that ID at 0.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using QuameTia;
using System.Web.Mvc;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web.Security;
using System.Xml.Serialization;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RaltaNia;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        /// <summary>
        /// Rows per page for the paged cash lists. CashData passes it both to the list query and to
        /// GetPageCount, so with 10 rows per page a Count of 45 gives 5 pages.
        /// </summary>
        private int pageSize = 10;

        // شماره سند: خالی یا صفر یعنی شماره بعدی شعبه در سال؛ شماره تکراری خطا است
        private long GetCashNumber(long Cash_Number, long Cash_ID, long BranchID, long YearID, out bool Error)
        {
            Error = false;
            // A zero number means the next number for this branch and year, one past the stored
            // maximum: with a maximum of 41 the result is 42. A generated number skips the clash
            // check below.
            if (Cash_Number == 0)
                return Csh_Cash.SelectCsh_CashMaxNumber(BranchID, YearID) + 1;
            // A number the user typed is kept. If ExistsCashNumber finds it already used in this
            // branch and year, Error is set and the message goes to TempData. The number is still
            // returned, and the caller stops on the flag.
            if (Csh_Cash.ExistsCashNumber(Cash_ID, Cash_Number, BranchID, YearID))
            {
                TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                Error = true;
            }
            return Cash_Number;
        }

        // شماره سند مالی: خالی یعنی شماره بعدی همان نوع، سال و حساب
        private string GetCashDocNumber(string Cash_DocNumber, long Cash_ID, byte Kind, long YearID, long AccountID, out bool Error)
        {
            Error = false;
            // An empty document number is derived from the largest one stored for this kind, year
            // and account. Every run of digits in it goes up by one, so "A-9" becomes "A-10" and
            // "12/7" becomes "13/8". With nothing stored, the series starts at "1".
            if (string.IsNullOrEmpty(Cash_DocNumber))
            {
                string DocNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(Kind, YearID, AccountID);
                return string.IsNullOrEmpty(DocNumber) ? "1" : Regex.Replace(DocNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
            }
            // A typed document number must be unused for the same kind, year and account.
            // Otherwise Error is set and the typed value is returned unchanged.
            if (Csh_Cash.ExistsCashDocNumber(Cash_ID, Cash_DocNumber, Kind, YearID, AccountID))
            {
                TempData["Error"] = "شماره سند مالی قبلاً استفاده شده است";
                Error = true;
            }
            return Cash_DocNumber;
        }

        private bool SavePicture(HttpPostedFileBase Cash_Picture, out string Cash_Picture_Name)
        {
            Cash_Picture_Name = "";
            // A missing upload is not an error: the stored name stays empty and true lets the
            // caller go on.
            if (Cash_Picture == null)
                return true;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    BranchID = long.Parse(Cookie["BranchID"]);
            }
            var branch = Pub_Branch.SelectPub_Branch(BranchID);
            // Branch_MaxUploadSize is in megabytes. A limit of 2 allows 2 * 1024 * 1024 = 2097152
            // bytes, and anything larger is refused before it is written.
            if (Cash_Picture.ContentLength > branch.Branch_MaxUploadSize * 1024 * 1024)
            {
                TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                return false;
            }
            // The extension is compared in lower case, so "Scan.PDF" passes. A name without an
            // extension yields an empty string, which is not in the list.
            if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }, (System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant()) < 0)
            {
                TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                return false;
            }
            // Uploads go into a year/month/day folder under /Files, created on first use.
            var Folder_Year_Month = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
            var dir = "/Files/" + Folder_Year_Month;
            if (!System.IO.Directory.Exists(Server.MapPath(dir)))
                System.IO.Directory.CreateDirectory(Server.MapPath(dir));
            // The name is "Cash" followed by hour, minute, second and millisecond, with the
            // upload's own extension. An upload at 09:05:03.007 with a .png extension becomes
            // Cash090503007.png.
            var FileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Cash_Picture.FileName);
            Cash_Picture.SaveAs(Server.MapPath(dir + "/" + FileName));
            // The path handed back is relative to /Files. That is the form GetFilesFullPath takes
            // when the attachment is later replaced or removed.
            Cash_Picture_Name = Folder_Year_Month + "/" + FileName;
            return true;
        }

        // Form is the work book the document starts in; Csh_Cash holds no approver or collective tags.
        private void InsertCash(Pub_PaymentType PaymentType, byte Kind, long Form, long YearID, long BranchID, long? Department_Ref, long? Term_Ref,
            long? Customer_Ref, long Account_Ref, long ChargePlace_Ref, decimal Price, DateTime? ChequeDate, string DocNumber, long CashNumber,
            string BankName, string BranchName, string Barat, string RefferenceNumber, string ChequeNumber, DateTime Date, string For, string PayTo,
            string Description, string Picture, long? Approver, byte Confirmed, long Coll, long Moin, long Joz1, long Joz2, long Joz3, long Joz4, long Joz5,
            long CollectiveTag1, long CollectiveTag2, long CollectiveTag3, long CollectiveTag4, long CollectiveTag5, long CollectiveTag6, long CollectiveTag7,
            bool InsertCredit)
        {
            // The recording user comes from the cookie and stays 0 when the key is missing.
            long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["UserID"]))
                    UserID = long.Parse(Cookie["UserID"]);
            }
            var c = new Csh_Cash();
            c.Cash_Branch_Ref = BranchID;
            c.Cash_Year_Ref = YearID;
            c.Cash_Department_Ref = Department_Ref;
            c.Cash_Term_Ref = Term_Ref;
            c.Cash_User_Ref = UserID;
            // A customer or charge place of 0 means none and is stored as null. Department and
            // term arrive already nullable from the caller.
            c.Cash_Customer_Ref = Customer_Ref == 0 ? null : Customer_Ref;
            c.Cash_Account_Ref = Account_Ref;
            c.Cash_PaymentType_Ref = PaymentType.PaymentType_ID;
            // Cash_Type is copied from the chosen payment type, not taken from the form.
            c.Cash_Type = PaymentType.PaymentType_Type;
            c.Cash_ChargePlace_Ref = ChargePlace_Ref == 0 ? (long?)null : ChargePlace_Ref;
            c.Cash_Kind = Kind;
            c.Cash_Number = CashNumber;
            c.Cash_DocNumber = DocNumber;
            c.Cash_RegDate = DateTime.Now;
            c.Cash_Date = Date;
            c.Cash_ChequeDate = ChequeDate;
            c.Cash_Price = Price;
            // Every free-text field gets the same normalisation as a list search: digits become
            // English and Arabic letters become Persian. Stored text then matches a keyword
            // search.
            c.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(BankName));
            c.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(BranchName));
            c.Cash_Barat = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Barat));
            c.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(RefferenceNumber));
            c.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ChequeNumber));
            c.Cash_For = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(For));
            c.Cash_PayTo = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(PayTo));
            c.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Description));
            c.Cash_Picture = Picture;
            // Any nonzero Confirmed byte stores the document as confirmed.
            c.Cash_Confirmed = Confirmed != 0;
            c.Cash_Coll = Coll;
            c.Cash_Moin = Moin;
            c.Cash_Joz1 = Joz1;
            c.Cash_Joz2 = Joz2;
            c.Cash_Joz3 = Joz3;
            c.Cash_Joz4 = Joz4;
            c.Cash_Joz5 = Joz5;
            // Form and InsertCredit go only to the insert call. c is passed by ref, so the call
            // may replace the instance.
            Csh_Cash.InsertCsh_Cash(ref c, Form, InsertCredit);
        }
    }
}
