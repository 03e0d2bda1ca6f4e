/*
 * Bundles seven lookup lists, from Pub_Country to Sms_Field, under the select-list region in one
 * model object, and the constructor replaces each list's default null with an empty list.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchFreeExamModel
{
    public BranchFreeExamModel()
    {
        // Because of these assignments a caller that never sets a list gets zero items rather than
        // null, though the public setters can still store null later.
        CountryList = new List<Pub_Country>();
        MarketingTypeList = new List<Pub_MarketingType>();
        PaymentTypeList = new List<Pub_PaymentType>();
        AccountList = new List<Csh_Account>();
        ReportList = new List<Pub_Report>();
        PhoneTypeList = new List<Pub_PhoneType>();
        FieldList = new List<Sms_Field>();
    }
    #region 0 ) --------------- SELECT LIST -------------------------------------
    public List<Pub_Country> CountryList { get; set; }
    public List<Pub_MarketingType> MarketingTypeList { get; set; }
    public List<Pub_PaymentType> PaymentTypeList { get; set; }
    public List<Csh_Account> AccountList { get; set; }
    public List<Pub_Report> ReportList { get; set; }
    public List<Pub_PhoneType> PhoneTypeList { get; set; }
    public List<Sms_Field> FieldList { get; set; }
    #endregion
}
