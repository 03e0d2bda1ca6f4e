namespace Solmedex.SepehrToken
{
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SepehrToken.IToken")]
    public interface IToken
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IToken/GetToken", ReplyAction="http://tempuri.org/IToken/GetTokenResponse")]
        TokenResponse GetToken(TokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IToken/GetToken", ReplyAction="http://tempuri.org/IToken/GetTokenResponse")]
        System.Threading.Tasks.Task<TokenResponse> GetTokenAsync(TokenRequest request);
    }
}
