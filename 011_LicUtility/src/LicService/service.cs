namespace LicUtility.LicService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LicenseType {

        Demo,

        Full,

        Demo_No_Customer,
}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum MPDefinitioneState {

        Active,

        Inactive,
    }

    /// <summary>
    /// Response
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsHardwareKeyActiveResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class IsHardwareKeyActiveResponse {
        /// <summary>
        /// if HardwareKey is active return True, otherwise return False
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool IsHardwareKeyActiveResult;
        public IsHardwareKeyActiveResponse() {
        }
        
        public IsHardwareKeyActiveResponse(bool IsHardwareKeyActiveResult) {
            this.IsHardwareKeyActiveResult = IsHardwareKeyActiveResult;
        }
    }

    /// <summary>
    /// Request
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHardwareKeyCountActivations", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetHardwareKeyCountActivationsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public MyHeader MyHeader;
        
        /// <summary>
        /// Cod.Cliente
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        /// <summary>
        /// Cod. Prodotto o Attivazione
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProdAttiv;
        
        /// <summary>
        /// Cod. Identificativo Hardware Key
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csIdHrdKey;
        public GetHardwareKeyCountActivationsRequest() {
        }
        
        public GetHardwareKeyCountActivationsRequest(MyHeader MyHeader, string csCodCliente, string csCodProdAttiv, string csIdHrdKey) {
            this.MyHeader = MyHeader;
            this.csCodCliente = csCodCliente;
            this.csCodProdAttiv = csCodProdAttiv;
            this.csIdHrdKey = csIdHrdKey;
        }
    }

    /// <summary>
    /// Response
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHardwareKeyCountActivationsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetHardwareKeyCountActivationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetHardwareKeyCountActivationsResult;
        
        /// <summary>
        /// Number of Active Activation 
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int nCount;
        public GetHardwareKeyCountActivationsResponse() {
        }
        
        public GetHardwareKeyCountActivationsResponse(eStatus GetHardwareKeyCountActivationsResult, int nCount) {
            this.GetHardwareKeyCountActivationsResult = GetHardwareKeyCountActivationsResult;
            this.nCount = nCount;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class ServiceSoapClient : System.ServiceModel.ClientBase<ServiceSoap> {
        
        /// <summary>
        /// Initialize a new instance of the <see cref="ServiceSoapClient"/> class.
        /// </summary>
        public ServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), ServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            base.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// Initialize a new instance of the <see cref="ServiceSoapClient"/> class.
        /// </summary>
        public ServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            base.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// Initialize a new instance of the <see cref="ServiceSoapClient"/> class.
        /// </summary>
        public ServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            base.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <summary>
        /// Initialize a new instance of the <see cref="ServiceSoapClient"/> class.
        /// </summary>
        public ServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<SaveLicenseToDbResponse> SaveLicenseToDbAsync(SaveLicenseToDbRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.SaveLicenseToDbAsync(request));
        }
        
        public System.Threading.Tasks.Task<UpdateLicenseToDbResponse> UpdateLicenseToDbAsync(UpdateLicenseToDbRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.UpdateLicenseToDbAsync(request));
        }
        
        public System.Threading.Tasks.Task<CalcLicenzaResponse> CalcLicenzaAsync(CalcLicenzaRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.CalcLicenzaAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetNumLicenzeAttiveResponse> GetNumLicenzeAttiveAsync(GetNumLicenzeAttiveRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetNumLicenzeAttiveAsync(request));
        }
        
        public System.Threading.Tasks.Task<ExistLicenseByCodCliente_CodLicenzaResponse> ExistLicenseByCodCliente_CodLicenzaAsync(ExistLicenseByCodCliente_CodLicenzaRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ExistLicenseByCodCliente_CodLicenzaAsync(request));
        }
        
        public System.Threading.Tasks.Task<ExistLicenseByCodCliente_CodAttivProdottoResponse> ExistLicenseByCodCliente_CodAttivProdottoAsync(ExistLicenseByCodCliente_CodAttivProdottoRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ExistLicenseByCodCliente_CodAttivProdottoAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetLicenByCodCliente_CodAttivProdResponse> GetLicenByCodCliente_CodAttivProdAsync(GetLicenByCodCliente_CodAttivProdRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicenByCodCliente_CodAttivProdAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetLicensesByCodExtClienteResponse> GetLicensesByCodExtClienteAsync(GetLicensesByCodExtClienteRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicensesByCodExtClienteAsync(request));
        }
        
        public System.Threading.Tasks.Task<ExecuteCommandResponse> ExecuteCommandAsync(ExecuteCommandRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ExecuteCommandAsync(request));
        }
        
        public System.Threading.Tasks.Task<ExistActivationBySeriale_CodProdAttivResponse> ExistActivationBySeriale_CodProdAttivAsync(ExistActivationBySeriale_CodProdAttivRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ExistActivationBySeriale_CodProdAttivAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetActivationBySeriale_CodProdAttivResponse> GetActivationBySeriale_CodProdAttivAsync(GetActivationBySeriale_CodProdAttivRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetActivationBySeriale_CodProdAttivAsync(request));
        }
        
        public System.Threading.Tasks.Task<ActivateSerialeProdottoResponse> ActivateSerialeProdottoAsync(ActivateSerialeProdottoRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ActivateSerialeProdottoAsync(request));
        }
        
        public System.Threading.Tasks.Task<ActivateListSerialeProdottoResponse> ActivateListSerialeProdottoAsync(ActivateListSerialeProdottoRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.ActivateListSerialeProdottoAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetLicUtenteProdByCodProdAttivResponse> GetLicUtenteProdByCodProdAttivAsync(GetLicUtenteProdByCodProdAttivRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicUtenteProdByCodProdAttivAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetLicUtenteProdByCodProdAttivNoInfoProductResponse> GetLicUtenteProdByCodProdAttivNoInfoProductAsync(GetLicUtenteProdByCodProdAttivNoInfoProductRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicUtenteProdByCodProdAttivNoInfoProductAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse> GetLicUtenteProdByCodProdAttiv_DataScadenzaFromAsync(GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetActivationsBySerialeResponse> GetActivationsBySerialeAsync(GetActivationsBySerialeRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetActivationsBySerialeAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetActivationsBySeriale2Response> GetActivationsBySeriale2Async(GetActivationsBySeriale2Request request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetActivationsBySeriale2Async(request));
        }
        
        public System.Threading.Tasks.Task<GetDemoBySerialeResponse> GetDemoBySerialeAsync(GetDemoBySerialeRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetDemoBySerialeAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetValidActiovationsByCodExtCliente_CodAttivProdsResponse> GetValidActiovationsByCodExtCliente_CodAttivProdsAsync(GetValidActiovationsByCodExtCliente_CodAttivProdsRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetValidActiovationsByCodExtCliente_CodAttivProdsAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetCntProdottiResponse> GetCntProdottiAsync(GetCntProdottiRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetCntProdottiAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetSumActivationsResponse> GetSumActivationsAsync(GetSumActivationsRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetSumActivationsAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetSumActivationEmesseResponse> GetSumActivationEmesseAsync(GetSumActivationEmesseRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetSumActivationEmesseAsync(request));
        }
        
        public System.Threading.Tasks.Task<GetCountLicensesGroupByProdResponse> GetCountLicensesGroupByProdAsync(GetCountLicensesGroupByProdRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetCountLicensesGroupByProdAsync(request));
        }
        
        public System.Threading.Tasks.Task<SaveLicHardKeyAttivToDbResponse> SaveLicHardKeyAttivToDbAsync(SaveLicHardKeyAttivToDbRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.SaveLicHardKeyAttivToDbAsync(request));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private UpdateLicHardKeyAttivToDbResponse UpdateLicHardKeyAttivToDbAsync(UpdateLicHardKeyAttivToDbRequest request) {
            return base.Channel.UpdateLicHardKeyAttivToDbAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLicHardKeyAttivToDbResponse> UpdateLicHardKeyAttivToDbAsync(MyHeader MyHeader, LicHardwareKeyAttiv cLicAttiv) {
            UpdateLicHardKeyAttivToDbRequest inValue = new UpdateLicHardKeyAttivToDbRequest();
            inValue.MyHeader = MyHeader;
            inValue.cLicAttiv = cLicAttiv;
            return System.Threading.Tasks.Task.FromResult(this.UpdateLicHardKeyAttivToDbAsync(inValue));
        }
        
        public System.Threading.Tasks.Task<GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse> GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyAsync(GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyAsync(request));
        }
        
        public System.Threading.Tasks.Task<SaveLicHardKeyToDbResponse> SaveLicHardKeyToDbAsync(SaveLicHardKeyToDbRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.SaveLicHardKeyToDbAsync(request));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private UpdateLicHardKeyToDbResponse UpdateLicHardKeyToDbAsync(UpdateLicHardKeyToDbRequest request) {
            return base.Channel.UpdateLicHardKeyToDbAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLicHardKeyToDbResponse> UpdateLicHardKeyToDbAsync(MyHeader MyHeader, LicHardwareKey cLic) {
            UpdateLicHardKeyToDbRequest inValue = new UpdateLicHardKeyToDbRequest();
            inValue.MyHeader = MyHeader;
            inValue.cLic = cLic;
            return System.Threading.Tasks.Task.FromResult(this.UpdateLicHardKeyToDbAsync(inValue));
        }
        
        public System.Threading.Tasks.Task<GetLicHardKeyAttivByCodClienteResponse> GetLicHardKeyAttivByCodClienteAsync(GetLicHardKeyAttivByCodClienteRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetLicHardKeyAttivByCodClienteAsync(request));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private IsHardwareKeyActiveResponse IsHardwareKeyActiveAsync(IsHardwareKeyActiveRequest request) {
            return base.Channel.IsHardwareKeyActiveAsync(request);
        }
        
        public System.Threading.Tasks.Task<IsHardwareKeyActiveResponse> IsHardwareKeyActiveAsync(MyHeader MyHeader, string csSerialeCliente, string csCodProdotto, string csIdHrdKey) {
            IsHardwareKeyActiveRequest inValue = new IsHardwareKeyActiveRequest();
            inValue.MyHeader = MyHeader;
            inValue.csSerialeCliente = csSerialeCliente;
            inValue.csCodProdotto = csCodProdotto;
            inValue.csIdHrdKey = csIdHrdKey;
            return System.Threading.Tasks.Task.FromResult(this.IsHardwareKeyActiveAsync(inValue));
        }
        
        public System.Threading.Tasks.Task<GetHardwareKeyCountActivationsResponse> GetHardwareKeyCountActivationsAsync(GetHardwareKeyCountActivationsRequest request) {
            return System.Threading.Tasks.Task.FromResult(base.Channel.GetHardwareKeyCountActivationsAsync(request));
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("L\'endpoint denominato \'{0}\' non è stato trovato.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:32215/Service.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:32215/Service.asmx");
            }
            throw new System.InvalidOperationException(string.Format("L\'endpoint denominato \'{0}\' non è stato trovato.", endpointConfiguration));
        }

        public enum EndpointConfiguration {

            ServiceSoap,

            ServiceSoap12,
        }
    }
}
