using AdobeConnectSDK;
using AdobeConnectSDK.Interfaces;
using AdobeConnectSDK.Model;

namespace ProxyService.Code
{
    /// <summary>
    /// Sends one XML API action to the Adobe Connect server under an existing session.
    /// </summary>
    public class MyPovider : HttpCommunicationProvider
    {
        private ISdkSettings Settings { get; set; }
        private string Session { get; set; }

        public MyPovider(ISdkSettings settings, string session)
        {
            Settings = settings;
            Session = session;
        }

        public ApiStatus ProcessRequest(string action, string parameters)
        {
            return ProcessRequest(action, (string.IsNullOrEmpty(parameters) ? "" : parameters + "&") + "session=" + Session, Settings);
        }
    }
}
