/*
 * Handles the branch-role pages for stock documents, the year-to-year stock carry-over and orders
 * placed with the company's default branch. Each action reads the branch, year, user and company
 * ids from the encrypted "Solmedex" cookie, and any id whose cookie or key is missing stays 0.
 * Stock lines are added to a header document that is created on the first line, and writes to an
 * existing document or line are refused unless its branch matches the cookie's branch.
 * TransferRegister rebuilds the next year's opening stock document for every storage of the branch
 * from the current year's remaining quantities. Failures are caught, their message is put in
 * TempData["Error"], and the action redirects or renders its view as usual.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web.Mvc;
using QuameTia;
using System.Runtime.Serialization.Json;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    //فاکتور های شعبه «فاکتور و درخواست ها»
    public partial class BranchInvoiceController : Controller
    {
        /// <summary>
        /// Only a local URL is used as the redirect target. Anything else, including the empty
        /// default, sends the user to /Branch/Result instead.
        /// </summary>
        private String LocalReturnUrl(String returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Result";
        }

        //سند از شعبه کاربر است
        private bool IsBranchDocument(long documentID)
        {
            // Without the cookie or its BranchID key, the id stays 0, so only a document whose
            // branch ref is 0 passes the check.
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(cookie["BranchID"]);
                }
            }
            // The document's stored branch ref is compared with the cookie's branch. This is the
            // ownership rule used before every stock write and delete below.
            return Str_Document.SelectStr_Document(documentID).Document_Branch_Ref == BranchID;
        }

        //موجودی
        //ثبت موجودی
        [Authorize(Roles = "Branch")]
        public RedirectResult StockRegister(String DocumentDtl_ID = "0", String DocumentDtl_Document_Ref = "0", String DocumentDtl_Storage_Ref = "0", String DocumentDtl_Stuff_Ref = "0", String DocumentDtl_Count = "0", String DocumentDtl_UnitPrice = "0", String returnUrl = "")
        {
            try
            {
                // A non-numeric value makes Int64.Parse throw. The catch below turns that into the
                // error message.
                var DocumentID = Int64.Parse(DocumentDtl_Document_Ref);
                // Two ownership checks run before any write. An existing header must belong to the
                // branch, and when an existing line is edited, the document that line currently
                // points to must belong to it too. A new line on a new document ("0" and "0")
                // skips both checks.
                if ((DocumentID != 0 && !IsBranchDocument(DocumentID)) || (DocumentDtl_ID != "0" && !IsBranchDocument(Str_DocumentDtl.SelectStr_DocumentDtl(Int64.Parse(DocumentDtl_ID)).DocumentDtl_Document_Ref)))
                {
                    throw new Exception("دسترسی غیر مجاز");
                }
                // A document ref of 0 means this is the first line, so a header document is
                // created first and its new id is used for the line.
                if (DocumentID == 0)
                {
                    long YearID = 0, UserID = 0, BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["YearID"]))
                        {
                            YearID = Int64.Parse(cookie["YearID"]);
                        }
                        if (!string.IsNullOrEmpty(cookie["UserID"]))
                        {
                            UserID = Int64.Parse(cookie["UserID"]);
                        }
                        if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        {
                            BranchID = Int64.Parse(cookie["BranchID"]);
                        }
                    }

                    var year = Pub_Year.SelectPub_Year(YearID);
                    // Both comparisons are strict, so the current time must fall strictly after
                    // the year's begin date and strictly before its end date. On failure the
                    // method returns early, and neither a header nor a line is written.
                    if (year.Year_BeginDate >= DateTime.Now || year.Year_EndDate <= DateTime.Now)
                    {
                        TempData["Error"] = "تاریخ ثبت در بازه تعریف شده سال مالی قرار ندارد";
                        return Redirect(LocalReturnUrl(returnUrl));
                    }

                    var stock = new Str_Document();
                    stock.Document_Year_Ref = YearID;
                    stock.Document_User_Ref = UserID;
                    stock.Document_Storage_Ref = Int64.Parse(DocumentDtl_Storage_Ref);
                    stock.Document_Branch_Ref = BranchID;

                    stock.Document_DocumentKind_Ref = 1;
                    stock.Document_Kind = 1;
                    stock.Document_Prepayment = 0;
                    stock.Document_Discount = 0;
                    stock.Document_Discount = decimal.Parse("0");
                    stock.Document_Date = (DateTime)DateTime.Now;
                    stock.Document_Description = "";
                    stock.Document_FNumber = 0;
                    stock.Document_Fare = decimal.Parse("0");
                    stock.Document_ReceiveType = 0;
                    stock.Document_ReceiveStatus = 0;
                    stock.Document_TrackingCode = "";
                    stock.Document_Cancel = false;
                    stock.Document_Archive = false;
                    stock.Document_Ok = true;
                    stock.Document_FromWeb = false;
                    // The new number is the current maximum for this year, branch and storage plus
                    // one. For example, a maximum of 14 gives 15.
                    stock.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(YearID, 1, BranchID, Int64.Parse(DocumentDtl_Storage_Ref)) + 1;
                    // The header is passed by ref, and the id it carries after the insert becomes
                    // the document ref of the detail line.
                    Str_Document.InsertStr_Document(ref stock);

                    DocumentID = stock.Document_ID;
                }


                var detSTR = new QuameTia.DocumentDetails();
                detSTR.DocumentDtl_ID = Int64.Parse(DocumentDtl_ID);
                detSTR.DocumentDtl_Document_Ref = DocumentID;
                detSTR.DocumentDtl_Storage_Ref = Int64.Parse(DocumentDtl_Storage_Ref);
                detSTR.DocumentDtl_Stuff_Ref = Int64.Parse(DocumentDtl_Stuff_Ref);
                // The count is parsed as a decimal and then converted to int. Convert.ToInt32
                // rounds to the nearest even number at .5, so "2.5" becomes 2 and "3.5" becomes 4.
                detSTR.DocumentDtl_Count = Convert.ToInt32(decimal.Parse(DocumentDtl_Count));
                detSTR.DocumentDtl_UnitPrice = decimal.Parse(DocumentDtl_UnitPrice);
                detSTR.DocumentDtl_Description = "";

                // The choice between insert and update tests the raw string "0", not its parsed
                // value.
                if (DocumentDtl_ID == "0")
                {
                    DocumentDetails.InsertStr_DocumentDtl(ref detSTR);
                }
                else
                {
                    DocumentDetails.UpdateStr_DocumentDtl(detSTR);
                }


                TempData["Message"] = "اطلاعات ثبت شد";

            }
            catch (Exception ex)
            {
                // Parse errors, the access-denied exception and data-layer failures all end here.
                // The header may already have been inserted when the line insert fails.
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        //حذف موجودی
        [Authorize(Roles = "Branch")]
        public RedirectResult StockDelete(long ID = 0, String returnUrl = "")
        {
            try
            {
                // The line is looked up first so that its document's branch can be checked before
                // anything is deleted.
                if (!IsBranchDocument(Str_DocumentDtl.SelectStr_DocumentDtl(ID).DocumentDtl_Document_Ref))
                {
                    throw new Exception("دسترسی غیر مجاز");
                }
                Str_DocumentDtl.DeleteStr_DocumentDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        //انتقال موجودی
        [Authorize(Roles = "Branch")]
        public ActionResult Transfer(long ID = 0)
        {
            // These defaults are set before the try, so the view still gets values if the year
            // lookup throws.
            ViewBag.CurrentYearID = 0;
            ViewBag.NextYearID = 0;
            try
            {
                long YearID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }

                var year = Pub_Year.SelectPub_Year(YearID);
                // The next year is found from the current year and the company id in the cookie.
                // Its id and number are shown alongside the current year's.
                var yearNext = Pub_Year.SelectPub_YearNext(YearID, CompanyID);

                ViewBag.CurrentYearID = YearID;
                ViewBag.NextYearID = yearNext.Year_ID;

                ViewBag.CurrentYearNo = year.Year_No;
                ViewBag.NextYearNo = yearNext.Year_No;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Stock/Transfer.cshtml");
        }

        //ثبت انتقال موجودی
        [Authorize(Roles = "Branch")]
        public RedirectResult TransferRegister(String CurrentYearID = "0", String NextYearID = "0")
        {
            try
            {
                long CompanyID = 0, BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                }

                // For each storage of the branch, the next year's first stock document is found or
                // created. Its lines are then cleared and refilled, so running the transfer again
                // replaces the earlier lines rather than adding to them.
                var storageList = Str_Storage.SelectAllStr_Storage(BranchID);
                foreach (var i in storageList)
                {
                    var storageID = i.Storage_ID;
                    // A Document_ID of 0 from the lookup is taken to mean that no such document
                    // exists yet in the next year.
                    var dcNextID = Str_Document.SelectStr_DocumentFirstStock(Int64.Parse(NextYearID), storageID).Document_ID;
                    if (dcNextID == 0)
                    {
                        var document = new Str_Document();
                        document.Document_Year_Ref = Int64.Parse(NextYearID);
                        document.Document_User_Ref = UserID;
                        document.Document_Storage_Ref = storageID;
                        document.Document_Branch_Ref = BranchID;
                        document.Document_DocumentKind_Ref = 1;
                        document.Document_Kind = 1;
                        document.Document_Prepayment = 0;
                        document.Document_Discount = 0;
                        document.Document_Discount = decimal.Parse("0");
                        document.Document_Date = (DateTime)DateTime.Now;
                        document.Document_Description = "";
                        document.Document_FNumber = 0;
                        document.Document_Fare = decimal.Parse("0");
                        document.Document_ReceiveType = 0;
                        document.Document_ReceiveStatus = 0;
                        document.Document_TrackingCode = "";
                        document.Document_Cancel = false;
                        document.Document_Archive = false;
                        document.Document_Ok = true;
                        document.Document_FromWeb = false;
                        document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(Int64.Parse(NextYearID), 1, BranchID, storageID) + 1;
                        Str_Document.InsertStr_Document(ref document);

                        dcNextID = document.Document_ID;
                    }

                    //مقادیر قبلی را حذف می کنیم
                    Str_DocumentDtl.DeleteAllStr_DocumentDtl(dcNextID);

                    // Page 1 with Int32.MaxValue rows asks for every stuff row of this storage in
                    // the current year, scoped by company and branch.
                    var stuffList = StuffStock.SelectAllStuffStock(1, Int32.MaxValue, CompanyID, Int64.Parse(CurrentYearID), BranchID, storageID);
                    foreach (var j in stuffList)
                    {
                        var detail = new QuameTia.DocumentDetails();
                        detail.DocumentDtl_ID = 0;
                        detail.DocumentDtl_Document_Ref = dcNextID;
                        detail.DocumentDtl_Storage_Ref = storageID;
                        detail.DocumentDtl_Stuff_Ref = j.Stuff_ID;
                        // Each stuff row's remaining quantity becomes the opening count, and the
                        // unit price is fixed at 0.
                        detail.DocumentDtl_Count = j.StuffRemaind;
                        detail.DocumentDtl_UnitPrice = 0;
                        detail.DocumentDtl_Description = "";
                        DocumentDetails.InsertStr_DocumentDtl(ref detail);
                    }

                    // The message is set inside the loop, so a branch with no storages finishes
                    // without any success message.
                    TempData["Message"] = "انتقال با موفقیت انجام شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect target is fixed here because no returnUrl is taken.
            return Redirect("/Branch/Result");
        }

        //درخواست‌ها(سفارش)
        //نمایش لیست درخواست
        [Authorize(Roles = "Branch")]
        public ActionResult Request1()
        {
            return View("~/Views/Branch/Invoice/Request/Index.cshtml");
        }
        //ثبت سفارش جدید
        [Authorize(Roles = "Branch")]
        public RedirectResult RequestRegister(String Order_ID = "0", String Order_Date = "", String Order_Description = "", String Order_Price = "0", String DetailsList = "[]", String DetailsDelete = "", String returnUrl = "")
        {
            try
            {
                long CompanyID = 0, BranchID = 0, YearID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                }

                // The posted order date is converted from a Persian date string before it is
                // compared with the year range.
                var date = GlobalFunctions.ConvertPersianDate(Order_Date);

                var year = Pub_Year.SelectPub_Year(YearID);
                // Unlike the stock check, these bounds are inclusive, so a date equal to the
                // year's begin or end date is accepted.
                if (year.Year_BeginDate > date || year.Year_EndDate < date)
                {
                    TempData["Error"] = "تاریخ ثبت در بازه تعریف شده سال مالی قرار ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }
                //قفل سال مالی
                if (year.Year_StorageEnd)
                {
                    TempData["Error"] = "امکان ثبت یا ویرایش به دلیل بسته شدن سال مالی وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }

                //مالیات
                var branch = Pub_Branch.SelectPub_BranchDefault(CompanyID);
                // The tax rate comes from the company's default branch. It is written onto every
                // detail line saved below.
                var tax = branch.Branch_Tax;
                // A request from the default branch itself is refused, because the order would
                // name that branch as both sides.
                if (branch.Branch_ID == BranchID)
                {
                    TempData["Error"] = "برای شعبه مرکزی امکان ثبت درخواست وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }
                var branchSales = Pub_Branch.SelectPub_Branch(BranchID);
                Str_Order modelOrder = new Str_Order();
                if (Order_ID != "0")
                {
                    modelOrder = Str_Order.SelectStr_Order(Int64.Parse(Order_ID));
                    // An existing order can only be edited by the branch whose customer ref it
                    // carries. Any other branch is redirected to /Branch/Default with the current
                    // path, and nothing is saved.
                    if (modelOrder.Order_Customer_Ref != branchSales.Branch_Customer_Ref.Value)
                    {
                        return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                    }
                }
                // The order is addressed to the default branch, and the requesting branch appears
                // only through its customer ref. If Branch_Customer_Ref has no value, reading
                // .Value throws and the catch reports the error.
                modelOrder.Order_Branch_Ref = branch.Branch_ID;
                modelOrder.Order_Customer_Ref = branchSales.Branch_Customer_Ref.Value;
                modelOrder.Order_Year_Ref = YearID;
                modelOrder.Order_User_Ref = UserID;
                modelOrder.Order_Discount = 0;
                modelOrder.Order_Date = date;
                modelOrder.Order_Description = Order_Description;
                modelOrder.Order_Fare = 0;
                if (Order_ID != "0")
                {
                    Str_Order.UpdateStr_Order(modelOrder);
                }
                else
                {
                    // These flags are set only on new orders. An update keeps whatever values were
                    // loaded from the stored order.
                    modelOrder.Order_Cancel = false;
                    modelOrder.Order_Archive = false;
                    modelOrder.Order_Ok = false;
                    // Order numbers run per year and per default branch, as the current maximum
                    // plus one.
                    modelOrder.Order_Number = Str_Order.SelectStr_OrderMaxNumber(YearID, branch.Branch_ID) + 1;
                    Str_Order.InsertStr_Order(ref modelOrder);
                }


                // DetailsList is a JSON array of OrderDetails, and the default "[]" saves no
                // lines. Each item's isNew flag decides whether it is inserted or updated.
                using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DetailsList)))
                {
                    var ser = new DataContractJsonSerializer(typeof(List<OrderDetails>));
                    var listDetails = ser.ReadObject(ms) as List<OrderDetails>;
                    foreach (OrderDetails item in listDetails)
                    {
                        var modelDetail = item;
                        // The posted line is re-pointed at this order's id and given the default
                        // branch's tax, overwriting whatever the client sent for those two fields.
                        modelDetail.OrderDtl_Order_Ref = modelOrder.Order_ID;
                        modelDetail.OrderDtl_AddedTax = tax;
                        if (item.isNew)
                        {
                            OrderDetails.InsertStr_OrderDtl(ref modelDetail);
                        }
                        else
                        {
                            OrderDetails.UpdateStr_OrderDtl(modelDetail);
                        }
                    }
                    ms.Close();
                }
                //حذف جزئیات

                if (!String.IsNullOrEmpty(DetailsDelete))
                {
                    // DetailsDelete is a comma-separated list of line ids, and each id is deleted
                    // only when CanDeleteStr_OrderDtl allows it. A non-numeric entry throws after
                    // the header and the posted lines have already been saved.
                    foreach (var item in DetailsDelete.Split(','))
                    {
                        if (Str_OrderDtl.CanDeleteStr_OrderDtl(Int64.Parse(item)))
                        {
                            Str_OrderDtl.DeleteStr_OrderDtl(Int64.Parse(item));
                        }
                    }

                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                // The order id is passed on through TempData so that the next page can find the
                // order.
                TempData["OrderID"] = modelOrder.Order_ID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }


        //ویرایش درخواست
        [Authorize(Roles = "Branch")]
        public ActionResult RequestUpdate(long ID = 0)
        {
            // The model is created before the try, so an empty model is rendered when a lookup
            // throws.
            var result = new BranchEditOrderModel();
            ViewBag.CustomerName = "";
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }
                var model = Pub_Branch.SelectPub_Branch(BranchID);
                result.Order = Str_Order.SelectStr_Order(ID);
                // This is the same ownership rule as in RequestRegister. An order whose customer
                // ref differs from the branch's customer ref is not shown.
                if (result.Order.Order_Customer_Ref != model.Branch_Customer_Ref.Value)
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }
                // The detail lines are loaded with the route id, which the check above has already
                // tied to this branch.
                result.OrderDetailList = OrderDetails.SelectAllOrderDetails(ID);
                result.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Request/Update.cshtml", result);
        }
    }
}
