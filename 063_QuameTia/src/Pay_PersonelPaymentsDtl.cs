/*
 * A plain holder of nine settable properties with no methods, so nothing in this class loads,
 * saves or checks them; Value is free text while Price is a decimal.
 */
using System.Data.SqlClient;

namespace QuameTia
{
   public class Pay_PersonelPaymentsDtl
   {
       public long PersonelPaymentsDtl_ID { get; set; }
       public long PersonelPaymentsDtl_PersonelPayments_Ref { get; set; }
       public long PersonelPaymentsDtl_PremiumType_Ref { get; set; }
       public int PersonelPaymentsDtl_Day { get; set; }
       public int PersonelPaymentsDtl_Hour { get; set; }
       public int PersonelPaymentsDtl_Minute { get; set; }
       public decimal PersonelPaymentsDtl_Price { get; set; }
       public bool PersonelPaymentsDtl_Kind { get; set; }
       public string PersonelPaymentsDtl_Value { get; set; }
  
    }
}
