using QuameTia;
using System.Collections.Generic;

public class BranchPortalIndexModel
{
    public BranchPortalIndexModel()
    {
        // The branch record starts as a new object and the slider list starts empty.
        Data = new Pub_Branch();
        SliderList = new List<Por_Slider>();
    }

    public QuameTia.Pub_Branch Data { get; set; }
    public List<Por_Slider> SliderList { get; set; }
}
