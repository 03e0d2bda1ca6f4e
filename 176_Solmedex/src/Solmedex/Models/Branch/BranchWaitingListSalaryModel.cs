/*
 * Pairs cash payment credits with waiting-list discounts, two lists created empty by the
 * constructor; unlike BranchRegistrationSalaryModel it holds no detail lists or prices.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchWaitingListSalaryModel
    {
        public BranchWaitingListSalaryModel()
        {
            CashPaymentCreditList = new List<CashPaymentCredit>();
            DiscountList = new List<WaitingListDiscount>();
        }

        public List<CashPaymentCredit> CashPaymentCreditList { get;set; }
        public List<WaitingListDiscount> DiscountList { get;set; }
    }
}
