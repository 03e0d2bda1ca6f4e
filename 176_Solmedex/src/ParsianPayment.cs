using System.Configuration;
using Solmedex.ParsianConfirm;

/// <summary>
/// The Parsian gateway: the payment page (a format string that takes the sale token) and the
/// confirmation of a paid sale through the ParsianConfirm web service.
/// </summary>
public class ParsianPayment
{
    public static string ParsianIPGPageUrl
    {
        get { return ConfigurationManager.AppSettings["ParsianIPGPageUrl"]; }
    }

    /// <summary>True when the bank confirms the sale of this token (status 0).</summary>
    public static bool ConfirmPayment(long Token, string LoginAccount)
    {
        ConfirmServiceSoapClient service = new ConfirmServiceSoapClient();
        var response = service.ConfirmPayment(new ClientConfirmRequestData { LoginAccount = LoginAccount, Token = Token });
        return response != null && response.Status == 0;
    }
}
