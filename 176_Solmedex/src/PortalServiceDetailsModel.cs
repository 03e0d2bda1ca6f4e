/*
 * Pairs one Por_Course in Data with a Por_CourseResource list. Both are created non-null by the
 * constructor.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalServiceDetailsModel
{
    public PortalServiceDetailsModel()
    {
        Data = new Por_Course();

        ResourceList = new List<Por_CourseResource>();
    }

    public Por_Course Data { get; set; }

    public List<Por_CourseResource> ResourceList { get; set; }
}
