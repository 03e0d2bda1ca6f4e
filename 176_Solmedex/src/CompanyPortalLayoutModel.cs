/*
 * Holds a Pub_Company and a Por_News list, plus CourseGroupID, Branch_ID and BranchCount. The
 * constructor leaves those three numbers unset, so they start at zero.
 */
using QuameTia;
using System.Collections.Generic;

public class CompanyPortalLayoutModel
{
    public CompanyPortalLayoutModel()
    {
        Data = new Pub_Company();

        NewsList = new List<Por_News>();
    }

    public QuameTia.Pub_Company Data { get; set; }

    public List<Por_News> NewsList { get; set; }

    public long CourseGroupID { get; set; }

    public long Branch_ID { get; set; }

    public int BranchCount { get; set; }
}
