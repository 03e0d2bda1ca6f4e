/*
 * Pairs a FreeExams object in Data with an Edu_FreeExamSession list. Both are non-null after
 * construction.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalFreeExamSessionsModel
{
    public PortalFreeExamSessionsModel()
    {
        Data = new FreeExams();

        SessionList = new List<Edu_FreeExamSession>();
    }

    public FreeExams Data { get; set; }

    public List<Edu_FreeExamSession> SessionList { get; set; }
}
