namespace Solmedex.SepehrToken
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [DataContract(Name = "TokenRequest")]
    public partial class TokenRequest
    {
        [DataMember] public long Amount { get; set; }
        [DataMember] public string CallbackUrl { get; set; }
        [DataMember] public string InvoiceId { get; set; }
        [DataMember] public long TerminalId { get; set; }
    }

    [DataContract(Name = "TokenResponse")]
    public partial class TokenResponse
    {
        [DataMember] public string Accesstoken { get; set; }
        [DataMember] public int Status { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class TokenClient : ClientBase<IToken>, IToken
    {
        public TokenClient() :
                base(Solmedex.ServiceEndpoint.Binding("SepehrToken_Url"), Solmedex.ServiceEndpoint.Address("SepehrToken_Url"))
        {
        }

        public TokenResponse GetToken(TokenRequest request)
        {
            return base.Channel.GetToken(request);
        }

        public System.Threading.Tasks.Task<TokenResponse> GetTokenAsync(TokenRequest request)
        {
            return base.Channel.GetTokenAsync(request);
        }
    }
}
