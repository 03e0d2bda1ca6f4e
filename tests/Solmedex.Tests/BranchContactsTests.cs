using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The branch's back office: contacts, advice, exams, files, caller ID, messages and SMS (the Branch contact controllers).</summary>
    public class BranchContactsTests
    {
        static string NewName() => "n" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A branch list page: add a row through its form, see it, rename it, delete it through its row's link.</summary>
        [Theory]
        [InlineData("/Branch/ContactStatus", "ContactStatus_Name")]
        [InlineData("/Branch/Description", "Description_Text")]
        [InlineData("/Branch/Marketing", "MarketingType_Name")]
        [InlineData("/Branch/Tag", "Tag_Name")]
        public void ListKeepsItsRows(string page, string nameField, params string[] fields) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            string page_ = a[0], name = NewName(), idField = a[1].Split('_')[0] + "_ID";
            string html = user.Post(page_ + "/Register", new[] { idField, "0", a[1], name }.Concat(a.Skip(2)).ToArray());
            Assert.DoesNotContain("class=\"error\"", html);
            string id = Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), page_ + "/Delete/(\\d+)").Groups[1].Value;
            html = user.Post(page_ + "/Register", new[] { idField, id, a[1], name + "x" }.Concat(a.Skip(2)).ToArray());
            Assert.Contains(name + "x", html);
            html = user.Get(page_ + "/Delete/" + id);
            Assert.DoesNotContain(name, html);
            Assert.DoesNotContain("class=\"error\"", html);
        }, new[] { page, nameField }.Concat(fields).ToArray());

        /// <summary>A department the branch adds is kept with its user's access to it, so its delete is refused with the reason.</summary>
        [Fact]
        public void DepartmentInUseIsNotDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            string html = user.Post("/Branch/Department/Register", "Department_ID", "0", "Department_Name", name, "Department_AccCode", "0");
            string id = Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), "/Branch/Department/Delete/(\\d+)").Groups[1].Value;
            Assert.Contains(name + "x", user.Post("/Branch/Department/Register", "Department_ID", id, "Department_Name", name + "x", "Department_AccCode", "0"));
            html = user.Get("/Branch/Department/Delete/" + id);
            Assert.Contains("امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: Pub_UserDepartmentRel", html);
            Assert.Contains(name + "x", html);
        });

        /// <summary>A call the caller-ID box registers is listed, found as its customer's phone, and deleted.</summary>
        [Fact]
        public void CallerIDKeepsCalls() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName(), phone = "0912" + new Random().Next(1000000, 9999999), guid = Guid.NewGuid().ToString();
            var customer = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = name, Customer_LName = "Rad", Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref customer);
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var customerPhone = new CustomerPhone { CustomerPhoneRel_Customer_Ref = customer.Customer_ID, CustomerPhoneRel_Phone = phone, CustomerPhoneRel_PhoneType_Ref = 1, CustomerPhoneRel_PhoneCaption = "" };
            CustomerPhone.InsertPub_CustomerPhoneRel(ref customerPhone);

            string call = "{\"CallerID_PhoneNumber\":\"" + phone + "\",\"CallerID_GUID\":\"" + guid + "\",\"CallerID_Date\":\"\\/Date(1700000000000)\\/\",\"CallerID_Action\":\"Ring\"}";
            Assert.Equal(guid, user.Post("/Branch/CallerID/Register", "CallerID", call));
            Assert.Contains(name, user.Get("/Branch/CallerID/Search/" + phone + "?GUID=" + guid));
            string html = user.Get("/Branch/CallerID?Keyword=" + phone);
            Assert.Contains(phone, html);
            string id = Regex.Match(html, "/Branch/CallerID/Delete/(\\d+)").Groups[1].Value;
            html = user.Get("/Branch/CallerID/Delete/" + id + "?returnUrl=/Branch/CallerID");
            Assert.DoesNotContain(phone, html);
        });

        /// <summary>A file is uploaded, listed and deleted; a file of a kind not allowed is refused with its message.</summary>
        [Fact]
        public void FilesAreUploadedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            var content = new MultipartFormDataContent
            {
                { new StringContent("0"), "File_ID" }, { new StringContent(name), "File_Name" }, { new StringContent("d"), "File_Description" },
                { new StringContent(""), "OldPath" }, { new StringContent("/Branch/File"), "returnUrl" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4")), "File_Path", "a.exe" }
            };
            string html = WebUtility.HtmlDecode(user.Client.PostAsync("/Branch/File/Register", content).Result.Content.ReadAsStringAsync().Result);
            Assert.Contains("فایل بارگزاری شده مجاز نمی باشد.", html);
            Assert.DoesNotContain(name, html);
            content = new MultipartFormDataContent
            {
                { new StringContent("0"), "File_ID" }, { new StringContent(name), "File_Name" }, { new StringContent("d"), "File_Description" },
                { new StringContent(""), "OldPath" }, { new StringContent("/Branch/File"), "returnUrl" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4")), "File_Path", "a.pdf" }
            };
            html = WebUtility.HtmlDecode(user.Client.PostAsync("/Branch/File/Register", content).Result.Content.ReadAsStringAsync().Result);
            Assert.Contains(name, html);
            string path = Regex.Match(html, "/Files/([0-9/]+File[0-9]+\\.pdf)").Groups[1].Value;
            Assert.Equal("%PDF-1.4", user.Client.GetStringAsync("/Files/" + path).Result);
            string id = Regex.Match(html, "/Branch/File/Delete/(\\d+)").Groups[1].Value;
            html = user.Get("/Branch/File/Delete/" + id + "?returnUrl=/Branch/File");
            Assert.DoesNotContain(name, html);
        });

        /// <summary>The branch's SMS address is kept from its form, and a message sent goes there with the number and text.</summary>
        [Fact]
        public void SmsGoesToTheBranchAddress() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                var got = listener.GetContextAsync();
                user.Post("/Branch/Sms/Register", "Branch_SmsUrl", url + "send", "Branch_SmsUserNameParam", "user", "Branch_SmsUserName", "u1",
                    "Branch_SmsToParam", "to", "Branch_SmsTextParam", "text");
                Assert.Contains("value=\"" + url + "send\"", user.Get("/Branch/Sms"));
                Assert.Contains("پیامک فرستاده شد", user.Post("/Branch/Sms/Send", "Sms_Number", "09120000001", "Sms_Text", "سلام"));
                Assert.True(got.Wait(10000));
                got.Result.Response.Close();
                var query = got.Result.Request.QueryString;
                Assert.Equal(new[] { "u1", "09120000001", "سلام" }, new[] { query["user"], query["to"], query["text"] });
            }
        });
    }
}
