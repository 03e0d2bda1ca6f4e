/*
 * Three long properties and no methods: it only carries an ID and two reference numbers.
 */
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_PersonelPaymentsPremium
    {
        public long PersonelPaymentsPremium_ID { get; set; }
        public long PersonelPaymentsPremium_PersonelPayments_Ref { get; set; }
        public long PersonelPaymentsPremium_PersonelPremiumDtl_Ref { get; set; }
    }
}
