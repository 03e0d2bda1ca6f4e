/*
 * Copies an existing stock document and its detail lines into a new document for the current
 * branch and a chosen storage, then links the source document to the copy. The company, branch,
 * year and user ids come from the decrypted "Solmedex" cookie and default to 0 when the cookie or
 * a key is missing. The current clock must fall inside the fiscal year and the year's storage must
 * still be open. The new document is inserted first so that its generated id can stamp each copied
 * detail and the source's back-reference. Any exception is stored in TempData, and the action
 * always ends with a redirect to returnUrl.
 */
using System;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using ClosedXML.Excel;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        /// <summary>
        /// A private field of the partial controller, so every part of BranchInvoiceController can
        /// read it.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public RedirectResult RequestPurchaseRegister(string Document_ID = "0", string Storage_ID= "0", string Document_Date = "", string Document_FNumber = "0", string returnUrl = "")
        {
            try
            {
                long companyId = 0, branchId = 0, yearId = 0, userId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authTicket["CompanyID"]))
                        companyId = long.Parse(authTicket["CompanyID"]);
                    if (!string.IsNullOrEmpty(authTicket["BranchID"]))
                        branchId = long.Parse(authTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(authTicket["YearID"]))
                        yearId = long.Parse(authTicket["YearID"]);
                    if (!string.IsNullOrEmpty(authTicket["UserID"]))
                        userId = long.Parse(authTicket["UserID"]);
                }

                var year = Pub_Year.SelectPub_Year(yearId);
                // Both comparisons are strict, so a request on exactly the year's begin or end
                // instant is rejected. The check uses the server's current time, not the posted
                // Document_Date.
                if (year.Year_BeginDate >= DateTime.Now || year.Year_EndDate <= DateTime.Now)
                {
                    TempData["Error"] = "تاریخ ثبت در بازه تعریف شده سال مالی قرار ندارد";
                    return Redirect(returnUrl);
                }
                else
                {
                    if (year.Year_StorageEnd)
                    {
                        TempData["Error"] = "امکان ثبت یا ویرایش به دلیل بسته شدن سال مالی وجود ندارد";
                        return Redirect(returnUrl);
                    }

                }

                var BranchDefault = Pub_Branch.SelectPub_BranchDefault(companyId);
                var document = Str_Document.SelectStr_Document(long.Parse(Document_ID));

                Str_Document myDocument = new Str_Document();
                myDocument.Document_Branch_Ref = branchId;
                myDocument.Document_Storage_Ref = long.Parse(Storage_ID);
                // The customer comes from the company's default branch, not from the source
                // document.
                myDocument.Document_Customer_Ref = BranchDefault.Branch_Customer_Ref;
                myDocument.Document_DocumentKind_Ref = 9;
                myDocument.Document_Year_Ref = yearId;
                myDocument.Document_User_Ref = userId;
                myDocument.Document_Kind = 1;
                myDocument.Document_Prepayment = 0;
                // Discounts, description, fare, receive fields and tracking code are carried over
                // unchanged from the source document.
                myDocument.Document_Discount = document.Document_Discount;
                myDocument.Document_PercDiscount = document.Document_PercDiscount;
                myDocument.Document_Date = GlobalFunctions.ConvertPersianDate(Document_Date);
                myDocument.Document_Description = document.Document_Description;
                myDocument.Document_FNumber = long.Parse(Document_FNumber);
                myDocument.Document_Fare = document.Document_Fare;
                myDocument.Document_ReceiveType = document.Document_ReceiveType;
                myDocument.Document_ReceiveStatus = document.Document_ReceiveStatus;
                myDocument.Document_TrackingCode = document.Document_TrackingCode;
                myDocument.Document_Cancel = false;
                myDocument.Document_Archive = true;
                myDocument.Document_Ok = true;
                myDocument.Document_FromWeb = false;
                // Numbering is scoped by year, document kind 9, branch and storage, which matches
                // the kind set on the new document. For example, if the highest existing number is
                // 41, the new document gets 42.
                myDocument.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(yearId, 9, branchId, long.Parse(Storage_ID)) + 1;

                // Passed by ref so that Document_ID is filled in after the insert. The detail rows
                // and the source's back-reference both depend on that id.
                Str_Document.InsertStr_Document(ref myDocument);

                var docs = DocumentDetails.SelectAllDocumentDetails(long.Parse(Document_ID));
                foreach (var doc in docs)
                {
                    DocumentDetails docDetails = new DocumentDetails();
                   docDetails.DocumentDtl_AddedTax = doc.DocumentDtl_AddedTax;
                   docDetails.DocumentDtl_Count = doc.DocumentDtl_Count;
                   docDetails.DocumentDtl_Description = doc.DocumentDtl_Description;
                   docDetails.DocumentDtl_Discount = doc.DocumentDtl_Discount;
                   docDetails.DocumentDtl_Document_Ref = myDocument.Document_ID;
                   // Each copied line is assigned to the target storage rather than keeping the
                   // source line's storage.
                   docDetails.DocumentDtl_Storage_Ref = long.Parse(Storage_ID);
                   docDetails.DocumentDtl_Stuff_Ref = doc.DocumentDtl_Stuff_Ref;
                   docDetails.DocumentDtl_UnitPrice = doc.DocumentDtl_UnitPrice;
                    DocumentDetails.InsertStr_DocumentDtl(ref docDetails);
                }

                // This runs only after every detail insert, so the source points at the copy only
                // once the copy is complete.
                document.Document_Document_Ref = myDocument.Document_ID;
                Str_Document.UpdateStr_Document(document);
                    
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect(returnUrl);
        }
    }
}
