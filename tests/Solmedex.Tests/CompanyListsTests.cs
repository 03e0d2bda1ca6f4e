using System;
using System.Linq;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The head office's base lists, exams, question bank and messages (the Company list controllers).</summary>
    public class CompanyListsTests
    {
        /// <summary>A list page: add a row through its form, see it, rename it, delete it through its row's link.</summary>
        [Theory]
        [InlineData("/Company/Assure", "Assure_Name", "Assure_Cent1", "7", "Assure_Cent2", "3")]
        [InlineData("/Company/AttachmentType", "AttachmentType_Name", "AttachmentType_ForStudent", "on")]
        [InlineData("/Company/Certificate", "Certificate_Name", "Certificate_LName", "Cert", "Certificate_Price", "1000")]
        [InlineData("/Company/ClassType", "ClassType_Name", "ClassType_Parent_Ref", "0")]
        [InlineData("/Company/ContactStatus", "ContactStatus_Name")]
        [InlineData("/Company/Diploma", "Diploma_Name", "Diploma_LName", "BA")]
        [InlineData("/Company/Education", "Education_Name", "Education_LName", "Math")]
        [InlineData("/Company/Grade", "Grade_Title", "Grade_Code", "G1", "Grade_PriceSession", "100", "Grade_PriceHour", "50", "Grade_Percent", "10")]
        [InlineData("/Company/Holiday", "Holiday_Description", "Holiday_Date", "1403/01/12")]
        [InlineData("/Company/Jobs", "Job_Name", "Job_LName", "Clerk")]
        [InlineData("/Company/Marketing", "MarketingType_Name")]
        [InlineData("/Company/OrgLevel", "OrgLevel_Name")]
        [InlineData("/Company/PaymentType", "PaymentType_Name", "PaymentType_Type", "1", "PaymentType_Kind", "1", "PaymentType_ImportType", "Cash", "PaymentType_ExportType", "Cash")]
        [InlineData("/Company/PhoneType", "PhoneType_Name")]
        [InlineData("/Company/PremiumType", "PremiumType_Name", "PremiumType_Kind", "1", "PremiumType_Operation", "1", "PremiumType_Effect", "1")]
        [InlineData("/Company/Religion", "Religion_Name")]
        [InlineData("/Company/RequestType", "RequestType_Name", "RequestType_Student", "on")]
        public void ListKeepsItsRows(string page, string nameField, params string[] fields) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Company");
            string page_ = a[0], name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8), idField = a[1].Split('_')[0] + "_ID";
            user.Get(page_);
            string html = user.Post(page_ + "/Register", new[] { idField, "0", a[1], name }.Concat(a.Skip(2)).ToArray());
            Assert.DoesNotContain("class=\"error\"", html);
            string id = Regex.Match(html.Substring(html.IndexOf(name)), page_ + "/Delete/(\\d+)").Groups[1].Value;
            html = user.Post(page_ + "/Register", new[] { idField, id, a[1], name + "x" }.Concat(a.Skip(2)).ToArray());
            Assert.Contains(name + "x", html);
            html = user.Get(page_ + "/Delete/" + id);
            Assert.DoesNotContain(name, html);
            Assert.DoesNotContain("class=\"error\"", html);
        }, new[] { page, nameField }.Concat(fields).ToArray());
    }
}
