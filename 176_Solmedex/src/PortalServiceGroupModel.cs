/*
 * Carries the same Por_CourseGroup and Por_CourseGroupType pair that CompanyPortalIndexModel
 * holds, but without the company or slider data. Both lists start empty.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalServiceGroupModel
{
    public PortalServiceGroupModel()
    {
        CourseGroupList = new List<Por_CourseGroup>();

        CourseGroupTypeList = new List<Por_CourseGroupType>();
    }

    public List<Por_CourseGroup> CourseGroupList { get; set; }

    public List<Por_CourseGroupType> CourseGroupTypeList { get; set; }
}
