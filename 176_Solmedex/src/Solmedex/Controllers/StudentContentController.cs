/*
 * Serves student-only pages: a content index, a partial list of the student's registrations with
 * content, the sessions of one registration, and the files of one class session. Each data action
 * reads the customer ID from the decrypted "SolmedexPortal" cookie, using 0 when the cookie or key
 * is missing, and filters or checks ownership with it. Sessions and Files throw
 * UnauthorizedAccessException when the record is not the student's. Each data action catches any
 * exception, stores its message in TempData["Error"] and still renders its view, so failures show
 * an empty list or a partly filled model.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{   
    public class StudentContentController : Controller
    {
         [Authorize(Roles = "Student")]
         public ActionResult Index()
         {
             return View("~/Views/Student/Content/Index.cshtml");
         }

         [Authorize(Roles = "Student")]
         public PartialViewResult Registrations(String TermID = "0", String DepartmentID = "0")
         {
             List<QuameTia.RegistrationStudent> lst = new List<QuameTia.RegistrationStudent>();
             // Set to 0 whatever TermID was passed.
             ViewBag.TermID = 0;

             try
             {
                 // Both stay 0 when the cookie or its keys are absent, and the query then runs
                 // with these zero IDs.
                 long CustomerID = 0; long BranchID = 0;

                 if (Request.Cookies["SolmedexPortal"] != null)
                 {
                     HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                     if (!String.IsNullOrEmpty(aCookie["Customer_ID"]))
                     {
                         CustomerID = long.Parse(aCookie["Customer_ID"]);
                     }

                     if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                     {
                         BranchID = long.Parse(aCookie["Branch_ID"]);
                     }
                 }

                 // The string "0" means no filter and maps to null, so TermID "12" with
                 // DepartmentID "0" gives TermIDC 12 and DepartmentIDC null; a non-numeric value
                 // throws FormatException, which the catch turns into an error message and an
                 // empty list.
                 long? TermIDC = null; long? DepartmentIDC = null;
                 if (TermID != "0")
                 {
                     TermIDC = long.Parse(TermID);
                 }

                 if (DepartmentID != "0")
                 {
                     DepartmentIDC = long.Parse(DepartmentID);
                 }

                 lst = QuameTia.RegistrationStudent.Portal_SelectAllStudentClassesWithContent(CustomerID, BranchID, DepartmentIDC, TermIDC);
             }
             catch (Exception ex)
             {
                 TempData["Error"] = ex.Message;
             }

             // lst is still the empty list created above if any step threw.
             return PartialView("~/Views/Student/Content/Registration.cshtml", lst);
         }
         
         [Authorize(Roles = "Student")]
         public ActionResult Sessions(long ID = 0)
         {
             StudentClassContentSessionsModel Model = new StudentClassContentSessionsModel();
             try
             {
                 long CustomerID = 0;

                 if (Request.Cookies["SolmedexPortal"] != null)
                 {
                     HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                     if (!String.IsNullOrEmpty(aCookie["Customer_ID"]))
                     {
                         CustomerID = long.Parse(aCookie["Customer_ID"]);
                     }
                 }

                 // Ownership check: the registration's student reference must equal the cookie's
                 // customer ID, otherwise access is refused before any content is loaded.
                 if (QuameTia.Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != CustomerID)
                     throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                 Model.Data = QuameTia.RegistrationStudent.Portal_SelectStudentRegistration(ID, null);
                 // Sessions are looked up by the class of the loaded registration, so this depends
                 // on Model.Data being filled first.
                 Model.SessionList = QuameTia.ClassSessions.Portal_SelectAllClassSessionsWithEduContent(Model.Data.Registration_Class_Ref);
             }
             catch (Exception ex)
             {
                 TempData["Error"] = ex.Message;
             }
             return View("~/Views/Student/Content/Sessions.cshtml", Model);
         }

         [Authorize(Roles = "Student")]
         public PartialViewResult Files(long ID = 0)
         {
             List<QuameTia.Edu_ClassSessionFile> lst = new List<QuameTia.Edu_ClassSessionFile>();
             // Default path, replaced only when the cookie carries a non-empty RootPath.
             ViewBag.RootPath = "/Files/";
             try
             {
                 long CustomerID = 0;

                 if (Request.Cookies["SolmedexPortal"] != null)
                 {
                     HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                     if (!String.IsNullOrEmpty(aCookie["Customer_ID"]))
                     {
                         CustomerID = long.Parse(aCookie["Customer_ID"]);
                     }

                     if (!String.IsNullOrEmpty(aCookie["RootPath"]))
                     {
                         ViewBag.RootPath = aCookie["RootPath"];
                     }
                 }

                 // Access check: resolves the session's class, then lists this customer's
                 // registrations in that class as a single page of size int.MaxValue; a count of
                 // zero means the student is not enrolled.
                 if (QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: QuameTia.Edu_ClassSessions.SelectEdu_ClassSessions(ID).ClassSessions_Class_Ref, Registration_Student_Ref: CustomerID).Count == 0)
                     throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                 lst = QuameTia.Edu_ClassSessionFile.SelectAllEdu_ClassSessionFile(ID, true);
             }
             catch (Exception ex)
             {
                 TempData["Error"] = ex.Message;
             }
             return PartialView("~/Views/Student/Content/File.cshtml", lst);
         }
    }    
}
