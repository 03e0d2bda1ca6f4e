/*
 * Builds the student payment page for one kind of charge: registrations, waiting-list entries,
 * instalments, exams, certificates or a credit top-up. The comma-separated IDs in the query are
 * looked up one by one. For each, a description line is appended, and two totals are added up: the
 * full outstanding amount and the minimum amount that must be paid now. The customer, branch and
 * company IDs read from the encrypted portal cookie scope the credit, settings and gateway
 * lookups. Any failure is reported through TempData, and the same view is still rendered with
 * whatever gateways were loaded.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Web.Security;
using System.Security.Cryptography;
using System.Net.Mail;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Only users in the Student role reach this action; ID is a comma-separated list of record
        /// IDs whose meaning depends on typ.
        /// </summary>
        [System.Web.Mvc.Authorize(Roles = "Student")]
        public ActionResult Index(string ID = "", string typ = "")
        {

            // Stays empty unless a payment branch loads gateways, so the credit case, unknown
            // types and early exceptions render the view with no gateways.
            List<Csh_Gateway> Gateways = new List<Csh_Gateway>();


            // Defaults are set before the try block so the view always gets every ViewBag value,
            // even when an exception skips the branch that fills them.
            ViewBag.ID = ID;
            ViewBag.typ = typ.ToLower();
            ViewBag.PayType = "";
            ViewBag.For = "";
            ViewBag.Credit = 0;
            ViewBag.Amount = 0;
            ViewBag.ForceSalary = 0;
            ViewBag.ManualPayment = true;
            ViewBag.ReturnUrl = "";

            try
            {
                // These remain 0 when the cookie or a key is missing, and the lookups below then
                // run with zero IDs.
                long Customer_ID = 0;
                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // The cookie values are only readable after decryption; a non-numeric value
                    // makes long.Parse throw, which is handled by the catch below.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);



                    if (!String.IsNullOrEmpty(cookie["Customer_ID"]))
                    {
                        Customer_ID = long.Parse(cookie["Customer_ID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["Branch_ID"]))
                    {
                        Branch_ID = long.Parse(cookie["Branch_ID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["Company_ID"]))
                    {
                        Company_ID = long.Parse(cookie["Company_ID"]);
                    }
                }
                ViewBag.CompanyID = Company_ID;

                // The cookie is read first, but an empty ID list ends the request with a redirect
                // before any lookup.
                if (string.IsNullOrEmpty(ID))
                {
                    return Redirect("/Student");
                }
                string[] IDs = ID.Split(',');
                // The switch compares the original typ, not the lower-cased copy in ViewBag, so
                // only exact lowercase values select a branch.
                switch (typ)
                {
                    case "reg":
                        {
                            ViewBag.PayType = "پرداخت شهریه ثبت نام";
                            ViewBag.For = "";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=reg";
                            var RegSetting = Por_RegSetting.SelectAllPor_RegSetting(Branch_ID);
                            // Without a settings row for the branch, ManualPayment keeps its
                            // default of true.
                            if (RegSetting.Count > 0)
                            {
                                ViewBag.ManualPayment = RegSetting.First().RegSetting_ManualPayment;
                            }

                            foreach (string ItemID in IDs)
                            {
                                // long.Parse throws on a blank or non-numeric entry, such as one
                                // from a trailing comma, and the catch then stops the whole loop.
                                var registration = Registration.SelectRegistration(long.Parse(ItemID));
                                var registrationPrices = RegistrationPrices.SelectRegistrationPrices(long.Parse(ItemID));
                                var cls = Edu_Class.SelectEdu_Class(registration.Registration_Class_Ref);


                                string item = "<div>کد کلاس: " + registration.Registration_Class_Ref + " دوره: " + registration.Course_Name + "</div>";
                                ViewBag.For += item;
                                decimal ForceSalary = cls.Class_ForceSalary;
                                // Paid amount equals final salary minus what remains. For example,
                                // a final salary of 1000 with 700 remaining means 300 has been
                                // paid.
                                decimal PaidAmount = registrationPrices.Registration_FinalSalary - registrationPrices.Registration_Remain;
                                // The required amount is the forced salary still not covered. With
                                // a forced salary of 500 and 300 paid, 200 is due now; with 600
                                // paid, the result is -100 and is clamped to 0 below.
                                decimal Amount = ForceSalary - PaidAmount;
                                if (Amount < 0)
                                {
                                    Amount = 0;
                                }
                                // This cap applies only when the forced salary exceeds what is
                                // left. For example, a forced salary of 1200, a final salary of
                                // 1000 and nothing paid gives 1200, which is capped to the 1000
                                // remaining.
                                if (Amount > registrationPrices.Registration_Remain)
                                {
                                    Amount = registrationPrices.Registration_Remain;
                                }
                                // When manual amounts are disabled, a zero minimum is replaced by
                                // the full remainder, so the student must settle everything at
                                // once.
                                if (!ViewBag.ManualPayment && Amount == 0)
                                {
                                    Amount = registrationPrices.Registration_Remain;
                                }
                                // ForceSalary accumulates the minimum payable across all IDs,
                                // while Amount accumulates the full outstanding balance.
                                ViewBag.ForceSalary += Amount;

                                ViewBag.Amount += registrationPrices.Registration_Remain;
                            }
                            // Every payment type uses the same branch gateway query with 0 as its
                            // second argument.
                            Gateways = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
                    case "wait":
                        {
                            ViewBag.PayType = "پرداخت شهریه پیش ثبت نام";
                            ViewBag.For = "";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=wait";
                            var WaitSetting = Por_WaitSetting.SelectAllPor_WaitSetting(Branch_ID);
                            if (WaitSetting.Count > 0)
                            {
                                ViewBag.ManualPayment = WaitSetting.First().WaitSetting_ManualPayment;
                            }

                            foreach (string ItemID in IDs)
                            {
                                var wait = WaitingList.SelectWaitingList(long.Parse(ItemID));
                                var course = Edu_Course.SelectEdu_Course(wait.WaitingList_Course_Ref);

                                string item = "<div>دوره: " + course.Course_Name + "</div>";
                                ViewBag.For += item;
                                decimal ForceSalary = course.Course_ForceSalary;
                                // This follows the same clamping rules as registrations, but the
                                // forced salary comes from the course linked to the waiting-list
                                // entry.
                                decimal PaidAmount = wait.WaitingList_FinalSalary - wait.WaitingList_Remain;
                                decimal Amount = ForceSalary - PaidAmount;
                                if (Amount < 0)
                                {
                                    Amount = 0;
                                }
                                if (Amount > wait.WaitingList_Remain)
                                {
                                    Amount = wait.WaitingList_Remain;
                                }
                                if (!ViewBag.ManualPayment && Amount == 0)
                                {
                                    Amount = wait.WaitingList_Remain;
                                }
                                ViewBag.ForceSalary += Amount;

                                ViewBag.Amount += wait.WaitingList_Remain;
                            }
                            Gateways = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
                    case "due":
                        {
                            ViewBag.PayType = "پرداخت اقساط";
                            ViewBag.For = "";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=due";
                            foreach (string ItemID in IDs)
                            {
                                var paymentDue = Csh_PaymentDue.SelectCsh_PaymentDue(long.Parse(ItemID));
                                // The registration reference is nullable; if it is null, .Value
                                // throws and the catch handles it.
                                var registration = Registration.SelectRegistration(paymentDue.PaymentDue_Registration_Ref.Value);

                                string item = "<div>کد کلاس: " + registration.Registration_Class_Ref + " دوره: " + registration.Course_Name + "</div>";
                                ViewBag.For += item;
                                // An instalment with a payment date counts as settled and adds 0.
                                // Otherwise its whole amount is both the required and the total
                                // amount, so no partial minimum applies.
                                ViewBag.ForceSalary += paymentDue.PaymentDue_PaymentDate != null ? 0 : paymentDue.PaymentDue_Amount;

                                ViewBag.Amount += paymentDue.PaymentDue_PaymentDate != null ? 0 : paymentDue.PaymentDue_Amount;
                            }
                            Gateways = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
                    case "exam":
                        {
                            ViewBag.PayType = "پرداخت شهریه آزمون";
                            ViewBag.For = "";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=exam";
                            var ExamSetting = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(Branch_ID);
                            if (ExamSetting.Count > 0)
                            {
                                ViewBag.ManualPayment = ExamSetting.First().FreeExamSetting_ManualPayment;
                            }

                            foreach (string ItemID in IDs)
                            {
                                var examDetail = FreeExamDetails.SelectFreeExamDetails(long.Parse(ItemID));

                                string item = "<div>آزمون آزاد: " + examDetail.FreeExam_Name + " آزمون: " + examDetail.Exam_Name + "</div>";
                                ViewBag.For += item;
                                // Exam and certificate charges have no forced-salary split: the
                                // minimum and the total are both the remaining amount.
                                ViewBag.ForceSalary += examDetail.FreeExamDtl_Remain;

                                ViewBag.Amount += examDetail.FreeExamDtl_Remain;
                            }
                            Gateways = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
                    case "cert":
                        {
                            ViewBag.PayType = "پرداخت شهریه گواهینامه";
                            ViewBag.For = "گواهینامه";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=cert";
                            foreach (string ItemID in IDs)
                            {
                                var certificateRequest = Edu_CertificateRequest.SelectEdu_CertificateRequest(long.Parse(ItemID));

                                string item = "<div>گواهینامه: " + certificateRequest.Certificate_Name + "</div>";
                                ViewBag.For += item;
                                ViewBag.ForceSalary += certificateRequest.CertificateRequest_Remain;

                                ViewBag.Amount += certificateRequest.CertificateRequest_Remain;
                            }
                            Gateways = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
                    // A credit top-up sets only labels; amounts stay 0, no credit or gateway
                    // lookup runs, and the view gets an empty gateway list.
                    case "credit":
                        {
                            ViewBag.PayType = "افزایش اعتبار";
                            ViewBag.For = "اعتبار";
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; the ViewBag values filled before the failure are still
                // shown with it.
                TempData["Error"] = ex.Message;
            }
            // The absolute view path is needed because the view lives under the Student folder
            // rather than one named after this controller.
            return View("~/Views/Student/Payment/Index.cshtml", Gateways);
        }
    }
}
