/*
 * Registers the URL routes for the Company administration area into an ASP.NET MVC
 * RouteCollection. Each Company/... path pattern is tied to a controller and action through its
 * defaults object. The routing table tries routes in the order they were added and uses the first
 * one that matches, so most blocks list their literal-segment routes first and their broadest
 * pattern, such as Company/X/{id} to Index, last. Nearly every parameter is UrlParameter.Optional
 * and none has a constraint, so a missing trailing segment is accepted and any text is accepted in
 * a present one. Route names must be unique within the collection, because adding a duplicate name
 * throws.
 */
namespace Solmedex
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;

    public partial class RouteConfig
    {
        #region -->  Company
        /// <summary>
        /// Appends every Company route to the collection it is given; it returns nothing and keeps
        /// no state. Calling it twice on the same collection throws at the first repeated route
        /// name. Routes already in the collection are tried before these, so a broader pattern
        /// added earlier, such as a generic {controller}/{action}/{id}, could catch some Company
        /// URLs before any route here. That makes the position of this call among other
        /// registrations part of its behaviour.
        /// </summary>
        public static void RegisterCompanyRoutes(RouteCollection routes)
        {
            //---------------------------------Branch------------------------------------
            routes.MapRoute("CompanyBranchData", "Company/Branch/Data/{PageIndex}", new { controller = "CompanyBranch", action = "Data", PageIndex = UrlParameter.Optional });
            // Routes are matched by list position, not by how specific they are. If the catch-all
            // Company/Branch/{PageIndex} at the end of this block came before these lines,
            // Company/Branch/Delete with no id would bind PageIndex to the text Delete and reach
            // Index. The Data route above depends on the same order. No constraint is set on id,
            // so Company/Branch/Delete/abc still matches, and turning the text into a number is
            // left to the action's parameter binding.
            routes.MapRoute("CompanyBranchDelete", "Company/Branch/Delete/{id}", new { controller = "CompanyBranch", action = "Delete", id = UrlParameter.Optional });
            // Both Company/Branch/Register and Company/Branch/Register/12 reach the same Register
            // action, the second with id set to 12. The action therefore has to handle an absent
            // id as well as a present one.
            routes.MapRoute("CompanyBranchRegister", "Company/Branch/Register/{id}", new { controller = "CompanyBranch", action = "Register", id = UrlParameter.Optional });
            // The Departments, Accounts, Discounts and Access routes below share one shape: a
            // single literal under Company/Branch plus an optional id. With the id present the URL
            // has four segments and cannot match the three-segment Index route at the end. Without
            // the id, only the earlier position of these lines keeps Company/Branch/Departments
            // from being read as a page index.
            routes.MapRoute("CompanyBranchDepartments", "Company/Branch/Departments/{id}", new { controller = "CompanyBranch", action = "Departments", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchAccounts", "Company/Branch/Accounts/{id}", new { controller = "CompanyBranch", action = "Accounts", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchDiscounts", "Company/Branch/Discounts/{id}", new { controller = "CompanyBranch", action = "Discounts", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchAccess", "Company/Branch/Access/{id}", new { controller = "CompanyBranch", action = "Access", id = UrlParameter.Optional });
            // The ComboBox action name recurs in several blocks in this method. Each pattern
            // carries its own controller default, so the same action name runs on a different
            // controller depending on the literal segments in the path.
            routes.MapRoute("CompanyBranchComboBox", "Company/Branch/ComboBox/{id}", new { controller = "CompanyBranch", action = "ComboBox", id = UrlParameter.Optional });
            // Must stay above the Term route on the next line. Company/Branch/Term/MultiSelect
            // with no id matches here first and reaches TermMultiSelect with id absent. If the two
            // lines were swapped, Term/{id} would take that URL and pass Term the id value
            // MultiSelect. With an id, as in Company/Branch/Term/MultiSelect/4, the URL has five
            // segments and only this route can match it.
            routes.MapRoute("CompanyBranchTermMultiSelect", "Company/Branch/Term/MultiSelect/{id}", new { controller = "CompanyBranch", action = "TermMultiSelect", id = UrlParameter.Optional });
            // Goes to the Term action on CompanyBranch. The company-wide Company/Term routes
            // further down go to CompanyTerm instead; the Branch segment is the only thing that
            // separates the two.
            routes.MapRoute("CompanyBranchTerm", "Company/Branch/Term/{id}", new { controller = "CompanyBranch", action = "Term", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchClasses", "Company/Branch/Classes/{id}", new { controller = "CompanyBranch", action = "Classes", id = UrlParameter.Optional });
            // Company/Branch/ClassType/5 reaches ClassType on CompanyBranch, while
            // Company/ClassType further down goes to the separate CompanyClassType controller.
            // Which one runs depends only on whether Branch appears in the path.
            routes.MapRoute("CompanyBranchClassType", "Company/Branch/ClassType/{id}", new { controller = "CompanyBranch", action = "ClassType", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchMarketingType", "Company/Branch/MarketingType/{id}", new { controller = "CompanyBranch", action = "MarketingType", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchTag", "Company/Branch/Tag/{id}", new { controller = "CompanyBranch", action = "Tag", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchRoom", "Company/Branch/Room/{id}", new { controller = "CompanyBranch", action = "Room", id = UrlParameter.Optional });
            // Unlike its neighbours, this route takes two optional values. Company/Branch/Exam/3/8
            // yields BranchID 3 and DepartmentID 8, Company/Branch/Exam/3 yields BranchID 3 with
            // no DepartmentID, and Company/Branch/Exam yields neither. A DepartmentID cannot be
            // given without a BranchID, because the segments fill from the left. The values arrive
            // as BranchID and DepartmentID, not id, so action parameters need those names to bind
            // from the path.
            routes.MapRoute("CompanyBranchExam", "Company/Branch/Exam/{BranchID}/{DepartmentID}", new { controller = "CompanyBranch", action = "Exam", BranchID = UrlParameter.Optional, DepartmentID = UrlParameter.Optional });
            // Literal segments match whole segments only. Company/Branch/ExamScore/2 can therefore
            // never match the Exam literal above with BranchID set to ExamScore, and the two
            // routes stay independent despite the shared prefix.
            routes.MapRoute("CompanyBranchExamScore", "Company/Branch/ExamScore/{id}", new { controller = "CompanyBranch", action = "ExamScore", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchCourse", "Company/Branch/Course/{id}", new { controller = "CompanyBranch", action = "Course", id = UrlParameter.Optional });
            // Course and CourseGroup are separate literals, so neither route can take the other's
            // URLs, whatever their order. Both reach actions on CompanyBranch, not on the
            // CompanyCourse controller registered later.
            routes.MapRoute("CompanyBranchCourseGroup", "Company/Branch/CourseGroup/{id}", new { controller = "CompanyBranch", action = "CourseGroup", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchCustomerGroup", "Company/Branch/CustomerGroup/{id}", new { controller = "CompanyBranch", action = "CustomerGroup", id = UrlParameter.Optional });
            // ChargePlace under Branch is an action of CompanyBranch. The Company/ChargePlace
            // routes further down belong to the CompanyChargePlace controller.
            routes.MapRoute("CompanyBranchChargePlace", "Company/Branch/ChargePlace/{id}", new { controller = "CompanyBranch", action = "ChargePlace", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchStorage", "Company/Branch/Storage/{id}", new { controller = "CompanyBranch", action = "Storage", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchStuff", "Company/Branch/Stuff/{id}", new { controller = "CompanyBranch", action = "Stuff", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBranchStuffGroup", "Company/Branch/StuffGroup/{id}", new { controller = "CompanyBranch", action = "StuffGroup", id = UrlParameter.Optional });
            // Company/Branch/Customer/7 goes to CompanyBranch. The Company/Customer paths
            // registered later go to the separate CompanyCustomer controller.
            routes.MapRoute("CompanyBranchCustomer", "Company/Branch/Customer/{id}", new { controller = "CompanyBranch", action = "Customer", id = UrlParameter.Optional });
            // Registered last in the branch block because its single parameter matches any third
            // segment, so every literal route above has to be tried first. Company/Branch/2
            // reaches Index with PageIndex 2, and Company/Branch reaches it with no page. An
            // unknown word, as in Company/Branch/Foo, also lands here with PageIndex Foo instead
            // of failing to route. Paths longer than three segments never match this route.
            routes.MapRoute("CompanyBranch", "Company/Branch/{PageIndex}", new { controller = "CompanyBranch", action = "Index", PageIndex = UrlParameter.Optional });
            //---------------------------------Department----------------------------------
            routes.MapRoute("CompanyDepartmentDelete", "Company/Department/Delete/{id}", new { controller = "CompanyDepartment", action = "Delete", id = UrlParameter.Optional });
            // This block keeps the same order as the branch block. The literal Delete, Register,
            // ComboBox and Access routes sit above Company/Department/{id}, which would otherwise
            // treat Company/Department/Register as an Index request with id Register.
            routes.MapRoute("CompanyDepartmentRegister", "Company/Department/Register/{id}", new { controller = "CompanyDepartment", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDepartmentComboBox", "Company/Department/ComboBox/{id}", new { controller = "CompanyDepartment", action = "ComboBox", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDepartmentAccess", "Company/Department/Access/{id}", new { controller = "CompanyDepartment", action = "Access", id = UrlParameter.Optional });
            // The department Index takes an optional id rather than a page index.
            // Company/Department/5 reaches Index with id 5, and any unmatched third segment lands
            // here as well.
            routes.MapRoute("CompanyDepartment", "Company/Department/{id}", new { controller = "CompanyDepartment", action = "Index", id = UrlParameter.Optional });
            //---------------------------------Bank----------------------------------
            routes.MapRoute("CompanyBankDelete", "Company/Bank/Delete/{id}", new { controller = "CompanyBank", action = "Delete", id = UrlParameter.Optional });
            // No pattern in the bank block has a parameter where another has a literal, so the
            // order within this block does not change which route matches.
            routes.MapRoute("CompanyBankRegister", "Company/Bank/Register/{id}", new { controller = "CompanyBank", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBankAccess", "Company/Bank/Access/{id}", new { controller = "CompanyBank", action = "Access", id = UrlParameter.Optional });
            // Bank account operations sit one level deeper, under Account, and map to AccountData,
            // AccountDelete and AccountRegister on the same CompanyBank controller. The extra
            // Account segment keeps them apart from the bank's own Delete and Register routes.
            routes.MapRoute("CompanyBankAccountData", "Company/Bank/Account/Data/{id}", new { controller = "CompanyBank", action = "AccountData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBankAccountDelete", "Company/Bank/Account/Delete/{id}", new { controller = "CompanyBank", action = "AccountDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyBankAccountRegister", "Company/Bank/Account/Register/{id}", new { controller = "CompanyBank", action = "AccountRegister", id = UrlParameter.Optional });
            // This pattern has no parameters, so only the exact path Company/Bank reaches Index;
            // Company/Bank/5 matches no route in this method.
            routes.MapRoute("CompanyBank", "Company/Bank", new { controller = "CompanyBank", action = "Index" });
            //---------------------------------Access----------------------------------
            routes.MapRoute("CompanyAccessDelete", "Company/Access/Delete/{id}", new { controller = "CompanyAccess", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccessRegister", "Company/Access/Register/{id}", new { controller = "CompanyAccess", action = "Register", id = UrlParameter.Optional });
            // The defaults include an optional id, but the pattern has no {id} segment, so the URL
            // itself can never supply one. Only the exact path Company/Access matches.
            routes.MapRoute("CompanyAccess", "Company/Access", new { controller = "CompanyAccess", action = "Index", id = UrlParameter.Optional });
            //-------------------------------------Users---------------------------------
            routes.MapRoute("CompanyUsersData", "Company/Users/Data/{PageIndex}/{id}", new { controller = "CompanyUsers", action = "Data", PageIndex = UrlParameter.Optional, id = UrlParameter.Optional });
            // The Data route just above takes two optional values in order.
            // Company/Users/Data/2/15 gives PageIndex 2 and id 15. Company/Users/Data/15 gives
            // PageIndex 15 and no id, because a single value always fills the first parameter.
            routes.MapRoute("CompanyUsersDelete", "Company/Users/Delete/{id}", new { controller = "CompanyUsers", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersRegister", "Company/Users/Register/{id}", new { controller = "CompanyUsers", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersBranches", "Company/Users/Branches/{id}", new { controller = "CompanyUsers", action = "Branches", id = UrlParameter.Optional });
            // Must stay above the Access route below. Company/Users/Access/Register/9 has five
            // segments and can only match here. Without an id, Company/Users/Access/Register would
            // otherwise match Access/{id} and reach Access with id Register.
            routes.MapRoute("CompanyUsersAccessRegister", "Company/Users/Access/Register/{id}", new { controller = "CompanyUsers", action = "AccessRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersDepartments", "Company/Users/Departments/{id}", new { controller = "CompanyUsers", action = "Departments", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersAccounts", "Company/Users/Accounts/{id}", new { controller = "CompanyUsers", action = "Accounts", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersDiscounts", "Company/Users/Discounts/{id}", new { controller = "CompanyUsers", action = "Discounts", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersRequestTypes", "Company/Users/RequestTypes/{id}", new { controller = "CompanyUsers", action = "RequestTypes", id = UrlParameter.Optional });
            // Four segments with the id, three without. Company/Users/Access alone reaches Access
            // with no id, because the three-segment routes above use other literals.
            routes.MapRoute("CompanyUsersAccess", "Company/Users/Access/{id}", new { controller = "CompanyUsers", action = "Access", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersComboBox", "Company/Users/ComboBox/{id}", new { controller = "CompanyUsers", action = "ComboBox", id = UrlParameter.Optional });
            routes.MapRoute("CompanyUsersSearch", "Company/Users/Search/{id}", new { controller = "CompanyUsers", action = "Search", id = UrlParameter.Optional });
            // Only the exact path Company/Users matches. The PageIndex default is attached to the
            // route, but no segment of this URL can set it; a page number in the path is accepted
            // only by the Data route above.
            routes.MapRoute("CompanyUsers", "Company/Users", new { controller = "CompanyUsers", action = "Index", PageIndex = UrlParameter.Optional });
            //-------------------------------------Term---------------------------------
            routes.MapRoute("CompanyTermData", "Company/Term/Data/{PageIndex}", new { controller = "CompanyTerm", action = "Data", PageIndex = UrlParameter.Optional });
            // The two order routes differ only in their literal and action, and each passes a
            // single optional id. Company/Term/IncreaseOrder/4 reaches IncreaseOrder with id 4.
            routes.MapRoute("CompanyTermIncreaseOrder", "Company/Term/IncreaseOrder/{id}", new { controller = "CompanyTerm", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermDecreaseOrder", "Company/Term/DecreaseOrder/{id}", new { controller = "CompanyTerm", action = "DecreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermDelete", "Company/Term/Delete/{id}", new { controller = "CompanyTerm", action = "Delete", id = UrlParameter.Optional });
            // SetCurrent appears here for CompanyTerm and again in the Year block for CompanyYear.
            // The path prefix decides which controller runs.
            routes.MapRoute("CompanyTermSetCurrent", "Company/Term/SetCurrent/{id}", new { controller = "CompanyTerm", action = "SetCurrent", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermRegister", "Company/Term/Register/{id}", new { controller = "CompanyTerm", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermComboBox", "Company/Term/ComboBox/{id}", new { controller = "CompanyTerm", action = "ComboBox", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermMultiSelect", "Company/Term/MultiSelect/{id}", new { controller = "CompanyTerm", action = "MultiSelect", id = UrlParameter.Optional });
            // These term-department routes live under Company/Term/Department and go to
            // CompanyTerm itself, not to CompanyDepartment. The extra Department segment keeps
            // them apart from Term's own Delete and Register routes.
            routes.MapRoute("CompanyTermDepartmentData", "Company/Term/Department/Data/{id}", new { controller = "CompanyTerm", action = "DepartmentData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermDepartmentDelete", "Company/Term/Department/Delete/{id}", new { controller = "CompanyTerm", action = "DepartmentDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTermDepartmentRegister", "Company/Term/Department/Register/{id}", new { controller = "CompanyTerm", action = "DepartmentRegister", id = UrlParameter.Optional });
            // Exact path only; Company/Term/3 matches no route in this method.
            routes.MapRoute("CompanyTerm", "Company/Term", new { controller = "CompanyTerm", action = "Index" });
            //------------------------------Course----------------------------------------
            routes.MapRoute("CompanyCourseGroupData", "Company/Course/Group/Data/{id}", new { controller = "CompanyCourse", action = "GroupData", id = UrlParameter.Optional });
            // Course group actions are routed to CompanyCourse under Group-prefixed action names,
            // so they share the controller with the plain course actions. The Group segment in the
            // URL is what selects the group variants.
            routes.MapRoute("CompanyCourseGroupComboBox", "Company/Course/Group/ComboBox/{id}", new { controller = "CompanyCourse", action = "GroupComboBox", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseGroupRegister", "Company/Course/Group/Register/{id}", new { controller = "CompanyCourse", action = "GroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseGroupDelete", "Company/Course/Group/Delete/{id}", new { controller = "CompanyCourse", action = "GroupDelete", id = UrlParameter.Optional });
            // The group order routes map to IncreaseGroupOrder and DecreaseGroupOrder, which put
            // Group in the middle of the name, unlike the other group actions. Renaming either
            // action means changing the action default here as well.
            routes.MapRoute("CompanyCourseGroupIncreaseOrder", "Company/Course/Group/IncreaseOrder/{id}", new { controller = "CompanyCourse", action = "IncreaseGroupOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseGroupDecreaseOrder", "Company/Course/Group/DecreaseOrder/{id}", new { controller = "CompanyCourse", action = "DecreaseGroupOrder", id = UrlParameter.Optional });
            // Two optional values in order: Company/Course/Salary/Data/4/20 binds DepartmentID 4
            // and CourseID 20. Given a single value, only DepartmentID is set.
            routes.MapRoute("CompanyCourseSalaryData", "Company/Course/Salary/Data/{DepartmentID}/{CourseID}", new { controller = "CompanyCourse", action = "SalaryData", DepartmentID = UrlParameter.Optional, CourseID = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseSalaryDelete", "Company/Course/Salary/Delete/{id}", new { controller = "CompanyCourse", action = "SalaryDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseSalaryRegister", "Company/Course/Salary/Register/{id}", new { controller = "CompanyCourse", action = "SalaryRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseStuffData", "Company/Course/Stuff/Data/{id}", new { controller = "CompanyCourse", action = "StuffData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseStuffRegister", "Company/Course/Stuff/Register/{id}", new { controller = "CompanyCourse", action = "StuffRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseStuffDelete", "Company/Course/Stuff/Delete/{id}", new { controller = "CompanyCourse", action = "StuffDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCoursePrerequisiteDelete", "Company/Course/Prerequisite/Delete/{id}", new { controller = "CompanyCourse", action = "PrerequisiteDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCoursePrerequisiteRegister", "Company/Course/Prerequisite/Register/{id}", new { controller = "CompanyCourse", action = "PrerequisiteRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCoursePrerequisiteData", "Company/Course/Prerequisite/Data/{id}", new { controller = "CompanyCourse", action = "PrerequisiteData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseTeacherRegister", "Company/Course/Teacher/Register/{id}", new { controller = "CompanyCourse", action = "TeacherRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseBranchRegister", "Company/Course/Branch/Register/{id}", new { controller = "CompanyCourse", action = "BranchRegister", id = UrlParameter.Optional });
            // The course Data and ComboBox routes take DepartmentID and then GroupID. A department
            // value must be present in the path before a group value can be, because the segments
            // fill from the left.
            routes.MapRoute("CompanyCourseData", "Company/Course/Data/{DepartmentID}/{GroupID}", new { controller = "CompanyCourse", action = "Data", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseComboBox", "Company/Course/ComboBox/{DepartmentID}/{GroupID}", new { controller = "CompanyCourse", action = "ComboBox", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseDelete", "Company/Course/Delete/{id}", new { controller = "CompanyCourse", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseIncreaseOrder", "Company/Course/IncreaseOrder/{id}", new { controller = "CompanyCourse", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseDecreaseOrder", "Company/Course/DecreaseOrder/{id}", new { controller = "CompanyCourse", action = "DecreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseRegister", "Company/Course/Register/{id}", new { controller = "CompanyCourse", action = "Register", id = UrlParameter.Optional });
            // Must stay below the three Prerequisite routes above. Otherwise
            // Company/Course/Prerequisite/Data with no id would match here and reach Prerequisite
            // with id Data.
            routes.MapRoute("CompanyCoursePrerequisite", "Company/Course/Prerequisite/{id}", new { controller = "CompanyCourse", action = "Prerequisite", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseBranches", "Company/Course/Branches/{id}", new { controller = "CompanyCourse", action = "Branches", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCourseSelect", "Company/Course/Select/{id}", new { controller = "CompanyCourse", action = "Select", id = UrlParameter.Optional });
            // Company/Course alone reaches Index. The id default cannot be set from the path,
            // since the pattern has no {id} segment.
            routes.MapRoute("CompanyCourse", "Company/Course", new { controller = "CompanyCourse", action = "Index", id = UrlParameter.Optional });
            //------------------------------ClassType----------------------------------------
            routes.MapRoute("CompanyClassTypeDelete", "Company/ClassType/Delete/{id}", new { controller = "CompanyClassType", action = "Delete", id = UrlParameter.Optional });
            // Register and Delete both take an optional id, and the parameterless Index route
            // below matches only Company/ClassType.
            routes.MapRoute("CompanyClassTypeRegister", "Company/ClassType/Register/{id}", new { controller = "CompanyClassType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyClassType", "Company/ClassType", new { controller = "CompanyClassType", action = "Index" });
            //------------------------------Teacher----------------------------------------
            routes.MapRoute("CompanyTeacherData", "Company/Teacher/Data/{PageIndex}", new { controller = "CompanyTeacher", action = "Data", PageIndex = UrlParameter.Optional });
            // The Data route just above binds its value as PageIndex: Company/Teacher/Data/3
            // reaches Data with PageIndex 3, not id 3.
            routes.MapRoute("CompanyTeacherDelete", "Company/Teacher/Delete/{id}", new { controller = "CompanyTeacher", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherRegister", "Company/Teacher/Register/{id}", new { controller = "CompanyTeacher", action = "Register", id = UrlParameter.Optional });
            // RFIDRegister and RFIDSearch sit under an extra RFID segment, so they cannot collide
            // with the plain Register route above.
            routes.MapRoute("CompanyTeacherRFIDRegister", "Company/Teacher/RFID/Register/{id}", new { controller = "CompanyTeacher", action = "RFIDRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherRFIDSearch", "Company/Teacher/RFID/Search/{id}", new { controller = "CompanyTeacher", action = "RFIDSearch", id = UrlParameter.Optional });
            // The Branch sub-block follows the same rule as the top-level blocks: Delete, Register
            // and NewCode come first, then Company/Teacher/Branch/{id}. Reversed, Branch/{id}
            // would take Company/Teacher/Branch/Delete as Branch with id Delete.
            routes.MapRoute("CompanyTeacherBranchDelete", "Company/Teacher/Branch/Delete/{id}", new { controller = "CompanyTeacher", action = "BranchDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherBranchRegister", "Company/Teacher/Branch/Register/{id}", new { controller = "CompanyTeacher", action = "BranchRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherBranchNewCode", "Company/Teacher/Branch/NewCode/{id}", new { controller = "CompanyTeacher", action = "BranchNewCode", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherBranch", "Company/Teacher/Branch/{id}", new { controller = "CompanyTeacher", action = "Branch", id = UrlParameter.Optional });
            // Three levels deep. The Course/ClassType routes come before the Course routes because
            // Company/Teacher/Course/ClassType with no id would otherwise match Course/{id} and
            // reach Course with id ClassType. Within the ClassType group, Delete and Register
            // again precede ClassType/{id}.
            routes.MapRoute("CompanyTeacherCourseClassTypeDelete", "Company/Teacher/Course/ClassType/Delete/{id}", new { controller = "CompanyTeacher", action = "CourseClassTypeDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherCourseClassTypeRegister", "Company/Teacher/Course/ClassType/Register/{id}", new { controller = "CompanyTeacher", action = "CourseClassTypeRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherCourseClassType", "Company/Teacher/Course/ClassType/{id}", new { controller = "CompanyTeacher", action = "CourseClassType", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherCourseDelete", "Company/Teacher/Course/Delete/{id}", new { controller = "CompanyTeacher", action = "CourseDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherCourseRegister", "Company/Teacher/Course/Register/{id}", new { controller = "CompanyTeacher", action = "CourseRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherCourse", "Company/Teacher/Course/{id}", new { controller = "CompanyTeacher", action = "Course", id = UrlParameter.Optional });
            // The Time/Details routes likewise precede Time/{id}, so that
            // Company/Teacher/Time/Details alone reaches TimeDetails rather than Time with id
            // Details.
            routes.MapRoute("CompanyTeacherTimeDetailsDelete", "Company/Teacher/Time/Details/Delete/{id}", new { controller = "CompanyTeacher", action = "TimeDetailsDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherTimeDetailsRegister", "Company/Teacher/Time/Details/Register/{id}", new { controller = "CompanyTeacher", action = "TimeDetailsRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherTimeDetails", "Company/Teacher/Time/Details/{id}", new { controller = "CompanyTeacher", action = "TimeDetails", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherTimeDelete", "Company/Teacher/Time/Delete/{id}", new { controller = "CompanyTeacher", action = "TimeDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherTimeRegister", "Company/Teacher/Time/Register/{id}", new { controller = "CompanyTeacher", action = "TimeRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherTime", "Company/Teacher/Time/{id}", new { controller = "CompanyTeacher", action = "Time", id = UrlParameter.Optional });
            // Last in the teacher block because this one-parameter pattern would otherwise take
            // Company/Teacher/Branch or Company/Teacher/Time and turn each into an Index request
            // with that word as the id. Company/Teacher/17 reaches Index with id 17.
            routes.MapRoute("CompanyTeacher", "Company/Teacher/{id}", new { controller = "CompanyTeacher", action = "Index", id = UrlParameter.Optional });
            //------------------------------Customer group----------------------------------------
            routes.MapRoute("CompanyCustomerGroupDelete", "Company/Customer/Group/Delete/{id}", new { controller = "CompanyCustomer", action = "GroupDelete", id = UrlParameter.Optional });
            // Customer-group routes use the CompanyCustomer controller. Their action names do not
            // always repeat the URL nesting: Company/Customer/Group/Coding/Delete maps to
            // CodingDelete, not GroupCodingDelete. The action default is the only link between a
            // path and its action.
            routes.MapRoute("CompanyCustomerGroupRegister", "Company/Customer/Group/Register/{id}", new { controller = "CompanyCustomer", action = "GroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupComboBox", "Company/Customer/Group/ComboBox/{id}", new { controller = "CompanyCustomer", action = "GroupComboBox", id = UrlParameter.Optional });
            // The TafsilyGroup and Coding routes precede the general Group/{id} route at the end
            // of this block; otherwise Company/Customer/Group/Coding would reach Group with id
            // Coding.
            routes.MapRoute("CompanyCustomerGroupTafsilyGroupDelete", "Company/Customer/Group/TafsilyGroup/Delete/{id}", new { controller = "CompanyCustomer", action = "TafsilyGroupDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupTafsilyGroupRegister", "Company/Customer/Group/TafsilyGroup/Register/{id}", new { controller = "CompanyCustomer", action = "TafsilyGroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupTafsilyGroup", "Company/Customer/Group/TafsilyGroup/{id}", new { controller = "CompanyCustomer", action = "TafsilyGroup", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupCodingDelete", "Company/Customer/Group/Coding/Delete/{id}", new { controller = "CompanyCustomer", action = "CodingDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupCodingRegister", "Company/Customer/Group/Coding/Register/{id}", new { controller = "CompanyCustomer", action = "CodingRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGroupCoding", "Company/Customer/Group/Coding/{id}", new { controller = "CompanyCustomer", action = "Coding", id = UrlParameter.Optional });
            // Company/Customer/Group/3 reaches Group with id 3. This pattern has four segments,
            // while the customer routes that follow have a different third literal, so the two
            // sets cannot take each other's URLs.
            routes.MapRoute("CompanyCustomerGroup", "Company/Customer/Group/{id}", new { controller = "CompanyCustomer", action = "Group", id = UrlParameter.Optional });
            //------------------------------Customer----------------------------------------
            routes.MapRoute("CompanyCustomerExists", "Company/Customer/Exists/{NCode}", new { controller = "CompanyCustomer", action = "Exists", NCode = UrlParameter.Optional });
            // The Exists route above binds its optional value as NCode rather than id. The action
            // parameter must be named NCode to receive the value that follows Exists in the path.
            routes.MapRoute("CompanyCustomerPhone", "Company/Customer/Phone/{id}", new { controller = "CompanyCustomer", action = "Phone", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerAttachment", "Company/Customer/Attachment/{id}", new { controller = "CompanyCustomer", action = "Attachment", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerEducationHistory", "Company/Customer/EducationHistory/{id}", new { controller = "CompanyCustomer", action = "EducationHistory", id = UrlParameter.Optional });
            // Two optional values in order: Company/Customer/OrgLevel/2/40 gives BranchID 2 and
            // CustomerID 40. A CustomerID cannot be passed in the path without a BranchID.
            routes.MapRoute("CompanyCustomerOrgLevel", "Company/Customer/OrgLevel/{BranchID}/{CustomerID}", new { controller = "CompanyCustomer", action = "OrgLevel", BranchID = UrlParameter.Optional, CustomerID = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerGrade", "Company/Customer/Grade/{id}", new { controller = "CompanyCustomer", action = "Grade", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCustomerPossibleCourse", "Company/Customer/PossibleCourse/{id}", new { controller = "CompanyCustomer", action = "PossibleCourse", id = UrlParameter.Optional });
            // The customer block has no Index route, so no route registered here matches
            // Company/Customer on its own.
            routes.MapRoute("CompanyCustomerSearch", "Company/Customer/Search/{id}", new { controller = "CompanyCustomer", action = "Search", id = UrlParameter.Optional });
            //----------------------------------Year----------------------------------
            routes.MapRoute("CompanyYearDelete", "Company/Year/Delete/{id}", new { controller = "CompanyYear", action = "Delete", id = UrlParameter.Optional });
            // SetCurrent takes the id of a year record the same way Term's SetCurrent does, but it
            // runs on CompanyYear.
            routes.MapRoute("CompanyYearSetCurrent", "Company/Year/SetCurrent/{id}", new { controller = "CompanyYear", action = "SetCurrent", id = UrlParameter.Optional });
            routes.MapRoute("CompanyYearRegister", "Company/Year/Register/{id}", new { controller = "CompanyYear", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyYear", "Company/Year", new { controller = "CompanyYear", action = "Index" });
            //------------------------------Exam----------------------------------------
            routes.MapRoute("CompanyExamDelete", "Company/Exam/Delete/{id}", new { controller = "CompanyExam", action = "Delete", id = UrlParameter.Optional });
            // Must stay above the Register route below. Company/Exam/Register/Formula with no id
            // matches here and reaches RegisterFormula. Reversed, Register/{id} would take it and
            // receive id Formula.
            routes.MapRoute("CompanyExamRegisterFormula", "Company/Exam/Register/Formula/{id}", new { controller = "CompanyExam", action = "RegisterFormula", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamRegister", "Company/Exam/Register/{id}", new { controller = "CompanyExam", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamComboBox", "Company/Exam/ComboBox/{id}", new { controller = "CompanyExam", action = "ComboBox", id = UrlParameter.Optional });
            // The score routes nest under Company/Exam/Score and map to Score-prefixed actions,
            // but the two order routes after them map to plain IncreaseOrder and DecreaseOrder on
            // CompanyExam. The action name alone does not show that they act through a Score path.
            routes.MapRoute("CompanyExamScoreComboBox", "Company/Exam/Score/ComboBox/{id}", new { controller = "CompanyExam", action = "ScoreComboBox", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamScoreData", "Company/Exam/Score/Data/{id}", new { controller = "CompanyExam", action = "ScoreData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamScoreDelete", "Company/Exam/Score/Delete/{id}", new { controller = "CompanyExam", action = "ScoreDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamScoreRegister", "Company/Exam/Score/Register/{id}", new { controller = "CompanyExam", action = "ScoreRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamScoreIncreaseOrder", "Company/Exam/Score/IncreaseOrder/{id}", new { controller = "CompanyExam", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamScoreDecreaseOrder", "Company/Exam/Score/DecreaseOrder/{id}", new { controller = "CompanyExam", action = "DecreaseOrder", id = UrlParameter.Optional });
            // The Analyze routes are one level deeper than the exam's own routes, and each has its
            // own Analyze-prefixed action, so none of them competes with Delete or Register.
            routes.MapRoute("CompanyExamAnalyzeData", "Company/Exam/Analyze/Data/{id}", new { controller = "CompanyExam", action = "AnalyzeData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamAnalyzeDelete", "Company/Exam/Analyze/Delete/{id}", new { controller = "CompanyExam", action = "AnalyzeDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamAnalyzeRegister", "Company/Exam/Analyze/Register/{id}", new { controller = "CompanyExam", action = "AnalyzeRegister", id = UrlParameter.Optional });
            // These exam-department routes run on CompanyExam, not on CompanyDepartment, and the
            // Department segment keeps them apart from the exam's own Delete and Register routes.
            routes.MapRoute("CompanyExamDepartmentData", "Company/Exam/Department/Data/{id}", new { controller = "CompanyExam", action = "DepartmentData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamDepartmentDelete", "Company/Exam/Department/Delete/{id}", new { controller = "CompanyExam", action = "DepartmentDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyExamDepartmentRegister", "Company/Exam/Department/Register/{id}", new { controller = "CompanyExam", action = "DepartmentRegister", id = UrlParameter.Optional });
            // Exact path only; any longer Company/Exam URL must match one of the literal routes
            // above.
            routes.MapRoute("CompanyExam", "Company/Exam", new { controller = "CompanyExam", action = "Index" });
            //--------------------------------------DiscountType--------------------------------------
            routes.MapRoute("CompanyDiscountTypeDelete", "Company/DiscountType/Delete/{id}", new { controller = "CompanyDiscountType", action = "Delete", id = UrlParameter.Optional });
            // Access and Deny each have their own literal, so the path picks one or the other, and
            // neither shares a pattern with Register or Delete.
            routes.MapRoute("CompanyDiscountTypeRegister", "Company/DiscountType/Register/{id}", new { controller = "CompanyDiscountType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDiscountTypeAccess", "Company/DiscountType/Access/{id}", new { controller = "CompanyDiscountType", action = "Access", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDiscountTypeDeny", "Company/DiscountType/Deny/{id}", new { controller = "CompanyDiscountType", action = "Deny", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDiscountType", "Company/DiscountType", new { controller = "CompanyDiscountType", action = "Index" });
            //------------------------------------------Stuff------------------------------------
            routes.MapRoute("CompanyStuffData", "Company/Stuff/Data/{id}", new { controller = "CompanyStuff", action = "Data", id = UrlParameter.Optional });
            // Stuff routes and Stuff group routes share CompanyStuff. The Group segment puts the
            // group routes one level deeper, so Company/Stuff/Group/Data cannot match
            // Company/Stuff/Data/{id}.
            routes.MapRoute("CompanyStuffDelete", "Company/Stuff/Delete/{id}", new { controller = "CompanyStuff", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyStuffRegister", "Company/Stuff/Register/{id}", new { controller = "CompanyStuff", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyStuffGroupData", "Company/Stuff/Group/Data/{id}", new { controller = "CompanyStuff", action = "GroupData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyStuffGroupDelete", "Company/Stuff/Group/Delete/{id}", new { controller = "CompanyStuff", action = "GroupDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyStuffGroupRegister", "Company/Stuff/Group/Register/{id}", new { controller = "CompanyStuff", action = "GroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyStuff", "Company/Stuff", new { controller = "CompanyStuff", action = "Index" });
            //---------------------------------Religion----------------------------------
            routes.MapRoute("CompanyReligionDelete", "Company/Religion/Delete/{id}", new { controller = "CompanyReligion", action = "Delete", id = UrlParameter.Optional });
            // This block and the PaymentType, AttachmentType, PhoneType and PremiumType blocks
            // below hold only Delete, Register and a parameterless Index. Their order within each
            // block does not change which route matches.
            routes.MapRoute("CompanyReligionRegister", "Company/Religion/Register/{id}", new { controller = "CompanyReligion", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyReligion", "Company/Religion", new { controller = "CompanyReligion", action = "Index" });
            //------------------------------------------PaymentType------------------------------------
            routes.MapRoute("CompanyPaymentTypeDelete", "Company/PaymentType/Delete/{id}", new { controller = "CompanyPaymentType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPaymentTypeRegister", "Company/PaymentType/Register/{id}", new { controller = "CompanyPaymentType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPaymentType", "Company/PaymentType", new { controller = "CompanyPaymentType", action = "Index" });
            //---------------------------------AttachmentType----------------------------------
            routes.MapRoute("CompanyAttachmentTypeDelete", "Company/AttachmentType/Delete/{id}", new { controller = "CompanyAttachmentType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAttachmentTypeRegister", "Company/AttachmentType/Register/{id}", new { controller = "CompanyAttachmentType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAttachmentType", "Company/AttachmentType", new { controller = "CompanyAttachmentType", action = "Index" });
            //------------------------------------------PhoneType------------------------------------
            routes.MapRoute("CompanyPhoneTypeDelete", "Company/PhoneType/Delete/{id}", new { controller = "CompanyPhoneType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPhoneTypeRegister", "Company/PhoneType/Register/{id}", new { controller = "CompanyPhoneType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPhoneType", "Company/PhoneType", new { controller = "CompanyPhoneType", action = "Index" });
            //------------------------------------------PremiumType------------------------------------
            routes.MapRoute("CompanyPremiumTypeDelete", "Company/PremiumType/Delete/{id}", new { controller = "CompanyPremiumType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPremiumTypeRegister", "Company/PremiumType/Register/{id}", new { controller = "CompanyPremiumType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPremiumType", "Company/PremiumType", new { controller = "CompanyPremiumType", action = "Index" });
            //-------------------------------EmployType---------------------------------------
            routes.MapRoute("CompanyEmployTypeDelete", "Company/EmployType/Delete/{id}", new { controller = "CompanyEmployType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmployTypeRegister", "Company/EmployType/Register/{id}", new { controller = "CompanyEmployType", action = "Register", id = UrlParameter.Optional });
            // The route name is CompanyEmployTypePremiums, but the path is Premiums/Data and the
            // action is PremiumsData. Links built by route name must use this name.
            routes.MapRoute("CompanyEmployTypePremiums", "Company/EmployType/Premiums/Data/{id}", new { controller = "CompanyEmployType", action = "PremiumsData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmployTypePremiumsDelete", "Company/EmployType/Premiums/Delete/{id}", new { controller = "CompanyEmployType", action = "PremiumsDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmployTypePremiumsRegister", "Company/EmployType/Premiums/Register/{id}", new { controller = "CompanyEmployType", action = "PremiumsRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmployType", "Company/EmployType", new { controller = "CompanyEmployType", action = "Index" });
            //---------------------------------AssureType----------------------------------
            routes.MapRoute("CompanyAssureDelete", "Company/Assure/Delete/{id}", new { controller = "CompanyAssure", action = "Delete", id = UrlParameter.Optional });
            // The section is headed AssureType, but the path, the route names and the controller
            // all use Assure, so URLs take the form Company/Assure/... .
            routes.MapRoute("CompanyAssureRegister", "Company/Assure/Register/{id}", new { controller = "CompanyAssure", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAssure", "Company/Assure", new { controller = "CompanyAssure", action = "Index" });
            //---------------------------------Assessment----------------------------------
            routes.MapRoute("CompanyAssessmentDelete", "Company/Assessment/Delete/{id}", new { controller = "CompanyAssessment", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAssessmentRegister", "Company/Assessment/Register/{id}", new { controller = "CompanyAssessment", action = "Register", id = UrlParameter.Optional });
            // As in the EmployType block, the Details/Data path maps to DetailsData under a route
            // name without the Data suffix.
            routes.MapRoute("CompanyAssessmentDetails", "Company/Assessment/Details/Data/{id}", new { controller = "CompanyAssessment", action = "DetailsData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAssessmentDetailsDelete", "Company/Assessment/Details/Delete/{id}", new { controller = "CompanyAssessment", action = "DetailsDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAssessmentDetailsRegister", "Company/Assessment/Details/Register/{id}", new { controller = "CompanyAssessment", action = "DetailsRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAssessment", "Company/Assessment", new { controller = "CompanyAssessment", action = "Index" });
            //---------------------------------TeacherWork----------------------------------
            routes.MapRoute("CompanyTeacherWorkData", "Company/TeacherWork/Data/{id}", new { controller = "CompanyTeacherWork", action = "Data", id = UrlParameter.Optional });
            // RegisterAll is a different literal from Register, and literals match whole segments,
            // so Company/TeacherWork/RegisterAll never matches the Register route, whatever the
            // order.
            routes.MapRoute("CompanyTeacherWorkRegister", "Company/TeacherWork/Register/{id}", new { controller = "CompanyTeacherWork", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherWorkRegisterAll", "Company/TeacherWork/RegisterAll/{id}", new { controller = "CompanyTeacherWork", action = "RegisterAll", id = UrlParameter.Optional });
            // Premium and Sessions each take one optional id, and TeacherWork's Index below
            // accepts only the exact path.
            routes.MapRoute("CompanyTeacherWorkPremium", "Company/TeacherWork/Premium/{id}", new { controller = "CompanyTeacherWork", action = "Premium", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherWorkSessions", "Company/TeacherWork/Sessions/{id}", new { controller = "CompanyTeacherWork", action = "Sessions", id = UrlParameter.Optional });
            routes.MapRoute("CompanyTeacherWork", "Company/TeacherWork", new { controller = "CompanyTeacherWork", action = "Index" });
            //---------------------------------Jobs----------------------------------
            routes.MapRoute("CompanyJobsDelete", "Company/Jobs/Delete/{id}", new { controller = "CompanyJobs", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyJobsRegister", "Company/Jobs/Register/{id}", new { controller = "CompanyJobs", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyJobs", "Company/Jobs", new { controller = "CompanyJobs", action = "Index" });
            //---------------------------------Diploma----------------------------------
            routes.MapRoute("CompanyDiplomaDelete", "Company/Diploma/Delete/{id}", new { controller = "CompanyDiploma", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDiplomaRegister", "Company/Diploma/Register/{id}", new { controller = "CompanyDiploma", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyDiploma", "Company/Diploma", new { controller = "CompanyDiploma", action = "Index" });
            //---------------------------------OrgLevel----------------------------------
            routes.MapRoute("CompanyOrgLevelDelete", "Company/OrgLevel/Delete/{id}", new { controller = "CompanyOrgLevel", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyOrgLevelRegister", "Company/OrgLevel/Register/{id}", new { controller = "CompanyOrgLevel", action = "Register", id = UrlParameter.Optional });
            // Company/OrgLevel is a different path from Company/Customer/OrgLevel above, which
            // takes BranchID and CustomerID and goes to CompanyCustomer.
            routes.MapRoute("CompanyOrgLevel", "Company/OrgLevel", new { controller = "CompanyOrgLevel", action = "Index" });
            //---------------------------------OrgChart----------------------------------
            routes.MapRoute("CompanyOrgChartData", "Company/OrgChart/Data/{id}", new { controller = "CompanyOrgChart", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyOrgChartDelete", "Company/OrgChart/Delete/{id}", new { controller = "CompanyOrgChart", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyOrgChartRegister", "Company/OrgChart/Register/{id}", new { controller = "CompanyOrgChart", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyOrgChart", "Company/OrgChart", new { controller = "CompanyOrgChart", action = "Index" });
            // OrgJob paths have their own literal under Company but are handled by CompanyOrgChart
            // under OrgJob-prefixed action names. They can follow the OrgChart Index route because
            // no OrgChart pattern can match a path that begins Company/OrgJob.
            routes.MapRoute("CompanyOrgJobDelete", "Company/OrgJob/Delete/{id}", new { controller = "CompanyOrgChart", action = "OrgJobDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyOrgJobRegister", "Company/OrgJob/Register/{id}", new { controller = "CompanyOrgChart", action = "OrgJobRegister", id = UrlParameter.Optional });
            // Comes after its Delete and Register routes, so that Company/OrgJob/Delete with no id
            // reaches OrgJobDelete rather than OrgJob with id Delete.
            routes.MapRoute("CompanyOrgJob", "Company/OrgJob/{id}", new { controller = "CompanyOrgChart", action = "OrgJob", id = UrlParameter.Optional });
            //---------------------------------Education----------------------------------
            routes.MapRoute("CompanyEducationDelete", "Company/Education/Delete/{id}", new { controller = "CompanyEducation", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEducationRegister", "Company/Education/Register/{id}", new { controller = "CompanyEducation", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEducation", "Company/Education", new { controller = "CompanyEducation", action = "Index" });
            //---------------------------------ChargePlace----------------------------------
            routes.MapRoute("CompanyChargePlaceDelete", "Company/ChargePlace/Delete/{id}", new { controller = "CompanyChargePlace", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyChargePlaceRegister", "Company/ChargePlace/Register/{id}", new { controller = "CompanyChargePlace", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyChargePlaceComboBox", "Company/ChargePlace/ComboBox/{id}", new { controller = "CompanyChargePlace", action = "ComboBox", id = UrlParameter.Optional });
            // The ChargePlace Index accepts an id, so it is registered after ComboBox, Register
            // and Delete; otherwise Company/ChargePlace/ComboBox would reach Index with id
            // ComboBox.
            routes.MapRoute("CompanyChargePlace", "Company/ChargePlace/{id}", new { controller = "CompanyChargePlace", action = "Index", id = UrlParameter.Optional });
            //---------------------------------Marketing----------------------------------
            routes.MapRoute("CompanyMarketingDelete", "Company/Marketing/Delete/{id}", new { controller = "CompanyMarketing", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyMarketingRegister", "Company/Marketing/Register/{id}", new { controller = "CompanyMarketing", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyMarketing", "Company/Marketing", new { controller = "CompanyMarketing", action = "Index" });
            //---------------------------------Holiday-------------------------------------
            routes.MapRoute("CompanyHolidayDelete", "Company/Holiday/Delete/{id}", new { controller = "CompanyHoliday", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyHolidayRegister", "Company/Holiday/Register/{id}", new { controller = "CompanyHoliday", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyHoliday", "Company/Holiday", new { controller = "CompanyHoliday", action = "Index" });
            //---------------------------------Message-------------------------------------
            routes.MapRoute("CompanyMessageNew", "Company/Message/New/{id}", new { controller = "CompanyMessage", action = "New", id = UrlParameter.Optional });
            // New, Register, Data, Delete and Show each have their own literal, and they must all
            // precede the Message/{id} route at the end of this block.
            routes.MapRoute("CompanyMessageRegister", "Company/Message/Register/{id}", new { controller = "CompanyMessage", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyMessageData", "Company/Message/Data/{id}", new { controller = "CompanyMessage", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyMessageDelete", "Company/Message/Delete/{id}", new { controller = "CompanyMessage", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyMessageShow", "Company/Message/Show/{id}", new { controller = "CompanyMessage", action = "Show", id = UrlParameter.Optional });
            // Company/Message/9 reaches Index with id 9. Placed first, this pattern would take
            // Company/Message/New as Index with id New.
            routes.MapRoute("CompanyMessage", "Company/Message/{id}", new { controller = "CompanyMessage", action = "Index", id = UrlParameter.Optional });
            //---------------------------------RequestType-------------------------------------
            routes.MapRoute("CompanyRequestTypeDelete", "Company/RequestType/Delete/{id}", new { controller = "CompanyRequestType", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyRequestTypeRegister", "Company/RequestType/Register/{id}", new { controller = "CompanyRequestType", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyRequestType", "Company/RequestType", new { controller = "CompanyRequestType", action = "Index" });
            //------------------------------Grade----------------------------------------
            routes.MapRoute("CompanyGradeClassTypeDelete", "Company/Grade/ClassType/Delete/{id}", new { controller = "CompanyGrade", action = "ClassTypeDelete", id = UrlParameter.Optional });
            // Same nesting as the teacher block: the ClassType routes precede Grade/{id} so that
            // Company/Grade/ClassType reaches ClassType rather than Index with id ClassType.
            routes.MapRoute("CompanyGradeClassTypeRegister", "Company/Grade/ClassType/Register/{id}", new { controller = "CompanyGrade", action = "ClassTypeRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyGradeClassType", "Company/Grade/ClassType/{id}", new { controller = "CompanyGrade", action = "ClassType", id = UrlParameter.Optional });
            routes.MapRoute("CompanyGradeDelete", "Company/Grade/Delete/{id}", new { controller = "CompanyGrade", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyGradeRegister", "Company/Grade/Register/{id}", new { controller = "CompanyGrade", action = "Register", id = UrlParameter.Optional });
            // Company/Grade/4 reaches Index with id 4, and any third segment not claimed above
            // also lands here.
            routes.MapRoute("CompanyGrade", "Company/Grade/{id}", new { controller = "CompanyGrade", action = "Index", id = UrlParameter.Optional });
            //------------------------------RequiredFields--------------------------------
            routes.MapRoute("CompanyRequiredFieldsRegister", "Company/RequiredFields/Register/{id}", new { controller = "CompanyRequiredFields", action = "Register", id = UrlParameter.Optional });
            // Register comes before Delete here, unlike most blocks. That has no effect, since
            // neither literal matches the other; only the RequiredFields/{id} route needs to stay
            // last.
            routes.MapRoute("CompanyRequiredFieldsDelete", "Company/RequiredFields/Delete/{id}", new { controller = "CompanyRequiredFields", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyRequiredFields", "Company/RequiredFields/{id}", new { controller = "CompanyRequiredFields", action = "Index", id = UrlParameter.Optional });
            //------------------------------CertificateRegistration--------------------------------
            routes.MapRoute("CompanyCertificateRegistrationRegistrations", "Company/Certificate/Registration/Registrations/{id}", new { controller = "CompanyCertificateRegistration", action = "Registrations", id = UrlParameter.Optional });
            // The three certificate sub-areas, Registration, FreeExam and Student, each have their
            // own controller and the same Data, Issue, Delete and Deliver action names. The
            // literal after Certificate selects the controller.
            routes.MapRoute("CompanyCertificateRegistrationData", "Company/Certificate/Registration/Data/{id}", new { controller = "CompanyCertificateRegistration", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateRegistrationIssue", "Company/Certificate/Registration/Issue/{id}", new { controller = "CompanyCertificateRegistration", action = "Issue", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateRegistrationDelete", "Company/Certificate/Registration/Delete/{id}", new { controller = "CompanyCertificateRegistration", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateRegistrationDeliver", "Company/Certificate/Registration/Deliver/{id}", new { controller = "CompanyCertificateRegistration", action = "Deliver", id = UrlParameter.Optional });
            // Company/Certificate/Register with no id also has three segments, but the literals
            // Registration and Register differ, so it never matches this route.
            routes.MapRoute("CompanyCertificateRegistration", "Company/Certificate/Registration", new { controller = "CompanyCertificateRegistration", action = "Index" });
            //------------------------------CertificateFreeExam--------------------------------
            routes.MapRoute("CompanyCertificateFreeExamRegistrations", "Company/Certificate/FreeExam/Registrations/{id}", new { controller = "CompanyCertificateFreeExam", action = "Registrations", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateFreeExamData", "Company/Certificate/FreeExam/Data/{id}", new { controller = "CompanyCertificateFreeExam", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateFreeExamIssue", "Company/Certificate/FreeExam/Issue/{id}", new { controller = "CompanyCertificateFreeExam", action = "Issue", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateFreeExamDelete", "Company/Certificate/FreeExam/Delete/{id}", new { controller = "CompanyCertificateFreeExam", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateFreeExamDeliver", "Company/Certificate/FreeExam/Deliver/{id}", new { controller = "CompanyCertificateFreeExam", action = "Deliver", id = UrlParameter.Optional });
            // Exact path only, like the other certificate sub-area Index routes;
            // Company/Certificate/FreeExam/5 matches nothing registered here.
            routes.MapRoute("CompanyCertificateFreeExam", "Company/Certificate/FreeExam", new { controller = "CompanyCertificateFreeExam", action = "Index" });
            //------------------------------CertificateStudent--------------------------------
            routes.MapRoute("CompanyCertificateStudentStudents", "Company/Certificate/Student/Students/{id}", new { controller = "CompanyCertificateStudent", action = "Students", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateStudentData", "Company/Certificate/Student/Data/{id}", new { controller = "CompanyCertificateStudent", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateStudentIssue", "Company/Certificate/Student/Issue/{id}", new { controller = "CompanyCertificateStudent", action = "Issue", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateStudentDelete", "Company/Certificate/Student/Delete/{id}", new { controller = "CompanyCertificateStudent", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateStudentDeliver", "Company/Certificate/Student/Deliver/{id}", new { controller = "CompanyCertificateStudent", action = "Deliver", id = UrlParameter.Optional });
            // The Students route above serves as this sub-area's listing action, in place of the
            // Registrations action of the other two.
            routes.MapRoute("CompanyCertificateStudent", "Company/Certificate/Student", new { controller = "CompanyCertificateStudent", action = "Index" });
            //------------------------------Certificate--------------------------------
            routes.MapRoute("CompanyCertificateDelete", "Company/Certificate/Delete/{id}", new { controller = "CompanyCertificate", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyCertificateRegister", "Company/Certificate/Register/{id}", new { controller = "CompanyCertificate", action = "Register", id = UrlParameter.Optional });
            // Company/Certificate matches only this Index route, because every sub-area route
            // above needs at least a third literal segment.
            routes.MapRoute("CompanyCertificate", "Company/Certificate", new { controller = "CompanyCertificate", action = "Index" });
            //------------------------------Reports--------------------------------
            routes.MapRoute("CompanyReportsCustom", "Company/Reports/Custom/{id}", new { controller = "CompanyReports", action = "Custom", id = UrlParameter.Optional });
            // Custom, Delete, Register and Data must all precede Reports/{id}; otherwise
            // Company/Reports/Custom would reach Index with id Custom.
            routes.MapRoute("CompanyReportsDelete", "Company/Reports/Delete/{id}", new { controller = "CompanyReports", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyReportsRegister", "Company/Reports/Register/{id}", new { controller = "CompanyReports", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyReportsData", "Company/Reports/Data/{id}", new { controller = "CompanyReports", action = "Data", id = UrlParameter.Optional });
            // Company/Reports/2 reaches Index with id 2.
            routes.MapRoute("CompanyReports", "Company/Reports/{id}", new { controller = "CompanyReports", action = "Index", id = UrlParameter.Optional });
            //------------------------------ContactStatus--------------------------------
            routes.MapRoute("CompanyContactStatusDelete", "Company/ContactStatus/Delete/{id}", new { controller = "CompanyContactStatus", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyContactStatusRegister", "Company/ContactStatus/Register/{id}", new { controller = "CompanyContactStatus", action = "Register", id = UrlParameter.Optional });
            // Archive takes an optional id like Delete and Register, and the ContactStatus Index
            // below matches only the exact path.
            routes.MapRoute("CompanyContactStatusArchive", "Company/ContactStatus/Archive/{id}", new { controller = "CompanyContactStatus", action = "Archive", id = UrlParameter.Optional });
            routes.MapRoute("CompanyContactStatus", "Company/ContactStatus", new { controller = "CompanyContactStatus", action = "Index" });
            //------------------------------EmploymentTrend--------------------------------
            routes.MapRoute("CompanyEmploymentTrendDelete", "Company/EmploymentTrend/Delete/{id}", new { controller = "CompanyEmploymentTrend", action = "Delete", id = UrlParameter.Optional });
            // The order routes must stay above EmploymentTrend/{id}, which would otherwise take
            // Company/EmploymentTrend/IncreaseOrder as an Index request with id IncreaseOrder.
            routes.MapRoute("CompanyEmploymentTrendIncreaseOrder", "Company/EmploymentTrend/IncreaseOrder/{id}", new { controller = "CompanyEmploymentTrend", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmploymentTrendDecreaseOrder", "Company/EmploymentTrend/DecreaseOrder/{id}", new { controller = "CompanyEmploymentTrend", action = "DecreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyEmploymentTrendRegister", "Company/EmploymentTrend/Register/{id}", new { controller = "CompanyEmploymentTrend", action = "Register", id = UrlParameter.Optional });
            // Last in its block for the same reason as the other one-parameter Index routes: it
            // accepts any third segment.
            routes.MapRoute("CompanyEmploymentTrend", "Company/EmploymentTrend/{id}", new { controller = "CompanyEmploymentTrend", action = "Index", id = UrlParameter.Optional });
            //------------------------------------------------------------
            routes.MapRoute("CompanyIndex", "Company/Index/{id}", new { controller = "Company", action = "Index", id = UrlParameter.Optional });
            // Together with the Index route above, these are the only routes here for the Company
            // controller itself. Both need a literal second segment, so the bare path Company
            // matches neither, while Company/Index/3 reaches Index with id 3. No earlier pattern
            // uses Index or Register as its second literal, so registering these last does not
            // change what they match.
            routes.MapRoute("CompanyRegister", "Company/Register/{id}", new { controller = "Company", action = "Register", id = UrlParameter.Optional });
        }
        #endregion





    }
}
