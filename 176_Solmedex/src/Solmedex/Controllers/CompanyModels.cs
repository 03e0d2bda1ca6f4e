/*
 * View models for company screens, each holding the lists or record one page needs. Constructors
 * set every list to an empty one and every record to a new instance. A view reading them therefore
 * meets empty data rather than null when loading fails partway.
 */
using QuameTia;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Stuff items with their groups, both empty until filled.
    /// </summary>
    public class StuffModel
    {
        public StuffModel()
        {
            StuffList = new List<Str_Stuff>();
            StuffGroupList = new List<Str_StuffGroup>();
        }
        public List<Str_Stuff> StuffList { get; set; }
        public List<Str_StuffGroup> StuffGroupList { get; set; }
    }
    /// <summary>
    /// Province and city lookups. CompanyModel carries the same pair beside a company record.
    /// </summary>
    public class ProvinceCityModel
    {
        public ProvinceCityModel()
        {
            ProvinceList = new List<Pub_Province>();
            CityList = new List<Pub_City>();
        }
        public List<Pub_Province> ProvinceList { get; set; }
        public List<Pub_City> CityList { get; set; }
    }

    /// <summary>
    /// Organization levels with the chart entries placed on them.
    /// </summary>
    public class OrganizationChartModel
    {
        public OrganizationChartModel()
        {
            OrgLevelList = new List<Pub_OrgLevel>();
            OrgChartList = new List<Pub_OrgChart>();
        }
        public List<Pub_OrgLevel> OrgLevelList { get; set; }
        public List<Pub_OrgChart> OrgChartList { get; set; }
    }

    /// <summary>
    /// A message view's rows, attachments and recipients as three independent lists.
    /// </summary>
    public class ShowMessageModel
    {
        public ShowMessageModel()
        {
            MessageList = new List<Pub_MessageUser>();
            AttachmentList = new List<Pub_MessageAttachment>();
            RecipientList = new List<Pub_MessageRecipient>();
        }
        public List<Pub_MessageUser> MessageList { get; set; }
        public List<Pub_MessageAttachment> AttachmentList { get; set; }
        public List<Pub_MessageRecipient> RecipientList { get; set; }
    }

    /// <summary>
    /// Class sessions next to the teacher work links recorded for them.
    /// </summary>
    public class TeacherWorkClassSessionModel
    {
        public TeacherWorkClassSessionModel()
        {
            SessionList = new List<ClassSessions>();
            TeacherWorkSessionList = new List<Pay_TeacherWorkClassSessionRel>();
        }
        public List<ClassSessions> SessionList { get; set; }
        public List<Pay_TeacherWorkClassSessionRel> TeacherWorkSessionList { get; set; }
    }

    /// <summary>
    /// Data starts as a new PersonelPayment, so a view can read its fields even if loading the
    /// payment fails.
    /// </summary>
    public class PersonelPaymentDetailsModel
    {
        public PersonelPaymentDetailsModel()
        {
            Data = new PersonelPayment();
            DetailsList = new List<PersonelPaymentsDetails>();
        }
        public PersonelPayment Data { get; set; }
        public List<PersonelPaymentsDetails> DetailsList { get; set; }
    }

    /// <summary>
    /// Phone types, message fields and reports for a messaging page.
    /// </summary>
    public class SmsModel
    {
        public SmsModel()
        {
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
            ReportList = new List<Pub_Report>();
        }
        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    /// <summary>
    /// The same three lists as SmsModel plus attachment types.
    /// </summary>
    public class AttachmentReportModel
    {
        public AttachmentReportModel()
        {
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
            ReportList = new List<Pub_Report>();
            AttachmentTypeList = new List<Pub_AttachmentType>();
        }
        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_AttachmentType> AttachmentTypeList { get; set; }
    }

    /// <summary>
    /// Used by CompanyController.Info. If loading throws, Data stays this new Pub_Company and the
    /// form shows blank fields.
    /// </summary>
    public class CompanyModel
    {
        public CompanyModel()
        {
            Data = new Pub_Company();
            ProvinceList = new List<Pub_Province>();
            CityList = new List<Pub_City>();
        }
        public Pub_Company Data { get; set; }
        public List<Pub_Province> ProvinceList { get; set; }
        public List<Pub_City> CityList { get; set; }
    }

    /// <summary>
    /// Employment types with the premium types that go with them.
    /// </summary>
    public class CompanyEmployTypeModel
    {
        public CompanyEmployTypeModel()
        {
            EmployTypeList = new List<Pay_EmployType>();
            PremiumTypeList = new List<Pay_PremiumType>();
        }
        public List<Pay_EmployType> EmployTypeList { get; set; }
        public List<Pay_PremiumType> PremiumTypeList { get; set; }
    }

    /// <summary>
    /// Two lists of the same Edu_Course type, keeping prerequisites apart from the courses
    /// themselves.
    /// </summary>
    public class CourseDataModel
    {
        public CourseDataModel()
        {
            PrerequisiteList = new List<Edu_Course>();
            CourseList = new List<Edu_Course>();
        }
        public List<Edu_Course> PrerequisiteList { get; set; }
        public List<Edu_Course> CourseList { get; set; }
    }

}
