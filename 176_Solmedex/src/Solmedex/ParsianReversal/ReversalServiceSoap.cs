/*
 * Declares the client-side WCF contract for a SOAP reversal service. Its single operation,
 * ReversalRequest, is offered in blocking and Task-based forms that share one SOAP action.
 */
namespace Solmedex.ParsianReversal {
    
    
    /// <summary>
    /// Both methods carry the same action, and WCF binds them to one operation. A change to the
    /// request type, the response type or the action of one method must therefore be made to the
    /// other as well.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService", ConfigurationName="ParsianReversal.ReversalServiceSoap")]
    public interface ReversalServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (ReversalRequestRequest) of message ReversalRequestRequest does not match the default value (ReversalRequest)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService/ReversalRequest", ReplyAction="*")]
        Solmedex.ParsianReversal.ReversalRequestResponse ReversalRequest(Solmedex.ParsianReversal.ReversalRequestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReversalRequestRequest) of message ReversalRequestRequest does not match the default value (ReversalRequest)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Reversal/ReversalService/ReversalRequest", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.ParsianReversal.ReversalRequestResponse> ReversalRequestAsync(Solmedex.ParsianReversal.ReversalRequestRequest request);
    }
}
