/*
 * Drives the site's online payment flows end to end over HTTP and checks their outcome in the
 * database. Gateway seeds a branch gateway of a given type with filled properties, and Class and
 * Registered seed a class and a student's registration. Submit or RegisterBasket posts a rendered
 * form to start a payment. Through then follows self-posting forms and redirects between the site
 * and the bank endpoints at Bank, marking the payment paid at the bank's return step when asked.
 * Its last request is kept in the shared static Again, so Again must be read right after the
 * Through call whose final request it should repeat, as PaysOnlyWhenPaid does.
 */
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
        /// <summary>
        /// Base URL of the bank endpoints; Through recognises bank pages by this port, 8090, so the
        /// two must agree.
        /// </summary>
        const string Bank = "http://127.0.0.1:8090";

        /// <summary>A branch gateway of that type (1 Mellat … 12 Sepehr) with its type's seeded properties, filled.</summary>
        static long Gateway(long branchId, int type)
        {
            // A current year spanning now and an e-payment kind are seeded first, then an account
            // of the branch that the gateway row references.
            var year = new Pub_Year { Year_Company_Ref = 1, Year_No = 1403, Year_BeginDate = DateTime.Now.AddMonths(-1), Year_EndDate = DateTime.Now.AddMonths(11), Year_IsCurrent = true };
            Pub_Year.InsertPub_Year(ref year);
            var kind = new Pub_PaymentType { PaymentType_Company_Ref = 1, PaymentType_Name = "اینترنتی", PaymentType_EPayment = true };
            Pub_PaymentType.InsertPub_PaymentType(ref kind);
            var account = new Csh_Account { Account_Company_Ref = 1, Account_Branch_Ref = branchId, Account_Name = "حساب درگاه", Account_Number = "1", Account_Description = "" };
            Csh_Account.InsertCsh_Account(ref account);
            var gateway = new Csh_Gateway { Gateway_Branch_Ref = branchId, Gateway_GatewayType_Ref = type, Gateway_Name = "درگاه " + type, Gateway_Account_Ref = account.Account_ID, Gateway_Active = true };
            Csh_Gateway.InsertCsh_Gateway(ref gateway);
            // One random TripleDES key, base64-encoded, is used as both the merchant key and the
            // terminal key.
            string key = Convert.ToBase64String(TripleDES.Create().Key);
            // Holds a value for every property name the types can ask for; only type 5 gets a
            // non-numeric MerchantID. A seeded property name missing here makes the indexer in the
            // loop below throw KeyNotFoundException.
            var values = new Dictionary<string, string> { ["TerminalID"] = "1", ["Username"] = "user", ["Password"] = "pass", ["MerchantID"] = type == 5 ? "zarin" : "10",
                ["loginAccount"] = "acc", ["SHA1"] = "key", ["TerminalCode"] = "1", ["MerchantCode"] = "2", ["PrivateKey"] = new RSACryptoServiceProvider(1024).ToXmlString(true),
                ["MerchantKey"] = key, ["TerminalKey"] = key, ["PaymentIdentity"] = "5", ["Payir_API"] = "test", ["UnitCode"] = "1", ["CalculateBoxCode"] = "2" };
            // One detail row per property seeded for this type, so the gateway carries exactly the
            // properties its type lists.
            foreach (var prop in Pub_GatewayProperty.SelectAllPub_GatewayProperty(type))
            {
                var detail = new Csh_GatewayDtl { GatewayDtl_Gateway_Ref = gateway.Gateway_ID, GatewayDtl_Name = prop.GatewayProperty_Name, GatewayDtl_FaName = prop.GatewayProperty_FaName, GatewayDtl_Value = values[prop.GatewayProperty_Name] };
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
            // Each pass reads one response and then either returns it or posts its first form; hop
            // counts the posts, so at most nine posts are made before the page is returned.
            for (int hop = 0; ; hop++)
            {
                string html = response.Content.ReadAsStringAsync().Result;
                // RequestUri is the address after any redirects the client followed, so at is
                // where this page really came from.
                Uri at = response.RequestMessage.RequestUri;
                // Every hop must answer 200; on failure the message gives the address, the status
                // and the page.
                Assert.True(response.StatusCode == HttpStatusCode.OK, at + ": " + (int)response.StatusCode + "\n" + html);
                // Only the first form counts; Singleline lets its body span lines.
                Match form = Regex.Match(html, "<form[^>]*>(.*?)</form>", RegexOptions.Singleline);
                // Precedence makes this (off the bank's port and no .submit() script) or no form
                // or too many hops. A site page without a self-submitting script ends the walk,
                // while a bank page with a form is posted even without one.
                if (at.Port != 8090 && !html.Contains(".submit()") || !form.Success || hop > 8)
                    return WebUtility.HtmlDecode(html);
                // The action is HTML-decoded, so an encoded ampersand in its query becomes a real
                // separator.
                string action = WebUtility.HtmlDecode(Regex.Match(form.Value, "action=\"([^\"]*)\"").Groups[1].Value);
                // Only in a paid run, and just before the form that returns from the bank, the
                // control URL marks the pending payment paid; its reply must begin with "paid".
                // The callback that follows then sees a paid payment.
                if (paid && action.Contains("/bank/return/"))
                    Assert.StartsWith("paid", client.GetStringAsync(Bank + "/bank/control/paid").Result);
                // Each input with a name followed by a value is sent as rendered, except one named
                // hash, which takes the fragment of the current address instead. Inputs whose
                // value comes before the name, or that have no value, are not matched and not
                // sent.
                var fields = Regex.Matches(form.Groups[1].Value, "<input[^>]*name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\"").Cast<Match>()
                    .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[1].Value == "hash" ? at.Fragment : WebUtility.HtmlDecode(m.Groups[2].Value)));
                // A relative action resolves against the page it came from.
                Uri to = new Uri(at, action);
                response = client.PostAsync(to, new FormUrlEncodedContent(fields)).Result;
                // back differs from to only when the POST was redirected.
                Uri back = response.RequestMessage.RequestUri;
                // A reload repeats the POST when no redirect happened, and otherwise GETs the page
                // it was redirected to. fields is a lazy query, so the replay enumerates the same
                // matches again.
                Again = back == to ? (Func<HttpResponseMessage>)(() => client.PostAsync(to, new FormUrlEncodedContent(fields)).Result) : () => client.GetAsync(back).Result;
            }
        }

        /// <summary>The last request Through sent (at the end, the bank's return to the site's callback), sent again as a browser's reload sends it.</summary>
        static Func<HttpResponseMessage> Again;

        /// <summary>Sends the page's form to the action as rendered (its inputs), with the given fields (name, value, …) set: the response, for Through.</summary>
        static HttpResponseMessage Submit(HttpClient client, string page, string action, params string[] fields)
        {
            // Takes the first form whose action contains the given path. The path is put into the
            // pattern unescaped, so it is matched as a regular expression.
            string form = Regex.Match(client.GetStringAsync(page).Result, "<form[^>]*action=\"([^\"]*" + action + "[^\"]*)\"[^>]*>.*?</form>", RegexOptions.Singleline).Value;
            // The rendered inputs become the base values; two inputs of the same name make
            // ToDictionary throw.
            var values = Regex.Matches(form, "<input[^>]*name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Pairs are read as name then value: a name not on the form is added, and a trailing
            // name without a value is ignored.
            for (int i = 0; i + 1 < fields.Length; i += 2) values[fields[i]] = fields[i + 1];
            // The action is posted as found, resolved against the client's BaseAddress when
            // relative.
            return client.PostAsync(WebUtility.HtmlDecode(Regex.Match(form, "action=\"([^\"]*)\"").Groups[1].Value), new FormUrlEncodedContent(values)).Result;
        }

        /// <summary>
        /// Success text of the payment result page; its presence or absence is what the tests read
        /// as paid or not.
        /// </summary>
        const string Done = "پرداخت شما با موفقیت انجام شد";

        /// <summary>
        /// A payment run twice from its start to the bank's callback: unpaid, the callback shows its failure and the
        /// customer's credit stays; paid (set by the test at the bank's page), the callback records it.
        /// </summary>
        static void PaysOnlyWhenPaid(HttpClient client, Func<HttpResponseMessage> start, Func<decimal> credit, decimal paid)
        {
            decimal before = credit();
            // The first start creates its own payment and leaves it unpaid. The final page must be
            // the payment result page without the success text.
            string failed = Through(client, start(), false);
            // Failure messages quote the page from the end of its nav. IndexOf gives -1 when there
            // is none, and Math.Max turns that into the whole page.
            Assert.True(failed.Contains("<h1>نتیجه پرداخت</h1>") && !failed.Contains(Done), failed.Substring(Math.Max(0, failed.IndexOf("</nav>"))));
            // The measure must not move for the unpaid run.
            Assert.Equal(before, credit());
            // A second, separate payment from start, this time marked paid at the bank's return.
            string done = Through(client, start(), true);
            Assert.True(done.Contains(Done), done.Substring(Math.Max(0, done.IndexOf("</nav>"))));
            // The measure grows by exactly paid, e.g. credit 0 becomes 50000 for a 50000 payment.
            Assert.Equal(before + paid, credit());
            // The same callback sent again (a reload of its page) shows no success and pays nothing more.
            string again = WebUtility.HtmlDecode(Again().Content.ReadAsStringAsync().Result);
            Assert.False(again.Contains(Done), again.Substring(Math.Max(0, again.IndexOf("</nav>"))));
            Assert.Equal(before + paid, credit());
        }

        /// <summary>
        /// Runs once for each gateway type 1 to 12. a[0] is parsed as the type, and a[1], the name,
        /// picks which extra callback checks run below.
        /// </summary>
        [Theory]
        [InlineData("1", "Mellat"), InlineData("2", "Saman"), InlineData("3", "Parsian"), InlineData("4", "Saderat"), InlineData("5", "Zarin"), InlineData("6", "Pasargad")]
        [InlineData("7", "Tejarat"), InlineData("8", "Melli"), InlineData("9", "Payir"), InlineData("10", "MelliIdentity"), InlineData("11", "Azad"), InlineData("12", "Sepehr")]
        public void StudentRaisesCreditThroughEachGateway(string type, string bank) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Student");
            long gateway = Gateway(user.BranchID, int.Parse(a[0]));
            // Starts from the credit page's gateway form with 50000 and the new gateway. Credit is
            // the measure, so a paid run must raise it by 50000.
            PaysOnlyWhenPaid(user.Client, () => Submit(user.Client, "/Student/Payment/Credit/Increase", "/Student/Payment/Gateway", "UserAmount", "50000", "GatewayID", gateway.ToString()),
                () => Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID), 50000);
            // For these two types, a 1000 token is taken from a SOAP MakeToken call, apart from
            // any order of the site.
            if (a[1] == "Tejarat" || a[1] == "Saderat")
            {
                // A paid payment of 1000 brought back with the number of an order of 50000 does not pay that order.
                var bank = new HttpClient();
                // The token is the digits of the first token element in the SOAP reply.
                string token = Regex.Match(bank.PostAsync(Bank + "/", new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><MakeToken><amount>1000</amount></MakeToken></s:Body></s:Envelope>", System.Text.Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result, "token>(\\d+)<").Groups[1].Value;
                // The 1000 payment is marked paid at the bank before any callback names it.
                Assert.StartsWith("paid", bank.GetStringAsync(Bank + "/bank/control/paid?token=" + token).Result);
                // The credit baseline is taken after the paid run above, so only these forged
                // callbacks are measured.
                decimal before = Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID);
                foreach (string callback in new[] { "/Student/Payment/", "/Home/Branch/" + user.BranchID + "/Basket/" })
                    Assert.DoesNotContain(Done, user.Get(callback + a[1] + "?token=" + token + "&merchantId=10&resultCode=100&InvoiceNumber=" + Payment.InsertOnlinePayment(user.BranchID, user.CustomerID, gateway, 50000) + "&referenceId=" + token));
                // None of the callbacks may add credit.
                Assert.Equal(before, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            }
            if (a[1] == "Pasargad")
            {
                // A paid payment of 1000 brought back with the number of an order of 50000: the bank does not verify that order, and no callback pays it.
                var bank = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
                // invoiceNumber 0 ties this 1000 payment to no order. Its return id is read from a
                // /bank/return/ link in the reply.
                string id = Regex.Match(bank.PostAsync(Bank + "/pepsite", new FormUrlEncodedContent(new Dictionary<string, string> { ["invoiceNumber"] = "0", ["amount"] = "1000", ["redirectAddress"] = Bank + "/" })).Result.Content.ReadAsStringAsync().Result, "/bank/return/(\\d+)").Groups[1].Value;
                // tref is read from the Location of the return response.
                string tref = Regex.Match(bank.GetAsync(Bank + "/bank/return/" + id).Result.Headers.Location.ToString(), "tref=(\\d+)").Groups[1].Value;
                Assert.StartsWith("paid", bank.GetStringAsync(Bank + "/bank/control/paid?token=" + tref).Result);
                decimal before = Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID);
                foreach (string callback in new[] { "/Student/Payment/Pasargad", "/Apps/Pasargad", "/Home/Branch/" + user.BranchID + "/Basket/Pasargad" })
                    Assert.DoesNotContain(Done, user.Get(callback + "?iN=" + Payment.InsertOnlinePayment(user.BranchID, user.CustomerID, gateway, 50000) + "&iD=1403/01/01&tref=" + tref));
                Assert.Equal(before, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            }
            if (a[1] == "Melli" || a[1] == "MelliIdentity" || a[1] == "Payir" || a[1] == "Azad")
            {
                // A paid payment of 1000 brought back with the number of an order of 50000: its token is not that order's, and no callback pays it.
                var bank = new HttpClient();
                // Posts raw text as form-urlencoded, including the JSON body used below.
                Func<string, string, string> start = (path, content) => bank.PostAsync(Bank + path, new StringContent(content, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
                // One type takes the text before the first slash of a generated id. Another reads
                // transId from a send reply, and the rest read Token from a payment request with a
                // JSON amount of 1000.
                string token = a[1] == "Azad" ? start("/acc/rest/payid/gen", "amount=1000").Split('/')[0]
                    : Regex.Match(a[1] == "Payir" ? start("/payment/send", "amount=1000") : start("/request/paymentrequest", "{\"Amount\":1000}"), "(?:Token|transId)\":\"(\\d+)").Groups[1].Value;
                Assert.StartsWith("paid", bank.GetStringAsync(Bank + "/bank/control/paid?token=" + token).Result);
                decimal before = Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID);
                foreach (string callback in new[] { "/Student/Payment/", "/Apps/", "/Home/Branch/" + user.BranchID + "/Basket/" })
                {
                    // OrderID names a new 50000 order, not the 1000 payment.
                    string back = callback + a[1] + "?OrderID=" + Payment.InsertOnlinePayment(user.BranchID, user.CustomerID, gateway, 50000);
                    // One type gets transId by POST. The others get the token under every
                    // parameter name they might read, with ResCode 0.
                    Assert.DoesNotContain(Done, a[1] == "Payir" ? user.Post(back, "transId", token) : user.Get(back + "&token=" + token + "&ResCode=0&genCode=" + token + "&Refcode=" + token + "&Icode=" + token));
                }
                Assert.Equal(before, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            }
            if (a[1] == "Parsian" || a[1] == "Sepehr")
            {
                // A paid payment of 1000 brought back with the number of an order of 50000: its token is not that order's (Parsian), the bank confirms 1000 (Sepehr), and no callback pays it.
                var bank = new HttpClient();
                // The SOAP operation differs by type, and [Tt] in the pattern accepts either
                // casing of the token element.
                string call = a[1] == "Parsian" ? "SalePaymentRequest" : "GetToken";
                string token = Regex.Match(bank.PostAsync(Bank + "/", new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + call + "><Amount>1000</Amount></" + call + "></s:Body></s:Envelope>", System.Text.Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result, "[Tt]oken>(\\d+)<").Groups[1].Value;
                Assert.StartsWith("paid", bank.GetStringAsync(Bank + "/bank/control/paid?token=" + token).Result);
                decimal before = Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID);
                foreach (string callback in new[] { "/Student/Payment/", "/Apps/", "/Home/Branch/" + user.BranchID + "/Basket/" })
                {
                    // A new order for each callback; its number is also sent as OrderId and
                    // invoiceid.
                    string order = Payment.InsertOnlinePayment(user.BranchID, user.CustomerID, gateway, 50000).ToString();
                    // One POST carries both types' field names, with status 0 and respcode 0 and
                    // the 1000 token in every token-like field.
                    Assert.DoesNotContain(Done, user.Post(callback + a[1] + "?OrderID=" + order, "Token", token, "OrderId", order, "status", "0", "RRN", token, "invoiceid", order, "respcode", "0", "digitalreceipt", token, "tracenumber", token));
                }
                Assert.Equal(before, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            }
        }, type, bank);

        /// <summary>
        /// Same twelve types, but the payment starts from the app endpoint by order number instead
        /// of from a form.
        /// </summary>
        [Theory]
        [InlineData("1", "Mellat"), InlineData("2", "Saman"), InlineData("3", "Parsian"), InlineData("4", "Saderat"), InlineData("5", "Zarin"), InlineData("6", "Pasargad")]
        [InlineData("7", "Tejarat"), InlineData("8", "Melli"), InlineData("9", "Payir"), InlineData("10", "MelliIdentity"), InlineData("11", "Azad"), InlineData("12", "Sepehr")]
        public void AppPaysAnOrderThroughEachGateway(string type, string bank) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Student");
            long gateway = Gateway(user.BranchID, int.Parse(a[0]));
            // Each start inserts its own 30000 order, so the unpaid run and the paid run use
            // different orders.
            PaysOnlyWhenPaid(user.Client, () => user.Client.GetAsync("/Apps/Payment?OrderID=" + Payment.InsertOnlinePayment(user.BranchID, user.CustomerID, gateway, 30000)).Result,
                () => Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID), 30000);
        }, type, bank);

        /// <summary>A class of the branch (its term, department and course) of that fee, least first payment and capacity.</summary>
        static long Class(long branchId, decimal salary, decimal force, int capacity)
        {
            // Each call makes a new term, so every class has its own term, department and course.
            var term = new Edu_Term { Term_Branch_Ref = branchId, Term_Name = "بهار" };
            Edu_Term.InsertEdu_Term(ref term);
            // The term is open to registration and to the waiting list on the public site.
            var open = new Por_RegistrationTerm { RegistrationTerm_Branch_Ref = branchId, RegistrationTerm_Term_Ref = term.Term_ID };
            Por_RegistrationTerm.InsertPor_RegistrationTerm(ref open);
            var waiting = new Por_WaitingTerm { WaitingTerm_Branch_Ref = branchId, WaitingTerm_Term_Ref = term.Term_ID };
            Por_WaitingTerm.InsertPor_WaitingTerm(ref waiting);
            var department = new Pub_Department { Department_Company_Ref = 1, Department_Branch_Ref = branchId, Department_Name = "زبان" };
            Pub_Department.InsertPub_Department(ref department);
            // The course carries the same fee as the class.
            var course = new Edu_Course { Course_Branch_Ref = branchId, Course_Department_Ref = department.Department_ID, Course_Name = "انگلیسی", Course_LName = "English", Course_Salary = salary };
            Edu_Course.InsertEdu_Course(ref course);
            var cls = new Edu_Class { Class_Branch_Ref = branchId, Class_Term_Ref = term.Term_ID, Class_Department_Ref = department.Department_ID, Class_Course_Ref = course.Course_ID,
                Class_Title = "A1", Class_Capacity = capacity, Class_SessionCount = 10, Class_Salary = salary, Class_ForceSalary = force, Class_BeginDate = DateTime.Now, Class_EndDate = DateTime.Now.AddMonths(2), Class_GuestShow = true };
            Edu_Class.InsertEdu_Class(ref cls);
            return cls.Class_ID;
        }

        /// <summary>A guest of the public site: no sign-in, only the cookies the site leaves (the basket's SolmedexGuest).</summary>
        static HttpClient Guest() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(SignedIn.Site) };

        /// <summary>The course's page on the branch's public site, where a guest adds its classes and terms to the basket.</summary>
        static string Course(HttpClient guest, long branchId, long classId) =>
            WebUtility.HtmlDecode(guest.GetStringAsync("/Home/Branch/" + branchId + "/Course/Details/" + Classes.SelectClasses(classId).Class_Course_Ref).Result);

        /// <summary>The guest puts the class (if any) in the basket from its course's page and registers with a new national code, paying through the gateway.</summary>
        static HttpResponseMessage RegisterBasket(HttpClient guest, long branchId, long classId, long gateway, string amount)
        {
            // A classId of 0 or less adds nothing, so the basket is submitted as it stands, which
            // is what the empty-basket check relies on.
            if (classId > 0)
                Assert.Contains("کلاس به سبد شما افزوده شد", guest.GetStringAsync(Regex.Match(Course(guest, branchId, classId), "action=\"([^\"]*/Basket/Registration/" + classId + ")\"").Groups[1].Value).Result);
            // Next yields 100000000 to 999999998, and the appended 0 makes ten digits, e.g.
            // 123456789 becomes 1234567890. The code also builds the email.
            string code = new Random().Next(100000000, 999999999).ToString() + "0";
            return Submit(guest, "/Home/Branch/" + branchId + "/Basket", "/Basket/Register", "Customer_FName", "سارا", "Customer_LName", "رضایی",
                "Customer_NCode", code, "Customer_Email", code + "@localhost", "Customer_Pass", "pass1234", "UserAmount", amount, "GatewayID", gateway.ToString());
        }

        [Theory]
        [InlineData("1", "Mellat"), InlineData("2", "Saman"), InlineData("3", "Parsian"), InlineData("4", "Saderat"), InlineData("5", "Zarin"), InlineData("6", "Pasargad")]
        [InlineData("7", "Tejarat"), InlineData("8", "Melli"), InlineData("9", "Payir"), InlineData("10", "MelliIdentity"), InlineData("11", "Azad"), InlineData("12", "Sepehr")]
        public void GuestRegistersFromTheBasketThroughEachGateway(string type, string bank) => SignedIn.Run(a =>
        {
            // A new branch for each type, given its defaults, so the guest's public pages belong
            // to this branch alone.
            var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = "شعبه " + a[1] };
            Pub_Branch.InsertPub_Branch(ref branch);
            Pub_Branch.InsertBranchDefaults(branch.Branch_ID, 0);
            long gateway = Gateway(branch.Branch_ID, int.Parse(a[0]));
            // Fee and least payment are both 400000, so the guest pays the whole fee in one go.
            long classId = Class(branch.Branch_ID, 400000, 400000, 10);
            HttpClient guest = Guest();
            // A paid registration is confirmed: the class counts it.
            PaysOnlyWhenPaid(guest, () => RegisterBasket(guest, branch.Branch_ID, classId, gateway, "400000"), () => Classes.SelectClasses(classId).RegisteredStudentsCount, 1);
        }, type, bank);

        /// <summary>The student's registration in the class (confirmed), at the class's fee.</summary>
        static long Registered(SignedIn user, long classId, decimal salary)
        {
            // Registration_Ok true marks it confirmed, and the class fee is copied into the
            // registration's salary.
            var registration = new Edu_Registration { Registration_Class_Ref = classId, Registration_Student_Ref = user.CustomerID, Registration_RegDate = DateTime.Now,
                Registration_Salary = salary, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            return registration.Registration_ID;
        }

        [Fact]
        public void StudentSeesTheCreditAndTheReceiptAGatewayGave() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Student");
            long gateway = Gateway(user.BranchID, 2);
            // Records a 60000 receipt, R-7701, through the gateway as cash and credit. The
            // returned ID must be positive and is read below as a cash row's ID.
            Assert.True(Payment.InsertCachAndCredit(1, user.BranchID, null, null, user.CustomerID, "R-7701", 60000, gateway, null) > 0);
            Assert.Contains("اعتبار شما: 60000", user.Get("/Student/Credit"));
            Assert.Contains("R-7701", user.Get("/Student/Payment/List"));
            // The credit page lists the gateway under the name Gateway gave it, the prefix plus
            // type 2.
            Assert.Contains("درگاه 2", user.Get("/Student/Payment/Credit/Increase"));
            // A paid certificate: its request asks for the price, paid here from the credit.
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = "Level " + user.UserName, Certificate_LName = "", Certificate_Picture = "", Certificate_Description = "", Certificate_CanRequest = true, Certificate_Price = 30000 };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            // The request link on the certificate page is followed, and the final path and query
            // after its redirects are the payment page.
            string ask = Regex.Match(user.Get("/Student/Certificate/" + certificate.Certificate_ID), "href=\"([^\"]*/Certificate/Request/[^\"]*)\"").Groups[1].Value;
            string page = user.Client.GetAsync(ask).Result.RequestMessage.RequestUri.PathAndQuery;
            Assert.Contains("مبلغ: 30000", user.Get(page));
            // Paying from credit names the certificate. Credit then drops from 60000 to 30000, and
            // the page asks for 0.
            Assert.Contains("برای گواهینامه: Level " + user.UserName, user.Send(page, "/Student/Payment/Credit"));
            Assert.Equal(30000, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
            Assert.Contains("مبلغ: 0", user.Get(page));
            // Two receipts in a row take consecutive cash numbers.
            long first = Payment.InsertCachAndCredit(1, user.BranchID, null, null, user.CustomerID, "R-7702", 1000, gateway, null);
            long second = Payment.InsertCachAndCredit(1, user.BranchID, null, null, user.CustomerID, "R-7703", 1000, gateway, null);
            // The second receipt's Cash_Number is exactly one above the first's.
            Assert.Equal(Csh_Cash.SelectCsh_Cash(first).Cash_Number + 1, Csh_Cash.SelectCsh_Cash(second).Cash_Number);
        });

        [Fact]
        public void StudentPaysAClassFromCreditWithinItsLimits() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Student");
            // Fee 300000, least first payment 100000, capacity 10.
            long classId = Class(user.BranchID, 300000, 100000, 10);
            long registration = Registered(user, classId, 300000);
            long gateway = Gateway(user.BranchID, 1);
            // Credit of 200000 to pay from.
            Payment.InsertCachAndCredit(1, user.BranchID, null, null, user.CustomerID, "R-1", 200000, gateway, null);
            Assert.Contains("انگلیسی", user.Get("/Student/Payment/Class"));
            Assert.Contains("مانده: 300000", user.Get("/Student/Payment/Class?ID=" + registration));
            string foreign = SignedIn.As("Student", user.BranchID).Get("/Student/Payment/Class?ID=" + registration);   // another student of the branch, by the same address
            Assert.Contains("دسترسی مجاز نیست", foreign);
            Assert.DoesNotContain("مانده: 300000", foreign);
            string back = "/Student/Payment/" + registration + "?typ=reg";
            Assert.Contains("پرداخت شهریه ثبت نام", user.Get(back));
            // pay sends the rendered form with only UserAmount changed.
            Func<string, string> pay = userAmount => user.Send(back, "/Student/Payment/Credit", "UserAmount", userAmount);
            // An Amount of 0 set on the form is refused even though UserAmount is 100000.
            Assert.Contains("مبلغ 0 می باشد", user.Send(back, "/Student/Payment/Credit", "Amount", "0", "UserAmount", "100000"));
            // 250000 is above the 200000 credit.
            Assert.Contains("مبلغ وارد شده بیشتر از اعتبار شماست!", pay("250000"));
            // 50000 is below the 100000 least payment.
            Assert.Contains("مبلغ وارد شده کمتر از حداقل پرداخت است!", pay("50000"));
            // 200000 is accepted: afterwards the remaining fee falls from 300000 to 100000 and the
            // credit from 200000 to 0.
            string done = pay("200000");
            Assert.Contains("پرداخت مبلغ 100,000 برای ثبت نام کد کلاس: " + classId, done);
            Assert.Contains("card-success", done);
            Assert.Contains("مانده: 100000", user.Get("/Student/Payment/Class?ID=" + registration));
            Assert.Equal(0, Csh_Credit.fncGetCustomerCredit(user.CustomerID, user.BranchID));
        });


        [Fact]
        public void StudentPaysDuesFromCreditAndByBank() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Student");
            // Least payment 0, so dues are paid without a minimum.
            long classId = Class(user.BranchID, 300000, 0, 10);
            long registration = Registered(user, classId, 300000);
            // Two dues on one registration: 120000 in ten days and 60000 in forty days.
            var due = new Csh_PaymentDue { PaymentDue_Registration_Ref = registration, PaymentDue_Customer_Ref = user.CustomerID, PaymentDue_Date = DateTime.Now.AddDays(10), PaymentDue_Amount = 120000 };
            Csh_PaymentDue.InsertCsh_PaymentDue(ref due);
            var next = new Csh_PaymentDue { PaymentDue_Registration_Ref = registration, PaymentDue_Customer_Ref = user.CustomerID, PaymentDue_Date = DateTime.Now.AddDays(40), PaymentDue_Amount = 60000 };
            Csh_PaymentDue.InsertCsh_PaymentDue(ref next);
            long gateway = Gateway(user.BranchID, 1);
            // Credit of 150000 covers the first due but not both.
            Payment.InsertCachAndCredit(1, user.BranchID, null, null, user.CustomerID, "R-2", 150000, gateway, null);
            Assert.Contains("انگلیسی", user.Get("/Student/PaymentDue"));
            string dues = "/Student/PaymentDue?ID=" + registration;
            // The dues page links the first due's payment page.
            Assert.Contains("/Student/Payment/" + due.PaymentDue_ID + "?typ=due", user.Get(dues));
            string foreign = SignedIn.As("Student", user.BranchID).Get(dues);   // another student of the branch, by the same address
            Assert.Contains("دسترسی مجاز نیست", foreign);
            Assert.DoesNotContain("?typ=due", foreign);
            Assert.Contains("پرداخت اقساط", user.Get("/Student/Payment/" + due.PaymentDue_ID + "?typ=due"));
            // Sending the due's form unchanged pays the whole due from credit, so the remaining
            // fee is 300000 - 120000 = 180000.
            string done = user.Send("/Student/Payment/" + due.PaymentDue_ID + "?typ=due", "/Student/Payment/Credit");
            Assert.Contains("پرداخت مبلغ 120,000 برای قسط کلاس کد: " + classId, done);
            Assert.Equal(180000, RegistrationPrices.SelectRegistrationPrices(registration).Registration_Remain);
            // A paid due has its payment date and is not asked for again; the next one is paid by bank.
            string left = user.Get(dues);
            Assert.DoesNotContain("/Student/Payment/" + due.PaymentDue_ID + "?typ=due", left);
            Assert.Contains("/Student/Payment/" + next.PaymentDue_ID + "?typ=due", left);
            // The second due is paid through the gateway with paid set. The remaining fee becomes
            // 180000 - 60000 = 120000, and no due link is left.
            Assert.Contains(Done, Through(user.Client, Submit(user.Client, "/Student/Payment/" + next.PaymentDue_ID + "?typ=due", "/Student/Payment/Gateway", "GatewayID", gateway.ToString()), true));
            Assert.DoesNotContain("?typ=due", user.Get(dues));
            Assert.Equal(120000, RegistrationPrices.SelectRegistrationPrices(registration).Registration_Remain);
        });

        [Fact]
        public void GatewayPaymentNeedsAnAmountAGatewayAndRoomInTheClass() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Student");
            long gateway = Gateway(user.BranchID, 1);
            // A class of capacity 0, with the registration then marked unconfirmed, so a valid
            // payment meets the full-class message.
            long full = Registered(user, Class(user.BranchID, 300000, 100000, 0), 300000);
            Edu_Registration.UpdateEdu_Registration_Ok(full, false);
            Func<string, string, string> start = (userAmount, gatewayId) => user.Send("/Student/Payment/" + full + "?typ=reg", "/Student/Payment/Gateway", "UserAmount", userAmount, "GatewayID", gatewayId);
            // The messages show the order of checks: an amount below 100000 is refused before
            // capacity, a missing gateway is refused next, and only a valid amount with a gateway
            // reaches the full-class message.
            Assert.Contains("مبلغ وارد شده کمتر از حداقل پرداخت است!", start("50000", gateway.ToString()));
            Assert.Contains("لطفا درگاه بانکی را انتخاب نمایید", user.Send("/Student/Payment/" + full + "?typ=reg", "/Student/Payment/Gateway", "UserAmount", "100000"));
            Assert.Contains("تکمیل شده است و ثبت نام جدید قابل انجام نیست", start("100000", gateway.ToString()));
        });

        [Fact]
        public void GuestFillsAndEmptiesTheBasket() => SignedIn.Run(() =>
        {
            var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = "شعبه سبد" };
            Pub_Branch.InsertPub_Branch(ref branch);
            Pub_Branch.InsertBranchDefaults(branch.Branch_ID, 0);
            string basket = "/Home/Branch/" + branch.Branch_ID + "/Basket";
            // One class with least payment 200000 and capacity 10, and a full one with capacity 0.
            long classId = Class(branch.Branch_ID, 400000, 200000, 10), full = Class(branch.Branch_ID, 400000, 0, 0);
            var cls = Classes.SelectClasses(classId);
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = branch.Branch_ID, Stuff_Name = "کتاب", Stuff_Code = "" };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // A 100 book tied to the class, which the basket offers as a checkbox.
            var book = new Edu_ClassStuffRel { ClassStuffRel_Class_Ref = classId, ClassStuffRel_Stuff_Ref = stuff.Stuff_ID, ClassStuffRel_Price = 100 };
            Edu_ClassStuffRel.InsertEdu_ClassStuffRel(ref book);
            HttpClient guest = Guest();
            // With no class, gateway 0 and amount 0, the register posts an empty basket and gets
            // the empty-basket message.
            Assert.Contains("سبد ثبت نام شما خالی می باشد", Through(guest, RegisterBasket(guest, branch.Branch_ID, 0, 0, "0"), false));
            string add = Regex.Match(Course(guest, branch.Branch_ID, classId), "action=\"([^\"]*/Basket/Registration/" + classId + ")\"").Groups[1].Value;
            Assert.Contains("کلاس به سبد شما افزوده شد", guest.GetStringAsync(add).Result);
            // Adding the same class a second time gives the already-in-basket message instead.
            Assert.Contains("این کلاس به سبد شما افزوده شده است", guest.GetStringAsync(add).Result);
            // An unknown class id is refused as not found.
            Assert.Contains("کلاس یافت نشد.", guest.GetStringAsync(basket + "/Registration/999999").Result);
            // The capacity 0 class cannot be added.
            Assert.Contains("ظرفیت کلاس تکمیل شده است", guest.GetStringAsync(basket + "/Registration/" + full).Result);
            // The waiting-list link carries the class's course and term ids in its query.
            string wait = Regex.Match(Course(guest, branch.Branch_ID, classId), "href=\"([^\"]*/Basket/Waiting[^\"?]*\\?CourseID=" + cls.Class_Course_Ref + "&TermID=" + cls.Class_Term_Ref + "[^\"]*)\"").Groups[1].Value;
            Assert.Contains("درس به سبد شما افزوده شد", guest.GetStringAsync(wait).Result);
            string items = WebUtility.HtmlDecode(guest.GetStringAsync(basket).Result);
            Assert.Contains("<td>ثبت نام</td>", items);
            Assert.Contains("<td>پیش ثبت نام</td>", items);
            // The basket renders the class's least payment of 200000 in a ForceSalary field.
            Assert.Contains("name=\"ForceSalary\" value=\"200000", items);
            Assert.Contains("<input type=\"checkbox\" data-stuff=\"ClassStuffList\" value=\"" + book.ClassStuffRel_ID + "\" />", items);   // the class's stuff is ticked, not typed
            // The least payment is the basket's own, whatever the form sends.
            Assert.Contains("مبلغ وارد شده کمتر از حداقل پرداخت است!", Through(guest, Submit(guest, basket, "/Basket/Register", "UserAmount", "1000", "ForceSalary", "1000"), false));
            // The first delete link in this guest's basket.
            string delete = Regex.Match(items, "href=\"([^\"]*/Basket/Delete/[0-9]+)\"").Groups[1].Value;
            // Another guest's delete leaves the line in this guest's basket.
            Guest().GetAsync(delete).Wait();
            Assert.Contains("<td>ثبت نام</td>", WebUtility.HtmlDecode(guest.GetStringAsync(basket).Result));
            // The owner's own GET of the delete link returns the basket without the line.
            Assert.DoesNotContain("<td>ثبت نام</td>", WebUtility.HtmlDecode(guest.GetStringAsync(delete).Result));
            // A placement exam, from the branch's exam list.
            var exam = new Edu_FreeExam { FreeExam_Branch_Ref = branch.Branch_ID, FreeExam_Term_Ref = cls.Class_Term_Ref, FreeExam_Name = "تعیین سطح", FreeExam_Capacity = 10,
                FreeExam_Date = DateTime.Today.AddDays(7), FreeExam_Time = "09:00", FreeExam_ResultTime = "", FreeExam_Address = "", FreeExam_Price = 500 };
            Edu_FreeExam.InsertEdu_FreeExam(ref exam);
            var examTerm = new Por_FreeExamTerm { FreeExamTerm_Branch_Ref = branch.Branch_ID, FreeExamTerm_Term_Ref = cls.Class_Term_Ref };
            Por_FreeExamTerm.InsertPor_FreeExamTerm(ref examTerm);
            // The branch's exam list must link this exam's /Basket/FreeExam/ add, and following it
            // must confirm the exam was added to the basket.
            string exams = guest.GetStringAsync("/Home/Branch/" + branch.Branch_ID + "/FreeExam").Result;
            Assert.Contains("آزمون به سبد ثبت نام اضافه شد", guest.GetStringAsync(Regex.Match(exams, "href=\"([^\"]*/Basket/FreeExam/" + exam.FreeExam_ID + ")\"").Groups[1].Value).Result);
        });
    }
}
