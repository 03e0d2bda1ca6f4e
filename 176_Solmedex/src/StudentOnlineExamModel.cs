/*
 * Bundles an Exm_OnlineExamHolding and an Exm_OnlineExam with question and option lists. All four
 * members are created non-null by the constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentOnlineExamModel
{
    public StudentOnlineExamModel()
    {
        OnlineExamHolding = new Exm_OnlineExamHolding();

        OnlineExam = new Exm_OnlineExam();

        QuestionList = new List<Exm_OnlineExamQuestion>();

        // OptionList is a flat list kept beside QuestionList rather than nested per question, so
        // this class does not tie options to their questions.
        OptionList = new List<Exm_OnlineExamQuestionOption>();
    }

    public Exm_OnlineExamHolding OnlineExamHolding { get; set; }

    public Exm_OnlineExam OnlineExam { get; set; }

    public List<Exm_OnlineExamQuestion> QuestionList { get; set; }

    public List<Exm_OnlineExamQuestionOption> OptionList { get; set; }
}
