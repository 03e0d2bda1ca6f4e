/*
 * Groups Pay_PremiumAcc and Pay_PremiumType lists into one object. The constructor creates both
 * empty, so they start non-null.
 */
using QuameTia;
using System.Collections.Generic;

public class AccountingPremiumModel
{
    public AccountingPremiumModel()
    {
        PremiumAccList = new List<Pay_PremiumAcc>();
        PremiumTypeList = new List<Pay_PremiumType>();
    }

    public List<Pay_PremiumAcc> PremiumAccList { get; set; }

    public List<Pay_PremiumType> PremiumTypeList { get; set; }
}
