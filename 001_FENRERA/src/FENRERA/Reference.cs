namespace FENRERA {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestGARequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestGARequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int amount;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int orderId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string callbackUrl;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string billIdentity;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public byte status;
        
        public PinBillPaymentRequestGARequestBody() {
        }
        
        public PinBillPaymentRequestGARequestBody(string pin, int amount, int orderId, string callbackUrl, string billIdentity, long authority, byte status) {
            this.pin = pin;
            this.amount = amount;
            this.orderId = orderId;
            this.callbackUrl = callbackUrl;
            this.billIdentity = billIdentity;
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestGAResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestGAResponseBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public byte status;
        
        public PinBillPaymentRequestGAResponseBody() {
        }
        
        public PinBillPaymentRequestGAResponseBody(long authority, byte status) {
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestMCRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestMCRequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int amount;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int orderId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string callbackUrl;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string billIdentity;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public byte status;
        
        public PinBillPaymentRequestMCRequestBody() {
        }
        
        public PinBillPaymentRequestMCRequestBody(string pin, int amount, int orderId, string callbackUrl, string billIdentity, long authority, byte status) {
            this.pin = pin;
            this.amount = amount;
            this.orderId = orderId;
            this.callbackUrl = callbackUrl;
            this.billIdentity = billIdentity;
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestMCResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestMCResponseBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public byte status;
        
        public PinBillPaymentRequestMCResponseBody() {
        }
        
        public PinBillPaymentRequestMCResponseBody(long authority, byte status) {
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestMNRequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestMNRequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int amount;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int orderId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string callbackUrl;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string billIdentity;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public byte status;
        
        public PinBillPaymentRequestMNRequestBody() {
        }
        
        public PinBillPaymentRequestMNRequestBody(string pin, int amount, int orderId, string callbackUrl, string billIdentity, long authority, byte status) {
            this.pin = pin;
            this.amount = amount;
            this.orderId = orderId;
            this.callbackUrl = callbackUrl;
            this.billIdentity = billIdentity;
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestMNResponseBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestMNResponseBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public byte status;
        
        public PinBillPaymentRequestMNResponseBody() {
        }
        
        public PinBillPaymentRequestMNResponseBody(long authority, byte status) {
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="PinBillPaymentRequestWARequestBody", Namespace="http://tempuri.org/")]
    public partial class PinBillPaymentRequestWARequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int amount;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int orderId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string callbackUrl;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string billIdentity;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long authority;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public byte status;
        
        public PinBillPaymentRequestWARequestBody() {
        }
        
        public PinBillPaymentRequestWARequestBody(string pin, int amount, int orderId, string callbackUrl, string billIdentity, long authority, byte status) {
            this.pin = pin;
            this.amount = amount;
            this.orderId = orderId;
            this.callbackUrl = callbackUrl;
            this.billIdentity = billIdentity;
            this.authority = authority;
            this.status = status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PinBillPaymentRequestGAResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PinBillPaymentRequestGAResponse", Namespace="http://tempuri.org/", Order=0)]
        public FENRERA.PinBillPaymentRequestGAResponseBody Body;
        
        public PinBillPaymentRequestGAResponse() {
        }
        
        public PinBillPaymentRequestGAResponse(FENRERA.PinBillPaymentRequestGAResponseBody Body) {
            this.Body = Body;
        }
    }
}
