namespace Solmedex.SepehrIPG
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [DataContract(Name = "FunctionRequest")]
    public partial class FunctionRequest
    {
        [DataMember] public string DigitalReceipt { get; set; }
        [DataMember] public long Tid { get; set; }
    }

    [DataContract(Name = "FunctionResponse")]
    public partial class FunctionResponse
    {
        [DataMember] public string Message { get; set; }
        // The amount the bank confirms, when Status is OK.
        [DataMember] public string ReturnId { get; set; }
        [DataMember] public string Status { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class IpgClient : ClientBase<IIpg>
    {
        public IpgClient() :
                base(Solmedex.ServiceEndpoint.Binding("SepehrIPG_Url"), Solmedex.ServiceEndpoint.Address("SepehrIPG_Url"))
        {
        }

        public FunctionResponse Advice(FunctionRequest fRequest)
        {
            return base.Channel.Advice(fRequest);
        }
    }
}
