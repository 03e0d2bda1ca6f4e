/*
 * Holds a Por_Poll with its question and option lists plus a Registration in RegistrationData.
 * Unlike the poll models with answer members, it carries no answer objects. All four members start
 * non-null.
 */
using QuameTia;
using System.Collections.Generic;

public class StudentPollModel
{
    public StudentPollModel()
    {
        PollData = new Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        PollQuestionOptionList = new List<Por_PollQuestionOption>();

        RegistrationData = new Registration();
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }

    public QuameTia.Registration RegistrationData { get; set; }
}
