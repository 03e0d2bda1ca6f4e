/*
 * A plain property holder describing a payment type, with no logic of its own. Each property holds
 * its type's default until it is assigned.
 */
namespace QuameTia.View
{
    public class AppPaymentType
    {
        public long ID { get; set; }
        public string PayType { get; set; }
        public decimal Credit { get; set; }
        public decimal Amount { get; set; }
        public decimal ForceSalary { get; set; }
        public string ForWhat { get; set; }
        public long CurrentTerm { get; set; }
        public string MoneyUnit { get; set; }
        public bool ManualPayment { get; set; }
    }
}
