namespace FENRERA
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.ServiceModel;

    /// <remarks/>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class EShopServiceSoapClient : System.ServiceModel.ClientBase<EShopServiceSoap>, EShopServiceSoap
    {
        public EShopServiceSoapClient() :
                base(Solmedex.ServiceEndpoint.Binding("FENRERA.EShopService"), Solmedex.ServiceEndpoint.Address("FENRERA.EShopService"))
        {
        }

        public EShopServiceSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public EShopServiceSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public EShopServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public EShopServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinSettlementResponse EShopServiceSoap.PinSettlement(FENRERA.PinSettlementRequest request)
        {
            return base.Channel.PinSettlement(request);
        }

        public void PinSettlement(string pin, ref byte status)
        {
            FENRERA.PinSettlementRequest inValue = new FENRERA.PinSettlementRequest();
            inValue.Body = new FENRERA.PinSettlementRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.status = status;
            FENRERA.PinSettlementResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinSettlement(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinPaymentRequestResponse EShopServiceSoap.PinPaymentRequest(FENRERA.PinPaymentRequestRequest request)
        {
            return base.Channel.PinPaymentRequest(request);
        }

        public void PinPaymentRequest(string pin, int amount, int orderId, string callbackUrl, ref long authority, ref byte status)
        {
            FENRERA.PinPaymentRequestRequest inValue = new FENRERA.PinPaymentRequestRequest();
            inValue.Body = new FENRERA.PinPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinPaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestResponse EShopServiceSoap.PinBillPaymentRequest(FENRERA.PinBillPaymentRequestRequest request)
        {
            return base.Channel.PinBillPaymentRequest(request);
        }

        public void PinBillPaymentRequest(string pin, int amount, int orderId, string callbackUrl, string billType, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestRequest inValue = new FENRERA.PinBillPaymentRequestRequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billType = billType;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinPersianInsurancePaymentRequestResponse EShopServiceSoap.PinPersianInsurancePaymentRequest(FENRERA.PinPersianInsurancePaymentRequestRequest request)
        {
            return base.Channel.PinPersianInsurancePaymentRequest(request);
        }

        public void PinPersianInsurancePaymentRequest(string pin, int amount, int orderId, string callbackUrl, string customerId, ref long authority, ref byte status)
        {
            FENRERA.PinPersianInsurancePaymentRequestRequest inValue = new FENRERA.PinPersianInsurancePaymentRequestRequest();
            inValue.Body = new FENRERA.PinPersianInsurancePaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.customerId = customerId;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinPersianInsurancePaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinPersianInsurancePaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinIsacoPaymentRequestResponse EShopServiceSoap.PinIsacoPaymentRequest(FENRERA.PinIsacoPaymentRequestRequest request)
        {
            return base.Channel.PinIsacoPaymentRequest(request);
        }

        public void PinIsacoPaymentRequest(string pin, int amount, int orderId, string callbackUrl, string DeligateCode, string DeligatePass, int PaymentType, ref long authority, ref byte status)
        {
            FENRERA.PinIsacoPaymentRequestRequest inValue = new FENRERA.PinIsacoPaymentRequestRequest();
            inValue.Body = new FENRERA.PinIsacoPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.DeligateCode = DeligateCode;
            inValue.Body.DeligatePass = DeligatePass;
            inValue.Body.PaymentType = PaymentType;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinIsacoPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinIsacoPaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinPaymentEnquiryResponse EShopServiceSoap.PinPaymentEnquiry(FENRERA.PinPaymentEnquiryRequest request)
        {
            return base.Channel.PinPaymentEnquiry(request);
        }

        public void PinPaymentEnquiry(string pin, long authority, ref byte status)
        {
            FENRERA.PinPaymentEnquiryRequest inValue = new FENRERA.PinPaymentEnquiryRequest();
            inValue.Body = new FENRERA.PinPaymentEnquiryRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinPaymentEnquiryResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinPaymentEnquiry(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PaymentEnquiryResponse EShopServiceSoap.PaymentEnquiry(FENRERA.PaymentEnquiryRequest request)
        {
            return base.Channel.PaymentEnquiry(request);
        }

        public void PaymentEnquiry(string pin, long authority, ref byte status, ref long invoiceNumber)
        {
            FENRERA.PaymentEnquiryRequest inValue = new FENRERA.PaymentEnquiryRequest();
            inValue.Body = new FENRERA.PaymentEnquiryRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            inValue.Body.invoiceNumber = invoiceNumber;
            FENRERA.PaymentEnquiryResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PaymentEnquiry(inValue);
            status = retVal.Body.status;
            invoiceNumber = retVal.Body.invoiceNumber;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinVoidPaymentResponse EShopServiceSoap.PinVoidPayment(FENRERA.PinVoidPaymentRequest request)
        {
            return base.Channel.PinVoidPayment(request);
        }

        public void PinVoidPayment(string pin, int orderId, int orderToVoid, ref byte status)
        {
            FENRERA.PinVoidPaymentRequest inValue = new FENRERA.PinVoidPaymentRequest();
            inValue.Body = new FENRERA.PinVoidPaymentRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.orderId = orderId;
            inValue.Body.orderToVoid = orderToVoid;
            inValue.Body.status = status;
            FENRERA.PinVoidPaymentResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinVoidPayment(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinReversalResponse EShopServiceSoap.PinReversal(FENRERA.PinReversalRequest request)
        {
            return base.Channel.PinReversal(request);
        }

        public void PinReversal(string pin, int orderId, int orderToReversal, ref byte status)
        {
            FENRERA.PinReversalRequest inValue = new FENRERA.PinReversalRequest();
            inValue.Body = new FENRERA.PinReversalRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.orderId = orderId;
            inValue.Body.orderToReversal = orderToReversal;
            inValue.Body.status = status;
            FENRERA.PinReversalResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinReversal(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinSetDefaultCallbackUrlResponse EShopServiceSoap.PinSetDefaultCallbackUrl(FENRERA.PinSetDefaultCallbackUrlRequest request)
        {
            return base.Channel.PinSetDefaultCallbackUrl(request);
        }

        public void PinSetDefaultCallbackUrl(string pin, string url, ref byte status)
        {
            FENRERA.PinSetDefaultCallbackUrlRequest inValue = new FENRERA.PinSetDefaultCallbackUrlRequest();
            inValue.Body = new FENRERA.PinSetDefaultCallbackUrlRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.url = url;
            inValue.Body.status = status;
            FENRERA.PinSetDefaultCallbackUrlResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinSetDefaultCallbackUrl(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinRefundPaymentResponse EShopServiceSoap.PinRefundPayment(FENRERA.PinRefundPaymentRequest request)
        {
            return base.Channel.PinRefundPayment(request);
        }

        public void PinRefundPayment(string pin, int orderId, int orderToRefund, int amount, ref byte status)
        {
            FENRERA.PinRefundPaymentRequest inValue = new FENRERA.PinRefundPaymentRequest();
            inValue.Body = new FENRERA.PinRefundPaymentRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.orderId = orderId;
            inValue.Body.orderToRefund = orderToRefund;
            inValue.Body.amount = amount;
            inValue.Body.status = status;
            FENRERA.PinRefundPaymentResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinRefundPayment(inValue);
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinRefundResponse EShopServiceSoap.PinRefund(FENRERA.PinRefundRequest request)
        {
            return base.Channel.PinRefund(request);
        }

        public void PinRefund(string pin, int orderId, int orderToRefund, int amount, string destSheba, ref long authority, ref byte status)
        {
            FENRERA.PinRefundRequest inValue = new FENRERA.PinRefundRequest();
            inValue.Body = new FENRERA.PinRefundRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.orderId = orderId;
            inValue.Body.orderToRefund = orderToRefund;
            inValue.Body.amount = amount;
            inValue.Body.destSheba = destSheba;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinRefundResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinRefund(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBatchPaymentRequestResponse EShopServiceSoap.PinBatchPaymentRequest(FENRERA.PinBatchPaymentRequestRequest request)
        {
            return base.Channel.PinBatchPaymentRequest(request);
        }

        public void PinBatchPaymentRequest(string pin, string callbackUrl, ref long batchAuthority, ref byte status)
        {
            FENRERA.PinBatchPaymentRequestRequest inValue = new FENRERA.PinBatchPaymentRequestRequest();
            inValue.Body = new FENRERA.PinBatchPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.batchAuthority = batchAuthority;
            inValue.Body.status = status;
            FENRERA.PinBatchPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBatchPaymentRequest(inValue);
            batchAuthority = retVal.Body.batchAuthority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBatchBillPaymentRequestResponse EShopServiceSoap.PinBatchBillPaymentRequest(FENRERA.PinBatchBillPaymentRequestRequest request)
        {
            return base.Channel.PinBatchBillPaymentRequest(request);
        }

        public void PinBatchBillPaymentRequest(string pin, int amount, int orderId, string billType, string billIdentity, long batchAuthority, ref long authority, ref byte status)
        {
            FENRERA.PinBatchBillPaymentRequestRequest inValue = new FENRERA.PinBatchBillPaymentRequestRequest();
            inValue.Body = new FENRERA.PinBatchBillPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.billType = billType;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.batchAuthority = batchAuthority;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBatchBillPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBatchBillPaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBatchItemPaymentRequestResponse EShopServiceSoap.PinBatchItemPaymentRequest(FENRERA.PinBatchItemPaymentRequestRequest request)
        {
            return base.Channel.PinBatchItemPaymentRequest(request);
        }

        public void PinBatchItemPaymentRequest(string pin, int amount, int orderId, long batchAuthority, ref long authority, ref byte status)
        {
            FENRERA.PinBatchItemPaymentRequestRequest inValue = new FENRERA.PinBatchItemPaymentRequestRequest();
            inValue.Body = new FENRERA.PinBatchItemPaymentRequestRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.batchAuthority = batchAuthority;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBatchItemPaymentRequestResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBatchItemPaymentRequest(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestTCResponse EShopServiceSoap.PinBillPaymentRequestTC(FENRERA.PinBillPaymentRequestTCRequest request)
        {
            return base.Channel.PinBillPaymentRequestTC(request);
        }

        public void PinBillPaymentRequestTC(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestTCRequest inValue = new FENRERA.PinBillPaymentRequestTCRequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestTCRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestTCResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestTC(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestELResponse EShopServiceSoap.PinBillPaymentRequestEL(FENRERA.PinBillPaymentRequestELRequest request)
        {
            return base.Channel.PinBillPaymentRequestEL(request);
        }

        public void PinBillPaymentRequestEL(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestELRequest inValue = new FENRERA.PinBillPaymentRequestELRequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestELRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestELResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestEL(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestGAResponse EShopServiceSoap.PinBillPaymentRequestGA(FENRERA.PinBillPaymentRequestGARequest request)
        {
            return base.Channel.PinBillPaymentRequestGA(request);
        }

        public void PinBillPaymentRequestGA(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestGARequest inValue = new FENRERA.PinBillPaymentRequestGARequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestGARequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestGAResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestGA(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestMCResponse EShopServiceSoap.PinBillPaymentRequestMC(FENRERA.PinBillPaymentRequestMCRequest request)
        {
            return base.Channel.PinBillPaymentRequestMC(request);
        }

        public void PinBillPaymentRequestMC(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestMCRequest inValue = new FENRERA.PinBillPaymentRequestMCRequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestMCRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestMCResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestMC(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestMNResponse EShopServiceSoap.PinBillPaymentRequestMN(FENRERA.PinBillPaymentRequestMNRequest request)
        {
            return base.Channel.PinBillPaymentRequestMN(request);
        }

        public void PinBillPaymentRequestMN(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestMNRequest inValue = new FENRERA.PinBillPaymentRequestMNRequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestMNRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestMNResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestMN(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }

        /// <remarks/>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FENRERA.PinBillPaymentRequestWAResponse EShopServiceSoap.PinBillPaymentRequestWA(FENRERA.PinBillPaymentRequestWARequest request)
        {
            return base.Channel.PinBillPaymentRequestWA(request);
        }

        public void PinBillPaymentRequestWA(string pin, int amount, int orderId, string callbackUrl, string billIdentity, ref long authority, ref byte status)
        {
            FENRERA.PinBillPaymentRequestWARequest inValue = new FENRERA.PinBillPaymentRequestWARequest();
            inValue.Body = new FENRERA.PinBillPaymentRequestWARequestBody();
            inValue.Body.pin = pin;
            inValue.Body.amount = amount;
            inValue.Body.orderId = orderId;
            inValue.Body.callbackUrl = callbackUrl;
            inValue.Body.billIdentity = billIdentity;
            inValue.Body.authority = authority;
            inValue.Body.status = status;
            FENRERA.PinBillPaymentRequestWAResponse retVal = ((FENRERA.EShopServiceSoap)(this)).PinBillPaymentRequestWA(inValue);
            authority = retVal.Body.authority;
            status = retVal.Body.status;
        }
    }
}
