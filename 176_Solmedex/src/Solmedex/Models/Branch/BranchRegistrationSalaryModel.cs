/*
 * Collects cash payment credits, registration discounts, document and order detail lines, and a
 * RegistrationPrices object; the constructor creates all five members, so a new instance holds
 * empty lists and a fresh price object.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchRegistrationSalaryModel
    {
        public BranchRegistrationSalaryModel()
        {
            CashPaymentCreditList = new List<CashPaymentCredit>();
            DiscountList = new List<RegistrationDiscount>();
            DocumentDetailsList = new List<DocumentDetails>();
            OrderDetailsList = new List<OrderDetails>();
            Prices = new RegistrationPrices();
        }

        public List<CashPaymentCredit> CashPaymentCreditList { get;set; }
        public List<RegistrationDiscount> DiscountList { get;set; }
        public List<DocumentDetails> DocumentDetailsList { get;set; }
        public List<OrderDetails> OrderDetailsList { get;set; }
        public RegistrationPrices Prices { get;set; }
    }
}
