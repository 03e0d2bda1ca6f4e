/*
 * Shows and edits an existing branch invoice (a Str_Document) and its item rows. Update builds the
 * full edit page, and Detail renders the item list as a partial view. DetailRegister and
 * DetailDelete change single rows and then redirect. Each action takes BranchID from the
 * "Solmedex" cookie and refuses a document whose Document_Branch_Ref is another branch, either by
 * redirecting or by throwing an exception that is reported through TempData["Error"].
 * ViewBag.CanUpdate is turned off when the financial year is closed or an accounting record is
 * linked to the invoice.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        #region فاکتور - ویرایش

        /// <summary>
        /// ViewBag values get defaults before the try, so the view can render even when loading
        /// fails part-way. A closed year (Year_StorageEnd) and an existing Acc_InvoiceRel each only
        /// set CanUpdate to false; the document is still loaded and shown.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Update(long ID = 0)
        {
            BranchInvoiceUpdateModel model = new BranchInvoiceUpdateModel();
            ViewBag.CustomerName = "";
            ViewBag.IsPurchase = false;
            ViewBag.InvoiceKind = "";
            ViewBag.Tax = 0;
            ViewBag.CanUpdate = true;

            try
            {
                long BranchID = 0, CompanyID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                }

                if (Pub_Year.SelectPub_Year(YearID).Year_StorageEnd)
                {
                    TempData["Error"] = "امکان ویرایش به دلیل بسته شدن سال مالی وجود ندارد";
                    ViewBag.CanUpdate = false;
                }

                model.Document = Str_Document.SelectStr_Document(ID);

                // A document from another branch redirects to the branch default page before any
                // detail, account or customer data is loaded.
                if (model.Document.Document_Branch_Ref != BranchID)
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }

                model.DocumentDetailList = DocumentDetails.SelectAllDocumentDetails(ID);

                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID,false);
                // Accounts are filtered by the signed-in user's name as well as by company and
                // branch.
                model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);

                // Document_Customer_Ref.Value throws when the document has no customer; the catch
                // then leaves CustomerName empty and keeps whatever model parts were set before
                // this line.
                Pub_Customer cus = Pub_Customer.SelectPub_Customer(string.Empty, null, model.Document.Document_Customer_Ref.Value, null);
                ViewBag.CustomerName = cus.Customer_FName + " " + cus.Customer_LName;

                // Any non-zero Document_Kind counts as a purchase.
                ViewBag.IsPurchase = model.Document.Document_Kind != 0;

                // Only kinds 3, 9 and 5 get a label; any other kind leaves InvoiceKind as the
                // empty string.
                switch (model.Document.Document_DocumentKind_Ref)
                {
                    case 3:
                        ViewBag.InvoiceKind = "فروش";
                        break;
                    case 9:
                        ViewBag.InvoiceKind = "خرید";
                        break;
                    case 5:
                        ViewBag.InvoiceKind = "مرجوعی";
                        break;
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                // The tax here comes from the current branch, whereas RequestRegister uses the
                // default branch's rate.
                ViewBag.Tax = branch.Branch_Tax;

                // This check runs last, so its message replaces the closed-year message in
                // TempData["Error"] when both apply.
                if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(ID))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    ViewBag.CanUpdate = false;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Invoice/Update.cshtml", model);
        }

        /// <summary>
        /// The ownership test applies only when the document exists (Document_ID &gt; 0). For a
        /// missing document the detail lookup still runs with the given ID, and DocumentKind stays
        /// 0. A document from another branch throws, so the partial view gets an empty list and the
        /// error goes to TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Detail(long ID = 0)
        {
            List<DocumentDetails> model = new List<DocumentDetails>();
            ViewBag.DocumentID = ID;
            ViewBag.DocumentKind = 0;
            ViewBag.CanUpdate = true;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                var doc = Str_Document.SelectStr_Document(ID);
                if (doc.Document_ID > 0 && doc.Document_Branch_Ref != BranchID)
                {
                    throw new Exception("دسترسی غیر مجاز");
                }
                model = DocumentDetails.SelectAllDocumentDetails(ID);
                if (doc.Document_ID > 0)
                {
                    ViewBag.DocumentKind = doc.Document_DocumentKind_Ref;
                }
                if (Acc_InvoiceRel.ExistsAcc_InvoiceRel(ID))
                {
                    ViewBag.CanUpdate = false;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Details.cshtml", model);
        }

        /// <summary>
        /// Adds or edits one invoice row: DocumentDtl_ID "0" inserts and any other value updates.
        /// The YearID from the cookie is passed to both the insert and the update. The redirect
        /// always goes to the detail page of DocumentDtl_Document_Ref, whether the save succeeded
        /// or failed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailRegister(
            string DocumentDtl_ID = "0",
            string DocumentDtl_Document_Ref = "0",
            string DocumentDtl_Storage_Ref = "0",
            string DocumentDtl_Stuff_Ref = "0",
            string DocumentDtl_UnitPrice = "0",
            string DocumentDtl_Discount = "0",
            string DocumentDtl_Count = "0",
            string DocumentDtl_AddedTax = "0",
            string DocumentDtl_Description = "")
        {
            try
            {
                long YearID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                // For an existing row, both the document it currently belongs to and the target
                // document must belong to this branch, so a row can neither be taken from nor
                // moved into another branch's invoice. For a new row only the target document is
                // checked.
                if ((DocumentDtl_ID != "0" && Str_Document.SelectStr_Document(Str_DocumentDtl.SelectStr_DocumentDtl(long.Parse(DocumentDtl_ID)).DocumentDtl_Document_Ref).Document_Branch_Ref != BranchID)
                    || Str_Document.SelectStr_Document(long.Parse(DocumentDtl_Document_Ref)).Document_Branch_Ref != BranchID)
                {
                    throw new Exception("دسترسی غیر مجاز");
                }

                // Fields not assigned below keep whatever this lookup returned; for ID "0" the
                // same object is then inserted.
                DocumentDetails model = DocumentDetails.SelectDocumentDetails(long.Parse(DocumentDtl_ID));

                model.DocumentDtl_Document_Ref = long.Parse(DocumentDtl_Document_Ref);
                model.DocumentDtl_Storage_Ref = long.Parse(DocumentDtl_Storage_Ref);
                model.DocumentDtl_Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);
                model.DocumentDtl_UnitPrice = decimal.Parse(DocumentDtl_UnitPrice);
                model.DocumentDtl_Discount = decimal.Parse(DocumentDtl_Discount);
                // Count and AddedTax go through int.Parse, so decimal text such as "2.5" throws
                // here, unlike StockRegister, which rounds it.
                model.DocumentDtl_Count = int.Parse(DocumentDtl_Count);
                model.DocumentDtl_AddedTax = int.Parse(DocumentDtl_AddedTax);
                model.DocumentDtl_Description = DocumentDtl_Description;

                if (DocumentDtl_ID == "0")
                {
                    DocumentDetails.InsertStr_DocumentDtl(ref model, YearID);
                }
                else
                {
                    DocumentDetails.UpdateStr_DocumentDtl(model, YearID);
                }

                TempData["Message"] = "کالا ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Invoice/Detail/" + DocumentDtl_Document_Ref);
        }

        /// <summary>
        /// Deletes one invoice row after checking that its document belongs to this branch, then
        /// returns to returnUrl when it is local, otherwise to "/Branch/Invoice".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DetailDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long YearID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                long? YearID_Ref = null;
                Str_Document doc = Str_Document.SelectStr_Document(Str_DocumentDtl.SelectStr_DocumentDtl(ID).DocumentDtl_Document_Ref);
                if (doc.Document_Branch_Ref != BranchID)
                {
                    throw new Exception("دسترسی غیر مجاز");
                }
                // The year is passed to the delete only for documents whose Document_Kind is 1;
                // for every other kind the delete receives null.
                if (doc.Document_Kind == 1)
                {
                    YearID_Ref = YearID;
                }

                Str_DocumentDtl.DeleteStr_DocumentDtl(ID, YearID_Ref);
                TempData["Message"] = "کالا حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Invoice");
        }

        #endregion
    }
}
