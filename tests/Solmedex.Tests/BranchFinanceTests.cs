/*
 * Drives a branch user's money and staff pages end to end. Each test posts forms the way the
 * pages' scripts build them, then checks the message the page returns and the rows left in the
 * database. Sql reads or writes rows directly and returns one scalar, and Said picks the shown
 * error or message out of a page. Customer, Registration, CashBox, Stuff and NationalCode build
 * the fixtures the tests share. Each test runs inside SignedIn.Run and signs in its own branch
 * user, whose name is added to the names it creates so that lookups by name find only that test's
 * rows. Many tests also sign in a second branch's user to show the first branch's rows are refused
 * to it.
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
    /// A branch's money and staff: banks and their accounts, charge places, discount types, stuff, cash documents and
    /// their numbers, credits, statements, personnel payments and premiums, salaries, teachers and their payments,
    /// users. Each user has a branch and a year (1403) of its own in company 1.
    /// </summary>
    public class BranchFinanceTests
    {
        /// <summary>SQL text on DefaultConnection (values as @p0, @p1, …): the first column of the first row.</summary>
        static long Sql(string text, params object[] values)
        {
            // The connection string comes from the DefaultConnection entry of the configuration
            // file. The using block closes the connection once the scalar has been read, so every
            // call opens and closes its own connection.
            using (var con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                // The command is built on the connection but only run after Open below, so
                // parameters can be added first without a round trip.
                var com = new SqlCommand(text, con);
                // Values are bound by position: the i-th argument becomes @pi. For example,
                // Sql("... where A = @p0 and B = @p1", x, y) binds x to @p0 and y to @p1, so the
                // SQL text must name them in the order they are passed. AddWithValue infers each
                // parameter's database type from the value's CLR type.
                for (int i = 0; i < values.Length; i++) com.Parameters.AddWithValue("@p" + i, values[i]);
                con.Open();
                // ExecuteScalar yields the first column of the first row and ignores any further
                // rows. A select that matches several rows therefore returns whichever the
                // database hands back first, which is why some callers add an order by or a
                // narrower where clause.
                object result = com.ExecuteScalar();
                // No row gives null and a SQL null gives DBNull; both come back as 0, so a lookup
                // that finds nothing yields the ID 0 instead of throwing. Any other value goes
                // through Convert.ToInt64, which rounds a fractional number and parses numeric
                // text. A string_agg of the digits "1" and "1" therefore comes back as 11.
                return result == null || result is DBNull ? 0 : Convert.ToInt64(result);
            }
        }

        /// <summary>The error or message the page shows.</summary>
        static string Said(string html) => System.Text.RegularExpressions.Regex.Match(html, "<p class=\"(?:error|message)\">(.*?)</p>", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value;

        /// <summary>A student's registration in a class of the user's branch (its term and department), at that fee.</summary>
        static Edu_Registration Registration(SignedIn user, decimal salary)
        {
            // Each call makes a fresh term, department and class. Two calls for one user therefore
            // give two separate classes, which the teacher-work test needs for its two class rows.
            var term = new Edu_Term { Term_Branch_Ref = user.BranchID, Term_Name = "بهار" };
            Edu_Term.InsertEdu_Term(ref term);
            var department = new Pub_Department { Department_Company_Ref = user.CompanyID, Department_Branch_Ref = user.BranchID, Department_Name = "زبان" };
            Pub_Department.InsertPub_Department(ref department);
            // The class gets ten sessions and a fee equal to the registration's, so the discount
            // and payment tests can reason from the one figure they pass in.
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Term_Ref = term.Term_ID, Class_Department_Ref = department.Department_ID, Class_Title = "A1", Class_SessionCount = 10, Class_Salary = salary, Class_BeginDate = DateTime.Now };
            Edu_Class.InsertEdu_Class(ref cls);
            // The student is a new confirmed branch customer named after the user, made through
            // Customer before the registration points at it. The registration is saved as
            // confirmed, with empty description and cancel texts.
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = Customer(user, user.UserName), Registration_RegDate = DateTime.Now,
                Registration_Salary = salary, Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            // The callers read Registration_ID and Registration_Class_Ref from the returned object
            // to build page addresses and queries.
            Edu_Registration.InsertEdu_Registration(ref registration);
            return registration;
        }

        /// <summary>A confirmed customer of the user's branch (a student, or a teacher), as the pages' customer lists show.</summary>
        static long Customer(SignedIn user, string name, bool teacher = false)
        {
            // The customer is active and belongs to the user's company. The first name is fixed
            // and the last name is the caller's, which tests then use as a search keyword or to
            // find the row by SQL.
            var customer = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Reza", Customer_LName = name, Customer_Active = true, Customer_IsTeacher = teacher, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref customer);
            // The branch link is what ties the customer to the user's branch. Kind 2 is used for a
            // teacher and 1 for a student, and Ok is set on the link.
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = (byte)(teacher ? 2 : 1), CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            // Only the customer's ID comes back. When a page needs the branch link's own ID, as
            // the teacher delete does, the test looks it up separately.
            return customer.Customer_ID;
        }

        /// <summary>A cash box of the branch, made on its page (so the user may use it); its ID.</summary>
        internal static long CashBox(SignedIn user, string name)
        {
            // The form is sent from the account data page with 0 in place of a bank ID, the same
            // page the bank test opens to list the new box. Only the account name is filled in.
            user.Send("/Branch/Bank/Account/Data/0", "/Branch/Bank/Account/Register", "Account_Name", name);
            // The ID is found by branch and name together. Callers add the user's name to the box
            // name so that this select matches only the box just made.
            return Sql("select Account_ID from Csh_Account where Account_Branch_Ref = @p0 and Account_Name = @p1", user.BranchID, name);
        }

        /// <summary>
        /// A bank and one of its accounts are registered, edited and deleted. A non-numeric opening
        /// amount is refused, and a second branch's user is refused change, access and delete. A
        /// bank-less cash box is also made and removed on its own.
        /// </summary>
        [Fact]
        public void BranchKeepsItsBanksAndAccounts() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The register call returns the bank list, so the new bank's name shows beside the
            // saved message.
            string html = user.Send("/Branch/Bank", "/Branch/Bank/Register", "Bank_Name", "ملت " + user.UserName);
            Assert.Contains("اطلاعات ثبت شد.", html);
            Assert.Contains("ملت " + user.UserName, html);
            // The user's branch has only the bank just made, so the select needs no name.
            long bank = Sql("select Bank_ID from Csh_Bank where Bank_Branch_Ref = @p0", user.BranchID);
            // An opening amount of "x" is not a number, and the page shows the conversion error
            // text instead of the saved message.
            Assert.Contains("Input string", Said(user.Send("/Branch/Bank/Account/Data/" + bank, "/Branch/Bank/Account/Register", "Account_Name", "جاری", "Account_FirstAmount", "x")));
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Bank/Account/Data/" + bank, "/Branch/Bank/Account/Register", "Account_Name", "جاری " + user.UserName)));
            // The account is read back by its bank, which finds the one saved in the previous
            // step.
            long account = Sql("select Account_ID from Csh_Account where Account_Bank_Ref = @p0", bank);
            // The edit is posted from the bank list and returns that list, which still names the
            // account. The new number is checked on the account page next.
            Assert.Contains("جاری " + user.UserName, user.Send("/Branch/Bank", "/Branch/Bank/Account/Register", "=Account_ID", account.ToString(), "Account_Number", "N" + user.UserName));
            Assert.Contains("N" + user.UserName, user.Get("/Branch/Bank/Account/Data/" + bank));
            var other = SignedIn.As("Branch");   // another branch's user can neither change, share nor delete the account
            // The other user posts the first user's account ID with a new number. The page answers
            // not found, and the owner's page afterwards still shows the old number.
            Assert.Equal("اطلاعات یافت نشد.", Said(other.Send("/Branch/Bank/Account/Data/0", "/Branch/Bank/Account/Register", "Account_ID", account.ToString(), "Account_Number", "X")));
            // Granting access to the account is answered in the same way for the other user.
            Assert.Equal("اطلاعات یافت نشد.", Said(other.Get("/Branch/Bank/Access/" + account)));
            // So is the delete, which leaves the account for its owner to remove at the end.
            Assert.Equal("اطلاعات یافت نشد.", Said(other.Get("/Branch/Bank/Account/Delete/" + account + "?returnUrl=/Branch/Bank")));
            // The account number set by its owner survives the other user's three attempts.
            Assert.Contains("N" + user.UserName, user.Get("/Branch/Bank/Account/Data/" + bank));
            // The box is made through the page, like any bank-less account, for the delete check
            // below.
            long box = CashBox(user, "صندوق " + user.UserName);
            // The box is listed on the Data/0 page, the same page CashBox posts from.
            Assert.Contains("صندوق " + user.UserName, user.Get("/Branch/Bank/Account/Data/0"));
            // A bank-less account deletes straight from the bank list's return address.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Bank/Account/Delete/" + box + "?returnUrl=/Branch/Bank"));
            // The account is removed before its bank, and this call's result is not checked. Only
            // the bank delete that follows is asserted.
            user.Get("/Branch/Bank/Account/Delete/" + account + "?returnUrl=/Branch/Bank");
            html = user.Get("/Branch/Bank/Delete/" + bank);
            Assert.Contains("اطلاعات حذف شد.", html);
            // The delete returns the bank list, which no longer names the bank.
            Assert.DoesNotContain("ملت " + user.UserName, html);
        });

        /// <summary>
        /// A customer is registered with two phones, then edited so that one phone changes number
        /// and the other is deleted. Exactly one phone with the new number is left.
        /// </summary>
        [Fact]
        public void ACustomerKeepsItsPhones() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // These are the company's phone types. The test uses the first two, so the company
            // must have at least two.
            var types = Pub_PhoneType.SelectAllPub_PhoneType(user.CompanyID, true);
            // A country named after the user is made for this customer alone, so its option can be
            // picked out by ID in the edit form.
            long country = Sql("insert into Pub_Country (Country_Name) values (@p0) returning Country_ID", user.UserName);
            // Phone builds one row of the JSON the form posts. An ID of 0 marks a new phone (isNew
            // true), any other ID an existing one. For example, Phone(0, 5, "0211") gives a new
            // phone of type 5 numbered 0211, with an empty caption and no SMS.
            string Phone(long id, long type, string number) => "{\"isNew\":" + (id == 0 ? "true" : "false") + ",\"CustomerPhoneRel_ID\":" + id + ",\"CustomerPhoneRel_PhoneType_Ref\":" + type
                + ",\"CustomerPhoneRel_PhoneCaption\":\"\",\"CustomerPhoneRel_Phone\":\"" + number + "\",\"CustomerPhoneRel_Sms\":false}";
            // The phone types' rows with a number, as the form's script joins them.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Customer", "/Branch/Customer/Register", "Customer_FName", "Reza", "Customer_LName", user.UserName, "Customer_Country_Ref", country.ToString(),
                "PhoneList", "[" + Phone(0, types[0].PhoneType_ID, "0211") + "," + Phone(0, types[1].PhoneType_ID, "0912") + "]")));
            // The last name is the user's own, so this finds only the customer just registered.
            long customer = Sql("select Customer_ID from Pub_Customer where Customer_LName = @p0", user.UserName);
            // The saved phones are read back for their IDs and types, which the edit then posts as
            // existing rows.
            var phones = CustomerPhone.SelectAllCustomerPhone(customer);
            // Searching by the user's name opens the customer's row, whose country select has the
            // new country marked selected.
            Assert.Contains("<option value=\"" + country + "\" selected=\"selected\">", user.Get("/Branch/Customer?Keyword=" + user.UserName));   // the row's country, in its edit form
            // The edit row's phones: one changed, the other ticked for deletion.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Customer?Keyword=" + user.UserName, "/Branch/Customer/Register", "=Customer_ID", customer.ToString(),
                "PhoneList", "[" + Phone(phones[1].CustomerPhoneRel_ID, phones[1].CustomerPhoneRel_PhoneType_Ref, "0935") + "]", "PhoneDelete", phones[0].CustomerPhoneRel_ID.ToString())));
            // Single fails unless exactly one phone remains, so this one line checks both the
            // delete and the changed number.
            Assert.Equal("0935", CustomerPhone.SelectAllCustomerPhone(customer).Single().CustomerPhoneRel_Phone);
        });

        /// <summary>
        /// Charge places are made, renamed and deleted. A discount type is made and edited, its
        /// delete is refused while users hold access to it, and it is deleted after access is taken
        /// from every user.
        /// </summary>
        [Fact]
        public void BranchKeepsItsChargePlacesAndDiscountTypes() => SignedIn.Run(() =>
        {
            // The new user's branch starts empty, so selects by branch alone find what this test
            // makes.
            var user = SignedIn.As("Branch");
            // A charge place needs only its name here; the select below finds it under the user's
            // branch.
            string html = user.Send("/Branch/ChargePlace", "/Branch/ChargePlace/Register", "ChargePlace_Name", "آبدارخانه");
            Assert.Contains("اطلاعات ثبت شد.", html);
            // The branch has only this one charge place.
            long place = Sql("select ChargePlace_ID from Pub_ChargePlace where ChargePlace_Branch_Ref = @p0", user.BranchID);
            // The rename is posted with the place's ID and returns the list showing the longer
            // name.
            Assert.Contains("آبدارخانه کوچک", user.Send("/Branch/ChargePlace", "/Branch/ChargePlace/Register", "=ChargePlace_ID", place.ToString(), "ChargePlace_Name", "آبدارخانه کوچک"));
            // The delete returns the list. The longer name contains the shorter, so one
            // DoesNotContain shows neither name is left.
            Assert.DoesNotContain("آبدارخانه", user.Get("/Branch/ChargePlace/Delete/" + place));
            // The type field is sent as the text Cash, with an amount of 200000 and the user's
            // name in the type's name.
            html = user.Send("/Branch/DiscountType", "/Branch/DiscountType/Register", "DiscountType_Name", "خانواده " + user.UserName, "DiscountType_Type", "Cash", "DiscountType_Amount", "200000");
            Assert.Contains("خانواده " + user.UserName, html);
            long type = Sql("select DiscountType_ID from Pub_DiscountType where DiscountType_Name = @p0", "خانواده " + user.UserName);
            // Only the description is sent on this edit; the check below shows the type field
            // survived it.
            user.Send("/Branch/DiscountType", "/Branch/DiscountType/Register", "=DiscountType_ID", type.ToString(), "DiscountType_Description", "ثابت");
            // The where clause ties the read to the saved description, so a lost edit reads back
            // as 0 instead of the type.
            Assert.Equal(1, Sql("select DiscountType_Type from Pub_DiscountType where DiscountType_ID = @p0 and DiscountType_Description = 'ثابت'", type));   // a fixed amount stays one
            // The first delete is refused while user access rows point at the type, and the
            // refusal names the table that holds them.
            Assert.Contains("Pub_UserDiscountRel", user.Get("/Branch/DiscountType/Delete/" + type));
            // Deny takes access from every user, after which the same delete succeeds and the list
            // no longer shows the type.
            Assert.Contains("دسترسی از همه کاربران گرفته شد", user.Get("/Branch/DiscountType/Deny/" + type));
            Assert.DoesNotContain("خانواده " + user.UserName, user.Get("/Branch/DiscountType/Delete/" + type));
        });

        /// <summary>
        /// A stuff group and one stuff in it are made. A second stuff with the same code is
        /// refused, then the stuff and its group are deleted in that order.
        /// </summary>
        [Fact]
        public void BranchKeepsItsStuffWithUniqueCodes() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The group page returns its list with the new group's name.
            Assert.Contains("کتاب", user.Send("/Branch/Stuff/Group/Data", "/Branch/Stuff/Group/Register", "StuffGroup_Name", "کتاب"));
            // The branch has only this one group.
            long group = Sql("select StuffGroup_ID from Str_StuffGroup where StuffGroup_Branch_Ref = @p0", user.BranchID);
            // The stuff is posted from its group's page with code B1 and a sale amount of 250000.
            string html = user.Send("/Branch/Stuff/" + group, "/Branch/Stuff/Register", "Stuff_Name", "کتاب زرد", "Stuff_Code", "B1", "Stuff_SaleAmount", "250000");
            Assert.Contains("اطلاعات ثبت شد.", html);
            Assert.Contains("کتاب زرد", html);
            // The same code under another name is refused, so it is the code, not the name, that
            // must be unique.
            Assert.Contains("کد کالا تکراری است", user.Send("/Branch/Stuff/" + group, "/Branch/Stuff/Register", "Stuff_Name", "کتاب سبز", "Stuff_Code", "B1"));
            // Only the first stuff exists in the branch, since the second was refused.
            long stuff = Sql("select Stuff_ID from Str_Stuff where Stuff_Branch_Ref = @p0", user.BranchID);
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Stuff/Delete/" + stuff + "?returnUrl=/Branch/Stuff"));
            // The group is deleted only after its one stuff is gone.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Stuff/Group/Delete/" + group));
        });

        /// <summary>
        /// A cash receipt for a student is registered, listed and filtered. A reused document
        /// number, financial number and cheque number are each refused with a message of its own.
        /// An edit changes the number and the price, and the receipt is deleted at the end.
        /// </summary>
        [Fact]
        public void BranchReceivesMoneyAndNumbersItsDocuments() => SignedIn.Run(() =>
        {
            // The user's own branch and year keep the numbers below clear of other tests'
            // documents.
            var user = SignedIn.As("Branch");
            // The company gets a payment type, not archived, before any money is received.
            Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false)", user.CompanyID);
            // The box is made through the account page by CashBox.
            long box = CashBox(user, "صندوق " + user.UserName);
            long student = Customer(user, user.UserName);
            // Receipt number 7, with a description carrying the user's name, is what the later
            // steps list, filter and collide with.
            string html = user.Send("/Branch/Document/Receive/Money", "/Branch/Document/Receive/Money", "Cash_Account_Ref", box.ToString(), "Cash_Customer_Ref", student.ToString(), "Cash_Price", "500000", "Cash_Number", "7", "Cash_Date", "1403/02/01", "Cash_Description", "شهریه " + user.UserName);
            Assert.Contains("دریافت نقدی ثبت شد", html);
            // The document list is opened without a filter.
            Assert.Contains("شهریه " + user.UserName, user.Get("/Branch/Document/Cash"));   // the list opens at all documents
            // Report type 2 with the student picked as customer still lists the receipt.
            Assert.Contains("شهریه " + user.UserName, user.Send("/Branch/Document/Cash", "", "ReportType", "2", "CustomerID", student.ToString()));   // the filter as rendered, its customer picked
            // A second receipt reusing number 7 is refused, even at a price of 1 and with no
            // customer.
            Assert.Contains("شماره سند قبلاً استفاده شده است", user.Send("/Branch/Document/Receive/Money", "/Branch/Document/Receive/Money", "Cash_Account_Ref", box.ToString(), "Cash_Price", "1", "Cash_Number", "7", "Cash_Date", "1403/02/01"));
            // The refusals made no rows, so the branch holds only the first receipt.
            long cash = Sql("select Cash_ID from Csh_Cash where Cash_Branch_Ref = @p0", user.BranchID);
            // The saved receipt's financial number is read back and reused on a new receipt, which
            // is refused with its own duplicate message.
            Assert.Contains("شماره سند مالی قبلاً استفاده شده است", user.Send("/Branch/Document/Receive/Money", "/Branch/Document/Receive/Money", "Cash_Account_Ref", box.ToString(), "Cash_Price", "1", "Cash_DocNumber", Csh_Cash.SelectCsh_Cash(cash).Cash_DocNumber, "Cash_Date", "1403/02/01"));
            // After the refusals the first receipt still has number 7.
            Assert.Equal(7, Csh_Cash.SelectCsh_Cash(cash).Cash_Number);
            // The edit is posted straight to the document's register address with its ID, number 8
            // and price 600000.
            user.Post("/Branch/Document/Register/" + cash, "Cash_ID", cash.ToString(), "Cash_Account_Ref", box.ToString(), "Cash_Price", "600000", "Cash_Number", "8", "Cash_Date", "1403/02/02", "returnUrl", "/Branch/Document/Cash");
            // Both fields are re-read from the database after the edit.
            Assert.Equal(new[] { 8m, 600000m }, new[] { Csh_Cash.SelectCsh_Cash(cash).Cash_Number, Csh_Cash.SelectCsh_Cash(cash).Cash_Price });
            // A second document with a cheque number is inserted directly, so that the next edit
            // can try to reuse that cheque number.
            var cheque = new Csh_Cash { Cash_Branch_Ref = user.BranchID, Cash_Year_Ref = user.YearID, Cash_Number = 9, Cash_Date = DateTime.Now, Cash_RegDate = DateTime.Now, Cash_ChequeNumber = "C" + user.UserName };
            Csh_Cash.InsertCsh_Cash(ref cheque, 3, false);
            // Editing the first receipt to carry the other document's cheque number is refused.
            Assert.Contains("شماره چک قبلاً استفاده شده است", Said(user.Post("/Branch/Document/Register/" + cash, "Cash_ID", cash.ToString(), "Cash_Account_Ref", box.ToString(), "Cash_Price", "1", "Cash_Number", "8",
                "Cash_Date", "1403/02/02", "Cash_ChequeNumber", "C" + user.UserName, "returnUrl", "/Branch/Document/Cash")));
            // The receipt is deleted with the list as its return address.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/Document/Delete/" + cash + "?returnUrl=/Branch/Document/Cash")));
        });

        /// <summary>
        /// Each case names a page action and the boolean column it sets. The action is called with
        /// true and then with false, and the column is read back after each call.
        /// </summary>
        [Theory, InlineData("Cancel", "Cash_Cancel"), InlineData("Archive", "Cash_Archive"), InlineData("Confirm", "Cash_Confirmed")]
        public void DocumentFlagsSetAndClear(string action, string flag) => SignedIn.Run(a =>
        {
            // A fresh branch user is signed in for each case.
            var user = SignedIn.As("Branch");
            // The document is inserted directly with a price of 10, so that only the flag pages
            // are exercised.
            var cash = new Csh_Cash { Cash_Branch_Ref = user.BranchID, Cash_Year_Ref = user.YearID, Cash_Number = 1, Cash_Date = DateTime.Now, Cash_RegDate = DateTime.Now, Cash_Price = 10 };
            Csh_Cash.InsertCsh_Cash(ref cash, 3, false);
            // a[0] is the action and a[1] the flag column, which is also the query field's name.
            // For Cancel this opens /Branch/Document/Cancel/{id}?Cash_Cancel=true.
            user.Get("/Branch/Document/" + a[0] + "/" + cash.Cash_ID + "?" + a[1] + "=true&returnUrl=/Branch/Document/Cash");
            // The flag column is the whole condition, so the count is 1 only while the flag is
            // true for this document.
            Assert.Equal(1, Sql("select count(*) from Csh_Cash where Cash_ID = @p0 and " + a[1], cash.Cash_ID));
            user.Get("/Branch/Document/" + a[0] + "/" + cash.Cash_ID + "?" + a[1] + "=false&returnUrl=/Branch/Document/Cash");
            // After false the same count drops to 0, so the page clears the flag as well as
            // setting it.
            Assert.Equal(0, Sql("select count(*) from Csh_Cash where Cash_ID = @p0 and " + a[1], cash.Cash_ID));
        }, action, flag);

        /// <summary>
        /// A transfer from one person to themself is refused, and so is a transfer with no credit
        /// behind it. After 100 of credit is inserted, 60 moves and the balances split 40 and 60.
        /// The transfer row is then edited and deleted.
        /// </summary>
        [Fact]
        public void CreditMovesOnlyBetweenTwoAndWithinWhatIsHeld() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Both customers are students of the branch, named apart by a prefix and the user's
            // name.
            long from = Customer(user, "از " + user.UserName), to = Customer(user, "به " + user.UserName);
            // Sender and receiver are the same customer, which is refused before any balance is
            // looked at.
            Assert.Contains("انتقال اعتبار می بایست بین دو نفر انجام گیرد", user.Send("/Branch/Credit/Transfer", "/Branch/Credit/Transfer", "Credit_CustomerFrom_Ref", from.ToString(), "Credit_CustomerTo_Ref", from.ToString(), "Credit_Price", "10", "Credit_Date", "1403/02/01"));
            // Neither customer holds credit yet, so 10 is more than the sender has.
            Assert.Contains("اعتبار کافی نیست", user.Send("/Branch/Credit/Transfer", "/Branch/Credit/Transfer", "Credit_CustomerFrom_Ref", from.ToString(), "Credit_CustomerTo_Ref", to.ToString(), "Credit_Price", "10", "Credit_Date", "1403/02/01"));
            // The credit row is written straight into the table for the sender, in this user's
            // branch and year, at 100.
            Sql("insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Year_Ref, Credit_Price, Credit_Date) values (@p0, @p1, @p2, 100, now())", user.BranchID, from, user.YearID);
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Branch/Credit/Transfer", "/Branch/Credit/Transfer", "Credit_CustomerFrom_Ref", from.ToString(), "Credit_CustomerTo_Ref", to.ToString(), "Credit_Price", "60", "Credit_Date", "1403/02/01", "Credit_Description", "انتقال " + user.UserName));
            // 100 held minus 60 moved leaves 40 for the sender, and the receiver now holds the 60.
            Assert.Equal(new[] { 40m, 60m }, new[] { Csh_Credit.fncGetCustomerCredit(from, user.BranchID), Csh_Credit.fncGetCustomerCredit(to, user.BranchID) });
            // Filtering the list by the receiver shows the transfer's description.
            string list = user.Send("/Branch/Credit", "/Branch/Credit", "CustomerID", to.ToString());
            Assert.Contains("انتقال " + user.UserName, list);
            Assert.Contains("<option value=\"" + to + "\" selected=\"selected\">", list);   // the filter's customer list, the picked one kept
            // The receiver's only credit row is the transfer's, so this finds its ID.
            long credit = Sql("select Credit_ID from Csh_Credit where Credit_Customer_Ref = @p0", to);
            // The edit changes the date and the description, and the list afterwards shows the new
            // description.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Credit", "/Branch/Credit/Register", "=Credit_ID", credit.ToString(), "Credit_Date", "1403/02/02", "Credit_Description", "هدیه " + user.UserName)));
            // The list opened without a filter shows the edited row.
            Assert.Contains("هدیه " + user.UserName, user.Get("/Branch/Credit"));
            Assert.DoesNotContain("name=\"Credit_ID\" value=\"0\"", user.Get("/Branch/Credit"));   // credits come from returns and transfers only
            // The transfer's credit row can still be deleted from the list.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Credit/Delete/" + credit + "?returnUrl=/Branch/Credit"));
        });

        /// <summary>
        /// A teacher's statement is registered, a reused number is refused and an edit is saved.
        /// While a personnel payment points at the statement, both its edit and its delete are
        /// refused. Another branch's user is refused both as well.
        /// </summary>
        [Fact]
        public void StatementNumbersAreUniqueAndPaidStatementsStay() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The staff member is a teacher customer, which is who the statement pages search.
            long staff = Customer(user, user.UserName, true);
            // The statement page is addressed by the customer's ID.
            string page = "/Branch/Statement?ID=" + staff;
            // Searching by the user's name returns a link to the staff member's statement page.
            Assert.Contains(page, user.Send("/Branch/Statement", "/Branch/Statement", "Keyword", user.UserName));
            // A new employ type for the company is inserted and used by the statement.
            long employ = Sql("insert into Pay_EmployType (EmployType_Company_Ref, EmployType_Name) values (@p0, @p1) returning EmployType_ID", user.CompanyID, user.UserName);
            // The same field list is posted twice: once to save, once to show that number 12 can't
            // be used again.
            string[] statement = { "Statement_EmployType_Ref", employ.ToString(), "Statement_Number", "12", "Statement_FromDate", "1403/01/01", "Statement_ToDate", "1403/12/29", "Statement_Des", "حکم " + user.UserName };
            // The statement covers the whole Persian year, from 1403/01/01 to 1403/12/29.
            Assert.Contains("اطلاعات ثبت شد.", user.Send(page, "/Branch/Statement/Register", statement));
            // The staff member's data page shows the saved description.
            Assert.Contains("حکم " + user.UserName, user.Get("/Branch/Statement/Data/" + staff));
            Assert.Contains("شماره حکم قبلاً استفاده شده است", user.Send(page, "/Branch/Statement/Register", statement));
            // The branch has only the one statement, since the second post was refused.
            long id = Sql("select Statement_ID from Pay_Statement where Statement_Branch_Ref = @p0", user.BranchID);
            // Sent with its ID and only its description, the statement saves.
            Assert.Contains("اطلاعات ثبت شد.", user.Send(page, "/Branch/Statement/Register", "=Statement_ID", id.ToString(), "Statement_Des", "حکم " + user.UserName));
            // The row's edit form keeps the employ type selected.
            Assert.Contains("<option value=\"" + employ + "\" selected=\"selected\">", user.Get(page));   // the row's employ type, in its edit form
            // A payment row referencing the statement is inserted directly, in the table the
            // salary calculation writes to.
            long payment = Sql("insert into Pay_PersonelPayments (PersonelPayments_Customer_Ref, PersonelPayments_Statement_Ref) values (@p0, @p1) returning PersonelPayments_ID", staff, id);
            // With that row present the edit is refused with the salary-use message.
            Assert.Contains("به علت استفاده در محاسبه حقوق، حکم غیر قابل تغییر است", user.Send(page, "/Branch/Statement/Register", "=Statement_ID", id.ToString()));
            // The delete is refused too, with the in-use message.
            Assert.Contains("امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد", user.Get("/Branch/Statement/Delete/" + id + "?returnUrl=/Branch/Statement"));
            // The payment row is removed so that the statement can be deleted at the end.
            Sql("delete from Pay_PersonelPayments where PersonelPayments_ID = @p0", payment);
            var other = SignedIn.As("Branch");   // another branch's user neither changes nor deletes it
            // The other branch's user posts both the register and the delete with a full form and
            // number 13. Each answers that access is not allowed.
            foreach (string action in new[] { "Register", "Delete/" + id })
                Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Statement/" + action, "Statement_ID", id.ToString(), "Statement_Number", "13", "Statement_FromDate", "1403/01/01", "Statement_ToDate", "1403/12/29", "returnUrl", "/Branch/Statement"));
            // The owner's statement page still shows the description after the other user's
            // attempts.
            Assert.Contains("حکم " + user.UserName, user.Get("/Branch/Statement/Data/" + staff));
            // With no payment pointing at it, the statement deletes.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Statement/Delete/" + id + "?returnUrl=/Branch/Statement"));
        });
        /// <summary>A valid national code (its check digit computed), different on each call.</summary>
        static string NationalCode()
        {
            // Seeding from a new Guid's hash gives each call its own sequence, so codes made in
            // quick succession differ.
            var random = new Random(Guid.NewGuid().GetHashCode());
            // The upper bound of Next is exclusive, so this gives nine digits from 100000000 to
            // 999999998, never starting with 0.
            string code = random.Next(100000000, 999999999).ToString();
            // The weighted sum of the nine digits decides the tenth.
            int sum = 0;
            // Each digit is weighted from 10 down to 2, left to right. For 123456789 the sum is
            // 10+18+24+28+30+30+28+24+18 = 210.
            for (int i = 0; i < 9; i++) sum += (code[i] - '0') * (10 - i);
            // The check digit is the remainder itself when it is 0 or 1, and 11 minus the
            // remainder otherwise. The sum 210 leaves 1, giving 1234567891; a remainder of 4 would
            // give the digit 7.
            return code + (sum % 11 < 2 ? sum % 11 : 11 - sum % 11);
        }

        /// <summary>
        /// A teacher is registered with a phone, an education history and a grade, and all three
        /// are later deleted through the row's ticks. A reused national code and a reused personnel
        /// code are each refused. An RFID stays with one teacher, and a teacher time period is made
        /// and then removed.
        /// </summary>
        [Fact]
        public void BranchKeepsItsTeachersAndTheirCards() => SignedIn.Run(() =>
        {
            // A fresh branch user is signed in for this teacher.
            var user = SignedIn.As("Branch");
            // The national code also feeds the grade, the username, the phone and the course name,
            // so each run's values differ. The date is today's in Persian form.
            string code = NationalCode(), date = GlobalFunctions.PersianDate(DateTime.Now);
            // The grade is made in company 1, with a title and code built from the national code.
            var grade = new Pub_Grade { Grade_Company_Ref = 1, Grade_Title = "G" + code, Grade_Code = code };
            // The grade's new ID is used in the form's grade list and in the page check below.
            Pub_Grade.InsertPub_Grade(ref grade);
            // The teacher page lists the grade with a tick box and today's Persian date filled in
            // as its date.
            Assert.Contains("data-grade=\"" + grade.Grade_ID + "\" /> G" + code + " تاریخ <input type=\"text\" data-date value=\"" + date + "\"", user.Get("/Branch/Teacher"));
            // The form's script: a phone from its type's box, the history boxes, the grade ticked at its date.
            string[] teacher = { "Customer_FName", "Maryam", "Customer_LName", user.UserName, "Customer_NCode", code, "Customer_Active", "on", "Customer_Username", "t" + code, "Customer_Password", "pass1234",
                "PhoneList", "[{\"CustomerPhoneRel_PhoneType_Ref\":2,\"CustomerPhoneRel_PhoneCaption\":\"\",\"CustomerPhoneRel_Phone\":\"093" + code + "\",\"CustomerPhoneRel_Sms\":true,\"isNew\":true}]",
                "HistoryList", "[{\"isNew\":true,\"EducationHistory_Course\":\"C" + code + "\",\"EducationHistory_University\":\"U\",\"EducationHistory_Teacher\":\"\",\"EducationHistory_BeginDate\":\"\",\"EducationHistory_EndDate\":\"\",\"EducationHistory_Score\":\"\",\"EducationHistory_Diploma\":\"\",\"EducationHistory_Duration\":\"\"}]",
                "GradeList", "[{\"CustomerGradeRel_Grade_Ref\":" + grade.Grade_ID + ",\"CustomerGradeRel_Date\":\"" + date + "\",\"CustomerGradeRel_Session\":true,\"CustomerGradeRel_Hour\":false,\"CustomerGradeRel_Percent\":false,\"isNew\":true}]" };
            // The array holds the plain fields and the three JSON lists the form's script builds.
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Branch/Teacher", "/Branch/Teacher/Register", teacher));
            // The list searched by the user's name gives the rendered row, which Ticked reads
            // later.
            string rows = user.Send("/Branch/Teacher", "/Branch/Teacher", "Keyword", user.UserName);
            // The row shows the national code.
            Assert.Contains(code, rows);
            // The same form sent again is refused on the national code.
            Assert.Equal("کد ملی قبلاً استفاده شده است.", Said(user.Send("/Branch/Teacher", "/Branch/Teacher/Register", teacher)));
            // The first teacher is found by its national code. A second teacher is made to try
            // taking the first one's RFID later.
            long id = Sql("select Customer_ID from Pub_Customer where Customer_NCode = @p0", code), other = Customer(user, "دیگری " + user.UserName, true);
            // A personnel code already used is refused before anything is made: no customer or login without its branch link.
            string dup = NationalCode(), used = Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(id).Single().CustomerBranchRel_Code;
            // The clashing personnel code is sent with a new national code and username, so that
            // only the personnel code clashes.
            Assert.Equal("کد پرسنلی قبلاً استفاده شده است.", Said(user.Send("/Branch/Teacher", "/Branch/Teacher/Register", "CustomerBranchRel_Code", used, "Customer_FName", "Dup",
                "Customer_LName", user.UserName, "Customer_NCode", dup, "Customer_Username", "t" + dup, "Customer_Password", "pass1234")));
            // No customer carries the new national code.
            Assert.Equal(0, Sql("select count(*) from Pub_Customer where Customer_NCode = @p0", dup));
            // Membership holds no login for the refused username either.
            Assert.Null(System.Web.Security.Membership.GetUser("t" + dup));
            // The grade saved with the first post kept its session flag.
            Assert.True(CustomerGrade.SelectAllCustomerGrade(id).Single().CustomerGradeRel_Session);
            // The row lists them, each with its delete tick, which the script joins into the ...Delete fields.
            string Ticked(string shown, string list) => System.Text.RegularExpressions.Regex.Match(rows, shown + " حذف <input type=\"checkbox\" data-delete=\"" + list + "\" data-rel=\"(\\d+)\"").Groups[1].Value;
            // Each list's ticked ID goes in that list's Delete field, alongside a changed mobile.
            // Ticked reads the delete box's data-rel after the shown text, and gives an empty
            // string if nothing matches.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Teacher", "/Branch/Teacher/Register", "=Customer_ID", id.ToString(), "Customer_Mobile", "0912",   // a row saves as rendered
                "PhoneDelete", Ticked("093" + code, "Phone"), "HistoryDelete", Ticked("C" + code + " U", "History"), "GradeDelete", Ticked("G" + code + " " + date, "Grade"))));
            // The phone is gone.
            Assert.Empty(CustomerPhone.SelectAllCustomerPhone(id));
            // So is the education history.
            Assert.Empty(Pub_EducationHistory.SelectAllPub_EducationHistory(id));
            // And the grade.
            Assert.Empty(CustomerGrade.SelectAllCustomerGrade(id));
            // The RFID is saved for the first teacher.
            Assert.Contains("RFID ثبت شد", user.Send("/Branch/Teacher", "/Branch/Teacher/RFID/Register", "=Customer_ID", id.ToString(), "Customer_RFID", "R" + code));
            // The same RFID posted for the second teacher is refused with a message saying it
            // already belongs to someone.
            Assert.Contains("RFID قبلاً به", user.Post("/Branch/Teacher/RFID/Register", "Customer_ID", other.ToString(), "Customer_RFID", "R" + code, "returnUrl", "/Branch/Teacher"));
            string today = "<td>" + GlobalFunctions.PersianDate(DateTime.Now) + "</td>";   // the period's dates as rendered, its day's hours 00:00
            Assert.Contains("<option value=\"" + id + "\"", user.Get("/Branch/Teacher/Time/" + id));   // the page's ID is no customer group of the teachers' list
            // Registering a time period for the teacher returns a list with today's date.
            Assert.Contains(today, user.Send("/Branch/Teacher/Time/" + id, "/Time/Register", "TeacherTime_Teacher_Ref", id.ToString()));
            // The teacher has only this one period.
            long time = Sql("select TeacherTime_ID from Edu_TeacherTime where TeacherTime_Teacher_Ref = @p0", id);
            // Registering the period's details returns a row with 00:00.
            Assert.Contains("<td>00:00</td>", user.Send("/Branch/Teacher/Time/Details/" + time, "/Time/Details/Register"));
            // The period is deleted with the teacher list as return address.
            user.Get("/Branch/Teacher/Time/Delete/" + time + "?returnUrl=/Branch/Teacher");
            // Once deleted, today's date no longer appears on the teacher's time page.
            Assert.DoesNotContain(today, user.Get("/Branch/Teacher/Time/" + id));
            // The teacher delete takes the branch link's ID, not the customer's.
            long link = Sql("select CustomerBranchRel_ID from Pub_CustomerBranchRel where CustomerBranchRel_Customer_Ref = @p0", id);
            // The delete is made from the teacher list.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Teacher/Delete/" + link + "?returnUrl=/Branch/Teacher"));
        });

        /// <summary>
        /// A branch user is made for a staff member, with one permission position set, a department
        /// and a request type. A reused username is refused, and an edit of the mobile keeps the
        /// other fields. The department link is removed by its delete tick, then the user is
        /// deleted.
        /// </summary>
        [Fact]
        public void BranchKeepsItsUsers() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The new login's name is built from the signed-in user's, so it is unique to the run.
            string name = "u" + user.UserName;
            // The staff member is a teacher customer the new user is tied to.
            long staff = Customer(user, "p" + name, true);
            // A department is inserted directly for the company and branch.
            long department = Sql("insert into Pub_Department (Department_Company_Ref, Department_Branch_Ref, Department_Name) values (@p0, @p1, 'زبان') returning Department_ID", user.CompanyID, user.BranchID);
            // A request type is inserted directly for the company, not archived.
            long type = Sql("insert into Req_RequestType (RequestType_Company_Ref, RequestType_Name, RequestType_Archive) values (@p0, 'مرخصی', false) returning RequestType_ID", user.CompanyID);
            // The branch permission text is copied and one position changed, so the checks below
            // can tell it was saved as sent.
            var bits = SignedIn.BranchPermission.ToCharArray();
            // Index 852 counts from 0. The SQL check reads position 853 because substr counts from
            // 1.
            bits[852] = '1';
            // The boxes ticked, as the page's script joins them: the access text, a department and a request type.
            string[] form = { "UserName", name, "Password", "pass1234", "User_Customer_Ref", staff.ToString(), "User_FName", "Hamid", "User_LName", name, "UserBranchRel_Permission", new string(bits),
                "DepartmentList", "[{\"UserDepartmentRel_Department_Ref\":" + department + ",\"UserDepartmentRel_Branch_Ref\":" + user.BranchID + ",\"isNew\":true}]",
                "RequestList", "[{\"RequestTypeUserRel_RequestType_Ref\":" + type + ",\"RequestTypeUserRel_Branch_Ref\":" + user.BranchID + ",\"isNew\":true}]" };
            // The form posts the new user with its department and request lists as JSON.
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Branch/Users", "/Branch/Users/Register", form));
            // The users list shows the new user, with the staff member selected in its edit form.
            Assert.Contains("<option value=\"" + staff + "\" selected=\"selected\">", user.Get("/Branch/Users"));   // listed, its personnel in its edit form
            // The same username again is refused.
            Assert.Contains("کاربر با نام کاربری انتخاب شده در سیستم موجود است", user.Send("/Branch/Users", "/Branch/Users/Register", form));
            // The user's last name is unique to the run, so this finds the new user.
            long id = Sql("select User_ID from Pub_User where User_LName = @p0", name);
            // Only the mobile is sent on the edit.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Users", "/Branch/Users/Register", "=User_ID", id.ToString(), "User_Mobile", "0912")));
            // The first name given at registration is still there beside the new mobile.
            Assert.Equal(1, Sql("select count(*) from Pub_User where User_ID = @p0 and User_Mobile = '0912' and User_FName = 'Hamid'", id));
            // The request type link was saved for the user.
            Assert.Equal(1, Sql("select count(*) from Req_RequestTypeUserRel where RequestTypeUserRel_User_Ref = @p0 and RequestTypeUserRel_RequestType_Ref = @p1", id, type));
            // The saved permission text holds 1 at the changed position.
            Assert.Equal(1, Sql("select count(*) from Pub_UserBranchRel where UserBranchRel_User_Ref = @p0 and substr(UserBranchRel_Permission, 853, 1) = '1'", id));
            // The department link's ID, used for the rendered tick and the delete.
            long rel = Sql("select UserDepartmentRel_ID from Pub_UserDepartmentRel where UserDepartmentRel_User_Ref = @p0 and UserDepartmentRel_Department_Ref = @p1", id, department);
            // The users page renders that link's box ticked.
            Assert.Matches("data-list=\"Department\" data-rel=\"" + rel + "\"[^>]*checked", user.Get("/Branch/Users"));
            // Sending the link's ID in DepartmentDelete drops it.
            user.Send("/Branch/Users", "/Branch/Users/Register", "=User_ID", id.ToString(), "DepartmentDelete", rel.ToString());   // the box unticked
            // No department links are left for the user.
            Assert.Equal(0, Sql("select count(*) from Pub_UserDepartmentRel where UserDepartmentRel_User_Ref = @p0", id));
            // The user is deleted from the list.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/Users/Delete/" + id + "?returnUrl=/Branch/Users")));
        });
        /// <summary>
        /// Two dues of 300000 are saved for a 900000 registration. Paying the earlier due with a
        /// penalty is refused until a payment type is given. The paid due then leaves a payment of
        /// 300000 marked as due, with the penalty kept on the due.
        /// </summary>
        [Fact]
        public void BranchSetsARegistrationsPaymentDues() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The registration's fee is 900000.
            var registration = Registration(user, 900000);
            // Dues carry the term, read here from the registration's class.
            long term = Sql("select Class_Term_Ref from Edu_Class where Class_ID = @p0", registration.Registration_Class_Ref);
            // due collects the rows, each with a leading comma.
            string due = "";
            // For each Persian date the converted date's milliseconds since the Unix epoch are
            // written as /Date(ms)/.
            foreach (string date in new[] { "1403/02/28", "1403/03/28" })   // two rows, as the form's script joins them: the Persian date as that day's /Date(ms)/
                due += ",{\"PaymentDue_ID\":0,\"PaymentDue_Term_Ref\":" + term + ",\"PaymentDue_Registration_Ref\":" + registration.Registration_ID + ",\"PaymentDue_Customer_Ref\":" + registration.Registration_Student_Ref
                    + ",\"PaymentDue_Amount\":300000,\"PaymentDue_Date\":\"/Date(" + (long)(GlobalFunctions.ConvertPersianDate(date) - new DateTime(1970, 1, 1)).TotalMilliseconds + ")/\"}";
            // back is both the page the dues are sent from and the return address of the delete.
            string back = "/Branch/PaymentDue/" + registration.Registration_ID;
            // Substring(1) drops the first row's leading comma, so the list is valid JSON.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send(back, "/Branch/PaymentDue/Register", "PaymentDueList", "[" + due.Substring(1) + "]")));
            // The dues list shows both Persian dates.
            string dues = user.Get("/Branch/PaymentDue/Data/" + registration.Registration_ID);
            Assert.True(dues.Contains("<td>1403/02/28</td>") && dues.Contains("<td>1403/03/28</td>"), dues);
            // Ordered by date, the first row is the earlier due.
            long id = Sql("select PaymentDue_ID from Csh_PaymentDue where PaymentDue_Registration_Ref = @p0 order by PaymentDue_Date", registration.Registration_ID);
            // pay posts the due's ID with a penalty of 15000.
            string[] pay = { "=PaymentDue_ID", id.ToString(), "PaymentDue_Penalty", "15000" };
            // With no payment type the page answers that credit is not enough; the student holds
            // none.
            Assert.Equal("اعتبار کافی نیست", Said(user.Send(back, "/Branch/PaymentDue/Payment", pay)));
            // A payment type is added for the company.
            Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false)", user.CompanyID);
            // The last of the company's non-archived payment types is taken as the one just
            // inserted.
            string type = Pub_PaymentType.SelectAllPub_PaymentType(user.CompanyID, false).Last().PaymentType_ID.ToString();
            // The same fields plus the type and a new cash box save.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send(back, "/Branch/PaymentDue/Payment", pay.Concat(new[] { "Cash_PaymentType_Ref", type, "Cash_Account_Ref", CashBox(user, "صندوق " + user.UserName).ToString() }).ToArray())));
            // The penalty was stored on the due.
            Assert.Equal(15000, Sql("select PaymentDue_Penalty from Csh_PaymentDue where PaymentDue_ID = @p0", id));
            // The due payment carries the due's 300000, without the 15000 penalty.
            Assert.Equal(300000, Sql("select Payment_Price from Csh_Payment where Payment_Registration_Ref = @p0 and Payment_IsDue", registration.Registration_ID));
            // The due is deleted from its own page.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/PaymentDue/Delete/" + id + "?returnUrl=" + back)));
        });

        /// <summary>
        /// A 900000 registration takes a 100000 discount of one type, and that type is refused a
        /// second time. A second type is refused above what is left of the fee and saved at exactly
        /// what is left. Deleting it leaves one discount.
        /// </summary>
        [Fact]
        public void ARegistrationTakesEachDiscountOnceAndWithinItsFee() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The registration's fee is 900000.
            var registration = Registration(user, 900000);
            // The first discount type belongs to the branch and is active.
            var type = new Pub_DiscountType { DiscountType_Company_Ref = user.CompanyID, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "خانواده " + user.UserName, DiscountType_Active = true };
            // Inserted through its class so that its ID comes back on the object.
            Pub_DiscountType.InsertPub_DiscountType(ref type);
            // other is a company type with no branch, inserted directly.
            string id = registration.Registration_ID.ToString(), other = Sql("insert into Pub_DiscountType (DiscountType_Company_Ref, DiscountType_Name) values (@p0, 'ویژه') returning DiscountType_ID", user.CompanyID).ToString();
            // 100000 off the fee leaves 800000 for further discounts.
            Assert.Equal("تخفیف ثبت شد.", Said(user.Send("/Branch/Salary/" + id, "/Branch/Salary/Discount/Register", "RegistrationDiscount_DiscountType_Ref", type.DiscountType_ID.ToString(), "RegistrationDiscount_Value", "100000")));
            // The registration's data page lists the discount's type.
            Assert.Contains("خانواده " + user.UserName, user.Get("/Branch/Salary/Data/" + id));
            // The same type a second time is refused, even for 1.
            Assert.Equal("امکان ثبت تخفیف وجود ندارد", Said(user.Post("/Branch/Salary/Discount/Register", "RegistrationDiscount_Registration_Ref", id, "RegistrationDiscount_DiscountType_Ref", type.DiscountType_ID.ToString(), "RegistrationDiscount_Value", "1")));
            // 100000 plus 800001 is 900001, one over the fee, so it is refused.
            Assert.Equal("امکان ثبت تخفیف وجود ندارد", Said(user.Post("/Branch/Salary/Discount/Register", "RegistrationDiscount_Registration_Ref", id, "RegistrationDiscount_DiscountType_Ref", other, "RegistrationDiscount_Value", "800001")));
            // 100000 plus 800000 equals the fee, which is accepted.
            Assert.Equal("تخفیف ثبت شد.", Said(user.Post("/Branch/Salary/Discount/Register", "RegistrationDiscount_Registration_Ref", id, "RegistrationDiscount_DiscountType_Ref", other, "RegistrationDiscount_Value", "800000")));
            // Found by its value, the second discount is the one deleted next.
            long discount = Sql("select RegistrationDiscount_ID from Edu_RegistrationDiscount where RegistrationDiscount_Registration_Ref = @p0 and RegistrationDiscount_Value = 800000", registration.Registration_ID);
            // The delete takes the registration's ID as its return.
            Assert.Equal("تخفیف حذف شد.", Said(user.Get("/Branch/Salary/Discount/Delete/" + discount + "?Registration_ID=" + id)));
            // Only the first discount remains.
            Assert.Equal(1, Sql("select count(*) from Edu_RegistrationDiscount where RegistrationDiscount_Registration_Ref = @p0", registration.Registration_ID));
        });
        /// <summary>
        /// Each case gives the premium kind, the lines' begin and end times and the expected
        /// days/hours/minutes. Kind 1 from 08:00 to 10:30 counts 2 hours 30 minutes. Kind 2 with no
        /// times counts the 5 days the lines span.
        /// </summary>
        [Theory, InlineData("1", "08:00", "10:30", "0/2/30"), InlineData("2", "00:00", "00:00", "5/0/0")]
        public void PremiumsCountHoursOrDays(string type, string begin, string end, string counted) => SignedIn.Run(a =>
        {
            // The new branch's start day is set below.
            var user = SignedIn.As("Branch");
            // Two teachers get identical lines.
            long staff = Customer(user, user.UserName, true), other = Customer(user, "دیگری " + user.UserName, true);
            // The branch's pay start day is 1 for the first part; the end of the test sets it
            // again.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // The premium type belongs to the branch and is inserted directly.
            long premiumType = Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Branch_Ref, PremiumType_Name, PremiumType_Operation, PremiumType_Kind, PremiumType_IsPay) values (@p0, @p1, 'اضافه کار', 1, 0, false) returning PremiumType_ID", user.CompanyID, user.BranchID);
            // The two staff rows with a price, as the form's script joins them: 1403/02/01 to 1403/02/05 as /Date(ms)/.
            string line = ",\"PersonelPremiumDtl_FromDate\":\"/Date(1713571200000)/\",\"PersonelPremiumDtl_ToDate\":\"/Date(1713916800000)/\",\"PersonelPremiumDtl_BeginTime\":\"" + a[1] + "\",\"PersonelPremiumDtl_EndTime\":\"" + a[2] + "\",\"PersonelPremiumDtl_Price\":50000}";
            // The two rows share the line text and differ only in the customer.
            string details = "[{\"isNew\":true,\"PersonelPremiumDtl_ID\":0,\"PersonelPremiumDtl_Customer_Ref\":" + staff + line + ",{\"isNew\":true,\"PersonelPremiumDtl_ID\":0,\"PersonelPremiumDtl_Customer_Ref\":" + other + line + "]";
            // The premium is saved with the case's kind and dated 1403/02/01.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/PersonelPremium", "/Branch/PersonelPremium/Register", "PersonelPremium_PremiumType_Ref", premiumType.ToString(), "PersonelPremium_Type", a[0],
                "PersonelPremium_Name", "پاداش " + user.UserName, "PersonelPremium_Date", "1403/02/01", "DetailsList", details)));
            // With a period covering the year, the premium is listed and its type selected in its
            // edit form.
            Assert.Contains("<option value=\"" + premiumType + "\" selected=\"selected\">", user.Get("/Branch/PersonelPremium?FromDate=1403/01/01&ToDate=1403/12/29"));   // listed, its type in its edit form
            // A period starting after the premium's date leaves it out.
            Assert.DoesNotContain("<option value=\"" + premiumType + "\" selected=\"selected\">", user.Get("/Branch/PersonelPremium?FromDate=1403/03/01&ToDate=1403/12/29"));   // dated before the dates
            // The branch has only this premium.
            long premium = Sql("select PersonelPremium_ID from Pay_PersonelPremium where PersonelPremium_Branch_Ref = @p0", user.BranchID);
            // Its saved lines, one for each teacher.
            var lines = PersonelPremiumDetails.SelectAllPersonelPremiumDetails(premium);
            // Each line's day, hour and minute are joined with slashes, and both lines must match
            // the case, e.g. 0/2/30 for 08:00 to 10:30.
            Assert.Equal(new[] { a[3], a[3] }, lines.Select(x => x.PersonelPremiumDtl_Day + "/" + x.PersonelPremiumDtl_Hour + "/" + x.PersonelPremiumDtl_Minute));
            // The delete is refused while lines exist, and the message names the line table.
            Assert.Contains("Pay_PersonelPremiumDtl", Said(user.Get("/Branch/PersonelPremium/Delete/" + premium + "?returnUrl=/Branch/PersonelPremium")));
            // The lines' IDs are joined with commas, e.g. "41,42".
            user.Send("/Branch/PersonelPremium?FromDate=1403/01/01&ToDate=1403/12/29", "/Branch/PersonelPremium/Register", "=PersonelPremium_ID", premium.ToString(),
                "DetailsDelete", string.Join(",", lines.Select(x => x.PersonelPremiumDtl_ID)));   // the edit row's lines, each ticked for deletion
            // With no lines left, the premium deletes.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/PersonelPremium/Delete/" + premium + "?returnUrl=/Branch/PersonelPremium")));
            // The page's default period starts on the branch's start day of this Persian month, or of the one before while
            // today's Persian day is short of it: a start day the Gregorian day of month puts on the other side of today.
            var pc = new System.Globalization.PersianCalendar();
            // start is the larger of the Persian and the Gregorian day of the month, so it is
            // never before today's Persian day. Persian day 10 with Gregorian day 29 gives 29,
            // after today; Persian day 25 with Gregorian day 14 gives 25, today itself.
            int today = pc.GetDayOfMonth(DateTime.Now), start = Math.Max(today, DateTime.Now.Day);
            // The branch's start day becomes that value, so the page's default period depends on
            // it.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = @p1 where Branch_ID = @p0", user.BranchID, start);
            // A start after today's Persian day puts the period's start in the previous Persian
            // month; an equal one keeps it in this month.
            DateTime month = today < start ? pc.AddMonths(DateTime.Now, -1) : DateTime.Now;
            // The date is written yyyy/MM/dd with the day cut to the month's length, so a start of
            // 31 in a 30-day month gives day 30.
            string from = pc.GetYear(month).ToString("0000") + "/" + pc.GetMonth(month).ToString("00") + "/" + Math.Min(start, pc.GetDaysInMonth(pc.GetYear(month), pc.GetMonth(month))).ToString("00");
            // The page's FromDate box holds that date.
            Assert.Contains("name=\"FromDate\" value=\"" + from + "\"", user.Get("/Branch/PersonelPremium"));
        }, type, begin, end, counted);
        /// <summary>
        /// Statement lines of 5000000 and 500000, plus a premium line of 50000, give a pay of
        /// 4550000. Another branch's user is refused the statement's lines and the premium.
        /// </summary>
        [Fact]
        public void PayIsTheStatementAndPremiumsOfThePeriod() => SignedIn.Run(() =>
        {
            // The staff member's pay is worked out from this branch's rows only.
            var user = SignedIn.As("Branch");
            // A teacher customer to pay.
            long staff = Customer(user, user.UserName, true);
            // The pay period starts on the first of the Persian month.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // basic is a company type with Effect 0 and Kind 1.
            long basic = Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Name, PremiumType_Effect, PremiumType_Kind) values (@p0, 'پایه', 0, 1) returning PremiumType_ID", user.CompanyID);
            // loan has Effect 1, and the pay below comes out with it taken off.
            long loan = Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Name, PremiumType_Effect, PremiumType_Kind) values (@p0, 'وام', 1, 1) returning PremiumType_ID", user.CompanyID);
            // items adds a line of each type.
            string page = "/Branch/Statement?ID=" + staff, items = "[{\"isNew\":true,\"StatementDtl_PremiumType_Ref\":" + basic + ",\"StatementDtl_Payment\":4000000},{\"isNew\":true,\"StatementDtl_PremiumType_Ref\":" + loan + ",\"StatementDtl_Payment\":500000}]";
            // The reply has a box for the loan type.
            Assert.Contains("data-type=\"" + loan + "\"", user.Send(page, "/Branch/Statement/Register", "Statement_Number", "1", "Statement_FromDate", "1403/01/01", "Statement_ToDate", "1403/12/29", "DetailsList", items));   // a box per premium type, as the form's script joins them
            // Only the basic line is looked up by its type.
            long statement = Sql("select Statement_ID from Pay_Statement where Statement_Customer_Ref = @p0", staff), line = Sql("select StatementDtl_ID from Pay_StatementDtl where StatementDtl_Statement_Ref = @p0 and StatementDtl_PremiumType_Ref = @p1", statement, basic);
            // The loan line's ID is taken as one past the basic line's. Both lines are sent as
            // existing, with the basic raised to 5000000.
            items = "[{\"isNew\":false,\"StatementDtl_ID\":" + line + ",\"StatementDtl_Payment\":5000000},{\"isNew\":false,\"StatementDtl_ID\":" + (line + 1) + ",\"StatementDtl_Payment\":500000}]";   // the edit row's own lines
            // The statement saves with its lines edited.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send(page, "/Branch/Statement/Register", "=Statement_ID", statement.ToString(), "DetailsList", items)));
            var other = SignedIn.As("Branch");   // another branch's user reads neither the statement's lines nor the premium's, and neither deletes nor changes the premium
            // The owner sees 5000000 on the statement details.
            Assert.Contains("5000000", user.Get("/Branch/Statement/Details/" + statement));
            // The other branch's user is refused them.
            Assert.Contains("دسترسی مجاز نیست", other.Get("/Branch/Statement/Details/" + statement));
            // A premium of the basic type, dated within the period, is inserted for the branch.
            long premium = Sql("insert into Pay_PersonelPremium (PersonelPremium_Branch_Ref, PersonelPremium_PremiumType_Ref, PersonelPremium_Name, PersonelPremium_Date) values (@p0, @p1, 'پاداش', '2024-04-25') returning PersonelPremium_ID", user.BranchID, basic);
            // The other user is refused its delete.
            Assert.Contains("دسترسی مجاز نیست", other.Get("/Branch/PersonelPremium/Delete/" + premium + "?returnUrl=/Branch/PersonelPremium"));
            // The premium gets a 50000 line for the staff member.
            Sql("insert into Pay_PersonelPremiumDtl (PersonelPremiumDtl_PersonelPremium_Ref, PersonelPremiumDtl_Customer_Ref, PersonelPremiumDtl_Price) values (@p0, @p1, 50000)", premium, staff);
            // The other user is refused an edit.
            Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/PersonelPremium/Register", "PersonelPremium_ID", premium.ToString(), "PersonelPremium_PremiumType_Ref", basic.ToString(), "PersonelPremium_Date", "1403/02/05", "returnUrl", "/Branch/PersonelPremium"));
            // The details page shows the other user no line price.
            Assert.DoesNotContain("50000", other.Get("/Branch/PersonelPremium/Details/" + premium));
            // Pay is worked out for 1403/02/01 to 1403/03/01.
            Assert.Equal("حقوق محاسبه شد.", Said(user.Send("/Branch/PersonelPayment", "/Branch/PersonelPayment/Register", "PersonelPayment_Customer_Ref", staff.ToString(), "PersonelPayment_FromDate", "1403/02/01", "PersonelPayment_ToDate", "1403/03/01")));
            // The staff member has only this one pay row.
            long pay = Sql("select PersonelPayments_ID from Pay_PersonelPayments where PersonelPayments_Customer_Ref = @p0", staff);
            // 5000000 minus 500000 plus 50000 is 4550000.
            Assert.Equal(4550000, Sql("select PersonelPayments_PricePayding from Pay_PersonelPayments where PersonelPayments_ID = @p0", pay));
            // The year's list shows the staff member's name in its own cell.
            Assert.Contains("<td>" + user.UserName + "</td>", user.Send("/Branch/PersonelPayment", "", "FromDate", "1403/01/01", "ToDate", "1403/12/29"));   // the filter as rendered: every person, every group
            // The pay row is deleted from the list.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/PersonelPayment/Delete/" + pay + "?returnUrl=/Branch/PersonelPayment")));
        });
        /// <summary>
        /// A teacher's premium is paid once in cash at 700000 and once at 90000 into credit.
        /// Deleting the payments removes the credit and the premium line.
        /// </summary>
        [Fact]
        public void BranchPaysATeachersPremium() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The pay period starts on day 1.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // A payment type for the company with kind 0.
            long type = Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Kind, PaymentType_Archive) values (@p0, 'نقد', 3, 0, false) returning PaymentType_ID", user.CompanyID);
            // The premium type carries type code 7, which the form also sends.
            long premiumType = Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Name, PremiumType_TypeCode) values (@p0, 'حق التدریس', 7) returning PremiumType_ID", user.CompanyID);
            // A cash box and a teacher.
            long box = CashBox(user, "صندوق " + user.UserName), teacher = Customer(user, user.UserName, true);
            // In pay, index 1 is the price and index 5 the payment type's ID.
            string[] pay = { "Payment_Price", "700000", "Cash_Customer_Ref", teacher.ToString(), "Cash_PaymentType_Ref", type.ToString(), "PremiumType_ID", premiumType.ToString(), "PremiumType_TypeCode", "7", "PersonelPremium_Name", "حق التدریس", "Cash_Account_Ref", box.ToString() };
            // The cash payment also writes a premium line for the teacher at the paid price, as
            // the check further down shows.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send("/Branch/TeacherPayment", "/Branch/TeacherPayment/Register", pay)));
            pay[1] = "90000"; pay[5] = "0";   // paid into the teacher's credit
            // The second payment saves the same way.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send("/Branch/TeacherPayment", "/Branch/TeacherPayment/Register", pay)));
            // Only the second payment reached credit: 90000.
            Assert.Equal(90000, Csh_Credit.fncGetCustomerCredit(teacher, user.BranchID));
            string list = user.Get("/Branch/TeacherPayment?CustomerID=" + teacher);
            // The teacher's list shows both amounts.
            Assert.True(list.Contains("<td>700000</td>") && list.Contains("<td>90000</td>"), list);
            // The credit payment is deleted first, found by its credit reference.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/TeacherPayment/Delete/" + Sql("select Payment_ID from Csh_Payment where Payment_Customer_Ref = @p0 and Payment_Credit_Ref is not null", teacher) + "?returnUrl=/Branch/TeacherPayment")));
            // The remaining payment is the one with a cash reference.
            long payment = Sql("select Payment_ID from Csh_Payment where Payment_Customer_Ref = @p0 and Payment_Cash_Ref is not null", teacher);
            // Its premium line holds the 700000.
            Assert.Equal(700000, Sql("select d.PersonelPremiumDtl_Price from Csh_Payment p join Pay_PersonelPremiumDtl d on d.PersonelPremiumDtl_ID = p.Payment_PersonelPremiumDtl_Ref where p.Payment_ID = @p0", payment));
            // The cash payment is deleted too.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/TeacherPayment/Delete/" + payment + "?returnUrl=/Branch/TeacherPayment")));
            // Deleting the cash payment took its premium line with it, so the teacher has none.
            Assert.Equal(0, Sql("select count(*) from Pay_PersonelPremiumDtl where PersonelPremiumDtl_Customer_Ref = @p0", teacher));
        });
        /// <summary>
        /// Two classes' work is registered as one premium. Their minutes add up to whole hours, and
        /// three premium lines result, one each for price, sessions and hours.
        /// </summary>
        [Fact]
        public void TeachersWorkIsPaidAsPriceSessionsAndHours() => SignedIn.Run(() =>
        {
            // Teacher work counts in this branch.
            var user = SignedIn.As("Branch");
            // The pay period starts on day 1.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // Each of the three type codes is inserted only if the company lacks it, so reruns add
            // no duplicates.
            foreach (int code in new[] { 11, 29, 30 })
                Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Name, PremiumType_TypeCode) select @p0, 'آموزانه', @p1 where not exists (select 1 from Pay_PremiumType where PremiumType_Company_Ref = @p0 and PremiumType_TypeCode = @p1)", user.CompanyID, code);
            // A teacher.
            long teacher = Customer(user, user.UserName, true);
            // work collects the rows, each with a leading comma.
            string work = "";
            // Each row string finishes one TeacherWork object with its sessions, minutes and pay
            // price.
            foreach (string row in new[] { "4,\"TeacherWork_Minute\":390,\"TeacherWork_PayPrice\":800000}", "2,\"TeacherWork_Minute\":90,\"TeacherWork_PayPrice\":200000}" })   // two class rows, as the form's script joins them
            {
                // Each pass makes a new registration and so a new class.
                long cls = Registration(user, 900000).Registration_Class_Ref;
                // The teacher is put on each class at 200000.
                Sql("insert into Edu_ClassTeacherRel (ClassTeacherRel_Class_Ref, ClassTeacherRel_Teacher_Ref, ClassTeacherRel_Payment, ClassTeacherRel_PaymentType) values (@p0, @p1, 200000, 2)", cls, teacher);
                // IDs are 1 then 2, because work is empty on the first pass.
                work += ",{\"TeacherWork_ID\":" + (work.Length == 0 ? 1 : 2) + ",\"TeacherWork_Teacher_Ref\":" + teacher + ",\"TeacherWork_Class_Ref\":" + cls + ",\"TeacherWork_SessionCount\":" + row;
            }
            // The total is 800000 plus 200000, i.e. 1000000.
            Assert.Equal("آموزانه ثبت شد.", Said(user.Send("/Branch/TeacherWork?CustomerID=" + teacher, "/Branch/TeacherWork/Register", "=PersonelPremiumDtl_Customer_Ref", teacher.ToString(), "TeacherWorkList", "[" + work.Substring(1) + "]", "TotalPrice", "1000000",
                "PersonelPremium_Name", "آموزانه", "PersonelPremiumDtl_Date", "1403/02/10")));
            // The first class's 390 minutes are stored as 6 hours 30. The next check expects three
            // lines: the price 1000000, the sessions 4+2=6, and the hours 390+90=480 minutes, i.e.
            // 8:00.
            Assert.Equal(1, Sql("select count(*) from Pay_TeacherWork where TeacherWork_Teacher_Ref = @p0 and TeacherWork_Hour = 6 and TeacherWork_Minute = 30", teacher));
            // The price, the sessions and the hours of both classes, each a premium line of its own type.
            Assert.Equal(3, Sql("select count(distinct m.PersonelPremium_PremiumType_Ref) from Pay_PersonelPremiumDtl d join Pay_PersonelPremium m on m.PersonelPremium_ID = d.PersonelPremiumDtl_PersonelPremium_Ref"
                + " where d.PersonelPremiumDtl_Customer_Ref = @p0 and ((d.PersonelPremiumDtl_Price = 1000000 and d.PersonelPremiumDtl_Hour = 0) or d.PersonelPremiumDtl_Price = 6"
                + " or (d.PersonelPremiumDtl_Price = 0 and d.PersonelPremiumDtl_Hour = 8 and d.PersonelPremiumDtl_Minute = 0))", teacher));
        });
        /// <summary>
        /// A book with stock checking and a pen are sold to a customer. The sale is refused until a
        /// purchase brings the books in. It is then paid partly in cash and partly from credit, its
        /// payments and lines are removed, and the sale is deleted.
        /// </summary>
        [Fact]
        public void InvoicesSellOnlyWhatTheStorageHolds() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The storage belongs to the branch.
            long storage = Sql("insert into Str_Storage (Storage_Company_Ref, Storage_Branch_Ref, Storage_Name) values (@p0, @p1, @p2) returning Storage_ID", user.CompanyID, user.BranchID, "انبار " + user.UserName);
            // Only the book has stock checking; the pen comes from Stuff without it.
            var stuff = new Str_Stuff { Stuff_Company_Ref = user.CompanyID, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "کتاب " + user.UserName, Stuff_Code = user.UserName, Stuff_CheckStock = true, Stuff_SaleAmount = 250000 };
            // The book's ID comes back on the object.
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // pen, customer and the cash box.
            long pen = Stuff(user), customer = Customer(user, user.UserName), cash = CashBox(user, "صندوق " + user.UserName);
            // The cash payment type used in the sale's payment row.
            long type = Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false) returning PaymentType_ID", user.CompanyID);
            // The branch's tax is 9.
            Sql("update Pub_Branch set Branch_Tax = 9 where Branch_ID = @p0", user.BranchID);
            string sale = user.Get("/Branch/Invoice/Sale");
            // The sale page passes the branch's tax of 9 to its script.
            Assert.Contains("DocumentDtl_AddedTax: 9", sale);
            // The page offers the pen.
            Assert.Contains("data-s=\"" + pen + "\"", sale);
            // The lines as the form's script builds them from the stuff rows' count and price boxes (2 books, a pen at 50000), with the form's storage and the branch's tax.
            string line = "{\"isNew\":true,\"DocumentDtl_Stuff_Ref\":{0},\"DocumentDtl_Storage_Ref\":" + storage + ",\"DocumentDtl_Count\":{1},\"DocumentDtl_UnitPrice\":{2},\"DocumentDtl_AddedTax\":9,\"Stuff_Name\":\"کتاب " + user.UserName + "\"}";
            // The line template's {0}, {1} and {2} become the stuff ID, the count and the price: 2
            // books at 250000 and 1 pen at 50000.
            string[] invoice = { "Document_Customer_Ref", customer.ToString(), "Document_Date", "1403/02/10", "DetailsList", "[" + line.Replace("{0}", stuff.Stuff_ID.ToString()).Replace("{1}", "2").Replace("{2}", "250000") + "," + line.Replace("{0}", pen.ToString()).Replace("{1}", "1").Replace("{2}", "50000") + "]" };
            // Nothing has been bought yet, so the 2 books can't be sold, and the refusal names the
            // book.
            Assert.Equal("موجودی کتاب " + user.UserName + " کافی نیست", Said(user.Send("/Branch/Invoice/Sale", "/Branch/Invoice/Register", invoice)));
            // The same lines are sent as a purchase, with only the book's count 2 raised to 5.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Invoice/Purchase", "/Branch/Invoice/Register", invoice.Select(x => x.Replace("\"DocumentDtl_Count\":2", "\"DocumentDtl_Count\":5")).ToArray())));
            // The sale paid 200000 in cash from the form's payment row (type, cash box, amount), as its script builds PaymentList.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Invoice/Sale", "/Branch/Invoice/Register", invoice.Concat(new[] { "PaymentList", "[{\"Payment_Price\":200000,\"Payment_Date\":\"/Date("
                + DateTimeOffset.Now.ToUnixTimeMilliseconds() + ")/\",\"Payment_Kind\":1,\"Cash_PaymentType_Ref\":" + type + ",\"Cash_Account_Ref\":" + cash + ",\"Cash_Department_Ref\":null,\"Cash_Term_Ref\":null}]" }).ToArray())));
            // 5 bought minus 2 sold leaves 3 books in the storage for the user's year.
            Assert.Equal(3, Str_Stuff.fncGetStuffCount(stuff.Stuff_ID, storage, user.YearID));
            // The storage appears in the branch's storage combo box.
            Assert.Contains("انبار " + user.UserName, user.Get("/Branch/Storage/ComboBox"));
            // Each kind numbered on from its own last number: the purchase (9) 1, the sale (3) 1; both listed.
            Assert.Equal(11, Sql("select string_agg(Document_Number::text, '' order by Document_ID) from Str_Document where Document_Branch_Ref = @p0", user.BranchID));
            // The invoice list.
            string list = user.Get("/Branch/Invoice");
            // It carries both document kinds, 9 and 3.
            Assert.True(list.Contains("name=\"Document_DocumentKind_Ref\" value=\"9\"") && list.Contains("name=\"Document_DocumentKind_Ref\" value=\"3\""), list);
            // Document kind 0 is the sale.
            long document = Sql("select Document_ID from Str_Document where Document_Branch_Ref = @p0 and Document_Kind = 0", user.BranchID);
            // The sale's detail page lists the book.
            string lines = user.Get("/Branch/Invoice/Detail/" + document);
            Assert.Contains("کتاب " + user.UserName, lines);
            Assert.Contains("<td>545000</td>", lines);   // 2 × 250000 with 9% added tax, a whole amount
            // Its printout, from its page: the viewer of the invoice's report, the default one or the branch's own.
            var report = new Pub_Report { Report_Company_Ref = user.CompanyID, Report_Branch_Ref = user.BranchID, Report_Name = "فاکتور " + user.UserName, Report_File = "/BStimul/Invoice.mrt", Report_ForBranch = true, Report_Language = "fa" };
            // A branch report for invoices is inserted, so the update page offers it beside the
            // default.
            Pub_Report.InsertPub_Report(ref report);
            // The sale's update page.
            string page = user.Get("/Branch/Invoice/Update/" + document);
            // The default print link.
            Assert.Contains("href=\"/BStimul/Invoice/" + document + "\"", page);
            // The branch report's link, keeping the report's ID.
            Assert.Contains("href=\"/BStimul/Invoice/" + document + "?ReportID=" + report.Report_ID + "\"", page);
            // The viewer page embeds the report's address with the document and report IDs.
            Assert.Contains("src=\"/BStimul/GetInvoiceReport/" + document + "?ReportID=" + report.Report_ID + "\"", user.Get("/BStimul/Invoice/" + document + "?ReportID=" + report.Report_ID));
            // The default printout.
            string printout = user.Get("/BStimul/GetInvoiceReport/" + document);
            // It prints both lines.
            Assert.Contains("SelectAllDocumentDetails: 2", printout);
            // The printout is titled as a sale invoice.
            Assert.Contains("InvoiceTitle: فاکتور فروش", printout);   // the kind's name
            // Then paid from the customer's credit (as the payment page starts); the list shows final, remaining and paid.
            Sql("insert into Csh_Credit (Credit_Branch_Ref, Credit_Customer_Ref, Credit_Year_Ref, Credit_Price, Credit_Date) values (@p0, @p1, @p2, 1000000, now())", user.BranchID, customer, user.YearID);
            // The payment page for the sale.
            string pay = "/Branch/Invoice/Payment/" + document;
            // 300000 is paid with no type, which the credit checks below show came from credit.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(pay, "/Payment/Register", "Payment_Price", "300000")));
            // 1000000 minus 300000 leaves 700000.
            Assert.Equal(700000m, Csh_Credit.fncGetCustomerCredit(customer, user.BranchID));
            // credits is the customer's credit list; box is the cash box's document list.
            string credits = "/Branch/Credit?CustomerID=" + customer, box = "/Branch/Document/Cash?ReportType=2&AccountID=" + cash;
            // The credit list shows the -300000.
            Assert.Contains("-300000", user.Get(credits));
            // A delete link on the box's list means a document sits there.
            Assert.Contains("/Branch/Document/Delete/", user.Get(box));   // the sale's cash in the cash box
            // Final 599500 is 550000 plus 9% tax (49500). Paid is 200000 in cash plus 300000 from
            // credit, i.e. 500000, leaving 99500.
            Assert.Matches(@"<td>599500</td>\s*<td>99500</td>\s*<td>500000</td>", user.Get("/Branch/Invoice"));
            // The cash payment edited on its row (200000 → 250000): its amount, the paid and the remaining follow.
            string paid = Sql("select Payment_ID from Csh_Payment where Payment_Document_Ref = @p0 and Payment_Cash_Ref is not null", document).ToString();
            // The cash payment goes from 200000 to 250000.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(pay, "/Payment/Register", "=Payment_ID", paid, "Payment_Price", "250000")));
            // Paid is now 550000, leaving 49500.
            Assert.Matches(@"<td>599500</td>\s*<td>49500</td>\s*<td>550000</td>", user.Get("/Branch/Invoice"));
            // The invoice is refused deletion while it has payments and lines, and the message
            // starts with the two tables.
            Assert.StartsWith("امکان حذف وجود ندارد:Csh_Payment - Str_DocumentDtl", Said(user.Get("/Branch/Invoice/Delete/" + document + "?returnUrl=/Branch/Invoice")));
            // Two payments and two lines, so two passes each remove the highest payment and line
            // IDs left.
            for (int i = 0; i < 2; i++)
            {
                // The newest payment still on the invoice is deleted.
                Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/Invoice/Payment/Delete/" + Sql("select max(Payment_ID) from Csh_Payment where Payment_Document_Ref = @p0", document) + "?returnUrl=" + pay)));
                // The newest line is deleted, the first time with a return address.
                Assert.Equal("کالا حذف شد.", Said(user.Get("/Branch/Invoice/Detail/Delete/" + Sql("select max(DocumentDtl_ID) from Str_DocumentDtl where DocumentDtl_Document_Ref = @p0", document) + (i == 0 ? "?returnUrl=/Branch/Invoice" : ""))));   // the second without a returnUrl
            }
            // The payments' credit and cash went with them: the credit as it was, the cash box empty.
            Assert.DoesNotContain("-300000", user.Get(credits));
            // The credit is back to 1000000.
            Assert.Equal(1000000m, Csh_Credit.fncGetCustomerCredit(customer, user.BranchID));
            // The box's list has no document left.
            Assert.DoesNotContain("/Branch/Document/Delete/", user.Get(box));
            // With no payments or lines, the invoice deletes.
            Assert.Equal("اطلاعات حذف شد", Said(user.Get("/Branch/Invoice/Delete/" + document + "?returnUrl=/Branch/Invoice")));
        });
        /// <summary>
        /// A cheque is received into a bank account, a picture of a disallowed kind is refused, and
        /// a work-book row moves the cheque on. The document is refused deletion while that row
        /// exists.
        /// </summary>
        [Fact]
        public void ABankDocumentKeepsItsWorkBookRows() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A cheque payment type for the company.
            Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'چک', 1, false)", user.CompanyID);
            // The bank is posted straight to its register address with ID 0.
            user.Post("/Branch/Bank/Register", "Bank_ID", "0", "Bank_Name", "ملت");
            // The branch's only bank.
            long bank = Sql("select Bank_ID from Csh_Bank where Bank_Branch_Ref = @p0", user.BranchID);
            // An account is made under the bank.
            user.Send("/Branch/Bank/Account/Data/" + bank, "/Branch/Bank/Account/Register", "Account_Name", "جاری " + user.UserName);
            // The account's ID.
            long account = Sql("select Account_ID from Csh_Account where Account_Bank_Ref = @p0", bank);
            // A picture of a kind the document's edit refuses is refused here too (the branch takes uploads up to 1 MB).
            Sql("update Pub_Branch set Branch_MaxUploadSize = 1 where Branch_ID = @p0", user.BranchID);
            // The form carries the account, the date and a text file as the picture.
            var form = new System.Net.Http.MultipartFormDataContent { { new System.Net.Http.StringContent(account.ToString()), "Cash_Account_Ref" }, { new System.Net.Http.StringContent("1403/02/01"), "Cash_Date" },
                { new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("note")), "Cash_Picture", "a.txt" } };
            // Sent through the client's PostAsync as multipart, so the file part goes along. The
            // reply is HTML-decoded before Said reads it, and it refuses the a.txt format.
            Assert.Equal("فرمت فایل a.txt مجاز نیست", Said(System.Net.WebUtility.HtmlDecode(user.Client.PostAsync("/Branch/Document/Receive/Cheque", form).Result.Content.ReadAsStringAsync().Result)));
            // The cheque without a picture is saved.
            Assert.Equal("دریافت چک ثبت شد", Said(user.Send("/Branch/Document/Receive/Cheque", "/Branch/Document/Receive/Cheque", "Cash_Account_Ref", account.ToString(), "Cash_Price", "2000000", "Cash_Date", "1403/02/01",
                "Cash_ChequeDate", "1403/03/01", "Cash_ChequeNumber", "Q" + user.UserName, "Cash_Description", "چک " + user.UserName)));
            // Report type 2 of the bank documents lists it.
            Assert.Contains("چک " + user.UserName, user.Get("/Branch/Document/Bank?ReportType=2"));
            // The branch's only document.
            long cash = Sql("select Cash_ID from Csh_Cash where Cash_Branch_Ref = @p0", user.BranchID);
            // The return address for the deletes.
            string back = "/Branch/Document/Bank";
            // The received cheque moves on from its work-book page, to deposited into the account.
            string after = user.Send("/Branch/Document/Bank/WorkBook/" + cash, "/Branch/Document/WorkBook/Register", "CashDtl_WorkBook_Ref", "9", "CashDtl_Account_Ref", account.ToString(), "CashDtl_Date", "1403/03/01");
            // The work-book row is registered with code 9 and the account.
            Assert.Equal("اطلاعات ثبت شد.", Said(after));
            // The added row is numbered 2 on the document.
            long row = Sql("select CashDtl_ID from Csh_CashDtl where CashDtl_Cash_Ref = @p0 and CashDtl_Row = 2", cash);
            // The reply offers the row's delete link.
            Assert.Contains("/Branch/Document/WorkBook/Delete/" + row + "?", after);
            // Another user of the branch has none of its rows: its work-book pages open without an error.
            var other = SignedIn.As("Branch", user.BranchID);
            // Both the bank and the cash work-book pages open for that user without an error
            // paragraph.
            foreach (string kind in new[] { "Bank", "Cash" })
                Assert.DoesNotContain("class=\"error\"", other.Get("/Branch/Document/" + kind + "/WorkBook/" + cash));
            // The document is refused deletion while its work-book row remains.
            Assert.Equal("ابتدا عملکرد ها را حذف کنید", Said(user.Get("/Branch/Document/Delete/" + cash + "?returnUrl=" + back)));
            // The row goes first.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/Document/WorkBook/Delete/" + row + "?returnUrl=" + back)));
            // Then the document deletes.
            Assert.Equal("اطلاعات حذف شد.", Said(user.Get("/Branch/Document/Delete/" + cash + "?returnUrl=" + back)));
        });

        /// <summary>
        /// A teacher is searched for by ID, then its course and phone pages are opened.
        /// </summary>
        [Fact]
        public void ATeacherIsFoundWithCoursesAndPhones() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A teacher of the branch.
            long teacher = Customer(user, user.UserName, true);
            // The search by ID shows the teacher's name.
            string page = user.Send("/Branch/Teacher/Search", "/Branch/Teacher/Search", "ID", teacher.ToString());
            // The page shows the user's name, which is the teacher's last name.
            Assert.Contains(user.UserName, page);
            // Said gives an empty string when the page shows no error or message paragraph.
            Assert.Equal("", Said(page));
            // The course page is opened; its content is not checked.
            user.Get("/Branch/Teacher/Search/Course/" + teacher);
            // So is the phone page.
            user.Get("/Branch/Teacher/Search/Phone/" + teacher);
        });
        /// <summary>
        /// A 900000 registration is paid in cash, edited, partly refunded and given a deposit, and
        /// the payment is deleted. A 600000 waiting list is paid and edited the same way.
        /// </summary>
        [Fact]
        public void ARegistrationOrAWaitingListIsPaidInCashOrFromCredit() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The fee is 900000.
            var registration = Registration(user, 900000);
            // A cash payment type.
            long type = Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false) returning PaymentType_ID", user.CompanyID);
            // back is the registration's salary page; box a new cash box.
            string id = registration.Registration_ID.ToString(), back = "/Branch/Salary/" + id, box = CashBox(user, "صندوق " + user.UserName).ToString();
            // With no type the page answers that credit is not enough.
            Assert.Equal("اعتبار کافی نیست", Said(user.Send(back, "/Branch/Salary/Register", "Payment_Price", "400000")));
            // With the type and the box, the payment saves.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(back, "/Branch/Salary/Register", "Payment_Price", "400000", "Cash_PaymentType_Ref", type.ToString(), "Cash_Account_Ref", box)));
            // The page shows 400000.
            Assert.Contains("400000", user.Get(back));
            // The registration's only payment.
            long payment = Sql("select Payment_ID from Csh_Payment where Payment_Registration_Ref = @p0", registration.Registration_ID);
            // The payment edited on its row (400000 → 450000): its amount and the registration's remaining follow.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(back, "/Branch/Salary/Register", "=Payment_ID", payment.ToString(), "Payment_Price", "450000")));
            // 900000 minus 450000 paid leaves 450000 remaining, with 0 returned and 450000 paid.
            // The payment's row shows its ID and amount.
            Assert.Matches("<td>450000</td>\\s*<td>0</td>\\s*<td>450000</td>[\\s\\S]*<td>" + payment + "</td>\\s*<td>[^<]*</td>\\s*<td>450000</td>", user.Get(back));   // remaining, returned, paid; the row
            // A refund («برگشت») after it is given back: the remaining rises by its amount.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(back, "/Branch/Salary/Register", "Payment_Price", "100000", "Payment_Kind", "0", "Cash_PaymentType_Ref", type.ToString(), "Cash_Account_Ref", box)));
            // The refund of 100000 raises the remaining to 550000, i.e. 900000 minus 450000 plus
            // 100000. The returned column shows 100000 and the paid column stays 450000.
            Assert.Matches("<td>550000</td>\\s*<td>100000</td>\\s*<td>450000</td>", user.Get(back));
            // The salary list filtered by the student links to the registration.
            Assert.Contains("/Branch/Salary/" + id, user.Send("/Branch/Salary", "/Branch/Salary", "CustomerID", registration.Registration_Student_Ref.ToString()));
            // A deposit of 350000 is shown on its page.
            Assert.Contains("350000", user.Send("/Branch/Salary/Honesty/" + id, "/Branch/Salary/Honesty/Register", "HonestyDoc_Price", "350000"));
            // The payment is deleted.
            Assert.Equal("سند مالی حذف شد.", Said(user.Get("/Branch/Salary/Delete/" + payment + "?returnUrl=" + back)));
            // A waiting list is paid on its own page the same way.
            var waiting = new Edu_WaitingList { WaitingList_Student_Ref = registration.Registration_Student_Ref, WaitingList_Branch_Ref = user.BranchID, WaitingList_Salary = 600000,
                WaitingList_RegDate = DateTime.Now, WaitingList_Date = DateTime.Now, WaitingList_Description = "", WaitingList_Ok = true };
            // The waiting list is 600000 for the same student.
            Edu_WaitingList.InsertEdu_WaitingList(ref waiting);
            // Its payment page.
            string wait = "/Branch/Waiting/Payment/" + waiting.WaitingList_ID;
            // With no type, the page answers that credit is not enough.
            Assert.Equal("اعتبار کافی نیست", Said(user.Send(wait, "/Payment/Register", "Payment_Price", "250000")));
            // With a type but no cash box, it saves.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(wait, "/Payment/Register", "Payment_Price", "250000", "Cash_PaymentType_Ref", type.ToString())));
            // 600000 minus 250000 leaves 350,000, shown with thousands separators.
            Assert.Contains("مانده 350,000", user.Get(wait));
            // That payment edited on its row (250000 → 300000): its amount and the remaining follow.
            string paid = Sql("select Payment_ID from Csh_Payment where Payment_WaitingList_Ref = @p0", waiting.WaitingList_ID).ToString();
            // The edit raises the payment to 300000.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(wait, "/Payment/Register", "=Payment_ID", paid, "Payment_Price", "300000")));
            // 600000 minus 300000 leaves 300,000, and the payment's row shows its ID and amount.
            Assert.Matches("مانده 300,000[\\s\\S]*<td>" + paid + "</td>\\s*<td>[^<]*</td>\\s*<td>300000</td>", user.Get(wait));
        });

        /// <summary>
        /// Access pages give a cash box and a discount type to the branch's users, and the users'
        /// account and department lists carry the IDs.
        /// </summary>
        [Fact]
        public void AccessToAnAccountOrADiscountGoesToEveryUserOfTheBranch() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A new cash box.
            long box = CashBox(user, "صندوق " + user.UserName);
            // Its access rows are removed, so the page below has to add them again.
            Sql("delete from Pub_UserAccountRel where UserAccountRel_Account_Ref = @p0", box);
            // The access page answers saved.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Get("/Branch/Bank/Access/" + box)));
            // The user's account list contains the box.
            Assert.Contains("\"UserAccountRel_Account_Ref\":" + box, user.Get("/Branch/Users/Accounts/" + user.UserID));
            // A branch discount type is inserted directly.
            long type = Sql("insert into Pub_DiscountType (DiscountType_Company_Ref, DiscountType_Branch_Ref, DiscountType_Name) values (@p0, @p1, 'ویژه') returning DiscountType_ID", user.CompanyID, user.BranchID);
            // Its access page answers saved.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Get("/Branch/DiscountType/Access/" + type)));
            // The user got an access row for it.
            Assert.Equal(1, Sql("select count(*) from Pub_UserDiscountRel where UserDiscountRel_DiscountType_Ref = @p0 and UserDiscountRel_User_Ref = @p1", type, user.UserID));
            var department = new Pub_Department { Department_Company_Ref = user.CompanyID, Department_Branch_Ref = user.BranchID, Department_Name = "زبان" };
            // A department of the branch.
            Pub_Department.InsertPub_Department(ref department);
            // A link of the user to it is inserted directly.
            Sql("insert into Pub_UserDepartmentRel (UserDepartmentRel_User_Ref, UserDepartmentRel_Department_Ref, UserDepartmentRel_Branch_Ref) values (@p0, @p1, @p2)", user.UserID, department.Department_ID, user.BranchID);
            // The user's department list contains it.
            Assert.Contains("\"UserDepartmentRel_Department_Ref\":" + department.Department_ID, user.Get("/Branch/Users/Departments/" + user.UserID));
        });
        /// <summary>
        /// A draft is received from a customer and a cheque paid, leaving two cash documents.
        /// </summary>
        [Fact]
        public void DraftsAreReceivedAndChequesPaid() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A draft payment type named after the user.
            long draft = Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, @p1, 2, false) returning PaymentType_ID", user.CompanyID, "حواله " + user.UserName);
            // A cheque payment type.
            Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'چک', 1, false)", user.CompanyID);
            // A cash box and a customer.
            long box = CashBox(user, "صندوق " + user.UserName), customer = Customer(user, user.UserName);
            // The draft receipt page.
            string page = user.Get("/Branch/Document/Receive/Draft");
            Assert.True(page.Contains("حواله " + user.UserName) && page.Contains("<option value=\"" + customer + "\">"), page);   // the type and the customer picked from its lists
            // The cash payment page is opened; its content is not checked.
            user.Get("/Branch/Document/Payment/Money");
            // The draft of 300000 from the customer is received into the box.
            Assert.Equal("دریافت حواله ثبت شد", Said(user.Send("/Branch/Document/Receive/Draft", "/Branch/Document/Receive/Draft", "Cash_Account_Ref", box.ToString(), "Cash_Customer_Ref", customer.ToString(), "Cash_PaymentType_Ref", draft.ToString(), "Cash_Price", "300000", "Cash_Date", "1403/02/01")));
            // A cheque of 200000 is paid, with no customer.
            Assert.Equal("پرداخت چک ثبت شد", Said(user.Send("/Branch/Document/Payment/Cheque", "/Branch/Document/Payment/Cheque", "Cash_Account_Ref", box.ToString(), "Cash_Price", "200000", "Cash_Date", "1403/02/01",
                "Cash_ChequeDate", "1403/03/01", "Cash_ChequeNumber", "P" + user.UserName)));
            // Both documents exist in the branch.
            Assert.Equal(2, Sql("select count(*) from Csh_Cash where Cash_Branch_Ref = @p0 and Cash_Price in (200000, 300000)", user.BranchID));
            // Only the draft has the customer.
            Assert.Equal(300000, Sql("select Cash_Price from Csh_Cash where Cash_Customer_Ref = @p0", customer));
        });

        /// <summary>A stuff of the user's branch, at 250000.</summary>
        static long Stuff(SignedIn user)
        {
            // Name and code both come from the user's name, so two calls for one user make two
            // stuffs with the same name and code, which the order test tells apart by ID.
            var stuff = new Str_Stuff { Stuff_Company_Ref = user.CompanyID, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "کتاب " + user.UserName, Stuff_Code = user.UserName, Stuff_SaleAmount = 250000 };
            // The new ID comes back on the object.
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // Only the ID is returned.
            return stuff.Stuff_ID;
        }

        /// <summary>
        /// An order is taken, printed, reported and exported, then sold in two invoices and refused
        /// deletion. A request to the centre is made and deleted, and orders and requests are
        /// accepted on the fiscal year's first and last days.
        /// </summary>
        [Fact]
        public void BranchTakesOrdersAndRequestsFromTheCentre() => SignedIn.Run(() =>
        {
            SignedIn.As("Branch");   // the company's first branch is its centre (SelectPub_BranchDefault), which makes no requests: the user's is another
            // This user's branch is the one the test uses.
            var user = SignedIn.As("Branch");
            // The customer is made through the page, active.
            Assert.Contains("فروشگاه " + user.UserName, user.Send("/Branch/Customer", "/Branch/Customer/Register", "Customer_FName", "Reza", "Customer_LName", "فروشگاه " + user.UserName, "Customer_Active", "on"));
            // The customer's ID.
            long customer = Sql("select Customer_ID from Pub_Customer where Customer_LName = @p0", "فروشگاه " + user.UserName);
            // Two stuffs, used as book and pen.
            long book = Stuff(user), pen = Stuff(user);
            // DetailsList as the page's script builds it from the stuff rows' counts (2 books, a pen).
            string details = "[{\"isNew\":true,\"OrderDtl_Stuff_Ref\":" + book + ",\"OrderDtl_Count\":2,\"OrderDtl_UnitPrice\":250000},{\"isNew\":true,\"OrderDtl_Stuff_Ref\":" + pen + ",\"OrderDtl_Count\":1,\"OrderDtl_UnitPrice\":250000}]";
            // The order page offers the pen.
            Assert.Contains("data-s=\"" + pen + "\"", user.Get("/Branch/Invoice/Order"));
            // The order is saved with its two lines.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Invoice/Order", "/Order/Register", "Order_Customer_Ref", customer.ToString(), "Order_Date", "1403/02/10", "Order_Description", "سفارش " + user.UserName, "DetailsList", details)));
            // The order list shows its description.
            Assert.Contains("سفارش " + user.UserName, user.Get("/Branch/Invoice/Order/Data"));
            Assert.Contains("<option value=\"" + customer + "\" selected=\"selected\">", user.Get("/Branch/Invoice/Order"));   // the order's customer, in its edit form's select
            // The branch's only order so far.
            long order = Sql("select Order_ID from Str_Order where Order_Branch_Ref = @p0", user.BranchID);
            // The detail page offers the pen.
            Assert.Contains("<option value=\"" + pen + "\">", user.Get("/Branch/Invoice/Order/Detail/" + order));
            // A second pen line is added.
            Assert.Equal("کالا ثبت شد.", Said(user.Send("/Branch/Invoice/Order/Detail/" + order, "/Order/Detail/Register", "OrderDtl_Stuff_Ref", pen.ToString(), "OrderDtl_UnitPrice", "250000")));
            // The order has three lines.
            Assert.Equal(3, Sql("select count(*) from Str_OrderDtl where OrderDtl_Order_Ref = @p0", order));
            // Its print page: each report prints this order, through the report viewer, which keeps the order's ID.
            Assert.Contains("href=\"/BStimul/Order/" + order + "\"", user.Get("/Branch/Invoice/Order/List/" + order));
            // The viewer embeds the order's report address.
            Assert.Contains("src=\"/BStimul/GetOrderReport/" + order + "\"", user.Get("/BStimul/Order/" + order));
            // The printout lists three lines.
            Assert.Contains("SelectAllOrderDetails: 3", user.Get("/BStimul/GetOrderReport/" + order));
            // The unfiltered report page, for its Excel button.
            string report = user.Get("/Branch/Report/Order");   // the order report, and its Excel button's rows
            // The report filtered by the customer.
            string row = user.Send("/Branch/Report/Order", "", "Order_Customer_Ref", customer.ToString());
            // It shows the order's description.
            Assert.Contains("سفارش " + user.UserName, row);
            Assert.Matches("<td>1000000</td>\\s*<td>0</td>\\s*<td>1000000</td>", row);   // lines' price, tax and final price: four lines of 250000, whole amounts
            // The Excel button posts to the export address.
            Assert.Contains("formaction=\"/Branch/Report/Order/Excel\"", report);
            // The exported workbook is opened with ClosedXML. The column headed with the
            // description title must hold only the header and this order's description, which
            // shows the customer filter was applied.
            using (var excel = new ClosedXML.Excel.XLWorkbook(user.Client.GetAsync("/Branch/Report/Order/Excel?Order_Customer_Ref=" + customer).Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new[] { "توضیحات", "سفارش " + user.UserName }, excel.Worksheet(1).Column(excel.Worksheet(1).Search("توضیحات").First().Address.ColumnNumber).CellsUsed().Select(c => c.GetString()));
            // Its sale from its page (the order's customer): one of each line, then the book left, the lines as the form's script builds them from the count boxes, each sold against its order line; what remains follows.
            string sale = "/Branch/Invoice/Order/Sale/" + order, page = user.Get(sale);
            // remain reads the seventh cell of each table row, the count still open on each order
            // line, and joins them with spaces.
            Func<string, string> remain = html => string.Join(" ", Regex.Matches(html, @"<tr>\s*(?:<td>[^<]*</td>\s*){6}<td>(\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
            // Each data-o/s/n box becomes one line of count 1 at 250000, against its order line,
            // with storage 0 and no tax.
            string[] boxes = Regex.Matches(page, "data-o=\"(\\d+)\" data-s=\"(\\d+)\" data-n=\"([^\"]*)\"").Cast<Match>().Select(m => "{\"isNew\":true,\"DocumentDtl_OrderDtl_Ref\":" + m.Groups[1] + ",\"DocumentDtl_Stuff_Ref\":" + m.Groups[2]
                + ",\"DocumentDtl_Storage_Ref\":0,\"DocumentDtl_Count\":1,\"DocumentDtl_UnitPrice\":250000,\"DocumentDtl_AddedTax\":0,\"Stuff_Name\":\"" + m.Groups[3] + "\"}").ToArray();
            // The page holds the order's customer, the open counts "2 1 1", and the books' line at
            // 500000.
            Assert.True(page.Contains("name=\"Document_Customer_Ref\" value=\"" + customer + "\"") && remain(page) == "2 1 1" && page.Contains("<td>500000</td>"), page);   // the books' line: 2 × 250000, a whole amount
            // One of each line is sold.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send(sale, "/Branch/Invoice/Register", "Document_Date", "1403/02/10", "DetailsList", "[" + string.Join(",", boxes) + "]")));
            // That leaves "1 0 0".
            Assert.Equal("1 0 0", remain(user.Get(sale)));
            // boxes[0] is the books' line, sold again.
            Assert.Equal("اطلاعات ثبت شد.", Said(user.Send(sale, "/Branch/Invoice/Register", "Document_Date", "1403/02/10", "DetailsList", "[" + boxes[0] + "]")));
            // Nothing is left open.
            Assert.Equal("0 0 0", remain(user.Get(sale)));
            // The sold order is refused deletion.
            Assert.Equal("امکان حذف سفارش به دلیل صدور فاکتور فروش وجود ندارد", Said(user.Get("/Branch/Invoice/Order/Delete/" + order + "?returnUrl=/Branch/Invoice/Order")));   // sold
            // A customer stands for the centre.
            long centre = Customer(user, "مرکز");
            // The branch's customer becomes the centre.
            Sql("update Pub_Branch set Branch_Customer_Ref = @p1 where Branch_ID = @p0", user.BranchID, centre);
            // A request returns its page with its description.
            Assert.Contains("درخواست " + user.UserName, user.Send("/Branch/Invoice/Request", "/Request/Register", "Order_Date", "1403/02/10", "Order_Description", "درخواست " + user.UserName, "DetailsList", details));
            // The request is saved as an order to the centre.
            long request = Sql("select Order_ID from Str_Order where Order_Customer_Ref = @p0", centre);
            // It has the two lines.
            Assert.Equal(2, Sql("select count(*) from Str_OrderDtl where OrderDtl_Order_Ref = @p0", request));
            // The request is deleted.
            Assert.Equal("اطلاعات حذف شد", Said(user.Get("/Branch/Invoice/Request/Delete/" + request + "?returnUrl=/Branch/Invoice/Request")));
            // Dated on the fiscal year's first or last day, an order and a request are in the year.
            var year = Pub_Year.SelectPub_Year(user.YearID);
            // The fiscal year's first and last days, in Persian form.
            foreach (string day in new[] { GlobalFunctions.PersianDate(year.Year_BeginDate), GlobalFunctions.PersianDate(year.Year_EndDate) })
            {
                // An order dated that day saves.
                Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Invoice/Order", "/Order/Register", "Order_Customer_Ref", customer.ToString(), "Order_Date", day, "DetailsList", details)));
                // So does a request.
                Assert.Equal("اطلاعات ثبت شد.", Said(user.Send("/Branch/Invoice/Request", "/Request/Register", "Order_Date", day, "DetailsList", details)));
            }
        });
        /// <summary>
        /// A purchase of 5 and a sale of 2 are posted. The sale's resend cannot delete the
        /// purchase's line, and another branch's user can't touch it. The sale's return page opens,
        /// and the 3 left move to the next year.
        /// </summary>
        [Fact]
        public void StockMovesToTheNextYearAndASaleCanBeReturned() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A storage of the branch.
            long storage = Sql("insert into Str_Storage (Storage_Company_Ref, Storage_Branch_Ref, Storage_Name) values (@p0, @p1, 'انبار') returning Storage_ID", user.CompanyID, user.BranchID);
            // A document kind inserted directly; stuff is one item.
            long kind = Sql("insert into Str_DocumentKind (DocumentKind_Name, DocumentKind_Kind, DocumentKind_Type) values ('فاکتور', true, 0) returning DocumentKind_ID"), stuff = Stuff(user);
            // Kind 1 buys 5 and kind 0 sells 2, each for a new customer.
            foreach (string[] line in new[] { new[] { "1", "5" }, new[] { "0", "2" } })
                user.Post("/Branch/Invoice/Register", "Document_Storage_Ref", storage.ToString(), "Document_Customer_Ref", Customer(user, user.UserName).ToString(), "Document_DocumentKind_Ref", kind.ToString(), "Document_Date", "1403/02/10",
                    "Document_Kind", line[0], "DetailsList", "[{\"isNew\":true,\"DocumentDtl_Stuff_Ref\":" + stuff + ",\"DocumentDtl_Storage_Ref\":" + storage + ",\"DocumentDtl_Count\":" + line[1] + ",\"DocumentDtl_UnitPrice\":250000}]", "returnUrl", "/Branch/Invoice");
            // The sale's ID.
            long sale = Sql("select Document_ID from Str_Document where Document_Branch_Ref = @p0 and Document_Kind = 0", user.BranchID);
            // The sale sent again with the purchase's line among the lines to delete: the purchase keeps its line.
            long bought = Sql("select DocumentDtl_ID from Str_DocumentDtl d join Str_Document m on m.Document_ID = d.DocumentDtl_Document_Ref where m.Document_Branch_Ref = @p0 and m.Document_Kind = 1", user.BranchID);
            // The sale is resent with the purchase's line among the lines to delete.
            user.Post("/Branch/Invoice/Register", "Document_ID", sale.ToString(), "Document_Storage_Ref", storage.ToString(), "Document_Customer_Ref", Customer(user, user.UserName).ToString(), "Document_DocumentKind_Ref", kind.ToString(),
                "Document_Date", "1403/02/10", "DetailsDelete", bought.ToString(), "returnUrl", "/Branch/Invoice");
            // The purchase's line still exists.
            Assert.Equal(1, Sql("select count(*) from Str_DocumentDtl where DocumentDtl_ID = @p0", bought));
            // The other user posts to the stock register and delete.
            var other = SignedIn.As("Branch");   // another branch's user neither changes nor deletes the purchase's line
            // Each is answered with the access message.
            foreach (string action in new[] { "Register", "Delete/" + bought })
                Assert.Contains("دسترسی غیر مجاز", other.Post("/Branch/Invoice/Stock/" + action, "DocumentDtl_ID", bought.ToString(), "DocumentDtl_Document_Ref", Sql("select DocumentDtl_Document_Ref from Str_DocumentDtl where DocumentDtl_ID = @p0", bought).ToString(),
                    "DocumentDtl_Count", "1", "returnUrl", "/Branch/Invoice/Stock"));
            // The line's count is still 5.
            Assert.Equal(5, Sql("select DocumentDtl_Count from Str_DocumentDtl where DocumentDtl_ID = @p0", bought));
            // The sale's return page lists the book.
            Assert.Contains("کتاب " + user.UserName, user.Get("/Branch/Invoice/Return/" + sale));
            // The next year, 1404, is inserted for the company.
            var next = new Pub_Year { Year_Company_Ref = user.CompanyID, Year_No = 1404, Year_BeginDate = new DateTime(2025, 3, 21), Year_EndDate = new DateTime(2026, 3, 21) };
            // The year's ID comes back on the object.
            Pub_Year.InsertPub_Year(ref next);
            // The transfer page names the next year.
            Assert.Contains("سال بعد 1404", user.Get("/Branch/Invoice/Stock/Transfer"));
            // The transfer from this year to the next succeeds.
            Assert.Equal("انتقال با موفقیت انجام شد", Said(user.Post("/Branch/Invoice/Stock/Transfer/Register", "CurrentYearID", user.YearID.ToString(), "NextYearID", next.Year_ID.ToString())));
            // 5 bought minus 2 sold leaves 3 in the storage for the next year.
            Assert.Equal(3, Str_Stuff.fncGetStuffCount(stuff, storage, next.Year_ID));
        });
        /// <summary>
        /// A personnel pay is paid with a type, cash box and term, kept in its edit form, deleted,
        /// and then both Excel exports are opened.
        /// </summary>
        [Fact]
        public void APersonnelPayIsPaidAndExported() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A teacher and a cash box.
            long staff = Customer(user, user.UserName, true), box = CashBox(user, "صندوق " + user.UserName);
            // The pay period starts on day 1.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // A cash payment type.
            long type = Sql("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false) returning PaymentType_ID", user.CompanyID);
            // A pay row for the staff member is inserted directly, with its dates.
            long pay = Sql("insert into Pay_PersonelPayments (PersonelPayments_Customer_Ref, PersonelPayments_FromDate, PersonelPayments_ToDate) values (@p0, '2024-04-20', '2024-05-20') returning PersonelPayments_ID", staff);
            var spring = new Edu_Term { Term_Company_Ref = user.CompanyID, Term_Branch_Ref = user.BranchID, Term_Name = "بهار",
                Term_Department_Ref = Sql("insert into Pub_Department (Department_Company_Ref, Department_Branch_Ref, Department_Name) values (@p0, @p1, 'زبان') returning Department_ID", user.CompanyID, user.BranchID) };
            Edu_Term.InsertEdu_Term(ref spring);   // as the pages make it (with its place among the company's terms)
            // The term's ID, picked in the payment form.
            long term = spring.Term_ID;
            // The pay's payment page.
            string back = "/Branch/PersonelPayment/Payment/" + pay;
            // 3500000 is paid.
            Assert.Equal("سند مالی ثبت شد.", Said(user.Send(back, "/Branch/PersonelPayment/Payment/Register", "Payment_Price", "3500000", "Payment_Date", "1403/02/31",
                "Cash_PaymentType_Ref", type.ToString(), "Cash_Account_Ref", box.ToString(), "Cash_Term_Ref", term.ToString())));   // the type, account and term picked from the page's lists
            // The page lists the payment.
            string rows = user.Get(back);
            // It shows 3500000.
            Assert.Contains("3500000", rows);
            Assert.Contains("<option value=\"" + box + "\" selected=\"selected\">", rows);   // the row's account and term, kept in its edit form
            Assert.Contains("<option value=\"" + term + "\" selected=\"selected\">", rows);
            // The pay's only payment.
            long payment = Sql("select Payment_ID from Csh_Payment where Payment_PersonelPayment_Ref = @p0", pay);
            // The payment is deleted.
            Assert.Equal("سند مالی حذف شد.", Said(user.Get("/Branch/PersonelPayment/Payment/Delete/" + payment + "?returnUrl=/Branch/PersonelPayment")));
            // The year's Excel export is opened; its content is not checked.
            user.Get("/Branch/PersonelPayment/Excel?FromDate=1403/01/01&ToDate=1403/12/29");
            // So is the pay's detail export.
            user.Get("/Branch/PersonelPayment/Details/Excel/" + pay);
        });
        /// <summary>
        /// A registration takes a stuff line, which is then deleted, and a deposit, which is
        /// returned and deleted.
        /// </summary>
        [Fact]
        public void ARegistrationTakesStuffAndDeposits() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The fee is 900000.
            var registration = Registration(user, 900000);
            // The registration's ID.
            string id = registration.Registration_ID.ToString();
            // The branch gets a storage.
            Sql("insert into Str_Storage (Storage_Company_Ref, Storage_Branch_Ref, Storage_Name) values (@p0, @p1, 'انبار')", user.CompanyID, user.BranchID);
            // A stuff line at 250000 is added to the registration and listed.
            Assert.Contains("<td>کتاب " + user.UserName + "</td>", user.Post("/Branch/Salary/Stuff/Register", "Registration_ID", id, "Detail_Stuff_Ref", Stuff(user).ToString(), "Detail_Price", "250000", "Detail_Count", "1"));
            // The line's ID, through its document.
            long line = Sql("select d.DocumentDtl_ID from Str_DocumentDtl d join Str_Document m on m.Document_ID = d.DocumentDtl_Document_Ref where m.Document_Registration_Ref = @p0", registration.Registration_ID);
            Assert.DoesNotContain("<td>کتاب " + user.UserName + "</td>", user.Get("/Branch/Salary/Stuff/Delete/" + line + "?Registration_ID=" + id));   // the stuff list offers it still
            // A deposit of 5000000 is posted with a document number.
            string html = user.Post("/Branch/Salary/Honesty/Register", "HonestyDoc_Registration_Ref", id, "HonestyDoc_Type", "1", "HonestyDoc_Price", "5000000", "HonestyDoc_Date", "1403/02/01", "HonestyDoc_DocNumber", "H" + user.UserName);
            // It is listed.
            Assert.Contains("H" + user.UserName, html);
            // The deposit's ID.
            long doc = Sql("select HonestyDoc_ID from Edu_HonestyDoc where HonestyDoc_Registration_Ref = @p0", registration.Registration_ID);
            // Its return date is shown.
            Assert.Contains("1403/03/01", user.Post("/Branch/Salary/Honesty/Return", "HonestyDoc_ID", doc.ToString(), "HonestyDoc_ReturnDate", "1403/03/01", "returnUrl", "/Branch/Salary/Honesty/" + id));
            // After deletion the deposit's number is gone.
            Assert.DoesNotContain("H" + user.UserName, user.Get("/Branch/Salary/Honesty/Delete/" + doc + "?returnUrl=/Branch/Salary/Honesty/" + id));
        });
        /// <summary>
        /// A teacher gets a course and a per-session price by class type, and both are then
        /// deleted.
        /// </summary>
        [Fact]
        public void ATeacherKeepsCoursesWithPricesByClassType() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A teacher.
            long teacher = Customer(user, user.UserName, true);
            // A course group for the company.
            long group = Sql("insert into Edu_CourseGroup (CourseGroup_Company_Ref, CourseGroup_Name) values (@p0, 'زبان') returning CourseGroup_ID", user.CompanyID);
            // A course named after the user.
            long course = Sql("insert into Edu_Course (Course_CourseGroup_Ref, Course_Name) values (@p0, @p1) returning Course_ID", group, "مکالمه " + user.UserName);
            // The course is put on the teacher.
            Assert.Contains("مکالمه " + user.UserName, user.Send("/Branch/Teacher/Course/" + teacher, "/Branch/Teacher/Course/Register", "CourseTeacherRel_Course_Ref", course.ToString()));
            // The link's ID.
            long rel = Sql("select CourseTeacherRel_ID from Edu_CourseTeacherRel where CourseTeacherRel_Customer_Ref = @p0", teacher);
            // A class type for the company.
            long classType = Sql("insert into Edu_ClassType (ClassType_Company_Ref, ClassType_Name) values (@p0, 'خصوصی') returning ClassType_ID", user.CompanyID);
            // A price of 345000 per session for that class type.
            Assert.Contains("345000", user.Send("/Branch/Teacher/Course/ClassType/" + rel, "/Branch/Teacher/Course/ClassType/Register", "CourseTeacherClassTypeRel_ClassType_Ref", classType.ToString(), "CourseTeacherClassTypeRel_PriceSession", "345000"));
            // The price is deleted before the course link.
            user.Get("/Branch/Teacher/Course/ClassType/Delete/" + Sql("select CourseTeacherClassTypeRel_ID from Edu_CourseTeacherClassTypeRel where CourseTeacherClassTypeRel_CourseTeacherRel_Ref = @p0", rel) + "?returnUrl=/Branch/Teacher");
            // Then the course link.
            user.Get("/Branch/Teacher/Course/Delete/" + rel + "?returnUrl=/Branch/Teacher");
            // The teacher no longer lists the course.
            Assert.DoesNotContain("مکالمه " + user.UserName, user.Get("/Branch/Teacher/Course/" + teacher));
        });
        /// <summary>
        /// A text and a message are sent to a teacher, and the message is stored for the teacher's
        /// login.
        /// </summary>
        [Fact]
        public void TeachersGetTextsAndMessages() => SignedIn.Run(() =>
        {
            // The sender.
            var user = SignedIn.As("Branch");
            // A teacher login of the same branch.
            var teacher = SignedIn.As("Teacher", user.BranchID);
            // The page returns the bare text, so the whole reply is compared.
            Assert.Equal("پیامک فرستاده شد", user.Post("/Branch/Teacher/Sms", "Sms_Text", "سلام", "PhoneTypeList", "1", "CustomerList", teacher.CustomerID.ToString()));
            // The message page answers the same way.
            Assert.Equal("پیام فرستاده شد", user.Post("/Branch/Teacher/Message", "CustomerList", teacher.CustomerID.ToString(), "Message_Subject", "جلسه " + user.UserName, "Message_Body", "فردا"));
            // The message is stored once for the teacher's Membership key.
            Assert.Equal(1, Sql("select count(*) from Pub_Message m join Pub_MessageUser u on u.MessageUser_Message_Ref = m.Message_ID where m.Message_Subject = @p0 and u.MessageUser_UserID = @p1",
                "جلسه " + user.UserName, System.Web.Security.Membership.GetUser(teacher.UserName).ProviderUserKey));
        });
        /// <summary>
        /// Month-end work registers the teacher who held sessions and skips the teacher with none.
        /// The teacher's sessions are listed from the row's link and hidden from another branch.
        /// </summary>
        [Fact]
        public void TheMonthsWorkIsRegisteredForEveryTeacherWithSessions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The pay period starts on day 1.
            Sql("update Pub_Branch set Branch_PersonelPaymentStartDay = 1 where Branch_ID = @p0", user.BranchID);
            // Each of the three type codes is inserted only if the company lacks it.
            foreach (int code in new[] { 11, 29, 30 })
                Sql("insert into Pay_PremiumType (PremiumType_Company_Ref, PremiumType_Name, PremiumType_TypeCode) select @p0, 'آموزانه', @p1 where not exists (select 1 from Pay_PremiumType where PremiumType_Company_Ref = @p0 and PremiumType_TypeCode = @p1)", user.CompanyID, code);
            // The company's organisation level of type 3, which must exist.
            long level = Sql("select OrgLevel_ID from Pub_OrgLevel where OrgLevel_Company_Ref = @p0 and OrgLevel_Type = 3", user.CompanyID);
            // One class with the teacher on it and one idle teacher.
            long cls = Registration(user, 900000).Registration_Class_Ref, teacher = Customer(user, user.UserName, true), idle = Customer(user, "بیکار " + user.UserName, true);
            // Both teachers are put at that level.
            Sql("insert into Pub_CustomerOrgLevelRel (CustomerOrgLevelRel_Branch_Ref, CustomerOrgLevelRel_Customer_Ref, CustomerOrgLevelRel_OrgLevel_Ref) values (@p0, @p1, @p3), (@p0, @p2, @p3)", user.BranchID, teacher, idle, level);
            // The teacher is on the class at 200000.
            Sql("insert into Edu_ClassTeacherRel (ClassTeacherRel_Class_Ref, ClassTeacherRel_Teacher_Ref, ClassTeacherRel_Payment, ClassTeacherRel_PaymentType) values (@p0, @p1, 200000, 2)", cls, teacher);
            // Two sessions with status 1 fall within the month.
            Sql("insert into Edu_ClassSessions (ClassSessions_Class_Ref, ClassSessions_Date, ClassSessions_Status) values (@p0, '2024-05-01', 1), (@p0, '2024-05-08', 1)", cls);
            // The month's work is registered for 1403/02/01 to 1403/02/31.
            string said = Said(user.Post("/Branch/TeacherWork/RegisterAll", "ClassSessions_BeginDate", "1403/02/01", "ClassSessions_EndDate", "1403/02/31", "PersonelPremium_Name", "آموزانه", "PersonelPremiumDtl_Date", "1403/02/31", "returnUrl", "/Branch/TeacherWork"));
            // Only the teacher with sessions is named in the reply.
            Assert.Equal("Reza " + user.UserName + ": اطلاعات ثبت شد.", said.Trim());
            // 2 sessions at 200000 give 400000.
            Assert.Equal(400000, Sql("select TeacherWork_PayPrice from Pay_TeacherWork where TeacherWork_Teacher_Ref = @p0", teacher));
            // The class's sessions the teacher held, from its row's link; another branch's user is shown none of them.
            Sql("insert into Edu_ClassSessionTeacherRel (ClassSessionTeacherRel_ClassSessions_Ref, ClassSessionTeacherRel_Teacher_Ref) select ClassSessions_ID, @p1 from Edu_ClassSessions where ClassSessions_Class_Ref = @p0", cls, teacher);
            // The sessions page for the class and the teacher.
            string sessions = "/Branch/TeacherWork/Sessions?ClassID=" + cls + "&CustomerID=" + teacher;
            // It lists the first session's Persian date.
            Assert.Contains("1403/02/12", user.Get(sessions));
            // A fresh branch user sees no such date.
            Assert.DoesNotContain("1403/02/12", SignedIn.As("Branch").Get(sessions));
        });
    }
}
