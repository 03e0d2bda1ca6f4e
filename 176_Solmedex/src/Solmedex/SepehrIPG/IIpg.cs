namespace Solmedex.SepehrIPG
{
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SepehrIPG.IIpg")]
    public interface IIpg
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIpg/RollBack", ReplyAction="http://tempuri.org/IIpg/RollBackResponse")]
        FunctionResponse RollBack(FunctionRequest fRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIpg/RollBack", ReplyAction="http://tempuri.org/IIpg/RollBackResponse")]
        System.Threading.Tasks.Task<FunctionResponse> RollBackAsync(FunctionRequest fRequest);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIpg/Advice", ReplyAction="http://tempuri.org/IIpg/AdviceResponse")]
        FunctionResponse Advice(FunctionRequest fRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIpg/Advice", ReplyAction="http://tempuri.org/IIpg/AdviceResponse")]
        System.Threading.Tasks.Task<FunctionResponse> AdviceAsync(FunctionRequest fRequest);
    }
}
