using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// Online payment: a student pays (credit, a class, a due) from credit or through a bank gateway, a guest fills a
    /// basket and pays, and each bank's callback records the payment. The banks' gateways are the stand-in
    /// stubs/BankGateway (127.0.0.1:8090): a payment is unpaid unless the test calls its control URL.
    /// </summary>
    public class PaymentTests
    {
        const string Bank = "http://127.0.0.1:8090";
        public static string Trace = "";

        /// <summary>A branch gateway of that type (1 Mellat … 12 Sepehr) with the properties its code reads.</summary>
        static long Gateway(long branchId, int type)
        {
            var year = new Pub_Year { Year_Company_Ref = 1, Year_No = 1403, Year_BeginDate = DateTime.Now.AddMonths(-1), Year_EndDate = DateTime.Now.AddMonths(11), Year_IsCurrent = true };
            Pub_Year.InsertPub_Year(ref year);
            var kind = new Pub_PaymentType { PaymentType_Company_Ref = 1, PaymentType_Name = "اینترنتی", PaymentType_EPayment = true };
            Pub_PaymentType.InsertPub_PaymentType(ref kind);
            var account = new Csh_Account { Account_Company_Ref = 1, Account_Branch_Ref = branchId, Account_Name = "حساب درگاه", Account_Number = "1", Account_Description = "" };
            Csh_Account.InsertCsh_Account(ref account);
            var gateway = new Csh_Gateway { Gateway_Branch_Ref = branchId, Gateway_GatewayType_Ref = type, Gateway_Name = "درگاه " + type, Gateway_Account_Ref = account.Account_ID, Gateway_Active = true };
            Csh_Gateway.InsertCsh_Gateway(ref gateway);
            string key = Convert.ToBase64String(TripleDES.Create().Key);
            string[] props = new[]
            {
                null, "TerminalID=1%Username=user%Password=pass", "MerchantID=10", "loginAccount=acc", "MerchantID=10%SHA1=key", "MerchantID=zarin",
                "TerminalCode=1%MerchantCode=2%PrivateKey=" + new RSACryptoServiceProvider(1024).ToXmlString(true), "MerchantID=10%SHA1=key",
                "MerchantID=10%TerminalID=1%MerchantKey=" + key, "Payir_API=test", "MerchantID=10%TerminalID=1%TerminalKey=" + key + "%PaymentIdentity=5",
                "Username=user%Password=pass%UnitCode=1%CalculateBoxCode=2", "MerchantID=10%TerminalID=1",
            }[type].Split('%');
            foreach (string prop in props)
            {
                var detail = new Csh_GatewayDtl { GatewayDtl_Gateway_Ref = gateway.Gateway_ID, GatewayDtl_Name = prop.Substring(0, prop.IndexOf('=')), GatewayDtl_FaName = "", GatewayDtl_Value = prop.Substring(prop.IndexOf('=') + 1) };
                Csh_GatewayDtl.InsertCsh_GatewayDtl(ref detail);
            }
            return gateway.Gateway_ID;
        }

        /// <summary>
        /// Goes where a browser goes from a payment's start: the forms that post themselves to the gateway and back, the
        /// gateway's page (where, for a paid payment, the test first tells the stand-in the payment is paid) and its
        /// redirects, to the site's page at the end. That page's HTML, decoded.
        /// </summary>
        static string Through(HttpClient client, HttpResponseMessage response, bool paid)
        {
            for (int hop = 0; ; hop++)
            {
                string html = response.Content.ReadAsStringAsync().Result;
                Uri at = response.RequestMessage.RequestUri;
                Trace += "\n" + at + " " + (int)response.StatusCode;
                Assert.True(response.StatusCode == HttpStatusCode.OK, at + ": " + (int)response.StatusCode + "\n" + html);
                Match form = Regex.Match(html, "<form[^>]*>(.*?)</form>", RegexOptions.Singleline);
                if (at.Port != 8090 && !html.Contains(".submit()") || !form.Success || hop > 8)
                    return WebUtility.HtmlDecode(html);
                string action = WebUtility.HtmlDecode(Regex.Match(form.Value, "action=\"([^\"]*)\"").Groups[1].Value);
                if (paid && action.Contains("/bank/return/"))
                    Assert.StartsWith("paid", client.GetStringAsync(Bank + "/bank/control/paid").Result);
                var fields = Regex.Matches(form.Groups[1].Value, "<input[^>]*name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\"").Cast<Match>()
                    .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[1].Value == "hash" ? at.Fragment : WebUtility.HtmlDecode(m.Groups[2].Value)));
                response = client.PostAsync(new Uri(at, action), new FormUrlEncodedContent(fields)).Result;
            }
        }

        [Theory]
        [InlineData("1", "Mellat"), InlineData("2", "Saman"), InlineData("3", "Parsian"), InlineData("4", "Saderat"), InlineData("5", "Zarin"), InlineData("6", "Pasargad")]
        [InlineData("7", "Tejarat"), InlineData("8", "Melli"), InlineData("9", "Payir"), InlineData("10", "MelliIdentity"), InlineData("11", "Azad"), InlineData("12", "Sepehr")]
        public void StudentRaisesCreditThroughEachGateway(string type, string bank) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Student");
            long gateway = Gateway(user.BranchID, int.Parse(a[0]));
            string[] form = { "ID", "0", "typ", "credit", "Amount", "50000", "ForceSalary", "0", "UserAmount", "50000", "GatewayID", gateway.ToString(), "returnUrl", "/Student/Payment/Credit/Increase" };
            string failed = Through(user.Client, user.Client.PostAsync("/Student/Payment/Gateway", Form(form)).Result, false);
            Assert.True(failed.Contains("<h1>نتیجه پرداخت</h1>") && !failed.Contains("پرداخت شما با موفقیت انجام شد"), Trace + failed.Substring(Math.Max(0, failed.IndexOf("</nav>"))));
            Assert.Equal(0, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            string done = Through(user.Client, user.Client.PostAsync("/Student/Payment/Gateway", Form(form)).Result, true);
            Assert.True(done.Contains("پرداخت شما با موفقیت انجام شد"), done.Substring(Math.Max(0, done.IndexOf("</nav>"))));
            Assert.Equal(50000, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
        }, type, bank);

        static FormUrlEncodedContent Form(params string[] fields)
        {
            var values = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < fields.Length; i += 2) values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return new FormUrlEncodedContent(values);
        }
    }
}
