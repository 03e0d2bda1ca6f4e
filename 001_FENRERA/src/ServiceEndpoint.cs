/// <summary>
/// Where the older site's WCF bank clients connect: the address is the Web.config appSettings
/// value of the client's key, and an https address gets a transport-secured binding.
/// </summary>
internal static class ServiceEndpoint
{
    public static System.ServiceModel.EndpointAddress Address(string key)
    {
        return new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings[key]);
    }

    public static System.ServiceModel.BasicHttpBinding Binding(string key)
    {
        bool https = Address(key).Uri.Scheme == System.Uri.UriSchemeHttps;
        return new System.ServiceModel.BasicHttpBinding(https ? System.ServiceModel.BasicHttpSecurityMode.Transport : System.ServiceModel.BasicHttpSecurityMode.None);
    }
}
