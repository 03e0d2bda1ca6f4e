namespace Solmedex.SEP2
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "urn:Foo", ConfigurationName = "SEP2.PaymentIFBindingSoap")]
    public interface PaymentIFBindingSoap
    {
        [OperationContract(Action = "urn:Foo/verifyTransaction", ReplyAction = "*")]
        [XmlSerializerFormat(Style = OperationFormatStyle.Rpc, SupportFaults = true, Use = OperationFormatUse.Encoded)]
        double verifyTransaction(string String_1, string String_2);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PaymentIFBindingSoapClient : ClientBase<PaymentIFBindingSoap>, PaymentIFBindingSoap
    {
        public PaymentIFBindingSoapClient() :
                base(Solmedex.ServiceEndpoint.Binding("SEP2_Url"), Solmedex.ServiceEndpoint.Address("SEP2_Url"))
        {
        }

        // The digital receipt (RefNum) and the merchant id; the answer is the amount paid, or a negative error code.
        public double verifyTransaction(string String_1, string String_2)
        {
            return base.Channel.verifyTransaction(String_1, String_2);
        }
    }
}
