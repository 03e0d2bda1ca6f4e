/*
 * Bundles Acc_Coding and Acc_Group lists. Each is created empty in the constructor, so enumerating
 * them needs no null check.
 */
using QuameTia;
using System.Collections.Generic;

public class AccountingGroupModel
{
    public AccountingGroupModel()
    {
        CodingList = new List<Acc_Coding>();

        GroupList = new List<Acc_Group>();
    }

    public List<Acc_Coding> CodingList { get; set; }

    public List<Acc_Group> GroupList { get; set; }
}
