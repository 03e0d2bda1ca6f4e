/*
 * Holds the save logic for payments and credits on a store document, plus the branch order
 * screens. RegisterPayment writes either a cash record (when a payment type is given) or a
 * customer credit entry through the same CashPaymentCredit object, and refuses edits once an
 * accounting link exists. OrderRegister saves an order header after checking that the date lies
 * inside the cookie's fiscal year and that the year's storage is still open. It then applies the
 * JSON detail rows and comma-separated deletions against the saved order's ID, so the header must
 * be stored first. The other actions load or change single orders and lines, each first checking
 * against the cookie's BranchID that the order belongs to the caller's branch.
 */
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Runtime.Serialization.Json;
using System.Text;
using ClosedXML.Excel;
using System.Data;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Export;
using System.Text.RegularExpressions;
using RaltaNia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {

        //پرداخت   
        //ثبت - ویرایش پرداخت یا اعتبار
        private bool RegisterPayment(long Payment_ID, long Payment_Document_Ref, decimal Payment_Price,
            DateTime Payment_Date, byte Payment_Kind,
            //اطلاعات مربوط به پرداخت
            long Cash_Number, long Cash_PaymentType_Ref, DateTime? Cash_ChequeDate, long Cash_Account_Ref,
            string Cash_BankName, string Cash_BranchName, string Cash_ChequeNumber, string Cash_RefferenceNumber,
            string Cash_Picture, string Cash_Description, long? Cash_Department_Ref, long? Cash_Term_Ref)
        {
            // sign is applied only to credit rows of kind 1, turning their amount negative. The
            // method returns false after putting the reason in TempData, and the caller sets its
            // success message only on true.
            int sign = -1;
            Str_Document.fncGetRemainDocument(Payment_Document_Ref);
            // All four IDs default to 0 when the cookie or one of its keys is missing.
            long Branch_ID = 0, Company_ID = 0, Year_ID = 0, User_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(CookieValue["CompanyID"]))
                    Company_ID = long.Parse(CookieValue["CompanyID"]);
                if (!string.IsNullOrEmpty(CookieValue["BranchID"]))
                    Branch_ID = long.Parse(CookieValue["BranchID"]);
                if (!string.IsNullOrEmpty(CookieValue["YearID"]))
                    Year_ID = long.Parse(CookieValue["YearID"]);
                if (!string.IsNullOrEmpty(CookieValue["UserID"]))
                    User_ID = long.Parse(CookieValue["UserID"]);
            }

            Str_Document objDocument = Str_Document.SelectStr_Document(Payment_Document_Ref);
            CashPaymentCredit objCashPayment = new CashPaymentCredit();
            // For an edit, the stored row is loaded so that its Cash_ID or Credit_ID, its previous
            // Payment_Price and any fields not set below carry over into the update.
            if (Payment_ID != 0)
                objCashPayment = CashPaymentCredit.SelectCashPaymentCredit(Payment_ID);

            // Kind 0 selects the charge place of account type ACCTYPE_IMPORT_CODING; any other
            // kind uses ACCTYPE_FREE_EXPORT_CODING.
            string ChargePlaceAccType = "ACCTYPE_FREE_EXPORT_CODING";
            if (Payment_Kind == 0)
                ChargePlaceAccType = "ACCTYPE_IMPORT_CODING";
            ChargePlaces objChargePlace = ChargePlaces.SelectChargePlaces(Company_ID, Branch_ID, ChargePlaceAccType);
            // A non-zero payment type writes a cash record, and 0 writes a customer credit entry.
            // For cash, a number of 0 becomes the branch's highest number for the year plus one
            // (41 gives 42). A given number must not be used by another cash record of the same
            // branch and year; the current Cash_ID (0 when new) is passed so the record doesn't
            // clash with itself.
            if (Cash_PaymentType_Ref != 0)//ثبت یا ویرایش در جدول پرداخت و واریز
            {
                //بررسی شماره سند واریزی به تنهایی چون دارای اطلاعات جداگانه از پرداخت و واریز دارد
                if (Cash_Number == 0)
                    objCashPayment.Cash_Number = Csh_Cash.SelectCsh_CashMaxNumber(Branch_ID, Year_ID) + 1;
                else if (Csh_Cash.ExistsCashNumber((objCashPayment.Cash_ID == null ? 0 : objCashPayment.Cash_ID.Value), Cash_Number, Branch_ID, Year_ID))
                {
                    TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                    return false;
                }
                else
                    objCashPayment.Cash_Number = Cash_Number;

                //مقادیر هر نوع سند فقط برای پرداخت یا واریز می یاد
                var PubPaymentType = Pub_PaymentType.SelectPub_PaymentType(Cash_PaymentType_Ref);
                // These cash fields are overwritten on insert and edit alike; blank Barat, For and
                // PayTo values and a zero wage are fixed here rather than taken from the form.
                objCashPayment.Cash_Branch_Ref = Branch_ID;
                objCashPayment.Cash_Account_Ref = Cash_Account_Ref;
                objCashPayment.Cash_Archive = true;
                objCashPayment.Cash_BankName = Cash_BankName;
                objCashPayment.Cash_BranchName = Cash_BranchName;
                objCashPayment.Cash_RefferenceNumber = Cash_RefferenceNumber;
                objCashPayment.Cash_ChequeNumber = Cash_ChequeNumber;
                // The cheque number is assigned just above, so this check sees the value being
                // saved, and the current Cash_ID keeps the record from matching its own cheque.
                Csh_Cash.CheckCashChequeNumber((objCashPayment.Cash_ID == null ? 0 : objCashPayment.Cash_ID.Value), Branch_ID, objCashPayment.Cash_ChequeNumber);
                objCashPayment.Cash_Cancel = false;
                objCashPayment.Cash_Picture = Cash_Picture;
                objCashPayment.Cash_ChequeDate = Cash_ChequeDate;
                objCashPayment.Cash_Date = Payment_Date;
                objCashPayment.Cash_Description = Cash_Description;
                objCashPayment.Cash_Barat = "";
                objCashPayment.Cash_For = "";
                objCashPayment.Cash_Kind = Payment_Kind;
                objCashPayment.Cash_PaymentType_Ref = Cash_PaymentType_Ref;
                objCashPayment.Cash_PayTo = "";
                objCashPayment.Cash_Price = Payment_Price;
                // Cash_Type comes from the chosen payment type record, not from the form.
                objCashPayment.Cash_Type = PubPaymentType.PaymentType_Type;
                objCashPayment.Cash_User_Ref = User_ID;
                objCashPayment.Cash_Wage = 0;
                objCashPayment.Payment_Document_Ref = Payment_Document_Ref;

                objCashPayment.Payment_IsReturn = false;
                objCashPayment.Payment_IsDue = false;

                objCashPayment.Cash_Department_Ref = Cash_Department_Ref;
                objCashPayment.Cash_Term_Ref = Cash_Term_Ref;

                // Only a new record gets a document number, registration time, customer, charge
                // place, year and zeroed account codes; an edit keeps the stored values of these.
                if (Payment_ID == 0)
                {
                    string strDocNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(Payment_Kind, Year_ID, Cash_Account_Ref);
                    if (!string.IsNullOrEmpty(strDocNumber))
                    {
                        // The next document number adds one to every digit run in the highest
                        // existing one and keeps other characters, so "A-99" becomes "A-100" and
                        // "12/7" becomes "13/8". With no previous number, the series starts at
                        // "1".
                        strDocNumber = Regex.Replace(strDocNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                    }
                    else
                    {
                        strDocNumber = "1";
                    }
                    objCashPayment.Cash_DocNumber = strDocNumber;
                    objCashPayment.Cash_RegDate = DateTime.Now;
                    objCashPayment.Cash_Customer_Ref = objDocument.Document_Customer_Ref;
                    objCashPayment.Cash_ChargePlace_Ref = objChargePlace.ChargePlace_ID;
                    objCashPayment.Cash_Year_Ref = Year_ID;

                    objCashPayment.Cash_Coll = 0;
                    objCashPayment.Cash_Moin = 0;
                    objCashPayment.Cash_Joz1 = 0;
                    objCashPayment.Cash_Joz2 = 0;
                    objCashPayment.Cash_Joz3 = 0;
                    objCashPayment.Cash_Joz4 = 0;
                    objCashPayment.Cash_Joz5 = 0;
                    objCashPayment.Cash_PayTo_Coll = 0;
                    objCashPayment.Cash_PayTo_Moin = 0;
                    objCashPayment.Cash_PayTo_Joz1 = 0;
                    objCashPayment.Cash_PayTo_Joz2 = 0;
                    objCashPayment.Cash_PayTo_Joz3 = 0;
                    objCashPayment.Cash_PayTo_Joz4 = 0;
                    objCashPayment.Cash_PayTo_Joz5 = 0;

                    CashPaymentCredit.InsertCashPaymentDocument(ref objCashPayment);
                }
                else
                {
                    // An existing cash record that is linked to an accounting voucher can no
                    // longer be edited.
                    if (Acc_CashRel.ExistsAcc_CashRel(null, objCashPayment.Cash_ID))
                    {
                        TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                        return false;
                    }

                    CashPaymentCredit.UpdateCashPayment(objCashPayment);
                }
            }
            else//ثبت یا ویرایش در جدول اعتبار یا بدهی
            {
                // For kind 1, the customer's credit must cover the increase over the amount
                // already recorded: with 500 available, a previous amount of 200 and a new amount
                // of 600, 400 is needed and the check passes. Document_Customer_Ref.Value throws
                // if the document has no customer.
                if (Payment_Kind == 1)
                {
                    if (Csh_Credit.fncGetCustomerCredit(objDocument.Document_Customer_Ref.Value, Branch_ID) < (Payment_Price - objCashPayment.Payment_Price))
                    {
                        TempData["Error"] = "اعتبار کافی نیست";
                        return false;
                    }
                }

                objCashPayment.Credit_Branch_Ref = Branch_ID;
                objCashPayment.Credit_Customer_Ref = objDocument.Document_Customer_Ref;
                objCashPayment.Credit_Price = Payment_Price;
                // Kind 1 amounts are stored negative through sign, so 250 becomes -250; other
                // kinds stay positive.
                if (Payment_Kind == 1)//اگر دریافت بود مبلغ تفریق می گردد
                    objCashPayment.Credit_Price *= sign;
                objCashPayment.Credit_Date = Payment_Date;
                objCashPayment.Credit_Department_Ref = Cash_Department_Ref;
                objCashPayment.Credit_Term_Ref = Cash_Term_Ref;
                objCashPayment.Credit_Year_Ref = Year_ID;
                // Unlike the cash branch, where the charge place is set only on insert, here it is
                // written on both insert and edit.
                objCashPayment.Credit_ChargePlace_Ref = objChargePlace.ChargePlace_ID;
                objCashPayment.Credit_User_Ref = User_ID;
                objCashPayment.Credit_Description = Cash_Description;
                objCashPayment.Payment_Document_Ref = Payment_Document_Ref;
                objCashPayment.Payment_IsReturn = false;
                objCashPayment.Payment_IsDue = false;
                if (Payment_ID == 0)
                {
                    CashPaymentCredit.InsertCreditPaymentDocument(ref objCashPayment);
                }
                else
                {
                    // The edit is refused once an accounting link exists for this credit row.
                    if (Acc_CreditRel.ExistsAcc_CreditRel(objCashPayment.Credit_ID.Value))
                    {
                        TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                        return false;
                    }

                    CashPaymentCredit.UpdateCreditPayment(objCashPayment);
                }
            }
            return true;
        }

        //سفارش
        [Authorize(Roles = "Branch")]
        public ActionResult Order()
        {
            return View("~/Views/Branch/Invoice/Order/Index.cshtml");
        }

        /// <summary>
        /// Parsing happens inside the try, so bad input ends in a TempData error. If a detail row
        /// fails after the header is stored, the header stays saved.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OrderRegister(string Order_ID = "0", string Order_Customer_Ref = "0", string Order_Department_Ref = "0", string Order_Term_Ref = "0",
            string Order_Discount = "0", string Order_PercDiscount = "0", string Order_Date = "", string Order_Description = "", string Order_Fare = "0",
            string Order_Price = "0", //قیمت ها از دیتیل ها جمع و ثبت می گردند
            string DetailsList = "[]", string DetailsDelete = "", string returnUrl = "")
        {
            try
            {
                // The branch, year and user IDs default to 0 without the cookie or its keys.
                long Branch_ID = 0, Year_ID = 0, User_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieValue["BranchID"]))
                        Branch_ID = long.Parse(CookieValue["BranchID"]);
                    if (!string.IsNullOrEmpty(CookieValue["YearID"]))
                        Year_ID = long.Parse(CookieValue["YearID"]);
                    if (!string.IsNullOrEmpty(CookieValue["UserID"]))
                        User_ID = long.Parse(CookieValue["UserID"]);
                }

                // The order date must fall between the year's begin and end dates inclusive; a
                // date equal to either bound passes.
                DateTime OrderDate = GlobalFunctions.ConvertPersianDate(Order_Date);
                Pub_Year yearRecord = Pub_Year.SelectPub_Year(Year_ID);
                if (yearRecord.Year_BeginDate > OrderDate || yearRecord.Year_EndDate < OrderDate)
                {
                    TempData["Error"] = "تاریخ ثبت در بازه تعریف شده سال مالی قرار ندارد";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
                }

                // Once Year_StorageEnd is true, the year is closed to both new and edited orders.
                if (yearRecord.Year_StorageEnd == true)
                {
                    TempData["Error"] = "امکان ثبت یا ویرایش به دلیل بسته شدن سال مالی وجود ندارد";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
                }

                // The branch tax rate is read once and stamped on every detail row saved from
                // DetailsList.
                int Tax = Pub_Branch.SelectPub_Branch(Branch_ID).Branch_Tax;
                Str_Order objOrder = new Str_Order();
                // An existing order must belong to the cookie's branch; otherwise the user is sent
                // to the branch default page with the current path as returnUrl, and nothing is
                // saved.
                if (Order_ID != "0")
                {
                    objOrder = Str_Order.SelectStr_Order(long.Parse(Order_ID));
                    if (objOrder.Order_Branch_Ref != Branch_ID)
                    {
                        return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                    }
                }

                // These fields are set on insert and edit alike, so an edited order takes the
                // current user and year.
                objOrder.Order_Branch_Ref = Branch_ID;
                objOrder.Order_Customer_Ref = long.Parse(Order_Customer_Ref);
                objOrder.Order_Year_Ref = Year_ID;
                objOrder.Order_User_Ref = User_ID;
                // A "0" department or term clears the reference to null.
                if (Order_Department_Ref == "0")
                    objOrder.Order_Department_Ref = null;
                else
                    objOrder.Order_Department_Ref = long.Parse(Order_Department_Ref);

                if (Order_Term_Ref == "0")
                    objOrder.Order_Term_Ref = null;
                else
                    objOrder.Order_Term_Ref = long.Parse(Order_Term_Ref);

                objOrder.Order_PercDiscount = int.Parse(Order_PercDiscount);
                objOrder.Order_Discount = decimal.Parse(Order_Discount);
                objOrder.Order_Date = OrderDate;
                objOrder.Order_Description = Order_Description;
                objOrder.Order_Fare = decimal.Parse(Order_Fare);
                if (Order_ID != "0")
                {
                    Str_Order.UpdateStr_Order(objOrder);
                }
                else
                {
                    // Only new orders get the open flags and the next number, which is the
                    // branch's highest for the year plus one (17 gives 18).
                    objOrder.Order_Cancel = false;
                    objOrder.Order_Archive = false;
                    objOrder.Order_Ok = false;
                    objOrder.Order_Number = Str_Order.SelectStr_OrderMaxNumber(Year_ID, Branch_ID) + 1;
                    // The header is stored before the details because each detail row below takes
                    // objOrder.Order_ID.
                    Str_Order.InsertStr_Order(ref objOrder);
                }


                // Each posted row is attached to this order and given the branch tax; isNew
                // chooses between insert and update, using whatever row ID the client sent.
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(DetailsList));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<OrderDetails>));
                var DetailsNewList = ser.ReadObject(ms) as List<OrderDetails>;
                foreach (var itemDetail in DetailsNewList)
                {
                    OrderDetails objOrderDtl = itemDetail;
                    objOrderDtl.OrderDtl_Order_Ref = objOrder.Order_ID;
                    objOrderDtl.OrderDtl_AddedTax = Tax;
                    if (itemDetail.isNew)
                    {
                        OrderDetails.InsertStr_OrderDtl(ref objOrderDtl);
                    }
                    else
                    {
                        OrderDetails.UpdateStr_OrderDtl(objOrderDtl);
                    }
                }
                ms.Close();
                if (!string.IsNullOrEmpty(DetailsDelete))
                {
                    // A deletion ID is applied only if that line belongs to this order and
                    // CanDeleteStr_OrderDtl allows it; other IDs are skipped with no error.
                    foreach (var itemDetail in DetailsDelete.Split(','))
                    {
                        if (OrderDetails.SelectOrderDetails(long.Parse(itemDetail)).OrderDtl_Order_Ref == objOrder.Order_ID && Str_OrderDtl.CanDeleteStr_OrderDtl(long.Parse(itemDetail)))
                        {
                            Str_OrderDtl.DeleteStr_OrderDtl(long.Parse(itemDetail));
                        }
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
                // The saved order's ID is handed to the next request through TempData.
                TempData["OrderID"] = objOrder.Order_ID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult OrderUpdate(long ID = 0)
        {

            // The model and an empty customer name are set before the try, so the view renders
            // even when a lookup throws.
            BranchEditOrderModel objModel = new BranchEditOrderModel();
            ViewBag.CustomerName = "";
            try
            {
                long Branch_ID = 0, Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieValue["CompanyID"]))
                        Company_ID = long.Parse(CookieValue["CompanyID"]);
                    if (!string.IsNullOrEmpty(CookieValue["BranchID"]))
                        Branch_ID = long.Parse(CookieValue["BranchID"]);
                }

                objModel.Order = Str_Order.SelectStr_Order(ID);
                // An order from another branch redirects to the branch default page instead of
                // showing the edit view.
                if (objModel.Order.Order_Branch_Ref != Branch_ID)
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }

                // Loads the report choices for the cookie's company and branch.
                objModel.ReportList = Pub_Report.SelectAllPub_Report(Company_ID, Branch_ID, null, true);

                // The customer name shown on the page is first name and last name joined by a
                // space.
                var customerRecord = Pub_Customer.SelectPub_Customer(string.Empty, Customer_ID: objModel.Order.Order_Customer_Ref);
                ViewBag.CustomerName = customerRecord.Customer_FName + " " + customerRecord.Customer_LName;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Invoice/Order/Update.cshtml", objModel);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult OrderDetail(long ID = 0)
        {
            // Starts with an empty list, so the partial still renders when the query throws.
            List<OrderDetails> objList = new List<OrderDetails>();
            ViewBag.OrderID = ID;
            try
            {
                objList = OrderDetails.SelectAllOrderDetails(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Order/Details.cshtml", objList);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult OrderDetailRegister(string OrderDtl_ID = "0", string OrderDtl_Order_Ref = "0", string OrderDtl_Stuff_Ref = "0", string OrderDtl_UnitPrice = "0",
            string OrderDtl_Discount = "0", string OrderDtl_Count = "0", string OrderDtl_Description = "")
        {
            try
            {
                OrderDetails objOrderDetails = OrderDetails.SelectOrderDetails(long.Parse(OrderDtl_ID));
                // For an edit, both the order the line belongs to now and the target order must be
                // in the caller's branch; for a new line, only the target order is checked. Either
                // failure redirects to the branch default page.
                if ((OrderDtl_ID != "0" && !OrderBranchOwned(Convert.ToInt64(objOrderDetails.OrderDtl_Order_Ref))) || !OrderBranchOwned(long.Parse(OrderDtl_Order_Ref)))
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }
                objOrderDetails.OrderDtl_Order_Ref = long.Parse(OrderDtl_Order_Ref);
                objOrderDetails.OrderDtl_Stuff_Ref = long.Parse(OrderDtl_Stuff_Ref);
                objOrderDetails.OrderDtl_UnitPrice = decimal.Parse(OrderDtl_UnitPrice);
                objOrderDetails.OrderDtl_Discount = decimal.Parse(OrderDtl_Discount);
                objOrderDetails.OrderDtl_Count = int.Parse(OrderDtl_Count);
                // Lines saved here get a tax of 0, whereas OrderRegister stamps the branch tax
                // rate.
                objOrderDetails.OrderDtl_AddedTax = 0;
                objOrderDetails.OrderDtl_Description = OrderDtl_Description;
                if (OrderDtl_ID == "0")
                {
                    OrderDetails.InsertStr_OrderDtl(ref objOrderDetails);
                }
                else
                {
                    OrderDetails.UpdateStr_OrderDtl(objOrderDetails);
                }
                TempData["Message"] = "کالا ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always returns to the detail page of the posted order, on success or error.
            return Redirect("/Branch/Invoice/Order/Detail/" + OrderDtl_Order_Ref);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult OrderDetailDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The line's order must belong to the caller's branch before anything is deleted.
                if (!OrderBranchOwned(Convert.ToInt64(OrderDetails.SelectOrderDetails(ID).OrderDtl_Order_Ref)))
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }
                // A line refused by CanDeleteStr_OrderDtl is kept, and an error is set instead.
                if (Str_OrderDtl.CanDeleteStr_OrderDtl(ID))
                {
                    Str_OrderDtl.DeleteStr_OrderDtl(ID);
                    TempData["Message"] = "کالا حذف شد.";
                }
                else
                {
                    TempData["Error"] = "به علت فروش کالا قابل حذف نیست";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        /// <summary>
        /// Compares the order's branch with the cookie's BranchID. Without the cookie, BranchID is
        /// 0, so only an order whose branch reference is 0 would match.
        /// </summary>
        private bool OrderBranchOwned(long Order_ID)
        {
            long Branch_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(CookieValue["BranchID"]))
                    Branch_ID = long.Parse(CookieValue["BranchID"]);
            }
            return Str_Order.SelectStr_Order(Order_ID).Order_Branch_Ref == Branch_ID;
        }

        [Authorize(Roles = "Branch")]
        public ActionResult OrderSale(long ID = 0)
        {
            // Prepares the order, its lines, the customer name and the branch tax rate for the
            // sale view; the defaults set first keep the view renderable if a lookup fails.
            BranchEditOrderModel objModel = new BranchEditOrderModel();
            ViewBag.CustomerName = "";
            ViewBag.Tax = 0;
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var CookieValue = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieValue["BranchID"]))
                        Branch_ID = long.Parse(CookieValue["BranchID"]);
                }

                objModel.Order = Str_Order.SelectStr_Order(ID);
                // An order from another branch redirects to the branch default page before any
                // lines are loaded.
                if (objModel.Order.Order_Branch_Ref != Branch_ID)
                {
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);
                }

                objModel.OrderDetailList = OrderDetails.SelectAllOrderDetails(ID);

                var CustomerRecord = Pub_Customer.SelectPub_Customer(string.Empty, Customer_ID: objModel.Order.Order_Customer_Ref);
                ViewBag.CustomerName = CustomerRecord.Customer_FName + " " + CustomerRecord.Customer_LName;

                var BranchRecord = Pub_Branch.SelectPub_Branch(Branch_ID);
                ViewBag.Tax = BranchRecord.Branch_Tax;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Order/Sale.cshtml", objModel);
        }
    }
}
