namespace LicUtility.PelvaRia
{
    // Service contract of the product-catalogue (ERP) service, written from the operations that
    // PelvaRiaClient forwards to its channel: one operation per client method, same signature.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PelvaRia.IPelvaRia")]
    public interface IPelvaRia
    {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateAclToGroup", ReplyAction="http://tempuri.org/IPelvaRia/AssociateAclToGroupResponse")]
        StatuseStatus AssociateAclToGroup(System.Collections.Generic.List<MPAcl> cAcls, MPUserGroup cGroup, bool bDeleteOldItems, bool bEditCanExcecute);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateUsersToGroup", ReplyAction="http://tempuri.org/IPelvaRia/AssociateUsersToGroupResponse")]
        StatuseStatus AssociateUsersToGroup(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterUserGroup", ReplyAction="http://tempuri.org/IPelvaRia/RegisterUserGroupResponse")]
        void RegisterUserGroup(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateUsers", ReplyAction="http://tempuri.org/IPelvaRia/AssociateUsersResponse")]
        StatuseStatus AssociateUsers(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateUsersToGroup1", ReplyAction="http://tempuri.org/IPelvaRia/AssociateUsersToGroup1Response")]
        StatuseStatus AssociateUsersToGroup1(MPUserGroup cGroup, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetItemsByCriteria", ReplyAction="http://tempuri.org/IPelvaRia/GetItemsByCriteriaResponse")]
        StatuseStatus GetItemsByCriteria(out int nTotal, out System.Collections.Generic.List<object> cItems, string csCriteria, string csAssemblyQualifiedName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<int> nFrom, System.Nullable<int> nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetObjectById", ReplyAction="http://tempuri.org/IPelvaRia/GetObjectByIdResponse")]
        StatuseStatus GetObjectById(out object cResult, int nId, string csAssemblyQualifiedName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountItems", ReplyAction="http://tempuri.org/IPelvaRia/GetCountItemsResponse")]
        StatuseStatus GetCountItems(out int nCount, string csAssemblyQualifiedName, string csCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveParentsResponse")]
        StatuseStatus GetActivityRecursiveParents(out System.Collections.Generic.List<MPTask> cParents, int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents1", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents1Response")]
        StatuseStatus GetActivityRecursiveParents1(out System.Collections.Generic.List<MPTicket> cParents, int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents2", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents2Response")]
        StatuseStatus GetActivityRecursiveParents2(out System.Collections.Generic.List<MPActivity> cParents, int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents3", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveParents3Response")]
        StatuseStatus GetActivityRecursiveParents3(out System.Collections.Generic.List<MPJobOrder> cParents, int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveQuote1", ReplyAction="http://tempuri.org/IPelvaRia/SaveQuote1Response")]
        StatuseStatus SaveQuote1(ref MPQuote cQuote);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetXpoPersistentObjectTypeByDto", ReplyAction="http://tempuri.org/IPelvaRia/GetXpoPersistentObjectTypeByDtoResponse")]
        StatuseStatus GetXpoPersistentObjectTypeByDto(out MPPersistentObjectType cPersistentType, string csDtoNamespace);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountTask", ReplyAction="http://tempuri.org/IPelvaRia/GetCountTaskResponse")]
        StatuseStatus GetCountTask(out int nCount, MPSearchCriteriaTask cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoicesWithBalance", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoicesWithBalanceResponse")]
        StatuseStatus GetInvoicesWithBalance(out int nTotal, out System.Collections.Generic.List<MPInvoiceWithBalance> cInvoices, MPSearchCriteriaInvoiceWithBalance cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountAccountingJornRows", ReplyAction="http://tempuri.org/IPelvaRia/GetCountAccountingJornRowsResponse")]
        StatuseStatus GetCountAccountingJornRows(out int nCount, MPSearchCriteriaAccountingJornRow cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRows", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowsResponse")]
        StatuseStatus GetAccountingJornRows(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cItems, MPSearchCriteriaAccountingJornRow cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountAccountingPlans", ReplyAction="http://tempuri.org/IPelvaRia/GetCountAccountingPlansResponse")]
        StatuseStatus GetCountAccountingPlans(out int nCount, MPSearchCriteriaAccountingPlan cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlans2", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlans2Response")]
        StatuseStatus GetAccountingPlans2(out int nTotal, out System.Collections.Generic.List<MPAccountingPlan> cItems, MPSearchCriteriaAccountingPlan cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RemovePersonFromCategory", ReplyAction="http://tempuri.org/IPelvaRia/RemovePersonFromCategoryResponse")]
        StatuseStatus RemovePersonFromCategory(int nIdPerson, int nIdCategory);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccountingJornRows", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingJornRowsResponse")]
        StatuseStatus SaveAccountingJornRows(MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry1", ReplyAction="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry1Response")]
        StatuseStatus RegisterInvoiceAccountingJournalEntry1(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cInvoiceRows, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows, System.Collections.Generic.List<MPVatMovement> cVatMovements);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterPaymentAccountingJournalEntry1", ReplyAction="http://tempuri.org/IPelvaRia/RegisterPaymentAccountingJournalEntry1Response")]
        StatuseStatus RegisterPaymentAccountingJournalEntry1(MPPayment cPayment, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCrmPerson", ReplyAction="http://tempuri.org/IPelvaRia/SaveCrmPersonResponse")]
        StatuseStatus SaveCrmPerson(ref MPCrmPerson cPerson, bool bCheckDuplicate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductDownloadLink", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductDownloadLinkResponse")]
        StatuseStatus SaveProductDownloadLink(ref MPProductDownloadLink cProductDownloadLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProductDownloadLink", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProductDownloadLinkResponse")]
        StatuseStatus DeleteProductDownloadLink(out string csMess, int nIdProductDownloadLink, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountProductDownloadLinks", ReplyAction="http://tempuri.org/IPelvaRia/GetCountProductDownloadLinksResponse")]
        StatuseStatus GetCountProductDownloadLinks(out int nCount, MPSearchCriteriaProductDownloadLink cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductDownloadLinks", ReplyAction="http://tempuri.org/IPelvaRia/GetProductDownloadLinksResponse")]
        StatuseStatus GetProductDownloadLinks(out int nTotal, out System.Collections.Generic.List<MPProductDownloadLink> cProductDownloadLinks, MPSearchCriteriaProductDownloadLink cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductDownloadLinkBy", ReplyAction="http://tempuri.org/IPelvaRia/GetProductDownloadLinkByResponse")]
        StatuseStatus GetProductDownloadLinkBy(out int nTotal, out System.Collections.Generic.List<MPProductDownloadLink> cItems, int nIdProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLinkDownload", ReplyAction="http://tempuri.org/IPelvaRia/GetLinkDownloadResponse")]
        StatuseStatus GetLinkDownload(out string csLink, int nIdProd, System.DateTime cEndDate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLinkDownload1", ReplyAction="http://tempuri.org/IPelvaRia/GetLinkDownload1Response")]
        StatuseStatus GetLinkDownload1(out string csLink, System.Collections.Generic.List<MPProductDownloadLink> cLinks, System.DateTime cEndDate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCrmPersonById", ReplyAction="http://tempuri.org/IPelvaRia/GetCrmPersonByIdResponse")]
        StatuseStatus GetCrmPersonById(out MPCrmPerson cPerson, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCrmPersonById1", ReplyAction="http://tempuri.org/IPelvaRia/GetCrmPersonById1Response")]
        StatuseStatus GetCrmPersonById1(out MPCrmPerson cPerson, int nId, bool bRetrieveExtensionFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCrmPersonByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetCrmPersonByPersonResponse")]
        StatuseStatus GetCrmPersonByPerson(out MPCrmPerson cCrmPerson, int nIdPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCrmPersonByPerson1", ReplyAction="http://tempuri.org/IPelvaRia/GetCrmPersonByPerson1Response")]
        StatuseStatus GetCrmPersonByPerson1(out MPCrmPerson cCrmPerson, int nIdPerson, bool bRetrieveExtensionFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextProductCodeByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetNextProductCodeByCompanyResponse")]
        StatuseStatus GetNextProductCodeByCompany(out string csProductCode, int nIdCompany, string csPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveOrder", ReplyAction="http://tempuri.org/IPelvaRia/SaveOrderResponse")]
        StatuseStatus SaveOrder(MPOrder cOrder, System.Collections.Generic.List<MPOrderRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonByLoginPassword", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonByLoginPasswordResponse")]
        StatuseStatus GetPersonByLoginPassword(out MPPerson cPerson, string csLogin, string csPsw);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateLoginPswByEmail", ReplyAction="http://tempuri.org/IPelvaRia/CreateLoginPswByEmailResponse")]
        StatuseStatus CreateLoginPswByEmail(out string csLogin, out string csPsw, string csEmail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetItemsByCriteria1", ReplyAction="http://tempuri.org/IPelvaRia/GetItemsByCriteria1Response")]
        StatuseStatus GetItemsByCriteria1(out System.Collections.Generic.List<object> cItems, string csCriteria, string csAssemblyQualifiedName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<int> nFrom, System.Nullable<int> nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCrmConfiguration", ReplyAction="http://tempuri.org/IPelvaRia/SaveCrmConfigurationResponse")]
        StatuseStatus SaveCrmConfiguration(MPCrmConfiguration cCrmConfiguration);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCrmConfiguration", ReplyAction="http://tempuri.org/IPelvaRia/GetCrmConfigurationResponse")]
        StatuseStatus GetCrmConfiguration(out MPCrmConfiguration cCrmConfiguration, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistCrmConfiguration", ReplyAction="http://tempuri.org/IPelvaRia/ExistCrmConfigurationResponse")]
        StatuseStatus ExistCrmConfiguration(out bool bExist, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountCrmConfigurations", ReplyAction="http://tempuri.org/IPelvaRia/GetCountCrmConfigurationsResponse")]
        StatuseStatus GetCountCrmConfigurations(out int nCount, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountUsers", ReplyAction="http://tempuri.org/IPelvaRia/GetCountUsersResponse")]
        StatuseStatus GetCountUsers(out int nCount, MPSearchCriteriaUser cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateToCategories4", ReplyAction="http://tempuri.org/IPelvaRia/AssociateToCategories4Response")]
        StatuseStatus AssociateToCategories4(MPProduct cProduct, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCategoriesByProduct", ReplyAction="http://tempuri.org/IPelvaRia/GetCategoriesByProductResponse")]
        StatuseStatus GetCategoriesByProduct(out System.Collections.Generic.List<MPCategory> cCategories, int nIdProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCategory_ActivityBy", ReplyAction="http://tempuri.org/IPelvaRia/GetCategory_ActivityByResponse")]
        StatuseStatus GetCategory_ActivityBy(out System.Collections.Generic.List<MPKeyValuePairOfMPCategoryMPActivityktKu2Poa> cItems, System.Nullable<int> nIdCategory, System.Nullable<int> nIdPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/FactoryAccountingJornRowByCausal", ReplyAction="http://tempuri.org/IPelvaRia/FactoryAccountingJornRowByCausalResponse")]
        StatuseStatus FactoryAccountingJornRowByCausal(out System.Collections.Generic.List<MPAccountingJornRow> cRows, MPAccountingJournalEntry cEntry, MPAccountingCausal cCausal, double dTaxable, double dVat, double dTotal, double dWithholding);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AddEmailToBlackList", ReplyAction="http://tempuri.org/IPelvaRia/AddEmailToBlackListResponse")]
        StatuseStatus AddEmailToBlackList(string csEmail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExecuteCommand", ReplyAction="http://tempuri.org/IPelvaRia/ExecuteCommandResponse")]
        StatuseStatus ExecuteCommand(string csCommand, System.Collections.Generic.List<ParameterField> cParameters);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonBySerialCode", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonBySerialCodeResponse")]
        StatuseStatus GetPersonBySerialCode(out MPPerson cPerson, string csSerial);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtRowById", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtRowByIdResponse")]
        StatuseStatus GetDdtRowById(out MPDdtRow cDdtRow, int nIdRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/EncodeStringAsMd5", ReplyAction="http://tempuri.org/IPelvaRia/EncodeStringAsMd5Response")]
        string EncodeStringAsMd5(string csValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivities1", ReplyAction="http://tempuri.org/IPelvaRia/GetActivities1Response")]
        StatuseStatus GetActivities1(out System.Collections.Generic.List<MPActivity> cActivities, MPSearchCriteriaActivity cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaxRevision", ReplyAction="http://tempuri.org/IPelvaRia/GetMaxRevisionResponse")]
        StatuseStatus GetMaxRevision(out int nReview, MPSearchCriteriaAttachment cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivities3", ReplyAction="http://tempuri.org/IPelvaRia/GetActivities3Response")]
        StatuseStatus GetActivities3(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cInvoiceRows, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCompanyParam", ReplyAction="http://tempuri.org/IPelvaRia/SaveCompanyParamResponse")]
        StatuseStatus SaveCompanyParam(ref MPCompanyParam cParam);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanyParamByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetCompanyParamByCompanyResponse")]
        MPCompanyParam GetCompanyParamByCompany(int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateSuppliersToProduct2", ReplyAction="http://tempuri.org/IPelvaRia/AssociateSuppliersToProduct2Response")]
        StatuseStatus AssociateSuppliersToProduct2(int nIdNation, System.Collections.Generic.List<SupplierProductWithPrice> cItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GenerateQuotePdf", ReplyAction="http://tempuri.org/IPelvaRia/GenerateQuotePdfResponse")]
        byte[] GenerateQuotePdf(out string csSuggestedFileName, int nIdQuote, int nIdNation, int nIdCompany, bool bTitlePage, bool bEndPage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveBom", ReplyAction="http://tempuri.org/IPelvaRia/SaveBomResponse")]
        StatuseStatus SaveBom(ref MPBillOfMaterial cBom);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountProducts", ReplyAction="http://tempuri.org/IPelvaRia/GetCountProductsResponse")]
        StatuseStatus GetCountProducts(out int nCount, MPSearchCriteriaProduct cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteBom", ReplyAction="http://tempuri.org/IPelvaRia/DeleteBomResponse")]
        StatuseStatus DeleteBom(out string csMess, int nIdBom, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetBomById", ReplyAction="http://tempuri.org/IPelvaRia/GetBomByIdResponse")]
        StatuseStatus GetBomById(out MPBillOfMaterial cBom, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetBoms", ReplyAction="http://tempuri.org/IPelvaRia/GetBomsResponse")]
        StatuseStatus GetBoms(out int nTotal, out System.Collections.Generic.List<MPBillOfMaterial> cBoms, MPSearchCriteriaBillOfMaterial cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountBoms", ReplyAction="http://tempuri.org/IPelvaRia/GetCountBomsResponse")]
        StatuseStatus GetCountBoms(out int nCount, MPSearchCriteriaBillOfMaterial cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetBomsByMaster", ReplyAction="http://tempuri.org/IPelvaRia/GetBomsByMasterResponse")]
        StatuseStatus GetBomsByMaster(out int nTotal, out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId, XpoUtilityColumnOrder cColmOrder, string csOrderColm);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetBomsRecursiveByMaster", ReplyAction="http://tempuri.org/IPelvaRia/GetBomsRecursiveByMasterResponse")]
        StatuseStatus GetBomsRecursiveByMaster(out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPartOfMaterialByMaster", ReplyAction="http://tempuri.org/IPelvaRia/GetPartOfMaterialByMasterResponse")]
        StatuseStatus GetPartOfMaterialByMaster(out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetExpiredDatePaymentByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/GetExpiredDatePaymentByInvoiceResponse")]
        System.Nullable<System.DateTime> GetExpiredDatePaymentByInvoice(MPInvoice cInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRootInvoiceActivity", ReplyAction="http://tempuri.org/IPelvaRia/GetRootInvoiceActivityResponse")]
        MPActivity GetRootInvoiceActivity(int nIdInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SendInvoiceToEProviderAndSaveActivity", ReplyAction="http://tempuri.org/IPelvaRia/SendInvoiceToEProviderAndSaveActivityResponse")]
        StatuseStatus SendInvoiceToEProviderAndSaveActivity(out byte[] cSendedFile, out string csSendedFileName, out string csMessage, int nIdInvoice, int nIdCompany, bool bReplaceTrasmittenteWithProvider, bool bInsertTerzoIntermediario, bool bVisibleBankPaymentInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetGeoNationByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetGeoNationByCodeResponse")]
        StatuseStatus GetGeoNationByCode(out MPGeoNation cNation, string csIso2Code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInvoiceCost", ReplyAction="http://tempuri.org/IPelvaRia/SaveInvoiceCostResponse")]
        StatuseStatus SaveInvoiceCost(ref MPInvoiceCost cInvoiceCost);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceCostByNationCode", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceCostByNationCodeResponse")]
        StatuseStatus GetInvoiceCostByNationCode(out System.Collections.Generic.List<MPInvoiceCost> cInvoiceCosts, System.Nullable<MPDefinitioneState> eState, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceCostById", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceCostByIdResponse")]
        StatuseStatus GetInvoiceCostById(out MPInvoiceCost cInvoiceCost, int nIdInvoiceCost);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInvoiceCost", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInvoiceCostResponse")]
        StatuseStatus DeleteInvoiceCost(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistInvoiceCost", ReplyAction="http://tempuri.org/IPelvaRia/ExistInvoiceCostResponse")]
        bool ExistInvoiceCost(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceCostByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceCostByCodeResponse")]
        StatuseStatus GetInvoiceCostByCode(out MPInvoiceCost cInvoiceCost, System.Nullable<MPDefinitioneState> eState, string csCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUserByToken", ReplyAction="http://tempuri.org/IPelvaRia/GetUserByTokenResponse")]
        StatuseStatus GetUserByToken(out MPUser cUser, string csToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonByToken", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonByTokenResponse")]
        StatuseStatus GetPersonByToken(out MPPerson cPerson, string csToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTasksBySearchCriteria", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTasksBySearchCriteriaResponse")]
        StatuseStatus DeleteTasksBySearchCriteria(out string csMess, out int nDeletedRecords, MPSearchCriteriaTask cSearchCriteria, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountTicketPersonExtension", ReplyAction="http://tempuri.org/IPelvaRia/GetCountTicketPersonExtensionResponse")]
        StatuseStatus GetCountTicketPersonExtension(out int nCount, MPSearchCriteriaTicketPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTicketPersonExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetTicketPersonExtensionsResponse")]
        StatuseStatus GetTicketPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPTicketPersonExtension> cTickets, MPSearchCriteriaTicketPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonDenomination", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonDenominationResponse")]
        StatuseStatus GetPersonDenomination(out string csDenomination, int nIdPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePayment", ReplyAction="http://tempuri.org/IPelvaRia/SavePaymentResponse")]
        StatuseStatus SavePayment(ref MPPayment cPayment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeletePayment", ReplyAction="http://tempuri.org/IPelvaRia/DeletePaymentResponse")]
        StatuseStatus DeletePayment(out string csMess, int nIdPayment, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountPayments", ReplyAction="http://tempuri.org/IPelvaRia/GetCountPaymentsResponse")]
        StatuseStatus GetCountPayments(out int nCount, MPSearchCriteriaPayment cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPayments", ReplyAction="http://tempuri.org/IPelvaRia/GetPaymentsResponse")]
        StatuseStatus GetPayments(out int nTotal, out System.Collections.Generic.List<MPPayment> cPayments, MPSearchCriteriaPayment cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterPaymentAccountingJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/RegisterPaymentAccountingJournalEntryResponse")]
        StatuseStatus RegisterPaymentAccountingJournalEntry(ref MPPayment cPayment, int nIdCompany, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPaymentById", ReplyAction="http://tempuri.org/IPelvaRia/GetPaymentByIdResponse")]
        StatuseStatus GetPaymentById(out MPPayment cPayment, int nIdPayment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveVatMovement", ReplyAction="http://tempuri.org/IPelvaRia/SaveVatMovementResponse")]
        StatuseStatus SaveVatMovement(ref MPVatMovement cVatMovement);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteVatMovement", ReplyAction="http://tempuri.org/IPelvaRia/DeleteVatMovementResponse")]
        StatuseStatus DeleteVatMovement(out string csMess, int nIdVatMovement, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetVatMovements", ReplyAction="http://tempuri.org/IPelvaRia/GetVatMovementsResponse")]
        StatuseStatus GetVatMovements(out int nTotal, out System.Collections.Generic.List<MPVatMovement> cVatMovements, MPSearchCriteriaVatMovement cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountVatMovements", ReplyAction="http://tempuri.org/IPelvaRia/GetCountVatMovementsResponse")]
        StatuseStatus GetCountVatMovements(out int nCount, MPSearchCriteriaVatMovement cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetVatMovementBy", ReplyAction="http://tempuri.org/IPelvaRia/GetVatMovementByResponse")]
        StatuseStatus GetVatMovementBy(out MPVatMovement cVatMovement, int nVatId, int nIdAccountingJournalEntry);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/UpdateUser", ReplyAction="http://tempuri.org/IPelvaRia/UpdateUserResponse")]
        StatuseStatus UpdateUser(ref MPUser cUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDdt", ReplyAction="http://tempuri.org/IPelvaRia/SaveDdtResponse")]
        StatuseStatus SaveDdt(ref MPDdt cDdt, System.Collections.Generic.List<MPDdtRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDdt", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDdtResponse")]
        StatuseStatus DeleteDdt(out string csMess, int nIdDdt, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdts", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtsResponse")]
        StatuseStatus GetDdts(out int nTotal, out System.Collections.Generic.List<MPDdt> cDdts, MPSearchCriteriaDdt cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextDdtNumberByYear", ReplyAction="http://tempuri.org/IPelvaRia/GetNextDdtNumberByYearResponse")]
        StatuseStatus GetNextDdtNumberByYear(out int nNumber, int nIdCompany, string csCodeNumber, MPDdt.eTypeDdt eType, int nYear);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDdtRows", ReplyAction="http://tempuri.org/IPelvaRia/SaveDdtRowsResponse")]
        StatuseStatus SaveDdtRows(System.Collections.Generic.List<MPDdtRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDdtRow", ReplyAction="http://tempuri.org/IPelvaRia/SaveDdtRowResponse")]
        StatuseStatus SaveDdtRow(ref MPDdtRow cRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtRows", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtRowsResponse")]
        StatuseStatus GetDdtRows(out int nTotal, out System.Collections.Generic.List<MPDdtRow> cRows, MPSearchCriteriaDdtRow cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDdtRowByDdt", ReplyAction="http://tempuri.org/IPelvaRia/SaveDdtRowByDdtResponse")]
        StatuseStatus SaveDdtRowByDdt(MPDdt cDdt, System.Collections.Generic.List<MPDdtRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDdtRow", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDdtRowResponse")]
        StatuseStatus DeleteDdtRow(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDdtRowByDdt", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDdtRowByDdtResponse")]
        StatuseStatus DeleteDdtRowByDdt(out string csMess, int nIdDdt, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtRowByType", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtRowByTypeResponse")]
        StatuseStatus GetDdtRowByType(out System.Collections.Generic.List<MPDdtRow> cBomRows, int nIdDdt);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtRowChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtRowChildrensByParentResponse")]
        StatuseStatus GetDdtRowChildrensByParent(out System.Collections.Generic.List<MPDdtRow> cChildrens, int nIdDdtRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtRowRecursiveChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtRowRecursiveChildrensByParentResponse")]
        StatuseStatus GetDdtRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPDdtRow> cChildrens, int nIdRowParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DdtRowHasChildren", ReplyAction="http://tempuri.org/IPelvaRia/DdtRowHasChildrenResponse")]
        bool DdtRowHasChildren(int nIdDdtRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDdtRowChildrens", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDdtRowChildrensResponse")]
        StatuseStatus DeleteDdtRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInvoice1", ReplyAction="http://tempuri.org/IPelvaRia/SaveInvoice1Response")]
        StatuseStatus SaveInvoice1(ref MPInvoice cInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDdtById", ReplyAction="http://tempuri.org/IPelvaRia/GetDdtByIdResponse")]
        StatuseStatus GetDdtById(out MPDdt cDdt, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCausalTransport", ReplyAction="http://tempuri.org/IPelvaRia/SaveCausalTransportResponse")]
        StatuseStatus SaveCausalTransport(ref MPCausalTransport cCausalTransport);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteCausalTransport", ReplyAction="http://tempuri.org/IPelvaRia/DeleteCausalTransportResponse")]
        StatuseStatus DeleteCausalTransport(out string csMess, int nIdCausalTransport, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountCausalTransports", ReplyAction="http://tempuri.org/IPelvaRia/GetCountCausalTransportsResponse")]
        StatuseStatus GetCountCausalTransports(out int nCount, MPSearchCriteriaCausalTransport cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCausalTransports", ReplyAction="http://tempuri.org/IPelvaRia/GetCausalTransportsResponse")]
        StatuseStatus GetCausalTransports(out int nTotal, out System.Collections.Generic.List<MPCausalTransport> cCausalTransports, MPSearchCriteriaCausalTransport cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveShippingType", ReplyAction="http://tempuri.org/IPelvaRia/SaveShippingTypeResponse")]
        StatuseStatus SaveShippingType(ref MPShippingType cShippingType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteShippingType", ReplyAction="http://tempuri.org/IPelvaRia/DeleteShippingTypeResponse")]
        StatuseStatus DeleteShippingType(out string csMess, int nIdShippingType, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountShippingTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetCountShippingTypesResponse")]
        StatuseStatus GetCountShippingTypes(out int nCount, MPSearchCriteriaShippingType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetShippingTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetShippingTypesResponse")]
        StatuseStatus GetShippingTypes(out int nTotal, out System.Collections.Generic.List<MPShippingType> cShippingTypes, MPSearchCriteriaShippingType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDdt1", ReplyAction="http://tempuri.org/IPelvaRia/SaveDdt1Response")]
        StatuseStatus SaveDdt1(ref MPDdt cDdt);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/InitExtendedFieldsByType", ReplyAction="http://tempuri.org/IPelvaRia/InitExtendedFieldsByTypeResponse")]
        StatuseStatus InitExtendedFieldsByType(out int nCreatedFields, System.Collections.Generic.List<TablesExtentionField> cFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTicketById", ReplyAction="http://tempuri.org/IPelvaRia/GetTicketByIdResponse")]
        StatuseStatus GetTicketById(out MPTicket cTicket, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaintenanceById", ReplyAction="http://tempuri.org/IPelvaRia/GetMaintenanceByIdResponse")]
        StatuseStatus GetMaintenanceById(out MPMaintenance cMaintenance, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDbVersion", ReplyAction="http://tempuri.org/IPelvaRia/SaveDbVersionResponse")]
        StatuseStatus SaveDbVersion(ref MPDbVersion cEntity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDbVersion", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDbVersionResponse")]
        StatuseStatus DeleteDbVersion(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountDbVersions", ReplyAction="http://tempuri.org/IPelvaRia/GetCountDbVersionsResponse")]
        StatuseStatus GetCountDbVersions(out int nCount, MPSearchCriteriaDbVersion cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDbVersion", ReplyAction="http://tempuri.org/IPelvaRia/GetDbVersionResponse")]
        StatuseStatus GetDbVersion(out MPDbVersion cDbVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren", ReplyAction="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildrenResponse")]
        StatuseStatus RetrieveActivityParentsByChildren(out System.Collections.Generic.List<MPTicket> cParents, MPTicket cChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityParentsByChildrenResponse")]
        StatuseStatus GetActivityParentsByChildren(out System.Collections.Generic.List<MPTicket> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityChildrensByParentResponse")]
        StatuseStatus GetActivityChildrensByParent(out System.Collections.Generic.List<MPTicket> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParentResponse")]
        StatuseStatus GetActivityRecursiveChildrensByParent(out System.Collections.Generic.List<MPTicket> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/TicketHasChildrens", ReplyAction="http://tempuri.org/IPelvaRia/TicketHasChildrensResponse")]
        bool TicketHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren1", ReplyAction="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren1Response")]
        StatuseStatus RetrieveActivityParentsByChildren1(out System.Collections.Generic.List<MPTask> cParents, MPTask cChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren1", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren1Response")]
        StatuseStatus GetActivityParentsByChildren1(out System.Collections.Generic.List<MPTask> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent1", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent1Response")]
        StatuseStatus GetActivityChildrensByParent1(out System.Collections.Generic.List<MPTask> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent1", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent1Response")]
        StatuseStatus GetActivityRecursiveChildrensByParent1(out System.Collections.Generic.List<MPTask> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/TaskHasChildrens", ReplyAction="http://tempuri.org/IPelvaRia/TaskHasChildrensResponse")]
        bool TaskHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/JobOrderHasChildrens", ReplyAction="http://tempuri.org/IPelvaRia/JobOrderHasChildrensResponse")]
        bool JobOrderHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren2", ReplyAction="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren2Response")]
        StatuseStatus RetrieveActivityParentsByChildren2(out System.Collections.Generic.List<MPJobOrder> cParents, MPJobOrder cChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren2", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren2Response")]
        StatuseStatus GetActivityParentsByChildren2(out System.Collections.Generic.List<MPJobOrder> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent2", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent2Response")]
        StatuseStatus GetActivityChildrensByParent2(out System.Collections.Generic.List<MPJobOrder> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent2", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent2Response")]
        StatuseStatus GetActivityRecursiveChildrensByParent2(out System.Collections.Generic.List<MPJobOrder> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ActivityHasChildrens", ReplyAction="http://tempuri.org/IPelvaRia/ActivityHasChildrensResponse")]
        bool ActivityHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren3", ReplyAction="http://tempuri.org/IPelvaRia/RetrieveActivityParentsByChildren3Response")]
        StatuseStatus RetrieveActivityParentsByChildren3(out System.Collections.Generic.List<MPActivity> cParents, MPActivity cChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren3", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityParentsByChildren3Response")]
        StatuseStatus GetActivityParentsByChildren3(out System.Collections.Generic.List<MPActivity> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent3", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityChildrensByParent3Response")]
        StatuseStatus GetActivityChildrensByParent3(out System.Collections.Generic.List<MPActivity> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent3", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityRecursiveChildrensByParent3Response")]
        StatuseStatus GetActivityRecursiveChildrensByParent3(out System.Collections.Generic.List<MPActivity> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo", ReplyAction="http://tempuri.org/IPelvaRia/GetRelatedObjectInfoResponse")]
        StatuseStatus GetRelatedObjectInfo(out MPTicket cBaseBusiness, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo1", ReplyAction="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo1Response")]
        StatuseStatus GetRelatedObjectInfo1(out MPTask cBaseBusiness, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo2", ReplyAction="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo2Response")]
        StatuseStatus GetRelatedObjectInfo2(out MPJobOrder cBaseBusiness, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo3", ReplyAction="http://tempuri.org/IPelvaRia/GetRelatedObjectInfo3Response")]
        StatuseStatus GetRelatedObjectInfo3(out MPActivity cBaseBusiness, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateToCategories", ReplyAction="http://tempuri.org/IPelvaRia/AssociateToCategoriesResponse")]
        StatuseStatus AssociateToCategories(MPActivity cActivity, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateToCategories1", ReplyAction="http://tempuri.org/IPelvaRia/AssociateToCategories1Response")]
        StatuseStatus AssociateToCategories1(MPJobOrder cJobOrder, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateToCategories2", ReplyAction="http://tempuri.org/IPelvaRia/AssociateToCategories2Response")]
        StatuseStatus AssociateToCategories2(MPTicket cTicket, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateToCategories3", ReplyAction="http://tempuri.org/IPelvaRia/AssociateToCategories3Response")]
        StatuseStatus AssociateToCategories3(MPTask cTask, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCategories", ReplyAction="http://tempuri.org/IPelvaRia/GetCategoriesResponse")]
        StatuseStatus GetCategories(out int nTotal, out System.Collections.Generic.List<MPCategory> cCategories, MPSearchCriteriaCategory cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCategoriesByActivity", ReplyAction="http://tempuri.org/IPelvaRia/GetCategoriesByActivityResponse")]
        StatuseStatus GetCategoriesByActivity(out System.Collections.Generic.List<MPCategory> cCategories, int nIdBaseActivity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RemoveUserFromGroups", ReplyAction="http://tempuri.org/IPelvaRia/RemoveUserFromGroupsResponse")]
        StatuseStatus RemoveUserFromGroups(int nIdUser, System.Collections.Generic.List<int> cIdGroups);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAcls", ReplyAction="http://tempuri.org/IPelvaRia/GetAclsResponse")]
        StatuseStatus GetAcls(out int nTotal, out System.Collections.Generic.List<MPAcl> cAcls, MPSearchCriteriaAcl cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountAcls", ReplyAction="http://tempuri.org/IPelvaRia/GetCountAclsResponse")]
        StatuseStatus GetCountAcls(out int nCount, MPSearchCriteriaAcl cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/InitializePermission", ReplyAction="http://tempuri.org/IPelvaRia/InitializePermissionResponse")]
        void InitializePermission(MPPermission cPermission, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAdminUsers", ReplyAction="http://tempuri.org/IPelvaRia/GetAdminUsersResponse")]
        StatuseStatus GetAdminUsers(out int nTotal, out System.Collections.Generic.List<MPUser> cUsers);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAclBy", ReplyAction="http://tempuri.org/IPelvaRia/GetAclByResponse")]
        StatuseStatus GetAclBy(out MPAcl cAcl, int nIdUserGroup, string csVerb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountInstallations", ReplyAction="http://tempuri.org/IPelvaRia/GetCountInstallationsResponse")]
        StatuseStatus GetCountInstallations(out int nCount, MPSearchCriteriaInstallation cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstallations", ReplyAction="http://tempuri.org/IPelvaRia/GetInstallationsResponse")]
        StatuseStatus GetInstallations(out int nTotal, out System.Collections.Generic.List<MPInstallation> cInstallations, MPSearchCriteriaInstallation cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstallationById", ReplyAction="http://tempuri.org/IPelvaRia/GetInstallationByIdResponse")]
        StatuseStatus GetInstallationById(out MPInstallation cInstallation, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAssociatedCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/GetAssociatedCostCenterResponse")]
        StatuseStatus GetAssociatedCostCenter(out MPCostCenter cCostCenter, int nIdInstallation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInstallationPicture", ReplyAction="http://tempuri.org/IPelvaRia/SaveInstallationPictureResponse")]
        StatuseStatus SaveInstallationPicture(int nIdInstallation, byte[] cPicture);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstallationPicture", ReplyAction="http://tempuri.org/IPelvaRia/GetInstallationPictureResponse")]
        StatuseStatus GetInstallationPicture(out byte[] cPicture, int nIdInstallation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInstallmentPlant", ReplyAction="http://tempuri.org/IPelvaRia/SaveInstallmentPlantResponse")]
        StatuseStatus SaveInstallmentPlant(ref MPInstallationPlant cInstallationPlant);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInstallationPlant", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInstallationPlantResponse")]
        StatuseStatus DeleteInstallationPlant(out string csMess, int nIdInstallationPlant, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstalaltionPlants", ReplyAction="http://tempuri.org/IPelvaRia/GetInstalaltionPlantsResponse")]
        StatuseStatus GetInstalaltionPlants(out int nTotal, out System.Collections.Generic.List<MPInstallationPlant> cPlants, MPSearchCriteriaInstallationPlant cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstallationPlantById", ReplyAction="http://tempuri.org/IPelvaRia/GetInstallationPlantByIdResponse")]
        StatuseStatus GetInstallationPlantById(out MPInstallationPlant cPlant, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveJobOrder", ReplyAction="http://tempuri.org/IPelvaRia/SaveJobOrderResponse")]
        StatuseStatus SaveJobOrder(ref MPJobOrder cJobOrder, bool bGenerateProtocol);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteJobOrder", ReplyAction="http://tempuri.org/IPelvaRia/DeleteJobOrderResponse")]
        StatuseStatus DeleteJobOrder(out string csMess, int nIdJobOrder, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetJobOrders", ReplyAction="http://tempuri.org/IPelvaRia/GetJobOrdersResponse")]
        StatuseStatus GetJobOrders(out int nTotal, out System.Collections.Generic.List<MPJobOrder> cJobOrders, MPSearchCriteriaJobOrder cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetJobOrderbyId", ReplyAction="http://tempuri.org/IPelvaRia/GetJobOrderbyIdResponse")]
        StatuseStatus GetJobOrderbyId(out MPJobOrder cJobOrder, int nIdJobOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveJobOrders", ReplyAction="http://tempuri.org/IPelvaRia/SaveJobOrdersResponse")]
        StatuseStatus SaveJobOrders(ref System.Collections.Generic.List<MPJobOrder> cJobOrders, bool bGenerateProtocol, bool bCheckDuplicate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextJobOrderProtocolNumber", ReplyAction="http://tempuri.org/IPelvaRia/GetNextJobOrderProtocolNumberResponse")]
        StatuseStatus GetNextJobOrderProtocolNumber(out string csProtocolNumber, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAttachment", ReplyAction="http://tempuri.org/IPelvaRia/SaveAttachmentResponse")]
        StatuseStatus SaveAttachment(ref MPAttachment cAttachment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAttachment", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAttachmentResponse")]
        StatuseStatus DeleteAttachment(out string csMess, int nIdAttachment, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountAttachments", ReplyAction="http://tempuri.org/IPelvaRia/GetCountAttachmentsResponse")]
        StatuseStatus GetCountAttachments(out int nCount, MPSearchCriteriaAttachment cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAttachments", ReplyAction="http://tempuri.org/IPelvaRia/GetAttachmentsResponse")]
        StatuseStatus GetAttachments(out int nTotal, out System.Collections.Generic.List<MPAttachment> cAttachments, MPSearchCriteriaAttachment cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAttachmentContent", ReplyAction="http://tempuri.org/IPelvaRia/SaveAttachmentContentResponse")]
        StatuseStatus SaveAttachmentContent(int nIdAttachment, byte[] cContent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAttachmentContent", ReplyAction="http://tempuri.org/IPelvaRia/GetAttachmentContentResponse")]
        StatuseStatus GetAttachmentContent(out byte[] cContent, int nIdAttachment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAttachmentTypology", ReplyAction="http://tempuri.org/IPelvaRia/SaveAttachmentTypologyResponse")]
        StatuseStatus SaveAttachmentTypology(ref MPAttachmentTypology cTypology);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAttachmentTypology", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAttachmentTypologyResponse")]
        StatuseStatus DeleteAttachmentTypology(out string csMess, int nIdAttachmentTypology, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAttachTypologyByName", ReplyAction="http://tempuri.org/IPelvaRia/GetAttachTypologyByNameResponse")]
        StatuseStatus GetAttachTypologyByName(out MPAttachmentTypology cTypology, string csName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAttachmentTypologies", ReplyAction="http://tempuri.org/IPelvaRia/GetAttachmentTypologiesResponse")]
        StatuseStatus GetAttachmentTypologies(out System.Collections.Generic.List<MPAttachmentTypology> cTypologies, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistAttachmentTypology", ReplyAction="http://tempuri.org/IPelvaRia/ExistAttachmentTypologyResponse")]
        bool ExistAttachmentTypology();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateDefaultAttachTypology", ReplyAction="http://tempuri.org/IPelvaRia/CreateDefaultAttachTypologyResponse")]
        StatuseStatus CreateDefaultAttachTypology();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultAttachTypology", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultAttachTypologyResponse")]
        StatuseStatus GetDefaultAttachTypology(out MPAttachmentTypology cDefaultTypology);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAttachTypologyById", ReplyAction="http://tempuri.org/IPelvaRia/GetAttachTypologyByIdResponse")]
        StatuseStatus GetAttachTypologyById(out MPAttachmentTypology cTypology, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetJobOrdersExtension", ReplyAction="http://tempuri.org/IPelvaRia/GetJobOrdersExtensionResponse")]
        StatuseStatus GetJobOrdersExtension(out int nTotal, out System.Collections.Generic.List<MPJobOrderExtension> cJobOrders, MPSearchCriteriaJobOrderExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaintenanceExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetMaintenanceExtensionsResponse")]
        StatuseStatus GetMaintenanceExtensions(out int nTotal, out System.Collections.Generic.List<MPMaintenanceExtension> cMaintenances, MPSearchCriteriaMaintenanceExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextMaintainanceProtocolNumber", ReplyAction="http://tempuri.org/IPelvaRia/GetNextMaintainanceProtocolNumberResponse")]
        StatuseStatus GetNextMaintainanceProtocolNumber(out string csProtocolNumber, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCheckListMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/SaveCheckListMaintenanceResponse")]
        StatuseStatus SaveCheckListMaintenance(ref MPCheckListMaintenance cCheckList);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteCheckListMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/DeleteCheckListMaintenanceResponse")]
        StatuseStatus DeleteCheckListMaintenance(out string csMess, int nIdCheckList, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountCheckListMaintenances", ReplyAction="http://tempuri.org/IPelvaRia/GetCountCheckListMaintenancesResponse")]
        StatuseStatus GetCountCheckListMaintenances(out int nCount, MPSearchCriteriaCheckListMaintenance cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCheckListMaintenances", ReplyAction="http://tempuri.org/IPelvaRia/GetCheckListMaintenancesResponse")]
        StatuseStatus GetCheckListMaintenances(out int nTotal, out System.Collections.Generic.List<MPCheckListMaintenance> cCheckListMaintenances, MPSearchCriteriaCheckListMaintenance cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateCheckListToJobOrder", ReplyAction="http://tempuri.org/IPelvaRia/AssociateCheckListToJobOrderResponse")]
        StatuseStatus AssociateCheckListToJobOrder(System.Collections.Generic.List<MPJobOrder> cJobOrders, bool bGenerateProtocol, System.Collections.Generic.List<MPCheckListMaintenance> cCheckLists, bool bCheckJobOrderDuplicate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateCheckListToInstallationPlant", ReplyAction="http://tempuri.org/IPelvaRia/AssociateCheckListToInstallationPlantResponse")]
        StatuseStatus AssociateCheckListToInstallationPlant(System.Collections.Generic.List<MPInstallationPlant> cInstallationPlants, System.Collections.Generic.List<MPCheckListMaintenance> cCheckLists);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountInstallationChildren", ReplyAction="http://tempuri.org/IPelvaRia/GetCountInstallationChildrenResponse")]
        int GetCountInstallationChildren(int nIdParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/HasInstallationChildren", ReplyAction="http://tempuri.org/IPelvaRia/HasInstallationChildrenResponse")]
        bool HasInstallationChildren(int nIdParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/GetCountCostCenterResponse")]
        StatuseStatus GetCountCostCenter(out int nCount, MPSearchCriteriaCostCenter cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenterRecursiveParents", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterRecursiveParentsResponse")]
        StatuseStatus GetCostCenterRecursiveParents(out System.Collections.Generic.List<MPCostCenter> cParents, int nIdCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetParentsCostCenterNames", ReplyAction="http://tempuri.org/IPelvaRia/GetParentsCostCenterNamesResponse")]
        StatuseStatus GetParentsCostCenterNames(out System.Collections.Generic.List<string> cNames, int nIdCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInstallationExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetInstallationExtensionsResponse")]
        StatuseStatus GetInstallationExtensions(out int nTotal, out System.Collections.Generic.List<MPInstallationExtension> cInstallations, MPSearchCriteriaInstallationExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SetTaskCompletedState", ReplyAction="http://tempuri.org/IPelvaRia/SetTaskCompletedStateResponse")]
        StatuseStatus SetTaskCompletedState(int nIdCompany, int nMinutesExpiring);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/StartScheduler", ReplyAction="http://tempuri.org/IPelvaRia/StartSchedulerResponse")]
        StatuseStatus StartScheduler();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveMainConfig", ReplyAction="http://tempuri.org/IPelvaRia/SaveMainConfigResponse")]
        StatuseStatus SaveMainConfig(ref MPMainConfig cMainConfig);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMainConfig", ReplyAction="http://tempuri.org/IPelvaRia/GetMainConfigResponse")]
        StatuseStatus GetMainConfig(out MPMainConfig cMainConfig);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRootInstallation", ReplyAction="http://tempuri.org/IPelvaRia/GetRootInstallationResponse")]
        StatuseStatus GetRootInstallation(out int nTotal, out System.Collections.Generic.List<MPInstallation> cInstallations, System.Nullable<int> nIdCostCenter, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRootInstallationExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetRootInstallationExtensionsResponse")]
        StatuseStatus GetRootInstallationExtensions(out int nTotal, out System.Collections.Generic.List<MPInstallationExtension> cInstallations, System.Nullable<int> nIdCostCenter, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveTicket", ReplyAction="http://tempuri.org/IPelvaRia/SaveTicketResponse")]
        StatuseStatus SaveTicket(ref MPTicket cTicket);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTicket", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTicketResponse")]
        StatuseStatus DeleteTicket(out string csMess, int nIdTicket, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTickets", ReplyAction="http://tempuri.org/IPelvaRia/GetTicketsResponse")]
        StatuseStatus GetTickets(out int nTotal, out System.Collections.Generic.List<MPTicket> cTickets, MPSearchCriteriaTicket cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTicketsByProject", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTicketsByProjectResponse")]
        StatuseStatus DeleteTicketsByProject(out string csMess, int nIdProject, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/HasJobOrderMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/HasJobOrderMaintenanceResponse")]
        bool HasJobOrderMaintenance(int nIdJobOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaintainanceAttachment", ReplyAction="http://tempuri.org/IPelvaRia/GetMaintainanceAttachmentResponse")]
        StatuseStatus GetMaintainanceAttachment(out MPAttachment cAttachment, int nIdMaintainance);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistMaintainanceAttachment", ReplyAction="http://tempuri.org/IPelvaRia/ExistMaintainanceAttachmentResponse")]
        bool ExistMaintainanceAttachment(int nIdMaintainance);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePersistentObjectType", ReplyAction="http://tempuri.org/IPelvaRia/SavePersistentObjectTypeResponse")]
        StatuseStatus SavePersistentObjectType(ref MPPersistentObjectType cPersistentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountPersistentObjectTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetCountPersistentObjectTypesResponse")]
        StatuseStatus GetCountPersistentObjectTypes(out int nCount, MPSearchCriteriaPersistentObjectType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersistentObjectTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetPersistentObjectTypesResponse")]
        StatuseStatus GetPersistentObjectTypes(out int nTotal, out System.Collections.Generic.List<MPPersistentObjectType> cTypes, MPSearchCriteriaPersistentObjectType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistPersistentType", ReplyAction="http://tempuri.org/IPelvaRia/ExistPersistentTypeResponse")]
        bool ExistPersistentType(string csGuidIdentity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonByHeadQuartersEmail", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonByHeadQuartersEmailResponse")]
        StatuseStatus GetPersonByHeadQuartersEmail(out System.Collections.Generic.List<MPPerson> cPersons, string csEmail, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersistentObjectTypeByGuid", ReplyAction="http://tempuri.org/IPelvaRia/GetPersistentObjectTypeByGuidResponse")]
        StatuseStatus GetPersistentObjectTypeByGuid(out MPPersistentObjectType cPersistentType, string csGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersistentObjectTypeRelatedToDto", ReplyAction="http://tempuri.org/IPelvaRia/GetPersistentObjectTypeRelatedToDtoResponse")]
        StatuseStatus GetPersistentObjectTypeRelatedToDto(out MPPersistentObjectType cPersistentType, string csGuidDto);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivityById", ReplyAction="http://tempuri.org/IPelvaRia/GetActivityByIdResponse")]
        StatuseStatus GetActivityById(out MPActivity cActivity, int nIdActivity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTicketRelatedJobOrder", ReplyAction="http://tempuri.org/IPelvaRia/GetTicketRelatedJobOrderResponse")]
        StatuseStatus GetTicketRelatedJobOrder(out MPJobOrder cJobOrder, int nIdTicket, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/TicketHasJobOrder", ReplyAction="http://tempuri.org/IPelvaRia/TicketHasJobOrderResponse")]
        bool TicketHasJobOrder(int nIdTicket);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountTicketExtension", ReplyAction="http://tempuri.org/IPelvaRia/GetCountTicketExtensionResponse")]
        StatuseStatus GetCountTicketExtension(out int nCount, MPSearchCriteriaTicketExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTicketExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetTicketExtensionsResponse")]
        StatuseStatus GetTicketExtensions(out int nTotal, out System.Collections.Generic.List<MPTicketExtension> cTickets, MPSearchCriteriaTicketExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCompanyLogoBig", ReplyAction="http://tempuri.org/IPelvaRia/SaveCompanyLogoBigResponse")]
        StatuseStatus SaveCompanyLogoBig(int nIdCompany, byte[] cLogoBig);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanyLogoBig", ReplyAction="http://tempuri.org/IPelvaRia/GetCompanyLogoBigResponse")]
        StatuseStatus GetCompanyLogoBig(out byte[] cLogoBig, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveEntity", ReplyAction="http://tempuri.org/IPelvaRia/SaveEntityResponse")]
        StatuseStatus SaveEntity(ref MPEntity cEntity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteEntity", ReplyAction="http://tempuri.org/IPelvaRia/DeleteEntityResponse")]
        StatuseStatus DeleteEntity(out string csMess, int nIdEntity, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountEntities", ReplyAction="http://tempuri.org/IPelvaRia/GetCountEntitiesResponse")]
        StatuseStatus GetCountEntities(out int nCount, MPSearchCriteriaEntity cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetEntities", ReplyAction="http://tempuri.org/IPelvaRia/GetEntitiesResponse")]
        StatuseStatus GetEntities(out int nTotal, out System.Collections.Generic.List<MPEntity> cEntities, MPSearchCriteriaEntity cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetEntityById", ReplyAction="http://tempuri.org/IPelvaRia/GetEntityByIdResponse")]
        StatuseStatus GetEntityById(out MPEntity cEntity, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLocalUnitMeasurement", ReplyAction="http://tempuri.org/IPelvaRia/GetLocalUnitMeasurementResponse")]
        StatuseStatus GetLocalUnitMeasurement(out MPUnitMeasurement cUnit);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistPaymentsByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/ExistPaymentsByInvoiceResponse")]
        bool ExistPaymentsByInvoice(int nIdInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountTaskPersonExtension", ReplyAction="http://tempuri.org/IPelvaRia/GetCountTaskPersonExtensionResponse")]
        StatuseStatus GetCountTaskPersonExtension(out int nCount, MPSearchCriteriaTaskPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTaskPersonExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetTaskPersonExtensionsResponse")]
        StatuseStatus GetTaskPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPTaskPersonExtension> cTasks, MPSearchCriteriaTaskPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountJobOrderPersonExtension", ReplyAction="http://tempuri.org/IPelvaRia/GetCountJobOrderPersonExtensionResponse")]
        StatuseStatus GetCountJobOrderPersonExtension(out int nCount, MPSearchCriteriaJobOrderPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetJobOrderPersonExtensions", ReplyAction="http://tempuri.org/IPelvaRia/GetJobOrderPersonExtensionsResponse")]
        StatuseStatus GetJobOrderPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPJobOrderPersonExtension> cJobOrders, MPSearchCriteriaJobOrderPersonExtension cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInstallationPlantByProject", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInstallationPlantByProjectResponse")]
        StatuseStatus DeleteInstallationPlantByProject(out string csMess, int nIdProject, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTicketsBySearchCriteria", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTicketsBySearchCriteriaResponse")]
        StatuseStatus DeleteTicketsBySearchCriteria(out string csMess, out int nDeletedRecords, MPSearchCriteriaTicket cSearchCriteria, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteRptTemplate", ReplyAction="http://tempuri.org/IPelvaRia/DeleteRptTemplateResponse")]
        StatuseStatus DeleteRptTemplate(out string csMess, MPRptTemplate cTemplate, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRptTemplatesByCommand", ReplyAction="http://tempuri.org/IPelvaRia/GetRptTemplatesByCommandResponse")]
        StatuseStatus GetRptTemplatesByCommand(out System.Collections.Generic.List<MPRptTemplate> cReports, string csCommand);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRptTemplateById", ReplyAction="http://tempuri.org/IPelvaRia/GetRptTemplateByIdResponse")]
        StatuseStatus GetRptTemplateById(out MPRptTemplate cTemplate, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultRptTemplateByCommand", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultRptTemplateByCommandResponse")]
        StatuseStatus GetDefaultRptTemplateByCommand(out MPRptTemplate cTemplate, string csCommand);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRptTemplates", ReplyAction="http://tempuri.org/IPelvaRia/GetRptTemplatesResponse")]
        StatuseStatus GetRptTemplates(out int nTotal, out System.Collections.Generic.List<MPRptTemplate> cTemplates, MPSearchCriteriaRptTemplate cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowByType", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowByTypeResponse")]
        StatuseStatus GetInvoiceRowByType(out System.Collections.Generic.List<MPProductPersonRow> cBomRows, int nIdInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowByType", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowByTypeResponse")]
        StatuseStatus GetQuoteRowByType(out System.Collections.Generic.List<MPQuoteRow> cBomRows, int nIdQuote);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountPersons", ReplyAction="http://tempuri.org/IPelvaRia/GetCountPersonsResponse")]
        StatuseStatus GetCountPersons(out int nCount, MPSearchCriteriaPerson cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowChildrensByParentResponse")]
        StatuseStatus GetQuoteRowChildrensByParent(out System.Collections.Generic.List<MPQuoteRow> cChildrens, int nIdQuoteRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowChildrensByParentResponse")]
        StatuseStatus GetInvoiceRowChildrensByParent(out System.Collections.Generic.List<MPProductPersonRow> cChildrens, int nIdInvoiceRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowRecursiveChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowRecursiveChildrensByParentResponse")]
        StatuseStatus GetQuoteRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPQuoteRow> cChildrens, int nIdRowParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowRecursiveChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowRecursiveChildrensByParentResponse")]
        StatuseStatus GetInvoiceRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPProductPersonRow> cChildrens, int nIdRowParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/QuoteRowHasChildren", ReplyAction="http://tempuri.org/IPelvaRia/QuoteRowHasChildrenResponse")]
        bool QuoteRowHasChildren(int nIdQuoteRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/InvoiceRowHasChildren", ReplyAction="http://tempuri.org/IPelvaRia/InvoiceRowHasChildrenResponse")]
        bool InvoiceRowHasChildren(int nIdInvoiceRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInvoiceRowChildrens", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInvoiceRowChildrensResponse")]
        StatuseStatus DeleteInvoiceRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteQuoteRowChildrens", ReplyAction="http://tempuri.org/IPelvaRia/DeleteQuoteRowChildrensResponse")]
        StatuseStatus DeleteQuoteRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetVatByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetVatByCodeResponse")]
        StatuseStatus GetVatByCode(out MPVat cVat, System.Nullable<MPDefinitioneState> eState, string csCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowByProductTypology", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowByProductTypologyResponse")]
        StatuseStatus GetInvoiceRowByProductTypology(out System.Collections.Generic.List<MPProductPersonRow> cBomRows, int nIdInvoice, System.Nullable<MPProduct.eProductTypology> eTypology);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowByProductTypology", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowByProductTypologyResponse")]
        StatuseStatus GetQuoteRowByProductTypology(out System.Collections.Generic.List<MPQuoteRow> cBomRows, int nIdQuote, System.Nullable<MPProduct.eProductTypology> eTypology);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePaymentType", ReplyAction="http://tempuri.org/IPelvaRia/SavePaymentTypeResponse")]
        StatuseStatus SavePaymentType(ref MPPaymentType cPaymentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeletePaymentType", ReplyAction="http://tempuri.org/IPelvaRia/DeletePaymentTypeResponse")]
        StatuseStatus DeletePaymentType(out string csMess, int nIdPaymentType, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountPaymentTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetCountPaymentTypesResponse")]
        StatuseStatus GetCountPaymentTypes(out int nCount, MPSearchCriteriaPaymentType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPaymentTypes", ReplyAction="http://tempuri.org/IPelvaRia/GetPaymentTypesResponse")]
        StatuseStatus GetPaymentTypes(out int nTotal, out System.Collections.Generic.List<MPPaymentType> cPaymentTypes, MPSearchCriteriaPaymentType cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistPaymentType", ReplyAction="http://tempuri.org/IPelvaRia/ExistPaymentTypeResponse")]
        bool ExistPaymentType(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateDefaultPaymentType", ReplyAction="http://tempuri.org/IPelvaRia/CreateDefaultPaymentTypeResponse")]
        StatuseStatus CreateDefaultPaymentType(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultPaymentType", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultPaymentTypeResponse")]
        StatuseStatus GetDefaultPaymentType(out MPPaymentType cPaymentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPaymentTypeById", ReplyAction="http://tempuri.org/IPelvaRia/GetPaymentTypeByIdResponse")]
        StatuseStatus GetPaymentTypeById(out MPPaymentType cPaymentType, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterTasksByJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/RegisterTasksByJournalEntryResponse")]
        StatuseStatus RegisterTasksByJournalEntry(int nIdJournalEntry, int nIdPaymentType, bool bChekTasks, int nIdOwner, System.Nullable<int> nIdUserTo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistTaskByRelated", ReplyAction="http://tempuri.org/IPelvaRia/ExistTaskByRelatedResponse")]
        bool ExistTaskByRelated(int nIdRelated, string csGuidOwner);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveTask", ReplyAction="http://tempuri.org/IPelvaRia/SaveTaskResponse")]
        StatuseStatus SaveTask(ref MPTask cTask);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTask", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTaskResponse")]
        StatuseStatus DeleteTask(out string csMess, int nIdTask, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTaskById", ReplyAction="http://tempuri.org/IPelvaRia/GetTaskByIdResponse")]
        StatuseStatus GetTaskById(out MPTask cTask, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTasks", ReplyAction="http://tempuri.org/IPelvaRia/GetTasksResponse")]
        StatuseStatus GetTasks(out int nTotal, out System.Collections.Generic.List<MPTask> cTasks, MPSearchCriteriaTask cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalsByType", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalsByTypeResponse")]
        StatuseStatus GetAccountingCausalsByType(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState, MPAccountingCausal.eTypeAccountingCausal eType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalsForPayment", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalsForPaymentResponse")]
        StatuseStatus GetAccountingCausalsForPayment(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCausals", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCausalsResponse")]
        StatuseStatus GetAccountingJournalsByCausals(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdPerson, System.Collections.Generic.List<int> cIdCausals, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTasksByRelated", ReplyAction="http://tempuri.org/IPelvaRia/GetTasksByRelatedResponse")]
        StatuseStatus GetTasksByRelated(out int nTotal, out System.Collections.Generic.List<MPTask> cTasks, int nIdRelated, string csGuidOwner);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTasksByRelated", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTasksByRelatedResponse")]
        StatuseStatus DeleteTasksByRelated(out string csMess, bool bCheckIntegrity, int nIdRelated, string csGuidOwner);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByAccountingPlan", ReplyAction="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByAccountingPlanResponse")]
        StatuseStatus GetSumAccountingJornRowsByAccountingPlan(out double dSumGive, out double dSumGet, out int nCount, System.Nullable<int> nIdAccountingJournal, int nIdAccountingPlan);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByPlanTypology", ReplyAction="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByPlanTypologyResponse")]
        StatuseStatus GetSumAccountingJornRowsByPlanTypology(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal, MPAccountingPlan.eTypeAccounting eTypeAccountingPlan);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlansByType", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlansByTypeResponse")]
        StatuseStatus GetAccountingPlansByType(out System.Collections.Generic.List<MPAccountingPlan> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState, MPAccountingPlan.eTypeAccounting eType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausals", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalsResponse")]
        StatuseStatus GetAccountingCausals(out int nTotal, out System.Collections.Generic.List<MPAccountingCausal> cAccountings, MPSearchCriteriaAccountingCausal cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSheetAccountingByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetSheetAccountingByPersonResponse")]
        StatuseStatus GetSheetAccountingByPerson(out int nTotal, out MPSheetAccounting cSheet, int nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePushRegisterNotification", ReplyAction="http://tempuri.org/IPelvaRia/SavePushRegisterNotificationResponse")]
        StatuseStatus SavePushRegisterNotification(ref MPPushRegisterNotification cPushNotification);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeletePushRegisterNotification", ReplyAction="http://tempuri.org/IPelvaRia/DeletePushRegisterNotificationResponse")]
        StatuseStatus DeletePushRegisterNotification(out string csMess, int nIdPushNotification, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPushRegisterNotifications", ReplyAction="http://tempuri.org/IPelvaRia/GetPushRegisterNotificationsResponse")]
        StatuseStatus GetPushRegisterNotifications(out int nTotal, out System.Collections.Generic.List<MPPushRegisterNotification> cNotifications, MPSearchCriteriaPushRegisterNotif cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPushRegisterNotifByUserDevice", ReplyAction="http://tempuri.org/IPelvaRia/GetPushRegisterNotifByUserDeviceResponse")]
        StatuseStatus GetPushRegisterNotifByUserDevice(out MPPushRegisterNotification cPushRegNotification, int nIdUser, MPPushRegisterNotification.eTypeService eTypeService, string csDeviceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPushNotificationById", ReplyAction="http://tempuri.org/IPelvaRia/GetPushNotificationByIdResponse")]
        StatuseStatus GetPushNotificationById(out MPPushRegisterNotification cPushNotification, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUserByLogin", ReplyAction="http://tempuri.org/IPelvaRia/GetUserByLoginResponse")]
        StatuseStatus GetUserByLogin(out MPUser cUser, string csLogin, string csPassword, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ImportPersonsFromCVS", ReplyAction="http://tempuri.org/IPelvaRia/ImportPersonsFromCVSResponse")]
        StatuseStatus ImportPersonsFromCVS(out int nImportedPersons, int nIdCompany, int nIdUser, string csFile, MPPerson.eTypePerson eTypePerson, int nMaxPersonToImport, int nStartLine);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUserGroup", ReplyAction="http://tempuri.org/IPelvaRia/SaveUserGroupResponse")]
        StatuseStatus SaveUserGroup(ref MPUserGroup cGroup);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteUserGroup", ReplyAction="http://tempuri.org/IPelvaRia/DeleteUserGroupResponse")]
        StatuseStatus DeleteUserGroup(out string csMess, int nIdGroup, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUser2", ReplyAction="http://tempuri.org/IPelvaRia/SaveUser2Response")]
        StatuseStatus SaveUser2(ref MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, System.Collections.Generic.List<MPUserGroup> cGroups, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUser3", ReplyAction="http://tempuri.org/IPelvaRia/SaveUser3Response")]
        StatuseStatus SaveUser3(ref MPUser cUser, System.Collections.Generic.List<MPUserGroup> cGroups, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistUserGroup", ReplyAction="http://tempuri.org/IPelvaRia/ExistUserGroupResponse")]
        bool ExistUserGroup(System.Nullable<int> nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUserGroups", ReplyAction="http://tempuri.org/IPelvaRia/GetUserGroupsResponse")]
        StatuseStatus GetUserGroups(out int nTotal, out System.Collections.Generic.List<MPUserGroup> cUserGroups, MPSearchCriteriaUserGroup cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUserGroupByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetUserGroupByCodeResponse")]
        StatuseStatus GetUserGroupByCode(out MPUserGroup cUserGroup, string csCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAcl", ReplyAction="http://tempuri.org/IPelvaRia/SaveAclResponse")]
        StatuseStatus SaveAcl(ref MPAcl cAcl);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/IsUserAdmin", ReplyAction="http://tempuri.org/IPelvaRia/IsUserAdminResponse")]
        bool IsUserAdmin(int nIdUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistUserGroupByCode", ReplyAction="http://tempuri.org/IPelvaRia/ExistUserGroupByCodeResponse")]
        bool ExistUserGroupByCode(string csCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/LogInWithUserGroup", ReplyAction="http://tempuri.org/IPelvaRia/LogInWithUserGroupResponse")]
        StatuseStatus LogInWithUserGroup(out MPUser cUser, out MPProfile cUserProfile, string csLogin, string csPassword, string csUserGroupCode, bool bInitializeEnvironment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/IsUserInGroup", ReplyAction="http://tempuri.org/IPelvaRia/IsUserInGroupResponse")]
        bool IsUserInGroup(int nIdUser, string csUserGroupCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePersons", ReplyAction="http://tempuri.org/IPelvaRia/SavePersonsResponse")]
        StatuseStatus SavePersons(System.Collections.Generic.List<MPPerson> cPersons);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProjects", ReplyAction="http://tempuri.org/IPelvaRia/GetProjectsResponse")]
        StatuseStatus GetProjects(out int nTotal, out System.Collections.Generic.List<MPProject> cProjects, MPSearchCriteriaProject cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountProjects", ReplyAction="http://tempuri.org/IPelvaRia/GetCountProjectsResponse")]
        StatuseStatus GetCountProjects(out int nCount, MPSearchCriteriaProject cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRootCostCenters", ReplyAction="http://tempuri.org/IPelvaRia/GetRootCostCentersResponse")]
        StatuseStatus GetRootCostCenters(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType, System.Collections.Generic.List<int> cPluginTypes);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRootCostCenters1", ReplyAction="http://tempuri.org/IPelvaRia/GetRootCostCenters1Response")]
        StatuseStatus GetRootCostCenters1(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ImportPersonsFromContentFile", ReplyAction="http://tempuri.org/IPelvaRia/ImportPersonsFromContentFileResponse")]
        StatuseStatus ImportPersonsFromContentFile(out int nImportedPersons, int nIdCompany, int nIdUser, System.Collections.Generic.List<string> cFileContent, MPPerson.eTypePerson eTypePerson, int nMaxPersonToImport, int nStartLine);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductPersonRow", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductPersonRowResponse")]
        StatuseStatus SaveProductPersonRow(ref MPProductPersonRow cRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductPersonRows", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductPersonRowsResponse")]
        StatuseStatus SaveProductPersonRows(System.Collections.Generic.List<MPProductPersonRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveActivity", ReplyAction="http://tempuri.org/IPelvaRia/SaveActivityResponse")]
        StatuseStatus SaveActivity(ref MPActivity cActivity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteActivity", ReplyAction="http://tempuri.org/IPelvaRia/DeleteActivityResponse")]
        StatuseStatus DeleteActivity(out string csMess, int nIdActivity, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCountActivities", ReplyAction="http://tempuri.org/IPelvaRia/GetCountActivitiesResponse")]
        StatuseStatus GetCountActivities(out int nCount, MPSearchCriteriaActivity cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetActivities", ReplyAction="http://tempuri.org/IPelvaRia/GetActivitiesResponse")]
        StatuseStatus GetActivities(out int nTotal, out System.Collections.Generic.List<MPActivity> cActivities, MPSearchCriteriaActivity cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductPersonRows", ReplyAction="http://tempuri.org/IPelvaRia/GetProductPersonRowsResponse")]
        StatuseStatus GetProductPersonRows(out int nTotal, out System.Collections.Generic.List<MPProductPersonRow> cRows, MPSearchCriteriaProductPersonRow cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/SaveMaintenanceResponse")]
        StatuseStatus SaveMaintenance(ref MPMaintenance cMaintenance, bool bGenerateMaintanceProtocol);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/DeleteMaintenanceResponse")]
        StatuseStatus DeleteMaintenance(out string csMess, int nIdMaintenance, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaintenances", ReplyAction="http://tempuri.org/IPelvaRia/GetMaintenancesResponse")]
        StatuseStatus GetMaintenances(out int nTotal, out System.Collections.Generic.List<MPMaintenance> cMaintenances, MPSearchCriteriaMaintenance cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateMaintenanceReplacementToMaintenance", ReplyAction="http://tempuri.org/IPelvaRia/AssociateMaintenanceReplacementToMaintenanceResponse")]
        StatuseStatus AssociateMaintenanceReplacementToMaintenance(ref MPMaintenance cMaintenance, bool bGenerateMaintanceProtocol, System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RemoveMaintenanceReplacements", ReplyAction="http://tempuri.org/IPelvaRia/RemoveMaintenanceReplacementsResponse")]
        StatuseStatus RemoveMaintenanceReplacements(out string csMess, System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RemoveMaintenanceReplacement", ReplyAction="http://tempuri.org/IPelvaRia/RemoveMaintenanceReplacementResponse")]
        StatuseStatus RemoveMaintenanceReplacement(out string csMess, MPMaintenance_Replacement cMaintenanceReplacement, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMaintenance_Replacements", ReplyAction="http://tempuri.org/IPelvaRia/GetMaintenance_ReplacementsResponse")]
        StatuseStatus GetMaintenance_Replacements(out int nTotal, out System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements, MPSearchCriteriaMaintenance_Replacement cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInstallation", ReplyAction="http://tempuri.org/IPelvaRia/SaveInstallationResponse")]
        StatuseStatus SaveInstallation(ref MPInstallation cInstallation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInstallation", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInstallationResponse")]
        StatuseStatus DeleteInstallation(out string csMess, int nIdInstallation, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateInstallationToCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/AssociateInstallationToCostCenterResponse")]
        StatuseStatus AssociateInstallationToCostCenter(MPInstallation cInstallation, MPCostCenter cCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingParticleByCausal1", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingParticleByCausal1Response")]
        StatuseStatus GetAccountingParticleByCausal1(out System.Collections.Generic.List<MPAccountingParticle> cParticles, System.Nullable<MPDefinitioneState> eState, int nIdCausal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccountingJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingJournalEntryResponse")]
        StatuseStatus SaveAccountingJournalEntry(ref MPAccountingJournalEntry cJournal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalById", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalByIdResponse")]
        StatuseStatus GetAccountingJournalById(out MPAccountingJournalEntry cJournal, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournals", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsResponse")]
        StatuseStatus GetAccountingJournals(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, MPSearchCriteriaAccountingJornEntry cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCompanyResponse")]
        StatuseStatus GetAccountingJournalsByCompany(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByInvoiceResponse")]
        StatuseStatus GetAccountingJournalsByInvoice(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdInvoice, System.Nullable<int> nIdCausal, System.Nullable<MPAccountingCausal.eTypeAccountingCausal> eTypeCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccountingJornRow", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingJornRowResponse")]
        StatuseStatus SaveAccountingJornRow(ref MPAccountingJornRow cRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRowById", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowByIdResponse")]
        StatuseStatus GetAccountingJornRowById(out MPAccountingJornRow cRow, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRow", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowResponse")]
        StatuseStatus GetAccountingJornRow(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, System.Nullable<int> nIdPerson, System.Nullable<int> nIdCompany, System.Nullable<int> nIdAccountingPlan, System.Nullable<int> nIdAccountingJournal, System.Nullable<int> nIdinvoice, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRowByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowByCompanyResponse")]
        StatuseStatus GetAccountingJornRowByCompany(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdCompany, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRowByAccountingPlan", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowByAccountingPlanResponse")]
        StatuseStatus GetAccountingJornRowByAccountingPlan(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdAccountingPlan, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRowByAccountingJournal", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowByAccountingJournalResponse")]
        StatuseStatus GetAccountingJornRowByAccountingJournal(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdAccountingJournal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextQuoteNumberByYear", ReplyAction="http://tempuri.org/IPelvaRia/GetNextQuoteNumberByYearResponse")]
        StatuseStatus GetNextQuoteNumberByYear(out int nQuoteNumber, int nIdCompany, string csCodeNumber, int nYear);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingJornRow", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingJornRowResponse")]
        StatuseStatus DeleteAccountingJornRow(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingJournalEntryResponse")]
        StatuseStatus DeleteAccountingJournalEntry(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingJournalEntryByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingJournalEntryByInvoiceResponse")]
        StatuseStatus DeleteAccountingJournalEntryByInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextJournalNumberByYear", ReplyAction="http://tempuri.org/IPelvaRia/GetNextJournalNumberByYearResponse")]
        StatuseStatus GetNextJournalNumberByYear(out int nNumber, int nIdCompany, string csProtocol, int nYear);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoicesByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoicesByCompanyResponse")]
        StatuseStatus GetInvoicesByCompany(out int nTotal, out System.Collections.Generic.List<MPInvoice> cInvoices, int nIdCompany, System.Nullable<MPInvoice.eTypeInvoice> eTypeInvoice, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSumAccountingJornRows", ReplyAction="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsResponse")]
        StatuseStatus GetSumAccountingJornRows(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByJournal", ReplyAction="http://tempuri.org/IPelvaRia/GetSumAccountingJornRowsByJournalResponse")]
        StatuseStatus GetSumAccountingJornRowsByJournal(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveTitle", ReplyAction="http://tempuri.org/IPelvaRia/SaveTitleResponse")]
        StatuseStatus SaveTitle(ref MPTitle cTitle);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTitleById", ReplyAction="http://tempuri.org/IPelvaRia/GetTitleByIdResponse")]
        StatuseStatus GetTitleById(out MPTitle cTitle, int nIdTitle);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetTitleByNationCode", ReplyAction="http://tempuri.org/IPelvaRia/GetTitleByNationCodeResponse")]
        StatuseStatus GetTitleByNationCode(out System.Collections.Generic.List<MPTitle> cTitles, System.Nullable<MPDefinitioneState> eState, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteTitle", ReplyAction="http://tempuri.org/IPelvaRia/DeleteTitleResponse")]
        StatuseStatus DeleteTitle(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistTitle", ReplyAction="http://tempuri.org/IPelvaRia/ExistTitleResponse")]
        bool ExistTitle(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLocalTitle", ReplyAction="http://tempuri.org/IPelvaRia/GetLocalTitleResponse")]
        StatuseStatus GetLocalTitle(out System.Collections.Generic.List<MPTitle> cTitles, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByPersonResponse")]
        StatuseStatus GetAccountingJournalsByPerson(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingBalanceByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingBalanceByPersonResponse")]
        StatuseStatus GetAccountingBalanceByPerson(out double dSumGive, out double dSumGet, out double dPrevBalance, out double dBalance, out int nCount, System.Nullable<int> nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCausal", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByCausalResponse")]
        StatuseStatus GetAccountingJournalsByCausal(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDataFromExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/GetDataFromExtendedTableResponse")]
        StatuseStatus GetDataFromExtendedTable(out byte[] cData, int nIdDataExtendedTable);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDataToExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/SaveDataToExtendedTableResponse")]
        StatuseStatus SaveDataToExtendedTable(int nIdDataExtendedTable, byte[] cData);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJornRowByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJornRowByInvoiceResponse")]
        StatuseStatus GetAccountingJornRowByInvoice(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdInvoice, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceBalanceByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceBalanceByInvoiceResponse")]
        StatuseStatus GetInvoiceBalanceByInvoice(out double dSumGive, out double dSumGet, out double dBalance, out int nCount, int nIdInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersons", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonsResponse")]
        StatuseStatus GetPersons(out int nTotal, out System.Collections.Generic.List<MPPerson> cPersons, MPSearchCriteriaPerson cSearchCriteria, bool bIgnoreAutoFilter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUsers", ReplyAction="http://tempuri.org/IPelvaRia/GetUsersResponse")]
        StatuseStatus GetUsers(out int nTotal, out System.Collections.Generic.List<MPUser> cUsers, MPSearchCriteriaUser cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingJournalsByTypeCausal", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingJournalsByTypeCausalResponse")]
        StatuseStatus GetAccountingJournalsByTypeCausal(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, MPAccountingCausal.eTypeAccountingCausal eTypeCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistAccountingPlan", ReplyAction="http://tempuri.org/IPelvaRia/ExistAccountingPlanResponse")]
        bool ExistAccountingPlan(int nIdCompany, System.Nullable<int> nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateDefaultProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/CreateDefaultProductCategoryResponse")]
        StatuseStatus CreateDefaultProductCategory();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductWeb", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductWebResponse")]
        StatuseStatus SaveProductWeb(ref MPProductWeb cProductWeb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProductWeb", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProductWebResponse")]
        StatuseStatus DeleteProductWeb(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductWebById", ReplyAction="http://tempuri.org/IPelvaRia/GetProductWebByIdResponse")]
        StatuseStatus GetProductWebById(out MPProductWeb cProductWeb, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsWeb", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsWebResponse")]
        StatuseStatus GetProductsWeb(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, System.Nullable<int> nIdProduct, System.Nullable<int> nIdCompany, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsWebByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsWebByCompanyResponse")]
        StatuseStatus GetProductsWebByCompany(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, int nIdCompany, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsWebByProduct", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsWebByProductResponse")]
        StatuseStatus GetProductsWebByProduct(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, int nIdProduct, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductWebImage1", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductWebImage1Response")]
        StatuseStatus SaveProductWebImage1(MPProductWeb cProductWeb, byte[] cImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductWebImage2", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductWebImage2Response")]
        StatuseStatus SaveProductWebImage2(MPProductWeb cProductWeb, byte[] cImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductWebImage3", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductWebImage3Response")]
        StatuseStatus SaveProductWebImage3(MPProductWeb cProductWeb, byte[] cImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductWebThumbnail", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductWebThumbnailResponse")]
        StatuseStatus SaveProductWebThumbnail(MPProductWeb cProductWeb, byte[] cThumbnail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductWebImage1", ReplyAction="http://tempuri.org/IPelvaRia/GetProductWebImage1Response")]
        StatuseStatus GetProductWebImage1(out byte[] cImage, MPProductWeb cProductWeb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductWebImage2", ReplyAction="http://tempuri.org/IPelvaRia/GetProductWebImage2Response")]
        StatuseStatus GetProductWebImage2(out byte[] cImage, MPProductWeb cProductWeb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductWebImage3", ReplyAction="http://tempuri.org/IPelvaRia/GetProductWebImage3Response")]
        StatuseStatus GetProductWebImage3(out byte[] cImage, MPProductWeb cProductWeb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductWebThumbnail", ReplyAction="http://tempuri.org/IPelvaRia/GetProductWebThumbnailResponse")]
        StatuseStatus GetProductWebThumbnail(out byte[] cThumbnail, MPProductWeb cProductWeb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductParentsByChildren", ReplyAction="http://tempuri.org/IPelvaRia/GetProductParentsByChildrenResponse")]
        StatuseStatus GetProductParentsByChildren(out System.Collections.Generic.List<MPProduct> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetProductChildrensByParentResponse")]
        StatuseStatus GetProductChildrensByParent(out System.Collections.Generic.List<MPProduct> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductRecursiveChildrensByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetProductRecursiveChildrensByParentResponse")]
        StatuseStatus GetProductRecursiveChildrensByParent(out System.Collections.Generic.List<MPProduct> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ProductHasChildrens", ReplyAction="http://tempuri.org/IPelvaRia/ProductHasChildrensResponse")]
        bool ProductHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateSuppliersToProduct", ReplyAction="http://tempuri.org/IPelvaRia/AssociateSuppliersToProductResponse")]
        StatuseStatus AssociateSuppliersToProduct(int nIdProduct, System.Collections.Generic.List<MPPerson> cSuppliers, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSuppliersByProduct", ReplyAction="http://tempuri.org/IPelvaRia/GetSuppliersByProductResponse")]
        StatuseStatus GetSuppliersByProduct(out System.Collections.Generic.List<MPPerson> cSuppliers, int nIdProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeletePriceList", ReplyAction="http://tempuri.org/IPelvaRia/DeletePriceListResponse")]
        StatuseStatus DeletePriceList(out string csMess, int nIdPriceList, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AssociateSupplierToProduct", ReplyAction="http://tempuri.org/IPelvaRia/AssociateSupplierToProductResponse")]
        StatuseStatus AssociateSupplierToProduct(int nIdProduct, MPPerson cSupplier);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetData2FromExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/GetData2FromExtendedTableResponse")]
        StatuseStatus GetData2FromExtendedTable(out byte[] cData, int nIdDataExtendedTable);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveData2ToExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/SaveData2ToExtendedTableResponse")]
        StatuseStatus SaveData2ToExtendedTable(int nIdDataExtendedTable, byte[] cData);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenterByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterByCompanyResponse")]
        StatuseStatus GetCostCenterByCompany(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdCompany, string csGuid, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eTypeCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterResponse")]
        StatuseStatus GetCostCenter(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, MPSearchCriteriaCostCenter cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultMasterByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultMasterByCompanyResponse")]
        StatuseStatus GetDefaultMasterByCompany(out MPAccountingPlan cDefaultMaster, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultAccountingByMaster", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultAccountingByMasterResponse")]
        StatuseStatus GetDefaultAccountingByMaster(out MPAccountingPlan cDefaultAccounting, int nIdMaster);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultMainProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultMainProductCategoryResponse")]
        StatuseStatus GetDefaultMainProductCategory(out MPCategory cDefaultMainCategory);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultProductCategoryByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultProductCategoryByParentResponse")]
        StatuseStatus GetDefaultProductCategoryByParent(out MPCategory cDefaultCategory, int nIdParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveSystemProfile", ReplyAction="http://tempuri.org/IPelvaRia/SaveSystemProfileResponse")]
        StatuseStatus SaveSystemProfile(ref MPSystemSetting cSystemProfile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSystemProfiles", ReplyAction="http://tempuri.org/IPelvaRia/GetSystemProfilesResponse")]
        StatuseStatus GetSystemProfiles(out System.Collections.Generic.List<MPSystemSetting> cSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSystemProfile", ReplyAction="http://tempuri.org/IPelvaRia/GetSystemProfileResponse")]
        StatuseStatus GetSystemProfile(out MPSystemSetting cSystemSetting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateDefaultSystemProfile", ReplyAction="http://tempuri.org/IPelvaRia/CreateDefaultSystemProfileResponse")]
        StatuseStatus CreateDefaultSystemProfile(out MPSystemSetting cSystemSetting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenterByProtocol", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterByProtocolResponse")]
        StatuseStatus GetCostCenterByProtocol(out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdCompany, string csGuid, string csProtocol, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetSupplierByRelatedCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetSupplierByRelatedCompanyResponse")]
        StatuseStatus GetSupplierByRelatedCompany(out MPPerson cSupplier, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultNewProduct", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultNewProductResponse")]
        StatuseStatus GetDefaultNewProduct(out MPPerson cDefaultSupplier, out MPProduct cProduct, int nIdCompany, int nIdOwner);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntryResponse")]
        StatuseStatus RegisterAccountingJournalEntry(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, System.Nullable<int> nIdRelated, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, System.Nullable<System.DateTime> cDocumentDate, string csDocumentNumber, string csDocumentProtocol, string csProtocol, string csNote, int nIdAccountingCausal, MPDefinitionRegisterType eRegisterType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntryForInvoice", ReplyAction="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntryForInvoiceResponse")]
        StatuseStatus RegisterAccountingJournalEntryForInvoice(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, int nIdBaseSale, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, string csNote, int nIdAccountingCausal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntryForPayment", ReplyAction="http://tempuri.org/IPelvaRia/RegisterAccountingJournalEntryForPaymentResponse")]
        StatuseStatus RegisterAccountingJournalEntryForPayment(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, int nIdPayment, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, string csNote, int nIdAccountingCausal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry", ReplyAction="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntryResponse")]
        StatuseStatus RegisterInvoiceAccountingJournalEntry(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry11", ReplyAction="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry11Response")]
        StatuseStatus RegisterInvoiceAccountingJournalEntry11(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements, bool bSaveInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry12", ReplyAction="http://tempuri.org/IPelvaRia/RegisterInvoiceAccountingJournalEntry12Response")]
        StatuseStatus RegisterInvoiceAccountingJournalEntry12(ref MPInvoice cInvoice, out MPAccountingJournalEntry cJournal, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements, bool bSaveInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUser1", ReplyAction="http://tempuri.org/IPelvaRia/SaveUser1Response")]
        StatuseStatus SaveUser1(ref MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveRptTemplate", ReplyAction="http://tempuri.org/IPelvaRia/SaveRptTemplateResponse")]
        StatuseStatus SaveRptTemplate(ref MPRptTemplate cTemplate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveRptTemplateContent", ReplyAction="http://tempuri.org/IPelvaRia/SaveRptTemplateContentResponse")]
        StatuseStatus SaveRptTemplateContent(MPRptTemplate cTemplate, byte[] cContent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetRptTemplateContent", ReplyAction="http://tempuri.org/IPelvaRia/GetRptTemplateContentResponse")]
        StatuseStatus GetRptTemplateContent(out byte[] cContent, MPRptTemplate cTemplate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetManufacturerById", ReplyAction="http://tempuri.org/IPelvaRia/GetManufacturerByIdResponse")]
        StatuseStatus GetManufacturerById(out MPManufacturer cManufacturer, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetManufacturers", ReplyAction="http://tempuri.org/IPelvaRia/GetManufacturersResponse")]
        StatuseStatus GetManufacturers(out int nTotal, out System.Collections.Generic.List<MPManufacturer> cManufacturers, MPSearchCriteriaManufacturer cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAddressNoTypeByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetAddressNoTypeByPersonResponse")]
        StatuseStatus GetAddressNoTypeByPerson(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson, MPAddress.eTypeAddress eTypeAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveOrderPtoP", ReplyAction="http://tempuri.org/IPelvaRia/SaveOrderPtoPResponse")]
        StatuseStatus SaveOrderPtoP(ref MPOrderPtoP cOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetOrderPtoPById", ReplyAction="http://tempuri.org/IPelvaRia/GetOrderPtoPByIdResponse")]
        StatuseStatus GetOrderPtoPById(out MPOrderPtoP cOrder, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetOrderPtoPByEmail", ReplyAction="http://tempuri.org/IPelvaRia/GetOrderPtoPByEmailResponse")]
        StatuseStatus GetOrderPtoPByEmail(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, string csEmail, string csSearchFullText, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetOrderPtoPByEmail1", ReplyAction="http://tempuri.org/IPelvaRia/GetOrderPtoPByEmail1Response")]
        StatuseStatus GetOrderPtoPByEmail1(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, string csEmail, string csSearchFullText, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetHandle", ReplyAction="http://tempuri.org/IPelvaRia/GetHandleResponse")]
        StatuseStatus GetHandle(out long nHandle);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteOrderPtoP", ReplyAction="http://tempuri.org/IPelvaRia/DeleteOrderPtoPResponse")]
        StatuseStatus DeleteOrderPtoP(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetOrderPtoPByHandle", ReplyAction="http://tempuri.org/IPelvaRia/GetOrderPtoPByHandleResponse")]
        StatuseStatus GetOrderPtoPByHandle(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, long nHandle, string csSearchFullText, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetOrderPtoPByHandle1", ReplyAction="http://tempuri.org/IPelvaRia/GetOrderPtoPByHandle1Response")]
        StatuseStatus GetOrderPtoPByHandle1(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, long nHandle, string csSearchFullText, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteOrderPtoPByHandle", ReplyAction="http://tempuri.org/IPelvaRia/DeleteOrderPtoPByHandleResponse")]
        StatuseStatus DeleteOrderPtoPByHandle(out string csMess, long nHandle, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveContact", ReplyAction="http://tempuri.org/IPelvaRia/SaveContactResponse")]
        StatuseStatus SaveContact(ref MPContact cContact);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetContactByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetContactByPersonResponse")]
        StatuseStatus GetContactByPerson(out System.Collections.Generic.List<MPContact> cContacts, int nIdPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteContact", ReplyAction="http://tempuri.org/IPelvaRia/DeleteContactResponse")]
        StatuseStatus DeleteContact(out string csMess, int nIdContact, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetContactById", ReplyAction="http://tempuri.org/IPelvaRia/GetContactByIdResponse")]
        StatuseStatus GetContactById(out MPContact cContact, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategoryByName", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategoryByNameResponse")]
        StatuseStatus GetProductCategoryByName(out MPCategory cProductCategory, string csName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsBySupplier", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsBySupplierResponse")]
        StatuseStatus GetProductsBySupplier(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, int nIdSupplier, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsBySupplier1", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsBySupplier1Response")]
        StatuseStatus GetProductsBySupplier1(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, int nIdSupplier, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductByCode_Supplier", ReplyAction="http://tempuri.org/IPelvaRia/GetProductByCode_SupplierResponse")]
        StatuseStatus GetProductByCode_Supplier(out System.Collections.Generic.List<MPProduct> cProducts, System.Nullable<MPDefinitioneState> eState, int nIdCompany, int nIdSupplier, string csProductCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveQuote", ReplyAction="http://tempuri.org/IPelvaRia/SaveQuoteResponse")]
        StatuseStatus SaveQuote(ref MPQuote cQuote, System.Collections.Generic.List<MPQuoteRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteById", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteByIdResponse")]
        StatuseStatus GetQuoteById(out MPQuote cQuote, int nIdQuote);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuotesByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetQuotesByCompanyResponse")]
        StatuseStatus GetQuotesByCompany(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuotesByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetQuotesByPersonResponse")]
        StatuseStatus GetQuotesByPerson(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdPerson, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowsByQuote", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowsByQuoteResponse")]
        StatuseStatus GetQuoteRowsByQuote(out System.Collections.Generic.List<MPQuoteRow> cQuoteRows, int nIdQuote);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveQuoteRowsByQuote", ReplyAction="http://tempuri.org/IPelvaRia/SaveQuoteRowsByQuoteResponse")]
        StatuseStatus SaveQuoteRowsByQuote(int nIdQuote, System.Collections.Generic.List<MPQuoteRow> cQuoteRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuoteRowsById", ReplyAction="http://tempuri.org/IPelvaRia/GetQuoteRowsByIdResponse")]
        StatuseStatus GetQuoteRowsById(out MPQuoteRow cQuoteRow, int nIdQuoteRow);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePriceList", ReplyAction="http://tempuri.org/IPelvaRia/SavePriceListResponse")]
        StatuseStatus SavePriceList(ref MPPriceList cPriceList);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPriceListByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetPriceListByCompanyResponse")]
        StatuseStatus GetPriceListByCompany(out System.Collections.Generic.List<MPPriceList> cPricesList, System.Nullable<MPDefinitioneState> eState, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPriceListById", ReplyAction="http://tempuri.org/IPelvaRia/GetPriceListByIdResponse")]
        StatuseStatus GetPriceListById(out MPPriceList cPriceList, int nIdPriceList);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPriceByPriceList", ReplyAction="http://tempuri.org/IPelvaRia/GetPriceByPriceListResponse")]
        StatuseStatus GetPriceByPriceList(out double dPrice, int nIdProduct, int nIdPriceList);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistPriceList", ReplyAction="http://tempuri.org/IPelvaRia/ExistPriceListResponse")]
        bool ExistPriceList(int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteQuote", ReplyAction="http://tempuri.org/IPelvaRia/DeleteQuoteResponse")]
        StatuseStatus DeleteQuote(out string csMess, int nIdQuote, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuotesByCompany1", ReplyAction="http://tempuri.org/IPelvaRia/GetQuotesByCompany1Response")]
        StatuseStatus GetQuotesByCompany1(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveContacts", ReplyAction="http://tempuri.org/IPelvaRia/SaveContactsResponse")]
        StatuseStatus SaveContacts(int nIdPerson, System.Collections.Generic.List<MPContact> cContacts);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProducts", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsResponse")]
        StatuseStatus GetProducts(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, MPSearchCriteriaProduct cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetManufacturerByName", ReplyAction="http://tempuri.org/IPelvaRia/GetManufacturerByNameResponse")]
        StatuseStatus GetManufacturerByName(out MPManufacturer cManufacturer, string csName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetProductByCodeResponse")]
        StatuseStatus GetProductByCode(out System.Collections.Generic.List<MPProduct> cProducts, System.Nullable<MPDefinitioneState> eState, int nIdCompany, string csProductCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProject", ReplyAction="http://tempuri.org/IPelvaRia/SaveProjectResponse")]
        StatuseStatus SaveProject(ref MPProject cProject);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProject2", ReplyAction="http://tempuri.org/IPelvaRia/SaveProject2Response")]
        StatuseStatus SaveProject2(ref MPProject cProject, bool bCreateDefaultCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProject", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProjectResponse")]
        StatuseStatus DeleteProject(out string csMess, int nIdProject, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProjectById", ReplyAction="http://tempuri.org/IPelvaRia/GetProjectByIdResponse")]
        StatuseStatus GetProjectById(out MPProject cProject, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistProject", ReplyAction="http://tempuri.org/IPelvaRia/ExistProjectResponse")]
        bool ExistProject(int nIdCompany, System.Nullable<MPProject.eTypeProject> eTypeProject);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/SaveCostCenterResponse")]
        StatuseStatus SaveCostCenter(ref MPCostCenter cCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/DeleteCostCenterResponse")]
        StatuseStatus DeleteCostCenter(out string csMess, int nIdCostCenter, bool bForceDelete, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenterById", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterByIdResponse")]
        StatuseStatus GetCostCenterById(out MPCostCenter cCostCenter, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCostCenterByProject", ReplyAction="http://tempuri.org/IPelvaRia/GetCostCenterByProjectResponse")]
        StatuseStatus GetCostCenterByProject(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/ExistCostCenterResponse")]
        bool ExistCostCenter(int nIdProject, System.Nullable<MPCostCenter.eTypeCostCenter> eTypeCostCenter);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveDataExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/SaveDataExtendedTableResponse")]
        StatuseStatus SaveDataExtendedTable(ref MPDataExtendedTable cDataExt);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDataExtendedTableById", ReplyAction="http://tempuri.org/IPelvaRia/GetDataExtendedTableByIdResponse")]
        StatuseStatus GetDataExtendedTableById(out MPDataExtendedTable cDataExt, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDataExtendedTables", ReplyAction="http://tempuri.org/IPelvaRia/GetDataExtendedTablesResponse")]
        StatuseStatus GetDataExtendedTables(out int nTotal, out System.Collections.Generic.List<MPDataExtendedTable> cDataExts, MPSearchCriteriaDataExtendedTable cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteDataExtendedTable", ReplyAction="http://tempuri.org/IPelvaRia/DeleteDataExtendedTableResponse")]
        StatuseStatus DeleteDataExtendedTable(out string csMess, int nIdDataExt, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductImage", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductImageResponse")]
        StatuseStatus SaveProductImage(int nIdProduct, byte[] cImage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductImage", ReplyAction="http://tempuri.org/IPelvaRia/GetProductImageResponse")]
        StatuseStatus GetProductImage(out byte[] cImage, int nIdProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCompanyLogo", ReplyAction="http://tempuri.org/IPelvaRia/SaveCompanyLogoResponse")]
        StatuseStatus SaveCompanyLogo(int nIdCompany, byte[] cLogo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanyLogo", ReplyAction="http://tempuri.org/IPelvaRia/GetCompanyLogoResponse")]
        StatuseStatus GetCompanyLogo(out byte[] cLogo, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveMainStream", ReplyAction="http://tempuri.org/IPelvaRia/SaveMainStreamResponse")]
        StatuseStatus SaveMainStream(ref MPMainStream cMainStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMainStreamById", ReplyAction="http://tempuri.org/IPelvaRia/GetMainStreamByIdResponse")]
        StatuseStatus GetMainStreamById(out MPMainStream cMainStream, int nIdMainStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMainStreams", ReplyAction="http://tempuri.org/IPelvaRia/GetMainStreamsResponse")]
        StatuseStatus GetMainStreams(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, MPSearchCriteriaMainStream cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMainStreamsByCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/GetMainStreamsByCostCenterResponse")]
        StatuseStatus GetMainStreamsByCostCenter(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, int nIdCostCenter, string csTableName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMainStreamsByActivity", ReplyAction="http://tempuri.org/IPelvaRia/GetMainStreamsByActivityResponse")]
        StatuseStatus GetMainStreamsByActivity(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, int nIdActivity, string csTableName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteMainStream", ReplyAction="http://tempuri.org/IPelvaRia/DeleteMainStreamResponse")]
        StatuseStatus DeleteMainStream(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetChildrenByCostCenter", ReplyAction="http://tempuri.org/IPelvaRia/GetChildrenByCostCenterResponse")]
        StatuseStatus GetChildrenByCostCenter(out System.Collections.Generic.List<MPCostCenter> cChildrens, int nIdMainCostCenter, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetQuotes", ReplyAction="http://tempuri.org/IPelvaRia/GetQuotesResponse")]
        StatuseStatus GetQuotes(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, MPSearchCriteriaQuote cSearchCriteria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveVat", ReplyAction="http://tempuri.org/IPelvaRia/SaveVatResponse")]
        StatuseStatus SaveVat(ref MPVat cVat);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetVatByNationCode", ReplyAction="http://tempuri.org/IPelvaRia/GetVatByNationCodeResponse")]
        StatuseStatus GetVatByNationCode(out System.Collections.Generic.List<MPVat> cVats, System.Nullable<MPDefinitioneState> eState, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetDefaultVat", ReplyAction="http://tempuri.org/IPelvaRia/GetDefaultVatResponse")]
        StatuseStatus GetDefaultVat(out MPVat cVat, string csNationCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetVatById", ReplyAction="http://tempuri.org/IPelvaRia/GetVatByIdResponse")]
        StatuseStatus GetVatById(out MPVat cVat, int nIdVat);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteVat", ReplyAction="http://tempuri.org/IPelvaRia/DeleteVatResponse")]
        StatuseStatus DeleteVat(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistVat", ReplyAction="http://tempuri.org/IPelvaRia/ExistVatResponse")]
        bool ExistVat(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLocalDefaultVat", ReplyAction="http://tempuri.org/IPelvaRia/GetLocalDefaultVatResponse")]
        StatuseStatus GetLocalDefaultVat(out MPVat cVat);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLocalDefaultVats", ReplyAction="http://tempuri.org/IPelvaRia/GetLocalDefaultVatsResponse")]
        StatuseStatus GetLocalDefaultVats(out System.Collections.Generic.List<MPVat> cVats, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUnitMeasurement", ReplyAction="http://tempuri.org/IPelvaRia/SaveUnitMeasurementResponse")]
        StatuseStatus SaveUnitMeasurement(ref MPUnitMeasurement cUnit);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUnitMeasurementById", ReplyAction="http://tempuri.org/IPelvaRia/GetUnitMeasurementByIdResponse")]
        StatuseStatus GetUnitMeasurementById(out MPUnitMeasurement cUnit, int nIdUnit);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUnitMeasurementByNationCode", ReplyAction="http://tempuri.org/IPelvaRia/GetUnitMeasurementByNationCodeResponse")]
        StatuseStatus GetUnitMeasurementByNationCode(out System.Collections.Generic.List<MPUnitMeasurement> cUnits, System.Nullable<MPDefinitioneState> eState, int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteUnitMeasurement", ReplyAction="http://tempuri.org/IPelvaRia/DeleteUnitMeasurementResponse")]
        StatuseStatus DeleteUnitMeasurement(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistUnitMeasurement", ReplyAction="http://tempuri.org/IPelvaRia/ExistUnitMeasurementResponse")]
        bool ExistUnitMeasurement(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetLocalUnitMeasurements", ReplyAction="http://tempuri.org/IPelvaRia/GetLocalUnitMeasurementsResponse")]
        StatuseStatus GetLocalUnitMeasurements(out System.Collections.Generic.List<MPUnitMeasurement> cUnits, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProfile", ReplyAction="http://tempuri.org/IPelvaRia/SaveProfileResponse")]
        StatuseStatus SaveProfile(ref MPProfile cProfile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProfileById", ReplyAction="http://tempuri.org/IPelvaRia/GetProfileByIdResponse")]
        StatuseStatus GetProfileById(out MPProfile cProfile, int nIdProfile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProfileByUser", ReplyAction="http://tempuri.org/IPelvaRia/GetProfileByUserResponse")]
        StatuseStatus GetProfileByUser(out MPProfile cProfile, int nIdUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProfile", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProfileResponse")]
        StatuseStatus DeleteProfile(out string csMess, int nIdProfile, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextInvoiceNumberByYear", ReplyAction="http://tempuri.org/IPelvaRia/GetNextInvoiceNumberByYearResponse")]
        StatuseStatus GetNextInvoiceNumberByYear(out int nInvoiceNumber, int nIdCompany, string csCodeNumber, MPInvoice.eTypeInvoice eTypeInvoice, int nYear);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalByCodeResponse")]
        StatuseStatus GetAccountingCausalByCode(out MPAccountingCausal cAccounting, int nIdCompany, int nCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingParticleByCausal", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingParticleByCausalResponse")]
        StatuseStatus GetAccountingParticleByCausal(out System.Collections.Generic.List<MPAccountingParticle> cParticles, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPAccountingPlan.eTypeAccounting> eTypePlan, int nIdCausal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/InitializeEnvironment", ReplyAction="http://tempuri.org/IPelvaRia/InitializeEnvironmentResponse")]
        StatuseStatus InitializeEnvironment(int nIdNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUserById", ReplyAction="http://tempuri.org/IPelvaRia/GetUserByIdResponse")]
        StatuseStatus GetUserById(out MPUser cUser, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveUser", ReplyAction="http://tempuri.org/IPelvaRia/SaveUserResponse")]
        StatuseStatus SaveUser(ref MPUser cUser, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteUser", ReplyAction="http://tempuri.org/IPelvaRia/DeleteUserResponse")]
        StatuseStatus DeleteUser(out string csMess, int nIdUser, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/AffiliateToCompanies", ReplyAction="http://tempuri.org/IPelvaRia/AffiliateToCompaniesResponse")]
        StatuseStatus AffiliateToCompanies(MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, bool bDeleteOldItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanies", ReplyAction="http://tempuri.org/IPelvaRia/GetCompaniesResponse")]
        StatuseStatus GetCompanies(out System.Collections.Generic.List<MPCompany> cCompanies, System.Nullable<MPDefinitioneState> eStatus);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanyById", ReplyAction="http://tempuri.org/IPelvaRia/GetCompanyByIdResponse")]
        StatuseStatus GetCompanyById(out MPCompany cCompany, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveCompany", ReplyAction="http://tempuri.org/IPelvaRia/SaveCompanyResponse")]
        StatuseStatus SaveCompany(ref MPCompany cCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteCompany", ReplyAction="http://tempuri.org/IPelvaRia/DeleteCompanyResponse")]
        StatuseStatus DeleteCompany(out string csMess, int nIdCompany, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompaniesByUser", ReplyAction="http://tempuri.org/IPelvaRia/GetCompaniesByUserResponse")]
        StatuseStatus GetCompaniesByUser(out System.Collections.Generic.List<MPCompany> cCompanies, int nIdUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetUsersByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetUsersByCompanyResponse")]
        StatuseStatus GetUsersByCompany(out System.Collections.Generic.List<MPUser> cUsers, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/LogIn", ReplyAction="http://tempuri.org/IPelvaRia/LogInResponse")]
        StatuseStatus LogIn(out MPUser cUser, out MPProfile cUserProfile, string csLogin, string csPassword, bool bInitializeEnvironment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePerson", ReplyAction="http://tempuri.org/IPelvaRia/SavePersonResponse")]
        StatuseStatus SavePerson(ref MPPerson cPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SavePersonAndCheckDuplicate", ReplyAction="http://tempuri.org/IPelvaRia/SavePersonAndCheckDuplicateResponse")]
        StatuseStatus SavePersonAndCheckDuplicate(ref MPPerson cPerson, bool bCheckDuplicate);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonById", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonByIdResponse")]
        StatuseStatus GetPersonById(out MPPerson cPerson, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetPersonById1", ReplyAction="http://tempuri.org/IPelvaRia/GetPersonById1Response")]
        StatuseStatus GetPersonById1(out MPPerson cPerson, int nId, bool bRetrieveExtensionFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeletePerson", ReplyAction="http://tempuri.org/IPelvaRia/DeletePersonResponse")]
        StatuseStatus DeletePerson(out string csMess, int nIdPerson, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingPlan", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingPlanResponse")]
        StatuseStatus DeleteAccountingPlan(out string csMess, int nIdAccountingPlan, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccounting", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingResponse")]
        StatuseStatus SaveAccounting(ref MPAccountingPlan cAccounting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlanById", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlanByIdResponse")]
        StatuseStatus GetAccountingPlanById(out MPAccountingPlan cAccountingPlan, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlans", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlansResponse")]
        StatuseStatus GetAccountingPlans(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingByMaster", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingByMasterResponse")]
        StatuseStatus GetAccountingByMaster(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdMaster, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, XpoUtilityColumnOrder eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAddress", ReplyAction="http://tempuri.org/IPelvaRia/SaveAddressResponse")]
        StatuseStatus SaveAddress(ref MPAddress cAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAddressById", ReplyAction="http://tempuri.org/IPelvaRia/GetAddressByIdResponse")]
        StatuseStatus GetAddressById(out MPAddress cAddress, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAddressByPerson", ReplyAction="http://tempuri.org/IPelvaRia/GetAddressByPersonResponse")]
        StatuseStatus GetAddressByPerson(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAddressesByPerson", ReplyAction="http://tempuri.org/IPelvaRia/SaveAddressesByPersonResponse")]
        StatuseStatus SaveAddressesByPerson(int nIdPerson, System.Collections.Generic.List<MPAddress> cAddresses);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersByAccounting", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersByAccountingResponse")]
        StatuseStatus GetMastersByAccounting(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdAccounting, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccountingCausal", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingCausalResponse")]
        StatuseStatus SaveAccountingCausal(ref MPAccountingCausal cAccounting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingCausal", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingCausalResponse")]
        StatuseStatus DeleteAccountingCausal(out string csMess, int nIdAccounting, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalById", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalByIdResponse")]
        StatuseStatus GetAccountingCausalById(out MPAccountingCausal cAccounting, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalsByState", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalsByStateResponse")]
        StatuseStatus GetAccountingCausalsByState(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveAccountingParticle", ReplyAction="http://tempuri.org/IPelvaRia/SaveAccountingParticleResponse")]
        StatuseStatus SaveAccountingParticle(ref MPAccountingParticle cAccounting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAccountingParticle", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAccountingParticleResponse")]
        StatuseStatus DeleteAccountingParticle(out string csMess, int nIdAccounting, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingParticleById", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingParticleByIdResponse")]
        StatuseStatus GetAccountingParticleById(out MPAccountingParticle cAccounting, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProduct", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductResponse")]
        StatuseStatus SaveProduct(ref MPProduct cProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProduct", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProductResponse")]
        StatuseStatus DeleteProduct(out string csMess, int nIdProduct, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductById", ReplyAction="http://tempuri.org/IPelvaRia/GetProductByIdResponse")]
        StatuseStatus GetProductById(out MPProduct cProduct, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsByCompanyResponse")]
        StatuseStatus GetProductsByCompany(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInvoice", ReplyAction="http://tempuri.org/IPelvaRia/SaveInvoiceResponse")]
        StatuseStatus SaveInvoice(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInvoice", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInvoiceResponse")]
        StatuseStatus DeleteInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceById", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceByIdResponse")]
        StatuseStatus GetInvoiceById(out MPInvoice cInvoice, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoices", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoicesResponse")]
        StatuseStatus GetInvoices(out int nTotal, out System.Collections.Generic.List<MPInvoice> cInvoices, MPSearchCriteriaInvoice cSearchInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveInvoiceRowByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/SaveInvoiceRowByInvoiceResponse")]
        StatuseStatus SaveInvoiceRowByInvoice(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInvoiceRow", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInvoiceRowResponse")]
        StatuseStatus DeleteInvoiceRow(out string csMess, int nId, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowById", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowByIdResponse")]
        StatuseStatus GetInvoiceRowById(out MPProductPersonRow cRow, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetInvoiceRowByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/GetInvoiceRowByInvoiceResponse")]
        StatuseStatus GetInvoiceRowByInvoice(out System.Collections.Generic.List<MPProductPersonRow> cRows, int nIdInvoice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingCausalsByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingCausalsByCompanyResponse")]
        StatuseStatus GetAccountingCausalsByCompany(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingByMaster1", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingByMaster1Response")]
        StatuseStatus GetAccountingByMaster1(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdMaster);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlans1", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlans1Response")]
        StatuseStatus GetAccountingPlans1(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersByAccounting1", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersByAccounting1Response")]
        StatuseStatus GetMastersByAccounting1(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdAccounting);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetCompanies1", ReplyAction="http://tempuri.org/IPelvaRia/GetCompanies1Response")]
        StatuseStatus GetCompanies1(out System.Collections.Generic.List<MPCompany> cCompanies);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductsByCompany1", ReplyAction="http://tempuri.org/IPelvaRia/GetProductsByCompany1Response")]
        StatuseStatus GetProductsByCompany1(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, string csSearchFullText, int nFrom, int nTake);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistUsers", ReplyAction="http://tempuri.org/IPelvaRia/ExistUsersResponse")]
        bool ExistUsers();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/CreateDefaultAccountingPlan", ReplyAction="http://tempuri.org/IPelvaRia/CreateDefaultAccountingPlanResponse")]
        StatuseStatus CreateDefaultAccountingPlan(int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAccountingPlanByComposeCode", ReplyAction="http://tempuri.org/IPelvaRia/GetAccountingPlanByComposeCodeResponse")]
        StatuseStatus GetAccountingPlanByComposeCode(out MPAccountingPlan cAccountingPlan, int nIdCompany, string csComposeCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetAddressByPerson1", ReplyAction="http://tempuri.org/IPelvaRia/GetAddressByPerson1Response")]
        StatuseStatus GetAddressByPerson1(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson, System.Nullable<MPAddress.eTypeAddress> eTypeAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteInvoiceRowByInvoice", ReplyAction="http://tempuri.org/IPelvaRia/DeleteInvoiceRowByInvoiceResponse")]
        StatuseStatus DeleteInvoiceRowByInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersByCompany", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersByCompanyResponse")]
        StatuseStatus GetMastersByCompany(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersByCompany1", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersByCompany1Response")]
        StatuseStatus GetMastersByCompany1(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistCompany", ReplyAction="http://tempuri.org/IPelvaRia/ExistCompanyResponse")]
        bool ExistCompany();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextMasterCode", ReplyAction="http://tempuri.org/IPelvaRia/GetNextMasterCodeResponse")]
        StatuseStatus GetNextMasterCode(out int nNextCode, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNextAccountingCode", ReplyAction="http://tempuri.org/IPelvaRia/GetNextAccountingCodeResponse")]
        StatuseStatus GetNextAccountingCode(out int nNextCode, int nIdMaster);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteAddress", ReplyAction="http://tempuri.org/IPelvaRia/DeleteAddressResponse")]
        StatuseStatus DeleteAddress(out string csMess, int nIdAddress, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveSupplierByCompany", ReplyAction="http://tempuri.org/IPelvaRia/SaveSupplierByCompanyResponse")]
        StatuseStatus SaveSupplierByCompany(out MPPerson cSupplier, int nIdCompany);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/SaveProductCategoryResponse")]
        StatuseStatus SaveProductCategory(out MPCategory cSavedCategory, MPCategory cCategory);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/DeleteProductCategoryResponse")]
        StatuseStatus DeleteProductCategory(out string csMess, int nIdCategory, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategoriesByParent", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategoriesByParentResponse")]
        StatuseStatus GetProductCategoriesByParent(out System.Collections.Generic.List<MPCategory> cCategories, int nIdParent, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategoriesByParent1", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategoriesByParent1Response")]
        StatuseStatus GetProductCategoriesByParent1(out System.Collections.Generic.List<MPCategory> cCategories, int nIdParent);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategoryById", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategoryByIdResponse")]
        StatuseStatus GetProductCategoryById(out MPCategory cProductCategory, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategories", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategoriesResponse")]
        StatuseStatus GetProductCategories(out System.Collections.Generic.List<MPCategory> cCategories, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetProductCategories1", ReplyAction="http://tempuri.org/IPelvaRia/GetProductCategories1Response")]
        StatuseStatus GetProductCategories1(out System.Collections.Generic.List<MPCategory> cCategories);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersProductCategoryByChildren", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersProductCategoryByChildrenResponse")]
        StatuseStatus GetMastersProductCategoryByChildren(out System.Collections.Generic.List<MPCategory> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetMastersProductCategoryByChildren1", ReplyAction="http://tempuri.org/IPelvaRia/GetMastersProductCategoryByChildren1Response")]
        StatuseStatus GetMastersProductCategoryByChildren1(out System.Collections.Generic.List<MPCategory> cParents, int nIdChildren);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetParentsProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/GetParentsProductCategoryResponse")]
        StatuseStatus GetParentsProductCategory(out System.Collections.Generic.List<MPCategory> cParents, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCategory.eTypology> eTypology, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetParentsProductCategory1", ReplyAction="http://tempuri.org/IPelvaRia/GetParentsProductCategory1Response")]
        StatuseStatus GetParentsProductCategory1(out System.Collections.Generic.List<MPCategory> cParents, System.Nullable<MPCategory.eTypology> eTypology);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistProductCategory", ReplyAction="http://tempuri.org/IPelvaRia/ExistProductCategoryResponse")]
        bool ExistProductCategory();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveNation", ReplyAction="http://tempuri.org/IPelvaRia/SaveNationResponse")]
        StatuseStatus SaveNation(ref MPNation cNation);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteNation", ReplyAction="http://tempuri.org/IPelvaRia/DeleteNationResponse")]
        StatuseStatus DeleteNation(out string csMess, int nIdNation, bool bCheckIntegrity);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNationById", ReplyAction="http://tempuri.org/IPelvaRia/GetNationByIdResponse")]
        StatuseStatus GetNationById(out MPNation cNation, int nId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNations", ReplyAction="http://tempuri.org/IPelvaRia/GetNationsResponse")]
        StatuseStatus GetNations(out System.Collections.Generic.List<MPNation> cNations, System.Nullable<MPDefinitioneState> eState);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNations1", ReplyAction="http://tempuri.org/IPelvaRia/GetNations1Response")]
        StatuseStatus GetNations1(out System.Collections.Generic.List<MPNation> cNations);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/ExistNation", ReplyAction="http://tempuri.org/IPelvaRia/ExistNationResponse")]
        bool ExistNation();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/GetNationByCode", ReplyAction="http://tempuri.org/IPelvaRia/GetNationByCodeResponse")]
        StatuseStatus GetNationByCode(out MPNation cNation, string csCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/SaveManufacturer", ReplyAction="http://tempuri.org/IPelvaRia/SaveManufacturerResponse")]
        StatuseStatus SaveManufacturer(ref MPManufacturer cManufact);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPelvaRia/DeleteManufacturer", ReplyAction="http://tempuri.org/IPelvaRia/DeleteManufacturerResponse")]
        StatuseStatus DeleteManufacturer(out string csMess, int nIdManufacturer, bool bCheckIntegrity);
    }
}
