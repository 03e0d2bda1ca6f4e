/*
 * Two score containers: one holds exam scores, scores, registrations and reports, the other only
 * registrations and reports. Each constructor creates empty lists for all its properties.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchScoreDataModel
    {
        public BranchScoreDataModel()
        {
            ExamScoreList = new List<Edu_ExamScore>();
            // ScoreList uses Edu_Score, while BranchFreeExamScoreDataModel uses Edu_FreeExamScore
            // for its ScoreList, so the two are not interchangeable.
            ScoreList = new List<Edu_Score>();
            RegistrationList = new List<Registration>();
            ReportList = new List<Pub_Report>();
        }

        public List<Edu_ExamScore> ExamScoreList { get; set; }
        public List<Edu_Score> ScoreList { get;set; }
        public List<Registration> RegistrationList { get;set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    public class BranchTranscriptDataModel
    {
        public BranchTranscriptDataModel()
        {
            RegistrationList = new List<Registration>();
            ReportList = new List<Pub_Report>();
        }

        public List<Registration> RegistrationList { get;set; }
        public List<Pub_Report> ReportList { get; set; }
    }
}
