// The older site's service reference to the Tejarat (Kiccc) token service: MakeToken, which its
// payment pages call before posting the token to TejaratPayment.TejaratSite.
// Endpoint: appSettings "Tejarat_GetToken.Tokens".
namespace Tejarat_GetToken
{
    using System.ServiceModel;

    /// <summary>
    /// XmlSerializerFormat sends MakeToken through XmlSerializer. The seven parameters become
    /// elements named exactly as they are here.
    /// </summary>
    [ServiceContract(Namespace="http://tempuri.org/", ConfigurationName="Tejarat_GetToken.ITokens")]
    [XmlSerializerFormat]
    public interface ITokens
    {
        /// <summary>
        /// Every argument, amount included, is a string, so the caller formats numbers itself. The
        /// result arrives in an element named MakeTokenResult.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/ITokens/MakeToken", ReplyAction="*")]
        [return: MessageParameter(Name="MakeTokenResult")]
        tokenResponse MakeToken(string amount, string merchantId, string invoiceNo, string paymentId, string specialPaymentId, string revertURL, string description);
    }

    [System.Xml.Serialization.XmlType(Namespace="http://tempuri.org/")]
    public partial class tokenResponse
    {
        /// <summary>
        /// XmlSerializer sets token through its public setter. It stays null when the reply has no
        /// token element.
        /// </summary>
        public string token { get; set; }
    }

    public partial class TokensClient : ClientBase<ITokens>, ITokens
    {
        /// <summary>
        /// The binding and the address are both obtained with the key "Tejarat_GetToken.Tokens".
        /// </summary>
        public TokensClient() :
                base(Solmedex.ServiceEndpoint.Binding("Tejarat_GetToken.Tokens"), Solmedex.ServiceEndpoint.Address("Tejarat_GetToken.Tokens"))
        {
        }

        public tokenResponse MakeToken(string amount, string merchantId, string invoiceNo, string paymentId, string specialPaymentId, string revertURL, string description)
        {
            // The call is forwarded unchanged over ClientBase.Channel. Faults surface as
            // exceptions.
            return base.Channel.MakeToken(amount, merchantId, invoiceNo, paymentId, specialPaymentId, revertURL, description);
        }
    }
}
