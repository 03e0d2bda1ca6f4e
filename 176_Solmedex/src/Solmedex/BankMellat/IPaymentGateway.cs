/*
 * Declares the client-side WCF service contract for a SOAP payment gateway, in which each
 * operation takes one request object and returns one response object. Every operation appears
 * twice, once as a blocking call and once returning a Task, and both forms go through the same
 * operation. A channel or generated client built on this interface serializes the request into a
 * SOAP body, sends it and reads the reply into the matching response type. The interface holds no
 * state.
 */
namespace Solmedex.BankMellat {
    
    
    /// <summary>
    /// The generated-code marker lets analysis tools treat this interface as tool output.
    /// ConfigurationName is the contract name that an endpoint element in the application config
    /// must give for a client to bind to it. Namespace sets the XML namespace for the contract's
    /// operations and messages.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://interfaces.core.sw.bps.com/", ConfigurationName="BankMellat.IPaymentGateway")]
    public interface IPaymentGateway
    {
        /// <summary>
        /// An empty Action sends an empty SOAP action header, so the service has to pick the
        /// operation from the body element. A ReplyAction of an asterisk makes the client accept a
        /// reply whatever action it carries.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpRefundRequestResponse bpRefundRequest(Solmedex.BankMellat.bpRefundRequest request);
        
        /// <summary>
        /// The name ends in Async and the method returns a Task of the same response type, so WCF
        /// maps it onto the same operation as the blocking method above. Both produce the same wire
        /// message, and a caller may use either one.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpRefundRequestResponse> bpRefundRequestAsync(Solmedex.BankMellat.bpRefundRequest request);

        /// <summary>
        /// The blocking form holds the calling thread until the reply arrives, a fault comes back
        /// or the binding's send timeout runs out. Those failures surface as WCF communication,
        /// timeout or fault exceptions.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpSaleReferenceIdRequestResponse bpSaleReferenceIdRequest(Solmedex.BankMellat.bpSaleReferenceIdRequest request);
        
        /// <summary>
        /// The Task form does not block the caller. The same communication, timeout and fault
        /// exceptions end up on the returned Task instead of being thrown at the call site.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpSaleReferenceIdRequestResponse> bpSaleReferenceIdRequestAsync(Solmedex.BankMellat.bpSaleReferenceIdRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpDynamicPayRequestResponse bpDynamicPayRequest(Solmedex.BankMellat.bpDynamicPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpDynamicPayRequestResponse> bpDynamicPayRequestAsync(Solmedex.BankMellat.bpDynamicPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpInquiryRequestResponse bpInquiryRequest(Solmedex.BankMellat.bpInquiryRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpInquiryRequestResponse> bpInquiryRequestAsync(Solmedex.BankMellat.bpInquiryRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpSettleRequestResponse bpSettleRequest(Solmedex.BankMellat.bpSettleRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpSettleRequestResponse> bpSettleRequestAsync(Solmedex.BankMellat.bpSettleRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpVirtualPayRequestResponse bpVirtualPayRequest(Solmedex.BankMellat.bpVirtualPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpVirtualPayRequestResponse> bpVirtualPayRequestAsync(Solmedex.BankMellat.bpVirtualPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpChargePayRequestResponse bpChargePayRequest(Solmedex.BankMellat.bpChargePayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpChargePayRequestResponse> bpChargePayRequestAsync(Solmedex.BankMellat.bpChargePayRequest request);
        
        /// <summary>
        /// This operation has its own request and response types, separate from the dynamic pay
        /// pair above. Values are never shared between them, and each must be filled on its own.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpCumulativeDynamicPayRequestResponse bpCumulativeDynamicPayRequest(Solmedex.BankMellat.bpCumulativeDynamicPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpCumulativeDynamicPayRequestResponse> bpCumulativeDynamicPayRequestAsync(Solmedex.BankMellat.bpCumulativeDynamicPayRequest request);
        
        /// <summary>
        /// Like every operation here, this one uses an empty action and a wildcard reply action.
        /// Changing that attribute on one method of a pair but not the other would give the two
        /// forms different messages.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpPayRequestResponse bpPayRequest(Solmedex.BankMellat.bpPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpPayRequestResponse> bpPayRequestAsync(Solmedex.BankMellat.bpPayRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpRefundInquiryRequestResponse bpRefundInquiryRequest(Solmedex.BankMellat.bpRefundInquiryRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpRefundInquiryRequestResponse> bpRefundInquiryRequestAsync(Solmedex.BankMellat.bpRefundInquiryRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpReversalRequestResponse bpReversalRequest(Solmedex.BankMellat.bpReversalRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpReversalRequestResponse> bpReversalRequestAsync(Solmedex.BankMellat.bpReversalRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpPosRefundRequestResponse bpPosRefundRequest(Solmedex.BankMellat.bpPosRefundRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpPosRefundRequestResponse> bpPosRefundRequestAsync(Solmedex.BankMellat.bpPosRefundRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpRefundToPANRequestResponse bpRefundToPANRequest(Solmedex.BankMellat.bpRefundToPANRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpRefundToPANRequestResponse> bpRefundToPANRequestAsync(Solmedex.BankMellat.bpRefundToPANRequest request);
        
        /// <summary>
        /// The request is carried whole as the single parameter. Fields added to the request class
        /// are serialized only when they carry the data contract or XML serialization markup that
        /// the wrapper type uses.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpVerifyRequestResponse bpVerifyRequest(Solmedex.BankMellat.bpVerifyRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpVerifyRequestResponse> bpVerifyRequestAsync(Solmedex.BankMellat.bpVerifyRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        Solmedex.BankMellat.bpRefundVerifyRequestResponse bpRefundVerifyRequest(Solmedex.BankMellat.bpRefundVerifyRequest request);
        
        /// <summary>
        /// This closes the list of pairs. A new operation needs both a blocking and a Task
        /// signature with matching request and response types and identical attributes, or the two
        /// forms drift apart.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.BankMellat.bpRefundVerifyRequestResponse> bpRefundVerifyRequestAsync(Solmedex.BankMellat.bpRefundVerifyRequest request);
    }
}
