/*
 * Settles a student's online payment against the items they chose and reports the result.
 * UpdateData reads the student's ids from the encrypted portal cookie and then makes two passes
 * over the item list. In the first pass, SettleForceSalary pays each item's required portion, but
 * only when the remaining money covers that portion in full. In the second pass, SettleRemain
 * spends whatever is left on open registration and waiting-list balances. Both methods share the
 * remaining price, the total used and the HTML message strings through ref parameters, so their
 * call order decides how the funds are split.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using ZarinPal;
namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// msg is appended to, never reset. onlinePaymentPrice is the local copy that both settlers
        /// reduce by ref, so the caller's value is left unchanged.
        /// </summary>
        void UpdateData(List<Csh_OnlinePaymentDtl> IDList,decimal onlinePaymentPrice,ref string msg)
        {
            // Each id stays 0 when the cookie or its key is absent, and that 0 is then passed on
            // to the payment inserts, the SMS sender and the phone lookup.
            Int64 loginCustomerID = 0;
            Int64 loginBranchID = 0;
            Int64 loginCompanyID = 0;
            //2.خواندن تمامی کوکی های متعلق به دانشجو
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                // Int64.Parse throws on a value that is present but not numeric; only a null or
                // empty value is skipped.
                HttpCookie ck = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(ck["Customer_ID"])) { loginCustomerID = Int64.Parse(ck["Customer_ID"]); }
                if (!string.IsNullOrEmpty(ck["Branch_ID"])) { loginBranchID = Int64.Parse(ck["Branch_ID"]); }
                if (!string.IsNullOrEmpty(ck["Company_ID"])) { loginCompanyID = Int64.Parse(ck["Company_ID"]); }
            }

            // UsablePaymentPrice sums every amount actually booked as a credit payment across both
            // passes. PayOK and PayNOK collect success and failure lines separately.
            decimal UsablePaymentPrice = 0;
            string PayOK = "";
            string PayNOK = "";
            #region بررسی ورودی ها 
            // When the price is zero or negative, no opening success line is added, so PayOK holds
            // only lines written by the settlers.
            if (onlinePaymentPrice > 0)
            {
                PayOK = "مبلغ " + onlinePaymentPrice.ToString("N0") + " به اعتبار شما افزوده شد.<br/>";
            }
            
            #endregion
            
            // Items earlier in the list have first claim on the funds. A detail row is marked only
            // for a positive returned id, which includes the constant 1 returned for Csh_Credit
            // rows.
            foreach (var item in IDList)
            {
                Int64 creditID=SettleForceSalary(item.OnlinePaymentDtl_ItemID, loginCompanyID, loginBranchID, item.OnlinePaymentDtl_TableName,ref onlinePaymentPrice, ref UsablePaymentPrice,ref PayOK,ref PayNOK);
                if (creditID>0)
                {
                    Csh_OnlinePaymentDtl.UpdateCsh_OnlinePaymentDtl(item.OnlinePaymentDtl_ID, true);
                }
            }
            // The second pass revisits every item, including ones already paid in the first pass,
            // and stops spending once the price reaches zero.
            foreach (var item in IDList)
            {
                SettleRemain(item.OnlinePaymentDtl_ItemID, loginCompanyID, loginBranchID, item.OnlinePaymentDtl_TableName,ref onlinePaymentPrice, ref UsablePaymentPrice,ref PayOK);
            }
            // Example: a 5,000,000 payment where 2,000,000 was booked in pass one and 3,000,000 in
            // pass two gives UsablePaymentPrice 5,000,000, which is reported here.
            if(UsablePaymentPrice>0)
                msg += "مبلغ " +GlobalFunctions.GetStringMoney(UsablePaymentPrice) + " "+MyWebSite.MoneyUnitText+ " از محل اعتبار شما جهت پرداخت شهریه ها و مبالغ استفاده شد<br />";
            // There are three outcomes: only successes gives the success style, only failures
            // gives the danger style, and a mix of both (or neither) gives the warning style.
            if(PayOK!="" && PayNOK=="")
            {
                ViewBag.SpanColor = "color-success";
                    ViewBag.CardColor = "card-success";
                    ViewBag.Icon = "fa-check";
            }
            else if(PayOK=="" && PayNOK!="")
            {
                ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
            }
            else
            {
                ViewBag.SpanColor = "color-warning";
                    ViewBag.CardColor = "card-warning";
                    ViewBag.Icon = "fa-exclamation";
            }
            // The success header is always appended, even when PayOK is empty.
            msg+="پرداخت های موفق: <br />"+PayOK+"<br />";
                if (PayNOK!="")
                {
                    msg+="پرداخت های  ناموفق:<br />"+PayNOK  +"<br />در صورت داشتن اعتبار، شما می توانید پرداخت های ناموفق را از محل اعتبار خود پرداخت نمایید";
                }
               
            // The SMS sender is built for the branch read from the cookie.
            Sms sms = new Sms(loginBranchID);
            
            // Only phones flagged for SMS get the text, with each "<br />" turned into a newline.
            foreach (var item in CustomerPhone.SelectAllCustomerPhone(loginCustomerID))
            {
                if (item.CustomerPhoneRel_Sms)
                    sms.SendSMS(item.CustomerPhoneRel_Phone, msg.Replace("<br />",Environment.NewLine));
            }

        }
        /// <summary>
        /// Returns the id of the credit payment it books, or 0 when nothing is booked. For
        /// registrations and waiting lists it pays only the gap up to the required amount, capped
        /// at the remaining balance. For dues, exams and certificates it pays the whole outstanding
        /// amount. Every case is all-or-nothing: a partial payment is never booked here.
        /// </summary>
        Int64 SettleForceSalary(Int64 ID, Int64 companyId, Int64 branchId, string tableName, ref decimal price,ref decimal paid, ref string PayOK, ref string PayNOK)
        {
            Int64 InsertCreditID = 0;
            decimal amount = 0;
            decimal remain = 0;
            switch (tableName)
            {
                case "Edu_Registration":
                    Registration ocRegistration = Registration.SelectRegistration(ID);
                    bool isFullClass = false;
                    Classes ocClass = Classes.SelectClasses(ocRegistration.Registration_Class_Ref);
                    // A class counts as full only for a registration not yet confirmed, so a
                    // confirmed registration is still payable in a full class.
                    if (ocClass.RegisteredStudentsCount >= ocClass.Class_Capacity && !ocRegistration.Registration_Ok)
                    {
                        isFullClass = true;
                    }
                    RegistrationPrices ocRegistrationPrices = RegistrationPrices.SelectRegistrationPrices(ocRegistration.Registration_ID);
                    // Example: a final salary of 10,000,000 with 7,000,000 remaining means
                    // 3,000,000 is already paid. A required amount of 5,000,000 then gives amount
                    // 2,000,000, and the cap at 7,000,000 leaves it unchanged.
                    Decimal totalPaid = ocRegistrationPrices.Registration_FinalSalary - ocRegistrationPrices.Registration_Remain;
                    // If the amount already paid has reached the required amount, nothing is
                    // booked and no message is written.
                    if (totalPaid < ocClass.Class_ForceSalary)
                    {
                        remain= ocRegistrationPrices.Registration_Remain;
                        amount= ocClass.Class_ForceSalary-totalPaid;
                        if (amount >= remain)
                        {
                            amount = remain;
                        }
                        
                        // The amount > 0 check skips registrations whose remaining balance is
                        // zero. If the price is smaller than the amount, a failure line is written
                        // instead.
                        if (price>= amount&&amount>0)
                        {
                            if (!isFullClass)
                            {
                                // The amount is passed as a negative number. The final false
                                // argument differs from the true used for payment dues.
                                InsertCreditID = Payment.InsertCreditPaymentRegistration(companyId, branchId, ocClass.Class_Department_Ref, ocClass.Class_Term_Ref, ocRegistration.Registration_Student_Ref, amount*-1, null, ID, false);
                                if (InsertCreditID > 0)
                                {
                                    // The price and the paid total change only after the insert
                                    // returns a positive id.
                                    price = price - amount;
                                    paid = paid + amount;
                                    Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                                    PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای ثبت نام کد کلاس: " + ocRegistration.Registration_Class_Ref + " دوره: " + ocRegistration.Course_Name+" شماره:" + creditNumber+"<br />";
                                }
                                else
                                    PayNOK += "عدم پرداخت ثبت نام کد کلاس: " + ocRegistration.Registration_Class_Ref + " دوره: " + ocRegistration.Course_Name+" - خطا در ثبت پرداخت<br />";
                            }
                            else
                            {
                                PayNOK += "عدم پرداخت ثبت نام کد کلاس: " + ocRegistration.Registration_Class_Ref + " دوره: " + ocRegistration.Course_Name+" - ظرفیت تکمیل است<br />";
                            }
                        }
                        else
                            PayNOK += "عدم پرداخت ثبت نام کد کلاس: " + ocRegistration.Registration_Class_Ref + " دوره: " + ocRegistration.Course_Name+(isFullClass ? " - ظرفیت تکمیل است" : "")+"<br />";
                    }
                    break;
                case "Edu_WaitingList":
                    Edu_WaitingList ocWaiting = Edu_WaitingList.SelectEdu_WaitingList(ID);
                    WaitingListPrices ocWaitingPrices = WaitingListPrices.SelectWaitingListPrices(ocWaiting.WaitingList_ID);
                    Edu_Course ocCourse = Edu_Course.SelectEdu_Course(ocWaiting.WaitingList_Course_Ref);
                    Decimal waitingTotalPaid = ocWaitingPrices.WaitingList_FinalSalary - ocWaitingPrices.WaitingList_Remain;
                    // Waiting-list items follow the same required-amount rule as registrations but
                    // have no capacity check.
                    if (waitingTotalPaid < ocCourse.Course_ForceSalary)
                    {
                        remain = ocWaitingPrices.WaitingList_Remain;
                        amount= ocCourse.Course_ForceSalary - waitingTotalPaid;
                        if (amount >= remain)
                        {
                            amount= remain;
                        }

                        // When funds fall short here, the failure line gives no reason, unlike the
                        // insert-error line.
                        if (price>= amount&&amount>0)
                        {
                            InsertCreditID = Payment.InsertCreditPaymentWaitingList(companyId, branchId, ocWaiting.WaitingList_Department_Ref, ocWaiting.WaitingList_Term_Ref, ocWaiting.WaitingList_Student_Ref, amount*-1, null, ID);
                            if (InsertCreditID > 0)
                            {
                                price=price- amount;
                                Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                                PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای پیش ثبت نام دوره: " + ocCourse.Course_Name+" شماره:" + creditNumber+"<br />";
                                paid = paid + amount;
                            }
                            else
                                PayNOK += "عدم پرداخت پیش ثبت نام: " + ocCourse.Course_Name+" - خطا در ثبت پرداخت<br />";
                        }
                        else
                            PayNOK += "عدم پرداخت پیش ثبت نام: " + ocCourse.Course_Name + "<br />";
                    }
                    break;
                case "Csh_PaymentDue":
                    Csh_PaymentDue ocPayment = Csh_PaymentDue.SelectCsh_PaymentDue(ID);
                   amount= ocPayment.PaymentDue_Amount;
                    // A null registration reference becomes 0 and is used both for the lookup and
                    // as the payment's reference.
                    Int64 regRef = ocPayment.PaymentDue_Registration_Ref.HasValue
                        ? ocPayment.PaymentDue_Registration_Ref.Value
                        : 0;
                    Registration ocReg = Registration.SelectRegistration(regRef);
                    // The whole due amount is paid without being capped against any remaining
                    // balance.
                    if (price >= amount && amount > 0)
                    {
                        InsertCreditID = Payment.InsertCreditPaymentRegistration(companyId, branchId, ocReg.Class_Department_Ref, ocReg.Class_Term_Ref, ocReg.Registration_Student_Ref, amount * -1, null, regRef,true);
                        if (InsertCreditID > 0)
                        {
                            price = price - amount;
                            Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                            PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای قسط کلاس کد: " + ocReg.Registration_Class_Ref + " دوره: " + ocReg.Course_Name+" شماره:" + creditNumber+"<br />";
                            paid = paid + amount;
                        }
                        else
                            PayNOK += "عدم پرداخت قسط کلاس کد: " + ocReg.Registration_Class_Ref + " دوره: " + ocReg.Course_Name+" - خطا در ثبت پرداخت<br />";
                    }
                    else
                        PayNOK += "عدم پرداخت قسط کلاس کد: " + ocReg.Registration_Class_Ref + " دوره: " + ocReg.Course_Name+"<br />";
                    break;
                case "Edu_FreeExamDtl":
                    FreeExamDetails ocExamDetails = FreeExamDetails.SelectFreeExamDetails(ID);
                   amount= ocExamDetails.FreeExamDtl_Remain;
                    // For exams and certificates, an amount the price cannot cover adds no failure
                    // line; the item is silently left unpaid.
                    if (price>= amount&&amount>0)
                    {
                        InsertCreditID = Payment.InsertCreditPaymentExamRegistration(companyId, branchId, ocExamDetails.FreeExam_Department_Ref, ocExamDetails.Term_ID, ocExamDetails.FreeExamDtl_Customer_Ref, amount*-1, null, ID);
                        if (InsertCreditID > 0)
                        {
                            price=price- amount;
                            Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                            PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای آزمون: " + ocExamDetails.FreeExam_Name+" شماره:" + creditNumber+"<br />";
                            paid = paid + amount;
                        }
                        else
                            PayNOK += "عدم پرداخت مبلغ آزمون: " + ocExamDetails.FreeExam_Name + " - خطا در ثبت پرداخت<br />";
                    }
                    break;
                case "Edu_CertificateRequest":
                    Edu_CertificateRequest ocCertificateRequest = Edu_CertificateRequest.SelectEdu_CertificateRequest(ID);
                   amount= ocCertificateRequest.CertificateRequest_Remain;
                    if (price>= amount&&amount>0)
                    {
                        InsertCreditID = Payment.InsertCreditPaymentCertificateRequest(companyId, branchId, ocCertificateRequest.CertificateRequest_Student_Ref, amount*-1, null, ID);
                        if (InsertCreditID > 0)
                        {
                            price = price - amount;
                            Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                            PayOK += "پرداخت مبلغ " + amount.ToString("N0")+"برای گواهینامه: " + ocCertificateRequest.Certificate_Name+" شماره:" + creditNumber+"<br />";
                            paid = paid + amount;
                        }
                        else
                            PayNOK += "عدم پرداخت مبلغ گواهینامه: " + ocCertificateRequest.Certificate_Name + " - خطا در ثبت پرداخت<br />";
                    }
                    break;
                case "Csh_Credit":
                   // No payment is booked and the price is unchanged, yet returning 1 makes
                   // UpdateData mark this detail row as settled.
                   InsertCreditID = 1;
                    break;
                // An unrecognised table name returns 0, so its detail row is not marked.
                default:
                    break;
            }
            return InsertCreditID;
        }

        /// <summary>
        /// Spends leftover money on outstanding balances and allows partial payments: amount is the
        /// smaller of the price and the remaining balance. It handles only registrations and
        /// waiting lists and takes no failure string, so skipped or failed items leave no message.
        /// </summary>
        Int64 SettleRemain(Int64 ID, Int64 companyId, Int64 branchId, string tableName, ref decimal price,ref decimal paid, ref string PayOK)
        {
            Int64 InsertCreditID = 0;
            // Once the first pass or earlier items have used up the price, this returns before any
            // database lookup.
            if (price <= 0)
                return InsertCreditID;
            decimal amount = 0;
            decimal remain = 0;
            switch (tableName)
            {
                case "Edu_Registration":
                    Registration ocRegistration = Registration.SelectRegistration(ID);
                    bool isFullClass = false;
                    Classes ocClass = Classes.SelectClasses(ocRegistration.Registration_Class_Ref);
                    if (ocClass.RegisteredStudentsCount >= ocClass.Class_Capacity && !ocRegistration.Registration_Ok)
                    {
                        isFullClass = true;
                    }
                    remain = RegistrationPrices.SelectRegistrationPrices(ocRegistration.Registration_ID).Registration_Remain;
                    // Example: price 3,000,000 and remain 5,000,000 gives amount 3,000,000,
                    // leaving price at 0. With remain 1,000,000, only 1,000,000 is booked and
                    // 2,000,000 carries on to later items.
                    amount= price;
                    if (amount >= remain)
                    {
                        amount = remain;
                    }
                    // A full class is skipped here without a message, so its share of the money
                    // stays available for the items that follow.
                    if (amount > 0 && !isFullClass)
                    {
                        InsertCreditID = Payment.InsertCreditPaymentRegistration(companyId, branchId, ocClass.Class_Department_Ref, ocClass.Class_Term_Ref, ocRegistration.Registration_Student_Ref, amount * -1, null, ID, false);
                        if (InsertCreditID > 0)
                        {
                            price=price- amount;
                            Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                            PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای ثبت نام کد کلاس: " + ocRegistration.Registration_Class_Ref + " دوره: " + ocRegistration.Course_Name+" شماره:" + creditNumber + "<br />";
                            paid = paid + amount;
                        }
                    }
                    break;
                case "Edu_WaitingList":
                    Edu_WaitingList ocWaiting = Edu_WaitingList.SelectEdu_WaitingList(ID);
                    WaitingListPrices ocWaitingPrices = WaitingListPrices.SelectWaitingListPrices(ocWaiting.WaitingList_ID);
                    Edu_Course ocCourse = Edu_Course.SelectEdu_Course(ocWaiting.WaitingList_Course_Ref);
                    remain = ocWaitingPrices.WaitingList_Remain;
                    amount= price;
                    if (amount >= remain)
                    {
                        amount = remain;
                    }

                    if (amount > 0)
                    {
                        InsertCreditID = Payment.InsertCreditPaymentWaitingList(companyId, branchId, ocWaiting.WaitingList_Department_Ref, ocWaiting.WaitingList_Term_Ref, ocWaiting.WaitingList_Student_Ref, amount*-1, null, ID);
                        if (InsertCreditID > 0)
                        {
                            price=price- amount;
                            Int64 creditNumber = Csh_Credit.SelectCsh_Credit(InsertCreditID).Credit_Number;
                            PayOK += "پرداخت مبلغ " + amount.ToString("N0")+" برای پیش ثبت نام دوره: " + ocCourse.Course_Name+" شماره:" + creditNumber+"<br />";
                            paid = paid + amount;
                        }
                    }
                    break;
                default:
                    break;
            }
            return InsertCreditID;
        }

        /// <summary>
        /// The assignment replaces the process-wide ServicePointManager callback, so it applies to
        /// every later HTTPS request made through that class in the application domain.
        /// </summary>
        private void BypassCertificateError()
        {
            // The callback accepts a server certificate only when there are no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                delegate (
                    Object sender1,
                    System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                    System.Security.Cryptography.X509Certificates.X509Chain chain,
                    System.Net.Security.SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                };
        }
    }
}
