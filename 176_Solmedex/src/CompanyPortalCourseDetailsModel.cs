/*
 * Pairs one Edu_Course in Data with a BranchCourses list. Both are non-null right after
 * construction.
 */
using QuameTia;
using System.Collections.Generic;

public class CompanyPortalCourseDetailsModel
{
    public CompanyPortalCourseDetailsModel()
    {
        Data = new Edu_Course();

        BranchList = new List<BranchCourses>();
    }

    public QuameTia.Edu_Course Data { get; set; }

    public List<BranchCourses> BranchList { get; set; }
}
