/*
 * Declares the SOAP message types for a payment confirm service and a WCF client that sends a
 * plain confirm request. ConfirmPayment wraps a ClientConfirmRequestData in a
 * ConfirmPaymentRequest, sends it over the channel and returns the unwrapped
 * ClientConfirmResponseData. The with-amount request and response types follow the same wrapping
 * pattern with an order ID and amount added. The client's binding and address both come from
 * Solmedex.ServiceEndpoint under one key.
 */
namespace Solmedex.ParsianConfirm {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService")]
    public partial class ClientConfirmRequestData {
        public string LoginAccount { get; set; }
        public long Token { get; set; }
    }

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService")]
    public partial class ClientConfirmWithAmountRequestData {
        public string LoginAccount { get; set; }
        public long Token { get; set; }
        public long OrderId { get; set; }
        public long Amount { get; set; }
    }

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService")]
    public partial class ClientConfirmResponseData {
        /// <summary>
        /// Callers read Status, the masked card number, Token and RRN from the object that
        /// ConfirmPayment returns after unwrapping.
        /// </summary>
        public short Status { get; set; }
        public string CardNumberMasked { get; set; }
        public long Token { get; set; }
        public long RRN { get; set; }
    }

    [MessageContract(WrapperName = "ConfirmPayment", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", IsWrapped = true)]
    public partial class ConfirmPaymentRequest {
        /// <summary>
        /// IsWrapped places requestData inside a ConfirmPayment element in the service's XML
        /// namespace, and Order 0 makes it the first and only body member.
        /// </summary>
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", Order = 0)] public ClientConfirmRequestData requestData;
    }

    [MessageContract(WrapperName = "ConfirmPaymentResponse", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", IsWrapped = true)]
    public partial class ConfirmPaymentResponse {
        /// <summary>
        /// ConfirmPayment returns only this member and drops the wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", Order = 0)] public ClientConfirmResponseData ConfirmPaymentResult;
    }

    [MessageContract(WrapperName = "ConfirmPaymentWithAmount", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", IsWrapped = true)]
    public partial class ConfirmPaymentWithAmountRequest {
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", Order = 0)] public ClientConfirmWithAmountRequestData requestData;
    }

    [MessageContract(WrapperName = "ConfirmPaymentWithAmountResponse", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", IsWrapped = true)]
    public partial class ConfirmPaymentWithAmountResponse {
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", Order = 0)] public ClientConfirmResponseData ConfirmPaymentWithAmountResult;
    }

    // For ParsianPayment.ConfirmPayment (the controllers call no Parsian confirm client directly).
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ConfirmServiceSoapClient : ClientBase<Solmedex.ParsianConfirm.ConfirmServiceSoap> {
        /// <summary>
        /// Binding and address are both looked up with the same key, ParsianConfirm_Url.
        /// </summary>
        public ConfirmServiceSoapClient() :
                base(Solmedex.ServiceEndpoint.Binding("ParsianConfirm_Url"), Solmedex.ServiceEndpoint.Address("ParsianConfirm_Url")) {
        }

        public ClientConfirmResponseData ConfirmPayment(ClientConfirmRequestData requestData) {
            // base.Channel creates the channel when it is first used. A communication or fault
            // error surfaces as an exception to the caller.
            return base.Channel.ConfirmPayment(new ConfirmPaymentRequest { requestData = requestData }).ConfirmPaymentResult;
        }
    }
}
