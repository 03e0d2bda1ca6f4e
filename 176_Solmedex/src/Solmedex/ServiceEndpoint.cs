namespace Solmedex
{
    using System.Configuration;
    using System.ServiceModel;

    // Where the bank web-service proxies below send their calls: the address in the Web.config appSettings key
    // each one names (a run here points them at this machine).
    public static class ServiceEndpoint
    {
        public static EndpointAddress Address(string key)
        {
            return new EndpointAddress(ConfigurationManager.AppSettings[key]);
        }

        public static BasicHttpBinding Binding(string key)
        {
            var binding = new BasicHttpBinding();
            if ((ConfigurationManager.AppSettings[key] ?? "").StartsWith("https:", System.StringComparison.OrdinalIgnoreCase))
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            return binding;
        }
    }
}
