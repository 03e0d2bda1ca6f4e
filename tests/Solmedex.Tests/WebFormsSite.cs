using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Solmedex.Tests
{
    /// <summary>
    /// The older WebForms site over HTTP, as a browser uses it, against the site that ./run.sh test starts: one
    /// WebFormsSite is one browser (its own cookies, so its own session). A test makes its people in the database
    /// (SolmedexConnection, through the SQL Server stand-in), signs in through the site's own login pages and then
    /// opens pages and posts them back:
    ///
    ///   var site = new WebFormsSite();
    ///   Guid school = WebFormsSite.NewSchool();                  // a fresh school
    ///   site.SignInAdmin(school, 305, 304);                      // a fresh administrator of the school, whose access
    ///                                                            // level opens items 305 and 304, signed in at ~/Login.aspx
    ///   // or: string ncode = site.SignInStudent(school);        // a fresh student, at ~/Students/Login.aspx
    ///   // or: string code = site.SignInTeacher(school);         // a fresh teacher, at ~/Teachers/Login.aspx
    ///   var page = site.Open("/Admin/SendMsgToTeachers.aspx");  // GET; page.Url is where it ended (after redirects)
    ///   page = page.Post("btnSend", new Dictionary&lt;string, string&gt; { ["txtSubject"] = "..." });
    ///   page = page.Submit("new", new Dictionary&lt;string, string&gt; { ["txt"] = "..." });  // a plain form of the page
    ///                                                            // (outside the WebForms one) by its id, as rendered
    ///   Assert.Contains("...", page.Html);                       // or page.Text("lblMessage"): an element's text
    ///   WebFormsSite.Scalar("select count(*) from Messages where SchoolID = @s", ("@s", school));
    ///
    /// Post sends the form back as the browser would: every field the page holds (__VIEWSTATE, __EVENTVALIDATION,
    /// the inputs, the selected options), the given values over them, and the pressed button: an ID names a control
    /// (its rendered name is looked up, so "txtName" finds "ctl00$ContentPlaceHolder1$txtName"); a LinkButton or any
    /// control that posts back through __doPostBack is pressed through __EVENTTARGET.
    /// Exec and Scalar run SQL (with parameters) on the older site's database, to make or check rows.
    /// </summary>
    public class WebFormsSite
    {
        public const string Root = "http://127.0.0.1:8080";
        const string Database = "Data Source=127.0.0.1,1433;Initial Catalog=solmedex;User ID=sa;Password=sa;Pooling=false";
        static readonly Random Rnd = new Random();

        readonly HttpClient client;
        readonly CookieContainer cookies = new CookieContainer();

        public WebFormsSite()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = true });
            // Mono's browser list takes a request without a user agent for a browser without cookies.
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64; rv:120.0) Gecko/20100101 Firefox/120.0");
        }

        /// <summary>A page as the site answered it: where it ended, its status and its HTML.</summary>
        public class Page
        {
            public WebFormsSite Site;
            public string Url;
            public HttpStatusCode Status;
            public string Html;

            /// <summary>Posts the page's form back with these control values (by ID or name) and the pressed button, and
            /// a file chosen in the file box of that ID (sent as multipart/form-data).</summary>
            public Page Post(string button, IDictionary<string, string> values = null, (string id, string name, byte[] data) file = default)
            {
                var fields = Fields(Html);
                void Set(string name, string value) => Put(fields, name, value);
                if (values != null)
                    foreach (var v in values) Set(NameOf(v.Key), v.Value);
                if (button != null)
                {
                    var control = Element(button);
                    Match postBack = control == null ? Match.Empty
                        : Regex.Match(control.TryGetValue("href", out string href) ? WebUtility.HtmlDecode(href) : "", @"__doPostBack\('([^']*)','([^']*)'\)");
                    if (postBack.Success)
                    {
                        Set("__EVENTTARGET", postBack.Groups[1].Value);
                        Set("__EVENTARGUMENT", postBack.Groups[2].Value);
                    }
                    else if (control != null && control.TryGetValue("type", out string type) && type == "image")
                    {
                        Set(control["name"] + ".x", "1");
                        Set(control["name"] + ".y", "1");
                    }
                    else
                        Set(control != null && control.ContainsKey("name") ? control["name"] : button,
                            control != null && control.TryGetValue("value", out string v) ? v : "");
                }
                Match form = Regex.Match(Html, @"<form\b[^>]*\baction=""([^""]*)""", RegexOptions.IgnoreCase);
                var action = new Uri(new Uri(Url), WebUtility.HtmlDecode(form.Success ? form.Groups[1].Value : Url));
                if (file.id == null)
                    return Site.Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = new FormUrlEncodedContent(fields) });
                var multipart = new MultipartFormDataContent();
                foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
                multipart.Add(new ByteArrayContent(file.data), NameOf(file.id), file.name);
                return Site.Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = multipart });
            }

            /// <summary>Sends a plain form of the page (one outside the WebForms form, with the inputs that name it in their
            /// form attribute) as rendered, with these values (by name) over it and a file in its file box: a GET form as a
            /// query, a POST one as its enctype says.</summary>
            public Page Submit(string form, IDictionary<string, string> values = null, (string name, string fileName, byte[] data) file = default)
            {
                Match m = Regex.Match(Html, @"<form\b([^>]*\bid=""" + form + @"""[^>]*)>(.*?)</form>", RegexOptions.Singleline);
                string outside = string.Concat(Regex.Matches(Html, @"<input\b[^>]*\bform=""" + form + @"""[^>]*>|<(select|textarea)\b[^>]*\bform=""" + form + @"""[^>]*>.*?</\1>", RegexOptions.Singleline).Cast<Match>().Select(x => x.Value));
                var fields = Fields(m.Groups[2].Value + outside);
                if (values != null)
                    foreach (var v in values) Put(fields, v.Key, v.Value);
                var a = Attributes(m.Groups[1].Value);
                var action = new Uri(new Uri(Url), a.TryGetValue("action", out string act) ? act : Url);
                if (!a.TryGetValue("method", out string method) || method.ToLowerInvariant() != "post")
                    return Site.Open(action.AbsolutePath + "?" + new FormUrlEncodedContent(fields).ReadAsStringAsync().GetAwaiter().GetResult());
                if (!a.ContainsKey("enctype"))
                    return Site.Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = new FormUrlEncodedContent(fields) });
                var multipart = new MultipartFormDataContent();
                foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
                if (file.name != null) multipart.Add(new ByteArrayContent(file.data), file.name, file.fileName);
                return Site.Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = multipart });
            }

            static void Put(List<KeyValuePair<string, string>> fields, string name, string value)
            {
                fields.RemoveAll(f => f.Key == name);
                fields.Add(new KeyValuePair<string, string>(name, value));
            }

            // The fields a browser sends of this HTML: the inputs (checked boxes only), the selected options, the textareas.
            static List<KeyValuePair<string, string>> Fields(string html)
            {
                var fields = new List<KeyValuePair<string, string>>();
                void Set(string name, string value) => Put(fields, name, value);
                foreach (Match m in Regex.Matches(html, @"<input\b([^>]*)>", RegexOptions.IgnoreCase))
                {
                    var a = Attributes(m.Groups[1].Value);
                    if (!a.TryGetValue("name", out string name)) continue;
                    string type = a.TryGetValue("type", out string t) ? t.ToLowerInvariant() : "text";
                    if (type == "submit" || type == "button" || type == "image" || type == "file") continue;
                    if ((type == "checkbox" || type == "radio") && !a.ContainsKey("checked")) continue;
                    Set(name, a.TryGetValue("value", out string v) ? v : (type == "checkbox" ? "on" : ""));
                }
                foreach (Match m in Regex.Matches(html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                {
                    var a = Attributes(m.Groups[1].Value);
                    if (!a.TryGetValue("name", out string name)) continue;
                    var options = Regex.Matches(m.Groups[2].Value, @"<option\b([^>]*)>(.*?)</option>", RegexOptions.IgnoreCase | RegexOptions.Singleline)
                        .Cast<Match>().Select(o => (attrs: Attributes(o.Groups[1].Value), text: o.Groups[2].Value)).ToList();
                    var chosen = options.FirstOrDefault(o => o.attrs.ContainsKey("selected"));
                    if (chosen.attrs == null) chosen = options.FirstOrDefault();
                    if (chosen.attrs != null) Set(name, chosen.attrs.TryGetValue("value", out string v) ? v : WebUtility.HtmlDecode(chosen.text));
                }
                foreach (Match m in Regex.Matches(html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                {
                    var a = Attributes(m.Groups[1].Value);
                    if (a.TryGetValue("name", out string name)) Set(name, WebUtility.HtmlDecode(m.Groups[2].Value));
                }
                return fields;
            }

            /// <summary>The text inside the element of that control ID (its rendered id ends with it), tags dropped.</summary>
            public string Text(string id)
            {
                Match m = Regex.Match(Html, @"<(\w+)\b[^>]*\bid=""(?:[\w$]*_)?" + Regex.Escape(id) + @"""[^>]*>(.*?)</\1>", RegexOptions.Singleline);
                return m.Success ? WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]+>", "")).Trim() : null;
            }

            // The attributes of the element whose id is the control's (or ends with _ID), or whose name is given.
            Dictionary<string, string> Element(string id)
            {
                foreach (Match m in Regex.Matches(Html, @"<(?:input|select|textarea|a|button)\b([^>]*)>", RegexOptions.IgnoreCase))
                {
                    var a = Attributes(m.Groups[1].Value);
                    if ((a.TryGetValue("id", out string i) && (i == id || i.EndsWith("_" + id))) || (a.TryGetValue("name", out string n) && n == id))
                        return a;
                }
                return null;
            }

            string NameOf(string id)
            {
                var a = Element(id);
                return a != null && a.TryGetValue("name", out string name) ? name : id;
            }

            static Dictionary<string, string> Attributes(string tag)
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in Regex.Matches(tag, @"([\w:-]+)(?:\s*=\s*""([^""]*)"")?"))
                    result[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
                return result;
            }
        }

        /// <summary>The value of the browser's cookie of that name; Cookie(name, value) changes it as a user edits it.</summary>
        public string Cookie(string name) => cookies.GetCookies(new Uri(Root))[name]?.Value;
        public void Cookie(string name, string value) => cookies.Add(new Uri(Root), new Cookie(name, value));

        /// <summary>GETs a page of the site (a path such as "/Admin/Default.aspx").</summary>
        public Page Open(string path) => Send(new HttpRequestMessage(HttpMethod.Get, Root + path));

        Page Send(HttpRequestMessage request)
        {
            HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult();
            return new Page
            {
                Site = this,
                Url = response.RequestMessage.RequestUri.ToString(),
                Status = response.StatusCode,
                Html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult()
            };
        }

        /// <summary>Signs in at ~/Login.aspx; the page it ends on (~/Admin/Default.aspx when the password is right).</summary>
        public Page SignInAdminAs(string username, string password) =>
            Open("/Login.aspx?Req=~/Admin/Default.aspx").Post("btnLogin", new Dictionary<string, string> { ["txtusername"] = username, ["txtPassword"] = password });

        /// <summary>Signs in at ~/Students/Login.aspx with a national code (or e-mail).</summary>
        public Page SignInStudentAs(string ncode, string password) =>
            Open("/Students/Login.aspx").Post("btnStdLogin", new Dictionary<string, string> { ["txtNCode"] = ncode, ["txtPassword"] = password });

        /// <summary>Signs in at ~/Teachers/Login.aspx at a school with a teacher code (or e-mail).</summary>
        public Page SignInTeacherAs(Guid school, string code, string password) =>
            Open("/Teachers/Login.aspx").Post("btnStdLogin", new Dictionary<string, string> { ["ddlSchool"] = school.ToString(), ["txtNCode"] = code, ["txtPassword"] = password });

        /// <summary>A fresh administrator of the school (password "pass"), whose access level opens the given items, signed in.</summary>
        public string SignInAdmin(Guid school, params int[] items)
        {
            string username = NewAdmin(school, "pass", items);
            Check(SignInAdminAs(username, "pass"), "/Admin/Default.aspx");
            return username;
        }

        /// <summary>A fresh student of the school (password "pass"), signed in; gives the national code.</summary>
        public string SignInStudent(Guid school)
        {
            string ncode = NewStudent(school, "pass");
            Check(SignInStudentAs(ncode, "pass"), "/Students/Default.aspx");
            return ncode;
        }

        /// <summary>A fresh teacher of the school (password "pass"), signed in; gives the teacher code.</summary>
        public string SignInTeacher(Guid school)
        {
            string code = NewTeacher(school, "pass");
            Check(SignInTeacherAs(school, code, "pass"), "/Teachers/Default.aspx");
            return code;
        }

        static void Check(Page page, string path)
        {
            if (!page.Url.EndsWith(path)) throw new InvalidOperationException("sign-in ended at " + page.Url + ":\n" + page.Html);
        }

        static string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => Rnd.Next(10)));

        /// <summary>A fresh school.</summary>
        public static Guid NewSchool()
        {
            Guid school = Guid.NewGuid();
            Exec("insert into Schools (SchoolID, SchoolCode, SchoolName) values (@SchoolID, @Code, @Name)",
                ("@SchoolID", school), ("@Code", Digits(4)), ("@Name", "آموزشگاه " + Digits(4)));
            return school;
        }

        /// <summary>An administrator working in the school, with an access level of its own that opens the items.</summary>
        public static string NewAdmin(Guid school, string password, params int[] items)
        {
            string username = "admin" + Digits(8);
            int level = Convert.ToInt32(Scalar("insert into AccessLevels (LevelName, SchoolID) values (@Name, @SchoolID); select SCOPE_IDENTITY()",
                ("@Name", "مدیر " + username), ("@SchoolID", school)));
            foreach (int item in items)
                Exec("insert into AccessLevelDtls (LevelID, ItemID, Enable) values (@LevelID, @ItemID, 1)", ("@LevelID", level), ("@ItemID", item));
            string salt = Convert.ToBase64String(Encoding.ASCII.GetBytes(Digits(4)));
            string hash;
            using (var sha1 = SHA1.Create())
                hash = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(password + salt)).Select(b => b.ToString("X2")));
            Exec("insert into users (username, password, salt, FullName, E_mail, SchoolID, LevelCode) values (@u, @p, @s, @n, @e, @SchoolID, @l)",
                ("@u", username), ("@p", hash), ("@s", salt), ("@n", "مدیر " + username), ("@e", username + "@example.com"), ("@SchoolID", school), ("@l", level));
            Exec("insert into Branches (username, SchoolID) values (@u, @SchoolID)", ("@u", username), ("@SchoolID", school));
            return username;
        }

        /// <summary>A student of the school (group 1, active); gives the national code.</summary>
        public static string NewStudent(Guid school, string password)
        {
            string ncode = Digits(10);
            Exec("insert into Students (StdCode, GroupID, SchoolID, NCode, FName, LName, EMail, Password, SexState, Active, isOK) values (@c, 1, @SchoolID, @n, @f, @l, @e, @p, 1, 1, 1)",
                ("@c", "-" + Digits(6)), ("@SchoolID", school), ("@n", ncode), ("@f", "سارا"), ("@l", "دانش " + ncode), ("@e", ncode + "@example.com"), ("@p", password));
            return ncode;
        }

        /// <summary>A teacher of the school; gives the teacher code.</summary>
        public static string NewTeacher(Guid school, string password)
        {
            string code = "T" + Digits(6);
            Exec("insert into Teachers (TeacherCode, SchoolID, TeacherFName, TeacherLName, Password, Email) values (@c, @SchoolID, @f, @l, @p, @e)",
                ("@c", code), ("@SchoolID", school), ("@f", "علی"), ("@l", "استاد " + code), ("@p", password), ("@e", code + "@example.com"));
            return code;
        }

        /// <summary>Runs SQL on the older site's database; the rows it changed.</summary>
        public static int Exec(string sql, params (string name, object value)[] parameters)
        {
            using (var connection = new SqlConnection(Database))
            using (var command = Command(connection, sql, parameters))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The first value SQL gives on the older site's database.</summary>
        public static object Scalar(string sql, params (string name, object value)[] parameters)
        {
            using (var connection = new SqlConnection(Database))
            using (var command = Command(connection, sql, parameters))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        static SqlCommand Command(SqlConnection connection, string sql, (string name, object value)[] parameters)
        {
            var command = new SqlCommand(sql, connection);
            foreach (var p in parameters) command.Parameters.AddWithValue(p.name, p.value ?? DBNull.Value);
            return command;
        }
    }
}
