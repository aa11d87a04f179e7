namespace LicUtility.LicService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum eStatus : int {
        SUCCESS = 0,
        OBJ_REQUIRED = 1,
        ERROR_DBNAME_REQUIRED = 2,
        ERROR_DBIP_REQUIRED = 3,
        ERROR_LOGIN_REQUIRED = 4,
        ERROR_PSW_REQUIRED = 5,
        ERROR_DB_CONNECTION = 6,
        NO_ITEM_FIND = 7,
        EXISTENT_ITEM = 8,
        ERROR_GENERATION_SERIAL_NUMBER = 9,
        INVALID_SERIAL_NUMBER = 10,
        INVALID_RECORDS = 11,
        INVALID_COD_CLIENTE = 12,
        STRING_REQUIRED = 13,
        GENERIC_ERROR = 14,
        EXISTENT_CLIENTE_PRODOTTO = 15,
        INVALID_ID = 16,
        COMMAND_REQUIRED = 17,
        PARAMETER_REQUIRED = 18,
        INVALID_COMMAND = 19,
        INVALID_PARAMETER = 20,
        INVALID_COD_PRODOTTO = 21,
        ERROR_CALC_LICENSE = 22,
        EXISTENT_SERIALE_PRODOTTO = 23,
        XPO_SESSION_REQUIRED = 24,
        EXISTENT_CLIENTE_EMAIL = 25,
        EXISTENT_CLIENTE_CCF = 26,
        EXISTENT_CLIENTE_PI = 27,
        ACCESS_DENIED = 28,
        ACTIVATION_OUT_OF_DATE = 29,
        KEY_EXIST = 30,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicUtility.LicService.ServiceSoap")]
    public interface ServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SaveLicenseToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.SaveLicenseToDbResponse SaveLicenseToDbAsync(LicUtility.LicService.SaveLicenseToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateLicenseToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.UpdateLicenseToDbResponse UpdateLicenseToDbAsync(LicUtility.LicService.UpdateLicenseToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CalcLicenza", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.CalcLicenzaResponse CalcLicenzaAsync(LicUtility.LicService.CalcLicenzaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetNumLicenzeAttive", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetNumLicenzeAttiveResponse GetNumLicenzeAttiveAsync(LicUtility.LicService.GetNumLicenzeAttiveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ExistLicenseByCodCliente_CodLicenza", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ExistLicenseByCodCliente_CodLicenzaResponse ExistLicenseByCodCliente_CodLicenzaAsync(LicUtility.LicService.ExistLicenseByCodCliente_CodLicenzaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ExistLicenseByCodCliente_CodAttivProdotto", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ExistLicenseByCodCliente_CodAttivProdottoResponse ExistLicenseByCodCliente_CodAttivProdottoAsync(LicUtility.LicService.ExistLicenseByCodCliente_CodAttivProdottoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicenByCodCliente_CodAttivProd", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicenByCodCliente_CodAttivProdResponse GetLicenByCodCliente_CodAttivProdAsync(LicUtility.LicService.GetLicenByCodCliente_CodAttivProdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicensesByCodExtCliente", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicensesByCodExtClienteResponse GetLicensesByCodExtClienteAsync(LicUtility.LicService.GetLicensesByCodExtClienteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ExecuteCommand", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ExecuteCommandResponse ExecuteCommandAsync(LicUtility.LicService.ExecuteCommandRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ExistActivationBySeriale_CodProdAttiv", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ExistActivationBySeriale_CodProdAttivResponse ExistActivationBySeriale_CodProdAttivAsync(LicUtility.LicService.ExistActivationBySeriale_CodProdAttivRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetActivationBySeriale_CodProdAttiv", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetActivationBySeriale_CodProdAttivResponse GetActivationBySeriale_CodProdAttivAsync(LicUtility.LicService.GetActivationBySeriale_CodProdAttivRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ActivateSerialeProdotto", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ActivateSerialeProdottoResponse ActivateSerialeProdottoAsync(LicUtility.LicService.ActivateSerialeProdottoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ActivateListSerialeProdotto", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.ActivateListSerialeProdottoResponse ActivateListSerialeProdottoAsync(LicUtility.LicService.ActivateListSerialeProdottoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicUtenteProdByCodProdAttiv", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicUtenteProdByCodProdAttivResponse GetLicUtenteProdByCodProdAttivAsync(LicUtility.LicService.GetLicUtenteProdByCodProdAttivRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicUtenteProdByCodProdAttivNoInfoProduct", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicUtenteProdByCodProdAttivNoInfoProductResponse GetLicUtenteProdByCodProdAttivNoInfoProductAsync(LicUtility.LicService.GetLicUtenteProdByCodProdAttivNoInfoProductRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicUtenteProdByCodProdAttiv_DataScadenzaFrom", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse GetLicUtenteProdByCodProdAttiv_DataScadenzaFromAsync(LicUtility.LicService.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetActivationsBySeriale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetActivationsBySerialeResponse GetActivationsBySerialeAsync(LicUtility.LicService.GetActivationsBySerialeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetActivationsBySeriale2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetActivationsBySeriale2Response GetActivationsBySeriale2Async(LicUtility.LicService.GetActivationsBySeriale2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDemoBySeriale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetDemoBySerialeResponse GetDemoBySerialeAsync(LicUtility.LicService.GetDemoBySerialeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetValidActiovationsByCodExtCliente_CodAttivProds", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetValidActiovationsByCodExtCliente_CodAttivProdsResponse GetValidActiovationsByCodExtCliente_CodAttivProdsAsync(LicUtility.LicService.GetValidActiovationsByCodExtCliente_CodAttivProdsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetCntProdotti", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetCntProdottiResponse GetCntProdottiAsync(LicUtility.LicService.GetCntProdottiRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetSumActivations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetSumActivationsResponse GetSumActivationsAsync(LicUtility.LicService.GetSumActivationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetSumActivationEmesse", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetSumActivationEmesseResponse GetSumActivationEmesseAsync(LicUtility.LicService.GetSumActivationEmesseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetCountLicensesGroupByProd", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetCountLicensesGroupByProdResponse GetCountLicensesGroupByProdAsync(LicUtility.LicService.GetCountLicensesGroupByProdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SaveLicHardKeyAttivToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.SaveLicHardKeyAttivToDbResponse SaveLicHardKeyAttivToDbAsync(LicUtility.LicService.SaveLicHardKeyAttivToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateLicHardKeyAttivToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.UpdateLicHardKeyAttivToDbResponse UpdateLicHardKeyAttivToDbAsync(LicUtility.LicService.UpdateLicHardKeyAttivToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyAsync(LicUtility.LicService.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SaveLicHardKeyToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.SaveLicHardKeyToDbResponse SaveLicHardKeyToDbAsync(LicUtility.LicService.SaveLicHardKeyToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateLicHardKeyToDb", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.UpdateLicHardKeyToDbResponse UpdateLicHardKeyToDbAsync(LicUtility.LicService.UpdateLicHardKeyToDbRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicHardKeyAttivByCodCliente", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetLicHardKeyAttivByCodClienteResponse GetLicHardKeyAttivByCodClienteAsync(LicUtility.LicService.GetLicHardKeyAttivByCodClienteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IsHardwareKeyActive", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.IsHardwareKeyActiveResponse IsHardwareKeyActiveAsync(LicUtility.LicService.IsHardwareKeyActiveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHardwareKeyCountActivations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MPBaseBusiness))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicCloneObj))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LicGroupByProdItemObj[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensionField[]))]
        LicUtility.LicService.GetHardwareKeyCountActivationsResponse GetHardwareKeyCountActivationsAsync(LicUtility.LicService.GetHardwareKeyCountActivationsRequest request);
    }
}
