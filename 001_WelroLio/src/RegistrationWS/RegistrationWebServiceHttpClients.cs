namespace WelroLio.RegistrationWS {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ComponentModel;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RegisterProductCompletedEventArgs1 : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public RegisterProductCompletedEventArgs1(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RegistrationWebServiceHttpGetClient : System.ServiceModel.ClientBase<RegistrationWebServiceHttpGet>, RegistrationWebServiceHttpGet {
        private BeginOperationDelegate onBeginRegisterProductDelegate;
        private EndOperationDelegate onEndRegisterProductDelegate;
        private System.Threading.SendOrPostCallback onRegisterProductCompletedDelegate;
        /// <remarks/>
        public event System.EventHandler<WelroLio.RegistrationWS.RegisterProductCompletedEventArgs1> RegisterProductCompleted;
        /// <remarks/>
        public RegistrationWebServiceHttpGetClient() {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpGetClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpGetClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpGetClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpGetClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {}
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WelroLio.RegistrationWS.RegisterProductResponse WelroLio.RegistrationWS.RegistrationWebServiceHttpGet.RegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest request) {
            return base.Channel.RegisterProduct(request);
        }
        
        /// <remarks/>
        public string RegisterProduct(string activationCode, string serialNumber, string productName) {
            WelroLio.RegistrationWS.RegisterProductRequest inValue = new WelroLio.RegistrationWS.RegisterProductRequest();
            inValue.activationCode = activationCode;
            inValue.serialNumber = serialNumber;
            inValue.productName = productName;
            WelroLio.RegistrationWS.RegisterProductResponse retVal = ((WelroLio.RegistrationWS.RegistrationWebServiceHttpGet)(this)).RegisterProduct(inValue);
            return retVal.@string;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.IAsyncResult WelroLio.RegistrationWS.RegistrationWebServiceHttpGet.BeginRegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterProduct(request, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRegisterProduct(string activationCode, string serialNumber, string productName, System.AsyncCallback callback, object asyncState) {
            WelroLio.RegistrationWS.RegisterProductRequest inValue = new WelroLio.RegistrationWS.RegisterProductRequest();
            inValue.activationCode = activationCode;
            inValue.serialNumber = serialNumber;
            inValue.productName = productName;
            return ((WelroLio.RegistrationWS.RegistrationWebServiceHttpGet)(this)).BeginRegisterProduct(inValue, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WelroLio.RegistrationWS.RegisterProductResponse WelroLio.RegistrationWS.RegistrationWebServiceHttpGet.EndRegisterProduct(System.IAsyncResult result) {
            return base.Channel.EndRegisterProduct(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public string EndRegisterProduct(System.IAsyncResult result) {
            WelroLio.RegistrationWS.RegisterProductResponse retVal = ((WelroLio.RegistrationWS.RegistrationWebServiceHttpGet)(this)).EndRegisterProduct(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginRegisterProduct(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string activationCode = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string productName = ((string)(inValues[2]));
            return this.BeginRegisterProduct(activationCode, serialNumber, productName, callback, asyncState);
        }
        
        private object[] OnEndRegisterProduct(System.IAsyncResult result) {
            string retVal = this.EndRegisterProduct(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRegisterProductCompleted(object state) {
            if ((this.RegisterProductCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterProductCompleted(this, new WelroLio.RegistrationWS.RegisterProductCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName) {
            this.RegisterProductAsync(activationCode, serialNumber, productName, null);
        }
        
        /// <remarks/>
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName, object userState) {
            if ((this.onBeginRegisterProductDelegate == null)) {
                this.onBeginRegisterProductDelegate = new BeginOperationDelegate(this.OnBeginRegisterProduct);
            }
            if ((this.onEndRegisterProductDelegate == null)) {
                this.onEndRegisterProductDelegate = new EndOperationDelegate(this.OnEndRegisterProduct);
            }
            if ((this.onRegisterProductCompletedDelegate == null)) {
                this.onRegisterProductCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterProductCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterProductDelegate, new object[] {
                        activationCode,
                        serialNumber,
                        productName}, this.onEndRegisterProductDelegate, this.onRegisterProductCompletedDelegate, userState);
        }
    }

    // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterProductRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string activationCode;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string serialNumber;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string productName;
        
        /// <remarks/>
        public RegisterProductRequest() {
        }
        
        public RegisterProductRequest(string activationCode, string serialNumber, string productName) {
            this.activationCode = activationCode;
            this.serialNumber = serialNumber;
            this.productName = productName;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterProductResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.alralio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @string;
        
        /// <remarks/>
        public RegisterProductResponse() {
        }
        
        public RegisterProductResponse(string @string) {
            this.@string = @string;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.alralio.com/", ConfigurationName="RegistrationWS.RegistrationWebServiceHttpGet")]
    public interface RegistrationWebServiceHttpGet {
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.alralio.com/RegistrationWebServiceHttpGet/RegisterProductRequest", ReplyAction="http://www.alralio.com/RegistrationWebServiceHttpGet/RegisterProductResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        WelroLio.RegistrationWS.RegisterProductResponse RegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.alralio.com/RegistrationWebServiceHttpGet/RegisterProductRequest", ReplyAction="http://www.alralio.com/RegistrationWebServiceHttpGet/RegisterProductResponse")]
        System.IAsyncResult BeginRegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest request, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        WelroLio.RegistrationWS.RegisterProductResponse EndRegisterProduct(System.IAsyncResult result);
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RegisterProductCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public RegisterProductCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RegistrationWebServiceHttpPostClient : System.ServiceModel.ClientBase<RegistrationWebServiceHttpPost>, RegistrationWebServiceHttpPost {
        private BeginOperationDelegate onBeginRegisterProductDelegate;
        private EndOperationDelegate onEndRegisterProductDelegate;
        private System.Threading.SendOrPostCallback onRegisterProductCompletedDelegate;
        /// <remarks/>
        public event System.EventHandler<WelroLio.RegistrationWS.RegisterProductCompletedEventArgs2> RegisterProductCompleted;
        /// <remarks/>
        public RegistrationWebServiceHttpPostClient() {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpPostClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpPostClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpPostClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {}
        
        /// <remarks/>
        public RegistrationWebServiceHttpPostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {}
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WelroLio.RegistrationWS.RegisterProductResponse1 WelroLio.RegistrationWS.RegistrationWebServiceHttpPost.RegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest1 request) {
            return base.Channel.RegisterProduct(request);
        }
        
        /// <remarks/>
        public string RegisterProduct(string activationCode, string serialNumber, string productName) {
            WelroLio.RegistrationWS.RegisterProductRequest1 inValue = new WelroLio.RegistrationWS.RegisterProductRequest1();
            inValue.activationCode = activationCode;
            inValue.serialNumber = serialNumber;
            inValue.productName = productName;
            WelroLio.RegistrationWS.RegisterProductResponse1 retVal = ((WelroLio.RegistrationWS.RegistrationWebServiceHttpPost)(this)).RegisterProduct(inValue);
            return retVal.@string;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.IAsyncResult WelroLio.RegistrationWS.RegistrationWebServiceHttpPost.BeginRegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterProduct(request, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRegisterProduct(string activationCode, string serialNumber, string productName, System.AsyncCallback callback, object asyncState) {
            WelroLio.RegistrationWS.RegisterProductRequest1 inValue = new WelroLio.RegistrationWS.RegisterProductRequest1();
            inValue.activationCode = activationCode;
            inValue.serialNumber = serialNumber;
            inValue.productName = productName;
            return ((WelroLio.RegistrationWS.RegistrationWebServiceHttpPost)(this)).BeginRegisterProduct(inValue, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WelroLio.RegistrationWS.RegisterProductResponse1 WelroLio.RegistrationWS.RegistrationWebServiceHttpPost.EndRegisterProduct(System.IAsyncResult result) {
            return base.Channel.EndRegisterProduct(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public string EndRegisterProduct(System.IAsyncResult result) {
            WelroLio.RegistrationWS.RegisterProductResponse1 retVal = ((WelroLio.RegistrationWS.RegistrationWebServiceHttpPost)(this)).EndRegisterProduct(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginRegisterProduct(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string activationCode = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string productName = ((string)(inValues[2]));
            return this.BeginRegisterProduct(activationCode, serialNumber, productName, callback, asyncState);
        }
        
        private object[] OnEndRegisterProduct(System.IAsyncResult result) {
            string retVal = this.EndRegisterProduct(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRegisterProductCompleted(object state) {
            if ((this.RegisterProductCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterProductCompleted(this, new WelroLio.RegistrationWS.RegisterProductCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName) {
            this.RegisterProductAsync(activationCode, serialNumber, productName, null);
        }
        
        /// <remarks/>
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName, object userState) {
            if ((this.onBeginRegisterProductDelegate == null)) {
                this.onBeginRegisterProductDelegate = new BeginOperationDelegate(this.OnBeginRegisterProduct);
            }
            if ((this.onEndRegisterProductDelegate == null)) {
                this.onEndRegisterProductDelegate = new EndOperationDelegate(this.OnEndRegisterProduct);
            }
            if ((this.onRegisterProductCompletedDelegate == null)) {
                this.onRegisterProductCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterProductCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterProductDelegate, new object[] {
                        activationCode,
                        serialNumber,
                        productName}, this.onEndRegisterProductDelegate, this.onRegisterProductCompletedDelegate, userState);
        }
    }

    // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterProductRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string activationCode;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string serialNumber;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string productName;
        
        /// <remarks/>
        public RegisterProductRequest1() {
        }
        
        public RegisterProductRequest1(string activationCode, string serialNumber, string productName) {
            this.activationCode = activationCode;
            this.serialNumber = serialNumber;
            this.productName = productName;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterProductResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.alralio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @string;
        
        /// <remarks/>
        public RegisterProductResponse1() {
        }
        
        public RegisterProductResponse1(string @string) {
            this.@string = @string;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.alralio.com/", ConfigurationName="RegistrationWS.RegistrationWebServiceHttpPost")]
    public interface RegistrationWebServiceHttpPost {
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.alralio.com/RegistrationWebServiceHttpPost/RegisterProductRequest", ReplyAction="http://www.alralio.com/RegistrationWebServiceHttpPost/RegisterProductResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        WelroLio.RegistrationWS.RegisterProductResponse1 RegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest1 request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterProductRequest) of message RegisterProductRequest does not match the default value (RegisterProduct)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.alralio.com/RegistrationWebServiceHttpPost/RegisterProductRequest", ReplyAction="http://www.alralio.com/RegistrationWebServiceHttpPost/RegisterProductResponse")]
        System.IAsyncResult BeginRegisterProduct(WelroLio.RegistrationWS.RegisterProductRequest1 request, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        WelroLio.RegistrationWS.RegisterProductResponse1 EndRegisterProduct(System.IAsyncResult result);
    }
}
