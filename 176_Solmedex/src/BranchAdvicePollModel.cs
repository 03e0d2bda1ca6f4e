/*
 * Carries a Por_Poll with its question and option lists, alongside a single Por_PollAnswer and its
 * Por_PollAnswerQuestion list, so poll data and answer data travel in one object.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchAdvicePollModel
{
    public BranchAdvicePollModel()
    {
        PollData = new QuameTia.Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        PollQuestionOptionList = new List<Por_PollQuestionOption>();

        // The answer side is built separately from the poll side: a new Por_PollAnswer and an
        // empty answer-question list. All five members are non-null after construction.
        PollAnswerData = new QuameTia.Por_PollAnswer();
        PollAnswerQuestionList = new List<Por_PollAnswerQuestion>();
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }

    public QuameTia.Por_PollAnswer PollAnswerData { get; set; }
    public List<Por_PollAnswerQuestion> PollAnswerQuestionList { get; set; }
}
