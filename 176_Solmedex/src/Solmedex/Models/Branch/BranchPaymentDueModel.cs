/*
 * Holds report, payment type and account lists, all created empty, alongside two numeric settings.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchPaymentDueModel
    {
        public BranchPaymentDueModel()
        {
            ReportList = new List<Pub_Report>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            // Both numbers start at zero, the same as the C# default for int and decimal;
            // DuePenalty being decimal keeps base-ten amounts exact.
            DueDeadline = 0;
            DuePenalty = 0;
        }

        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public int DueDeadline { get; set; }
        public decimal DuePenalty { get; set; }
    }
}
