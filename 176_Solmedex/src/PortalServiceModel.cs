/*
 * Pairs one Por_CourseGroup in Data with a Por_Course list. Both are non-null after construction.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalServiceModel
{
    public PortalServiceModel()
    {
        Data = new Por_CourseGroup();

        CourseList = new List<Por_Course>();
    }

    public QuameTia.Por_CourseGroup Data { get; set; }

    public List<Por_Course> CourseList { get; set; }
}
