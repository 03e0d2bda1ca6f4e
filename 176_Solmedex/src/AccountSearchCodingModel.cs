/*
 * Holds Acc_Coding and Acc_Tafsily lists side by side. Both begin empty rather than null once the
 * object is constructed.
 */
using QuameTia;
using System.Collections.Generic;

public class AccountSearchCodingModel
{
    public AccountSearchCodingModel()
    {
        CodingList = new List<Acc_Coding>();

        TafsilyList = new List<Acc_Tafsily>();
    }

    public List<Acc_Coding> CodingList { get; set; }

    public List<Acc_Tafsily> TafsilyList { get; set; }
}
