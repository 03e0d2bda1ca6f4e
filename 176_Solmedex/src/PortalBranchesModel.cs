/*
 * Carries the provinces and branches that a portal page lists; both lists exist from construction,
 * so callers can add to them directly.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalBranchesModel
{
    public PortalBranchesModel()
    {
        // The province and branch lists start empty.
        ProvinceList = new List<Pub_Province>();
        BranchList = new List<Pub_Branch>();
    }

    public List<Pub_Province> ProvinceList { get; set; }
    public List<Pub_Branch> BranchList { get; set; }
}
