using QuameTia;
using System.Collections.Generic;

public class BranchPortalAdviceRequestModel
{
    public BranchPortalAdviceRequestModel()
    {
        // The poll starts as a new object; the question, option and marketing type lists start empty.
        PollData = new Por_Poll();
        PollQuestionList = new List<Por_PollQuestion>();
        PollQuestionOptionList = new List<Por_PollQuestionOption>();
        MarketingTypeList = new List<Pub_MarketingType>();
    }

    public QuameTia.Por_Poll PollData { get; set; }
    public List<Por_PollQuestion> PollQuestionList { get; set; }
    public List<Por_PollQuestionOption> PollQuestionOptionList { get; set; }
    public List<Pub_MarketingType> MarketingTypeList { get; set; }
}
