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
        [System.Web.Mvc.Authorize(Roles = "Student")]
        public ActionResult Index(string ID = "", string typ = "")
        {

            List<Csh_Gateway> Gateway = new List<Csh_Gateway>();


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
                long Customer_ID = 0;
                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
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

                if (string.IsNullOrEmpty(ID))
                {
                    return Redirect("/Student");
                }
                string[] IDs = ID.Split(',');
                switch (typ)
                {
                    case "reg":
                        {
                            ViewBag.PayType = "پرداخت شهریه ثبت نام";
                            ViewBag.For = "";
                            ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
                            ViewBag.ReturnUrl = "/Student/Payment/" + ID + "?typ=reg";
                            var RegSetting = Por_RegSetting.SelectAllPor_RegSetting(Branch_ID);
                            if (RegSetting.Count > 0)
                            {
                                ViewBag.ManualPayment = RegSetting.First().RegSetting_ManualPayment;
                            }

                            foreach (string ItemID in IDs)
                            {
                                var query = Registration.SelectRegistration(long.Parse(ItemID));
                                var query1 = RegistrationPrices.SelectRegistrationPrices(long.Parse(ItemID));
                                var class1 = Edu_Class.SelectEdu_Class(query.Registration_Class_Ref);


                                string item = "<div>کد کلاس: " + query.Registration_Class_Ref + " دوره: " + query.Course_Name + "</div>";
                                ViewBag.For += item;
                                decimal ForceSalary1 = class1.Class_ForceSalary;
                                decimal PaidAmount1 = query1.Registration_FinalSalary - query1.Registration_Remain;
                                decimal Amount1 = ForceSalary1 - PaidAmount1;
                                if (Amount1 < 0)
                                {
                                    Amount1 = 0;
                                }
                                if (Amount1 > query1.Registration_Remain)
                                {
                                    Amount1 = query1.Registration_Remain;
                                }
                                if (!ViewBag.ManualPayment && Amount1 == 0)
                                {
                                    Amount1 = query1.Registration_Remain;
                                }
                                decimal xx = Amount1;

                                ViewBag.ForceSalary += xx;

                                xx = query1.Registration_Remain;
                                ViewBag.Amount += xx;
                            }
                            Gateway = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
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
                                var wait1 = WaitingList.SelectWaitingList(long.Parse(ItemID));
                                var course1 = Edu_Course.SelectEdu_Course(wait1.WaitingList_Course_Ref);

                                string item = "<div>دوره: " + course1.Course_Name + "</div>";
                                ViewBag.For += item;
                                decimal ForceSalary = course1.Course_ForceSalary;
                                decimal PaidAmount = wait1.WaitingList_FinalSalary - wait1.WaitingList_Remain;
                                decimal Amount = ForceSalary - PaidAmount;
                                if (Amount < 0)
                                {
                                    Amount = 0;
                                }
                                if (Amount > wait1.WaitingList_Remain)
                                {
                                    Amount = wait1.WaitingList_Remain;
                                }
                                if (!ViewBag.ManualPayment && Amount == 0)
                                {
                                    Amount = wait1.WaitingList_Remain;
                                }
                                decimal xx = Amount;
                                ViewBag.ForceSalary += xx;

                                xx = wait1.WaitingList_Remain;
                                ViewBag.Amount += xx;
                            }
                            Gateway = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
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
                                var PaymentDue1 = Csh_PaymentDue.SelectCsh_PaymentDue(long.Parse(ItemID));
                                var query = Registration.SelectRegistration(PaymentDue1.PaymentDue_Registration_Ref.Value);

                                string item = "<div>کد کلاس: " + query.Registration_Class_Ref + " دوره: " + query.Course_Name + "</div>";
                                ViewBag.For += item;
                                decimal xx = PaymentDue1.PaymentDue_PaymentDate != null ? 0 : PaymentDue1.PaymentDue_Amount;
                                ViewBag.ForceSalary += xx;

                                xx = PaymentDue1.PaymentDue_PaymentDate != null ? 0 : PaymentDue1.PaymentDue_Amount;
                                ViewBag.Amount += xx;
                            }
                            Gateway = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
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
                                var ex1 = FreeExamDetails.SelectFreeExamDetails(long.Parse(ItemID));

                                string item = "<div>آزمون آزاد: " + ex1.FreeExam_Name + " آزمون: " + ex1.Exam_Name + "</div>";
                                ViewBag.For += item;
                                decimal Amount = ex1.FreeExamDtl_Remain;
                                ViewBag.ForceSalary += Amount;

                                Amount = ex1.FreeExamDtl_Remain;
                                ViewBag.Amount += Amount;
                            }
                            Gateway = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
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
                                var ce1 = Edu_CertificateRequest.SelectEdu_CertificateRequest(long.Parse(ItemID));

                                string item = "<div>گواهینامه: " + ce1.Certificate_Name + "</div>";
                                ViewBag.For += item;
                                decimal Amount = ce1.CertificateRequest_Remain;
                                ViewBag.ForceSalary += Amount;

                                Amount = ce1.CertificateRequest_Remain;
                                ViewBag.Amount += Amount;
                            }
                            Gateway = Csh_Gateway.Portal_SelectAllBranchGateway(Branch_ID, 0);
                        }
                        break;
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
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Payment/Index.cshtml", Gateway);
        }
    }
}
