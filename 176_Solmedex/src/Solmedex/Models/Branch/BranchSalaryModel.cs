/*
 * Holds five lists: payment types, discount types, accounts, stuff and reports. The constructor
 * gives each a new empty list, so two instances never share a list unless a caller assigns the
 * same one to both.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchSalaryModel
    {
        public BranchSalaryModel()
        {
            PaymentTypeList = new List<Pub_PaymentType>();
            DiscountTypeList = new List<Pub_DiscountType>();
            AccountList = new List<Csh_Account>();
            StuffList = new List<Str_Stuff>();
            ReportList = new List<Pub_Report>();
        }

        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Pub_DiscountType> DiscountTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Str_Stuff> StuffList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }
}
