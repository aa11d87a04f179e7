namespace LicUtility.LicService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationsBySerialeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationsBySerialeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetActivationsBySerialeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicUtenteProdAttiv[] cAttivs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetActivationsBySerialeResponse() {
        }
        
        public GetActivationsBySerialeResponse(LicService.eStatus GetActivationsBySerialeResult, LicService.LicUtenteProdAttiv[] cAttivs, string csMess) {
            this.GetActivationsBySerialeResult = GetActivationsBySerialeResult;
            this.cAttivs = cAttivs;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationsBySeriale2", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationsBySeriale2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSeriale;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool bRetrieveInfoExtProduct;
        
        public GetActivationsBySeriale2Request() {
        }
        
        public GetActivationsBySeriale2Request(string csSeriale, bool bRetrieveInfoExtProduct) {
            this.csSeriale = csSeriale;
            this.bRetrieveInfoExtProduct = bRetrieveInfoExtProduct;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationsBySeriale2Response", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationsBySeriale2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetActivationsBySeriale2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicUtenteProdAttiv[] cAttivs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetActivationsBySeriale2Response() {
        }
        
        public GetActivationsBySeriale2Response(LicService.eStatus GetActivationsBySeriale2Result, LicService.LicUtenteProdAttiv[] cAttivs, string csMess) {
            this.GetActivationsBySeriale2Result = GetActivationsBySeriale2Result;
            this.cAttivs = cAttivs;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDemoBySeriale", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetDemoBySerialeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSeriale;
        
        public GetDemoBySerialeRequest() {
        }
        
        public GetDemoBySerialeRequest(string csSeriale) {
            this.csSeriale = csSeriale;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDemoBySerialeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetDemoBySerialeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetDemoBySerialeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicUtenteProdAttiv[] cAttivsDemo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetDemoBySerialeResponse() {
        }
        
        public GetDemoBySerialeResponse(LicService.eStatus GetDemoBySerialeResult, LicService.LicUtenteProdAttiv[] cAttivsDemo, string csMess) {
            this.GetDemoBySerialeResult = GetDemoBySerialeResult;
            this.cAttivsDemo = cAttivsDemo;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidActiovationsByCodExtCliente_CodAttivProds", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetValidActiovationsByCodExtCliente_CodAttivProdsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodExtCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string[] cCodAttivProds;
        
        public GetValidActiovationsByCodExtCliente_CodAttivProdsRequest() {
        }
        
        public GetValidActiovationsByCodExtCliente_CodAttivProdsRequest(string csCodExtCliente, string[] cCodAttivProds) {
            this.csCodExtCliente = csCodExtCliente;
            this.cCodAttivProds = cCodAttivProds;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetValidActiovationsByCodExtCliente_CodAttivProdsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetValidActiovationsByCodExtCliente_CodAttivProdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetValidActiovationsByCodExtCliente_CodAttivProdsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicUtenteProdAttiv[] cActivations;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetValidActiovationsByCodExtCliente_CodAttivProdsResponse() {
        }
        
        public GetValidActiovationsByCodExtCliente_CodAttivProdsResponse(LicService.eStatus GetValidActiovationsByCodExtCliente_CodAttivProdsResult, LicService.LicUtenteProdAttiv[] cActivations, string csMess) {
            this.GetValidActiovationsByCodExtCliente_CodAttivProdsResult = GetValidActiovationsByCodExtCliente_CodAttivProdsResult;
            this.cActivations = cActivations;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCntProdotti", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetCntProdottiRequest {
        
        public GetCntProdottiRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCntProdottiResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetCntProdottiResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetCntProdottiResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int nCnt;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetCntProdottiResponse() {
        }
        
        public GetCntProdottiResponse(LicService.eStatus GetCntProdottiResult, int nCnt, string csMess) {
            this.GetCntProdottiResult = GetCntProdottiResult;
            this.nCnt = nCnt;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSumActivations", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetSumActivationsRequest {
        
        public GetSumActivationsRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSumActivationsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetSumActivationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetSumActivationsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int nSum;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetSumActivationsResponse() {
        }
        
        public GetSumActivationsResponse(LicService.eStatus GetSumActivationsResult, int nSum, string csMess) {
            this.GetSumActivationsResult = GetSumActivationsResult;
            this.nSum = nSum;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSumActivationEmesse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetSumActivationEmesseRequest {
        
        public GetSumActivationEmesseRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSumActivationEmesseResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetSumActivationEmesseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetSumActivationEmesseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int nSum;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetSumActivationEmesseResponse() {
        }
        
        public GetSumActivationEmesseResponse(LicService.eStatus GetSumActivationEmesseResult, int nSum, string csMess) {
            this.GetSumActivationEmesseResult = GetSumActivationEmesseResult;
            this.nSum = nSum;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCountLicensesGroupByProd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetCountLicensesGroupByProdRequest {
        
        public GetCountLicensesGroupByProdRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCountLicensesGroupByProdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetCountLicensesGroupByProdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetCountLicensesGroupByProdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicGroupByProdObj cGroupByProd;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetCountLicensesGroupByProdResponse() {
        }
        
        public GetCountLicensesGroupByProdResponse(LicService.eStatus GetCountLicensesGroupByProdResult, LicService.LicGroupByProdObj cGroupByProd, string csMess) {
            this.GetCountLicensesGroupByProdResult = GetCountLicensesGroupByProdResult;
            this.cGroupByProd = cGroupByProd;
            this.csMess = csMess;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicHardKeyAttivToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicHardKeyAttivToDbRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.LicHardwareKeyAttiv cLicAtt;
        
        public SaveLicHardKeyAttivToDbRequest() {
        }
        
        public SaveLicHardKeyAttivToDbRequest(LicService.MyHeader MyHeader, LicService.LicHardwareKeyAttiv cLicAtt) {
            this.MyHeader = MyHeader;
            this.cLicAtt = cLicAtt;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicHardKeyAttivToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicHardKeyAttivToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus SaveLicHardKeyAttivToDbResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicHardwareKeyAttiv cSavedLicAttiv;
        
        public SaveLicHardKeyAttivToDbResponse() {
        }
        
        public SaveLicHardKeyAttivToDbResponse(LicService.eStatus SaveLicHardKeyAttivToDbResult, LicService.LicHardwareKeyAttiv cSavedLicAttiv) {
            this.SaveLicHardKeyAttivToDbResult = SaveLicHardKeyAttivToDbResult;
            this.cSavedLicAttiv = cSavedLicAttiv;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicHardKeyAttivToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicHardKeyAttivToDbRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.LicHardwareKeyAttiv cLicAttiv;
        
        public UpdateLicHardKeyAttivToDbRequest() {
        }
        
        public UpdateLicHardKeyAttivToDbRequest(LicService.MyHeader MyHeader, LicService.LicHardwareKeyAttiv cLicAttiv) {
            this.MyHeader = MyHeader;
            this.cLicAttiv = cLicAttiv;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicHardKeyAttivToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicHardKeyAttivToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus UpdateLicHardKeyAttivToDbResult;
        
        public UpdateLicHardKeyAttivToDbResponse() {
        }
        
        public UpdateLicHardKeyAttivToDbResponse(LicService.eStatus UpdateLicHardKeyAttivToDbResult) {
            this.UpdateLicHardKeyAttivToDbResult = UpdateLicHardKeyAttivToDbResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKey", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProdotto;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csIdHrdKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicService.eStatoAttivazioneKey?eState;
        
        public GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest() {
        }
        
        public GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest(LicService.MyHeader MyHeader, string csCodCliente, string csCodProdotto, string csIdHrdKey, LicService.eStatoAttivazioneKey?eState) {
            this.MyHeader = MyHeader;
            this.csCodCliente = csCodCliente;
            this.csCodProdotto = csCodProdotto;
            this.csIdHrdKey = csIdHrdKey;
            this.eState = eState;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicHardwareKeyAttiv cLicAttiv;
        
        public GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse() {
        }
        
        public GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse(LicService.eStatus GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult, LicService.LicHardwareKeyAttiv cLicAttiv) {
            this.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult = GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult;
            this.cLicAttiv = cLicAttiv;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicHardKeyToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicHardKeyToDbRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.LicHardwareKey cLic;
        
        public SaveLicHardKeyToDbRequest() {
        }
        
        public SaveLicHardKeyToDbRequest(LicService.MyHeader MyHeader, LicService.LicHardwareKey cLic) {
            this.MyHeader = MyHeader;
            this.cLic = cLic;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicHardKeyToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicHardKeyToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus SaveLicHardKeyToDbResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicHardwareKey cSavedLic;
        
        public SaveLicHardKeyToDbResponse() {
        }
        
        public SaveLicHardKeyToDbResponse(LicService.eStatus SaveLicHardKeyToDbResult, LicService.LicHardwareKey cSavedLic) {
            this.SaveLicHardKeyToDbResult = SaveLicHardKeyToDbResult;
            this.cSavedLic = cSavedLic;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicHardKeyToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicHardKeyToDbRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.LicHardwareKey cLic;
        
        public UpdateLicHardKeyToDbRequest() {
        }
        
        public UpdateLicHardKeyToDbRequest(LicService.MyHeader MyHeader, LicService.LicHardwareKey cLic) {
            this.MyHeader = MyHeader;
            this.cLic = cLic;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicHardKeyToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicHardKeyToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus UpdateLicHardKeyToDbResult;
        
        public UpdateLicHardKeyToDbResponse() {
        }
        
        public UpdateLicHardKeyToDbResponse(LicService.eStatus UpdateLicHardKeyToDbResult) {
            this.UpdateLicHardKeyToDbResult = UpdateLicHardKeyToDbResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicHardKeyAttivByCodCliente", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicHardKeyAttivByCodClienteRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicService.eStatoAttivazioneKey?eState;
        
        public GetLicHardKeyAttivByCodClienteRequest() {
        }
        
        public GetLicHardKeyAttivByCodClienteRequest(LicService.MyHeader MyHeader, string csCodCliente, LicService.eStatoAttivazioneKey?eState) {
            this.MyHeader = MyHeader;
            this.csCodCliente = csCodCliente;
            this.eState = eState;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicHardKeyAttivByCodClienteResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicHardKeyAttivByCodClienteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicService.eStatus GetLicHardKeyAttivByCodClienteResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicService.LicHardwareKeyAttiv[] cLicAttivs;
        
        public GetLicHardKeyAttivByCodClienteResponse() {
        }
        
        public GetLicHardKeyAttivByCodClienteResponse(LicService.eStatus GetLicHardKeyAttivByCodClienteResult, LicService.LicHardwareKeyAttiv[] cLicAttivs) {
            this.GetLicHardKeyAttivByCodClienteResult = GetLicHardKeyAttivByCodClienteResult;
            this.cLicAttivs = cLicAttivs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsHardwareKeyActive", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class IsHardwareKeyActiveRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://anl_tempuri.org/")]
        public LicService.MyHeader MyHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSerialeCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProdotto;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csIdHrdKey;
        
        public IsHardwareKeyActiveRequest() {
        }
        
        public IsHardwareKeyActiveRequest(LicService.MyHeader MyHeader, string csSerialeCliente, string csCodProdotto, string csIdHrdKey) {
            this.MyHeader = MyHeader;
            this.csSerialeCliente = csSerialeCliente;
            this.csCodProdotto = csCodProdotto;
            this.csIdHrdKey = csIdHrdKey;
        }
    }
}
