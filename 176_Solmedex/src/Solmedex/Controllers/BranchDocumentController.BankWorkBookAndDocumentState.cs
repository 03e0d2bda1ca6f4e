/*
 * Provides branch-role actions for bank (cash) documents and their detail rows. BankWorkBook loads
 * a document, its detail rows and the workbook list of its latest row for the edit partial, and
 * WorkBookRegister and WorkBookDelete add, change or remove detail rows together with their
 * uploaded pictures. Delete, Cancel, Archive and Confirm act on a whole document. Each redirecting
 * action reports its outcome through TempData Message or Error, and the register, detail-delete
 * and cancel actions refuse to act once an accounting link exists. Pictures live under /Files/ in
 * date folders, and MapDocumentFile maps a stored relative path to disk only if it stays inside
 * that folder.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        #region Bank
        [Authorize(Roles = "Branch")]
        public PartialViewResult BankWorkBook(long ID = 0)
        {
            // These defaults let the partial render with no max row and editing allowed even if a
            // lookup throws.
            BranchWorkBookModel Record = new BranchWorkBookModel();
            ViewBag.MaxRow = 0;
            ViewBag.MaxRowID = 0;
            ViewBag.MaxWorkBookID = 0;
            ViewBag.DocumentID = ID;
            ViewBag.CanEdit = true;
            try
            {
                #region Cookie
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                // Without the cookie the ids stay 0 and are passed to the lookups as they are.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(SolmedexCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexCookie["BranchID"]))
                    {
                        BranchID = long.Parse(SolmedexCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexCookie["UserID"]))
                    {
                        UserID = long.Parse(SolmedexCookie["UserID"]);
                    }
                }
                #endregion

                Record.Document = CashDocument.SelectCashDocument(ID);
                // A Cash_ID of zero or less is taken as no document, and the detail lookup is
                // skipped. The permission checks below still run on the returned object.
                if (Record.Document.Cash_ID > 0)
                {
                    Record.DetailsList = CashDetails.SelectAllCashDetails(ID, UserID);
                    if (Record.DetailsList.Any())
                    {
                    // The row with the highest CashDtl_Row is the latest, and its workbook decides
                    // which list is loaded; rows 1, 2 and 3 give row 3's workbook. If several rows
                    // share that number, the first one is used.
                    long MaxRow = Record.DetailsList.Max(x => x.CashDtl_Row);
                    CashDetails MaxDetails = Record.DetailsList.Where(x => x.CashDtl_Row == MaxRow).FirstOrDefault();
                    long workbookid = MaxDetails.CashDtl_WorkBook_Ref;
                    ViewBag.MaxWorkBookID = workbookid;
                    ViewBag.MaxRow = MaxRow;
                    ViewBag.MaxRowID = MaxDetails.CashDtl_ID;
                    // Cash_Kind 0 loads the export-cheque list for that workbook, and any other
                    // kind loads the import-cheque list.
                    if (Record.Document.Cash_Kind == 0)
                    {
                        Record.WorkBookList = Csh_WorkBook.SelectAllCsh_WorkBookExportCheque(workbookid);
                    }
                    else
                    {
                        Record.WorkBookList = Csh_WorkBook.SelectAllCsh_WorkBookImportCheque(workbookid);
                    }
                    }
                }
                // Editing is turned off when the document's department or account is set but not
                // among the user's in this branch. A null reference skips that check.
                if (Record.Document.Cash_Department_Ref != null && !UserDepartments.ExistsUserDepartment(UserID, Record.Document.Cash_Department_Ref.Value, BranchID))
                {
                    ViewBag.CanEdit = false;
                }
                if (Record.Document.CashDtl_Account_Ref != null && !UserAccounts.ExistsUserAccount(UserID, Record.Document.CashDtl_Account_Ref.Value, BranchID))
                {
                    ViewBag.CanEdit = false;
                }
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return PartialView("~/Views/Branch/Document/Bank/WorkBook.cshtml", Record);
        }


        [Authorize(Roles = "Branch")]
        public RedirectResult WorkBookDelete(long ID = 0, string returnUrl = "")
        {
            // A returnUrl that is not local is replaced by the site root, so every redirect in
            // these actions stays on this site.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // Here the detail id is the first argument, so a detail tied to an accounting
                // document is kept.
                if (Acc_CashRel.ExistsAcc_CashRel(ID, null))
                {
                    TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }

                // The picture is removed before the row. MapDocumentFile returns null for a path
                // outside /Files/, and File.Exists(null) is false, so such a file is left alone.
                Csh_CashDtl Record = Csh_CashDtl.SelectCsh_CashDtl(ID);
                string PictureFile = MapDocumentFile(Record.CashDtl_Picture);
                if (System.IO.File.Exists(PictureFile))
                {
                    System.IO.File.Delete(PictureFile);
                }
                Csh_CashDtl.DeleteCsh_CashDtl(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }


        [Authorize(Roles = "Branch")]
        public RedirectResult WorkBookRegister(string CashDtl_ID = "0", string CashDtl_Cash_Ref = "0", string CashDtl_WorkBook_Ref = "0", string CashDtl_Account_Ref = "0", string CashDtl_Transfer_Customer_Ref = "0", string CashDtl_Transfer_ChargePlace_Ref = "0", string CashDtl_Date = "", string OldPicture = "", HttpPostedFileBase CashDtl_Picture = null, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // The check uses the parent document id, so no detail of a linked document can be
                // added or changed. A non-numeric id throws and is reported through TempData.
                if (Acc_CashRel.ExistsAcc_CashRel(null, long.Parse(CashDtl_Cash_Ref)))
                {
                    TempData["Error"] = "امکان ثبت یا ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }
                Csh_CashDtl Record = new Csh_CashDtl();
                // An id of "0" means a new row; otherwise the stored row is loaded and edited in
                // place. Fields below sent as "0" therefore keep their stored values rather than
                // being cleared.
                if (CashDtl_ID != "0")
                {
                    Record = Csh_CashDtl.SelectCsh_CashDtl(long.Parse(CashDtl_ID));
                }
                Record.CashDtl_Cash_Ref = long.Parse(CashDtl_Cash_Ref);
                Record.CashDtl_WorkBook_Ref = long.Parse(CashDtl_WorkBook_Ref);
                if (CashDtl_Account_Ref != "0")
                {
                    Record.CashDtl_Account_Ref = long.Parse(CashDtl_Account_Ref);
                }
                if (CashDtl_Transfer_Customer_Ref != "0")
                {
                    Record.CashDtl_Transfer_Customer_Ref = long.Parse(CashDtl_Transfer_Customer_Ref);
                }
                if (CashDtl_Transfer_ChargePlace_Ref != "0")
                {
                    Record.CashDtl_Transfer_ChargePlace_Ref = long.Parse(CashDtl_Transfer_ChargePlace_Ref);
                }
                // The date arrives as a Persian-calendar string and is converted before storing.
                Record.CashDtl_Date = GlobalFunctions.ConvertPersianDate(CashDtl_Date);
                // For workbook "10" the customer is copied from the parent document instead of
                // coming from the form.
                if (CashDtl_WorkBook_Ref == "10")
                {
                    Csh_Cash Cash = Csh_Cash.SelectCsh_Cash(long.Parse(CashDtl_Cash_Ref));
                    Record.CashDtl_Customer_Ref = Cash.Cash_Customer_Ref;
                }

                //پاک کردن فایل قدیمی
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(Record.CashDtl_Picture))
                {
                    // An empty OldPicture alongside a stored picture means the form dropped it, so
                    // the stored file is deleted. The field is then set to OldPicture, which is
                    // the value kept when no new upload follows.
                    string RecordFile = MapDocumentFile(Record.CashDtl_Picture);
                    if (System.IO.File.Exists(RecordFile))
                    {
                        System.IO.File.Delete(RecordFile);
                    }
                }
                Record.CashDtl_Picture = OldPicture;

                //آپلود فایل جدید
                if (CashDtl_Picture != null)
                {
                    long BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(SolmedexCookie["BranchID"]))
                        {
                            BranchID = long.Parse(SolmedexCookie["BranchID"]);
                        }
                    }
                    Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                    // The branch limit is in megabytes, at 1048576 bytes each, so a limit of 5
                    // allows 5,242,880 bytes.
                    if (CashDtl_Picture.ContentLength > (Branch.Branch_MaxUploadSize * 1048576))
                    {
                        TempData["Error"] = "حجم فایل " + CashDtl_Picture.FileName + " از " + Branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect(returnUrl);
                    }

                    // Uploads go into a year/month/day folder under /Files, with month and day
                    // zero-padded to two digits. The folder is created before the extension check
                    // runs.
                    string Path = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string FilePath = "/Files/" + Path;
                    if (!Directory.Exists(Server.MapPath(FilePath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(FilePath));
                    }
                    string Extension = (System.IO.Path.GetExtension(CashDtl_Picture.FileName) ?? "").ToLowerInvariant();
                    // Only these image and PDF extensions pass, compared in lower case. "scan.PDF"
                    // is accepted, and a name with no extension is rejected.
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }.Contains(Extension))
                    {
                        TempData["Error"] = "فرمت فایل " + CashDtl_Picture.FileName + " مجاز نیست";
                        return Redirect(returnUrl);
                    }
                    // The file name is built from the current time down to the millisecond. The
                    // database keeps the path relative to /Files/.
                    string file = "CashDetails" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Extension;
                    CashDtl_Picture.SaveAs(Server.MapPath(FilePath + "/" + file));
                    Record.CashDtl_Picture = Path + "/" + file;

                    //پاک کردن فایل قدیمی
                    string OldFile = MapDocumentFile(OldPicture);
                    // The previous file is deleted only after the new one has been saved.
                    if (System.IO.File.Exists(OldFile))
                    {
                        System.IO.File.Delete(OldFile);
                    }
                }

                if (CashDtl_ID == "0")
                {
                    // A new row goes after the document's highest existing row; a maximum of 3
                    // gives row 4.
                    Record.CashDtl_Row = Csh_CashDtl.SelectCsh_CashDtlMaxRow(long.Parse(CashDtl_Cash_Ref)) + 1;
                    Csh_CashDtl.InsertCsh_CashDtl(ref Record);
                }
                else
                {
                    Csh_CashDtl.UpdateCsh_CashDtl(Record);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }


        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // CanDeleteCsh_Cash returns blocking reasons as text, and an empty result allows
                // deletion. Otherwise dashes and spaces at either end are trimmed before the text
                // is shown.
                string errors = Csh_Cash.CanDeleteCsh_Cash(ID);
                if (!string.IsNullOrEmpty(errors))
                {
                    TempData["Error"] = errors.Trim('-', ' ');
                }
                else
                {
                    Csh_Cash Record = Csh_Cash.SelectCsh_Cash(ID);
                    List<CashDetails> DetailsList = CashDetails.SelectAllCashDetails(ID, null);
                    // Deletion is refused when the document has more than one detail row. A single
                    // remaining row has its picture removed along with the document.
                    if (DetailsList.ToList().Count > 1)
                    {
                        TempData["Error"] = "ابتدا عملکرد ها را حذف کنید";
                        return Redirect(returnUrl);
                    }

                    // The document's picture and each detail picture are deleted from disk before
                    // the database delete runs.
                    string CashFile = MapDocumentFile(Record.Cash_Picture);
                    if (System.IO.File.Exists(CashFile))
                    {
                        System.IO.File.Delete(CashFile);
                    }

                    foreach (CashDetails details in DetailsList)
                    {
                        string DetailsFile = MapDocumentFile(details.CashDtl_Picture);
                        if (System.IO.File.Exists(DetailsFile))
                        {
                            System.IO.File.Delete(DetailsFile);
                        }
                    }
                    Csh_Cash.DeleteCsh_Cash(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }

        private string MapDocumentFile(string relativePath)
        {
            // The root is normalized and given a trailing separator, so a sibling folder such as
            // /FilesOld does not pass the prefix test.
            string root = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves any .. segments before the check, so a path leading outside
            // /Files/, such as ../web.config, yields null. The comparison ignores case.
            string full = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Cancel(long ID = 0, bool Cash_Cancel = false, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // Cancelling is blocked once the document has an accounting link; the archive and
                // confirm actions below have no such check.
                if (Acc_CashRel.ExistsAcc_CashRel(null, ID))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }
                // The Cash_Cancel flag is passed through as sent, so this one action both sets and
                // clears the cancelled state.
                Csh_Cash.Cancel_Cash(ID, Cash_Cancel);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Archive(long ID = 0, bool Cash_Archive = false, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // The archive flag is passed through unchanged, and the outcome is reported
                // through TempData like the other actions.
                Csh_Cash.Archive_Cash(ID, Cash_Archive);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Confirm(long ID = 0, bool Cash_Confirmed = false, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // The confirmation flag is passed through as sent; any exception becomes the
                // TempData error before the redirect.
                Csh_Cash.Confirm_Cash(ID, Cash_Confirmed);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception x)
            {
                TempData["Error"] = x.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
    }
}
