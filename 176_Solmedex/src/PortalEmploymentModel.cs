/*
 * Carries Pub_Diploma and Pub_Country lists. Each is created empty in the constructor, so neither
 * starts null.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalEmploymentModel
{
    public PortalEmploymentModel()
    {
        DiplomaList = new List<Pub_Diploma>();

        CountryList = new List<Pub_Country>();
    }

    public List<Pub_Diploma> DiplomaList { get; set; }

    public List<Pub_Country> CountryList { get; set; }
}
