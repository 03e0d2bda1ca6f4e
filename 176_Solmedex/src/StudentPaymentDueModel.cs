/*
 * Pairs one RegistrationStudent in Data with a Csh_PaymentDue list. Both are non-null right after
 * construction.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentPaymentDueModel
{
    public StudentPaymentDueModel()
    {
        Data = new RegistrationStudent();

        PaymentDueList = new List<Csh_PaymentDue>();
    }

    public RegistrationStudent Data { get; set; }

    public List<Csh_PaymentDue> PaymentDueList { get; set; }
}
