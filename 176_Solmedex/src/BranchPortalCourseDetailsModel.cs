using QuameTia;
using System.Collections.Generic;

public class BranchPortalCourseDetailsModel
{
    public BranchPortalCourseDetailsModel()
    {
        // The course starts as a new object and the term lists start empty.
        Data = new Edu_Course();
        WaitingTermList = new List<Por_WaitingTerm>();
        RegistrationTermList = new List<Por_RegistrationTerm>();
    }

    public QuameTia.Edu_Course Data { get; set; }
    public List<Por_WaitingTerm> WaitingTermList { get; set; }
    public List<Por_RegistrationTerm> RegistrationTermList { get; set; }
}
