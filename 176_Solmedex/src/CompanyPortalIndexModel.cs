/*
 * Bundles a Pub_Company in Data with Por_Slider, Por_CourseGroup and Por_CourseGroupType lists.
 * The constructor creates the company object and all three lists, so none starts null.
 */
using QuameTia;
using System.Collections.Generic;

public class CompanyPortalIndexModel
{
    public CompanyPortalIndexModel()
    {
        Data = new Pub_Company();

        SliderList = new List<Por_Slider>();

        CourseGroupList = new List<Por_CourseGroup>();

        CourseGroupTypeList = new List<Por_CourseGroupType>();
    }

    public QuameTia.Pub_Company Data { get; set; }

    public List<Por_Slider> SliderList { get; set; }

    public List<Por_CourseGroup> CourseGroupList { get; set; }

    public List<Por_CourseGroupType> CourseGroupTypeList { get; set; }
}
