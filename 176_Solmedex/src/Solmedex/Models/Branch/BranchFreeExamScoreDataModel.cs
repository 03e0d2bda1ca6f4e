/*
 * Three containers of exam lists. Each constructor assigns a new empty list to every property, so
 * each instance owns its lists and starts with zero items. The score-data model and the details
 * model both hold FreeExamDetails items, under different property names.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchFreeExamScoreDataModel
    {
        public BranchFreeExamScoreDataModel()
        {
            ExamScoreList = new List<Edu_ExamScore>();
            ScoreList = new List<Edu_FreeExamScore>();
            // RegistrationList is typed as FreeExamDetails, the same element type as DetailsList
            // below, so items can move between the two models without conversion.
            RegistrationList = new List<FreeExamDetails>();
        }

        public List<Edu_ExamScore> ExamScoreList { get; set; }
        public List<Edu_FreeExamScore> ScoreList { get;set; }
        public List<FreeExamDetails> RegistrationList { get; set; }
    }
    public class BranchFreeExamFiltersModel
    {
        public BranchFreeExamFiltersModel()
        {
            SupervisorList = new List<BranchCustomer>();
            ExamList = new List<Edu_Exam>();
            TermList = new List<Edu_Term>();
        }
        public List<BranchCustomer> SupervisorList { get; set; }
        public List<Edu_Exam> ExamList { get; set; }
        public List<Edu_Term> TermList { get; set; }
    }

    public class BranchFreeExamDetailsModel
    {
        public BranchFreeExamDetailsModel()
        {
            DetailsList = new List<FreeExamDetails>();
            SessionList = new List<Edu_FreeExamSession>();
            // CustomerList and SupervisorList share the BranchCustomer element type but are
            // separate lists; one customer may appear in both, and List also allows duplicates
            // within one.
            CustomerList = new List<BranchCustomer>();
            CourseList = new List<Edu_Course>();
            SupervisorList = new List<BranchCustomer>();
        }

        public List<FreeExamDetails> DetailsList { get; set; }
        public List<Edu_FreeExamSession> SessionList { get; set; }
        public List<BranchCustomer> CustomerList { get; set; }
        public List<Edu_Course> CourseList { get; set; }
        public List<BranchCustomer> SupervisorList { get; set; }
    }
}
