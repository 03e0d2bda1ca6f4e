/*
 * Carries one poll, its questions and their options to a view; the constructor starts the poll as
 * a new object and both lists empty.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchPortalPollModel
{
    public BranchPortalPollModel()
    {
        PollData = new Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        // The options sit in one flat list beside the questions, not nested under each question.
        PollQuestionOptionList = new List<Por_PollQuestionOption>();
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }
}
