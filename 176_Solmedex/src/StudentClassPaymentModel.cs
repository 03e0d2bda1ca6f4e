/*
 * Pairs one RegistrationStudent in Data with a CashPaymentCredit list. Each is created non-null by
 * the constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentClassPaymentModel
{
    public StudentClassPaymentModel()
    {
        Data = new RegistrationStudent();

        PaymentList = new List<CashPaymentCredit>();
    }

    public RegistrationStudent Data { get; set; }

    public List<CashPaymentCredit> PaymentList { get; set; }
}
