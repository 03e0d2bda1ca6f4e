/*
 * Holds a Por_Poll with its question and option lists plus an integer TotalAnswers. No answer
 * lists are kept, only that count.
 */
using QuameTia;
using System.Collections.Generic;

public class PollResultSummaryModel
{
    public PollResultSummaryModel()
    {
        PollData = new QuameTia.Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        PollQuestionOptionList = new List<Por_PollQuestionOption>();
        // Setting TotalAnswers to 0 matches the int default, and it stays 0 until a caller assigns
        // it.
        TotalAnswers = 0;
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }
    public int TotalAnswers { get; set; }
}
