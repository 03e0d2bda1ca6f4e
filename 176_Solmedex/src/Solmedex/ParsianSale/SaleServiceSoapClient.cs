/*
 * Defines the sale SOAP contract and a client for starting a payment. SalePaymentRequest takes a
 * ClientSaleRequestData with login, amount, order ID, callback URL and extra data, and wraps it in
 * SalePaymentRequestRequest. It returns the token, message and status from the wrapped response.
 * The endpoint binding and address are both read from ServiceEndpoint under ParsianSale_Url.
 */
namespace Solmedex.ParsianSale {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService", ConfigurationName = "ParsianSale.SaleServiceSoap")]
    public interface SaleServiceSoap {
        /// <summary>
        /// ReplyAction "*" accepts any reply action. XmlSerializerFormat makes the XmlType
        /// attributes control serialization, and SupportFaults lets SOAP faults be read with the
        /// same serializer.
        /// </summary>
        [OperationContract(Action = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService/SalePaymentRequest", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Solmedex.ParsianSale.SalePaymentRequestResponse SalePaymentRequest(Solmedex.ParsianSale.SalePaymentRequestRequest request);
    }

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService")]
    public partial class ClientSaleRequestData {
        public string LoginAccount { get; set; }
        public long Amount { get; set; }
        public long OrderId { get; set; }
        public string CallBackUrl { get; set; }
        public string AdditionalData { get; set; }
    }

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService")]
    public partial class ClientPaymentResponseDataBase {
        public long Token { get; set; }
        public string Message { get; set; }
        public short Status { get; set; }
    }

    [MessageContract(WrapperName = "SalePaymentRequest", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService", IsWrapped = true)]
    public partial class SalePaymentRequestRequest {
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService", Order = 0)] public ClientSaleRequestData requestData;
    }

    [MessageContract(WrapperName = "SalePaymentRequestResponse", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService", IsWrapped = true)]
    public partial class SalePaymentRequestResponse {
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Sale/SaleService", Order = 0)] public ClientPaymentResponseDataBase SalePaymentRequestResult;
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SaleServiceSoapClient : ClientBase<Solmedex.ParsianSale.SaleServiceSoap> {
        /// <summary>
        /// The endpoint comes from the ParsianSale_Url key and not from a named configuration
        /// section.
        /// </summary>
        public SaleServiceSoapClient() :
                base(Solmedex.ServiceEndpoint.Binding("ParsianSale_Url"), Solmedex.ServiceEndpoint.Address("ParsianSale_Url")) {
        }

        public ClientPaymentResponseDataBase SalePaymentRequest(ClientSaleRequestData requestData) {
            // Callers get only the inner ClientPaymentResponseDataBase; the message wrapper is
            // dropped.
            return base.Channel.SalePaymentRequest(new SalePaymentRequestRequest { requestData = requestData }).SalePaymentRequestResult;
        }
    }
}
