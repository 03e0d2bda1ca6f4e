/*
 * Two containers for cash data. The first holds only lists; the second mixes two lists with a
 * single CashDocument, which its constructor also creates, so every reference member of both
 * starts non-null.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchCashDocumentModel
    {
        public BranchCashDocumentModel()
        {
            AccountList = new List<Csh_Account>();
            BankList = new List<Csh_Bank>();
            PaymentTypeList = new List<Pub_PaymentType>();
            ReportList = new List<Pub_Report>();
        }

        public List<Csh_Account> AccountList { get; set; }
        public List<Csh_Bank> BankList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    public class BranchWorkBookModel
    {
        public BranchWorkBookModel()
        {
            DetailsList = new List<CashDetails>();
            WorkBookList = new List<Csh_WorkBook>();
            // Document gets its own new instance here, so two models never share one unless a
            // caller assigns the same object to both.
            Document = new CashDocument();
        }

        public List<CashDetails> DetailsList { get; set; }
        public List<Csh_WorkBook> WorkBookList { get; set; }
        public CashDocument Document { get; set; }
    }
}
