/*
 * Settles a customer's online payment against the items it was meant to cover, reports the result
 * and texts it to the customer, and separately links a customer to a branch as a student.
 * UpdateData walks the payment detail rows in order: registrations, waiting-list requests, payment
 * dues and exam entries. Each item whose price fits in the amount still left becomes a negative
 * credit payment, and its detail row is flagged. One running balance is shared across all rows, so
 * earlier rows are served first. The remaining helpers set a process-wide certificate callback and
 * insert a branch-customer link carrying the next free customer code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Web.Mvc;
using System.Net;
using QuameTia;
using ZarinPal;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        /// <summary>
        /// Spends onlinePaymentPrice item by item and appends the outcome to the caller's msg
        /// rather than replacing it. Example: a balance of 500 with two items of 300 each pays the
        /// first, leaving 200, and the second fails because 200 &lt; 300. The result is also sent
        /// as SMS to the customer's phones.
        /// </summary>
        private void UpdateData(List<Csh_OnlinePaymentDtl> IDList, decimal  onlinePaymentPrice, ref string msg, long  companyId, long  branchId, long customerId)
        {

            long reg_id = 0;
            decimal regPrice = 0;
            string tableName = "";
            decimal remainPaymentPrice = 0.0m;
            decimal sucessPay = 0.0m;
            string sms_ok = "";
            string sms_fail = "";
            // The credit line is added only when money actually arrived. Because of it, sms_ok is
            // non-empty even when every item fails, and that choice drives the colour selection
            // further down.
            if (onlinePaymentPrice > 0)
                sms_ok = "مبلغ " + onlinePaymentPrice.ToString("N0") + " به اعتبار شما افزوده شد.<br/>";
            foreach (var item in IDList)
            {

                tableName = item.OnlinePaymentDtl_TableName;
                switch (tableName)
                {
                    case "Edu_Registration":
                        //بابت ثبت نام
                        QuameTia.Registration reg = QuameTia.Registration.SelectRegistration(item.OnlinePaymentDtl_ItemID) ;
                        bool regFull = false;
                        Classes cls = Classes.SelectClasses(reg.Registration_Class_Ref);
                        // A class counts as full only for a registration that is not yet
                        // confirmed. An already confirmed registration can still be paid when the
                        // class is at or over capacity.
                        if (cls.RegisteredStudentsCount >= cls.Class_Capacity && !reg.Registration_Ok)
                            regFull = true;
                        remainPaymentPrice = QuameTia.RegistrationPrices.SelectRegistrationPrices(reg.Registration_ID).Registration_Remain;
                        regPrice = cls.Class_ForceSalary;
                        // The charge is the smaller of the class's fixed fee and what remains
                        // owed. Example: a fee of 400 with 250 remaining charges 250.
                        if (regPrice >= remainPaymentPrice)
                            regPrice = remainPaymentPrice;
                        // A zero price, whether the fee is zero or nothing remains owed, is
                        // reported as a failure rather than skipped silently. A full class is also
                        // reported as a failure, with a capacity note added.
                        if (onlinePaymentPrice >= regPrice && regPrice > 0 && !regFull)
                        {
                            // The credit payment is recorded with a negated amount, and the
                            // detail's item ID is passed as the linked record. A returned ID of 0
                            // or less is treated as a failed insert.
                            reg_id = QuameTia.Payment.InsertCreditPaymentRegistration(companyId, branchId, cls.Class_Department_Ref
                                , cls.Class_Term_Ref
                                , customerId
                                , decimal.MinusOne * regPrice
                                , null
                                , item.OnlinePaymentDtl_ItemID
                                , false);
                            if (reg_id > 0)
                            {
                                // The balance and the success total change only after the insert
                                // returned a valid ID. A failed insert leaves the money available
                                // for the items that follow.
                                onlinePaymentPrice -= regPrice;
                                sucessPay += regPrice;
                                long credit_number = QuameTia.Csh_Credit.SelectCsh_Credit(reg_id).Credit_Number;
                                sms_ok += "پرداخت مبلغ " + regPrice.ToString("N0") + " برای ثبت نام کد کلاس: " + reg.Registration_Class_Ref + " دوره: " + reg.Course_Name + " شماره:" + credit_number + "<br />";
                                // Flagging the detail row marks this item as settled by the online
                                // payment. Rows that fail stay unflagged.
                                QuameTia.Csh_OnlinePaymentDtl.UpdateCsh_OnlinePaymentDtl(item.OnlinePaymentDtl_ID, true);
                            }
                            else
                            {
                                sms_fail += "عدم پرداخت ثبت نام کد کلاس: " + reg.Registration_Class_Ref + " دوره: " + reg.Course_Name + " - خطا در ثبت پرداخت<br />";
                            }

                        }
                        else
                        {
                            sms_fail += "عدم پرداخت ثبت نام کد کلاس: " + reg.Registration_Class_Ref + " دوره: " + reg.Course_Name + (regFull ? " - ظرفیت تکمیل است" : "") + "<br />";
                        }
                        break;
                    case "Edu_WaitingList":
                        //بابت پیش ثبت نام
                        Edu_WaitingList request = Edu_WaitingList.SelectEdu_WaitingList(item.OnlinePaymentDtl_ItemID);
                        WaitingListPrices reqPrices = WaitingListPrices.SelectWaitingListPrices(request.WaitingList_ID);
                        Edu_Course courseReq = Edu_Course.SelectEdu_Course(request.WaitingList_Course_Ref);
                        remainPaymentPrice = reqPrices.WaitingList_Remain;
                        regPrice = courseReq.Course_ForceSalary;
                        // The same min rule as for registrations applies: the course fee is capped
                        // at the request's remaining amount.
                        if (regPrice >= remainPaymentPrice)
                            regPrice = remainPaymentPrice;
                        if (onlinePaymentPrice >= regPrice && regPrice > 0)
                        {

                            reg_id = QuameTia.Payment.InsertCreditPaymentWaitingList(companyId, branchId, request.WaitingList_Department_Ref
                                , request.WaitingList_Term_Ref
                                , customerId
                               , decimal.MinusOne * regPrice
                               , null
                               , item.OnlinePaymentDtl_ItemID);
                            if (reg_id > 0)
                            {
                                onlinePaymentPrice -= regPrice;
                                long credit_number = QuameTia.Csh_Credit.SelectCsh_Credit(reg_id).Credit_Number;
                                sms_ok += "پرداخت مبلغ " + regPrice.ToString("N0") + " برای پیش ثبت نام دوره: " + courseReq.Course_Name + " شماره:" + credit_number + "<br />";
                                sucessPay += regPrice;
                                QuameTia.Csh_OnlinePaymentDtl.UpdateCsh_OnlinePaymentDtl(item.OnlinePaymentDtl_ID, true);
                            }
                            else
                            {
                                sms_fail += "عدم پرداخت پیش ثبت نام: " + courseReq.Course_Name + " - خطا در ثبت پرداخت" + "<br />";
                            }
                        }
                        else
                        {
                            sms_fail += "عدم پرداخت پیش ثبت نام: " + courseReq.Course_Name + "<br />";
                        }
                        break;
                    case "Csh_PaymentDue":
                        //بابت بدهی
                        Csh_PaymentDue due = Csh_PaymentDue.SelectCsh_PaymentDue(item.OnlinePaymentDtl_ItemID);
                        regPrice = due.PaymentDue_Amount;
                        // A due with no linked registration falls back to ID 0, and that
                        // registration is still loaded to supply the department, term and course
                        // name. Unlike the other cases, the due's full amount is charged with no
                        // cap.
                        long regRef = due.PaymentDue_Registration_Ref==null?0:due.PaymentDue_Registration_Ref.Value;
                        QuameTia.Registration ocReg = QuameTia.Registration.SelectRegistration(regRef);
                        if (onlinePaymentPrice >= regPrice && regPrice > 0)
                        {
                            reg_id = QuameTia.Payment.InsertCreditPaymentRegistration(companyId, branchId, ocReg.Class_Department_Ref
                                , ocReg.Class_Term_Ref
                                , customerId
                                , decimal.MinusOne * regPrice
                                , null
                                , item.OnlinePaymentDtl_ItemID, true);
                            if (reg_id > 0)
                            {
                                onlinePaymentPrice -= regPrice;
                                long credit_number = QuameTia.Csh_Credit.SelectCsh_Credit(reg_id).Credit_Number;
                                sms_ok += "پرداخت مبلغ " + regPrice.ToString("N0") + "برای قسط: " + ocReg.Course_Name + " شماره:" + credit_number + "<br />";
                                sucessPay += regPrice;
                                QuameTia.Csh_OnlinePaymentDtl.UpdateCsh_OnlinePaymentDtl(item.OnlinePaymentDtl_ID, true);
                            }
                            else
                            {
                                sms_fail += "عدم پرداخت قسط: " + ocReg.Course_Name + " - خطا در ثبت پرداخت" + "<br />";
                            }
                        }
                        else
                        {
                            sms_fail += "عدم پرداخت قسط: " + ocReg.Course_Name + "<br />";
                        }
                        break;
                    case "Edu_FreeExamDtl":
                        //بابت آزمون رایگان
                        FreeExamDetails freeExamDtl = FreeExamDetails.SelectFreeExamDetails(item.OnlinePaymentDtl_ItemID);
                        // Exam entries are charged their remaining amount directly, with no fee
                        // comparison.
                        regPrice = freeExamDtl.FreeExamDtl_Remain;
                        if (onlinePaymentPrice >= regPrice && regPrice > 0)
                        {
                            reg_id = QuameTia.Payment.InsertCreditPaymentExamRegistration(companyId, branchId,
                                freeExamDtl.FreeExam_Department_Ref, 
                                freeExamDtl.Term_ID, 
                                customerId, 
                                decimal.MinusOne * regPrice, 
                                null, 
                                item.OnlinePaymentDtl_ItemID);
                            if (reg_id > 0)
                            {
                                onlinePaymentPrice -= regPrice;
                                sucessPay += regPrice;
                                long credit_number = QuameTia.Csh_Credit.SelectCsh_Credit(reg_id).Credit_Number;
                                sms_ok += "پرداخت مبلغ " + regPrice.ToString("N0") + 
                                    "برای آزمون: " + freeExamDtl.FreeExam_Name + " شماره:" + credit_number + "<br />";
                                QuameTia.Csh_OnlinePaymentDtl.UpdateCsh_OnlinePaymentDtl(item.OnlinePaymentDtl_ID, true);
                            }
                            else
                            {
                                sms_fail += "عدم پرداخت مبلغ آزمون: " + freeExamDtl.FreeExam_Name + " - خطا در ثبت پرداخت<br />";
                            }
                        }
                        else
                        {
                            sms_fail += "عدم پرداخت مبلغ آزمون: " + freeExamDtl.FreeExam_Name + "<br />";
                        }
                        break;
                    case "Csh_Credit":
                        //شارژ اعتبار
                        reg_id = 1;
                        break;
                    default:
                        break;
                }

            }
            // sucessPay sums only the items actually paid here, not the incoming amount.
            if (sucessPay > 0)
            {

                msg += "مبلغ "+GlobalFunctions.GetStringMoney(sucessPay) + " " + MyWebSite.MoneyUnitText + " از محل اعتبار شما جهت پرداخت شهریه ها و مبالغ استفاده شد<br />";
            }
            // Colours and icon follow the outcome. Successes with no failures give success,
            // failures with no successes give danger, and every other mix gives warning. That
            // includes both lists being empty, for example when no money arrived and every row was
            // a credit top-up.
            if (sms_ok != "" && sms_fail == "")
            {
                ViewBag.SpanColor = "color-success";
                ViewBag.CardColor = "card-success";
                ViewBag.Icon = "fa-check";
            }
            else if (sms_ok == "" && sms_fail != "")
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
            // The success header is always appended, even when sms_ok is empty.
            msg += "پرداخت های موفق: <br />" + sms_ok + "<br />";
            if (sms_fail != "")
                msg += "پرداخت های  ناموفق:<br />" + sms_fail + "<br />در صورت داشتن اعتبار، شما می توانید پرداخت های ناموفق را از محل اعتبار خود پرداخت نمایید";
            Sms sms = new Sms(branchId);
            // One Sms instance for the branch is reused for every phone. Only phones flagged for
            // SMS receive the message, and "<br />" tokens are turned into newlines first.
            foreach (CustomerPhone phone in CustomerPhone.SelectAllCustomerPhone(customerId))
            {
                if (phone.CustomerPhoneRel_Sms)
                {
                    sms.SendSMS(phone.CustomerPhoneRel_Phone, msg.Replace("<br />", Environment.NewLine));
                }
            }

        }
        /// <summary>
        /// The delegate replaces any earlier callback for the whole process, not just for this
        /// controller.
        /// </summary>
        private void BypassCertificateError()
        {
            // The process-wide callback is set again each time this runs. It accepts a
            // certificate only when there are no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = delegate (
                object sender1,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
        }
        private void InsertBranchCustomer(long customerId, long companyId, long branchId, bool guestOk)
        {
            // "1" is the code used when the branch has no student code yet.
            string code = "1";
            string maxCode = QuameTia.Pub_CustomerBranchRel.SelectCustomerMaxCode(branchId, QuameTia.Pub_CustomerBranchRel.Student);
            if (!String.IsNullOrEmpty(maxCode))
                code = System.Text.RegularExpressions.Regex.Replace(maxCode, @"\d+",
                                        m => (decimal.Parse(m.Value) + 1).ToString("F0")
                                    );
            // The first customer group of the student kind in this branch is used for the new
            // link.
            long groupId = QuameTia.Pub_CustomerGroup
                    .SelectAllPub_CustomerGroup(companyId, branchId, null)
                    .Where(x => x.CustomerGroup_Kind == Pub_CustomerGroup.Student)
                    .FirstOrDefault()
                    .CustomerGroup_ID;
            QuameTia.Pub_CustomerBranchRel customerBranchRel = new QuameTia.Pub_CustomerBranchRel();
            // ID 0 together with the ref parameter lets the insert hand back the stored record in
            // customerBranchRel.
            customerBranchRel.CustomerBranchRel_ID = 0;
            customerBranchRel.CustomerBranchRel_CustomerGroup_Ref = groupId;
            customerBranchRel.CustomerBranchRel_Customer_Ref = customerId;
            customerBranchRel.CustomerBranchRel_Branch_Ref = branchId;
            customerBranchRel.CustomerBranchRel_Kind = QuameTia.Pub_CustomerBranchRel.Student;
            customerBranchRel.CustomerBranchRel_Code = code;
            customerBranchRel.CustomerBranchRel_AccCode = 0;
            customerBranchRel.CustomerBranchRel_Reagent_Ref = null;
            customerBranchRel.CustomerBranchRel_Visitor_Ref = null;
            customerBranchRel.CustomerBranchRel_Organization_Ref = null;
            customerBranchRel.CustomerBranchRel_MarketingType_Ref = null;
            // Approval follows the guestOk flag, and FromWeb marks the link as created through the
            // website.
            customerBranchRel.CustomerBranchRel_Ok = guestOk;
            customerBranchRel.CustomerBranchRel_FromWeb = true;
            QuameTia.Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref customerBranchRel);
        }
    }
}
