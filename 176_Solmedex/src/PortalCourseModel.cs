using QuameTia;
using System.Collections.Generic;

public class PortalCourseModel
{
    public PortalCourseModel()
    {
        // The department and course group lists start empty.
        DepartmentList = new List<Pub_Department>();
        CourseGroupList = new List<Edu_CourseGroup>();
    }

    public List<Pub_Department> DepartmentList { get; set; }
    public List<Edu_CourseGroup> CourseGroupList { get; set; }
}
