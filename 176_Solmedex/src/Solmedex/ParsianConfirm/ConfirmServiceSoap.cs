/*
 * Declares the client-side WCF contract for a SOAP confirmation service with two operations,
 * ConfirmPayment and ConfirmPaymentWithAmount, each offered in blocking and Task-based form. Each
 * call passes one request wrapper and gets back one response wrapper, sent with a fixed SOAP
 * action.
 */
namespace Solmedex.ParsianConfirm {
    
    
    /// <summary>
    /// ConfigurationName is the contract name that an endpoint in the application config must use.
    /// Unlike the BankMellat operations, these send a full SOAP action. Each Async method has the
    /// same action as its blocking twin, so WCF treats the two as one operation and both produce
    /// identical messages. The action string split with a plus is joined at compile time into one
    /// constant, so the action that is sent has no break in it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService", ConfigurationName="ParsianConfirm.ConfirmServiceSoap")]
    public interface ConfirmServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (ConfirmPaymentRequest) of message ConfirmPaymentRequest does not match the default value (ConfirmPayment)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService/ConfirmPayment", ReplyAction="*")]
        Solmedex.ParsianConfirm.ConfirmPaymentResponse ConfirmPayment(Solmedex.ParsianConfirm.ConfirmPaymentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ConfirmPaymentRequest) of message ConfirmPaymentRequest does not match the default value (ConfirmPayment)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService/ConfirmPayment", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.ParsianConfirm.ConfirmPaymentResponse> ConfirmPaymentAsync(Solmedex.ParsianConfirm.ConfirmPaymentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ConfirmPaymentWithAmountRequest) of message ConfirmPaymentWithAmountRequest does not match the default value (ConfirmPaymentWithAmount)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService/ConfirmPaymentWithAmoun" +
            "t", ReplyAction="*")]
        Solmedex.ParsianConfirm.ConfirmPaymentWithAmountResponse ConfirmPaymentWithAmount(Solmedex.ParsianConfirm.ConfirmPaymentWithAmountRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ConfirmPaymentWithAmountRequest) of message ConfirmPaymentWithAmountRequest does not match the default value (ConfirmPaymentWithAmount)
        [global::System.ServiceModel.OperationContractAttribute(Action="https://fenrera.Shaparak.ir/NewIPGServices/Confirm/ConfirmService/ConfirmPaymentWithAmoun" +
            "t", ReplyAction="*")]
        global::System.Threading.Tasks.Task<Solmedex.ParsianConfirm.ConfirmPaymentWithAmountResponse> ConfirmPaymentWithAmountAsync(Solmedex.ParsianConfirm.ConfirmPaymentWithAmountRequest request);
    }
}
