/*
 * Serves the student side of certificates: one certificate page, a list of certificates, a request
 * for a certificate that may lead on to payment, and a list of certificates issued to the student.
 * The customer, branch and company IDs come from the decrypted "SolmedexPortal" cookie, and each
 * ID stays 0 when the cookie or its value is missing. Every action catches any exception and puts
 * its message in TempData["Error"]. It then still renders its view with an empty model, or
 * redirects to the certificate page. CertificateRequest checks for a duplicate first, then inserts
 * the request, and adds a basket row only when the certificate has a price.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;
using QuameTia;
using System.Transactions;
using System.Web.Configuration;
using System.Web.Security;
using System.Data.SqlClient;
using System.Data.Linq;
using System.Web.UI;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Security;

namespace Solmedex.Controllers
{
    public class StudentCertificateController : Controller
    {
        //گواهينامه هاي دانش آموخته
        [Authorize(Roles = "Student")]
        public ActionResult Index(long ID = 0)
        {
            Edu_Certificate obj = new Edu_Certificate();
            // This default stays in place if the lookup throws before the configured RootPath is
            // read.
            ViewBag.RootPath = "/Files/";

            try
            {
                // ID is 0 when the route gives none, and that value is passed on to the lookup
                // unchanged.
                obj = Edu_Certificate.SelectEdu_Certificate(ID);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (Exception e)
            {
                // On failure the view gets the blank Edu_Certificate created above, not null.
                TempData["Error"] = e.Message;
            }

            return View("~/Views/Student/Certificate/Index.cshtml", obj);
        }

        //لیست گواهینامه های دانشجو
        [Authorize(Roles = "Student")]
        public ActionResult CertificateList()
        {
            List<Edu_Certificate> obj = new List<Edu_Certificate>();
            ViewBag.RootPath = "/Files/";

            try
            {
                // If long.Parse meets a value that is not numeric, it throws, and the catch below
                // shows that message over an empty list.
                long ucBranch_ID = 0;
                long ucCompany_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cl = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cl["Branch_ID"]))
                    { ucBranch_ID = long.Parse(cl["Branch_ID"]); }
                    if (!string.IsNullOrEmpty(cl["Company_ID"]))
                    { ucCompany_ID = long.Parse(cl["Company_ID"]); }
                }

                // The company and branch read from the cookie are passed in, so a missing cookie
                // sends 0 for both.
                obj = Edu_Certificate.SelectAllEdu_Certificate(ucCompany_ID, ucBranch_ID, true);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return View("~/Views/Student/Certificate/List.cshtml", obj);
        }

        //درخواست صدور گواهينامه 
        [Authorize(Roles = "Student")]
        public RedirectResult CertificateRequest(long ID = 0)
        {
            try
            {
                long ucCustomerRef = 0;
                long ucBranch_ID = 0;
                long ucCompany_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cl = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cl["Customer_ID"]))
                    { ucCustomerRef = long.Parse(cl["Customer_ID"]); }

                    if (!string.IsNullOrEmpty(cl["Branch_ID"]))
                    { ucBranch_ID = long.Parse(cl["Branch_ID"]); }        
                    if (!string.IsNullOrEmpty(cl["Company_ID"]))
                    { ucCompany_ID = long.Parse(cl["Company_ID"]); }
                }

                // The check uses branch, student and certificate together, and it returns before
                // the insert, so repeating the request adds no second row.
                if (Edu_CertificateRequest.ExistsCertificateRequest(ucBranch_ID, ucCustomerRef, ID))
                {
                    TempData["Error"] = "شما قبلاً برای این گواهینامه درخواست داده اید.";
                    return Redirect("/Student/Certificate/" + ID);
                }

                // A new request is saved with status 0 and the current server time.
                Edu_CertificateRequest obj = new Edu_CertificateRequest();
                obj.CertificateRequest_Branch_Ref = ucBranch_ID;
                obj.CertificateRequest_Certificate_Ref = ID;
                obj.CertificateRequest_Date = DateTime.Now;
                obj.CertificateRequest_Status = 0;
                obj.CertificateRequest_Student_Ref = ucCustomerRef;
                // obj is passed by ref, and its CertificateRequest_ID is read afterwards for both
                // the basket row and the payment URL.
                Edu_CertificateRequest.InsertEdu_CertificateRequest(ref obj);

                TempData["Message"] = "درخواست شما ثبت شد";

                // The price is looked up only after the request is saved. A price of 0 ends on the
                // certificate page with the success message set above.
                Edu_Certificate objCertificate = Edu_Certificate.SelectEdu_Certificate(ID);
                if (objCertificate.Certificate_Price == 0)
                {
                    return Redirect("/Student/Certificate/" + ID);
                }

                //خريد گواهينامه
                Registrations.InsertBasket(null, ucCustomerRef, obj.CertificateRequest_ID, null, null, ucBranch_ID, objCertificate.Certificate_Price, 0, 0, "Edu_Certificate", false);
                // The payment page is addressed by the request ID, not the certificate ID, and
                // typ=cert is added to the query.
                return Redirect("/Student/Payment/" + obj.CertificateRequest_ID + "?typ=cert");
            }
            catch (Exception e)
            {
                // Any failure here, including a malformed cookie value, ends on the certificate
                // page with the exception text.
                TempData["Error"] = e.Message;
            }

            return Redirect("/Student/Certificate/" + ID);
        }

        //صدور گواهينامه 
        [Authorize(Roles = "Student")]
        public ActionResult Issue()
        {
            List<Edu_CertificateIssue> obj = new List<Edu_CertificateIssue>();
            try
            {
                long ucCustomerRef = 0;
                long ucBranch_ID = 0;
                long ucCompany_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cl = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cl["Customer_ID"]))
                    { ucCustomerRef = long.Parse(cl["Customer_ID"]); }

                    if (!string.IsNullOrEmpty(cl["Branch_ID"]))
                    { ucBranch_ID = long.Parse(cl["Branch_ID"]); }
                    if (!string.IsNullOrEmpty(cl["Company_ID"]))
                    { ucCompany_ID = long.Parse(cl["Company_ID"]); }
                }

                // Results are keyed by student, company and branch from the cookie, and the last
                // two arguments are passed as null.
                obj = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(ucCustomerRef, ucCompany_ID, ucBranch_ID, null, null);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            // When the query fails, the view gets the empty list created above.
            return View("~/Views/Student/Certificate/Issue.cshtml", obj);
        }
    }
}
