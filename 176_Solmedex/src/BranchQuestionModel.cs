/*
 * Holds Por_QuestionType and Por_QuestionGroup lists. Both are created empty by the constructor,
 * so they start non-null.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchQuestionModel
{
    public BranchQuestionModel()
    {
        QuestionTypeList = new List<Por_QuestionType>();
        QuestionGroupList = new List<Por_QuestionGroup>();
    }

    public List<Por_QuestionType> QuestionTypeList { get; set; }
    public List<Por_QuestionGroup> QuestionGroupList { get; set; }
}
