/*
 * Carries Exm_TakeAnswer and Exm_OnlineExamQuestion lists side by side. Both start empty, and this
 * class does not link answers to questions.
 */
using QuameTia;
using System.Collections.Generic;

public class OnlineExamAnswerDataModel
{
    public OnlineExamAnswerDataModel()
    {
        TakeAnswerList = new List<Exm_TakeAnswer>();
        QuestionList = new List<Exm_OnlineExamQuestion>();
    }

    public List<Exm_TakeAnswer> TakeAnswerList { get; set; }
    public List<Exm_OnlineExamQuestion> QuestionList { get; set; }
}
