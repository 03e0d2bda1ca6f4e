using QuameTia;
using System.Collections.Generic;

public class PortalBasketDataModel
{
    public PortalBasketDataModel()
    {
        // The lists start empty: the stuff of each basket item is appended to them.
        ItemList = new List<BasketItem>();
        CourseStuffList = new List<CourseStuff>();
        ClassStuffList = new List<Edu_ClassStuffRel>();
    }

    public List<BasketItem> ItemList { get; set; }
    public List<CourseStuff> CourseStuffList { get; set; }
    public List<Edu_ClassStuffRel> ClassStuffList { get; set; }
}
