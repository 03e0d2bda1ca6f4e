using System;
using System.Collections.Generic;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The older site's pages of parts 002-060, over HTTP as their users run them.</summary>
    public class WebForms002To060Tests
    {
        static object Scalar(string sql, Guid school, params (string, object)[] more)
        {
            var p = new List<(string, object)> { ("@s", school) };
            p.AddRange(more);
            return WebFormsSite.Scalar(sql, p.ToArray());
        }

        [Fact]
        public void AdminListsTheSchoolsUsersAndDeletesOne()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            string me = site.SignInAdmin(school, 2);
            var page = site.Open("/Admin/UsersList.aspx");
            Assert.Contains(me, page.Text("users"));
            page.Post("lnkDel_0");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from users where username = @u", school, ("@u", me))));
        }

        [Fact]
        public void AdminListsAndDeletesTheLeastPaymentRows()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 405);
            WebFormsSite.Exec("insert into ForcePayment (SchoolID, MinSalary, MaxSalary, RegPerc, WaitPerc) values (@s, 0, 7500000, 30, 10)", ("@s", school));
            var page = site.Open("/Admin/ForcePayment.aspx");
            Assert.Contains("7500000", page.Text("force"));
            page.Post("lnkDel_0");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from ForcePayment where SchoolID = @s", school)));
        }

        [Fact]
        public void AdminSavesTheStudentItemsAsShown()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 3);
            WebFormsSite.Exec("insert into StudentAccessDtls (SchoolID, ItemID, Enable) values (@s, 13, false)", ("@s", school));
            var page = site.Open("/Admin/StudentAccessDtls.aspx").Post("btnReg");
            Assert.Equal("جزئیات سطح دسترسی با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(18, Convert.ToInt32(Scalar("select count(*) from StudentAccessDtls where SchoolID = @s", school)));
            Assert.Equal(false, Scalar("select Enable from StudentAccessDtls where SchoolID = @s and ItemID = 13", school));
        }

        static string Registered(Guid school, string ncode, int registerCode)
        {
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID) select @r, @s, StdCode, GroupID from Students where NCode = @n",
                ("@r", registerCode), ("@s", school), ("@n", ncode));
            return Convert.ToString(WebFormsSite.Scalar(
                "insert into EPayments (SchoolID, TableName, TableKey1, TableKey2, Amount, PayDate, Description, GetID) values (@s, 'Registration', @k, '', 125000, @d, 'شهریه', 0); select SCOPE_IDENTITY()",
                ("@s", school), ("@k", registerCode.ToString()), ("@d", DateTime.Today)));
        }

        [Fact]
        public void StudentAndAdminSeeTheOnlinePayments()
        {
            Guid school = WebFormsSite.NewSchool();
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            Registered(school, ncode, -5);
            Assert.Contains("125000", student.Open("/Students/StudentEPayments.aspx").Text("payments"));

            var admin = new WebFormsSite();
            admin.SignInAdmin(school, 102);
            var page = admin.Open("/Admin/OnlinePaymentsReport.aspx").Post("btnReg",
                new Dictionary<string, string> { ["ddlType"] = "2", ["pdBeginDate"] = "1300/01/01", ["pdEndDate"] = "1500/01/01" });
            Assert.Equal("1", page.Text("lblCount"));
            Assert.Contains(ncode, page.Text("payments"));
        }

        [Theory]
        [InlineData("admin")]
        [InlineData("teacher")]
        public void MessagesFromStudentsAndFromAdminsListAndDelete(string to)
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            string me = to == "admin" ? site.SignInAdmin(school, 301) : site.SignInTeacher(school);
            WebFormsSite.Exec("insert into Messages (SchoolID, MessageSubject, MessageBody, MessageDate, SenderNCode, SenderCode, RecipientCode, MessageType) values (@s, 'سلام', 'متن', @d, @n, @c, @me, @t)",
                ("@s", school), ("@d", DateTime.Now), ("@n", to == "admin" ? "0012345678" : null), ("@c", to == "admin" ? null : "admin1"), ("@me", me), ("@t", to == "admin" ? 3 : 4));
            var page = site.Open(to == "admin" ? "/Admin/StudentsMessages.aspx" : "/Teachers/UsersMessages.aspx");
            Assert.Contains("سلام", page.Text("messages"));
            page = page.Post("lnkDel_0");
            Assert.DoesNotContain("سلام", page.Html);
            Assert.Equal(true, Scalar("select Deleted from Messages where SchoolID = @s", school));
        }

        [Fact]
        public void AdminFindsAStudentAndSendsHimAMessage()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 304);
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var page = site.Open("/Admin/SendMsgToStudent.aspx?typ=1").Post("btnSearch", new Dictionary<string, string> { ["txtSearch"] = ncode })
                .Post("StartNextButton");
            Assert.Contains(ncode, page.Text("students"));
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["chkSelect"] = "on" })
                .Post("FinishButton", new Dictionary<string, string> { ["txtSubject"] = "اطلاعیه", ["txtBody"] = "کلاس تعطیل است" });
            Assert.Contains("1 پیام با موفقیت ارسال شد", page.Text("errBox2"));
            Assert.Equal("اطلاعیه", Scalar("select MessageSubject from Messages where RecipientNCode = @n and MessageType = 3", school, ("@n", ncode)));
        }
    }
}
