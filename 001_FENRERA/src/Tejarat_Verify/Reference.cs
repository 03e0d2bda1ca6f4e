// The older site's service reference to the Tejarat (Kiccc) verify service: KicccPaymentsVerification,
// which answers the paid amount or a negative error code. Endpoint: appSettings "Tejarat_Verify.Verify".
namespace Tejarat_Verify
{
    using System.ServiceModel;

    [ServiceContract(Namespace="http://tempuri.org/", ConfigurationName="Tejarat_Verify.IVerify")]
    [XmlSerializerFormat]
    public interface IVerify
    {
        [OperationContract(Action="http://tempuri.org/IVerify/KicccPaymentsVerification", ReplyAction="*")]
        [return: MessageParameter(Name="KicccPaymentsVerificationResult")]
        long KicccPaymentsVerification(string token, string merchantId, string referenceNumber, string sha1Key);
    }

    public partial class VerifyClient : ClientBase<IVerify>, IVerify
    {
        public VerifyClient() :
                base(Solmedex.ServiceEndpoint.Binding("Tejarat_Verify.Verify"), Solmedex.ServiceEndpoint.Address("Tejarat_Verify.Verify"))
        {
        }

        public long KicccPaymentsVerification(string token, string merchantId, string referenceNumber, string sha1Key)
        {
            return base.Channel.KicccPaymentsVerification(token, merchantId, referenceNumber, sha1Key);
        }
    }
}
