using QuameTia;
using System.Collections.Generic;

public class PortalBasketModel
{
    public PortalBasketModel()
    {
        // The gateway and country lists start empty.
        GatewayList = new List<Csh_Gateway>();
        CountryList = new List<Pub_Country>();
    }

    public List<Csh_Gateway> GatewayList { get; set; }
    public List<Pub_Country> CountryList { get; set; }
}
