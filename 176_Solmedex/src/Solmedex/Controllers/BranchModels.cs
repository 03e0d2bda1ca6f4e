/*
 * View models for branch screens, each bundling the lookup and data lists one page needs. Every
 * constructor sets each list to an empty List and each object property to a new instance. A view
 * can therefore enumerate or read them even when the action filling the model stops partway. The
 * setters are public, so a caller can still replace any of them with null.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System.Web.UI.WebControls;
using QuameTia;
using Rectangle = System.Drawing.Rectangle;
using SD = System.Drawing;
using Stimulsoft.Report.Dictionary;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using ClosedXML.Excel;
using BotDetect.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Reports, payment types and accounts for a payment page, all empty until filled.
    /// </summary>
    public class BranchPaymentModel
    {
        public BranchPaymentModel()
        {
            ReportList = new List<Pub_Report>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
        }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
    }

    /// <summary>
    /// Cash documents paired with their totals. Prices starts as a new CashPrice rather than null,
    /// so totals can be read with no null check.
    /// </summary>
    public class BranchCashDataModel
    {
        public BranchCashDataModel()
        {
            CashDocumentList = new List<CashDocument>();
            Prices = new CashPrice();
        }
        public List<CashDocument> CashDocumentList { get; set; }
        public CashPrice Prices { get; set; }
    }

    /// <summary>
    /// Same shape as the cash model but with BankPrice totals. Both use CashDocument for their
    /// rows.
    /// </summary>
    public class BranchBankDataModel
    {
        public BranchBankDataModel()
        {
            CashDocumentList = new List<CashDocument>();
            Prices = new BankPrice();
        }
        public List<CashDocument> CashDocumentList { get; set; }
        public BankPrice Prices { get; set; }
    }

    /// <summary>
    /// Two independent user lists, one per classroom type. Either can stay empty while the other is
    /// filled.
    /// </summary>
    public class BranchOnlineClassUserModel
    {
        public BranchOnlineClassUserModel()
        {
            SkyClassRoomUserList = new List<SkyClassRoomUsers>();
            AdobeConnectClassRoomUserList = new List<AdobeConnectClassRoomUsers>();
        }
        public List<SkyClassRoomUsers> SkyClassRoomUserList { get; set; }
        public List<AdobeConnectClassRoomUsers> AdobeConnectClassRoomUserList { get; set; }
    }

    /// <summary>
    /// Charge types next to the charge places that use them. Both lists start empty.
    /// </summary>
    public class ChargePlaceModel
    {
        public ChargePlaceModel()
        {
            ChargeTypeList = new List<Pub_ChargeType>();
            ChargePlaceList = new List<ChargePlaces>();
        }
        public List<Pub_ChargeType> ChargeTypeList { get; set; }
        public List<ChargePlaces> ChargePlaceList { get; set; }
    }

    /// <summary>
    /// Largest form model: nineteen lookup lists for a customer form, from religion and country
    /// through grades, required fields, branches and reports. An unfilled list renders as a
    /// dropdown with no options rather than failing.
    /// </summary>
    public class CustomerModel
    {
        public CustomerModel()
        {
            ReligionList = new List<Pub_Religion>();
            CountryList = new List<Pub_Country>();
            ProvinceList = new List<Pub_Province>();
            CityList = new List<Pub_City>();
            EducationList = new List<Pub_Education>();
            DiplomaList = new List<Pub_Diploma>();
            MarketingTypeList = new List<Pub_MarketingType>();
            JobList = new List<Pub_Job>();
            TagList = new List<Pub_Tag>();
            AttachmentTypeList = new List<Pub_AttachmentType>();
            DiscountTypeList = new List<Pub_DiscountType>();
            OrgLevelList = new List<Pub_OrgLevel>();
            // Organizations are held as BranchCustomer rows, the same type the customer lists in
            // these models use.
            OrganizationList = new List<BranchCustomer>();
            PhoneTypeList = new List<Pub_PhoneType>();
            // Sms_Field entries, the type whose ReplaceFields fills customer data into message
            // text in BranchController.
            FieldList = new List<Sms_Field>();
            GradeList = new List<Pub_Grade>();
            RequiredFieldList = new List<Pub_RequiredField>();
            BranchList = new List<Pub_Branch>();
            ReportList = new List<Pub_Report>();
        }
        /// <summary>
        /// Property order differs from constructor order; only the names matter for binding and
        /// views.
        /// </summary>
        public List<Pub_Religion> ReligionList { get; set; }
        public List<Pub_Country> CountryList { get; set; }
        public List<Pub_Province> ProvinceList { get; set; }
        public List<Pub_City> CityList { get; set; }
        public List<Pub_Education> EducationList { get; set; }
        public List<Pub_Diploma> DiplomaList { get; set; }
        public List<Pub_MarketingType> MarketingTypeList { get; set; }
        public List<Pub_Job> JobList { get; set; }
        public List<Pub_Tag> TagList { get; set; }
        public List<Pub_AttachmentType> AttachmentTypeList { get; set; }
        public List<Pub_DiscountType> DiscountTypeList { get; set; }
        public List<Pub_OrgLevel> OrgLevelList { get; set; }
        public List<BranchCustomer> OrganizationList { get; set; }
        public List<Pub_Grade> GradeList { get; set; }
        public List<Pub_RequiredField> RequiredFieldList { get; set; }
        public List<Pub_Branch> BranchList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
    }

    /// <summary>
    /// Customer groups alongside Acc_TafsilyGroup entries, both starting empty.
    /// </summary>
    public class CustomerGroupModel
    {
        public CustomerGroupModel()
        {
            CustomerGroupList = new List<Pub_CustomerGroup>();
            TafsilyGroupList = new List<Acc_TafsilyGroup>();
        }
        public List<Pub_CustomerGroup> CustomerGroupList { get; set; }
        public List<Acc_TafsilyGroup> TafsilyGroupList { get; set; }
    }

    /// <summary>
    /// Customer rows plus the education and marketing type lookups used to show or filter them.
    /// </summary>
    public class BranchCustomerDataModel
    {
        public BranchCustomerDataModel()
        {
            CustomerList = new List<BranchCustomer>();
            EducationList = new List<Pub_Education>();
            MarketingTypeList = new List<Pub_MarketingType>();
        }
        public List<BranchCustomer> CustomerList { get; set; }
        public List<Pub_Education> EducationList { get; set; }
        public List<Pub_MarketingType> MarketingTypeList { get; set; }
    }

    /// <summary>
    /// Customer results next to a report list, both empty until the action fills them.
    /// </summary>
    public class BranchSearchModel
    {
        public BranchSearchModel()
        {
            CustomerList = new List<BranchCustomer>();
            ReportList = new List<Pub_Report>();
        }
        public List<BranchCustomer> CustomerList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    /// <summary>
    /// Rooms and Str_Stuff items as two separate lists.
    /// </summary>
    public class BranchRoomModel
    {
        public BranchRoomModel()
        {
            RoomList = new List<Pub_Room>();
            StuffList = new List<Str_Stuff>();
        }
        public List<Pub_Room> RoomList { get; set; }
        public List<Str_Stuff> StuffList { get; set; }
    }

    /// <summary>
    /// Marketing types, phone types and message fields for a registration financial report page.
    /// </summary>
    public class RegistrationFinancialReportModel
    {
        public RegistrationFinancialReportModel()
        {
            MarketingTypeList = new List<Pub_MarketingType>();
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
        }
        public List<Pub_MarketingType> MarketingTypeList { get; set; }
        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
    }

    /// <summary>
    /// Registration rows with the payment types used in their columns or filters.
    /// </summary>
    public class RegistrationFinancialReportDataModel
    {
        public RegistrationFinancialReportDataModel()
        {
            RegistrationList = new List<RegistrationFinancial>();
            PaymentTypeList = new List<Pub_PaymentType>();
        }
        public List<RegistrationFinancial> RegistrationList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
    }

    /// <summary>
    /// The financial report lookups plus tags and users; UserList holds UsersInRoles entries.
    /// </summary>
    public class BranchRegistrationReportModel
    {
        public BranchRegistrationReportModel()
        {
            MarketingTypeList = new List<Pub_MarketingType>();
            TagList = new List<Pub_Tag>();
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
            UserList = new List<UsersInRoles>();
        }
        public List<Pub_MarketingType> MarketingTypeList { get; set; }
        public List<Pub_Tag> TagList { get; set; }
        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
        public List<UsersInRoles> UserList { get; set; }
    }

    /// <summary>
    /// Waiting list rows with payment types, the same pairing as the registration data model.
    /// </summary>
    public class WaitingListFinancialReportDataModel
    {
        public WaitingListFinancialReportDataModel()
        {
            WaitingListList = new List<WaitingListFinancial>();
            PaymentTypeList = new List<Pub_PaymentType>();
        }
        public List<WaitingListFinancial> WaitingListList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
    }

    /// <summary>
    /// Payment types, accounts, users and workbooks for a financial report form.
    /// </summary>
    public class FinancialReportModel
    {
        public FinancialReportModel()
        {
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            UserList = new List<UsersInRoles>();
            WorkBookList = new List<Csh_WorkBook>();
        }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<UsersInRoles> UserList { get; set; }
        public List<Csh_WorkBook> WorkBookList { get; set; }
    }

    /// <summary>
    /// Insurance, employment types and per-employee premiums with a report list. EmployPremiumsList
    /// starts empty like the rest.
    /// </summary>
    public class BranchStatementModel
    {
        public BranchStatementModel()
        {
            AssureList = new List<Pay_Assure>();
            EmployTypeList = new List<Pay_EmployType>();
            EmployPremiumsList = new List<EmployPremiums>();
            ReportList = new List<Pub_Report>();
        }
        public List<Pay_Assure> AssureList { get; set; }
        public List<Pay_EmployType> EmployTypeList { get; set; }
        public List<EmployPremiums> EmployPremiumsList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    /// <summary>
    /// PremiumTypeList and CompletePremiumTypeList share one type but are separate lists, so
    /// filling one leaves the other empty.
    /// </summary>
    public class BranchPersonelPremiumModel
    {
        public BranchPersonelPremiumModel()
        {
            PremiumTypeList = new List<Pay_PremiumType>();
            CompletePremiumTypeList = new List<Pay_PremiumType>();
            EmployTypeList = new List<Pay_EmployType>();
            ReportList = new List<Pub_Report>();
        }
        public List<Pay_PremiumType> PremiumTypeList { get; set; }
        public List<Pay_PremiumType> CompletePremiumTypeList { get; set; }
        public List<Pay_EmployType> EmployTypeList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    /// <summary>
    /// Teacher list with reports, payment types, accounts and premium types for a teacher payment
    /// page.
    /// </summary>
    public class BranchTeacherPaymentModel
    {
        public BranchTeacherPaymentModel()
        {
            CustomerList = new List<BranchCustomer>();
            ReportList = new List<Pub_Report>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            PremiumTypeList = new List<Pay_PremiumType>();
        }
        public List<BranchCustomer> CustomerList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Pay_PremiumType> PremiumTypeList { get; set; }
    }

    /// <summary>
    /// Teacher list and report list only.
    /// </summary>
    public class BranchTeacherWorkModel
    {
        public BranchTeacherWorkModel()
        {
            CustomerList = new List<BranchCustomer>();
            ReportList = new List<Pub_Report>();
        }
        public List<BranchCustomer> CustomerList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    /// <summary>
    /// Reports, payment types and accounts, the same three lists as BranchPaymentModel.
    /// </summary>
    public class BranchPersonelPaymentModel
    {
        public BranchPersonelPaymentModel()
        {
            ReportList = new List<Pub_Report>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
        }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
    }

}
