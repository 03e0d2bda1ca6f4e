namespace Solmedex.Saderat_GetToken
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "Saderat_GetToken.ITokens")]
    public interface ITokens
    {
        [OperationContract(Action = "http://tempuri.org/ITokens/MakeToken", ReplyAction = "http://tempuri.org/ITokens/MakeTokenResponse")]
        tokenResponse MakeToken(string amount, string merchantId, string invoiceNo, string paymentId, string specialPaymentId, string revertURL, string description);
    }

    [DataContract(Name = "tokenResponse")]
    public partial class tokenResponse
    {
        [DataMember] public string token { get; set; }
        [DataMember] public int result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class TokensClient : ClientBase<ITokens>, ITokens
    {
        public TokensClient() :
                base(Solmedex.ServiceEndpoint.Binding("Saderat_GetToken_Url"), Solmedex.ServiceEndpoint.Address("Saderat_GetToken_Url"))
        {
        }

        public tokenResponse MakeToken(string amount, string merchantId, string invoiceNo, string paymentId, string specialPaymentId, string revertURL, string description)
        {
            return base.Channel.MakeToken(amount, merchantId, invoiceNo, paymentId, specialPaymentId, revertURL, description);
        }
    }
}
