/*
 * Calls a bank's payment gateway over SOAP through WCF. PaymentGatewayClient takes its binding and
 * address from ServiceEndpoint. Each of its three methods copies its arguments into a
 * message-contract request, sends it on the ClientBase channel and returns the single string that
 * the matching response carries. bpPayRequest describes a new payment with its amount, local date
 * and time, extra data and callback address. bpVerifyRequest and bpSettleRequest share one layout
 * that names an existing sale by its order and reference ids. The attributes on each message class
 * fix the XML element names and their order, so they must match what the service expects.
 */
namespace Solmedex.BankMellat {
    using System.ServiceModel;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PaymentGatewayClient : global::System.ServiceModel.ClientBase<Solmedex.BankMellat.IPaymentGateway>
    {
        /// <summary>
        /// Uses ClientBase's binding-and-address constructor, so no client endpoint element in the
        /// config file is read. Both parts are asked of ServiceEndpoint under the one key, and the
        /// channel opens on its first use through Channel.
        /// </summary>
        public PaymentGatewayClient() :
                base(Solmedex.ServiceEndpoint.Binding("BankMellat_Url"), Solmedex.ServiceEndpoint.Address("BankMellat_Url"))
        {
        }

        public string bpPayRequest(long terminalId, string userName, string userPassword, long orderId, long amount, string localDate, string localTime, string additionalData, string callBackUrl, long payerId)
        {
            bpPayRequest inValue = new bpPayRequest { terminalId = terminalId, userName = userName, userPassword = userPassword, orderId = orderId, amount = amount, localDate = localDate, localTime = localTime, additionalData = additionalData, callBackUrl = callBackUrl, payerId = payerId };
            // A SOAP fault or a transport failure comes back as an exception from the channel, not
            // as a code in the returned string, so callers have to handle both.
            return base.Channel.bpPayRequest(inValue).@return;
        }

        /// <summary>
        /// Sends the merchant's order id together with the sale's own order id and reference id.
        /// Only the wrapper name tells this request apart from bpSettleRequest on the wire.
        /// </summary>
        public string bpVerifyRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId)
        {
            bpVerifyRequest inValue = new bpVerifyRequest { terminalId = terminalId, userName = userName, userPassword = userPassword, orderId = orderId, saleOrderId = saleOrderId, saleReferenceId = saleReferenceId };
            return base.Channel.bpVerifyRequest(inValue).@return;
        }

        /// <summary>
        /// Takes the same arguments in the same field order as bpVerifyRequest but goes out under
        /// the bpSettleRequest wrapper. Swapping the two calls therefore compiles and sends without
        /// any error from this class.
        /// </summary>
        public string bpSettleRequest(long terminalId, string userName, string userPassword, long orderId, long saleOrderId, long saleReferenceId)
        {
            bpSettleRequest inValue = new bpSettleRequest { terminalId = terminalId, userName = userName, userPassword = userPassword, orderId = orderId, saleOrderId = saleOrderId, saleReferenceId = saleReferenceId };
            return base.Channel.bpSettleRequest(inValue).@return;
        }
    }

    [MessageContract(WrapperName = "bpPayRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)]
    public partial class bpPayRequest
    {
        /// <summary>
        /// IsWrapped places all members inside one element named bpPayRequest. Order fixes the
        /// sequence of the child elements, and each field's name is its element name, so renaming
        /// or reordering these fields changes the XML the service receives.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 0)] public long terminalId;
        [MessageBodyMember(Namespace = "", Order = 1)] public string userName;
        /// <summary>
        /// The credentials travel in the body of every request as plain string fields, next to
        /// terminalId.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 2)] public string userPassword;
        [MessageBodyMember(Namespace = "", Order = 3)] public long orderId;
        /// <summary>
        /// A long, so the amount is a whole number: 1,500,000 goes out as the digits 1500000.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 4)] public long amount;
        /// <summary>
        /// localDate and localTime are strings passed through exactly as the caller formats them.
        /// Nothing here builds or checks them.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 5)] public string localDate;
        [MessageBodyMember(Namespace = "", Order = 6)] public string localTime;
        [MessageBodyMember(Namespace = "", Order = 7)] public string additionalData;
        /// <summary>
        /// Passed to the gateway exactly as given. This class does no checking of the address.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 8)] public string callBackUrl;
        [MessageBodyMember(Namespace = "", Order = 9)] public long payerId;
    }

    [MessageContract(WrapperName = "bpVerifyRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)]
    public partial class bpVerifyRequest
    {
        /// <summary>
        /// orderId and saleOrderId are separate fields. Filling one with the other's value changes
        /// the request with no error here.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 0)] public long terminalId;
        [MessageBodyMember(Namespace = "", Order = 1)] public string userName;
        [MessageBodyMember(Namespace = "", Order = 2)] public string userPassword;
        [MessageBodyMember(Namespace = "", Order = 3)] public long orderId;
        [MessageBodyMember(Namespace = "", Order = 4)] public long saleOrderId;
        [MessageBodyMember(Namespace = "", Order = 5)] public long saleReferenceId;
    }

    [MessageContract(WrapperName = "bpSettleRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)]
    public partial class bpSettleRequest
    {
        /// <summary>
        /// Matches bpVerifyRequest field for field, so a caller can fill both requests from the
        /// same sale values.
        /// </summary>
        [MessageBodyMember(Namespace = "", Order = 0)] public long terminalId;
        [MessageBodyMember(Namespace = "", Order = 1)] public string userName;
        [MessageBodyMember(Namespace = "", Order = 2)] public string userPassword;
        [MessageBodyMember(Namespace = "", Order = 3)] public long orderId;
        [MessageBodyMember(Namespace = "", Order = 4)] public long saleOrderId;
        [MessageBodyMember(Namespace = "", Order = 5)] public long saleReferenceId;
    }

    // Every operation answers a string ("0" or "0,RefId" on success, else the bank's error code).
    [MessageContract(WrapperName = "bpPayRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpPayRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpVerifyRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpVerifyRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpSettleRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpSettleRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }

    // The operations nobody here calls: their request messages carry no fields.
    [MessageContract(WrapperName = "bpInquiryRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpInquiryRequest { }
    [MessageContract(WrapperName = "bpInquiryRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpInquiryRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpReversalRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpReversalRequest { }
    [MessageContract(WrapperName = "bpReversalRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpReversalRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpRefundRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundRequest { }
    [MessageContract(WrapperName = "bpRefundRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpRefundVerifyRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundVerifyRequest { }
    [MessageContract(WrapperName = "bpRefundVerifyRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundVerifyRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpRefundInquiryRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundInquiryRequest { }
    [MessageContract(WrapperName = "bpRefundInquiryRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundInquiryRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpRefundToPANRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundToPANRequest { }
    [MessageContract(WrapperName = "bpRefundToPANRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpRefundToPANRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpPosRefundRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpPosRefundRequest { }
    [MessageContract(WrapperName = "bpPosRefundRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpPosRefundRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpSaleReferenceIdRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpSaleReferenceIdRequest { }
    [MessageContract(WrapperName = "bpSaleReferenceIdRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpSaleReferenceIdRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpDynamicPayRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpDynamicPayRequest { }
    [MessageContract(WrapperName = "bpDynamicPayRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpDynamicPayRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpCumulativeDynamicPayRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpCumulativeDynamicPayRequest { }
    [MessageContract(WrapperName = "bpCumulativeDynamicPayRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpCumulativeDynamicPayRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpVirtualPayRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpVirtualPayRequest { }
    [MessageContract(WrapperName = "bpVirtualPayRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpVirtualPayRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
    [MessageContract(WrapperName = "bpChargePayRequest", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpChargePayRequest { }
    [MessageContract(WrapperName = "bpChargePayRequestResponse", WrapperNamespace = "http://interfaces.core.sw.bps.com/", IsWrapped = true)] public partial class bpChargePayRequestResponse { [MessageBodyMember(Namespace = "", Order = 0)] public string @return; }
}
