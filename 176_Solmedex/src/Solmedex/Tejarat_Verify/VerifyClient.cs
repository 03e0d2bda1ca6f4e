namespace Solmedex.Tejarat_Verify
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "Tejarat_Verify.IVerify")]
    public interface IVerify
    {
        [OperationContract(Action = "http://tempuri.org/IVerify/KicccPaymentsVerification", ReplyAction = "http://tempuri.org/IVerify/KicccPaymentsVerificationResponse")]
        long KicccPaymentsVerification(string token, string merchantId, string referenceNumber, string sha1Key);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class VerifyClient : ClientBase<IVerify>, IVerify
    {
        public VerifyClient() :
                base(Solmedex.ServiceEndpoint.Binding("Tejarat_Verify_Url"), Solmedex.ServiceEndpoint.Address("Tejarat_Verify_Url"))
        {
        }

        public long KicccPaymentsVerification(string token, string merchantId, string referenceNumber, string sha1Key)
        {
            return base.Channel.KicccPaymentsVerification(token, merchantId, referenceNumber, sha1Key);
        }
    }
}
