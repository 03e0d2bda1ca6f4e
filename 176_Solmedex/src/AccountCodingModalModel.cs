/*
 * Carries Acc_Coding and Acc_Relation lists together. The constructor starts both empty, so
 * neither is null after construction.
 */
using QuameTia;
using System.Collections.Generic;

public class AccountCodingModalModel
{
    public AccountCodingModalModel()
    {
        CodingList = new List<Acc_Coding>();

        RelationList = new List<Acc_Relation>();
    }

    public List<Acc_Coding> CodingList { get; set; }

    public List<Acc_Relation> RelationList { get; set; }
}
