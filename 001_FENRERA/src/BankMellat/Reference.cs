// The older site's service reference to the Mellat payment gateway: the three operations its pages
// call, with their parameters expanded. Endpoint: appSettings "BankMellat.PaymentGateway".
namespace BankMellat
{
    using System.ServiceModel;

    /// <summary>
    /// XmlSerializerFormat sends each operation's parameters through XmlSerializer, so each
    /// argument goes out as an XML element named exactly as its parameter is named here. Renaming a
    /// parameter therefore changes the wire element.
    /// </summary>
    [ServiceContract(Namespace="http://interfaces.core.sw.bps.com/", ConfigurationName="BankMellat.IPaymentGateway")]
    [XmlSerializerFormat]
    public interface IPaymentGateway
    {
        /// <summary>
        /// The empty Action sends no SOAPAction value. The ReplyAction "*" accepts a reply whatever
        /// its action. The reply comes back as one string in an element named "return".
        /// </summary>
        [OperationContract(Action="", ReplyAction="*")]
        [return: MessageParameter(Name="return")]
        string bpPayRequest(long terminalId, string userName, string userPassword, long orderId, long amount, string localDate, string localTime, string additionalData, string callBackUrl, long payerId);

        /// <summary>
        /// bpVerifyRequest and bpSettleRequest take the same six arguments. saleOrderId and
        /// saleReferenceId are separate values from orderId, and all three are passed through as
        /// given.
        /// </summary>
        [OperationContract(Action="", ReplyAction="*")]
        [return: MessageParameter(Name="return")]
        string bpVerifyRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId);

        [OperationContract(Action="", ReplyAction="*")]
        [return: MessageParameter(Name="return")]
        string bpSettleRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId);
    }

    public partial class PaymentGatewayClient : ClientBase<IPaymentGateway>, IPaymentGateway
    {
        /// <summary>
        /// The binding and the address are both obtained with the same key,
        /// "BankMellat.PaymentGateway", so one configuration entry governs the whole endpoint.
        /// </summary>
        public PaymentGatewayClient() :
                base(Solmedex.ServiceEndpoint.Binding("BankMellat.PaymentGateway"), Solmedex.ServiceEndpoint.Address("BankMellat.PaymentGateway"))
        {
        }

        public string bpPayRequest(long terminalId, string userName, string userPassword, long orderId, long amount, string localDate, string localTime, string additionalData, string callBackUrl, long payerId)
        {
            // Each wrapper forwards its arguments unchanged over ClientBase.Channel. A transport
            // or SOAP fault surfaces as an exception from the channel, not as a returned string.
            return base.Channel.bpPayRequest(terminalId, userName, userPassword, orderId, amount, localDate, localTime, additionalData, callBackUrl, payerId);
        }

        public string bpVerifyRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId)
        {
            return base.Channel.bpVerifyRequest(terminalId, userName, userPassword, orderId, saleOrderId, saleReferenceId);
        }

        public string bpSettleRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId)
        {
            return base.Channel.bpSettleRequest(terminalId, userName, userPassword, orderId, saleOrderId, saleReferenceId);
        }
    }
}
