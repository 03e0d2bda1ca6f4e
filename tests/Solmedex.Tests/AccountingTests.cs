/*
 * Integration tests for the accounting, asset and online-exam pages, driven as signed-in users
 * (SignedIn.As by role) through Get, Post and Send. Each test checks both the HTML a page returns
 * and the rows read back through the data layer's static Select methods. Setup rows go in through
 * the data layer's Insert methods, which fill the new row's ID through a ref argument. Rows that
 * no such method inserts go in as raw SQL through Sql. Each test body runs inside SignedIn.Run.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// Company and branch accounting (chart of accounts, vouchers, balance, review, settings and the vouchers made from
    /// cash, invoices, registrations and staff payments), assets and online exams. All users share company 1, so the
    /// company's chart takes codes no other test uses; each user has a year (1403) and a branch of its own.
    /// </summary>
    public class AccountingTests
    {
        /// <summary>
        /// Gives a five-digit code from 10000 to 99998, since Next's upper bound is excluded. The
        /// Random is seeded from a fresh Guid's hash, so two calls made at the same moment still
        /// get different seeds. Callers derive more codes from it, such as code + 1 or code * 10 +
        /// 1, so those stay apart from other tests' codes as well.
        /// </summary>
        static long NewCode() => new Random(Guid.NewGuid().GetHashCode()).Next(10000, 99999);

        /// <summary>
        /// Inserts a chart-of-accounts code directly and returns the ID that InsertAcc_Coding
        /// writes back. A null parent makes a top-level code, and a null branch makes a company
        /// code rather than a branch's. The create year defaults to 1403, the year every test user
        /// has.
        /// </summary>
        static long Code(SignedIn user, long? parent, long code, string des, long? branch = null, int create = 1403)
        {
            var coding = new Acc_Coding { Coding_Company_Ref = user.CompanyID, Coding_Branch_Ref = branch, Coding_Coding_Ref = parent, Coding_ShowCode = code, Coding_ShowDes = des, Coding_Create = create };
            Acc_Coding.InsertAcc_Coding(ref coding);
            return coding.Coding_ID;
        }

        /// <summary>
        /// Inserts an empty voucher in the user's year (year number 1403), dated from the Persian
        /// text "yyyy/MM/dd". No number is set here; the tests below rely on the number
        /// InsertAcc_Document assigns. Type 0 is the kind used unless a test asks otherwise, and a
        /// null branch makes it a company voucher.
        /// </summary>
        static long Voucher(SignedIn user, string date, int type = 0, long? branch = null)
        {
            var doc = new Acc_Document { Document_Company_Ref = user.CompanyID, Document_Branch_Ref = branch, Document_User_Ref = user.UserID, Document_Year_Ref = user.YearID, Document_Year_No = 1403, Document_Date = GlobalFunctions.ConvertPersianDate(date), Document_Des = "", Document_Type = type };
            Acc_Document.InsertAcc_Document(ref doc);
            return doc.Document_ID;
        }

        /// <summary>
        /// Adds one voucher line and returns its ID. The sign of price chooses the side: a positive
        /// price is a debit and a negative one a credit, as
        /// VoucherLinesAreDebitWhenPositiveAndCreditWhenNegative checks.
        /// </summary>
        static long Line(long doc, long coding, decimal price, long? tafsily = null)
        {
            var line = new Acc_DocumentDtl { DocumentDtl_Document_Ref = doc, DocumentDtl_Coding_Ref = coding, DocumentDtl_Tafsily_Ref = tafsily, DocumentDtl_Price = price, DocumentDtl_Des = "" };
            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref line);
            return line.DocumentDtl_ID;
        }

        /// <summary>Rows of other areas that no data-layer method inserts (values as @p0, @p1, …); the first column of the first row.</summary>
        static long Sql(string text, params object[] values)
        {
            // Opens a new connection for each call, so each statement stands on its own.
            // Parameters are bound by position, as @p0, @p1 and so on. The texts use PostgreSQL's
            // "returning" clause and true/false literals. An update returns no row and gives 0, as
            // does a null first column.
            using (var con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                var com = new SqlCommand(text, con);
                for (int i = 0; i < values.Length; i++) com.Parameters.AddWithValue("@p" + i, values[i]);
                con.Open();
                object result = com.ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull when the column is
                // null; both become 0 here.
                return result == null || result is DBNull ? 0 : Convert.ToInt64(result);
            }
        }

        /// <summary>
        /// Registers a top-level code and a child code through the company's form, then checks the
        /// two levels, deletion and a company detailed account.
        /// </summary>
        [Fact]
        public void CompanyKeepsItsChartOfAccounts() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            long code = NewCode();
            // Coding_Coding_Ref "0" registers a top-level code; SelectAcc_Coding then finds it by
            // its shown code.
            user.Post("/Company/Accounting/Coding/Register", "Coding_ID", "0", "Coding_Coding_Ref", "0", "Coding_Code", code.ToString(), "Coding_Des", "دارایی");
            long root = Acc_Coding.SelectAcc_Coding(user.CompanyID, null, null, code).Coding_ID;
            // The child's code is the parent's with a digit added: for code 12345 the child is
            // 123451.
            string html = user.Post("/Company/Accounting/Coding/Register", "Coding_ID", "0", "Coding_Coding_Ref", root.ToString(), "Coding_Code", (code * 10 + 1).ToString(), "Coding_Des", "صندوق " + code);
            Assert.Contains("سرفصل ثبت شد.", html);
            var child = Acc_Coding.SelectAcc_Coding(user.CompanyID, null, null, code * 10 + 1);
            // The first level is kept as the child's Coll and its own code as its Moin, so the
            // child of 12345 reads (12345, 123451).
            Assert.Equal(new[] { code, code * 10 + 1 }, new[] { child.Coding_CodeColl, child.Coding_CodeMoin });
            // The child also carries its parent's description as DesColl.
            Assert.Equal("دارایی", child.Coding_DesColl);
            Assert.Contains("صندوق " + code, user.Get("/Company/Accounting/Coding"));
            // The delete is a plain GET, and the page it returns already lacks the deleted code.
            html = user.Get("/Company/Accounting/Coding/Delete/" + child.Coding_ID);
            Assert.Contains("سرفصل حذف شد.", html);
            Assert.DoesNotContain("صندوق " + code, html);
            // A company's detailed account, its person picked from the company's customers: each of the person's memberships takes its code.
            var group = new Acc_TafsilyGroup { TafsilyGroup_Company_Ref = user.CompanyID, TafsilyGroup_Name = "اشخاص " + code };
            Acc_TafsilyGroup.InsertAcc_TafsilyGroup(ref group);
            var person = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Tafsily" + code, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref person);
            // Kind 1 makes the person a member of the user's branch, which is what lets the
            // company's detailed-account page offer them.
            var membership = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = person.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref membership);
            string page = "/Company/Accounting/Tafsily/Data/" + group.TafsilyGroup_ID;
            // On the company's page each option's value is the customer's ID; the branch's page in
            // DetailedAccountsFollowTheirGroupLinks offers membership IDs instead.
            Assert.Contains("<option value=\"" + person.Customer_ID + "\">Reza Tafsily" + code + "</option>", user.Get(page));
            Assert.Contains("تفصیلی ثبت شد.", user.Send(page, "/Tafsily/Register", "Tafsily_Code", code.ToString(), "Tafsily_Des", "رضا", "Customer_ID", person.Customer_ID.ToString()));
            // The person has exactly one membership, and saving the detailed account wrote its
            // code (the same code) onto it.
            Assert.Equal(code, Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(person.Customer_ID).Single().CustomerBranchRel_AccCode);
        });

        /// <summary>
        /// Checks that a code cannot be registered twice, that a used code cannot be deleted, and
        /// that deleting an older unused code only expires it.
        /// </summary>
        [Fact]
        public void CodesAreUniqueAndExpireOnceUsed() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            long code = NewCode();
            long used = Code(user, null, code, "بانک");
            // A line in a 1403 voucher makes the code "used", which is what the delete below is
            // refused for.
            Line(Voucher(user, "1403/02/01"), used, 100);
            Assert.Contains("کد تکراری می باشد", user.Post("/Company/Accounting/Coding/Register", "Coding_ID", "0", "Coding_Coding_Ref", "0", "Coding_Code", code.ToString(), "Coding_Des", "x"));
            Assert.Contains("سرفصل در اسناد سال جاری به کار رفته است", user.Get("/Company/Accounting/Coding/Delete/" + used));

            // This code was created in 1402 and is in no voucher.
            long old = Code(user, null, code + 1, "قدیمی " + code, create: 1402);
            // Deleting it takes it off the page but keeps the row: 652 shows it now expires in
            // 1403.
            Assert.DoesNotContain("قدیمی " + code, user.Get("/Company/Accounting/Coding/Delete/" + old));
            Assert.Equal(1403, Acc_Coding.SelectAcc_Coding(user.CompanyID, null, old).Coding_Expire);
            // Registering the expired code's number again answers with a link to extend the old
            // row instead of making a new one; following that link puts it back on the page.
            string html = user.Post("/Company/Accounting/Coding/Register", "Coding_ID", "0", "Coding_Coding_Ref", "0", "Coding_Code", (code + 1).ToString(), "Coding_Des", "قدیمی " + code);
            Assert.Contains("/Company/Accounting/Coding/Extend/" + old, html);
            Assert.Contains("قدیمی " + code, user.Get("/Company/Accounting/Coding/Extend/" + old));
        });

        /// <summary>
        /// Checks that the same code number can be registered by the company and by a branch, and
        /// that each page shows only its own chart.
        /// </summary>
        [Fact]
        public void BranchKeepsAChartOfItsOwn() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            long code = NewCode();
            Code(company, null, code, "کل شرکت");
            var user = SignedIn.As("Branch");
            // The branch page lists only the branch's code, not the company's code of the same
            // number made just before.
            string html = user.Post("/Branch/Accounting/Coding/Register", "Coding_ID", "0", "Coding_Coding_Ref", "0", "Coding_Code", code.ToString(), "Coding_Des", "کل شعبه");
            Assert.Contains("کل شعبه", html);
            Assert.DoesNotContain("کل شرکت", html);
            Assert.Equal(user.BranchID, Acc_Coding.SelectAcc_Coding(user.CompanyID, user.BranchID, null, code).Coding_Branch_Ref);
        });

        /// <summary>
        /// Checks detailed accounts of a branch: duplicate codes, the person picked from the
        /// branch's members, and the link from a code to a whole group.
        /// </summary>
        [Fact]
        public void DetailedAccountsFollowTheirGroupLinks() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Code 1 can be fixed here because each test user has a branch of its own, so branch
            // codes do not clash between tests.
            long coding = Code(user, null, 1, "بدهکاران", user.BranchID);
            user.Post("/Branch/Accounting/Tafsily/Group/Register", "TafsilyGroup_ID", "0", "TafsilyGroup_Name", "اشخاص");
            // Single holds because the branch has no group before this test registers one.
            long group = Acc_TafsilyGroup.SelectAllAcc_TafsilyGroup(user.CompanyID, user.BranchID).Single().TafsilyGroup_ID;
            string page = "/Branch/Accounting/Tafsily/Data/" + group;
            user.Post("/Branch/Accounting/Tafsily/Register", "Tafsily_ID", "0", "Tafsily_TafsilyGroup_Ref", group.ToString(), "Tafsily_Code", "1001", "Tafsily_Des", "علی", "returnUrl", page);
            // The same detailed code 1001 in the same group is refused.
            Assert.Contains("کد تکراری می باشد", user.Post("/Branch/Accounting/Tafsily/Register", "Tafsily_ID", "0", "Tafsily_TafsilyGroup_Ref", group.ToString(), "Tafsily_Code", "1001", "Tafsily_Des", "x", "returnUrl", page));
            // The person is picked from the branch's members by name, the form sending the membership, which takes the code.
            var person = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Ali", Customer_LName = "Member" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref person);
            var membership = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = person.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref membership);
            // On the branch's page the option's value is the membership's ID, not the customer's.
            Assert.Contains("<option value=\"" + membership.CustomerBranchRel_ID + "\">Ali Member" + user.UserName + "</option>", user.Get(page));
            Assert.Contains("تفصیلی ثبت شد.", user.Send(page, "/Tafsily/Register", "Tafsily_Code", "1003", "Tafsily_Des", "علی", "CustomerBranchRel_ID", membership.CustomerBranchRel_ID.ToString()));
            Assert.Equal(1003, Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(person.Customer_ID).Single().CustomerBranchRel_AccCode);
            // Relation_Tafsily_Ref "0" with a group links the code to the whole group rather than
            // to one detailed account.
            user.Post("/Branch/Accounting/Relation/Register", "Relation_Coding_Ref", coding.ToString(), "Relation_Tafsily_Ref", "0", "Relation_TafsilyGroup_Ref", group.ToString());
            // Account 1002 is registered after the link was made, and 691 shows it listed under
            // the code all the same.
            user.Post("/Branch/Accounting/Tafsily/Register", "Tafsily_ID", "0", "Tafsily_TafsilyGroup_Ref", group.ToString(), "Tafsily_Code", "1002", "Tafsily_Des", "رضا", "returnUrl", page);
            Assert.Contains("رضا", user.Get("/Branch/Accounting/Relation/Data/" + coding));
            // A lookup of coll 1 with detailed code 1002 finds that detailed account in the user's
            // year and branch.
            Assert.NotEqual(0, Coding.SelectCoding(1, 1002, 0, 0, 0, 0, 0, user.YearID, user.CompanyID, user.BranchID).Tafsily_ID);

            long link = Acc_Relation.SelectAllAcc_Relation(1403, user.CompanyID, user.BranchID, coding).First().Relation_ID;
            // GroupDelete=True drops the group's link, and 696 shows no link of the code is left
            // afterwards.
            user.Get("/Branch/Accounting/Relation/Delete/" + link + "?GroupDelete=True");
            Assert.Empty(Acc_Relation.SelectAllAcc_Relation(1403, user.CompanyID, user.BranchID, coding));
        });

        /// <summary>
        /// Registers a company voucher through the form, adds two lines by code, gives one line a
        /// charge place, and deletes the voucher once its lines are gone.
        /// </summary>
        [Fact]
        public void CompanyKeepsVouchersAndTheirLines() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            long code = NewCode();
            long cash = Code(user, null, code, "صندوق"), capital = Code(user, null, code + 1, "سرمایه");
            user.Send("/Company/Accounting/Document", "/Document/Register", "Document_Date", "1403/02/01", "Document_Des", "سند افتتاح", "Document_Type", "1");
            Assert.Contains("سند افتتاح", user.Get("/Company/Accounting/Document"));
            // Each user has a year of its own, so this first voucher is number 1 there.
            long doc = Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 1, user.CompanyID).Document_ID;
            string detail = "/Company/Accounting/Document/Detail/Data/" + doc;
            // Lines name their account by Coll_Code, the shown code, not by the coding's ID; +5000
            // and -5000 give "debit 5,000 – credit 5,000" on the detail page.
            user.Post("/Company/Accounting/Document/Detail/Register", "DocumentDtl_ID", "0", "DocumentDtl_Document_Ref", doc.ToString(), "Coll_Code", code.ToString(), "DocumentDtl_Des", "آورده", "DocumentDtl_Price", "5000", "returnUrl", detail);
            user.Post("/Company/Accounting/Document/Detail/Register", "DocumentDtl_ID", "0", "DocumentDtl_Document_Ref", doc.ToString(), "Coll_Code", (code + 1).ToString(), "DocumentDtl_Des", "آورده", "DocumentDtl_Price", "-5000", "returnUrl", detail);
            string html = user.Get(detail);
            Assert.Contains("بدهکار: 5,000 - بستانکار: 5,000", html);
            // The charge place goes in as raw SQL and is a company place, with no branch.
            long place = Sql("insert into Pub_ChargePlace (ChargePlace_Company_Ref, ChargePlace_Name, ChargePlace_Archive) values (@p0, 'مرکز', false) returning ChargePlace_ID", user.CompanyID);
            string first = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, doc).First().DocumentDtl_ID.ToString();
            user.Send(detail, "/Detail/Info/Register", "=DocumentDtl_ID", first, "DocumentDtl_ChargePlace_Ref", place.ToString());
            // Only the line given the place has that option marked as selected.
            Assert.Contains("<option value=\"" + place + "\" selected=\"selected\">", user.Get(detail));   // the line's own, in its edit row
            // A voucher that still has lines cannot be deleted; once each line is deleted the same
            // request succeeds.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Accounting/Document/Delete/" + doc + "?returnUrl=/Company/Accounting/Document"));
            foreach (var line in Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, doc))
                user.Get("/Company/Accounting/Document/Detail/Delete/" + line.DocumentDtl_ID + "?returnUrl=" + detail);
            Assert.Contains("سند حذف شد.", user.Get("/Company/Accounting/Document/Delete/" + doc + "?returnUrl=/Company/Accounting/Document"));
        });

        /// <summary>
        /// Posts voucher lines to a branch voucher and checks how sign, detailed account, totals
        /// and the year's date range are handled.
        /// </summary>
        [Fact]
        public void VoucherLinesAreDebitWhenPositiveAndCreditWhenNegative() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long assets = Code(user, null, 1, "دارایی", user.BranchID);
            // Code 11 sits under 1; detailed account 501 is linked to code 11 through the relation
            // made at 734.
            long cash = Code(user, assets, 11, "صندوق", user.BranchID);
            long income = Code(user, null, 6, "درآمد", user.BranchID);
            var group = new Acc_TafsilyGroup { TafsilyGroup_Company_Ref = user.CompanyID, TafsilyGroup_Branch_Ref = user.BranchID, TafsilyGroup_Name = "صندوق ها" };
            Acc_TafsilyGroup.InsertAcc_TafsilyGroup(ref group);
            var box = new Acc_Tafsily { Tafsily_Company_Ref = user.CompanyID, Tafsily_Branch_Ref = user.BranchID, Tafsily_TafsilyGroup_Ref = group.TafsilyGroup_ID, Tafsily_Code = 501, Tafsily_Des = "صندوق مرکزی" };
            Acc_Tafsily.InsertAcc_Tafsily(ref box, 1403);
            var link = new Acc_Relation { Relation_Branch_Ref = user.BranchID, Relation_Coding_Ref = cash, Relation_Tafsily_Ref = box.Tafsily_ID, Relation_Create = 1403 };
            Acc_Relation.InsertAcc_Relation(ref link);
            long doc = Voucher(user, "1403/03/01", branch: user.BranchID);
            string detail = "/Branch/Accounting/Document/Detail/Data/" + doc;

            // Coll 1, Moin 11 and Joz1 501 name the path, so the line gets the detailed account
            // box; price 1200 makes it a debit.
            user.Post("/Branch/Accounting/Document/Detail/Register", "DocumentDtl_ID", "0", "DocumentDtl_Document_Ref", doc.ToString(), "Coll_Code", "1", "Moin_Code", "11", "Joz1_Code", "501", "DocumentDtl_Price", "1200", "returnUrl", detail);
            user.Post("/Branch/Accounting/Document/Detail/Register", "DocumentDtl_ID", "0", "DocumentDtl_Document_Ref", doc.ToString(), "Coll_Code", "6", "DocumentDtl_Price", "-1000", "returnUrl", detail);
            // No code 7 exists, so this line is refused and only two lines remain; the page it
            // returns still shows the voucher's totals.
            string html = user.Post("/Branch/Accounting/Document/Detail/Register", "DocumentDtl_ID", "0", "DocumentDtl_Document_Ref", doc.ToString(), "Coll_Code", "7", "DocumentDtl_Price", "-200", "returnUrl", detail);
            Assert.Contains("سرفصل یافت نشد", html);
            var lines = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, doc);
            Assert.Equal(new long?[] { box.Tafsily_ID, null }, lines.Select(l => l.DocumentDtl_Tafsily_Ref));
            // Kind is true for the positive 1200 (debit) and false for the -1000 (credit).
            Assert.Equal(new bool?[] { true, false }, lines.Select(l => l.DocumentDtl_Kind));
            var voucher = Acc_Document.SelectAcc_Document(doc);
            // The voucher's totals are kept per side: debit 1200 and credit 1000. They need not
            // balance for a line to be saved.
            Assert.Equal(new[] { 1200m, 1000m }, new[] { voucher.Document_Debt, voucher.Document_Demand });
            Assert.Contains("بدهکار: 1,200 - بستانکار: 1,000", html);
            // The line's edit form carries its detailed account: a new description alone keeps it.
            user.Send(detail, "/Detail/Register", "=DocumentDtl_ID", lines[0].DocumentDtl_ID.ToString(), "DocumentDtl_Des", "تنخواه");
            var edited = Acc_DocumentDtl.SelectAcc_DocumentDtl(lines[0].DocumentDtl_ID);
            Assert.Equal("تنخواه", edited.DocumentDtl_Des);
            Assert.Equal(box.Tafsily_ID, edited.DocumentDtl_Tafsily_Ref);

            // 1404/02/01 lies after the 1403 year, so the voucher is refused.
            Assert.Contains("تاریخ در بازه تعریف شده سال مالی قرار ندارد", user.Post("/Branch/Accounting/Document/Register", "Document_ID", "0", "Document_Date", "1404/02/01", "Document_Des", "x", "Document_Type", "0", "returnUrl", "/Branch/Result"));
            var year = Pub_Year.SelectPub_Year(user.YearID);   // the year's first and last days are in it
            // Both the first and last day of the year are accepted, so the range includes both
            // ends.
            foreach (DateTime day in new[] { year.Year_BeginDate, year.Year_EndDate })
                Assert.Contains("سند ثبت شد.", user.Post("/Branch/Accounting/Document/Register", "Document_ID", "0", "Document_Date", GlobalFunctions.PersianDate(day), "Document_Des", "x", "Document_Type", "0", "returnUrl", "/Branch/Result"));
        });

        /// <summary>
        /// Builds a small branch chart with opening, ordinary, cancelled and closing vouchers, and
        /// checks the balance's sums of each code with its children.
        /// </summary>
        [Fact]
        public void TrialBalanceSumsEachCodeWithItsSubtree() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long b = user.BranchID;
            long assets = Code(user, null, 1, "دارایی", b), cash = Code(user, assets, 11, "صندوق", b), bank = Code(user, assets, 12, "بانک", b);
            long capital = Code(user, null, 5, "سرمایه", b);
            long open = Voucher(user, "1403/01/10", 1, b);
            Line(open, cash, 700); Line(open, bank, 300); Line(open, capital, -1000);
            long later = Voucher(user, "1403/05/10", 0, b);
            Line(later, bank, 50); Line(later, cash, -50);
            long cancelled = Voucher(user, "1403/05/11", 0, b);
            Line(cancelled, cash, 999); Line(cancelled, capital, -999);
            // A cancelled voucher counts nowhere: were it counted, cash's debit would be 700 + 999
            // = 1699.
            Acc_Document.UpdateAcc_Document_Cancel(cancelled, true);
            long closing = Voucher(user, "1403/12/29", 3, b);
            Line(closing, capital, 1000); Line(closing, cash, -650); Line(closing, bank, -350);

            // With the seventh argument false the closing voucher (type 3) is left out. Assets
            // then sum cash and bank: debit 700 + 300 + 50 = 1050 and credit 50.
            var all = Acc_Coding.SelectAllAcc_CodingBalance(user.CompanyID, 1403, user.YearID, b, null, null, false, false).ToDictionary(c => c.Coding_ID);
            Assert.Equal(new[] { 1050m, 50m }, new[] { all[assets].Coding_Debt, all[assets].Coding_Demand });
            // Sides are summed apart, not netted: cash keeps debit 700 and credit 50 rather than a
            // net 650.
            Assert.Equal(new[] { 700m, 50m }, new[] { all[cash].Coding_Debt, all[cash].Coding_Demand });
            // Capital's +1000 comes only from the closing voucher, which is left out here, so its
            // debit is 0.
            Assert.Equal(new[] { 0m, 1000m }, new[] { all[capital].Coding_Debt, all[capital].Coding_Demand });
            // With the closing voucher counted, assets' credit becomes 50 + 650 + 350 = 1050,
            // equal to its debit.
            var finished = Acc_Coding.SelectAllAcc_CodingBalance(user.CompanyID, 1403, user.YearID, b, null, null, true, false).ToDictionary(c => c.Coding_ID);
            Assert.Equal(finished[assets].Coding_Debt, finished[assets].Coding_Demand);
            // Up to 1403/03/01 only the opening voucher falls in: assets show 700 + 300 = 1000
            // debit and nothing on credit.
            var spring = Acc_Coding.SelectAllAcc_CodingBalance(user.CompanyID, 1403, user.YearID, b, null, GlobalFunctions.ConvertPersianDate("1403/03/01"), false, false).ToDictionary(c => c.Coding_ID);
            Assert.Equal(new[] { 1000m, 0m }, new[] { spring[assets].Coding_Debt, spring[assets].Coding_Demand });

            string html = user.Get("/Branch/Accounting/Balance?BeginDate=1403/01/01&EndDate=1403/12/29");
            Assert.Contains("1,050", html);
            Assert.Contains("1,000", user.Get("/Branch/Accounting/Balance/Details?Coding_ID=" + capital + "&BeginDate=1403/01/01&EndDate=1403/12/29"));
        });

        /// <summary>
        /// Checks the review of one code: the balance brought forward from before the period, the
        /// running remainder and the period's sums.
        /// </summary>
        [Fact]
        public void ReviewCarriesTheBalanceForward() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            long code = NewCode();
            long cash = Code(user, null, code, "صندوق");
            // Cash moves +400 on 01/15, -150 on 02/15 and +20 on 03/15.
            Line(Voucher(user, "1403/01/15"), cash, 400);
            Line(Voucher(user, "1403/02/15"), cash, -150);
            Line(Voucher(user, "1403/03/15"), cash, 20);
            DateTime from = GlobalFunctions.ConvertPersianDate("1403/02/01"), to = GlobalFunctions.ConvertPersianDate("1403/12/29");
            // From 02/01, only the +400 lies before the period, so 400 is brought forward.
            Assert.Equal(400m, DocumentDetailReview.SelectAllDocumentDetailReviewPrevious(user.YearID, from, cash).DocumentDtl_Remain);
            var rows = DocumentDetailReview.SelectAllDocumentDetailReviewNext(user.YearID, from, to, cash);
            // The running remainder starts from the 400 brought forward: 400 - 150 = 250, then 250
            // + 20 = 270.
            Assert.Equal(new[] { 250m, 270m }, rows.Select(r => r.DocumentDtl_Remain));
            var sum = DocumentDetailReview.SelectAllDocumentDetailReviewNextSum(user.YearID, from, to, cash);
            // The period's sum counts only its own lines: debit 20, credit 150, remainder 20 - 150
            // = -130, with nothing carried forward.
            Assert.Equal(new[] { 20m, 150m, -130m }, new[] { sum.DocumentDtl_Debt, sum.DocumentDtl_Demand, sum.DocumentDtl_Remain });
            Assert.Contains("270", user.Get("/Company/Accounting/Review?Coding_ID=" + cash + "&BeginDate=1403/02/01&EndDate=1403/12/29"));
        });

        /// <summary>
        /// Checks inserting a voucher at a number, sorting vouchers by date and copying one
        /// voucher's lines into another.
        /// </summary>
        [Fact]
        public void VouchersAreNumberedInsertedSortedAndCopied() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long b = user.BranchID, cash = Code(user, null, 1, "صندوق", b);
            // Made in this order, first (dated 05/01) becomes number 1 and second (dated 02/01)
            // number 2.
            long first = Voucher(user, "1403/05/01", branch: b), second = Voucher(user, "1403/02/01", branch: b);
            Line(first, cash, 10); Line(first, cash, -10);
            // Inserting at number 2 pushes second from 2 to 3.
            user.Post("/Branch/Accounting/Document/Insert", "Document_Number", "2", "Document_Date", "1403/03/01");
            Assert.Equal(3, Acc_Document.SelectAcc_Document(second).Document_Number);
            user.Get("/Branch/Accounting/Document/Sort?returnUrl=/Branch/Result");
            // Sorting by date numbers them 02/01 → 1 (second), 03/01 → 2 (the inserted one), 05/01
            // → 3 (first).
            Assert.Equal(new[] { 3, 1 }, new[] { Acc_Document.SelectAcc_Document(first).Document_Number, Acc_Document.SelectAcc_Document(second).Document_Number });
            // Copies number 3 (first, with lines of +10 and -10) into number 1 (second), which
            // then shows debit 10 and credit 10.
            Assert.Contains("کپی انجام شد", user.Post("/Branch/Accounting/Document/Copy", "Document_NumberSource", "3", "Document_NumberDestination", "1"));
            Assert.Equal(new[] { 10m, 10m }, new[] { Acc_Document.SelectAcc_Document(second).Document_Debt, Acc_Document.SelectAcc_Document(second).Document_Demand });
            Assert.Contains("سند شماره 9 یافت نشد", user.Post("/Branch/Accounting/Document/Copy", "Document_NumberSource", "9", "Document_NumberDestination", "1"));
        });

        /// <summary>
        /// Checks a company's account group: it cannot be deleted while a code points to it, and it
        /// can once that code is gone.
        /// </summary>
        [Fact]
        public void CompanyKeepsAccountGroups() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "گروه " + NewCode();
            user.Post("/Company/Accounting/Group/Register", "Group_ID", "0", "Group_Des", name, "Group_Parent_Ref", "0", "Group_Kind", "Debt");
            long group = Acc_Group.SelectAllAcc_Group(user.CompanyID).Single(g => g.Group_Des == name).Group_ID;
            Assert.Contains(name, user.Get("/Company/Accounting/Group"));
            var coding = new Acc_Coding { Coding_Company_Ref = user.CompanyID, Coding_GroupMain_Ref = group, Coding_ShowCode = NewCode(), Coding_ShowDes = "x", Coding_Create = 1403 };
            Acc_Coding.InsertAcc_Coding(ref coding);
            // The code's GroupMain_Ref holds the group, so its delete is refused; after
            // DeleteAcc_Coding the same GET removes it from the page.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Accounting/Group/Delete/" + group));
            Acc_Coding.DeleteAcc_Coding(coding.Coding_ID, 1403);
            Assert.DoesNotContain(name, user.Get("/Company/Accounting/Group/Delete/" + group));
        });

        /// <summary>
        /// Checks that the branch's accounting settings are saved by their form and not by a GET.
        /// </summary>
        [Fact]
        public void SettingsAreKept() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string html = user.Send("/Branch/Accounting/Setting", "/Branch/Accounting/Setting/Register", "Storage_Coll", "1", "Storage_Moin", "13", "CostOf_Coll", "8");
            Assert.Contains("تنظیمات ذخیره شد", html);
            Assert.Contains("value=\"13\"", html);
            // A link to the save (a GET) changes nothing.
            user.Client.GetAsync("/Branch/Accounting/Setting/Register?Storage_Coll=5").Wait();
            var setting = AccountingSetting.SelectAccountingSetting(user.CompanyID, user.BranchID);
            Assert.Equal(new long[] { 1, 13, 8 }, new[] { setting.Storage_Coll, setting.Storage_Moin, setting.CostOf_Coll });
        });

        /// <summary>
        /// Checks the voucher made from a branch's cash receipt and that the same receipt is
        /// refused a second time.
        /// </summary>
        [Fact]
        public void BranchMakesVouchersOfItsCash() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long b = user.BranchID, box = Code(user, null, 1, "صندوق", b), income = Code(user, null, 6, "درآمد", b);
            var account = new Csh_Account { Account_Company_Ref = user.CompanyID, Account_Branch_Ref = b, Account_Name = "صندوق مرکزی", Account_Coll = 1 };
            Csh_Account.InsertCsh_Account(ref account);
            // A receipt of 300 into an account kept on code 1; Cash_Coll 6 names the other side,
            // and Cash_For is its text.
            var cash = new Csh_Cash { Cash_Branch_Ref = b, Cash_Year_Ref = user.YearID, Cash_Account_Ref = account.Account_ID, Cash_Number = 7, Cash_Kind = 1, Cash_Price = 300,
                Cash_Date = GlobalFunctions.ConvertPersianDate("1403/04/01"), Cash_RegDate = DateTime.Now, Cash_Cancel = false, Cash_Archive = false, Cash_For = "شهریه", Cash_Coll = 6 };
            Csh_Cash.InsertCsh_Cash(ref cash, 0);
            Assert.Contains("شهریه", user.Get("/Branch/Accounting/Cash"));

            // CashForInDesc "on" makes the receipt's Cash_For text the line's description (checked
            // at 872). post[7] is the Document_Date value.
            string[] post = { "Payment_ID", "1-" + cash.Cash_ID, "RegisterType", "New", "NewDocType", "Group", "Document_Date", "1403/04/02", "Document_Des", "صندوق", "CashForInDesc", "on" };
            // The message quotes the receipt's number 7, while the voucher made is number 1 of the
            // branch's year.
            Assert.Contains("سند شماره 7: سند ثبت شد", user.Post("/Branch/Accounting/Cash/Register", post));
            var doc = Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 1, user.CompanyID, b);
            Assert.Equal(new[] { 300m, 300m }, new[] { doc.Document_Debt, doc.Document_Demand });
            var lines = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, doc.Document_ID);
            // The account's code (box) is debited and the receipt's code (income) credited, 300
            // each.
            Assert.Equal(new[] { box, income }, lines.Select(l => l.DocumentDtl_Coding_Ref));
            Assert.Equal("شهریه", lines[0].DocumentDtl_Des);
            Assert.Contains("سند شماره 7: سند ثبت شده است", user.Post("/Branch/Accounting/Cash/Register", post));
            // Even dated on the year's last day, the receipt is reported as already registered.
            post[7] = GlobalFunctions.PersianDate(Pub_Year.SelectPub_Year(user.YearID).Year_EndDate);   // the year's last day is in it
            Assert.Contains("سند شماره 7: سند ثبت شده است", user.Post("/Branch/Accounting/Cash/Register", post));
        });

        /// <summary>
        /// Checks the voucher made from a staff payment, and the period that the payments page
        /// proposes by default.
        /// </summary>
        [Fact]
        public void BranchMakesVouchersOfStaffPayments() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long b = user.BranchID, wage = Code(user, null, 8, "حقوق", b), fine = Code(user, null, 7, "جرائم", b), payable = Code(user, null, 3, "پرداختنی", b);
            var teacher = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Teacher" + b, Customer_IsTeacher = true, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref teacher);
            var statement = new Pay_Statement { Statement_Branch_Ref = b, Statement_Customer_Ref = teacher.Customer_ID, Statement_Number = 1, Statement_FromDate = GlobalFunctions.ConvertPersianDate("1403/01/01"),
                Statement_ToDate = GlobalFunctions.ConvertPersianDate("1403/12/29"), Statement_AssureName = "", Statement_Des = "" };
            Pay_Statement.InsertPay_Statement(ref statement);
            long payment = Sql("insert into Pay_PersonelPayments (PersonelPayments_Customer_Ref, PersonelPayments_Statement_Ref, PersonelPayments_FromDate, PersonelPayments_ToDate) values (@p0, @p1, @p2, @p2) returning PersonelPayments_ID",
                teacher.Customer_ID, statement.Statement_ID, GlobalFunctions.ConvertPersianDate("1403/06/01"));
            // Effect 0 on code 8 adds 1000 to the pay and Effect 1 on code 7 takes 150 off it.
            foreach (var premium in new[] { new { Effect = 0, Code = 8L, Price = 1000m }, new { Effect = 1, Code = 7L, Price = 150m } })
            {
                var type = new Pay_PremiumType { PremiumType_Company_Ref = user.CompanyID, PremiumType_Name = "نوع " + premium.Code, PremiumType_Effect = premium.Effect, PremiumType_Coll = premium.Code };
                Pay_PremiumType.InsertPay_PremiumType(ref type);
                Sql("insert into Pay_PersonelPaymentsDtl (PersonelPaymentsDtl_PersonelPayments_Ref, PersonelPaymentsDtl_PremiumType_Ref, PersonelPaymentsDtl_Price) values (@p0, @p1, @p2)", payment, type.PremiumType_ID, premium.Price);
            }
            // Single holds because the company has exactly one premium account with PersonelLink
            // set; here it is given coll 3 and zeros below it.
            var acc = Pay_PremiumAcc.SelectAllPay_PremiumAcc(user.CompanyID).Single(a => a.PremiumAcc_PersonelLink);
            acc.PremiumAcc_Coll = 3;
            acc.PremiumAcc_Moin = acc.PremiumAcc_Joz1 = acc.PremiumAcc_Joz2 = acc.PremiumAcc_Joz3 = acc.PremiumAcc_Joz4 = 0;
            Pay_PremiumAcc.UpdatePay_PremiumAcc(acc);

            string[] post = { "PersonelPayment_ID", payment.ToString(), "RegisterType", "New", "NewDocType", "Group", "Document_Date", "1403/06/31", "Document_Des", "حقوق" };
            Assert.Contains("Reza Teacher" + b + ": سند ثبت شد", user.Post("/Branch/Accounting/PersonelPayment/Register", post));
            var doc = Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 1, user.CompanyID, b);
            Assert.Equal(new[] { 1000m, 1000m }, new[] { doc.Document_Debt, doc.Document_Demand });
            var lines = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, doc.Document_ID);
            Assert.Equal(new[] { wage, fine, payable }, lines.Select(l => l.DocumentDtl_Coding_Ref));
            // Wage is debited 1000 and the fine credited 150; the payable code gets the rest as a
            // credit, -(1000 - 150) = -850. The sides then total 1000 each.
            Assert.Equal(new[] { 1000m, -150m, -850m }, lines.Select(l => l.DocumentDtl_Price));
            Assert.Contains(": سند ثبت شده است", user.Post("/Branch/Accounting/PersonelPayment/Register", post));
            post[7] = GlobalFunctions.PersianDate(Pub_Year.SelectPub_Year(user.YearID).Year_BeginDate);   // the year's first day is in it
            Assert.Contains(": سند ثبت شده است", user.Post("/Branch/Accounting/PersonelPayment/Register", post));
            // The page's default period starts on the branch's start day of this Persian month, or of the one before while
            // today's Persian day is short of it: a start day the Gregorian day of month puts on the other side of today.
            var pc = new System.Globalization.PersianCalendar();
            // If today is Persian day 10 and Gregorian day 31, then start is 31. Since 10 < 31 the
            // period begins in the Persian month before, on day min(31, that month's length). When
            // the Gregorian day is not larger, start equals today and this month is used.
            int today = pc.GetDayOfMonth(DateTime.Now), start = Math.Max(today, DateTime.Now.Day);
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = @p1 where Branch_ID = @p0", b, start);
            DateTime month = today < start ? pc.AddMonths(DateTime.Now, -1) : DateTime.Now;
            string from = pc.GetYear(month).ToString("0000") + "/" + pc.GetMonth(month).ToString("00") + "/" + Math.Min(start, pc.GetDaysInMonth(pc.GetYear(month), pc.GetMonth(month))).ToString("00");
            Assert.Contains("name=\"FromDate\" value=\"" + from + "\"", user.Get("/Branch/Accounting/PersonelPayment"));
        });

        /// <summary>
        /// Checks the voucher a company makes from a class registration through its own charge
        /// places, with a branch's place of the same type left out.
        /// </summary>
        [Fact]
        public void CompanyMakesVouchersOfRegistrationsWithItsOwnChargePlaces() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var student = SignedIn.As("Student");
            var cls = new Edu_Class { Class_Branch_Ref = student.BranchID, Class_Title = "A1", Class_Salary = 900000, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now,
                Registration_Salary = 900000, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registration);
            // A branch's charge place of the registration type is not the company's.
            var types = Pub_ChargeType.SelectAllPub_ChargeType();
            string register = types.Single(t => t.ChargeType_LName == "ACCTYPE_REGISTER").ChargeType_ID.ToString(), payment = types.Single(t => t.ChargeType_LName == "ACCTYPE_PAYMENT").ChargeType_ID.ToString();
            // This branch place has a random code; that code is never debited or credited, as the
            // lines checked at 947 show.
            var branchPlace = new ChargePlaces { ChargePlace_Company_Ref = user.CompanyID, ChargePlace_Branch_Ref = student.BranchID, ChargePlace_ChargeType_Ref = long.Parse(register), ChargePlace_Name = "ثبت نام شعبه", ChargePlace_Coll = NewCode() };
            ChargePlaces.InsertPub_ChargePlace(ref branchPlace);
            long incomeCode = NewCode(), debtorCode = NewCode(), income = Code(user, null, incomeCode, "ثبت نام دروس"), debtor = Code(user, null, debtorCode, "شهریه");
            // The company's registration place points to incomeCode and its payment place to
            // debtorCode.
            user.Send("/Company/ChargePlace", "/ChargePlace/Register", "ChargePlace_Name", "ثبت نام", "ChargePlace_ChargeType_Ref", register, "ChargePlace_Coll", incomeCode.ToString());
            user.Send("/Company/ChargePlace", "/ChargePlace/Register", "ChargePlace_Name", "شهریه", "ChargePlace_ChargeType_Ref", payment, "ChargePlace_Coll", debtorCode.ToString());
            // A place chosen as its own parent would drop out of the page's tree: refused.
            string own = ChargePlaces.SelectAllChargePlaces(user.CompanyID).Last(p => p.ChargePlace_Coll == debtorCode).ChargePlace_ID.ToString();
            Assert.Contains("مرکز هزینه بالاتر نمی تواند", user.Send("/Company/ChargePlace", "/ChargePlace/Register", "=ChargePlace_ID", own, "ChargePlace_Parent_Ref", own));
            string page = "/Company/Accounting/Registration?Registration_Class_Ref=" + cls.Class_ID, id = registration.Registration_ID.ToString();
            Assert.Contains("name=\"Row_Select\" value=\"" + id + "\"", user.Get(page));
            // Registration_ID: the ticked rows, as the page's script builds it.
            Assert.Contains(": سند ثبت شد", user.Send(page, "/Company/Accounting/Registration/Register", "Registration_ID", id, "Document_Date", "1403/05/01", "Document_Des", "ثبت نام"));
            var lines = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 1, user.CompanyID).Document_ID);
            Assert.Equal(new[] { debtor, income }, lines.Select(l => l.DocumentDtl_Coding_Ref));
            // The registration's 900000 is debited to the payment place's code and credited to the
            // registration place's code.
            Assert.Equal(new[] { 900000m, -900000m }, lines.Select(l => l.DocumentDtl_Price));
        });

        /// <summary>
        /// Checks that the premium accounts posted as a JSON list are saved and shown again.
        /// </summary>
        [Fact]
        public void CompanyKeepsThePremiumAccounts() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var acc = Pay_PremiumAcc.SelectAllPay_PremiumAcc(user.CompanyID).Single(a => a.PremiumAcc_PersonelLink);
            // Only the fields given change the row with that PremiumAcc_ID; PremiumTypeList is an
            // empty list.
            string json = "[{\"PremiumAcc_ID\":" + acc.PremiumAcc_ID + ",\"PremiumAcc_Coll\":31,\"PremiumAcc_Moin\":3101,\"PremiumAcc_PersonelLink\":true}]";
            string html = user.Post("/Company/Accounting/Premium/Register", "PremiumTypeList", "[]", "PremiumAccList", json);
            Assert.Contains("سرفصل ها ذخیره شد", html);
            Assert.Contains("value=\"3101\"", html);
        });

        /// <summary>
        /// Checks a branch's sale invoice: it is listed, refused without sale codes, and turned
        /// into a voucher once a charge place names them.
        /// </summary>
        [Fact]
        public void InvoicesAreListedAndWantTheirSaleCodes() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            long invoice = Sql("insert into Str_Document (Document_Branch_Ref, Document_Year_Ref, Document_DocumentKind_Ref, Document_Number, Document_Date, Document_Description, Document_Fare) values (@p0, @p1, 3, 41, @p2, 'فروش کتاب', 20) returning Document_ID",
                user.BranchID, user.YearID, GlobalFunctions.ConvertPersianDate("1403/07/01"));
            // 2 × 500 = 1000, less the 100 discount, plus the invoice's fare of 20, gives the
            // final price of 920.
            Sql("insert into Str_DocumentDtl (DocumentDtl_Document_Ref, DocumentDtl_Count, DocumentDtl_UnitPrice, DocumentDtl_Discount) values (@p0, 2, 500, 100)", invoice);
            Assert.Equal(920m, Documents.SelectDocumentPrices(invoice).Document_FinalPrice);
            Assert.Contains("فروش کتاب", user.Get("/Branch/Accounting/Invoice"));
            string html = user.Send("/Branch/Accounting/Invoice", "/Branch/Accounting/Invoice/Register", "Invoice_ID", invoice.ToString(), "RegisterType", "New", "NewDocType", "Group", "Document_Date", "1403/07/02");
            Assert.Contains("فاکتور فروش کد 41: سرفصل فروش یافت نشد.", html);
            // The refused attempt still left voucher number 1, with no lines, so the next voucher
            // is number 2 (979).
            Assert.Equal(0, Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 1, user.CompanyID, user.BranchID).Document_ID));
            // A charge place of the seeded sale type (ACCTYPE_FREE_EXPORT_CODING) names the sale's codes.
            long sale = Code(user, null, 6, "فروش", user.BranchID), debtor = Code(user, null, 1, "بدهکاران", user.BranchID);
            string type = Pub_ChargeType.SelectAllPub_ChargeType().Single(t => t.ChargeType_LName == "ACCTYPE_FREE_EXPORT_CODING").ChargeType_ID.ToString();
            // The place credits code 6 for the sale; ChargePlace_Mutual_Coll 1 is debited for the
            // debtor.
            user.Send("/Branch/ChargePlace", "/Branch/ChargePlace/Register", "ChargePlace_Name", "فروش", "ChargePlace_ChargeType_Ref", type, "ChargePlace_Coll", "6", "ChargePlace_Mutual_Coll", "1");
            Assert.Contains("فاکتور فروش کد 41: سند ثبت شد", user.Send("/Branch/Accounting/Invoice", "/Branch/Accounting/Invoice/Register", "Invoice_ID", invoice.ToString(), "RegisterType", "New", "NewDocType", "Group", "Document_Date", "1403/07/02"));
            var lines = Acc_DocumentDtl.SelectAllAcc_DocumentDtl(1, 10, Acc_Document.SelectAcc_DocumentByNumber(user.YearID, 2, user.CompanyID, user.BranchID).Document_ID);
            Assert.Equal(new[] { debtor, sale }, lines.Select(l => l.DocumentDtl_Coding_Ref));
            Assert.Equal(new[] { 920m, -920m }, lines.Select(l => l.DocumentDtl_Price));
        });

        /// <summary>
        /// Checks a company's asset properties, asset codes, an asset's property and its placement,
        /// and that used items cannot be deleted.
        /// </summary>
        [Fact]
        public void CompanyKeepsItsAssetsAndTheirProperties() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "رنگ " + NewCode();
            user.Post("/Company/Asset/Properties/Register", "Properties_ID", "0", "Properties_Name", name, "Properties_Type", "0");
            long property = Ast_Properties.SelectAllAst_Properties(user.CompanyID).Single(p => p.Properties_Name == name).Properties_ID;
            // Stuff_IsAsset true is the item the asset code is made for.
            long stuff = Sql("insert into Str_Stuff (Stuff_Company_Ref, Stuff_Name, Stuff_Archive, Stuff_IsAsset) values (@p0, 'میز', false, true) returning Stuff_ID", user.CompanyID);
            string code = "M-" + NewCode();
            string[] asset = { "AssetCoding_ID", "0", "AssetCoding_Stuff_Ref", stuff.ToString(), "AssetCoding_Code", code, "AssetCoding_Name", "میز مدیر", "AssetCoding_Price", "9000", "AssetCoding_PurchaseDate", "1403/02/01", "returnUrl", "/Company/Asset/Coding" };
            Assert.Contains(code, user.Post("/Company/Asset/Coding/Register", asset));
            // The same asset code posted twice is refused the second time.
            Assert.Contains("کد قبلاً مورد استفاده قرار گرفته است", user.Post("/Company/Asset/Coding/Register", asset));
            long id = Ast_AssetCoding.SelectAllAst_AssetCoding(1, 100, user.CompanyID).Single(a => a.AssetCoding_Code == code).AssetCoding_ID;
            string page = "/Company/Asset/Coding/Property/Data/" + id;
            Assert.Contains(name, user.Send(page, "/Property/Register", "CodingProperties_Properties_Ref", property.ToString(), "CodingProperties_Value", "قهوه ای"));
            var place = new Ast_Placement { Placement_Branch_Ref = user.BranchID, Placement_Name = "انبار " + code };
            Ast_Placement.InsertAst_Placement(ref place);
            var keeper = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Keeper" + code, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref keeper);
            // Kind 2 makes the keeper staff of the branch, and 1006 shows such staff offered as
            // the deliverer.
            var staff = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = keeper.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 2 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref staff);
            string html = user.Send("/Company/Asset/Coding/Place/Data/" + id, "/Place/Register", "UsePlace_Placement_Ref", place.Placement_ID.ToString(), "UsePlace_Deliverer_Ref", keeper.Customer_ID.ToString());
            Assert.Contains("<option value=\"" + keeper.Customer_ID + "\">Reza Keeper" + code + "</option>", html);   // the staff offered as rendered
            Assert.Contains("<td>Reza Keeper" + code + "</td>", html);
            // The property is in use by the asset and the asset has a property and a place, so
            // both deletes are refused.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Asset/Properties/Delete/" + property));
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/Asset/Coding/Delete/" + id + "?returnUrl=/Company/Asset/Coding"));
        });

        /// <summary>
        /// Checks a branch placing one of its assets with a keeper and a charge place, all offered
        /// by the form.
        /// </summary>
        [Fact]
        public void BranchPlacesItsAssets() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            Assert.Contains("اتاق 12", user.Post("/Branch/Asset/Placement/Register", "Placement_ID", "0", "Placement_Parent_Ref", "0", "Placement_Name", "اتاق 12"));
            // Single holds because the branch has no placement before this test registers one.
            long place = Ast_Placement.SelectAllAst_Placement(user.BranchID).Single().Placement_ID;
            var item = new Ast_AssetCoding { AssetCoding_Company_Ref = user.CompanyID, AssetCoding_Branch_Ref = user.BranchID, AssetCoding_Code = "1", AssetCoding_Name = "صندلی" };
            Ast_AssetCoding.InsertAst_AssetCoding(ref item);
            Assert.Contains("صندلی", user.Get("/Branch/Asset/Coding"));
            var keeper = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = "Keeper" + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref keeper);
            // A staff member (kind 2) marked Ok, offered as the keeper.
            var staff = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = keeper.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 2, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref staff);
            var centre = new ChargePlaces { ChargePlace_Company_Ref = user.CompanyID, ChargePlace_Branch_Ref = user.BranchID, ChargePlace_Name = "مرکز " + user.UserName };
            ChargePlaces.InsertPub_ChargePlace(ref centre);
            string page = "/Branch/Asset/Coding/Place/Data/" + item.AssetCoding_ID, form = user.Get(page);
            Assert.Contains("<option value=\"" + place + "\">اتاق 12</option>", form);
            Assert.Contains("<option value=\"" + keeper.Customer_ID + "\">Reza Keeper" + user.UserName + "</option>", form);
            Assert.Contains("<option value=\"" + centre.ChargePlace_ID + "\">مرکز " + user.UserName + "</option>", form);
            string html = user.Send(page, "/Place/Register", "UsePlace_Placement_Ref", place.ToString(), "UsePlace_Deliverer_Ref", keeper.Customer_ID.ToString(), "UsePlace_ChargePlace_Ref", centre.ChargePlace_ID.ToString(), "UsePlace_Date", "1403/03/01", "UsePlace_Description", "تحویل");
            Assert.Contains("اطلاعات ثبت شد.", html);
            Assert.Contains("<td>Reza Keeper" + user.UserName + "</td>", html);
            // The use-place row keeps the charge place that the form sent.
            Assert.Equal(centre.ChargePlace_ID, Ast_UsePlace.SelectAllAst_UsePlace(item.AssetCoding_ID).Single().UsePlace_ChargePlace_Ref);
            // The placement is now in use, so it cannot be deleted.
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Branch/Asset/Placement/Delete/" + place));
        });

        /// <summary>
        /// Checks an online exam with its holding times, a class, a question and an option, and
        /// that an exam with questions cannot be deleted.
        /// </summary>
        [Fact]
        public void CompanyKeepsOnlineExamsTheirTimesQuestionsAndOptions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "آزمون " + NewCode();
            user.Send("/Company/OnlineExam", "/OnlineExam/Register", "OnlineExam_Name", name, "OnlineExam_PassScore", "10");
            Assert.Contains(name, user.Get("/Company/OnlineExam?Keyword=" + Uri.EscapeDataString(name)));
            int total = 0;
            long exam = Exm_OnlineExam.SelectAllExm_OnlineExam(1, 10, ref total, user.CompanyID, 0, null, null, name).Single().OnlineExam_ID;
            string times = "/Company/OnlineExam/Holding/Data/" + exam;
            // The end time "10:__" still has the input mask's blanks, and it is saved as 10:00.
            string html = user.Post("/Company/OnlineExam/Holding/Register", "OnlineExamHolding_ID", "0", "OnlineExamHolding_OnlineExam_Ref", exam.ToString(), "OnlineExamHolding_Date", "1403/04/10", "OnlineExamHolding_BeginTime", "09:30", "OnlineExamHolding_EndTime", "10:__", "returnUrl", times);
            Assert.Contains("1403/04/10 09:30", html);
            Assert.Contains("1403/04/10 10:00", html);
            // A holding form sent with no fields is saved for today at 00:00.
            Assert.Contains(GlobalFunctions.PersianDate(DateTime.Now) + " 00:00", user.Send(times, "/Holding/Register"));
            long holding = Exm_OnlineExamHolding.SelectAllExm_OnlineExamHolding(exam).First().OnlineExamHolding_ID;
            // A class made by raw SQL, titled as the exam, so 1054 can find its name on the page.
            long cls = Sql("insert into Edu_Class (Class_Branch_Ref, Class_Title) values (@p0, @p1) returning Class_ID", user.BranchID, name);
            Assert.Contains(name, user.Send("/Company/OnlineExam/Class/Data/" + holding, "/Class/Register", "HoldingClassRel_Class_Ref", cls.ToString()));
            string questions = "/Company/OnlineExam/Question/Data/" + exam;
            Assert.Contains("پایتخت ایران؟", user.Post("/Company/OnlineExam/Question/Register", "OnlineExamQuestion_ID", "0", "OnlineExamQuestion_OnlineExam_Ref", exam.ToString(), "OnlineExamQuestion_Text", "پایتخت ایران؟", "OnlineExamQuestion_Grade", "2", "returnUrl", questions));
            long question = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(exam).Single().OnlineExamQuestion_ID;
            string options = "/Company/OnlineExam/Question/Option/Data/" + question;
            Assert.Contains("تهران", user.Post("/Company/OnlineExam/Question/Option/Register", "OnlineExamQuestionOption_ID", "0", "OnlineExamQuestionOption_OnlineExamQuestion_Ref", question.ToString(), "OnlineExamQuestionOption_Text", "تهران", "OnlineExamQuestionOption_IsAnswer", "on", "returnUrl", options));
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/OnlineExam/Delete/" + exam + "?returnUrl=/Company/OnlineExam"));
            Assert.Contains("امکان حذف اطلاعات", user.Get("/Company/OnlineExam/Question/Delete/" + question + "?returnUrl=" + questions));
        });

        /// <summary>
        /// Builds an exam, one holding, one question and one answer of a student by direct inserts,
        /// then reads them through the branch's answer pages.
        /// </summary>
        [Fact]
        public void BranchReadsTheAnswersOfAnExam() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var exam = new Exm_OnlineExam { OnlineExam_Company_Ref = user.CompanyID, OnlineExam_Branch_Ref = user.BranchID, OnlineExam_Name = "آزمون شعبه" };
            Exm_OnlineExam.InsertExm_OnlineExam(ref exam);
            long holding = Sql("insert into Exm_OnlineExamHolding (OnlineExamHolding_OnlineExam_Ref, OnlineExamHolding_BeginDate, OnlineExamHolding_EndDate) values (@p0, @p1, @p1) returning OnlineExamHolding_ID", exam.OnlineExam_ID, DateTime.Now);
            long question = Sql("insert into Exm_OnlineExamQuestion (OnlineExamQuestion_OnlineExam_Ref, OnlineExamQuestion_Text, OnlineExamQuestion_Grade) values (@p0, 'دو به علاوه دو؟', 1) returning OnlineExamQuestion_ID", exam.OnlineExam_ID);
            long option = Sql("insert into Exm_OnlineExamQuestionOption (OnlineExamQuestionOption_OnlineExamQuestion_Ref, OnlineExamQuestionOption_Text, OnlineExamQuestionOption_IsAnswer) values (@p0, 'چهار', true) returning OnlineExamQuestionOption_ID", question);
            var student = SignedIn.As("Student");
            // A finished take of the student, attended and registered at the branch.
            long take = Sql("insert into Exm_OnlineExamTake (OnlineExamTake_OnlineExamHolding_Ref, OnlineExamTake_Branch_Ref, OnlineExamTake_Customer_Ref, OnlineExamTake_RegisterDate, OnlineExamTake_Attend, OnlineExamTake_Finished) values (@p0, @p1, @p2, @p3, true, true) returning OnlineExamTake_ID",
                holding, user.BranchID, student.CustomerID, DateTime.Now);
            Sql("insert into Exm_TakeAnswer (TakeAnswer_OnlineExamTake_Ref, TakeAnswer_OnlineExamQuestion_Ref, TakeAnswer_OnlineExamQuestionOption_Ref) values (@p0, @p1, @p2)", take, question, option);

            Assert.Contains("آزمون شعبه", user.Get("/Branch/OnlineExam/Answer"));
            // The holding page links to the holding's participants, and that page lists the
            // student by name.
            Assert.Contains("/Branch/OnlineExam/Answer/Participient/" + holding, user.Get("/Branch/OnlineExam/Answer/Holding/" + exam.OnlineExam_ID));
            Assert.Contains("Sara " + student.UserName, user.Get("/Branch/OnlineExam/Answer/Participient/" + holding));
            // The take's page shows the question and the option the student chose.
            string html = user.Get("/Branch/OnlineExam/Answer/Data/" + take);
            Assert.Contains("دو به علاوه دو؟", html);
            Assert.Contains("چهار", html);
        });
    }
}
