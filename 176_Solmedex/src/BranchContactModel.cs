/*
 * Holds nine lists as one object: two BranchCustomer lists, contact statuses, countries, marketing
 * types, Pub_Report and Pub_RequiredField entries, Sms_Field entries and UsersInRoles entries.
 * Every list is created empty in the constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchContactModel
{
    public BranchContactModel()
    {
        // VisitorList and SupervisorList both hold BranchCustomer but receive distinct instances,
        // so they do not alias each other after construction.
        VisitorList = new List<BranchCustomer>();

        SupervisorList = new List<BranchCustomer>();

        ContactStatusList = new List<Adv_ContactStatus>();

        CountryList = new List<Pub_Country>();

        MarketingTypeList = new List<Pub_MarketingType>();

        ReportList = new List<Pub_Report>();

        RequiredFieldList = new List<Pub_RequiredField>();

        FieldList = new List<Sms_Field>();

        UserList = new List<UsersInRoles>();
    }

    public List<BranchCustomer> VisitorList { get; set; }
    public List<BranchCustomer> SupervisorList { get; set; }
    public List<Adv_ContactStatus> ContactStatusList { get; set; }
    public List<Pub_Country> CountryList { get; set; }
    public List<Pub_MarketingType> MarketingTypeList { get; set; }
    public List<Pub_Report> ReportList { get; set; }
    public List<Pub_RequiredField> RequiredFieldList { get; set; }
    public List<Sms_Field> FieldList { get; set; }
    public List<UsersInRoles> UserList { get; set; }
}
