/*
 * Pairs a payment-due list with two price objects, RegistrationPrices and PaymentDuePrices, all
 * created by the constructor, so none is null on a new instance.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchPaymentDueDataModel
    {
        public BranchPaymentDueDataModel()
        {
            PaymentDueList = new List<Csh_PaymentDue>();
            RegPrices = new RegistrationPrices();
            DuePrices = new PaymentDuePrices();
        }

        public List<Csh_PaymentDue> PaymentDueList { get;set; }
        public RegistrationPrices RegPrices { get;set; }
        public PaymentDuePrices DuePrices { get;set; }
    }
}
