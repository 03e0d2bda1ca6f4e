/*
 * Defines the request and response shapes for a reversal SOAP operation. ClientReversalRequestData
 * carries a login account and a token, and the wrapped ReversalRequest message places it in the
 * service's XML namespace. The response wraps ClientReversalResponseData, which holds a status, a
 * message and a token.
 */
namespace Solmedex.ParsianReversal {
    using System.ServiceModel;
    using System.Xml.Serialization;

    // Messages of ReversalServiceSoap; nothing here calls the service.
    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService")]
    public partial class ClientReversalRequestData {
        public string LoginAccount { get; set; }
        public long Token { get; set; }
    }

    [XmlType(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService")]
    public partial class ClientReversalResponseData {
        public short Status { get; set; }
        public string Message { get; set; }
        public long Token { get; set; }
    }

    [MessageContract(WrapperName = "ReversalRequest", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService", IsWrapped = true)]
    public partial class ReversalRequestRequest {
        /// <summary>
        /// In wrapped form, requestData sits inside a ReversalRequest element as its only body
        /// member.
        /// </summary>
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService", Order = 0)] public ClientReversalRequestData requestData;
    }

    [MessageContract(WrapperName = "ReversalRequestResponse", WrapperNamespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService", IsWrapped = true)]
    public partial class ReversalRequestResponse {
        /// <summary>
        /// The result element is named ReversalRequestResult and sits inside
        /// ReversalRequestResponse.
        /// </summary>
        [MessageBodyMember(Namespace = "https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService", Order = 0)] public ClientReversalResponseData ReversalRequestResult;
    }
}
