namespace LicUtility.LicService {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CalcLicenzaResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class CalcLicenzaResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus CalcLicenzaResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodLicenza;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public CalcLicenzaResponse() {
        }
        
        public CalcLicenzaResponse(eStatus CalcLicenzaResult, string csCodLicenza, string csMess) {
            this.CalcLicenzaResult = CalcLicenzaResult;
            this.csCodLicenza = csCodLicenza;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNumLicenzeAttive", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetNumLicenzeAttiveRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProd;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public LicenseType eLicense;
        
        public GetNumLicenzeAttiveRequest() {
        }
        
        public GetNumLicenzeAttiveRequest(string csCodCliente, string csCodProd, LicenseType eLicense) {
            this.csCodCliente = csCodCliente;
            this.csCodProd = csCodProd;
            this.eLicense = eLicense;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNumLicenzeAttiveResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetNumLicenzeAttiveResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetNumLicenzeAttiveResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int nNumLicenzeDisponibili;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetNumLicenzeAttiveResponse() {
        }
        
        public GetNumLicenzeAttiveResponse(eStatus GetNumLicenzeAttiveResult, int nNumLicenzeDisponibili, string csMess) {
            this.GetNumLicenzeAttiveResult = GetNumLicenzeAttiveResult;
            this.nNumLicenzeDisponibili = nNumLicenzeDisponibili;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistLicenseByCodCliente_CodLicenza", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistLicenseByCodCliente_CodLicenzaRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodLicenza;
        
        public ExistLicenseByCodCliente_CodLicenzaRequest() {
        }
        
        public ExistLicenseByCodCliente_CodLicenzaRequest(string csCodCliente, string csCodLicenza) {
            this.csCodCliente = csCodCliente;
            this.csCodLicenza = csCodLicenza;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistLicenseByCodCliente_CodLicenzaResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistLicenseByCodCliente_CodLicenzaResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ExistLicenseByCodCliente_CodLicenzaResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csMess;
        
        public ExistLicenseByCodCliente_CodLicenzaResponse() {
        }
        
        public ExistLicenseByCodCliente_CodLicenzaResponse(eStatus ExistLicenseByCodCliente_CodLicenzaResult, string csMess) {
            this.ExistLicenseByCodCliente_CodLicenzaResult = ExistLicenseByCodCliente_CodLicenzaResult;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistLicenseByCodCliente_CodAttivProdotto", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistLicenseByCodCliente_CodAttivProdottoRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodAttivProd;
        
        public ExistLicenseByCodCliente_CodAttivProdottoRequest() {
        }
        
        public ExistLicenseByCodCliente_CodAttivProdottoRequest(string csCodCliente, string csCodAttivProd) {
            this.csCodCliente = csCodCliente;
            this.csCodAttivProd = csCodAttivProd;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistLicenseByCodCliente_CodAttivProdottoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistLicenseByCodCliente_CodAttivProdottoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ExistLicenseByCodCliente_CodAttivProdottoResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csMess;
        
        public ExistLicenseByCodCliente_CodAttivProdottoResponse() {
        }
        
        public ExistLicenseByCodCliente_CodAttivProdottoResponse(eStatus ExistLicenseByCodCliente_CodAttivProdottoResult, string csMess) {
            this.ExistLicenseByCodCliente_CodAttivProdottoResult = ExistLicenseByCodCliente_CodAttivProdottoResult;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenByCodCliente_CodAttivProd", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicenByCodCliente_CodAttivProdRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodAttivProd;
        
        public GetLicenByCodCliente_CodAttivProdRequest() {
        }
        
        public GetLicenByCodCliente_CodAttivProdRequest(string csCodCliente, string csCodAttivProd) {
            this.csCodCliente = csCodCliente;
            this.csCodAttivProd = csCodAttivProd;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenByCodCliente_CodAttivProdResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicenByCodCliente_CodAttivProdResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetLicenByCodCliente_CodAttivProdResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicenseObj cLicense;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetLicenByCodCliente_CodAttivProdResponse() {
        }
        
        public GetLicenByCodCliente_CodAttivProdResponse(eStatus GetLicenByCodCliente_CodAttivProdResult, LicenseObj cLicense, string csMess) {
            this.GetLicenByCodCliente_CodAttivProdResult = GetLicenByCodCliente_CodAttivProdResult;
            this.cLicense = cLicense;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicensesByCodExtCliente", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicensesByCodExtClienteRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodExtCliente;
        
        public GetLicensesByCodExtClienteRequest() {
        }

        public GetLicensesByCodExtClienteRequest(string csCodExtCliente) {
            this.csCodExtCliente = csCodExtCliente;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicensesByCodExtClienteResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicensesByCodExtClienteResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetLicensesByCodExtClienteResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicenseObj[] cLicenses;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetLicensesByCodExtClienteResponse() {
        }
        
        public GetLicensesByCodExtClienteResponse(eStatus GetLicensesByCodExtClienteResult, LicenseObj[] cLicenses, string csMess) {
            this.GetLicensesByCodExtClienteResult = GetLicensesByCodExtClienteResult;
            this.cLicenses = cLicenses;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteCommand", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteCommandRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCommand;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csParameter;
        
        public ExecuteCommandRequest() {
        }
        
        public ExecuteCommandRequest(string csCommand, string csParameter) {
            this.csCommand = csCommand;
            this.csParameter = csParameter;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteCommandResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteCommandResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ExecuteCommandResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csResult;
        
        public ExecuteCommandResponse() {
        }
        
        public ExecuteCommandResponse(eStatus ExecuteCommandResult, string csResult) {
            this.ExecuteCommandResult = ExecuteCommandResult;
            this.csResult = csResult;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistActivationBySeriale_CodProdAttiv", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistActivationBySeriale_CodProdAttivRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSeriale;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProdAttiv;
        
        public ExistActivationBySeriale_CodProdAttivRequest() {
        }
        
        public ExistActivationBySeriale_CodProdAttivRequest(string csSeriale, string csCodProdAttiv) {
            this.csSeriale = csSeriale;
            this.csCodProdAttiv = csCodProdAttiv;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistActivationBySeriale_CodProdAttivResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExistActivationBySeriale_CodProdAttivResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ExistActivationBySeriale_CodProdAttivResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool bExist;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public ExistActivationBySeriale_CodProdAttivResponse() {
        }
        
        public ExistActivationBySeriale_CodProdAttivResponse(eStatus ExistActivationBySeriale_CodProdAttivResult, bool bExist, string csMess) {
            this.ExistActivationBySeriale_CodProdAttivResult = ExistActivationBySeriale_CodProdAttivResult;
            this.bExist = bExist;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationBySeriale_CodProdAttiv", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationBySeriale_CodProdAttivRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSeriale;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodProdAttiv;
        
        public GetActivationBySeriale_CodProdAttivRequest() {
        }
        
        public GetActivationBySeriale_CodProdAttivRequest(string csSeriale, string csCodProdAttiv) {
            this.csSeriale = csSeriale;
            this.csCodProdAttiv = csCodProdAttiv;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationBySeriale_CodProdAttivResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationBySeriale_CodProdAttivResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetActivationBySeriale_CodProdAttivResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv cAttiv;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetActivationBySeriale_CodProdAttivResponse() {
        }
        
        public GetActivationBySeriale_CodProdAttivResponse(eStatus GetActivationBySeriale_CodProdAttivResult, LicUtenteProdAttiv cAttiv, string csMess) {
            this.GetActivationBySeriale_CodProdAttivResult = GetActivationBySeriale_CodProdAttivResult;
            this.cAttiv = cAttiv;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSerialeProdotto", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ActivateSerialeProdottoRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool bForceUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv cLicAttiv;
        
        public ActivateSerialeProdottoRequest() {
        }
        
        public ActivateSerialeProdottoRequest(bool bForceUpdate, LicUtenteProdAttiv cLicAttiv) {
            this.bForceUpdate = bForceUpdate;
            this.cLicAttiv = cLicAttiv;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateSerialeProdottoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ActivateSerialeProdottoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ActivateSerialeProdottoResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csMess;
        
        public ActivateSerialeProdottoResponse() {
        }
        
        public ActivateSerialeProdottoResponse(eStatus ActivateSerialeProdottoResult, string csMess) {
            this.ActivateSerialeProdottoResult = ActivateSerialeProdottoResult;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateListSerialeProdotto", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ActivateListSerialeProdottoRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool bForceUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv[] cLicAttivs;
        
        public ActivateListSerialeProdottoRequest() {
        }
        
        public ActivateListSerialeProdottoRequest(bool bForceUpdate, LicUtenteProdAttiv[] cLicAttivs) {
            this.bForceUpdate = bForceUpdate;
            this.cLicAttivs = cLicAttivs;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateListSerialeProdottoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ActivateListSerialeProdottoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus ActivateListSerialeProdottoResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csMess;
        
        public ActivateListSerialeProdottoResponse() {
        }
        
        public ActivateListSerialeProdottoResponse(eStatus ActivateListSerialeProdottoResult, string csMess) {
            this.ActivateListSerialeProdottoResult = ActivateListSerialeProdottoResult;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttiv", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttivRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodProdAttiv;
        
        public GetLicUtenteProdByCodProdAttivRequest() {
        }
        
        public GetLicUtenteProdByCodProdAttivRequest(string csCodProdAttiv) {
            this.csCodProdAttiv = csCodProdAttiv;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttivResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttivResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetLicUtenteProdByCodProdAttivResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv[] cAttivs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetLicUtenteProdByCodProdAttivResponse() {
        }
        
        public GetLicUtenteProdByCodProdAttivResponse(eStatus GetLicUtenteProdByCodProdAttivResult, LicUtenteProdAttiv[] cAttivs, string csMess) {
            this.GetLicUtenteProdByCodProdAttivResult = GetLicUtenteProdByCodProdAttivResult;
            this.cAttivs = cAttivs;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttivNoInfoProduct", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttivNoInfoProductRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodProdAttiv;
        
        public GetLicUtenteProdByCodProdAttivNoInfoProductRequest() {
        }
        
        public GetLicUtenteProdByCodProdAttivNoInfoProductRequest(string csCodProdAttiv) {
            this.csCodProdAttiv = csCodProdAttiv;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttivNoInfoProductResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttivNoInfoProductResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetLicUtenteProdByCodProdAttivNoInfoProductResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv[] cAttivs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetLicUtenteProdByCodProdAttivNoInfoProductResponse() {
        }
        
        public GetLicUtenteProdByCodProdAttivNoInfoProductResponse(eStatus GetLicUtenteProdByCodProdAttivNoInfoProductResult, LicUtenteProdAttiv[] cAttivs, string csMess) {
            this.GetLicUtenteProdByCodProdAttivNoInfoProductResult = GetLicUtenteProdByCodProdAttivNoInfoProductResult;
            this.cAttivs = cAttivs;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttiv_DataScadenzaFrom", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodProdAttiv;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.DateTime cDataScadenzaFrom;
        
        public GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest() {
        }
        
        public GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest(string csCodProdAttiv, System.DateTime cDataScadenzaFrom) {
            this.csCodProdAttiv = csCodProdAttiv;
            this.cDataScadenzaFrom = cDataScadenzaFrom;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicUtenteProdAttiv[] cAttivs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMess;
        
        public GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse() {
        }
        
        public GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse(eStatus GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult, LicUtenteProdAttiv[] cAttivs, string csMess) {
            this.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult = GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult;
            this.cAttivs = cAttivs;
            this.csMess = csMess;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationsBySeriale", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetActivationsBySerialeRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csSeriale;
        
        public GetActivationsBySerialeRequest() {
        }
        
        public GetActivationsBySerialeRequest(string csSeriale) {
            this.csSeriale = csSeriale;
        }
    }
}
