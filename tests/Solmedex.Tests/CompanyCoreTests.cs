/*
 * Drives the company back office through HTTP requests and then checks both the rendered HTML and
 * the database rows behind it. Each test body runs inside SignedIn.Run, and each signs in a fresh
 * user with SignedIn.As. Rows are added through the pages under test, or inserted directly with
 * the data classes' Insert methods, whose ref argument supplies the new ID used in later URLs.
 * Names are suffixed with the signed-in user's UserName so that lookups by name with Find pick out
 * this test's rows. The tests in the first half follow one job from start to finish; those in the
 * second half check refusals and error messages.
 */
using System;
using System.Linq;
using System.Web.Security;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The company back office, its core: one test a job over HTTP as a signed-in company user, then the rules they rest on.</summary>
    public class CompanyCoreTests
    {
        // ---------------------------------------------------------------- one test a job

        [Fact]
        public void CompanyInfoIsSavedAndAYearChosen() => SignedIn.Run(() =>
        {
            // The Info page must open with the company's name already filled in, which the form
            // field with value Solmedex shows.
            var user = SignedIn.As("Company");
            Assert.Contains("name=\"Company_Name\" value=\"Solmedex\"", user.Get("/Company/Info"));
            // The manager field carries the user's name, so the check that follows proves that
            // this save, and not an older one, was written and read back.
            string after = user.Send("/Company/Info", "/Company/Register", "Company_Manager", "Manager " + user.UserName);
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains("value=\"Manager " + user.UserName + "\"", after);
            // The year page hands the chosen year to the Solmedex cookie (and the user's access text to PermissionC).
            Assert.Contains("<h1>شرکت</h1>", user.Send("/Company/Default", "/Company/Default", "=YearID", user.YearID.ToString()));
        });

        [Fact]
        public void YearIsAddedMadeCurrentAndDeleted() => SignedIn.Run(() =>
        {
            // Year_ID is not sent, so this registers a new year for company 1 instead of editing
            // one.
            var user = SignedIn.As("Company");
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Company/Year", "/Year/Register", "Year_No", "1390", "Year_BeginDate", "1390/01/01", "Year_EndDate", "1390/12/29"));
            // The year is found by number in company 1's list because the register page does not
            // return the new ID.
            var year = Pub_Year.SelectAllPub_Year(1).Find(y => y.Year_No == 1390);
            Assert.Contains("سال مالی جاری تغییر کرد", user.Get("/Company/Year/SetCurrent/" + year.Year_ID));
            Assert.True(Pub_Year.SelectPub_Year(year.Year_ID).Year_IsCurrent);
            // Making a year current clears the flag on the year that was current before, here the
            // signed-in user's year.
            Assert.False(Pub_Year.SelectPub_Year(user.YearID).Year_IsCurrent);
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Company/Year/Delete/" + year.Year_ID));
            // After the delete, SelectPub_Year still returns an object, and its Year_ID of 0 marks
            // that no row was found.
            Assert.Equal(0, Pub_Year.SelectPub_Year(year.Year_ID).Year_ID);
        });

        [Fact]
        public void AccessIsAddedListedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "Clerk " + user.UserName;
            // BranchPermission is copied into a char array so that one position can be flipped
            // without changing the shared string.
            var bits = SignedIn.BranchPermission.ToCharArray();
            bits[653] = '1';   // the ticked box, as the page's script writes it into the text
            Assert.Contains(name, user.Send("/Company/Access", "/Access/Register", "Access_Name", name, "Access_Permission", new string(bits), "Access_AttendancePrintCount", "2", "Access_RegistrationPrintCount", "3"));
            // The new level's ID is read back by its unique name and is then used to find its row
            // in the list and to delete it.
            long id = Pub_Access.SelectAllPub_Access(1).Find(a => a.Access_Name == name).Access_ID;
            // Splitting on the row's hidden Access_ID input and taking part [1] keeps only the
            // text after that row's start.
            string row = user.Get("/Company/Access").Split(new[] { "name=\"Access_ID\" value=\"" + id + "\"" }, StringSplitOptions.None)[1];
            // Cutting at the first closing tr keeps the search inside this row, so a checked bit
            // 653 in another level's row cannot satisfy the check.
            Assert.Contains("data-bit=\"653\" checked", row.Substring(0, row.IndexOf("</tr>")));
            // The page returned after the delete no longer lists the name, which is how the
            // removal is checked.
            Assert.DoesNotContain(name, user.Get("/Company/Access/Delete/" + id));
        });

        [Fact]
        public void TermIsAddedEditedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "Spring " + user.UserName;
            // Only the name is posted, so the dates are whatever the form sends by default.
            user.Send("/Company/Term", "/Term/Register", "Term_Name", name);   // its dates as rendered: today
            // The term is looked up by name among company 1's terms, passing 0 as the second
            // argument.
            var term = Edu_Term.SelectAllDepartmentTerms(1, 0).Find(t => t.Term_Name == name);
            // The last page number is the count divided by 20 and rounded up; for example, 41
            // terms give (41 + 19) / 20 = 3, and page 3 holds terms 41 to 60.
            string page = "/Company/Term?PageIndex=" + (Edu_Term.SelectAllEdu_TermCount(1) + 19) / 20;   // a new term is last, 20 a page
            Assert.Contains(name, user.Get(page));
            // Sending Term_ID turns this post into an edit of the same term, and the response page
            // should show the new name.
            Assert.Contains("Fall " + user.UserName, user.Send(page, "/Term/Register", "=Term_ID", term.Term_ID.ToString(), "Term_Name", "Fall " + user.UserName,
                "Term_BeginDate", "1403/07/01", "Term_EndDate", "1403/09/30"));
            // The returnUrl query value brings the delete back to the term list.
            Assert.Contains("ترم حذف شد.", user.Get("/Company/Term/Delete/" + term.Term_ID + "?returnUrl=/Company/Term"));
        });

        [Fact]
        public void CourseIsAddedToAGroupListedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var group = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = "Group " + user.UserName };
            // The group is inserted directly so that the page's GroupID filter has a known ID.
            Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
            string page = "/Company/Course?GroupID=" + group.CourseGroup_ID;
            Assert.Contains(group.CourseGroup_Name, user.Get(page));
            Assert.Contains("English 1", user.Send(page, "/Company/Course/Register", "Course_Name", "English 1", "Course_Salary", "1500", "Course_SessionCount", "12"));
            // Only the name is posted for the second course; this test later needs only its ID.
            user.Send(page, "/Company/Course/Register", "Course_Name", "English 2");
            // Filtering by the group's ID limits the Find calls below to these two courses.
            var courses = Edu_Course.SelectAllEdu_Course(1, Course_CourseGroup_Ref: group.CourseGroup_ID);
            long first = courses.Find(c => c.Course_Name == "English 1").Course_ID, second = courses.Find(c => c.Course_Name == "English 2").Course_ID;
            // English 2's row lists the course it asks for first.
            string after = user.Send(page, "/Prerequisite/Register", "=CoursePrerequisite_Course_Ref", second.ToString(), "CoursePrerequisite_Prerequisite_Ref", first.ToString());
            // The regex allows any whitespace between the prerequisite's name cell and its delete
            // link.
            Assert.Matches("<td>English 1</td>\\s*<td><a href=\"/Company/Course/Prerequisite/Delete/", after);
            // The edit form's ticked branch goes to BranchList, an unticked one the course has to BranchDelete (the form's script).
            after = user.Send(page, "/Company/Course/Register", "=Course_ID", second.ToString(), "BranchList", "[{\"BranchCourseAccessRel_Branch_Ref\":" + user.BranchID + ",\"isNew\":true}]");
            Assert.Contains("<td>Branch " + user.UserName + "</td>", after);
            // Group 1 captures the relation ID from the branch's checked checkbox; that ID is the
            // value BranchDelete needs on the next post.
            string rel = System.Text.RegularExpressions.Regex.Match(after, "data-branch=\"" + user.BranchID + "\" data-rel=\"(\\d+)\" checked").Groups[1].Value;
            // Sending only BranchDelete removes that one branch link from the existing course and
            // leaves its other fields alone.
            after = user.Send(page, "/Company/Course/Register", "=Course_ID", second.ToString(), "BranchDelete", rel);
            Assert.DoesNotContain("<td>Branch " + user.UserName + "</td>", after);
            // The prerequisite link is removed first so that no prerequisite row still names the
            // first course when it is deleted next.
            user.Get("/Company/Course/Prerequisite/Delete/" + CoursePrerequisites.SelectAllCoursePrerequisites(second)[0].CoursePrerequisite_ID + "?returnUrl=/Company/Index");
            // The return URL is escaped because it carries its own query string with GroupID.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Company/Course/Delete/" + first + "?returnUrl=" + Uri.EscapeDataString(page)));
            var parent = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = "Parent " + user.UserName };   // a group with a child group stays
            Edu_CourseGroup.InsertEdu_CourseGroup(ref parent);
            // The child group is posted through the page, with CourseGroup_Parent_Ref pointing at
            // the directly inserted parent.
            user.Send(page, "/Company/Course/Group/Register", "CourseGroup_Name", "Child " + user.UserName, "CourseGroup_Parent_Ref", parent.CourseGroup_ID.ToString());
            after = user.Get("/Company/Course/Group/Delete/" + parent.CourseGroup_ID + "?returnUrl=" + Uri.EscapeDataString(page));
            // The parent's delete is refused, and the page returned still lists the child group.
            Assert.Contains("امکان حذف اطلاعات", after);
            Assert.Contains("Child " + user.UserName, after);
        });

        [Fact]
        public void BranchIsEditedAndListed() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Find returns null if the city is missing, and the post below would then throw when
            // it reads City_Province_Ref.
            var city = Pub_City.SelectAllPub_City().Find(c => c.City_Name == "تهران");   // a province and its centre, as db/ seeds them
            // Branch_ID is the user's existing branch, so this is an edit; a new branch is
            // refused, as NewBranchIsRefusedForAnUnsignedCompany checks.
            string after = user.Send("/Company/Branch?PageIndex=999", "/Branch/Register", "=Branch_ID", user.BranchID.ToString(), "Branch_Name", "North " + user.UserName,
                "Branch_Code", "12", "Branch_PersonelPaymentStartDay", "1", "Branch_Province_Ref", city.City_Province_Ref.ToString(), "Branch_City_Ref", city.City_ID.ToString());
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains("North " + user.UserName, after);   // on the last page, where the newest branches are
            Assert.Contains("<td>تهران</td>", after);
            // The province saved on the row must be the one posted, and it is read from the
            // database rather than from the page.
            Assert.Equal(city.City_Province_Ref, Pub_Branch.SelectPub_Branch(user.BranchID).Branch_Province_Ref);
        });

        [Fact]
        public void UserIsAddedWithABranchListedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "clerk" + user.UserName;
            // IsApproved is posted as on, the value a ticked checkbox sends, and BranchList marks
            // the user's branch as a new link.
            user.Post("/Company/Users/Register", "UserName", name, "Password", "pass1234", "User_FName", "Reza", "User_LName", "Ahmadi", "IsApproved", "on",
                "BranchList", "[{\"UserBranchRel_Branch_Ref\":" + user.BranchID + ",\"isNew\":true}]", "returnUrl", "/Company/Users");
            // Giving the new user a branch puts them in the Branch role.
            Assert.True(Roles.IsUserInRole(name, "Branch"));
            // Two levels are added: one bound to the user's branch and one company-wide with a
            // null branch, which gives the Head prefix.
            foreach (long? branch in new long?[] { user.BranchID, null })
            {
                var level = new Pub_Access { Access_Company_Ref = 1, Access_Branch_Ref = branch, Access_Name = (branch == null ? "Head " : "Desk ") + name, Access_AttendancePrintCount = 1 };
                Pub_Access.InsertPub_Access(ref level);
            }
            // The Keyword filter narrows the list to the new user, whose name includes this test's
            // suffix.
            string list = user.Get("/Company/Users?Keyword=" + name);
            Assert.Contains(">Desk " + name + "<", list);   // the branch's own access levels and the company's
            Assert.Contains(">Head " + name + "<", list);
            Assert.Contains(">" + name + "<", list);
            // The row shows the access label for the branch the user was linked to.
            Assert.Contains("دسترسی " + "Branch " + user.UserName, list);
            // The membership key is cast to Guid to find the application's own user row, whose
            // User_ID the later calls need.
            var added = Pub_User.SelectPub_User(User_UserID: (Guid)Membership.GetUser(name).ProviderUserKey);
            // Its access in the branch as rendered (no access level), a department ticked as the page's script lists it.
            var department = new Pub_Department { Department_Company_Ref = 1, Department_Branch_Ref = user.BranchID, Department_Name = "Dep " + user.UserName };
            Pub_Department.InsertPub_Department(ref department);
            Assert.Contains("اطلاعات ثبت شد", user.Send("/Company/Users?Keyword=" + name, "/Users/Access/Register", "DepartmentList",
                "[{\"UserDepartmentRel_Department_Ref\":" + department.Department_ID + ",\"UserDepartmentRel_Branch_Ref\":" + user.BranchID + ",\"isNew\":true}]"));
            // The department link must be saved for this user in this branch, and it is checked in
            // the database rather than on the page.
            Assert.Contains(UserDepartments.SelectAllUserDepartments(added.User_ID, user.BranchID), d => d.UserDepartmentRel_Department_Ref == department.Department_ID);
            // The company's level given to a user in another branch: its attendance list prints once, as the level allows.
            var clerk = SignedIn.As("Branch");
            var cls = new Edu_Class { Class_Branch_Ref = clerk.BranchID, Class_Title = name };
            Edu_Class.InsertEdu_Class(ref cls);
            // The company-wide Head level is given to the clerk, and its AttendancePrintCount of 1
            // limits the clerk to one attendance list.
            user.Send("/Company/Users?Keyword=" + clerk.UserName, "/Users/Access/Register", "UserBranchRel_Access_Ref", Pub_Access.SelectAllPub_Access(1).Find(a => a.Access_Name == "Head " + name).Access_ID.ToString());
            // This first visit uses up the single allowed print, so the next visit is refused.
            clerk.Get("/BStimul/Attendance/" + cls.Class_ID);
            Assert.Contains("تعداد دفعات نمایش لیست ثبت نام از حد مجاز بیشتر است", clerk.Get("/BStimul/Attendance/" + cls.Class_ID));
            // Index 0 is taken because the user was registered with exactly one branch link.
            long relation = UserBranches.SelectAllUserBranches(added.User_ID)[0].UserBranchRel_ID;
            // Posting User_ID edits the existing user, and BranchDelete removes that one branch
            // link.
            user.Post("/Company/Users/Register", "User_ID", added.User_ID.ToString(), "UserName", name, "User_FName", "Reza", "IsApproved", "on",
                "BranchDelete", relation.ToString(), "returnUrl", "/Company/Users");
            // A wrong current password leaves the password and says so.
            Assert.Contains("تغییر رمز عبور انجام نشد", user.Post("/Company/Users/Register", "User_ID", added.User_ID.ToString(), "UserName", name, "User_FName", "Reza", "IsApproved", "on",
                "OldPassword", "wrong999", "Password", "other999", "returnUrl", "/Company/Users"));
            // Deleting the user also removes the membership account, so GetUser then returns null.
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Company/Users/Delete/" + added.User_ID + "?returnUrl=/Company/Users"));
            Assert.Null(Membership.GetUser(name));
        });

        [Fact]
        public void CustomerGroupIsAddedRenamedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "Group " + user.UserName;
            // The register page's response should already list the new group.
            Assert.Contains(name, user.Send("/Company/Customer/Group", "/Group/Register", "CustomerGroup_Name", name));
            var group = Pub_CustomerGroup.SelectAllPub_CustomerGroup(1).Find(g => g.CustomerGroup_Name == name);
            // The child group names the new group as its parent, which is what blocks the first
            // delete attempt below.
            user.Send("/Company/Customer/Group", "/Group/Register", "CustomerGroup_Name", "Child " + user.UserName, "CustomerGroup_Parent_Ref", group.CustomerGroup_ID.ToString());
            Assert.Contains("Renamed " + user.UserName, user.Send("/Company/Customer/Group", "/Group/Register", "=CustomerGroup_ID", group.CustomerGroup_ID.ToString(), "CustomerGroup_Name", "Renamed " + user.UserName));
            // A parent is kept while a child group names it.
            Assert.Contains("وجود ندارد: Pub_CustomerGroup", user.Get("/Company/Customer/Group/Delete/" + group.CustomerGroup_ID));
            // The child's ID is read from company 1's list by its name, because the post does not
            // return it.
            long child = Pub_CustomerGroup.SelectAllPub_CustomerGroup(1).Find(g => g.CustomerGroup_Name == "Child " + user.UserName).CustomerGroup_ID;
            // The child must go first; after that the parent has no child naming it and its delete
            // succeeds.
            Assert.Contains("گروه حذف شد.", user.Get("/Company/Customer/Group/Delete/" + child));
            Assert.Contains("گروه حذف شد.", user.Get("/Company/Customer/Group/Delete/" + group.CustomerGroup_ID));
        });

        [Fact]
        public void StuffIsAddedToAGroupListedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // One more than the company's highest stuff group code gives a code that no group
            // uses, so the group is not refused as a duplicate.
            string code = (Str_StuffGroup.SelectStr_StuffGroupMaxCode(1) + 1).ToString();
            user.Send("/Company/Stuff/Group/Data", "/Group/Register", "StuffGroup_Name", "Books " + user.UserName, "StuffGroup_Code", code);
            var group = Str_StuffGroup.SelectAllStr_StuffGroup(1).Find(g => g.StuffGroup_Name == "Books " + user.UserName);
            string page = "/Company/Stuff?ID=" + group.StuffGroup_ID;
            string after = user.Send(page, "/Company/Stuff/Register", "Stuff_Name", "Workbook", "Stuff_Code", "S" + user.UserName, "Stuff_SaleAmount", "2500");
            Assert.Contains("Workbook", after);
            // Index 0 is taken because the group is new and holds only this stuff item.
            long stuff = Str_Stuff.SelectAllStr_Stuff(1, Stuff_StuffGroup_Ref: group.StuffGroup_ID)[0].Stuff_ID;
            // The escaped return URL brings the delete back to the group's page, where the item is
            // then absent.
            Assert.DoesNotContain("Workbook", user.Get("/Company/Stuff/Delete/" + stuff + "?returnUrl=" + Uri.EscapeDataString(page)));
        });

        [Fact]
        public void TeacherIsAddedPutInABranchAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            string name = "T" + user.UserName;
            // A field the company requires of the teacher form (type 2) is required there.
            Assert.Contains("<td>شماره بیمه</td>", user.Send("/Company/RequiredFields", "/RequiredFields/Register", "=RequiredField_Type", "2", "RequiredField_Field", "Customer_InsuranceNo"));
            // No insurance number is posted, yet the check that follows expects no error
            // paragraph.
            string after = user.Send("/Company/Teacher", "/Company/Teacher/Register", "Customer_FName", "Mina", "Customer_LName", name, "Customer_Sex", "2",
                "Customer_NCode", "N" + name, "Customer_Username", name, "Customer_Password", "pass1234");
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.DoesNotContain("<p class=\"error\">", after);
            // The form is rendered again with the insurance number field marked required.
            Assert.Contains("name=\"Customer_InsuranceNo\" required=\"required\"", after);
            // Company 1's field is deleted by its ID so that it does not stay behind as a
            // requirement.
            user.Get("/Company/RequiredFields/Delete/" + Pub_RequiredField.SelectAllPub_RequiredField(1, 2).Find(f => f.RequiredField_Field == "Customer_InsuranceNo").RequiredField_ID);
            var other = new Pub_RequiredField { RequiredField_Company_Ref = 2, RequiredField_Type = 2, RequiredField_Field = "Customer_InsuranceNo" };
            Pub_RequiredField.InsertPub_RequiredField(ref other);   // another company's field is not deleted
            // A field of company 2 is refused to this company 1 user, and it remains afterwards.
            Assert.Contains("دسترسی مجاز نیست", user.Get("/Company/RequiredFields/Delete/" + other.RequiredField_ID));
            Assert.Contains(Pub_RequiredField.SelectAllPub_RequiredField(2, 2), f => f.RequiredField_ID == other.RequiredField_ID);
            // Registering a teacher with a username and password creates a membership user in the
            // Teacher role.
            Assert.True(Roles.IsUserInRole(name, "Teacher"));
            // The customer row is found through the membership key, in the same way as the user
            // row in the earlier users test.
            long teacher = Pub_Customer.SelectPub_Customer(null, 1, Customer_UserID: (Guid)Membership.GetUser(name).ProviderUserKey).Customer_ID;
            // Looked up by national code, the teacher comes back without the password.
            string found = user.Get("/Company/Customer/Exists/N" + name);
            // The trailing comma pins the ID exactly, so an ID that only starts with the same
            // digits cannot match.
            Assert.Contains("\"Customer_ID\":" + teacher + ",", found);
            Assert.Contains("\"Customer_Password\":\"\"", found);
            // The search form's branch is the one a teacher is added to; the group list is that branch's, at its teachers' group.
            var level = new Pub_OrgLevel { OrgLevel_Company_Ref = 1, OrgLevel_Name = "Level " + user.UserName };
            Pub_OrgLevel.InsertPub_OrgLevel(ref level);
            string page = "/Company/Teacher?Keyword=" + name + "&BranchID=" + user.BranchID;
            // The customer ID and the org level list go to the branch of the page's BranchID,
            // which the search form carries.
            after = user.Send(page, "/Teacher/Branch/Register", "=CustomerBranchRel_Customer_Ref", teacher.ToString(),
                "OrgLevelList", "[{\"CustomerOrgLevelRel_OrgLevel_Ref\":" + level.OrgLevel_ID + ",\"isNew\":true}]");
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Matches("<td>Branch " + user.UserName + "</td>\\s*<td>مدرسین</td>", after);
            // A course of the teacher's, and its price for a class type picked as the list starts.
            var courses = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = "G" + user.UserName };
            Edu_CourseGroup.InsertEdu_CourseGroup(ref courses);
            var course = new Edu_Course { Course_CourseGroup_Ref = courses.CourseGroup_ID, Course_Name = "Course " + user.UserName };
            Edu_Course.InsertEdu_Course(ref course);
            var type = new Edu_ClassType { ClassType_Company_Ref = 1, ClassType_Name = "Type " + user.UserName };
            Edu_ClassType.InsertEdu_ClassType(ref type);
            // The teacher is linked to a directly inserted course with the company's new class
            // type.
            user.Send(page, "/Teacher/Course/Register", "=CourseTeacherRel_Customer_Ref", teacher.ToString(), "CourseTeacherRel_Course_Ref", course.Course_ID.ToString());
            // Index 0 is taken because the teacher has only this one course link.
            long rel = CourseTeacher.SelectAllCourseTeacher(1, teacher)[0].CourseTeacherRel_ID;
            // Only the session price is posted; the class type must be filled in anyway, so it is
            // asserted to be non-zero.
            user.Send("/Company/Teacher/Course/ClassType/" + rel, "/ClassType/Register", "CourseTeacherClassTypeRel_PriceSession", "500");
            Assert.NotEqual(0, Edu_CourseTeacherClassTypeRel.SelectAllEdu_CourseTeacherClassTypeRel(rel)[0].CourseTeacherClassTypeRel_ClassType_Ref);
            user.Get("/Company/Teacher/Course/Delete/" + rel + "?returnUrl=/Company/Index");
            // Kind 2 selects the teacher's branch links, the kind that the teacher links in this
            // file use.
            long relation = CustomerBranchRelation.SelectAllCustomerBranchRelation(teacher, 2)[0].CustomerBranchRel_ID;
            // The branch's row takes its org level off, or the teacher could not go.
            user.Send(page, "/Teacher/Branch/Register", "=CustomerBranchRel_ID", relation.ToString(),
                "OrgLevelDelete", Pub_CustomerOrgLevelRel.SelectAllPub_CustomerOrgLevelRel(user.BranchID, teacher)[0].CustomerOrgLevelRel_ID.ToString());
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Company/Teacher/Branch/Delete/" + relation + "?returnUrl=" + Uri.EscapeDataString(page)));
            // Deleting the teacher after the branch link is gone also removes their membership
            // account.
            after = user.Get("/Company/Teacher/Delete/" + teacher + "?returnUrl=" + Uri.EscapeDataString(page));
            Assert.Contains("اطلاعات حذف شد.", after);
            Assert.Null(Membership.GetUser(name));
        });

        [Fact]
        public void TeacherWorkCountsTheSessionsHeld() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // The teacher is another signed-in user; their CustomerID is what the links below
            // refer to.
            var teacher = SignedIn.As("Teacher");
            // Teacher work is counted in the company's default branch, for its teachers (organisation level type 3).
            var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = "Main " + user.UserName, Branch_IsDefault = true, Branch_PersonelPaymentStartDay = 1 };
            Pub_Branch.InsertPub_Branch(ref branch);
            // The default branch is read back, because the one returned may not be the branch just
            // inserted if another default already exists.
            branch = Pub_Branch.SelectPub_BranchDefault(1);
            // Single throws unless company 1 has exactly one org level of type 3.
            var level = Pub_OrgLevel.SelectAllPub_OrgLevel(1).Single(l => l.OrgLevel_Type == 3);
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = teacher.CustomerID, CustomerBranchRel_Branch_Ref = branch.Branch_ID, CustomerBranchRel_Kind = 2 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            var orgLevel = new Pub_CustomerOrgLevelRel { CustomerOrgLevelRel_Customer_Ref = teacher.CustomerID, CustomerOrgLevelRel_Branch_Ref = branch.Branch_ID, CustomerOrgLevelRel_OrgLevel_Ref = level.OrgLevel_ID };
            Pub_CustomerOrgLevelRel.InsertPub_CustomerOrgLevelRel(ref orgLevel);
            var cls = new Edu_Class { Class_Branch_Ref = branch.Branch_ID, Class_Title = "Class " + user.UserName, Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            // Payment type 2 with 1000 is the per-session rate; the page shows it as
            // session-based.
            var rel = new Edu_ClassTeacherRel { ClassTeacherRel_Class_Ref = cls.Class_ID, ClassTeacherRel_Teacher_Ref = teacher.CustomerID, ClassTeacherRel_Payment = 1000, ClassTeacherRel_PaymentType = 2, ClassTeacherRel_MainTeacher = true };
            Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref rel);
            // Two sessions have status 1 and one has status 4; only the two with status 1 count as
            // held in the totals checked at the end.
            foreach (int status in new[] { 1, 1, 4 })
            {
                // The session date falls inside the FromDate to ToDate range of the page below.
                var session = new Edu_ClassSessions { ClassSessions_Class_Ref = cls.Class_ID, ClassSessions_Date = new DateTime(2024, 5, 5), ClassSessions_Status = status };
                Edu_ClassSessions.InsertEdu_ClassSessions(ref session);
            }
            string page = "/Company/TeacherWork?CustomerID=" + teacher.CustomerID + "&FromDate=1403/02/01&ToDate=1403/02/31";
            string html = user.Get(page);
            Assert.Contains("<td>" + cls.Class_Title + "</td>", html);
            Assert.Contains("<td>جلسه ای</td>", html);
            // RegisterAll settles the work of every teacher in the range and returns to the
            // returnUrl page.
            string after = user.Post("/Company/TeacherWork/RegisterAll", "ClassSessions_BeginDate", "1403/02/01", "ClassSessions_EndDate", "1403/02/31",
                "PersonelPremium_Name", "Ordibehesht", "PersonelPremiumDtl_Date", "1403/02/31", "returnUrl", page);
            // The message names the teacher by first name and username, with the first name set
            // when SignedIn creates the teacher.
            Assert.Contains("Sara " + teacher.UserName + ": اطلاعات ثبت شد.", after);
            // Two sessions held, at 1000 a session, are now cleared.
            Assert.Contains("<td>2</td>\n            <td>2000</td>", after.Replace("\r", ""));
        });

        [Fact]
        public void ModalsOpenTheirSearches() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var teacher = SignedIn.As("Teacher");
            // CustomerBranchRel_Ok is true and the link is to the company user's branch, which the
            // branch-customer search below needs to find the teacher.
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = teacher.CustomerID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 2, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            Assert.Contains(teacher.UserName, user.Get("/CompanyModal/Customer?Keyword=" + teacher.UserName + "&IsTeacher=1"));
            Assert.Contains(teacher.UserName, user.Get("/CompanyModal/BranchCustomer?Keyword=" + teacher.UserName));
            // These two modals are checked only for their search forms, with no results.
            Assert.Contains("name=\"Keyword\"", user.Get("/CompanyModal/Class"));
            Assert.Contains("action=\"/Company/Teacher/RFID/Search\"", user.Get("/CompanyModal/RFID"));
        });

        // ---------------------------------------------------------------- rules and error paths

        [Fact]
        public void NewBranchIsRefusedForAnUnsignedCompany() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // The count is read before the post so the branch count can be compared afterwards.
            int before = Pub_Branch.SelectAllPub_BranchCount(1);
            // Only a name is posted, with no Branch_ID, so this asks for a new branch and must be
            // refused.
            string after = user.Post("/Company/Branch/Register", "Branch_Name", "Refused " + user.UserName, "returnUrl", "/Company/Branch");
            Assert.DoesNotContain("اطلاعات ثبت شد.", after);
            Assert.DoesNotContain("Refused " + user.UserName, after);
            // The count must be unchanged, proving that no row was written even though a page came
            // back.
            Assert.Equal(before, Pub_Branch.SelectAllPub_BranchCount(1));
        });

        [Fact]
        public void DeletingIsRefusedWhileOtherRowsUseTheRow() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Each refusal message ends with the table that still uses the row, and the checks
            // below append that table's name.
            const string refused = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: ";
            // A year with credits in it (CanDeleteYear).
            var credit = new Csh_Credit { Credit_Branch_Ref = user.BranchID, Credit_Year_Ref = user.YearID, Credit_Date = DateTime.Now };
            // A credit in the user's current year is enough to block that year's delete.
            Csh_Credit.InsertCsh_Credit(ref credit);
            Assert.Contains(refused + "Csh_Credit", user.Get("/Company/Year/Delete/" + user.YearID));
            // A term given to a department.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Name = "T" + user.UserName };
            Edu_Term.InsertEdu_Term(ref term);
            // Department 1 is assumed to exist for company 1; the link it makes blocks the term's
            // delete.
            user.Post("/Company/Term/Department/Register", "TermDepartmentRel_Term_Ref", term.Term_ID.ToString(), "TermDepartmentRel_Department_Ref", "1", "returnUrl", "/Company/Term");
            Assert.Contains(refused + "Edu_TermDepartmentRel", user.Get("/Company/Term/Delete/" + term.Term_ID + "?returnUrl=/Company/Term"));
            // A user with a branch, a stuff group with stuff in it.
            Assert.Contains(refused + "Pub_UserBranchRel", user.Get("/Company/Users/Delete/" + user.UserID + "?returnUrl=/Company/Users"));
            // Adding UserID to 900000 gives each user a different code, for example 900017 for
            // user 17, in a range apart from the 800000 range used in the next test.
            var group = new Str_StuffGroup { StuffGroup_Company_Ref = 1, StuffGroup_Name = "G" + user.UserName, StuffGroup_Code = 900000 + (int)user.UserID };
            Str_StuffGroup.InsertStr_StuffGroup(ref group);
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_StuffGroup_Ref = group.StuffGroup_ID, Stuff_Name = "Pen", Stuff_Code = "P" + user.UserName };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            Assert.Contains(refused + "Str_Stuff", user.Get("/Company/Stuff/Group/Delete/" + group.StuffGroup_ID));
        });

        [Fact]
        public void CodesAndNamesTakenAreRefused() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var group = new Str_StuffGroup { StuffGroup_Company_Ref = 1, StuffGroup_Name = "G" + user.UserName, StuffGroup_Code = 800000 + (int)user.UserID };
            Str_StuffGroup.InsertStr_StuffGroup(ref group);
            // A second group posted with the existing group's code is refused.
            Assert.Contains("کد تکراری است", user.Post("/Company/Stuff/Group/Register", "StuffGroup_Name", "Other", "StuffGroup_Code", group.StuffGroup_Code.ToString()));
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_StuffGroup_Ref = group.StuffGroup_ID, Stuff_Name = "Pen", Stuff_Code = "P" + user.UserName };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // The stuff code is checked as taken even though the name is different.
            Assert.Contains("کد کالا تکراری است", user.Post("/Company/Stuff/Register", "Stuff_StuffGroup_Ref", group.StuffGroup_ID.ToString(), "Stuff_Name", "Other",
                "Stuff_Code", stuff.Stuff_Code, "Stuff_SaleAmount", "1", "returnUrl", "/Company/Stuff"));
            // The signed-in user's own username is already a membership user.
            Assert.Contains("کاربر با نام کاربری انتخاب شده در سیستم موجود است", user.Post("/Company/Users/Register", "UserName", user.UserName, "Password", "pass1234", "returnUrl", "/Company/Users"));
            // A new teacher given a branch clerk's username is refused; the clerk's password stays.
            var clerk = SignedIn.As("Branch");
            Assert.Contains("نام کاربری قبلاً استفاده شده است.", user.Post("/Company/Teacher/Register", "Customer_FName", "Mina", "Customer_LName", clerk.UserName, "Customer_Sex", "2",
                "Customer_MarriageType", "1", "Customer_Username", clerk.UserName, "Customer_Password", "other999", "returnUrl", "/Company/Teacher"));
            // The clerk's password pass1234 must still validate, proving that the refused post did
            // not reset it to other999.
            Assert.True(Membership.ValidateUser(clerk.UserName, "pass1234"));
        });

        [Fact]
        public void TeacherRulesRefuseABadNationalCodeATakenCardAndASecondPlaceInABranch() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // Find returns null if no country has Country_IsMain set, and reading Country_ID would
            // then throw.
            long iran = Pub_Country.SelectAllPub_Country().Find(c => c.Country_IsMain).Country_ID;   // as db/ seeds it
            // A ten-digit code that fails the national-code check is refused when the main country
            // is chosen.
            Assert.Contains("کد ملی نامعتبر است.", user.Post("/Company/Teacher/Register", "Customer_FName", "Bad", "Customer_NCode", "1234567890",
                "Customer_Country_Ref", iran.ToString(), "Customer_Sex", "1", "Customer_MarriageType", "1", "returnUrl", "/Company/Index"));
            var first = SignedIn.As("Teacher");
            var second = SignedIn.As("Teacher");
            // The card is given to the first teacher, so giving the same value to the second is
            // refused, and the message names its holder.
            user.Post("/Company/Teacher/RFID/Register", "Customer_ID", first.CustomerID.ToString(), "Customer_RFID", "C" + first.UserName, "returnUrl", "/Company/Index");
            Assert.Contains("RFID قبلاً به Sara " + first.UserName + " اختصاص داده شده است.", user.Post("/Company/Teacher/RFID/Register",
                "Customer_ID", second.CustomerID.ToString(), "Customer_RFID", "C" + first.UserName, "returnUrl", "/Company/Index"));
            // The teacher is in its branch already (SignedIn); a second place there, or another teacher's code, is refused.
            Assert.Contains("اطلاعات قبلاً در این شعبه ثبت شده است.", user.Post("/Company/Teacher/Branch/Register", "CustomerBranchRel_Customer_Ref", first.CustomerID.ToString(),
                "CustomerBranchRel_Branch_Ref", first.BranchID.ToString(), "CustomerBranchRel_Code", "7", "returnUrl", "/Company/Index"));
            // This puts the first teacher in the company user's branch with personnel code 7.
            user.Post("/Company/Teacher/Branch/Register", "CustomerBranchRel_Customer_Ref", first.CustomerID.ToString(), "CustomerBranchRel_Branch_Ref", user.BranchID.ToString(),
                "CustomerBranchRel_Code", "7", "returnUrl", "/Company/Index");
            // The second teacher is refused the same code in that branch, because codes are unique
            // within a branch.
            Assert.Contains("کد پرسنلی قبلاً استفاده شده است.", user.Post("/Company/Teacher/Branch/Register", "CustomerBranchRel_Customer_Ref", second.CustomerID.ToString(),
                "CustomerBranchRel_Branch_Ref", user.BranchID.ToString(), "CustomerBranchRel_Code", "7", "returnUrl", "/Company/Index"));
            // With 7 taken, the next code offered for the branch is expected to be 8.
            Assert.Equal("8", user.Get("/Company/Teacher/Branch/NewCode/" + user.BranchID));
        });

        [Fact]
        public void AYearOfAnotherCompanyIsNotFound() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            // This year belongs to company 2, while the signed-in user works for company 1.
            var other = new Pub_Year { Year_Company_Ref = 2, Year_No = 1400, Year_BeginDate = new DateTime(2021, 3, 21), Year_EndDate = new DateTime(2022, 3, 20) };
            Pub_Year.InsertPub_Year(ref other);
            // Sending Year_ID makes this an edit; the year is not found for this company, so
            // nothing is saved.
            Assert.Contains("اطلاعات یافت نشد.", user.Post("/Company/Year/Register", "Year_ID", other.Year_ID.ToString(), "Year_No", "1401",
                "Year_BeginDate", "1401/01/01", "Year_EndDate", "1401/12/29"));
            // The stored year number stays at 1400, which confirms the edit was not written.
            Assert.Equal(1400, Pub_Year.SelectPub_Year(other.Year_ID).Year_No);
            // Assert.Equal needs the whole response to be exactly the not-found text.
            Assert.Equal("اطلاعات یافت نشد.", user.Get("/Company/Year/SetCurrent/" + other.Year_ID));
        });

        [Fact]
        public void OrderAndCurrentMoveAmongTheCompanysTerms() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var first = new Edu_Term { Term_Company_Ref = 1, Term_Name = "A" + user.UserName };
            var second = new Edu_Term { Term_Company_Ref = 1, Term_Name = "B" + user.UserName };
            Edu_Term.InsertEdu_Term(ref first);
            Edu_Term.InsertEdu_Term(ref second);
            // The orders are compared relative to the first term's starting value, because their
            // absolute values depend on the terms already there.
            int before = Edu_Term.SelectEdu_Term(first.Term_ID).Term_Order;
            // Moving the second term up swaps it with the first; if the first held 5, the second
            // now holds 5 and the first holds 6.
            user.Get("/Company/Term/IncreaseOrder/" + second.Term_ID + "?returnUrl=/Company/Term");
            Assert.Equal(before, Edu_Term.SelectEdu_Term(second.Term_ID).Term_Order);
            Assert.Equal(before + 1, Edu_Term.SelectEdu_Term(first.Term_ID).Term_Order);
            // Moving it back down returns the first term to its starting order.
            user.Get("/Company/Term/DecreaseOrder/" + second.Term_ID + "?returnUrl=/Company/Term");
            Assert.Equal(before, Edu_Term.SelectEdu_Term(first.Term_ID).Term_Order);
            Assert.Equal("ترم جاری تغییر کرد", user.Get("/Company/Term/SetCurrent/" + first.Term_ID));
            // Making the second term current clears the flag on the first, so only one of the
            // company's terms is current at a time.
            Assert.Equal("ترم جاری تغییر کرد", user.Get("/Company/Term/SetCurrent/" + second.Term_ID));
            Assert.False(Edu_Term.SelectEdu_Term(first.Term_ID).Term_IsCurrent);
            Assert.True(Edu_Term.SelectEdu_Term(second.Term_ID).Term_IsCurrent);
        });

        [Fact]
        public void ArchivedCoursesShowOnlyWhenAskedAndACourseIsNotItsOwnPrerequisite() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Company");
            var group = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = "G" + user.UserName };
            Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
            // The course is inserted already archived, so it is hidden from the default list.
            var course = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Name = "Old " + user.UserName, Course_Archive = true };
            Edu_Course.InsertEdu_Course(ref course);
            Assert.DoesNotContain(course.Course_Name, user.Get("/Company/Course?GroupID=" + group.CourseGroup_ID));
            // Archive=true in the query brings archived courses into the list.
            Assert.Contains(course.Course_Name, user.Get("/Company/Course?GroupID=" + group.CourseGroup_ID + "&Archive=true"));
            // Using the same course ID for both the course and its prerequisite is refused.
            Assert.Contains("دوره نمیتواند پیش نیاز خودش باشد", user.Post("/Company/Course/Prerequisite/Register", "CoursePrerequisite_Course_Ref", course.Course_ID.ToString(),
                "CoursePrerequisite_Prerequisite_Ref", course.Course_ID.ToString(), "returnUrl", "/Company/Index"));
        });
    }
}
