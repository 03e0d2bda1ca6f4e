/*
 * Pairs one Pub_Customer in Data with ten lists: phone types, attachment types, religions,
 * countries, provinces, cities, education entries, diplomas, jobs and Pub_RequiredField entries.
 * The constructor creates the customer object and every list, so each starts non-null and each
 * list starts empty.
 */
using QuameTia;
using System.Collections.Generic;

public class CustomerProfileModel
{
    public CustomerProfileModel()
    {
        Data = new Pub_Customer();

        PhoneTypeList = new List<Pub_PhoneType>();

        AttachmentTypeList = new List<Pub_AttachmentType>();

        ReligionList = new List<Pub_Religion>();

        // CountryList, ProvinceList and CityList are independent lists. This class does not filter
        // them or relate a province to a country or a city to a province.
        CountryList = new List<Pub_Country>();

        ProvinceList = new List<Pub_Province>();

        CityList = new List<Pub_City>();

        EducationList = new List<Pub_Education>();

        DiplomaList = new List<Pub_Diploma>();

        JobList = new List<Pub_Job>();

        RequiredFieldList = new List<Pub_RequiredField>();
    }

    public QuameTia.Pub_Customer Data { get; set; }

    public List<Pub_PhoneType> PhoneTypeList { get; set; }

    public List<Pub_AttachmentType> AttachmentTypeList { get; set; }

    public List<Pub_Religion> ReligionList { get; set; }

    public List<Pub_Country> CountryList { get; set; }

    public List<Pub_Province> ProvinceList { get; set; }

    public List<Pub_City> CityList { get; set; }

    public List<Pub_Education> EducationList { get; set; }

    public List<Pub_Diploma> DiplomaList { get; set; }

    public List<Pub_Job> JobList { get; set; }

    public List<Pub_RequiredField> RequiredFieldList { get; set; }
}
