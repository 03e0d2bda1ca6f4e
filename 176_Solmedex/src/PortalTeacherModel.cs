/*
 * Pairs one BranchCustomer in Data with Pub_EducationHistory and CourseTeacher lists. The
 * constructor creates all three, so none starts null.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalTeacherModel
{
    public PortalTeacherModel()
    {
        Data = new BranchCustomer();

        EducationHistoryList = new List<Pub_EducationHistory>();

        CourseList = new List<CourseTeacher>();
    }

    public BranchCustomer Data { get; set; }

    public List<Pub_EducationHistory> EducationHistoryList { get; set; }

    public List<CourseTeacher> CourseList { get; set; }
}
