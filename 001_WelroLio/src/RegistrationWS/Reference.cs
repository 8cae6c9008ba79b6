namespace WelroLio.RegistrationWS {
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.xrite.com/")]
    public class ActivationInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int totalDaysField;
        
        private int remainingDaysField;
        
        private string resultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int TotalDays {
            get {
                return this.totalDaysField;
            }
            set {
                this.totalDaysField = value;
                this.RaisePropertyChanged("TotalDays");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int RemainingDays {
            get {
                return this.remainingDaysField;
            }
            set {
                this.remainingDaysField = value;
                this.RaisePropertyChanged("RemainingDays");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}


namespace WelroLio.RegistrationWS {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RegisterProductCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public RegisterProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}


namespace WelroLio.RegistrationWS {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RegisterProductWithCustomerNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public RegisterProductWithCustomerNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ActivationInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ActivationInfo)(this.results[0]));
            }
        }
    }
}


namespace WelroLio.RegistrationWS {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetActivationInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetActivationInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ActivationInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ActivationInfo)(this.results[0]));
            }
        }
    }
}


namespace WelroLio.RegistrationWS {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UnregisterProductCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public UnregisterProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}


namespace WelroLio.RegistrationWS {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RegistrationWebServiceSoapClient : System.ServiceModel.ClientBase<RegistrationWebServiceSoap>, RegistrationWebServiceSoap {
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate onBeginRegisterProductDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate onEndRegisterProductDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterProductCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate onBeginRegisterProductWithCustomerNameDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate onEndRegisterProductWithCustomerNameDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterProductWithCustomerNameCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate onBeginGetActivationInfoDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate onEndGetActivationInfoDelegate;
        
        private System.Threading.SendOrPostCallback onGetActivationInfoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate onBeginUnregisterProductDelegate;
        
        private System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate onEndUnregisterProductDelegate;
        
        private System.Threading.SendOrPostCallback onUnregisterProductCompletedDelegate;
        
        public event System.EventHandler<RegisterProductCompletedEventArgs> RegisterProductCompleted;
        
        public event System.EventHandler<RegisterProductWithCustomerNameCompletedEventArgs> RegisterProductWithCustomerNameCompleted;
        
        public event System.EventHandler<GetActivationInfoCompletedEventArgs> GetActivationInfoCompleted;
        
        public event System.EventHandler<UnregisterProductCompletedEventArgs> UnregisterProductCompleted;
        
        public RegistrationWebServiceSoapClient() {
        }
        
        public RegistrationWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RegistrationWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RegistrationWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RegistrationWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string RegisterProduct(string activationCode, string serialNumber, string productName) {
            return base.Channel.RegisterProduct(activationCode, serialNumber, productName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRegisterProduct(string activationCode, string serialNumber, string productName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterProduct(activationCode, serialNumber, productName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndRegisterProduct(System.IAsyncResult result) {
            return base.Channel.EndRegisterProduct(result);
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
                System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.RegisterProductCompleted(this, new RegisterProductCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName) {
            this.RegisterProductAsync(activationCode, serialNumber, productName, null);
        }
        
        public void RegisterProductAsync(string activationCode, string serialNumber, string productName, object userState) {
            if ((this.onBeginRegisterProductDelegate == null)) {
                this.onBeginRegisterProductDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate(this.OnBeginRegisterProduct);
            }
            if ((this.onEndRegisterProductDelegate == null)) {
                this.onEndRegisterProductDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate(this.OnEndRegisterProduct);
            }
            if ((this.onRegisterProductCompletedDelegate == null)) {
                this.onRegisterProductCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterProductCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterProductDelegate, new object[] {
                        activationCode,
                        serialNumber,
                        productName}, this.onEndRegisterProductDelegate, this.onRegisterProductCompletedDelegate, userState);
        }
        
        public ActivationInfo RegisterProductWithCustomerName(string activationCode, string serialNumber, string productName, string customerName) {
            return base.Channel.RegisterProductWithCustomerName(activationCode, serialNumber, productName, customerName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRegisterProductWithCustomerName(string activationCode, string serialNumber, string productName, string customerName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterProductWithCustomerName(activationCode, serialNumber, productName, customerName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ActivationInfo EndRegisterProductWithCustomerName(System.IAsyncResult result) {
            return base.Channel.EndRegisterProductWithCustomerName(result);
        }
        
        private System.IAsyncResult OnBeginRegisterProductWithCustomerName(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string activationCode = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string productName = ((string)(inValues[2]));
            string customerName = ((string)(inValues[3]));
            return this.BeginRegisterProductWithCustomerName(activationCode, serialNumber, productName, customerName, callback, asyncState);
        }
        
        private object[] OnEndRegisterProductWithCustomerName(System.IAsyncResult result) {
            ActivationInfo retVal = this.EndRegisterProductWithCustomerName(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRegisterProductWithCustomerNameCompleted(object state) {
            if ((this.RegisterProductWithCustomerNameCompleted != null)) {
                System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.RegisterProductWithCustomerNameCompleted(this, new RegisterProductWithCustomerNameCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterProductWithCustomerNameAsync(string activationCode, string serialNumber, string productName, string customerName) {
            this.RegisterProductWithCustomerNameAsync(activationCode, serialNumber, productName, customerName, null);
        }
        
        public void RegisterProductWithCustomerNameAsync(string activationCode, string serialNumber, string productName, string customerName, object userState) {
            if ((this.onBeginRegisterProductWithCustomerNameDelegate == null)) {
                this.onBeginRegisterProductWithCustomerNameDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate(this.OnBeginRegisterProductWithCustomerName);
            }
            if ((this.onEndRegisterProductWithCustomerNameDelegate == null)) {
                this.onEndRegisterProductWithCustomerNameDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate(this.OnEndRegisterProductWithCustomerName);
            }
            if ((this.onRegisterProductWithCustomerNameCompletedDelegate == null)) {
                this.onRegisterProductWithCustomerNameCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterProductWithCustomerNameCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterProductWithCustomerNameDelegate, new object[] {
                        activationCode,
                        serialNumber,
                        productName,
                        customerName}, this.onEndRegisterProductWithCustomerNameDelegate, this.onRegisterProductWithCustomerNameCompletedDelegate, userState);
        }
        
        public ActivationInfo GetActivationInfo(string activationCode, string serialNumber, string productName, string customerName) {
            return base.Channel.GetActivationInfo(activationCode, serialNumber, productName, customerName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetActivationInfo(string activationCode, string serialNumber, string productName, string customerName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetActivationInfo(activationCode, serialNumber, productName, customerName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ActivationInfo EndGetActivationInfo(System.IAsyncResult result) {
            return base.Channel.EndGetActivationInfo(result);
        }
        
        private System.IAsyncResult OnBeginGetActivationInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string activationCode = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string productName = ((string)(inValues[2]));
            string customerName = ((string)(inValues[3]));
            return this.BeginGetActivationInfo(activationCode, serialNumber, productName, customerName, callback, asyncState);
        }
        
        private object[] OnEndGetActivationInfo(System.IAsyncResult result) {
            ActivationInfo retVal = this.EndGetActivationInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetActivationInfoCompleted(object state) {
            if ((this.GetActivationInfoCompleted != null)) {
                System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetActivationInfoCompleted(this, new GetActivationInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetActivationInfoAsync(string activationCode, string serialNumber, string productName, string customerName) {
            this.GetActivationInfoAsync(activationCode, serialNumber, productName, customerName, null);
        }
        
        public void GetActivationInfoAsync(string activationCode, string serialNumber, string productName, string customerName, object userState) {
            if ((this.onBeginGetActivationInfoDelegate == null)) {
                this.onBeginGetActivationInfoDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate(this.OnBeginGetActivationInfo);
            }
            if ((this.onEndGetActivationInfoDelegate == null)) {
                this.onEndGetActivationInfoDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate(this.OnEndGetActivationInfo);
            }
            if ((this.onGetActivationInfoCompletedDelegate == null)) {
                this.onGetActivationInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetActivationInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetActivationInfoDelegate, new object[] {
                        activationCode,
                        serialNumber,
                        productName,
                        customerName}, this.onEndGetActivationInfoDelegate, this.onGetActivationInfoCompletedDelegate, userState);
        }
        
        public string UnregisterProduct(string serialNumber, string productName) {
            return base.Channel.UnregisterProduct(serialNumber, productName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUnregisterProduct(string serialNumber, string productName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnregisterProduct(serialNumber, productName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndUnregisterProduct(System.IAsyncResult result) {
            return base.Channel.EndUnregisterProduct(result);
        }
        
        private System.IAsyncResult OnBeginUnregisterProduct(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string serialNumber = ((string)(inValues[0]));
            string productName = ((string)(inValues[1]));
            return this.BeginUnregisterProduct(serialNumber, productName, callback, asyncState);
        }
        
        private object[] OnEndUnregisterProduct(System.IAsyncResult result) {
            string retVal = this.EndUnregisterProduct(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUnregisterProductCompleted(object state) {
            if ((this.UnregisterProductCompleted != null)) {
                System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UnregisterProductCompleted(this, new UnregisterProductCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UnregisterProductAsync(string serialNumber, string productName) {
            this.UnregisterProductAsync(serialNumber, productName, null);
        }
        
        public void UnregisterProductAsync(string serialNumber, string productName, object userState) {
            if ((this.onBeginUnregisterProductDelegate == null)) {
                this.onBeginUnregisterProductDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.BeginOperationDelegate(this.OnBeginUnregisterProduct);
            }
            if ((this.onEndUnregisterProductDelegate == null)) {
                this.onEndUnregisterProductDelegate = new System.ServiceModel.ClientBase<RegistrationWebServiceSoap>.EndOperationDelegate(this.OnEndUnregisterProduct);
            }
            if ((this.onUnregisterProductCompletedDelegate == null)) {
                this.onUnregisterProductCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnregisterProductCompleted);
            }
            base.InvokeAsync(this.onBeginUnregisterProductDelegate, new object[] {
                        serialNumber,
                        productName}, this.onEndUnregisterProductDelegate, this.onUnregisterProductCompletedDelegate, userState);
        }
    }
}
