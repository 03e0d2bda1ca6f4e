/*
 * Drives the head-office pages through signed-in HTTP sessions and checks both the HTML they
 * return and the rows the data layer reads back. Each test first makes its own rows, named with
 * NewName so it can pick them out by name among rows left by earlier runs. Most tests follow one
 * order: create through a form or a direct insert, read the new ID back from the data layer or
 * from a link in the page, change or link child rows, then show that the parent's delete is
 * refused while children exist. Several tests also set up rows under company 2 and expect the
 * company user's edit, delete or deliver requests on them to be refused and the rows left
 * unchanged.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The head office's base lists, exams, question bank and messages (the Company list controllers).</summary>
    public class CompanyListsTests
    {
        /// <summary>
        /// Builds "n" plus the first 8 hex digits of a new Guid, for example "n3f9a1c0b": nine
        /// characters, with letters and digits only, so the name can be matched inside HTML and is
        /// unlikely to repeat between runs. This is what lets Single(x =&gt; x.Name == name) find
        /// exactly one row.
        /// </summary>
        static string NewName() => "n" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A list page: add a row through its form, see it, rename it where the form edits, delete it through its row's link.</summary>
        [Theory]
        [InlineData("/Company/Assure", "Assure_Name", "Assure_Cent1", "7", "Assure_Cent2", "3")]
        [InlineData("/Company/AttachmentType", "AttachmentType_Name", "AttachmentType_ForStudent", "on")]
        [InlineData("/Company/Certificate", "Certificate_Name", "Certificate_LName", "Cert", "Certificate_Price", "1000")]
        [InlineData("/Company/ClassType", "ClassType_Name", "ClassType_Parent_Ref", "0")]
        [InlineData("/Company/ContactStatus", "ContactStatus_Name")]
        [InlineData("/Company/Department", "Department_Name", "Department_AccCode", "0")]
        [InlineData("/Company/Diploma", "Diploma_Name", "Diploma_LName", "BA")]
        [InlineData("/Company/DiscountType", "DiscountType_Name", "DiscountType_Type", "Cash", "DiscountType_Amount", "10")]
        [InlineData("/Company/Education", "Education_Name", "Education_LName", "Math")]
        [InlineData("/Company/Grade", "Grade_Title", "Grade_Code", "G1", "Grade_PriceSession", "100", "Grade_PriceHour", "50", "Grade_Percent", "10")]
        [InlineData("/Company/Holiday", "Holiday_Description")]   // its date as rendered: today
        [InlineData("/Company/Jobs", "Job_Name", "Job_LName", "Clerk")]
        [InlineData("/Company/Marketing", "MarketingType_Name")]
        [InlineData("/Company/OrgLevel", "OrgLevel_Name")]
        [InlineData("/Company/PaymentType", "PaymentType_Name", "PaymentType_Type", "1", "PaymentType_Kind", "0", "PaymentType_ImportType", "Cash", "PaymentType_ExportType", "Bank")]
        [InlineData("/Company/PhoneType", "PhoneType_Name")]
        [InlineData("/Company/PremiumType", "PremiumType_Name", "PremiumType_Kind", "1", "PremiumType_Operation", "1", "PremiumType_Effect", "1")]
        [InlineData("/Company/Religion", "Religion_Name")]
        [InlineData("/Company/RequestType", "RequestType_Name", "RequestType_Student", "on")]
        public void ListKeepsItsRows(string page, string nameField, params string[] fields) => SignedIn.Run(a =>
        {
            // The lambda reads its inputs from a, the array built after it. a[0] is the page, a[1]
            // is the name field, and the rest are field-name and value pairs taken from the
            // InlineData row.
            var user = SignedIn.As("Company");
            // The ID field is derived from the name field's prefix. For example, "Grade_Title"
            // gives "Grade_ID", and "MarketingType_Name" gives "MarketingType_ID".
            string page_ = a[0], name = NewName(), idField = a[1].Split('_')[0] + "_ID";
            // Only pages whose form already renders an input for that ID field go through the
            // rename step below. The other pages are only added and deleted.
            bool edits = user.Get(page_).Contains("name=\"" + idField + "\"");
            // The name pair goes first, followed by the row's extra pairs. For Assure, the post
            // carries Assure_Name, the new name, Assure_Cent1=7 and Assure_Cent2=3.
            string html = user.Send(page_, page_ + "/Register", new[] { a[1], name }.Concat(a.Skip(2)).ToArray());
            Assert.DoesNotContain("class=\"error\"", html);
            // The search starts at the table cell holding the new name, so the first Delete link
            // it finds belongs to that row. If the name is missing, IndexOf returns -1, Substring
            // throws, and the test fails at this step.
            string id = System.Text.RegularExpressions.Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), page_ + "/Delete/(\\d+)").Groups[1].Value;
            if (edits)
            {
                // This posts again with the captured ID and the name plus "x", then expects the
                // changed name in the returned page.
                html = user.Send(page_, page_ + "/Register", new[] { "=" + idField, id, a[1], name + "x" }.Concat(a.Skip(2)).ToArray());
                Assert.Contains(name + "x", html);
            }
            html = user.Get(page_ + "/Delete/" + id);
            // A renamed row also contains the original name, so this check covers both the edited
            // and the unedited case.
            Assert.DoesNotContain(name, html);
            Assert.DoesNotContain("class=\"error\"", html);
        }, new[] { page, nameField }.Concat(fields).ToArray());

        /// <summary>A tax bracket's rows sit under it, numbered by amount; an assessment with rows can't be deleted.</summary>
        [Fact]
        public void AssessmentKeepsItsBrackets() => SignedIn.Run(() =>
        {
            // The second bracket (1000 to 5000) is registered after the first (5000 to 9000). The
            // assertions below show that row numbers follow the amounts, not the order in which
            // the brackets were saved.
            var user = SignedIn.As("Company");
            string name = NewName();
            user.Send("/Company/Assessment", "/Assessment/Register", "Assessment_Name", name);
            // The assessment's ID is not in the response, so it is read back by its unique name
            // from company 1's list.
            long id = Pay_Assessment.SelectAllPay_Assessment(1).Single(x => x.Assessment_Name == name).Assessment_ID;
            user.Send("/Company/Assessment/Details/Data/" + id, "/Details/Register",
                "AssessmentDtl_Amount1", "5000", "AssessmentDtl_Amount2", "9000", "AssessmentDtl_Cent", "15");
            user.Send("/Company/Assessment/Details/Data/" + id, "/Details/Register",
                "AssessmentDtl_Amount1", "1000", "AssessmentDtl_Amount2", "5000", "AssessmentDtl_Cent", "10");
            var rows = Pay_AssessmentDtl.SelectAllPay_AssessmentDtl(id);
            // Two brackets were saved, so there should be exactly rows 1 and 2.
            Assert.Equal(new[] { 1, 2 }, rows.Select(x => x.AssessmentDtl_Row));
            // Row 1 is the 1000 bracket even though it was saved second.
            Assert.Equal(1000m, rows[0].AssessmentDtl_Amount1);
            Assert.Contains("<td>9000</td>", user.Get("/Company/Assessment/Details/Data/" + id));
            // While bracket rows exist, the delete page answers with this message and keeps the
            // assessment.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Assessment/Delete/" + id));
            // Each bracket is deleted through the details page. returnUrl brings the response back
            // to the assessment list.
            foreach (var row in rows) user.Get("/Company/Assessment/Details/Delete/" + row.AssessmentDtl_ID + "?returnUrl=/Company/Assessment");
            // With no brackets left, the same delete request now removes the assessment, so its
            // name no longer appears on the page.
            Assert.DoesNotContain(name, user.Get("/Company/Assessment/Delete/" + id));
        });

        /// <summary>A bank's accounts list under it, the cash box's (bank 0) apart; a bank with accounts can't be deleted.</summary>
        [Fact]
        public void BankKeepsItsAccounts() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Three unique names: one for the bank, one for an account under it, and one for an
            // account under bank 0.
            string bank = NewName(), account = NewName(), cash = NewName();
            user.Send("/Company/Bank", "/Bank/Register", "Bank_Name", bank);
            long id = Csh_Bank.SelectAllCsh_Bank(1).Single(x => x.Bank_Name == bank).Bank_ID;
            // The same account form is posted twice. The first post files the account under the
            // new bank's ID, and the second files it under "0".
            foreach (var (bankRef, name) in new[] { (id.ToString(), account), ("0", cash) })
                user.Send("/Company/Bank/Account/Data/" + bankRef, "/Account/Register", "Account_Name", name, "Account_Number", "123");
            string accounts = user.Get("/Company/Bank/Account/Data/" + id);
            Assert.Contains(account, accounts);
            // Each bank's account page shows only its own accounts. The bank-0 account must not
            // leak into the new bank's page.
            Assert.DoesNotContain(cash, accounts);
            Assert.Contains(cash, user.Get("/Company/Bank/Account/Data/0"));
            // The new bank now holds an account, so its delete is refused.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Bank/Delete/" + id));
        });

        /// <summary>A payment type saved as cash (its document kind picked from the select) lets a branch receive cash, which takes the company's first cash type.</summary>
        [Fact]
        public void PaymentTypeSavedAsCashServesTheBranchCashPage() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = NewName();
            // Type 3 is the value that the check below expects to render as the selected cash
            // option.
            string html = user.Send("/Company/PaymentType", "/Register", "PaymentType_Name", name, "PaymentType_Type", "3");
            // The search starts at the new row's name input, so the selected option checked here
            // belongs to that row and not to an earlier one.
            Assert.Contains("<option value=\"3\" selected=\"selected\">نقد</option>", html.Substring(html.IndexOf("value=\"" + name + "\"")));   // its row keeps cash picked
            var clerk = SignedIn.As("Branch");
            // BranchFinanceTests.CashBox gives the branch clerk a cash-box account under a name
            // built from the payment type's name. Its ID is used as the receipt's account.
            long box = BranchFinanceTests.CashBox(clerk, "صندوق " + name);
            // A cash receipt of 1000 is posted to that box, and the branch's receipt confirmation
            // must appear in the response.
            Assert.Contains("دریافت نقدی ثبت شد", clerk.Send("/Branch/Document/Receive/Money", "/Branch/Document/Receive/Money", "Cash_Account_Ref", box.ToString(), "Cash_Price", "1000", "Cash_Date", "1403/02/01"));
        });

        /// <summary>"Access for all" gives every branch user of the company the account, department or discount type; Deny takes the discount back.</summary>
        [Theory]
        [InlineData("Bank")]
        [InlineData("Department")]
        [InlineData("DiscountType")]
        public void AccessGoesToEveryBranchUser(string list) => SignedIn.Run(a =>
        {
            // The branch user whose access is checked is signed in before the company user grants
            // access.
            var clerk = SignedIn.As("Branch");
            var user = SignedIn.As("Company");
            // The ID of whichever row the branch below creates directly in company 1.
            long id;
            if (a[0] == "Bank")
            {
                // For "Bank", the granted item is an account marked as cash, not a bank.
                var account = new Csh_Account { Account_Company_Ref = 1, Account_Name = NewName(), Account_IsCash = true };
                Csh_Account.InsertCsh_Account(ref account);
                id = account.Account_ID;
            }
            else if (a[0] == "Department")
            {
                var department = new Pub_Department { Department_Company_Ref = 1, Department_Name = NewName() };
                Pub_Department.InsertPub_Department(ref department);
                id = department.Department_ID;
            }
            else
            {
                var discount = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Name = NewName(), DiscountType_Active = true };
                Pub_DiscountType.InsertPub_DiscountType(ref discount);
                id = discount.DiscountType_ID;
            }
            // A GET on the Access action grants the item to every branch user of the company.
            // Nothing is read from the response.
            user.Get("/Company/" + a[0] + "/Access/" + id);
            // Picks the existence check that matches the list, always for the clerk's own user and
            // branch. It is a function so it can be asked again after Deny.
            Func<bool> has = () => a[0] == "Bank" ? UserAccounts.ExistsUserAccount(clerk.UserID, id, clerk.BranchID)
                : a[0] == "Department" ? UserDepartments.ExistsUserDepartment(clerk.UserID, id, clerk.BranchID)
                : UserDiscounts.ExistsUserDiscount(clerk.UserID, id, clerk.BranchID);
            Assert.True(has());
            // Only the discount type is taken back here. The other two lists are checked for the
            // grant alone.
            if (a[0] == "DiscountType")
            {
                user.Get("/Company/DiscountType/Deny/" + id);
                Assert.False(has());
            }
        }, list);

        /// <summary>An exam's scores (in their order, each calculation parameter once), departments and score analysis; an exam in use can't be deleted.</summary>
        [Fact]
        public void ExamKeepsScoresDepartmentsAndAnalysis() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = NewName();
            // The exam is made through its form with pass score 50 and fail score 30, then found
            // again by name.
            user.Send("/Company/Exam", "/Exam/Register", "Exam_Name", name, "Exam_PassScore", "50", "Exam_FailScore", "30");
            long exam = Edu_Exam.SelectAllEdu_Exam(1).Single(x => x.Exam_Name == name).Exam_ID;
            // Oral is given sign "A" and number "01". Written, on the next line, gives only the
            // number.
            user.Send("/Company/Exam/Score/Data/" + exam, "/Score/Register", "ExamScore_Name", "Oral", "ExamScore_CalcParamSign", "A", "ExamScore_CalcParamNumber", "01");
            user.Send("/Company/Exam/Score/Data/" + exam, "/Score/Register", "ExamScore_Name", "Written", "ExamScore_CalcParamNumber", "02");
            // A third score with the same A01 parameter is refused, so only two scores exist
            // afterwards.
            string refused = user.Send("/Company/Exam/Score/Data/" + exam, "/Score/Register", "ExamScore_Name", "Again", "ExamScore_CalcParamSign", "A", "ExamScore_CalcParamNumber", "01");
            Assert.Contains("پارامتر محاسباتی قبلاً استفاده شده است.", refused);
            var scores = Edu_ExamScore.SelectAllEdu_ExamScore(exam);
            Assert.Equal(new[] { "Oral", "Written" }, scores.Select(x => x.ExamScore_Name));
            // Written, posted without a sign, is stored as "@02". So when the sign is missing, "@"
            // stands in front of the number.
            Assert.Equal(new[] { "A01", "@02" }, scores.Select(x => x.ExamScore_CalcParam));
            // Moving Written down in order puts it before Oral, as the next assertion reads it.
            user.Get("/Company/Exam/Score/DecreaseOrder/" + scores[1].ExamScore_ID + "?returnUrl=/Company/Exam");
            Assert.Equal(new[] { "Written", "Oral" }, Edu_ExamScore.SelectAllEdu_ExamScore(exam).Select(x => x.ExamScore_Name));
            var department = new Pub_Department { Department_Company_Ref = 1, Department_Name = NewName() };
            Pub_Department.InsertPub_Department(ref department);
            // Linking a department returns a page that lists it by name.
            Assert.Contains(department.Department_Name, user.Send("/Company/Exam/Department/Data/" + exam, "/Department/Register", "ExamDepartmentRel_Department_Ref", department.Department_ID.ToString()));
            // scores was read before the reorder, so scores[0] is still Oral. Its analysis band
            // (80 to 100, three stars) is registered and its text shown.
            Assert.Contains("عالی", user.Send("/Company/Exam/Analyze/Data/" + scores[0].ExamScore_ID, "/Analyze/Register", "ScoreAnalyze_Star", "3",
                "ScoreAnalyze_From", "80", "ScoreAnalyze_To", "100", "ScoreAnalyze_FaText", "عالی"));
            // With scores and a department linked, the delete answer names those dependants, and
            // the exam stays.
            Assert.Contains("امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: ریزنمره - دپارتمان", user.Get("/Company/Exam/Delete/" + exam));
        });

        /// <summary>Certificates go to the free-exam takers the filters pick, by their final score; an issued one is delivered and deleted.</summary>
        [Fact]
        public void FreeExamTakersGetCertificates() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Everything up to the score is inserted straight through the data layer. The exam has
            // one score marked as final.
            var exam = new Edu_Exam { Exam_Company_Ref = 1, Exam_Name = NewName() };
            Edu_Exam.InsertEdu_Exam(ref exam);
            var final = new Edu_ExamScore { ExamScore_Exam_Ref = exam.Exam_ID, ExamScore_Name = "Final", ExamScore_FinalScore = true };
            Edu_ExamScore.InsertEdu_ExamScore(ref final);
            // The free exam is held in the company user's own branch, the same branch the
            // certificate filter names below.
            var freeExam = new Edu_FreeExam { FreeExam_Branch_Ref = user.BranchID, FreeExam_Exam_Ref = exam.Exam_ID, FreeExam_Name = NewName(), FreeExam_Date = DateTime.Now };
            Edu_FreeExam.InsertEdu_FreeExam(ref freeExam);
            var taker = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Nima", Customer_LName = NewName(), Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref taker);
            var detail = new Edu_FreeExamDtl { FreeExamDtl_FreeExam_Ref = freeExam.FreeExam_ID, FreeExamDtl_Customer_Ref = taker.Customer_ID, FreeExamDtl_Date = DateTime.Now };
            Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref detail);
            // The report is posted with only the exam as filter and must list the taker's
            // registration.
            Assert.Contains("<td>" + taker.Customer_LName + "</td>", user.Send("/Company/Report/FreeExam", "", "FreeExam_Exam_Ref", exam.Exam_ID.ToString()));   // the placement-exam report lists the registration
            // The taker's final score is 85.
            var score = new Edu_FreeExamScore { FreeExamScore_FreeExamDtl_Ref = detail.FreeExamDtl_ID, FreeExamScore_ExamScore_Ref = final.ExamScore_ID, FreeExamScore_Score = 85 };
            Edu_FreeExamScore.InsertEdu_FreeExamScore(ref score);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = NewName() };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            string page = "/Company/Certificate/FreeExam?BranchID=" + user.BranchID;
            // The filter is posted with the exam and the taker. BranchID stays in the page's query
            // string.
            string html = user.Send(page, "", "ExamID", exam.Exam_ID.ToString(), "CustomerID", taker.Customer_ID.ToString());   // the filter as rendered, its branch kept
            Assert.Contains("<option value=\"" + taker.Customer_ID + "\" selected=\"selected\">Nima " + taker.Customer_LName + "</option>", html);   // the taker picked from the exam's registrations
            Assert.Contains("<td>" + taker.Customer_LName + "</td>", html);
            // Issuing runs twice, with the score floor at 90 and then at 80. Single below holds
            // only if the two runs together produce one issue. With a score of 85, the 90 run is
            // expected to pick nobody and the 80 run to pick the taker.
            foreach (string from in new[] { "90", "80" })
                user.Post("/Company/Certificate/FreeExam/Issue", "Certificate_ID", certificate.Certificate_ID.ToString(), "FreeExam_Branch_Ref", user.BranchID.ToString(),
                    "FreeExamDtl_ScoreFrom", from, "returnUrl", page);
            // The lookup is narrowed to this free-exam registration through the last argument,
            // with the two filters before it left null.
            var issued = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(taker.Customer_ID, 1, null, null, detail.FreeExamDtl_ID).Single();
            // Issuing produced a PDF file name on the record.
            Assert.False(string.IsNullOrEmpty(issued.CertificateIssue_PDFFile));
            // Delivery stores number 7077, which the filter page must then show in its own cell.
            user.Post("/Company/Certificate/FreeExam/Deliver", "CertificateIssue_ID", issued.CertificateIssue_ID.ToString(), "CertificateIssue_DeliveryDate", "1403/02/01",
                "CertificateIssue_Number", "7077", "returnUrl", page);
            Assert.Contains("<td>7077</td>", user.Get(page));
            user.Get("/Company/Certificate/FreeExam/Delete/" + issued.CertificateIssue_ID + "?returnUrl=/Company/Certificate/FreeExam");
            // The unfiltered lookup for this customer in company 1 is empty after the delete.
            Assert.Empty(Edu_CertificateIssue.SelectAllEdu_CertificateIssue(taker.Customer_ID, 1));
        });

        /// <summary>A student of the company's branches gets a certificate, numbered after the last, delivered and deleted.</summary>
        [Fact]
        public void StudentsGetCertificates() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var student = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Sara", Customer_LName = NewName(), Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref student);
            // The relation places the customer in the company user's branch as kind 1 and
            // approved. This is what makes the student appear on the branch's certificate page.
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = student.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = NewName() };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            string page = "/Company/Certificate/Student?BranchID=" + user.BranchID;
            Assert.Contains(student.Customer_LName, user.Get(page));
            // The same certificate is issued to the same student twice, giving two numbered
            // issues.
            for (int i = 0; i < 2; i++)
                user.Send(page, "/Student/Issue", "=Customer_ID", student.Customer_ID.ToString(), "Certificate_ID", certificate.Certificate_ID.ToString());
            var issued = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(student.Customer_ID, 1);
            Assert.Equal(2, issued.Count);
            // The second number must equal the first with every run of digits raised by one. For
            // example, "C-41" would be followed by "C-42". decimal.Parse allows runs longer than a
            // long holds, and "F0" writes the result without decimals.
            Assert.Equal(System.Text.RegularExpressions.Regex.Replace(issued[0].CertificateIssue_Number, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0")), issued[1].CertificateIssue_Number);
            // Only the first issue is delivered, with its own number kept and a description. The
            // student's data page then shows that description.
            user.Post("/Company/Certificate/Student/Deliver", "CertificateIssue_ID", issued[0].CertificateIssue_ID.ToString(), "CertificateIssue_DeliveryDate", "1403/02/01",
                "CertificateIssue_Number", issued[0].CertificateIssue_Number, "CertificateIssue_Description", "تحویل شد", "returnUrl", page);
            Assert.Contains("تحویل شد", user.Get("/Company/Certificate/Student/Data/" + student.Customer_ID));
            // Both issues are deleted, and the customer's lookup in company 1 is empty.
            foreach (var item in issued) user.Get("/Company/Certificate/Student/Delete/" + item.CertificateIssue_ID + "?returnUrl=" + page);
            Assert.Empty(Edu_CertificateIssue.SelectAllEdu_CertificateIssue(student.Customer_ID, 1));
        });

        /// <summary>A class picked on the registrations' page: its students get the certificate, shown under the registration and delivered;
        /// another company's certificate and certificate issue are neither changed nor deleted.</summary>
        [Fact]
        public void RegisteredStudentsGetCertificates() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // The signed-in Student session supplies the customer and branch for the class and its
            // approved registration.
            var student = SignedIn.As("Student");
            var cls = new Edu_Class { Class_Branch_Ref = student.BranchID, Class_Title = NewName() };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = NewName() };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            string page = "/Company/Certificate/Registration?ClassID=" + cls.Class_ID;
            // The Issue post on the class's registration page issues the certificate to its
            // students and returns a page that names the certificate.
            Assert.Contains(certificate.Certificate_Name, user.Send(page, "/Registration/Issue", "Certificate_ID", certificate.Certificate_ID.ToString()));
            // Exactly one issue is tied to this registration, which is passed as the fourth
            // argument.
            Assert.Single(Edu_CertificateIssue.SelectAllEdu_CertificateIssue(student.CustomerID, 1, null, registration.Registration_ID));
            // Delivering from the registration's data page stores 7078 and shows it.
            Assert.Contains("<td>7078</td>", user.Send("/Company/Certificate/Registration/Data/" + registration.Registration_ID, "/Deliver", "CertificateIssue_Number", "7078"));
            // From here on the rows belong to company 2, while the user works for company 1.
            var other = new Edu_Certificate { Certificate_Company_Ref = 2, Certificate_Name = NewName() };
            Edu_Certificate.InsertEdu_Certificate(ref other);   // another company's certificate is neither changed nor deleted
            // Both the edit post and the delete are refused with the access message.
            Assert.Contains("دسترسی مجاز نیست", user.Post("/Company/Certificate/Register", "Certificate_ID", other.Certificate_ID.ToString(), "Certificate_Name", "Mine"));
            Assert.Contains("دسترسی مجاز نیست", user.Get("/Company/Certificate/Delete/" + other.Certificate_ID));
            // The stored name is still the one inserted, so the refused post wrote nothing.
            Assert.Equal(other.Certificate_Name, Edu_Certificate.SelectEdu_Certificate(other.Certificate_ID).Certificate_Name);
            var issue = new Edu_CertificateIssue { CertificateIssue_Company_Ref = 2, CertificateIssue_Certificate_Ref = other.Certificate_ID, CertificateIssue_Number = "7079", CertificateIssue_Date = DateTime.Now };
            Edu_CertificateIssue.InsertEdu_CertificateIssue(ref issue);   // nor is its certificate issue
            Assert.Contains("دسترسی مجاز نیست", user.Post("/Company/Certificate/Registration/Deliver", "CertificateIssue_ID", issue.CertificateIssue_ID.ToString(), "CertificateIssue_DeliveryDate", "1403/02/01", "CertificateIssue_Number", "1", "returnUrl", page));
            // returnUrl is escaped here because the page already carries its own query string
            // (ClassID).
            Assert.Contains("دسترسی مجاز نیست", user.Get("/Company/Certificate/Registration/Delete/" + issue.CertificateIssue_ID + "?returnUrl=" + Uri.EscapeDataString(page)));
            // The refused deliver left company 2's issue number at 7079.
            Assert.Equal("7079", Edu_CertificateIssue.SelectEdu_CertificateIssue(issue.CertificateIssue_ID).CertificateIssue_Number);
        });

        /// <summary>A charge place under another: the parent can't go while the child is there.</summary>
        [Fact]
        public void ChargePlaceKeepsItsChildren() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string parent = NewName(), child = NewName();
            user.Send("/Company/ChargePlace", "/ChargePlace/Register", "ChargePlace_Name", parent);
            // The list lookup takes company 1 with its other three filters null, and the parent is
            // found by its unique name.
            long id = ChargePlaces.SelectAllChargePlaces(1, null, null, null).Single(x => x.ChargePlace_Name == parent).ChargePlace_ID;
            // The child points at the parent through ChargePlace_Parent_Ref.
            user.Send("/Company/ChargePlace", "/ChargePlace/Register", "ChargePlace_Parent_Ref", id.ToString(), "ChargePlace_Name", child);
            // The parent's delete is refused while the child exists.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/ChargePlace/Delete/" + id));
            long childID = ChargePlaces.SelectAllChargePlaces(1, null, null, null).Single(x => x.ChargePlace_Name == child).ChargePlace_ID;
            user.Get("/Company/ChargePlace/Delete/" + childID);
            // Once the child is deleted, the parent's delete succeeds and its name is gone from
            // the returned list.
            Assert.DoesNotContain(parent, user.Get("/Company/ChargePlace/Delete/" + id));
        });

        /// <summary>A contact status goes to the archive and comes back.</summary>
        [Fact]
        public void ContactStatusArchives() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = NewName();
            user.Send("/Company/ContactStatus", "/ContactStatus/Register", "ContactStatus_Name", name);
            long id = Adv_ContactStatus.SelectAllAdv_ContactStatus(1).Single(x => x.ContactStatus_Name == name).ContactStatus_ID;
            // A plain Archive request moves the status to the archive. The third lookup argument
            // selects archived rows.
            user.Get("/Company/ContactStatus/Archive/" + id);
            Assert.Contains(id, Adv_ContactStatus.SelectAllAdv_ContactStatus(1, null, true).Select(x => x.ContactStatus_ID));
            // The same action with ContactStatus_Archive=False brings the status back, and it
            // appears among the unarchived rows.
            user.Get("/Company/ContactStatus/Archive/" + id + "?ContactStatus_Archive=False");
            Assert.Contains(id, Adv_ContactStatus.SelectAllAdv_ContactStatus(1, null, false).Select(x => x.ContactStatus_ID));
        });

        /// <summary>Payroll: a premium type's parameter is used once; an employment type takes a premium type once, and neither can go while joined.</summary>
        [Fact]
        public void EmployTypeKeepsItsPremiums() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Random.Next(10, 99) returns 10 to 98, so the number always has two digits. Together
            // with "Z" it forms the parameter, for example "Z47".
            string premium = NewName(), type = NewName(), sign = "Z", number = new Random().Next(10, 99).ToString();
            user.Send("/Company/PremiumType", "/PremiumType/Register", "PremiumType_Name", premium, "PremiumType_ParameterSign", sign, "PremiumType_ParameterNumber", number);
            // A second premium type with the same sign and number is refused.
            Assert.Contains("پارامتر محاسباتی قبلاً استفاده شده است.", user.Send("/Company/PremiumType", "/PremiumType/Register", "PremiumType_Name", NewName(),
                "PremiumType_ParameterSign", sign, "PremiumType_ParameterNumber", number));
            long premiumID = Pay_PremiumType.SelectAllPay_PremiumType(1).Single(x => x.PremiumType_Name == premium).PremiumType_ID;
            // Time "08:30" is split when saved, and the minutes come back as 30 in
            // EmployType_Minute.
            user.Send("/Company/EmployType", "/EmployType/Register", "EmployType_Name", type, "EmployType_Time", "08:30", "EmployType_VacationCount", "2");
            var employType = Pay_EmployType.SelectAllPay_EmployType(1).Single(x => x.EmployType_Name == type);
            Assert.Equal(30, employType.EmployType_Minute);
            // The formula is the premium's parameter itself, sign followed by number.
            string[] add = { "EmployPremium_PremiumType_Ref", premiumID.ToString(), "EmployPremium_Formula", sign + number };
            // The premium type is already offered as an option when its page is opened directly by
            // URL.
            Assert.Contains(">" + premium + "<", user.Get("/Company/EmployType/Premiums/Data/" + employType.EmployType_ID));   // offered on the page opened on its own
            user.Send("/Company/EmployType/Premiums/Data/" + employType.EmployType_ID, "/Premiums/Register", add);
            // Adding the same premium type to the employment type a second time is refused.
            Assert.Contains("عامل قبلاً افزوده شده است", user.Send("/Company/EmployType/Premiums/Data/" + employType.EmployType_ID, "/Premiums/Register", add));
            Assert.Contains(premium, user.Get("/Company/EmployType/Premiums/Data/" + employType.EmployType_ID));
            // While the two are joined, neither the employment type nor the premium type can be
            // deleted.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/EmployType/Delete/" + employType.EmployType_ID));
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/PremiumType/Delete/" + premiumID));
        });

        /// <summary>Employment steps of an org level keep their order, move up and down, and hold their level (not another company's).</summary>
        [Fact]
        public void EmploymentTrendMovesUpAndDown() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var level = new Pub_OrgLevel { OrgLevel_Company_Ref = 1, OrgLevel_Name = NewName() };
            Pub_OrgLevel.InsertPub_OrgLevel(ref level);
            string first = NewName(), second = NewName();
            // Two steps are saved in order under the new level.
            foreach (string title in new[] { first, second })
                user.Send("/Company/EmploymentTrend", "/EmploymentTrend/Register", "EmploymentTrend_OrgLevel_Ref", level.OrgLevel_ID.ToString(), "EmploymentTrend_Title", title);
            // Lists company 1's step titles in stored order, kept to this level by its unique name
            // and joined with commas, for example "na,nb".
            Func<string> order = () => string.Join(",", Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(1).Where(x => x.OrgLevel_Name == level.OrgLevel_Name).Select(x => x.EmploymentTrend_Title));
            Assert.Equal(first + "," + second, order());
            long id = Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(1).Single(x => x.EmploymentTrend_Title == second).EmploymentTrend_ID;
            // Moving the second step down in order puts it first.
            user.Get("/Company/EmploymentTrend/DecreaseOrder/" + id);
            Assert.Equal(second + "," + first, order());
            var other = new Pub_OrgLevel { OrgLevel_Company_Ref = 2, OrgLevel_Name = NewName() };
            Pub_OrgLevel.InsertPub_OrgLevel(ref other);   // a step is not moved under another company's level
            // Re-registering the step under company 2's level answers that the data was not found.
            // The order check after it shows the step stayed where it was.
            Assert.Contains("اطلاعات یافت نشد", user.Send("/Company/EmploymentTrend", "/EmploymentTrend/Register", "=EmploymentTrend_ID", id.ToString(), "EmploymentTrend_OrgLevel_Ref", other.OrgLevel_ID.ToString()));
            Assert.Equal(second + "," + first, order());
            // The level still holds steps, so its delete is refused.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/OrgLevel/Delete/" + level.OrgLevel_ID));
        });

        /// <summary>A grade's price for a class type sits under the grade.</summary>
        [Fact]
        public void GradeKeepsClassTypePrices() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var grade = new Pub_Grade { Grade_Company_Ref = 1, Grade_Title = NewName() };
            Pub_Grade.InsertPub_Grade(ref grade);
            var classType = new Edu_ClassType { ClassType_Company_Ref = 1, ClassType_Name = NewName() };
            Edu_ClassType.InsertEdu_ClassType(ref classType);
            // The price is posted on the grade's class-type page under the grade's ID, and the
            // page shows the saved message, the class type and the 250000 cell.
            string html = user.Send("/Company/Grade/ClassType/" + grade.Grade_ID, "/ClassType/Register", "GradeClassTypeRel_ClassType_Ref", classType.ClassType_ID.ToString(), "GradeClassTypeRel_PriceSession", "250000");
            Assert.Contains("اطلاعات ثبت شد.", html);
            Assert.Contains(classType.ClassType_Name, html);
            Assert.Contains("<td>250000</td>", html);
            // Exactly one class-type price sits under this grade.
            long rel = Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(1, grade.Grade_ID).Single().GradeClassTypeRel_ID;
            // While the price exists, the grade's delete is refused. After the price is removed,
            // the lookup is empty.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Grade/Delete/" + grade.Grade_ID));
            user.Get("/Company/Grade/ClassType/Delete/" + rel + "?returnUrl=/Company/Grade");
            Assert.Empty(Pub_GradeClassTypeRel.SelectAllPub_GradeClassTypeRel(1, grade.Grade_ID));
        });

        /// <summary>A message with a file goes to its recipient (the file under /Files), one to a user picked on the page to the user's inbox, shows with the file, and leaves the inbox; a message needs a recipient and a file an allowed kind.</summary>
        [Fact]
        public void MessageGoesWithItsFile() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // A second company session receives messages. Its membership key, read through
            // System.Web.Security.Membership, is the recipient value.
            var reader = SignedIn.As("Company");
            string to = System.Web.Security.Membership.GetUser(reader.UserName).ProviderUserKey.ToString(), subject = NewName();
            // Posts a multipart message with the given recipients and a file holding the UTF-8
            // bytes of "hello" under the given file name, then returns the response text.
            Func<string, string, string> send = (file, recipients) =>
            {
                var form = new MultipartFormDataContent();
                foreach (var (k, v) in new[] { ("Message_Subject", subject), ("Message_Body", "متن"), ("Recipients", recipients), ("returnUrl", "/Company/Message/2") })
                    form.Add(new StringContent(v), k);
                form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("hello")), "file", file);
                return user.Client.PostAsync("/Company/Message/Register", form).Result.Content.ReadAsStringAsync().Result;
            };
            // With no recipients, registering is refused with the missing-recipient message.
            Assert.Contains("گیرنده را مشخص کنید", user.Send("/Company/Message/New", "/Message/Register", "Message_Subject", subject));
            var staff = SignedIn.As("Branch");
            string key = System.Web.Security.Membership.GetUser(staff.UserName).ProviderUserKey.ToString();
            // The inbox's link to a new message lists the company's users to pick from.
            string page = System.Text.RegularExpressions.Regex.Match(user.Get("/Company/Message/1"), "href=\"([^\"]*)\">پیام جدید<").Groups[1].Value;
            // The page offers the branch user's key as a recipient value, so that user can be
            // picked there.
            Assert.Contains("value=\"" + key + "\"", user.Get(page));
            user.Send(page, "/Message/Register", "Message_Subject", subject, "Recipients", key);
            // The message sent to that key appears in the branch user's message list.
            Assert.Contains(subject, staff.Get("/Branch/Message"));
            // The response is HTML-decoded before matching, and the ".exe" file is refused by
            // name.
            Assert.Contains("a.exe: فایل غیر مجاز", System.Net.WebUtility.HtmlDecode(send("a.exe", to)));
            // A ".txt" file is accepted, and the response contains the subject.
            Assert.Contains(subject, send("note.txt", to));
            string inbox = reader.Get("/Company/Message/1");
            // The Show link is taken after the subject in the reader's inbox, so it belongs to
            // this message.
            string show = System.Text.RegularExpressions.Regex.Match(inbox.Substring(inbox.IndexOf(subject)), "/Company/Message/Show/\\d+").Value;
            string message = reader.Get(show);
            // The attachment link sits under /Files, in folders named by digits, and ends in
            // "Message" followed by an ID and ".txt". Fetching it returns the posted "hello".
            string file = System.Text.RegularExpressions.Regex.Match(message, "/Files/[0-9/]+Message\\d+\\.txt").Value;
            Assert.Equal("hello", reader.Get(file));
            // The Delete address is the Show address with the action swapped, and afterwards the
            // inbox no longer links to the message.
            reader.Get(show.Replace("Show", "Delete") + "?returnUrl=/Company/Message/1");
            Assert.DoesNotContain(show, reader.Get("/Company/Message/1"));
        });

        /// <summary>An org unit's jobs by org level; a unit with jobs can't be deleted.</summary>
        [Fact]
        public void OrgChartKeepsItsJobs() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var level = new Pub_OrgLevel { OrgLevel_Company_Ref = 1, OrgLevel_Name = NewName() };
            Pub_OrgLevel.InsertPub_OrgLevel(ref level);
            string unit = NewName(), job = NewName();
            user.Send("/Company/OrgChart", "/OrgChart/Register", "OrgChart_Name", unit);
            long id = Pub_OrgChart.SelectAllPub_OrgChart(1).Single(x => x.OrgChart_Name == unit).OrgChart_ID;
            // The new level is offered on the unit's job page before any job exists.
            Assert.Contains(">" + level.OrgLevel_Name + "<", user.Get("/Company/OrgJob/" + id));
            // A job with code 5 is registered under that level, and the unit's page then lists it.
            user.Send("/Company/OrgJob/" + id, "/OrgJob/Register", "OrgJob_OrgLevel_Ref", level.OrgLevel_ID.ToString(), "OrgJob_Code", "5", "OrgJob_Name", job);
            Assert.Contains(job, user.Get("/Company/OrgJob/" + id));
            // With a job in it, the unit's delete is refused.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/OrgChart/Delete/" + id));
        });

        /// <summary>The question bank: a department's category, its question (with a file) and the question's options; a question taken into an online exam is graded on the exam's row; a question with options still edits and deletes with them; a category with questions stays.</summary>
        [Fact]
        public void QuestionBankKeepsQuestionsAndOptions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var department = new Pub_Department { Department_Company_Ref = 1, Department_Name = NewName() };
            Pub_Department.InsertPub_Department(ref department);
            string page = "/Company/Question?DepartmentID=" + department.Department_ID, category = NewName(), text = NewName();
            // The question page for a department renders a department selector.
            Assert.Contains("<select name=\"DepartmentID\"", user.Get(page));
            user.Send(page, "/Category/Register", "QuestionCategory_Name", category);
            // Exactly one category exists for the new department.
            long categoryID = Exm_QuestionCategory.SelectAllExm_QuestionCategory(1, department.Department_ID).Single().QuestionCategory_ID;
            var form = new MultipartFormDataContent();
            foreach (var (k, v) in new[] { ("Question_QuestionCategory_Ref", categoryID.ToString()), ("Question_Type", "1"), ("Question_Hardness", "2"), ("Question_Text", text), ("returnUrl", page) })
                form.Add(new StringContent(v), k);
            // The three bytes go up as the question's picture file, named "q.png".
            form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "Question_Picture", "q.png");
            user.Client.PostAsync("/Company/Question/Register", form).Wait();
            var question = Exm_Question.SelectAllExm_Question(categoryID).Single();
            // The stored picture path starts with the current year and a slash.
            Assert.StartsWith(DateTime.Now.Year + "/", question.Question_Picture);
            // Taken into an online exam it is worth the bank's 0 until its row grades it; the exam's total follows, and its file stays the bank's.
            var exam = new Exm_OnlineExam { OnlineExam_Company_Ref = 1, OnlineExam_Name = NewName(), OnlineExam_Description = "" };
            Exm_OnlineExam.InsertExm_OnlineExam(ref exam);
            string questions = "/Company/OnlineExam/Question/Data/" + exam.OnlineExam_ID;
            // The question enters the exam ungraded, and the total row shows 0.
            Assert.Contains("<td>جمع</td><td></td><td></td><td>0</td>", user.Send(questions, "/Question/Register", "OnlineExamQuestion_Question_Ref", question.Question_ID.ToString()));
            long taken = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(exam.OnlineExam_ID).Single().OnlineExamQuestion_ID;
            // Grading the exam's row at 2 with a penalty of 0.5 raises the exam's total to 2.
            Assert.Contains("<td>جمع</td><td></td><td></td><td>2</td>", user.Send(questions, "/Question/Register", "=OnlineExamQuestion_ID", taken.ToString(), "OnlineExamQuestion_Grade", "2", "OnlineExamQuestion_Penalty", "0.5"));
            var graded = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(taken);
            // The exam's row keeps the penalty and carries the same picture path as the bank's
            // question.
            Assert.Equal((0.5, question.Question_Picture), (graded.OnlineExamQuestion_Penalty, graded.OnlineExamQuestion_Picture));
            // The question is removed from the exam again before the bank itself is changed.
            user.Get("/Company/OnlineExam/Question/Delete/" + taken + "?returnUrl=" + questions);
            // The "=QuestionOption_Question_Ref" pair ties the option to the question, and the
            // option is marked as the answer.
            user.Send(page, "/Option/Register", "=QuestionOption_Question_Ref", question.Question_ID.ToString(), "QuestionOption_Text", "بله", "QuestionOption_IsAnswer", "on");
            string html = user.Get(page);
            Assert.Contains(text, html);
            Assert.Contains("بله", html);
            // The edit post has no file, and the next assertion shows that the stored picture path
            // survives it.
            html = user.Send(page, "/Question/Register", "=Question_ID", question.Question_ID.ToString(), "Question_Hardness", "3", "Question_Text", text + "x");
            Assert.Contains(text + "x", html);
            Assert.Equal(question.Question_Picture, Exm_Question.SelectExm_Question(question.Question_ID).Question_Picture);
            // returnUrl is escaped because the page carries DepartmentID in its own query string.
            // The category still holds the question, so its delete is refused.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Question/Category/Delete/" + categoryID + "?returnUrl=" + Uri.EscapeDataString(page)));
            user.Get("/Company/Question/Delete/" + question.Question_ID + "?returnUrl=" + Uri.EscapeDataString(page));
            Assert.Empty(Exm_Question.SelectAllExm_Question(categoryID));
            // Deleting the question also leaves no options for it.
            Assert.Empty(Exm_QuestionOption.SelectAllExm_QuestionOption(question.Question_ID));
        });
    }
}
