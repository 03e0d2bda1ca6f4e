/*
 * Holds nine lists: countries, discount types, payment types, accounts, stuff, marketing types,
 * reports, phone types and Sms_Field items. The constructor creates all nine empty, so a new
 * instance can be read before any data is loaded.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchWaitingListModel
    {
        public BranchWaitingListModel()
        {
            CountryList = new List<Pub_Country>();
            DiscountTypeList = new List<Pub_DiscountType>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            StuffList = new List<Str_Stuff>();
            MarketingTypeList = new List<Pub_MarketingType>();
            ReportList = new List<Pub_Report>();
            // PhoneTypeList and FieldList use the same element types as in
            // BranchRegistrationModel, so the same loaded lists can fill either model.
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
        }

        public List<Pub_Country> CountryList { get; set; }
        public List<Pub_DiscountType> DiscountTypeList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Str_Stuff> StuffList { get; set; }
        public List<Pub_MarketingType> MarketingTypeList { get; set; }
        public List<Pub_Report> ReportList { get;set; }
        public List<Pub_PhoneType> PhoneTypeList { get;set; }
        public List<Sms_Field> FieldList { get;set; }
    }
}
