/*
 * Pairs one Pub_Branch in Data with province and city lists. Data starts as a new instance, and
 * both lists start empty.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchInfoModel
{
    public BranchInfoModel()
    {
        Data = new QuameTia.Pub_Branch();

        CityList = new List<Pub_City>();

        ProvinceList = new List<Pub_Province>();
    }

    public QuameTia.Pub_Branch Data { get; set; }

    public List<Pub_Province> ProvinceList { get; set; }

    public List<Pub_City> CityList { get; set; }
}
