/*
 * Carries Pub_EmploymentTrend and Pub_OrgLevel lists together. The constructor starts both empty,
 * so neither is null.
 */
using QuameTia;
using System.Collections.Generic;

public class CompanyEmploymentTrend
{
    public CompanyEmploymentTrend()
    {
        EmploymentTrendList = new List<Pub_EmploymentTrend>();

        OrgLevelList = new List<Pub_OrgLevel>();
    }

    public List<Pub_EmploymentTrend> EmploymentTrendList { get; set; }

    public List<Pub_OrgLevel> OrgLevelList { get; set; }
}
