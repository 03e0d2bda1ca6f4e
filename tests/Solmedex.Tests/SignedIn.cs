using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// A signed-in user of the MVC site over HTTP, with the state the site's own sign-in leaves, over data made through
    /// the data layer: the forms ticket (made with the site's machineKey), and the Solmedex, SolmedexPortal and
    /// SolmedexM cookies made with CookieSecurityProvider, the modules on. Company and branch users start behind the
    /// licence check: nothing here passes it at the login.
    /// A test's body runs inside the site's own ASP.NET host (web/ and its Web.config: membership, the machineKey and
    /// the data layer's connection strings), so it is a lambda that captures nothing:
    ///   [Fact] public void TermIsListed() => SignedIn.Run(() =>
    ///   {
    ///       var user = SignedIn.As("Branch");              // Company, Branch, Student or Teacher; a fresh user each call
    ///       var term = new Edu_Term { Term_Branch_Ref = user.BranchID, Term_Name = "Spring" };
    ///       Edu_Term.InsertEdu_Term(ref term);             // rows through the data layer
    ///       Assert.Contains("Spring", user.Get("/Branch/Term"));   // the page's HTML, decoded (fails unless 200)
    ///       string after = user.Post("/Branch/Term/Register", "Term_Name", "Fall", "returnUrl", "/Branch/Term");
    ///       after = user.Send("/Branch/Term", "/Branch/Term/Register", "Term_Name", "Fall");  // the page's form as rendered
    ///   });
    ///   [Theory, InlineData("Student")] public void X(string role) => SignedIn.Run(a => { var user = SignedIn.As(a[0]); }, role);
    ///   user.CompanyID, BranchID, YearID, UserID (Pub_User), CustomerID (student or teacher), UserName (password pass1234)
    /// </summary>
    public sealed class SignedIn
    {
        public const string Site = "http://127.0.0.1:8080";
        public long CompanyID = 1, BranchID, YearID, UserID, CustomerID;
        public string UserName;
        public readonly HttpClient Client;
        readonly CookieContainer cookies = new CookieContainer();

        /// <summary>The site's own host: outside it, Mono's System.Web reads only machine.config.</summary>
        public class Host : MarshalByRefObject
        {
            public void Run(Action body) => Run(a => body(), null);

            /// <summary>xunit's exceptions can't cross back: the failure comes back as its text.</summary>
            public void Run(Action<string[]> body, string[] args)
            {
                try { body(args); }
                catch (Exception e) { throw new Exception(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
            }
        }

        static readonly Host Site_ = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/",
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "../../../../../web")));

        /// <summary>Runs a test's body inside the site's host.</summary>
        public static void Run(Action body) => Site_.Run(body);

        /// <summary>The same for a theory: its values come as strings (a lambda that captures them can't cross).</summary>
        public static void Run(Action<string[]> body, params string[] args) => Site_.Run(body, args);

        SignedIn()
        {
            Client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(Site) };
        }

        /// <summary>The access texts a new user gets (BranchUsersController, CompanyUsersController): company, branch.</summary>
        public static readonly string CompanyPermission = new string('1', 256), BranchPermission = new string('0', 1536);

        /// <summary>A fresh user of the role; branchID (when not 0) puts it in that branch instead of a new one.</summary>
        public static SignedIn As(string role, long branchID = 0)
        {
            var user = new SignedIn();
            user.UserName = role.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 8);
            Membership.CreateUser(user.UserName, "pass1234");
            Roles.AddUserToRole(user.UserName, role);
            Guid key = (Guid)Membership.GetUser(user.UserName).ProviderUserKey;
            user.Cookie(FormsAuthentication.GetAuthCookie(user.UserName, false));
            var branch = new Pub_Branch { Branch_Company_Ref = user.CompanyID, Branch_Name = "Branch " + user.UserName };
            if (branchID == 0)
            {
                Pub_Branch.InsertPub_Branch(ref branch);
                Pub_Branch.InsertBranchDefaults(branch.Branch_ID, 0);
            }
            else branch.Branch_ID = branchID;
            user.BranchID = branch.Branch_ID;
            var modules = new HttpCookie("SolmedexM");
            foreach (string module in new[] { "Pay", "Accounting", "OnlineClass", "OnlineExam", "CallerID", "Pos", "Asset", "Report", "Portal", "Apps", "RFID", "Website" })
                modules[module] = "1";
            modules["App_Name"] = "SolmedexIMS";
            user.Cookie(CookieSecurityProvider.Encrypt(modules));
            if (role == "Company" || role == "Branch")
            {
                var staff = new Pub_User { User_Company_Ref = user.CompanyID, User_UserID = key, User_FName = "Ali", User_LName = user.UserName, User_Permission = CompanyPermission };
                Pub_User.InsertPub_User(ref staff);
                user.UserID = staff.User_ID;
                var year = new Pub_Year { Year_Company_Ref = user.CompanyID, Year_No = 1403, Year_BeginDate = new DateTime(2024, 3, 20), Year_EndDate = new DateTime(2025, 3, 20), Year_IsCurrent = true };
                Pub_Year.InsertPub_Year(ref year);
                user.YearID = year.Year_ID;
                var relation = new UserBranches { UserBranchRel_User_Ref = staff.User_ID, UserBranchRel_Branch_Ref = branch.Branch_ID, UserBranchRel_Permission = BranchPermission };
                UserBranches.InsertPub_UserBranchRel(ref relation);
                var back = new HttpCookie("Solmedex");
                back["CompanyID"] = user.CompanyID.ToString();
                back["CompanyName"] = "Solmedex";
                back["UserID"] = staff.User_ID.ToString();
                back["UserFullName"] = "Ali " + user.UserName;
                back["YearID"] = year.Year_ID.ToString();
                back["YearName"] = "1403";
                back["BranchID"] = branch.Branch_ID.ToString();
                back["BranchName"] = branch.Branch_Name;
                back["DefaultBranchID"] = branch.Branch_ID.ToString();
                back["App_Name"] = "SolmedexIMS";
                user.Cookie(CookieSecurityProvider.Encrypt(back));
                user.Cookie(CookieSecurityProvider.Encrypt(new HttpCookie("Permission", BranchPermission)));
                user.Cookie(CookieSecurityProvider.Encrypt(new HttpCookie("PermissionC", CompanyPermission)));
                return user;
            }
            var customer = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Sara", Customer_LName = user.UserName, Customer_UserID = key, Customer_Active = true, Customer_IsTeacher = role == "Teacher", Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref customer);
            user.CustomerID = customer.Customer_ID;
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = branch.Branch_ID, CustomerBranchRel_Kind = (byte)(role == "Teacher" ? 2 : 1) };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var portal = new HttpCookie("SolmedexPortal");
            portal["Company_ID"] = user.CompanyID.ToString();
            portal["Branch_ID"] = branch.Branch_ID.ToString();
            portal["Branch_Name"] = branch.Branch_Name;
            portal["Branch_Logo"] = "";
            portal["Customer_ID"] = customer.Customer_ID.ToString();
            portal["Customer_FullName"] = "Sara " + user.UserName;
            portal["RootPath"] = System.Web.Configuration.WebConfigurationManager.AppSettings["RootPath"];   // as the site's sign-in: the files' root
            portal["App_Name"] = "SolmedexIMS";
            user.Cookie(CookieSecurityProvider.Encrypt(portal));
            return user;
        }

        void Cookie(HttpCookie cookie) => Cookie(cookie.Name, cookie.Value);

        void Cookie(string name, string value) => cookies.Add(new Uri(Site), new System.Net.Cookie(name, value));

        /// <summary>Opens a page; fails the test unless it answers 200. The page's HTML, decoded.</summary>
        public string Get(string path)
        {
            HttpResponseMessage response = Client.GetAsync(path).Result;
            string html = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, path + ": " + (int)response.StatusCode + "\n" + html);
            return WebUtility.HtmlDecode(html);
        }

        /// <summary>
        /// Sends a page's form as a user would (as ../shared/try/form.py does): opens the page, takes the first form whose
        /// action holds the given text, as rendered (its inputs, checked boxes, selected options, textareas), sets the
        /// given fields (name, value, …) over it and sends it (GET or POST, as the form says); the page it ends on, decoded.
        /// A name led by "=" picks the form instead of setting it: ("=Room_ID", "7") takes the row form whose Room_ID is 7.
        /// </summary>
        public string Send(string page, string action, params string[] fields)
        {
            string html = Client.GetAsync(page).Result.Content.ReadAsStringAsync().Result;
            foreach (Match form in Regex.Matches(html, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var tag = Attributes(form.Groups[1].Value);
                string target = tag.TryGetValue("action", out string a) ? a : page;
                if (target.IndexOf(action, StringComparison.OrdinalIgnoreCase) < 0) continue;
                var values = Fields(form.Groups[2].Value);
                bool picked = true;
                for (int i = 0; i + 1 < fields.Length; i += 2)
                    if (fields[i].StartsWith("=")) picked &= values.Any(v => v.Key == fields[i].Substring(1) && v.Value == fields[i + 1]);
                    else { values.RemoveAll(v => v.Key == fields[i]); values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1])); }
                if (!picked) continue;
                if (tag.TryGetValue("method", out string method) && method.Equals("get", StringComparison.OrdinalIgnoreCase))
                    return Get(target.Split('?')[0] + "?" + new FormUrlEncodedContent(values).ReadAsStringAsync().Result);
                var flat = values.SelectMany(v => new[] { v.Key, v.Value }).ToArray();
                return Post(target, flat);
            }
            throw new Exception(page + " has no form to " + action + "\n" + html);
        }

        static List<KeyValuePair<string, string>> Fields(string form)
        {
            var values = new List<KeyValuePair<string, string>>();
            void Add(string name, string value) => values.Add(new KeyValuePair<string, string>(name, value));
            foreach (Match m in Regex.Matches(form, @"<input\b([^>]*)>", RegexOptions.IgnoreCase))
            {
                var a = Attributes(m.Groups[1].Value);
                string type = a.TryGetValue("type", out string t) ? t.ToLowerInvariant() : "text";
                if (!a.ContainsKey("name") || type == "submit" || type == "button" || type == "image" || type == "file") continue;
                if ((type == "checkbox" || type == "radio") && !a.ContainsKey("checked")) continue;
                Add(a["name"], a.TryGetValue("value", out string v) ? v : (type == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(form, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var options = Regex.Matches(m.Groups[2].Value, @"<option\b([^>]*)>", RegexOptions.IgnoreCase).Cast<Match>().Select(o => Attributes(o.Groups[1].Value)).ToList();
                var chosen = options.Where(o => o.ContainsKey("selected")).ToList();
                foreach (var o in chosen.Count > 0 ? chosen : options.Take(1))
                    Add(Attributes(m.Groups[1].Value).TryGetValue("name", out string n) ? n : "", o.TryGetValue("value", out string v) ? v : "");
            }
            foreach (Match m in Regex.Matches(form, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                Add(Attributes(m.Groups[1].Value).TryGetValue("name", out string n) ? n : "", WebUtility.HtmlDecode(m.Groups[2].Value));
            return values;
        }

        static Dictionary<string, string> Attributes(string tag)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(tag, @"([\w:-]+)(?:\s*=\s*""([^""]*)"")?"))
                result[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            return result;
        }

        /// <summary>Posts a form (name, value, name, value, …) and follows its redirect; the page it ends on, decoded.</summary>
        public string Post(string path, params string[] fields)
        {
            var values = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < fields.Length; i += 2) values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            HttpResponseMessage response = Client.PostAsync(path, new FormUrlEncodedContent(values)).Result;
            string html = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, path + ": " + (int)response.StatusCode + "\n" + html);
            return WebUtility.HtmlDecode(html);
        }
    }
}
