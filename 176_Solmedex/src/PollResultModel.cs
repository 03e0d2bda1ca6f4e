/*
 * Holds a Por_Poll with its question and option lists, plus lists of Por_PollAnswer and
 * Por_PollAnswerQuestion entries. Unlike BranchAdvicePollModel, answers are kept as a list rather
 * than a single answer object. All five members are created non-null by the constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class PollResultModel
{
    public PollResultModel()
    {
        PollData = new QuameTia.Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        PollQuestionOptionList = new List<Por_PollQuestionOption>();
        PollAnswerList = new List<Por_PollAnswer>();
        PollAnswerQuestionList = new List<Por_PollAnswerQuestion>();
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }
    public List<Por_PollAnswer> PollAnswerList { get; set; }
    public List<Por_PollAnswerQuestion> PollAnswerQuestionList { get; set; }
}
