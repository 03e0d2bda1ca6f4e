/*
 * Holds Exm_OnlineExamTake and Exm_HoldingClassRel lists in one object. The constructor creates
 * both empty, so each can be enumerated immediately.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentOnlineExamListModel
{
    public StudentOnlineExamListModel()
    {
        OnlineExamTakeList = new List<Exm_OnlineExamTake>();

        HoldingClassList = new List<Exm_HoldingClassRel>();
    }

    public List<QuameTia.Exm_OnlineExamTake> OnlineExamTakeList { get; set; }

    public List<Exm_HoldingClassRel> HoldingClassList { get; set; }
}
