/*
 * Gathers eleven lists in one object: Adv_Contact records, contact statuses, two BranchCustomer
 * lists, marketing types, departments, courses, course groups, class types, countries and
 * UsersInRoles entries. The constructor creates every list empty, so none is null unless a caller
 * later assigns null through a public setter.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchContactDataModel
{
    public BranchContactDataModel()
    {
        ContactList = new List<QuameTia.Adv_Contact>();

        ContactStatusList = new List<Adv_ContactStatus>();

        // StaffList and SupervisorList share the BranchCustomer type but get separate list
        // instances, so adding to one does not change the other.
        StaffList = new List<QuameTia.BranchCustomer>();

        MarketingTypeList = new List<Pub_MarketingType>();

        DepartmentList = new List<Pub_Department>();

        CourseList = new List<Edu_Course>();

        CourseGroupList = new List<Edu_CourseGroup>();

        ClassTypeList = new List<Edu_ClassType>();

        CountryList = new List<Pub_Country>();

        SupervisorList = new List<QuameTia.BranchCustomer>();

        UserList = new List<UsersInRoles>();
    }
    public List<QuameTia.Adv_Contact> ContactList { get; set; }

    public List<Adv_ContactStatus> ContactStatusList { get; set; }

    public List<QuameTia.BranchCustomer> StaffList { get; set; }

    public List<Pub_MarketingType> MarketingTypeList { get; set; }

    public List<Pub_Department> DepartmentList { get; set; }

    public List<Edu_Course> CourseList { get; set; }

    public List<Edu_CourseGroup> CourseGroupList { get; set; }

    public List<Edu_ClassType> ClassTypeList { get; set; }

    public List<Pub_Country> CountryList { get; set; }

    public List<QuameTia.BranchCustomer> SupervisorList { get; set; }

    public List<UsersInRoles> UserList { get; set; }
}
