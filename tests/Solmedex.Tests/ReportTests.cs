/*
 * Drives the company and branch report pages end to end over signed-in sessions. Each test seeds
 * rows through the data classes' Insert methods, then checks the rendered HTML, the Excel
 * workbooks read back with ClosedXML, and the print endpoints' text, which lists each data source
 * with its row count and variables. Each test runs inside SignedIn.Run and gets its users from
 * SignedIn.As with a role and, where given, a branch. The seeded names carry the signed-in user's
 * name so the assertions can pick out the rows each test made. The last test writes a row into a
 * Students table with plain SqlClient and checks the membership sign-in of the student the import
 * page makes from it.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// Company and branch reports: list reports with their filters (teachers, the accounting book), a report printed through the Stimulsoft stand-in
    /// (its page's frame, then the report's data and variables), a printout of one row, and the import of the older
    /// site's students into a branch.
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// The name filter works on the page and on its Data endpoint: it finds the branch's own
        /// teacher and leaves another branch's teacher out. The has-class filter keeps a teacher
        /// with no class on false and drops it on true.
        /// </summary>
        [Fact]
        public void BranchTeacherReportListsTheBranchTeachersByName() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // This teacher is signed in on the branch user's BranchID, which makes it the branch's
            // own teacher. The teacher signed in later gets no branch and is the one that must
            // stay out.
            var teacher = SignedIn.As("Teacher", user.BranchID);
            string html = user.Get("/Branch/Report/Teacher?Customer_LName=" + teacher.UserName);
            // No error paragraph, the same marker that the failing-export test looks for.
            Assert.DoesNotContain("class=\"error\"", html);
            Assert.Contains("<td>" + teacher.UserName + "</td>", html);
            var other = SignedIn.As("Teacher");
            // The Data endpoint takes the same filter names in its query string. The assertion
            // message is the whole response, so a failure shows what came back.
            html = user.Get("/Branch/Report/Teacher/Data?Customer_FName=Sara");
            Assert.True(html.Contains(teacher.UserName), html);
            Assert.DoesNotContain(other.UserName, html);
            // «کلاس دارد»: a teacher of no class is kept by false, not by true
            html = user.Send("/Branch/Report/Teacher?Customer_LName=" + teacher.UserName, "", "Teacher_HasClass", "false");
            Assert.Contains("<td>" + teacher.UserName + "</td>", html);
            // The selected option shows that the pick is rendered back into the form, so sending
            // the form again keeps the filter.
            Assert.Contains("<option value=\"false\" selected=\"selected\">خیر</option>", html);   // a pick of the select, kept
            // With "true" the same row disappears, since no class in this test has this teacher.
            Assert.DoesNotContain("<td>" + teacher.UserName + "</td>", user.Send("/Branch/Report/Teacher?Customer_LName=" + teacher.UserName, "", "Teacher_HasClass", "true"));
        });

        /// <summary>
        /// The branch filter narrows the list to one branch, and a form sent again keeps the branch
        /// from its URL. Teachers of company 2's branch stay out of the list and out of the print
        /// data.
        /// </summary>
        [Fact]
        public void CompanyTeacherReportFiltersByBranch() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // No branch is given here, so the first query filters on this teacher's BranchID. The
            // company user's own BranchID serves below as a branch this teacher is not in.
            var teacher = SignedIn.As("Teacher");
            string html = user.Get("/Company/Report/Teacher?CustomerBranchRel_Branch_Ref=" + teacher.BranchID + "&Customer_LName=" + teacher.UserName);
            Assert.DoesNotContain("class=\"error\"", html);
            Assert.Contains("<td>" + teacher.UserName + "</td>", html);
            // sent again as rendered (as the Excel and print buttons send it), the filter keeps the branch it searched
            Assert.DoesNotContain("<td>" + teacher.UserName + "</td>", user.Send("/Company/Report/Teacher?CustomerBranchRel_Branch_Ref=" + user.BranchID + "&Customer_LName=" + teacher.UserName, ""));
            Assert.Contains("<td>" + teacher.UserName + "</td>", user.Send("/Company/Report/Teacher", "", "Customer_LName", teacher.UserName));
            // another company's branch and its teachers are not reported, by that branch nor by «همه», nor printed
            var branch = new Pub_Branch { Branch_Company_Ref = 2, Branch_Name = "Other " + user.UserName };
            Pub_Branch.InsertPub_Branch(ref branch);
            var outsider = SignedIn.As("Teacher", branch.Branch_ID);
            // Asked for by that branch's ID directly, the outsider is still not listed.
            Assert.DoesNotContain("<td>" + outsider.UserName + "</td>", user.Get("/Company/Report/Teacher?CustomerBranchRel_Branch_Ref=" + branch.Branch_ID + "&Customer_LName=" + outsider.UserName));
            Assert.DoesNotContain("<td>" + outsider.UserName + "</td>", user.Send("/Company/Report/Teacher", "", "Customer_LName", outsider.UserName));
            // In the print data, branch 0 is «همه». The count of 0 shows the outsider is not among
            // the printed rows either.
            Assert.Contains("SelectAllTeacherReport: 0", user.Get("/CRStimul/GetTeacherListReport?CustomerBranchRel_Branch_Ref=0&CustomerGroup_ID=0&CustomerBranchRel_Code=&Customer_FName=&Customer_LName=" + outsider.UserName + "&Customer_MarriageType=0&Customer_Country_Ref=0&Customer_Religion_Ref=0&Customer_Diploma_Ref=0&Customer_BirthDay=&Customer_MarriageDate=&Customer_Active=0&Teacher_HasClass=0&Course_Department_Ref=0&CourseTeacherRel_Course_Ref=0"));
        });

        /// <summary>
        /// Covers the pickers of the company reports: class and student on the
        /// registration-financial report, referrer and marketing type on the student report. It
        /// then checks company scoping, the has-class filter, and the marketing type on the
        /// registration and placement-exam reports.
        /// </summary>
        [Fact]
        public void CompanyReportsFilterByAPickedClassStudentReferrerAndMarketingType() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var student = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Picked" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref student);
            // In this file, Kind 1 on a customer-branch relation is used for students and Kind 2
            // for teachers. This relation puts the student in the company user's branch.
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = student.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = "C" + user.UserName, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.Customer_ID, Registration_RegDate = DateTime.Now, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            // Both picks are sent together. Each select must render «همه» with value 0 first, and
            // the picked option selected.
            string html = user.Send("/Company/Report/RegistrationFinancial", "", "Registration_Class_Ref", cls.Class_ID.ToString(), "Registration_Student_Ref", student.Customer_ID.ToString());
            Assert.Contains("<select name=\"Registration_Class_Ref\"><option value=\"0\">همه</option>", html);
            // Only the option's start is matched, since the class option's text may go on after
            // the title.
            Assert.Contains("<option value=\"" + cls.Class_ID + "\" selected=\"selected\">C" + user.UserName, html);   // picked from the rendered options, and kept
            Assert.Contains("<option value=\"" + student.Customer_ID + "\" selected=\"selected\">Reza Picked" + user.UserName + "</option>", html);
            Assert.Contains("<td>Picked" + user.UserName + "</td>", html);
            // the student report's referrer picked from the company's students
            var referred = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Sara", Customer_LName = "Referred" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref referred);
            var marketing = new Pub_MarketingType { MarketingType_Company_Ref = user.CompanyID, MarketingType_Name = "M" + user.UserName };
            Pub_MarketingType.InsertPub_MarketingType(ref marketing);
            // The referral relation names the first student as referrer through Reagent_Ref and
            // carries the marketing type. Filtering by either must list the referred student and
            // not the referrer, whose own relation has neither.
            var referral = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = referred.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1, CustomerBranchRel_Reagent_Ref = student.Customer_ID, CustomerBranchRel_MarketingType_Ref = marketing.MarketingType_ID };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref referral);
            html = user.Send("/Company/Report/Student", "", "CustomerBranchRel_Reagent_Ref", student.Customer_ID.ToString());
            Assert.Contains("<select name=\"CustomerBranchRel_Reagent_Ref\"><option value=\"0\">همه</option>", html);
            Assert.Contains("<option value=\"" + student.Customer_ID + "\" selected=\"selected\">Reza Picked" + user.UserName + "</option>", html);
            Assert.Contains("<td>Referred" + user.UserName + "</td>", html);
            Assert.DoesNotContain("<td>Picked" + user.UserName + "</td>", html);
            // and its marketing type picked from the company's marketing types
            html = user.Send("/Company/Report/Student", "", "CustomerBranchRel_MarketingType_Ref", marketing.MarketingType_ID.ToString());
            Assert.Contains("<option value=\"" + marketing.MarketingType_ID + "\" selected=\"selected\">M" + user.UserName + "</option>", html);
            Assert.Contains("<td>Referred" + user.UserName + "</td>", html);
            Assert.DoesNotContain("<td>Picked" + user.UserName + "</td>", html);
            // another company's branch and its students are not reported, by that branch nor by «همه»
            var branch = new Pub_Branch { Branch_Company_Ref = 2, Branch_Name = "Other " + user.UserName };
            Pub_Branch.InsertPub_Branch(ref branch);
            var outsider = new Pub_Customer { Customer_Company_Ref = 2, Customer_FName = "Nima", Customer_LName = "Outside" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref outsider);
            var outside = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = outsider.Customer_ID, CustomerBranchRel_Branch_Ref = branch.Branch_ID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref outside);
            Assert.DoesNotContain("<td>Outside" + user.UserName + "</td>", user.Get("/Company/Report/Student?CustomerBranchRel_Branch_Ref=" + branch.Branch_ID + "&Customer_LName=Outside" + user.UserName));
            Assert.DoesNotContain("<td>Outside" + user.UserName + "</td>", user.Send("/Company/Report/Student", "", "Customer_LName", "Outside" + user.UserName));
            // «کلاس دارد»: the student registered in the class, not the referred one
            html = user.Send("/Company/Report/Student", "", "Customer_LName", user.UserName, "Student_HasClass", "true");
            Assert.Contains("<td>Picked" + user.UserName + "</td>", html);
            Assert.DoesNotContain("<td>Referred" + user.UserName + "</td>", html);
            // the registration report's marketing type keeps its students' registrations; the placement-exam report's row shows it and the referrer
            var second = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = referred.Customer_ID, Registration_RegDate = DateTime.Now, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref second);
            html = user.Send("/Company/Report/Registration", "", "CustomerBranchRel_MarketingType_Ref", marketing.MarketingType_ID.ToString());
            Assert.Contains("<td>Referred" + user.UserName + "</td>", html);
            Assert.DoesNotContain("<td>Picked" + user.UserName + "</td>", html);
            // The free exam and its detail row give the referred student an exam entry. Its report
            // row must show the marketing type's name and the referrer's first name.
            var freeExam = new Edu_FreeExam { FreeExam_Branch_Ref = user.BranchID, FreeExam_Name = "F" + user.UserName, FreeExam_Date = DateTime.Now };
            Edu_FreeExam.InsertEdu_FreeExam(ref freeExam);
            var taken = new Edu_FreeExamDtl { FreeExamDtl_FreeExam_Ref = freeExam.FreeExam_ID, FreeExamDtl_Customer_Ref = referred.Customer_ID, FreeExamDtl_Date = DateTime.Now };
            Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref taken);
            html = user.Send("/Company/Report/FreeExam", "", "CustomerBranchRel_MarketingType_Ref", marketing.MarketingType_ID.ToString());
            // The marketing type's name appears as its own cell.
            Assert.Contains("<td>M" + user.UserName + "</td>", html);
            Assert.Contains("<td>Reza</td>", html);
        });

        /// <summary>
        /// Two vouchers a month apart each get one line of 1500 on a new code. A range covering
        /// only the first voucher's month lists only the first line, and a form sent with no dates
        /// lists both.
        /// </summary>
        [Fact]
        public void BranchAccountingBookListsTheBranchVoucherLinesOfTheDates() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Next's upper bound is exclusive, so the show code falls between 10000 and 99998.
            // Seeding from a new Guid's hash gives Random instances made in quick succession
            // different seeds, which makes repeating a show code already stored unlikely.
            var coding = new Acc_Coding { Coding_Company_Ref = user.CompanyID, Coding_Branch_Ref = user.BranchID, Coding_ShowCode = new Random(Guid.NewGuid().GetHashCode()).Next(10000, 99999), Coding_ShowDes = "صندوق", Coding_Create = 1403 };
            Acc_Coding.InsertAcc_Coding(ref coding);
            foreach (string date in new[] { "1403/02/01", "1403/03/01" })
            {
                // ConvertPersianDate turns the slash-separated date into the stored Document_Date.
                // Document_Year_No is given as the same year number as the dates' year part.
                var doc = new Acc_Document { Document_Company_Ref = user.CompanyID, Document_Branch_Ref = user.BranchID, Document_User_Ref = user.UserID, Document_Year_Ref = user.YearID, Document_Year_No = 1403, Document_Date = GlobalFunctions.ConvertPersianDate(date), Document_Des = "", Document_Type = 0 };
                Acc_Document.InsertAcc_Document(ref doc);
                var line = new Acc_DocumentDtl { DocumentDtl_Document_Ref = doc.Document_ID, DocumentDtl_Coding_Ref = coding.Coding_ID, DocumentDtl_Price = 1500, DocumentDtl_Des = "line " + date };
                Acc_DocumentDtl.InsertAcc_DocumentDtl(ref line);
            }
            // The range ends before the second voucher's day, so only the first line appears.
            string html = user.Send("/Branch/Report/Accounting/Book", "", "Document_DateFrom", "1403/02/01", "Document_DateTo", "1403/02/15");
            Assert.DoesNotContain("class=\"error\"", html);
            Assert.Contains("line 1403/02/01", html);
            Assert.DoesNotContain("line 1403/03/01", html);
            // With no dates both lines are listed, so the default range puts no bound on either
            // voucher.
            Assert.Contains("line 1403/03/01", user.Send("/Branch/Report/Accounting/Book", ""));
        });

        /// <summary>
        /// Each case gives a role, a report path and the cell text its total must show. One code
        /// with lines of 1500 and -400 sums to 1100, Balance shows 1100 next to 0, and Floating
        /// lists the -400 line itself. The expected HTML includes a newline and twelve spaces
        /// between cells, so a change to the views' indentation breaks these cases.
        /// </summary>
        [Theory, InlineData("Branch", "/Branch/Report/Accounting/Remain", "<td>1100</td>"), InlineData("Branch", "/Branch/Report/Accounting/Balance", "<td>1100</td>\n            <td>0</td>"), InlineData("Company", "/Company/Report/Accounting/Remain", "<td>1100</td>"), InlineData("Branch", "/Branch/Report/Accounting/Floating", "<td>-400</td>")]
        public void RemainAndBalanceTotalEachCodeAndFloatingListsTheVoucherLines(string role, string path, string total) => SignedIn.Run(a =>
        {
            // SignedIn.Run passes the theory's arguments on as the array a: a[0] is the role, a[1]
            // the path, a[2] the expected cell.
            var user = SignedIn.As(a[0]);
            var coding = new Acc_Coding { Coding_Company_Ref = user.CompanyID, Coding_Branch_Ref = user.BranchID, Coding_ShowCode = new Random(Guid.NewGuid().GetHashCode()).Next(10000, 99999), Coding_ShowDes = "بانک", Coding_Create = 1403 };
            Acc_Coding.InsertAcc_Coding(ref coding);
            // 23:40 on the document's day checks that a date-to bound on that same day still takes
            // it in.
            var doc = new Acc_Document { Document_Company_Ref = user.CompanyID, Document_Branch_Ref = user.BranchID, Document_User_Ref = user.UserID, Document_Year_Ref = user.YearID, Document_Year_No = 1403, Document_Date = GlobalFunctions.ConvertPersianDateTime("1403/02/01", 23, 40), Document_Des = "", Document_Type = 0 };
            Acc_Document.InsertAcc_Document(ref doc);   // late in the day, as a registration at 23:40 makes it
            foreach (decimal price in new[] { 1500m, -400m })
            {
                var line = new Acc_DocumentDtl { DocumentDtl_Document_Ref = doc.Document_ID, DocumentDtl_Coding_Ref = coding.Coding_ID, DocumentDtl_Price = price, DocumentDtl_Des = "" };
                Acc_DocumentDtl.InsertAcc_DocumentDtl(ref line);
            }
            string html = user.Get(a[1]);
            Assert.DoesNotContain("class=\"error\"", html);
            Assert.Contains(a[2], html);
            // A date-to before the document's day drops the total.
            Assert.DoesNotContain(a[2], user.Get(a[1] + "?Document_DateTo=1403/01/15"));
            Assert.Contains(a[2], user.Get(a[1] + "?Document_DateTo=1403/02/01"));   // the end day's whole day
            // Only for the floating report: its print data counts both lines of the voucher.
            if (a[1].EndsWith("Floating")) Assert.Contains("SelectAllAccountingFloating: 2", user.Get("/BRStimul/GetAccountingFloatingReport?Tafsily_Code=&Document_DateFrom=&Document_DateTo=1403/02/01"));
        }, role, path, total);

        /// <summary>
        /// A registration of 900000 with one cash payment of 400000 is listed when filtered by
        /// class and customer. It is dropped when the date-from falls after the payment day, and it
        /// is exported to Excel.
        /// </summary>
        [Fact]
        public void FinancialReportListsAClassPaymentsAndExportsThem() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Payer" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref student);
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = student.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = "A1", Class_Salary = 900000, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.Customer_ID, Registration_RegDate = DateTime.Now, Registration_Salary = 900000, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            // InsertCashPaymentRegistration records the payment against the registration through
            // Payment_Registration_Ref. Cash_Date is the day the report's date filter works on.
            var cash = new CashPaymentCredit { Cash_Branch_Ref = user.BranchID, Cash_Year_Ref = user.YearID, Cash_Customer_Ref = student.Customer_ID, Cash_Number = 1, Cash_RegDate = DateTime.Now,
                Cash_Date = GlobalFunctions.ConvertPersianDate("1403/02/01"), Cash_Price = 400000, Cash_Kind = 1, Payment_Registration_Ref = registration.Registration_ID };
            CashPaymentCredit.InsertCashPaymentRegistration(ref cash);
            string html = user.Send("/Branch/Report/Financial", "", "Registration_Class_Ref", cls.Class_ID.ToString(), "Payment_Customer_Ref", student.Customer_ID.ToString());
            Assert.Contains("<option value=\"" + cls.Class_ID + "\" selected=\"selected\">A1 - </option>", html);   // picked from the branch's classes and customers, «همه» first, and kept
            Assert.Contains("<select name=\"Payment_Customer_Ref\"><option value=\"0\">همه</option>", html);
            Assert.Contains("<option value=\"" + student.Customer_ID + "\" selected=\"selected\">Reza " + student.Customer_LName + "</option>", html);
            Assert.Contains("<td>" + student.Customer_LName + "</td>", html);
            Assert.Contains("<td>400000</td>", html);
            // A date-from one day after the payment leaves no row for this student.
            Assert.DoesNotContain("<td>" + student.Customer_LName + "</td>", user.Send("/Branch/Report/Financial", "", "Registration_Class_Ref", cls.Class_ID.ToString(), "Payment_DateFrom", "1403/02/02"));
            // The workbook is read from the Excel endpoint's response stream. Because CellsUsed
            // yields only non-empty cells, the column under the last-name header must hold exactly
            // the header and this student's last name.
            using (var book = new ClosedXML.Excel.XLWorkbook(user.Client.GetAsync("/Branch/Report/Financial/Excel?Registration_Class_Ref=" + cls.Class_ID).Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new[] { "نام خانوادگی", student.Customer_LName }, book.Worksheet(1).Column(book.Worksheet(1).Search("نام خانوادگی").First().Address.ColumnNumber).CellsUsed().Select(c => c.GetString()));
        });

        /// <summary>
        /// An empty Class_Sex or Customer_Sex field must act as no filter on both registration
        /// reports, for the branch and for the company.
        /// </summary>
        [Fact]
        public void RegistrationReportsTakeAClearedSexBoxAsNoFilter() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = "S" + user.UserName, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            // Each page gets both sex fields sent empty, and the class row must still be listed.
            foreach (string page in new[] { "/Branch/Report/Registration", "/Branch/Report/RegistrationFinancial" })
                Assert.Contains("<td>" + cls.Class_Title + "</td>", user.Send(page, "", "Registration_Class_Ref", cls.Class_ID.ToString(), "Class_Sex", "", "Customer_Sex", ""));
            var company = SignedIn.As("Company", user.BranchID);   // the company's twins of both reports
            foreach (string page in new[] { "/Company/Report/Registration", "/Company/Report/RegistrationFinancial" })
                Assert.Contains("<td>" + cls.Class_Title + "</td>", company.Send(page, "", "Registration_Class_Ref", cls.Class_ID.ToString(), "Class_Sex", "", "Customer_Sex", ""));
        });

        /// <summary>
        /// Each export is given a number filter written in Persian digits. The page must come back
        /// with an error paragraph, for the branch sale export, the company balance export and the
        /// company order export.
        /// </summary>
        [Fact]
        public void SaleExportThatFailsShowsItsErrorOnTheReport() =>
            SignedIn.Run(() =>
            {
                Assert.Contains("<p class=\"error\">", SignedIn.As("Branch").Get("/Branch/Report/Sale/Excel?Document_NumberFrom=۱۲"));
                Assert.Contains("<p class=\"error\">", SignedIn.As("Company").Get("/Company/Report/Accounting/Balance/Excel?Document_NumberFrom=۱۲"));
                Assert.Contains("<p class=\"error\">", SignedIn.As("Company").Get("/Company/Report/Order/Excel?Order_NumberFrom=۱۲"));
            });

        /// <summary>
        /// Builds three classes that differ in teacher, term and day. The teacher and term picks
        /// must be kept and give the same single row in the page, a resent query, the Excel export
        /// and the print data, and the day filter must keep the classes held that day.
        /// </summary>
        [Fact]
        public void ClassReportKeepsItsTeacherTermAndDayPicksInItsExcelAndPrint() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Branch_Ref = user.BranchID, Term_Name = "Term " + user.UserName };
            Edu_Term.InsertEdu_Term(ref term);
            var room = new Pub_Room { Room_Branch_Ref = user.BranchID, Room_Name = "Room " + user.UserName, Room_Capacity = 30 };
            Pub_Room.InsertPub_Room(ref room);
            // Each teacher is a customer flagged as a teacher and tied to the branch with Kind 2.
            // ToArray keeps their customer IDs in order, Ali first.
            var teachers = new[] { "Ali", "Mina" }.Select(name =>
            {
                var teacher = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = name, Customer_LName = user.UserName, Customer_IsTeacher = true, Customer_Active = true, Customer_RegDate = DateTime.Now };
                Pub_Customer.InsertPub_Customer(ref teacher);
                var relation = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = teacher.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 2, CustomerBranchRel_Ok = true };
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref relation);
                return teacher.Customer_ID;
            }).ToArray();
            // A: Ali, the term, Sunday (2); B: Mina, the term, Monday (3); C: Ali, no term, Sunday
            foreach (var (title, termID, teacher, day) in new[] { ("A", term.Term_ID, teachers[0], (byte)2), ("B", term.Term_ID, teachers[1], (byte)3), ("C", 0L, teachers[0], (byte)2) })
            {
                // A term of 0 means no term, so C differs from A only by the term filter, while B
                // differs from A in teacher and day.
                var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Term_Ref = termID, Class_Title = title + user.UserName, Class_Capacity = 10, Class_BeginDate = DateTime.Now };
                Edu_Class.InsertEdu_Class(ref cls);
                var rel = new Edu_ClassTeacherRel { ClassTeacherRel_Class_Ref = cls.Class_ID, ClassTeacherRel_Teacher_Ref = teacher, ClassTeacherRel_MainTeacher = true, ClassTeacherRel_PaymentType = 1 };
                Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref rel);
                var time = new Edu_ClassTime { ClassTime_Class_Ref = cls.Class_ID, ClassTime_Room_Ref = room.Room_ID, ClassTime_Day = day, ClassTime_BeginTime = "08:00", ClassTime_EndTime = "10:00" };
                Edu_ClassTime.InsertEdu_ClassTime(ref time);
            }
            string page = "/Branch/Report/Class", query = "?Class_Department_Ref=0&Class_Term_Ref=" + term.Term_ID + "&Course_CourseGroup_Ref=0&Class_Course_Ref=0&Class_ClassType_Ref=0&Class_Teacher_Ref=" + teachers[0]
                + "&ClassTime_Room_Ref=0&ClassTime_Day=0&Class_BeginDateFrom=&Class_BeginDateTo=&Class_EndDateFrom=&Class_EndDateTo=&Class_ExamDateFrom=&Class_ExamDateTo=&Class_CapacityFrom=&Class_CapacityTo="
                + "&Class_SessionCountFrom=&Class_SessionCountTo=&ClassTime_BeginTime=&ClassTime_EndTime=&Class_Closed=0&Class_Suspend=0&Class_Sex=0";   // the form's fields, as its search, Excel and print buttons send them
            // Filtering by Ali and the term leaves A alone: B has Mina and C has no term.
            string html = user.Send(page, "", "Class_Teacher_Ref", teachers[0].ToString(), "Class_Term_Ref", term.Term_ID.ToString());
            Assert.Matches("<select name=\"Class_Teacher_Ref\"[^>]*>\\s*<option value=\"0\">همه</option>", html);
            Assert.Contains("<option value=\"" + teachers[0] + "\" selected=\"selected\">Ali " + user.UserName + "</option>", html);   // both picks kept
            Assert.Contains("<option value=\"" + term.Term_ID + "\" selected=\"selected\">Term " + user.UserName + "</option>", html);
            // the form sent again as rendered (its Excel and print buttons send the same fields) lists A alone, as the search did
            foreach (string rows in new[] { html, user.Send(page + query, "") })
                Assert.Equal(new[] { "A" + user.UserName }, Regex.Matches(rows, "<td>([ABC]" + user.UserName + ")</td>").Cast<Match>().Select(m => m.Groups[1].Value));
            // The first response and a resend of the full query must each yield A alone among the
            // three titles. The Excel export of the same query holds only A under its name header.
            using (var book = new ClosedXML.Excel.XLWorkbook(user.Client.GetAsync(page + "/Excel" + query).Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new[] { "نام", "A" + user.UserName }, book.Worksheet(1).Column(book.Worksheet(1).Search("نام").First().Address.ColumnNumber).CellsUsed().Select(c => c.GetString()));
            // The print data's class source has one row for the same query.
            Assert.Contains("SelectAllClassesReport: 1", user.Get("/BRStimul/GetClassListReport" + query));
            // «روز»: a day picked from همه and the days, kept, keeps the classes held that day
            html = user.Send(page + "?Class_Teacher_Ref=" + teachers[0], "", "ClassTime_Day", "2");
            Assert.Contains("<option value=\"2\" selected=\"selected\">یکشنبه</option>", html);
            Assert.Equal(new[] { "A" + user.UserName, "C" + user.UserName }, Regex.Matches(html, "<td>([ABC]" + user.UserName + ")</td>").Cast<Match>().Select(m => m.Groups[1].Value));
            // Day 3 with no teacher given must leave A out, since A is held only on day 2.
            Assert.DoesNotContain("<td>A" + user.UserName + "</td>", user.Send(page, "", "ClassTime_Day", "3"));
        });

        /// <summary>
        /// A 900000 registration and a 400000 payment give two movements and a remainder of 500000.
        /// The test checks the page, its date bounds, Excel, print data, the debit and credit
        /// summary, and sending a message to the listed students.
        /// </summary>
        [Fact]
        public void FinancialStatusListsAStudentsMovementsAndTheSummaryItsSums() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            SignedIn.As("Student", user.BranchID);   // a student with no movements is not listed in the summary
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = "A1", Class_Salary = 900000, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = GlobalFunctions.ConvertPersianDate("1403/02/01"),
                Registration_Salary = 900000, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            var cash = new CashPaymentCredit { Cash_Branch_Ref = user.BranchID, Cash_Year_Ref = user.YearID, Cash_Customer_Ref = student.CustomerID, Cash_Number = 1, Cash_RegDate = DateTime.Now,
                Cash_Date = GlobalFunctions.ConvertPersianDate("1403/02/05"), Cash_Price = 400000, Cash_Kind = 1, Payment_Registration_Ref = registration.Registration_ID };
            CashPaymentCredit.InsertCashPaymentRegistration(ref cash);
            string page = "/Branch/Report/FinancialStatus", id = student.CustomerID.ToString();
            Assert.Contains("<option value=\"" + id + "\"", user.Get(page));
            string html = user.Send(page, "", "Customer_ID", id);
            Assert.Contains("<td>ثبت نام</td>", html);
            // The registration's 900000 less the 400000 paid gives the 500000 on the payment row.
            Assert.Contains("<td>400000</td>\n            <td>500000</td>", html);   // paid, and what remains
            // An end date before the payment day drops the payment's row.
            Assert.DoesNotContain("<td>پرداخت</td>", user.Send(page, "", "Customer_ID", id, "EndDate", "1403/02/02"));
            Assert.Contains("<td>400000</td>\n            <td>500000</td>", user.Send(page, "", "Customer_ID", id, "BeginDate", "1403/02/03"));   // from what remained before the date
            // The query sends every field of the form, with 0 and empty meaning no filter.
            string query = "?Customer_ID=" + id + "&Department_ID=0&Term_ID=0&BeginDate=&EndDate=";
            // The remain column runs down the movements: 900000 after the registration, then
            // 500000 after the payment.
            using (var book = new ClosedXML.Excel.XLWorkbook(user.Client.GetAsync(page + "/Excel" + query).Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new[] { "مانده", "900000", "500000" }, book.Worksheet(1).Column(book.Worksheet(1).Search("مانده").First().Address.ColumnNumber).CellsUsed().Select(c => c.GetString()));
            // The print data holds the two movements, the registration and the payment.
            Assert.Contains("SelectAllFinancialStatus: 2", user.Get("/BRStimul/GetFinancialStatusReport" + query));
            // The summary: one row per student of the branch, with its sums; Status 1 keeps those in debit, 2 in credit; a message goes to those listed.
            html = user.Send("/Branch/Report/FinancialStatusSummary", "", "Status", "1");
            Assert.Contains("<td>" + student.UserName + "</td>", html);
            // In the summary row, 900000 is charged, 400000 paid and 500000 remains.
            Assert.Contains("<td>900000</td>\n            <td>400000</td>\n            <td>500000</td>", html);
            // The row links to the student's own status page by Customer_ID.
            Assert.Contains("/Branch/Report/FinancialStatus?Customer_ID=" + id, html);
            Assert.DoesNotContain(student.UserName, user.Send("/Branch/Report/FinancialStatusSummary", "", "Status", "2"));
            // With the begin date between registration and payment, the charge falls before the
            // range and shows 0. Paid and remaining still show 400000 and 500000.
            Assert.Contains("<td>0</td>\n            <td>400000</td>\n            <td>500000</td>", user.Send("/Branch/Report/FinancialStatusSummary", "", "Status", "1", "BeginDate", "1403/02/03"));
            // Posting subject and body to the summary's /Message path with Status 1 must return
            // only the confirmation text.
            Assert.Equal("پیام فرستاده شد", user.Send("/Branch/Report/FinancialStatusSummary?Status=1", "/Message", "Message_Subject", "بدهی", "Message_Body", "[مانده]"));
            // The listed student finds the subject among its messages.
            Assert.Contains("بدهی", student.Get("/Student/Message"));
            // With Status 0, the second student, who has no movements, must still be absent. The
            // export's last-name column holds only the header and this student.
            query = "?Department_ID=0&Term_ID=0&CustomerGroup_ID=0&BeginDate=&EndDate=&Status=0";
            using (var book = new ClosedXML.Excel.XLWorkbook(user.Client.GetAsync("/Branch/Report/FinancialStatusSummary/Excel" + query).Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new[] { "نام خانوادگی", student.UserName }, book.Worksheet(1).Column(book.Worksheet(1).Search("نام خانوادگی").First().Address.ColumnNumber).CellsUsed().Select(c => c.GetString()));
            // The summary's print data has this one student's row.
            Assert.Contains("SelectAllFinancialStatusSummary: 1", user.Get("/BRStimul/GetFinancialStatusSummaryReport" + query));
        });

        /// <summary>
        /// The print page points at its data URL with the same query, and the report page has a
        /// button posting to the print page. The data shows the report name, one teacher row, the
        /// branch row and the site root variable.
        /// </summary>
        [Fact]
        public void TeacherListPrintsTheFilteredRowsWithItsVariables() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var teacher = SignedIn.As("Teacher", user.BranchID);
            string query = "?CustomerGroup_ID=0&CustomerBranchRel_Code=&Customer_FName=&Customer_LName=" + teacher.UserName + "&Customer_MarriageType=0&Customer_Country_Ref=0&Customer_Religion_Ref=0&Customer_Diploma_Ref=0&Customer_BirthDay=&Customer_MarriageDate=&Customer_Active=0&Teacher_HasClass=0&Course_Department_Ref=0&CourseTeacherRel_Course_Ref=0";
            // The print page encodes & as &amp; in its HTML, so it is turned back before the data
            // URL is matched.
            Assert.Contains("/BRStimul/GetTeacherListReport" + query, user.Get("/BRStimul/TeacherList" + query).Replace("&amp;", "&"));
            Assert.Contains("formaction=\"/BRStimul/TeacherList\"", user.Get("/Branch/Report/Teacher"));
            string report = user.Get("/BRStimul/GetTeacherListReport" + query);
            Assert.Contains("TeacherList", report);
            Assert.Contains("SelectAllTeacherReport: 1", report);
            Assert.Contains("SelectPub_Branch: 1", report);
            Assert.Contains("RootUrl: " + SignedIn.Site, report);
        });

        /// <summary>
        /// The department picked on the report page is carried into hidden fields under
        /// WaitingList_Department_Ref, and the print data accepts those fields.
        /// </summary>
        [Fact]
        public void CompanyWaitingListPrintsWithTheListedDepartment() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string html = user.Get("/Company/Report/WaitingList?Class_Department_Ref=7&WaitingList_Registered=0");
            // Joins each hidden input's name and value into a query string, the fields the print
            // button sends.
            string query = string.Join("&", Regex.Matches(html, "type=\"hidden\" name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value));
            Assert.Contains("WaitingList_Department_Ref=7", query);
            // The count 0 is what this test expects for department 7. The call checks that the
            // hidden fields form a query the print data accepts.
            Assert.Contains("SelectAllWaitingListReport: 0", user.Get("/CRStimul/GetWaitingListReport?" + query));
        });

        /// <summary>
        /// The printout page embeds its data URL, and the data holds the student and the one phone
        /// added. A student signed in without this branch yields no customer row.
        /// </summary>
        [Fact]
        public void StudentPrintoutShowsTheStudentAndPhones() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var phone = new CustomerPhone { CustomerPhoneRel_Customer_Ref = student.CustomerID, CustomerPhoneRel_Phone = "09120000000" };
            CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
            // The printout page must name its data URL with the same ID.
            Assert.Contains("/BStimul/GetStudentReport?ID=" + student.CustomerID, user.Get("/BStimul/Student?ID=" + student.CustomerID));
            string report = user.Get("/BStimul/GetStudentReport?ID=" + student.CustomerID);
            Assert.Contains("SelectBranchCustomer: 1", report);
            Assert.Contains("SelectAllCustomerPhone: 1", report);
            // A student signed in with no branch given is not this branch's, so the branch
            // customer source is empty.
            Assert.Contains("SelectBranchCustomer: 0", user.Get("/BStimul/GetStudentReport?ID=" + SignedIn.As("Student").CustomerID));
        });

        /// <summary>
        /// A row written straight into the Students table is brought into the branch by posting the
        /// source connection string. It becomes a membership user named by its national code, with
        /// the table's password, and a second import reports the code as used.
        /// </summary>
        [Fact]
        public void ImportBringsTheOlderSiteStudentsIntoTheBranch() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Next's exclusive bound gives nine digits from 100000000 to 999999998, and the
            // appended "1" makes a ten-digit code. It is used as StdCode, NCode and the membership
            // user name.
            string ncode = new Random(Guid.NewGuid().GetHashCode()).Next(100000000, 999999999) + "1";
            // The source is the database of this named connection, so the row inserted below is
            // the one the import reads.
            string old = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            using (var con = new SqlConnection(old))
            {
                // The parameters carry the code twice, a new Guid for SchoolID and a last name
                // built from the code. The password is a literal in the SQL.
                var com = new SqlCommand("insert into Students (StdCode, GroupID, SchoolID, NCode, FName, LName, Mobil, Password) values (@c, 1, @s, @n, 'Reza', @l, '09121111111', 'rz2580')", con);
                com.Parameters.AddWithValue("@c", ncode);
                com.Parameters.AddWithValue("@s", Guid.NewGuid());
                com.Parameters.AddWithValue("@n", ncode);
                com.Parameters.AddWithValue("@l", "Imported" + ncode);
                con.Open();
                com.ExecuteNonQuery();
            }
            // The import page shows the SourceConnection field before anything is posted.
            Assert.Contains("SourceConnection", user.Get("/Import/Student"));
            string html = user.Post("/Import/Student", "SourceConnection", old);
            // The assertion message is the page's error text, so a failed import shows why it
            // failed.
            Assert.True(Pub_Customer.ExistsCustomerNCode(user.CompanyID, ncode, 0), Regex.Match(html, "class=\"error\">([^<]*)").Value);
            // The import also made a membership user under the national code.
            Assert.NotNull(System.Web.Security.Membership.GetUser(ncode));
            // The student signs in with the older site's password, not with the last digits of the national code.
            Assert.True(System.Web.Security.Membership.ValidateUser(ncode, "rz2580"));
            Assert.False(System.Web.Security.Membership.ValidateUser(ncode, ncode.Substring(ncode.Length - 6)));
            // A second import of the same source is refused with the code-already-used message
            // naming the code.
            Assert.Contains("کد ملی قبلاً استفاده شده است. " + ncode, user.Post("/Import/Student", "SourceConnection", old));
        });
    }
}
