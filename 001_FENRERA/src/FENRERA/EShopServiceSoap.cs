// The parts of the FENRERA service reference that its client (EShopServiceSoapClient.cs) uses and the first
// commit lacks: the contract and the message classes, in the generated form of Reference.cs.
namespace FENRERA
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Every operation uses the default DataContractSerializer with unwrapped message contracts.
    /// The single body member of each request or response class becomes the SOAP body element
    /// itself. It is named after the operation for a request, or the operation plus "Response" for
    /// a reply, in the tempuri namespace.
    /// </summary>
    [ServiceContract(Namespace="http://tempuri.org/", ConfigurationName="FENRERA.EShopServiceSoap")]
    public interface EShopServiceSoap
    {
        /// <summary>
        /// The SOAPAction header comes from Action, not from the method name. The C# name can
        /// change without altering the call, but the Action string must keep its form. ReplyAction
        /// "*" accepts any reply action.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PinSettlement", ReplyAction="*")]
        FENRERA.PinSettlementResponse PinSettlement(FENRERA.PinSettlementRequest request);
        /// <summary>
        /// The request body repeats authority and status beside the inputs. The response body has
        /// its own authority and status, and the result is read from there.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PinPaymentRequest", ReplyAction="*")]
        FENRERA.PinPaymentRequestResponse PinPaymentRequest(FENRERA.PinPaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequest", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestResponse PinBillPaymentRequest(FENRERA.PinBillPaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinPersianInsurancePaymentRequest", ReplyAction="*")]
        FENRERA.PinPersianInsurancePaymentRequestResponse PinPersianInsurancePaymentRequest(FENRERA.PinPersianInsurancePaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinIsacoPaymentRequest", ReplyAction="*")]
        FENRERA.PinIsacoPaymentRequestResponse PinIsacoPaymentRequest(FENRERA.PinIsacoPaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinPaymentEnquiry", ReplyAction="*")]
        FENRERA.PinPaymentEnquiryResponse PinPaymentEnquiry(FENRERA.PinPaymentEnquiryRequest request);
        /// <summary>
        /// PaymentEnquiry has the same pin, authority and status fields as PinPaymentEnquiry, plus
        /// invoiceNumber, which is also returned in its response.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PaymentEnquiry", ReplyAction="*")]
        FENRERA.PaymentEnquiryResponse PaymentEnquiry(FENRERA.PaymentEnquiryRequest request);
        /// <summary>
        /// PinVoidPayment, PinReversal, PinRefundPayment and PinRefund each take two int order
        /// numbers. The first is orderId and the second names the earlier order the call acts on.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PinVoidPayment", ReplyAction="*")]
        FENRERA.PinVoidPaymentResponse PinVoidPayment(FENRERA.PinVoidPaymentRequest request);
        [OperationContract(Action="http://tempuri.org/PinReversal", ReplyAction="*")]
        FENRERA.PinReversalResponse PinReversal(FENRERA.PinReversalRequest request);
        [OperationContract(Action="http://tempuri.org/PinSetDefaultCallbackUrl", ReplyAction="*")]
        FENRERA.PinSetDefaultCallbackUrlResponse PinSetDefaultCallbackUrl(FENRERA.PinSetDefaultCallbackUrlRequest request);
        [OperationContract(Action="http://tempuri.org/PinRefundPayment", ReplyAction="*")]
        FENRERA.PinRefundPaymentResponse PinRefundPayment(FENRERA.PinRefundPaymentRequest request);
        [OperationContract(Action="http://tempuri.org/PinRefund", ReplyAction="*")]
        FENRERA.PinRefundResponse PinRefund(FENRERA.PinRefundRequest request);
        /// <summary>
        /// PinBatchPaymentRequest returns a long batchAuthority. The two batch operations that
        /// follow have a request field with the same name and type.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PinBatchPaymentRequest", ReplyAction="*")]
        FENRERA.PinBatchPaymentRequestResponse PinBatchPaymentRequest(FENRERA.PinBatchPaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinBatchBillPaymentRequest", ReplyAction="*")]
        FENRERA.PinBatchBillPaymentRequestResponse PinBatchBillPaymentRequest(FENRERA.PinBatchBillPaymentRequestRequest request);
        [OperationContract(Action="http://tempuri.org/PinBatchItemPaymentRequest", ReplyAction="*")]
        FENRERA.PinBatchItemPaymentRequestResponse PinBatchItemPaymentRequest(FENRERA.PinBatchItemPaymentRequestRequest request);
        /// <summary>
        /// Each of the six suffixed bill operations has its own Action and its own message classes.
        /// They are six separate calls on the wire, not one call with a type argument.
        /// </summary>
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestTC", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestTCResponse PinBillPaymentRequestTC(FENRERA.PinBillPaymentRequestTCRequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestEL", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestELResponse PinBillPaymentRequestEL(FENRERA.PinBillPaymentRequestELRequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestGA", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestGAResponse PinBillPaymentRequestGA(FENRERA.PinBillPaymentRequestGARequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestMC", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestMCResponse PinBillPaymentRequestMC(FENRERA.PinBillPaymentRequestMCRequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestMN", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestMNResponse PinBillPaymentRequestMN(FENRERA.PinBillPaymentRequestMNRequest request);
        [OperationContract(Action="http://tempuri.org/PinBillPaymentRequestWA", ReplyAction="*")]
        FENRERA.PinBillPaymentRequestWAResponse PinBillPaymentRequestWA(FENRERA.PinBillPaymentRequestWARequest request);
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinSettlementRequest { [MessageBodyMember(Name="PinSettlement", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinSettlementRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinSettlementResponse { [MessageBodyMember(Name="PinSettlementResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinSettlementResponseBody Body; }

    [DataContract(Name="PinSettlementRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinSettlementRequestBody
    {
        /// <summary>
        /// EmitDefaultValue=false leaves a null pin out of the message rather than sending it as a
        /// nil element. The same holds for every string member below that carries the flag.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// status is a byte, so it holds only 0 to 255. It lacks EmitDefaultValue=false, so it is
        /// always serialized, as 0 when the caller never sets it.
        /// </summary>
        [DataMember(Order=1)] public byte status;
    }

    [DataContract(Name="PinSettlementResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinSettlementResponseBody
    {
        /// <summary>
        /// The reply has no other member, so this byte is the only outcome the caller gets from
        /// PinSettlement.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinPaymentRequestRequest { [MessageBodyMember(Name="PinPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinPaymentRequestResponse { [MessageBodyMember(Name="PinPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPaymentRequestResponseBody Body; }

    [DataContract(Name="PinPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinPaymentRequestRequestBody
    {
        /// <summary>
        /// Order fixes the element sequence: pin, amount, orderId, callbackUrl, authority, status.
        /// DataContractSerializer writes and expects members in this order, so changing an Order
        /// value changes the wire format.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// amount is an int, so the largest value it can carry is 2,147,483,647. A larger long must
        /// be narrowed by the caller; for example, an unchecked (int)3000000000L yields
        /// -1294967296.
        /// </summary>
        [DataMember(Order=1)] public int amount;
        /// <summary>
        /// orderId is an int with the same range limit. As a value type it is always sent, as 0 if
        /// unset.
        /// </summary>
        [DataMember(Order=2)] public int orderId;
        /// <summary>
        /// A null callbackUrl is omitted from the request rather than sent empty.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// authority is a request member without EmitDefaultValue=false, so an unset value still
        /// goes out as 0.
        /// </summary>
        [DataMember(Order=4)] public long authority;
        [DataMember(Order=5)] public byte status;
    }

    [DataContract(Name="PinPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinPaymentRequestResponseBody
    {
        /// <summary>
        /// authority here is a long. It has the same name and type as the authority member of the
        /// enquiry and bill request bodies.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        /// <summary>
        /// The byte status in each response body is read as sent. No code here maps its values to
        /// outcomes.
        /// </summary>
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestRequest { [MessageBodyMember(Name="PinBillPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestResponse { [MessageBodyMember(Name="PinBillPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestResponseBody Body; }

    [DataContract(Name="PinBillPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// amount and orderId keep the int range of the plain payment request, so the same
        /// 2,147,483,647 ceiling applies.
        /// </summary>
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// billType and billIdentity are omitted when null. No check here makes either one
        /// required.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string billType;
        [DataMember(EmitDefaultValue=false, Order=5)] public string billIdentity;
        /// <summary>
        /// authority and status follow the bill fields in the order sequence, at positions 6 and 7.
        /// </summary>
        [DataMember(Order=6)] public long authority;
        [DataMember(Order=7)] public byte status;
    }

    [DataContract(Name="PinBillPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestResponseBody
    {
        /// <summary>
        /// The reply has the same two-member shape, authority then status, as the plain payment
        /// reply.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinPersianInsurancePaymentRequestRequest { [MessageBodyMember(Name="PinPersianInsurancePaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPersianInsurancePaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinPersianInsurancePaymentRequestResponse { [MessageBodyMember(Name="PinPersianInsurancePaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPersianInsurancePaymentRequestResponseBody Body; }

    [DataContract(Name="PinPersianInsurancePaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinPersianInsurancePaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// Apart from customerId, this body has the same members and types as the plain payment
        /// request.
        /// </summary>
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// customerId is a string that is left out when null.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string customerId;
        [DataMember(Order=5)] public long authority;
        [DataMember(Order=6)] public byte status;
    }

    [DataContract(Name="PinPersianInsurancePaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinPersianInsurancePaymentRequestResponseBody
    {
        /// <summary>
        /// This reply again carries only authority and status.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinIsacoPaymentRequestRequest { [MessageBodyMember(Name="PinIsacoPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinIsacoPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinIsacoPaymentRequestResponse { [MessageBodyMember(Name="PinIsacoPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinIsacoPaymentRequestResponseBody Body; }

    [DataContract(Name="PinIsacoPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinIsacoPaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// amount and orderId are int here too. The same ceiling of 2,147,483,647 applies.
        /// </summary>
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// DataMember has no Name here, so the field names are the wire element names. DeligateCode
        /// and DeligatePass must keep their exact spelling and case. Both are omitted when null.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string DeligateCode;
        [DataMember(EmitDefaultValue=false, Order=5)] public string DeligatePass;
        /// <summary>
        /// PaymentType is an int without EmitDefaultValue=false, so it is always sent, as 0 when
        /// the caller leaves it unset.
        /// </summary>
        [DataMember(Order=6)] public int PaymentType;
        [DataMember(Order=7)] public long authority;
        [DataMember(Order=8)] public byte status;
    }

    [DataContract(Name="PinIsacoPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinIsacoPaymentRequestResponseBody
    {
        /// <summary>
        /// The reply is authority and status only.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinPaymentEnquiryRequest { [MessageBodyMember(Name="PinPaymentEnquiry", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPaymentEnquiryRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinPaymentEnquiryResponse { [MessageBodyMember(Name="PinPaymentEnquiryResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinPaymentEnquiryResponseBody Body; }

    [DataContract(Name="PinPaymentEnquiryRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinPaymentEnquiryRequestBody
    {
        /// <summary>
        /// The enquiry request carries pin, authority and status and nothing else. There is no
        /// order number or amount.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// authority is a long matching the type returned by the payment request operations.
        /// </summary>
        [DataMember(Order=1)] public long authority;
        [DataMember(Order=2)] public byte status;
    }

    [DataContract(Name="PinPaymentEnquiryResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinPaymentEnquiryResponseBody
    {
        /// <summary>
        /// The enquiry reply is a single status byte. It does not echo authority back.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PaymentEnquiryRequest { [MessageBodyMember(Name="PaymentEnquiry", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PaymentEnquiryRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PaymentEnquiryResponse { [MessageBodyMember(Name="PaymentEnquiryResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PaymentEnquiryResponseBody Body; }

    [DataContract(Name="PaymentEnquiryRequestBody", Namespace="http://tempuri.org/")]
    public partial class PaymentEnquiryRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public long authority;
        /// <summary>
        /// status sits at Order 2 before invoiceNumber at Order 3. The sequence must stay as
        /// declared.
        /// </summary>
        [DataMember(Order=2)] public byte status;
        /// <summary>
        /// invoiceNumber is a long that is always serialized, as 0 when unset.
        /// </summary>
        [DataMember(Order=3)] public long invoiceNumber;
    }

    [DataContract(Name="PaymentEnquiryResponseBody", Namespace="http://tempuri.org/")]
    public partial class PaymentEnquiryResponseBody
    {
        [DataMember(Order=0)] public byte status;
        /// <summary>
        /// The reply returns invoiceNumber beside status. It is the only enquiry reply with a
        /// second member.
        /// </summary>
        [DataMember(Order=1)] public long invoiceNumber;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinVoidPaymentRequest { [MessageBodyMember(Name="PinVoidPayment", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinVoidPaymentRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinVoidPaymentResponse { [MessageBodyMember(Name="PinVoidPaymentResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinVoidPaymentResponseBody Body; }

    [DataContract(Name="PinVoidPaymentRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinVoidPaymentRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// orderId and orderToVoid are both int and always sent. Leaving either unset sends 0.
        /// </summary>
        [DataMember(Order=1)] public int orderId;
        [DataMember(Order=2)] public int orderToVoid;
        [DataMember(Order=3)] public byte status;
    }

    [DataContract(Name="PinVoidPaymentResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinVoidPaymentResponseBody
    {
        /// <summary>
        /// The void reply is a single status byte.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinReversalRequest { [MessageBodyMember(Name="PinReversal", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinReversalRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinReversalResponse { [MessageBodyMember(Name="PinReversalResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinReversalResponseBody Body; }

    [DataContract(Name="PinReversalRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinReversalRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int orderId;
        /// <summary>
        /// orderToReversal follows orderId at Order 2. Both are int.
        /// </summary>
        [DataMember(Order=2)] public int orderToReversal;
        [DataMember(Order=3)] public byte status;
    }

    [DataContract(Name="PinReversalResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinReversalResponseBody
    {
        /// <summary>
        /// The reversal reply is a single status byte.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinSetDefaultCallbackUrlRequest { [MessageBodyMember(Name="PinSetDefaultCallbackUrl", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinSetDefaultCallbackUrlRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinSetDefaultCallbackUrlResponse { [MessageBodyMember(Name="PinSetDefaultCallbackUrlResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinSetDefaultCallbackUrlResponseBody Body; }

    [DataContract(Name="PinSetDefaultCallbackUrlRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinSetDefaultCallbackUrlRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// url is omitted when null, so a null value sends a request without a url element at all.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=1)] public string url;
        [DataMember(Order=2)] public byte status;
    }

    [DataContract(Name="PinSetDefaultCallbackUrlResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinSetDefaultCallbackUrlResponseBody
    {
        /// <summary>
        /// The reply reports only the status byte.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinRefundPaymentRequest { [MessageBodyMember(Name="PinRefundPayment", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinRefundPaymentRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinRefundPaymentResponse { [MessageBodyMember(Name="PinRefundPaymentResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinRefundPaymentResponseBody Body; }

    [DataContract(Name="PinRefundPaymentRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinRefundPaymentRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int orderId;
        /// <summary>
        /// orderToRefund and amount are int, so a refund amount above 2,147,483,647 cannot be
        /// expressed.
        /// </summary>
        [DataMember(Order=2)] public int orderToRefund;
        [DataMember(Order=3)] public int amount;
        /// <summary>
        /// status stays last at Order 4, after the three int members.
        /// </summary>
        [DataMember(Order=4)] public byte status;
    }

    [DataContract(Name="PinRefundPaymentResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinRefundPaymentResponseBody
    {
        /// <summary>
        /// The refund payment reply has no authority, unlike the PinRefund reply.
        /// </summary>
        [DataMember(Order=0)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinRefundRequest { [MessageBodyMember(Name="PinRefund", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinRefundRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinRefundResponse { [MessageBodyMember(Name="PinRefundResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinRefundResponseBody Body; }

    [DataContract(Name="PinRefundRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinRefundRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int orderId;
        [DataMember(Order=2)] public int orderToRefund;
        /// <summary>
        /// PinRefund repeats the PinRefundPayment members, then adds destSheba and authority before
        /// status.
        /// </summary>
        [DataMember(Order=3)] public int amount;
        /// <summary>
        /// destSheba is a string omitted when null.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string destSheba;
        /// <summary>
        /// authority sits at Order 5, between destSheba and status.
        /// </summary>
        [DataMember(Order=5)] public long authority;
        [DataMember(Order=6)] public byte status;
    }

    [DataContract(Name="PinRefundResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinRefundResponseBody
    {
        /// <summary>
        /// The PinRefund reply carries authority and status.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchPaymentRequestRequest { [MessageBodyMember(Name="PinBatchPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchPaymentRequestResponse { [MessageBodyMember(Name="PinBatchPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchPaymentRequestResponseBody Body; }

    [DataContract(Name="PinBatchPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchPaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        /// <summary>
        /// The batch request has no amount or orderId. It carries only pin, callbackUrl,
        /// batchAuthority and status.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=1)] public string callbackUrl;
        /// <summary>
        /// batchAuthority is a long that is always serialized, as 0 when unset.
        /// </summary>
        [DataMember(Order=2)] public long batchAuthority;
        [DataMember(Order=3)] public byte status;
    }

    [DataContract(Name="PinBatchPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchPaymentRequestResponseBody
    {
        /// <summary>
        /// The reply returns batchAuthority, with the same name and type as the request members of
        /// the two batch operations below.
        /// </summary>
        [DataMember(Order=0)] public long batchAuthority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchBillPaymentRequestRequest { [MessageBodyMember(Name="PinBatchBillPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchBillPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchBillPaymentRequestResponse { [MessageBodyMember(Name="PinBatchBillPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchBillPaymentRequestResponseBody Body; }

    [DataContract(Name="PinBatchBillPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchBillPaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string billType;
        [DataMember(EmitDefaultValue=false, Order=4)] public string billIdentity;
        /// <summary>
        /// batchAuthority at Order 5 and authority at Order 6 are separate long members. Both are
        /// always sent.
        /// </summary>
        [DataMember(Order=5)] public long batchAuthority;
        [DataMember(Order=6)] public long authority;
        /// <summary>
        /// status comes last at Order 7.
        /// </summary>
        [DataMember(Order=7)] public byte status;
    }

    [DataContract(Name="PinBatchBillPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchBillPaymentRequestResponseBody
    {
        /// <summary>
        /// The reply returns authority, not batchAuthority.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchItemPaymentRequestRequest { [MessageBodyMember(Name="PinBatchItemPaymentRequest", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchItemPaymentRequestRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBatchItemPaymentRequestResponse { [MessageBodyMember(Name="PinBatchItemPaymentRequestResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBatchItemPaymentRequestResponseBody Body; }

    [DataContract(Name="PinBatchItemPaymentRequestRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchItemPaymentRequestRequestBody
    {
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        /// <summary>
        /// This body has no callbackUrl and no bill fields. It carries only pin, amount, orderId,
        /// batchAuthority, authority and status.
        /// </summary>
        [DataMember(Order=3)] public long batchAuthority;
        [DataMember(Order=4)] public long authority;
        [DataMember(Order=5)] public byte status;
    }

    [DataContract(Name="PinBatchItemPaymentRequestResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBatchItemPaymentRequestResponseBody
    {
        /// <summary>
        /// The reply is authority and status.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestTCRequest { [MessageBodyMember(Name="PinBillPaymentRequestTC", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestTCRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestTCResponse { [MessageBodyMember(Name="PinBillPaymentRequestTCResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestTCResponseBody Body; }

    [DataContract(Name="PinBillPaymentRequestTCRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestTCRequestBody
    {
        /// <summary>
        /// Unlike the general bill request, this body has billIdentity but no billType member.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// billIdentity is omitted when null.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string billIdentity;
        [DataMember(Order=5)] public long authority;
        [DataMember(Order=6)] public byte status;
    }

    [DataContract(Name="PinBillPaymentRequestTCResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestTCResponseBody
    {
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestELRequest { [MessageBodyMember(Name="PinBillPaymentRequestEL", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestELRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestELResponse { [MessageBodyMember(Name="PinBillPaymentRequestELResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestELResponseBody Body; }

    [DataContract(Name="PinBillPaymentRequestELRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestELRequestBody
    {
        /// <summary>
        /// This body has the same members, types and order as the TC body.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string pin;
        [DataMember(Order=1)] public int amount;
        [DataMember(Order=2)] public int orderId;
        [DataMember(EmitDefaultValue=false, Order=3)] public string callbackUrl;
        /// <summary>
        /// billIdentity is omitted when null.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=4)] public string billIdentity;
        [DataMember(Order=5)] public long authority;
        [DataMember(Order=6)] public byte status;
    }

    [DataContract(Name="PinBillPaymentRequestELResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestELResponseBody
    {
        /// <summary>
        /// The reply is authority and status.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestGARequest { [MessageBodyMember(Name="PinBillPaymentRequestGA", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestGARequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestMCRequest { [MessageBodyMember(Name="PinBillPaymentRequestMC", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestMCRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestMCResponse { [MessageBodyMember(Name="PinBillPaymentRequestMCResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestMCResponseBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestMNRequest { [MessageBodyMember(Name="PinBillPaymentRequestMN", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestMNRequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestMNResponse { [MessageBodyMember(Name="PinBillPaymentRequestMNResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestMNResponseBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestWARequest { [MessageBodyMember(Name="PinBillPaymentRequestWA", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestWARequestBody Body; }
    [MessageContract(IsWrapped=false)]
    public partial class PinBillPaymentRequestWAResponse { [MessageBodyMember(Name="PinBillPaymentRequestWAResponse", Namespace="http://tempuri.org/", Order=0)] public FENRERA.PinBillPaymentRequestWAResponseBody Body; }

    [DataContract(Name="PinBillPaymentRequestWAResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestWAResponseBody
    {
        /// <summary>
        /// The WA reply has the same authority-then-status shape as the other payment replies.
        /// </summary>
        [DataMember(Order=0)] public long authority;
        [DataMember(Order=1)] public byte status;
    }
}
