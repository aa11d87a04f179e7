namespace LicUtility.PelvaRia
{
    [System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	public class PelvaRiaClient : System.ServiceModel.ClientBase<IPelvaRia>, IPelvaRia
	{
		public PelvaRiaClient()
		{
		}

		public StatuseStatus AssociateAclToGroup(System.Collections.Generic.List<MPAcl> cAcls, MPUserGroup cGroup, bool bDeleteOldItems, bool bEditCanExcecute)
		{
			return base.Channel.AssociateAclToGroup(cAcls, cGroup, bDeleteOldItems, bEditCanExcecute);
		}

		public StatuseStatus AssociateUsersToGroup(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute)
		{
			return base.Channel.AssociateUsersToGroup(cGroup, cUsers, cAcls, bDeleteOldUserInGroup, bDeleteOldAcls, bEditCanExcecute);
		}

		public void RegisterUserGroup(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute, int nIdNation)
		{
			base.Channel.RegisterUserGroup(cGroup, cUsers, cAcls, bDeleteOldUserInGroup, bDeleteOldAcls, bEditCanExcecute, nIdNation);
		}

		public StatuseStatus AssociateUsers(MPUserGroup cGroup, System.Collections.Generic.List<MPUser> cUsers, bool bDeleteOldItems)
		{
			return base.Channel.AssociateUsers(cGroup, cUsers, bDeleteOldItems);
		}

		public StatuseStatus AssociateUsersToGroup1(MPUserGroup cGroup, System.Collections.Generic.List<MPAcl> cAcls, bool bDeleteOldUserInGroup, bool bDeleteOldAcls, bool bEditCanExcecute)
		{
			return base.Channel.AssociateUsersToGroup1(cGroup, cAcls, bDeleteOldUserInGroup, bDeleteOldAcls, bEditCanExcecute);
		}

		public StatuseStatus GetItemsByCriteria(out int nTotal, out System.Collections.Generic.List<object> cItems, string csCriteria, string csAssemblyQualifiedName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<int> nFrom, System.Nullable<int> nTake)
		{
			return base.Channel.GetItemsByCriteria(out nTotal, out cItems, csCriteria, csAssemblyQualifiedName, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetObjectById(out object cResult, int nId, string csAssemblyQualifiedName)
		{
			return base.Channel.GetObjectById(out cResult, nId, csAssemblyQualifiedName);
		}

		public StatuseStatus GetCountItems(out int nCount, string csAssemblyQualifiedName, string csCriteria)
		{
			return base.Channel.GetCountItems(out nCount, csAssemblyQualifiedName, csCriteria);
		}

		public StatuseStatus GetActivityRecursiveParents(out System.Collections.Generic.List<MPTask> cParents, int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveParents(out cParents, nId, eState);
		}

		public StatuseStatus GetActivityRecursiveParents1(out System.Collections.Generic.List<MPTicket> cParents, int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveParents1(out cParents, nId, eState);
		}

		public StatuseStatus GetActivityRecursiveParents2(out System.Collections.Generic.List<MPActivity> cParents, int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveParents2(out cParents, nId, eState);
		}

		public StatuseStatus GetActivityRecursiveParents3(out System.Collections.Generic.List<MPJobOrder> cParents, int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveParents3(out cParents, nId, eState);
		}

		public StatuseStatus SaveQuote1(ref MPQuote cQuote)
		{
			return base.Channel.SaveQuote1(ref cQuote);
		}

		public StatuseStatus GetXpoPersistentObjectTypeByDto(out MPPersistentObjectType cPersistentType, string csDtoNamespace)
		{
			return base.Channel.GetXpoPersistentObjectTypeByDto(out cPersistentType, csDtoNamespace);
		}

		public StatuseStatus GetCountTask(out int nCount, MPSearchCriteriaTask cSearchCriteria)
		{
			return base.Channel.GetCountTask(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetInvoicesWithBalance(out int nTotal, out System.Collections.Generic.List<MPInvoiceWithBalance> cInvoices, MPSearchCriteriaInvoiceWithBalance cSearchCriteria)
		{
			return base.Channel.GetInvoicesWithBalance(out nTotal, out cInvoices, cSearchCriteria);
		}

		public StatuseStatus GetCountAccountingJornRows(out int nCount, MPSearchCriteriaAccountingJornRow cSearchCriteria)
		{
			return base.Channel.GetCountAccountingJornRows(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetAccountingJornRows(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cItems, MPSearchCriteriaAccountingJornRow cSearchCriteria)
		{
			return base.Channel.GetAccountingJornRows(out nTotal, out cItems, cSearchCriteria);
		}

		public StatuseStatus GetCountAccountingPlans(out int nCount, MPSearchCriteriaAccountingPlan cSearchCriteria)
		{
			return base.Channel.GetCountAccountingPlans(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetAccountingPlans2(out int nTotal, out System.Collections.Generic.List<MPAccountingPlan> cItems, MPSearchCriteriaAccountingPlan cSearchCriteria)
		{
			return base.Channel.GetAccountingPlans2(out nTotal, out cItems, cSearchCriteria);
		}

		public StatuseStatus RemovePersonFromCategory(int nIdPerson, int nIdCategory)
		{
			return base.Channel.RemovePersonFromCategory(nIdPerson, nIdCategory);
		}

		public StatuseStatus SaveAccountingJornRows(MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cRows)
		{
			return base.Channel.SaveAccountingJornRows(cJournalEntry, cRows);
		}

		public StatuseStatus RegisterInvoiceAccountingJournalEntry1(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cInvoiceRows, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows, System.Collections.Generic.List<MPVatMovement> cVatMovements)
		{
			return base.Channel.RegisterInvoiceAccountingJournalEntry1(cInvoice, cInvoiceRows, cJournalEntry, cJournalRows, cVatMovements);
		}

		public StatuseStatus RegisterPaymentAccountingJournalEntry1(MPPayment cPayment, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows)
		{
			return base.Channel.RegisterPaymentAccountingJournalEntry1(cPayment, cJournalEntry, cJournalRows);
		}

		public StatuseStatus SaveCrmPerson(ref MPCrmPerson cPerson, bool bCheckDuplicate)
		{
			return base.Channel.SaveCrmPerson(ref cPerson, bCheckDuplicate);
		}

		public StatuseStatus SaveProductDownloadLink(ref MPProductDownloadLink cProductDownloadLink)
		{
			return base.Channel.SaveProductDownloadLink(ref cProductDownloadLink);
		}

		public StatuseStatus DeleteProductDownloadLink(out string csMess, int nIdProductDownloadLink, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProductDownloadLink(out csMess, nIdProductDownloadLink, bCheckIntegrity);
		}

		public StatuseStatus GetCountProductDownloadLinks(out int nCount, MPSearchCriteriaProductDownloadLink cSearchCriteria)
		{
			return base.Channel.GetCountProductDownloadLinks(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetProductDownloadLinks(out int nTotal, out System.Collections.Generic.List<MPProductDownloadLink> cProductDownloadLinks, MPSearchCriteriaProductDownloadLink cSearchCriteria)
		{
			return base.Channel.GetProductDownloadLinks(out nTotal, out cProductDownloadLinks, cSearchCriteria);
		}

		public StatuseStatus GetProductDownloadLinkBy(out int nTotal, out System.Collections.Generic.List<MPProductDownloadLink> cItems, int nIdProduct)
		{
			return base.Channel.GetProductDownloadLinkBy(out nTotal, out cItems, nIdProduct);
		}

		public StatuseStatus GetLinkDownload(out string csLink, int nIdProd, System.DateTime cEndDate)
		{
			return base.Channel.GetLinkDownload(out csLink, nIdProd, cEndDate);
		}

		public StatuseStatus GetLinkDownload1(out string csLink, System.Collections.Generic.List<MPProductDownloadLink> cLinks, System.DateTime cEndDate)
		{
			return base.Channel.GetLinkDownload1(out csLink, cLinks, cEndDate);
		}

		public StatuseStatus GetCrmPersonById(out MPCrmPerson cPerson, int nId)
		{
			return base.Channel.GetCrmPersonById(out cPerson, nId);
		}

		public StatuseStatus GetCrmPersonById1(out MPCrmPerson cPerson, int nId, bool bRetrieveExtensionFields)
		{
			return base.Channel.GetCrmPersonById1(out cPerson, nId, bRetrieveExtensionFields);
		}

		public StatuseStatus GetCrmPersonByPerson(out MPCrmPerson cCrmPerson, int nIdPerson)
		{
			return base.Channel.GetCrmPersonByPerson(out cCrmPerson, nIdPerson);
		}

		public StatuseStatus GetCrmPersonByPerson1(out MPCrmPerson cCrmPerson, int nIdPerson, bool bRetrieveExtensionFields)
		{
			return base.Channel.GetCrmPersonByPerson1(out cCrmPerson, nIdPerson, bRetrieveExtensionFields);
		}

		public StatuseStatus GetNextProductCodeByCompany(out string csProductCode, int nIdCompany, string csPrefix)
		{
			return base.Channel.GetNextProductCodeByCompany(out csProductCode, nIdCompany, csPrefix);
		}

		public StatuseStatus SaveOrder(MPOrder cOrder, System.Collections.Generic.List<MPOrderRow> cRows)
		{
			return base.Channel.SaveOrder(cOrder, cRows);
		}

		public StatuseStatus GetPersonByLoginPassword(out MPPerson cPerson, string csLogin, string csPsw)
		{
			return base.Channel.GetPersonByLoginPassword(out cPerson, csLogin, csPsw);
		}

		public StatuseStatus CreateLoginPswByEmail(out string csLogin, out string csPsw, string csEmail)
		{
			return base.Channel.CreateLoginPswByEmail(out csLogin, out csPsw, csEmail);
		}

		public StatuseStatus GetItemsByCriteria1(out System.Collections.Generic.List<object> cItems, string csCriteria, string csAssemblyQualifiedName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<int> nFrom, System.Nullable<int> nTake)
		{
			return base.Channel.GetItemsByCriteria1(out cItems, csCriteria, csAssemblyQualifiedName, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus SaveCrmConfiguration(MPCrmConfiguration cCrmConfiguration)
		{
			return base.Channel.SaveCrmConfiguration(cCrmConfiguration);
		}

		public StatuseStatus GetCrmConfiguration(out MPCrmConfiguration cCrmConfiguration, int nIdCompany)
		{
			return base.Channel.GetCrmConfiguration(out cCrmConfiguration, nIdCompany);
		}

		public StatuseStatus ExistCrmConfiguration(out bool bExist, int nIdCompany)
		{
			return base.Channel.ExistCrmConfiguration(out bExist, nIdCompany);
		}

		public StatuseStatus GetCountCrmConfigurations(out int nCount, int nIdCompany)
		{
			return base.Channel.GetCountCrmConfigurations(out nCount, nIdCompany);
		}

		public StatuseStatus GetCountUsers(out int nCount, MPSearchCriteriaUser cSearchCriteria)
		{
			return base.Channel.GetCountUsers(out nCount, cSearchCriteria);
		}

		public StatuseStatus AssociateToCategories4(MPProduct cProduct, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems)
		{
			return base.Channel.AssociateToCategories4(cProduct, cCategories, bDeleteOldItems);
		}

		public StatuseStatus GetCategoriesByProduct(out System.Collections.Generic.List<MPCategory> cCategories, int nIdProduct)
		{
			return base.Channel.GetCategoriesByProduct(out cCategories, nIdProduct);
		}

		public StatuseStatus GetCategory_ActivityBy(out System.Collections.Generic.List<MPKeyValuePairOfMPCategoryMPActivityktKu2Poa> cItems, System.Nullable<int> nIdCategory, System.Nullable<int> nIdPerson)
		{
			return base.Channel.GetCategory_ActivityBy(out cItems, nIdCategory, nIdPerson);
		}

		public StatuseStatus FactoryAccountingJornRowByCausal(out System.Collections.Generic.List<MPAccountingJornRow> cRows, MPAccountingJournalEntry cEntry, MPAccountingCausal cCausal, double dTaxable, double dVat, double dTotal, double dWithholding)
		{
			return base.Channel.FactoryAccountingJornRowByCausal(out cRows, cEntry, cCausal, dTaxable, dVat, dTotal, dWithholding);
		}

		public StatuseStatus AddEmailToBlackList(string csEmail)
		{
			return base.Channel.AddEmailToBlackList(csEmail);
		}

		public StatuseStatus ExecuteCommand(string csCommand, System.Collections.Generic.List<ParameterField> cParameters)
		{
			return base.Channel.ExecuteCommand(csCommand, cParameters);
		}

		public StatuseStatus GetPersonBySerialCode(out MPPerson cPerson, string csSerial)
		{
			return base.Channel.GetPersonBySerialCode(out cPerson, csSerial);
		}

		public StatuseStatus GetDdtRowById(out MPDdtRow cDdtRow, int nIdRow)
		{
			return base.Channel.GetDdtRowById(out cDdtRow, nIdRow);
		}

		public string EncodeStringAsMd5(string csValue)
		{
			return base.Channel.EncodeStringAsMd5(csValue);
		}

		public StatuseStatus GetActivities1(out System.Collections.Generic.List<MPActivity> cActivities, MPSearchCriteriaActivity cSearchCriteria)
		{
			return base.Channel.GetActivities1(out cActivities, cSearchCriteria);
		}

		public StatuseStatus GetMaxRevision(out int nReview, MPSearchCriteriaAttachment cSearchCriteria)
		{
			return base.Channel.GetMaxRevision(out nReview, cSearchCriteria);
		}

		public StatuseStatus GetActivities3(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cInvoiceRows, MPAccountingJournalEntry cJournalEntry, System.Collections.Generic.List<MPAccountingJornRow> cJournalRows)
		{
			return base.Channel.GetActivities3(cInvoice, cInvoiceRows, cJournalEntry, cJournalRows);
		}

		public StatuseStatus SaveCompanyParam(ref MPCompanyParam cParam)
		{
			return base.Channel.SaveCompanyParam(ref cParam);
		}

		public MPCompanyParam GetCompanyParamByCompany(int nIdCompany)
		{
			return base.Channel.GetCompanyParamByCompany(nIdCompany);
		}

		public StatuseStatus AssociateSuppliersToProduct2(int nIdNation, System.Collections.Generic.List<SupplierProductWithPrice> cItems)
		{
			return base.Channel.AssociateSuppliersToProduct2(nIdNation, cItems);
		}

		public byte[] GenerateQuotePdf(out string csSuggestedFileName, int nIdQuote, int nIdNation, int nIdCompany, bool bTitlePage, bool bEndPage)
		{
			return base.Channel.GenerateQuotePdf(out csSuggestedFileName, nIdQuote, nIdNation, nIdCompany, bTitlePage, bEndPage);
		}

		public StatuseStatus SaveBom(ref MPBillOfMaterial cBom)
		{
			return base.Channel.SaveBom(ref cBom);
		}

		public StatuseStatus GetCountProducts(out int nCount, MPSearchCriteriaProduct cSearchCriteria)
		{
			return base.Channel.GetCountProducts(out nCount, cSearchCriteria);
		}

		public StatuseStatus DeleteBom(out string csMess, int nIdBom, bool bCheckIntegrity)
		{
			return base.Channel.DeleteBom(out csMess, nIdBom, bCheckIntegrity);
		}

		public StatuseStatus GetBomById(out MPBillOfMaterial cBom, int nId)
		{
			return base.Channel.GetBomById(out cBom, nId);
		}

		public StatuseStatus GetBoms(out int nTotal, out System.Collections.Generic.List<MPBillOfMaterial> cBoms, MPSearchCriteriaBillOfMaterial cSearchCriteria)
		{
			return base.Channel.GetBoms(out nTotal, out cBoms, cSearchCriteria);
		}

		public StatuseStatus GetCountBoms(out int nCount, MPSearchCriteriaBillOfMaterial cSearchCriteria)
		{
			return base.Channel.GetCountBoms(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetBomsByMaster(out int nTotal, out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId, XpoUtilityColumnOrder cColmOrder, string csOrderColm)
		{
			return base.Channel.GetBomsByMaster(out nTotal, out cBoms, nMasterId, cColmOrder, csOrderColm);
		}

		public StatuseStatus GetBomsRecursiveByMaster(out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId)
		{
			return base.Channel.GetBomsRecursiveByMaster(out cBoms, nMasterId);
		}

		public StatuseStatus GetPartOfMaterialByMaster(out System.Collections.Generic.List<MPBillOfMaterial> cBoms, int nMasterId)
		{
			return base.Channel.GetPartOfMaterialByMaster(out cBoms, nMasterId);
		}

		public System.Nullable<System.DateTime> GetExpiredDatePaymentByInvoice(MPInvoice cInvoice)
		{
			return base.Channel.GetExpiredDatePaymentByInvoice(cInvoice);
		}

		public MPActivity GetRootInvoiceActivity(int nIdInvoice)
		{
			return base.Channel.GetRootInvoiceActivity(nIdInvoice);
		}

		public StatuseStatus SendInvoiceToEProviderAndSaveActivity(out byte[] cSendedFile, out string csSendedFileName, out string csMessage, int nIdInvoice, int nIdCompany, bool bReplaceTrasmittenteWithProvider, bool bInsertTerzoIntermediario, bool bVisibleBankPaymentInfo)
		{
			return base.Channel.SendInvoiceToEProviderAndSaveActivity(out cSendedFile, out csSendedFileName, out csMessage, nIdInvoice, nIdCompany, bReplaceTrasmittenteWithProvider, bInsertTerzoIntermediario, bVisibleBankPaymentInfo);
		}

		public StatuseStatus GetGeoNationByCode(out MPGeoNation cNation, string csIso2Code)
		{
			return base.Channel.GetGeoNationByCode(out cNation, csIso2Code);
		}

		public StatuseStatus SaveInvoiceCost(ref MPInvoiceCost cInvoiceCost)
		{
			return base.Channel.SaveInvoiceCost(ref cInvoiceCost);
		}

		public StatuseStatus GetInvoiceCostByNationCode(out System.Collections.Generic.List<MPInvoiceCost> cInvoiceCosts, System.Nullable<MPDefinitioneState> eState, int nIdNation)
		{
			return base.Channel.GetInvoiceCostByNationCode(out cInvoiceCosts, eState, nIdNation);
		}

		public StatuseStatus GetInvoiceCostById(out MPInvoiceCost cInvoiceCost, int nIdInvoiceCost)
		{
			return base.Channel.GetInvoiceCostById(out cInvoiceCost, nIdInvoiceCost);
		}

		public StatuseStatus DeleteInvoiceCost(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInvoiceCost(out csMess, nId, bCheckIntegrity);
		}

		public bool ExistInvoiceCost(int nIdNation)
		{
			return base.Channel.ExistInvoiceCost(nIdNation);
		}

		public StatuseStatus GetInvoiceCostByCode(out MPInvoiceCost cInvoiceCost, System.Nullable<MPDefinitioneState> eState, string csCode)
		{
			return base.Channel.GetInvoiceCostByCode(out cInvoiceCost, eState, csCode);
		}

		public StatuseStatus GetUserByToken(out MPUser cUser, string csToken)
		{
			return base.Channel.GetUserByToken(out cUser, csToken);
		}

		public StatuseStatus GetPersonByToken(out MPPerson cPerson, string csToken)
		{
			return base.Channel.GetPersonByToken(out cPerson, csToken);
		}

		public StatuseStatus DeleteTasksBySearchCriteria(out string csMess, out int nDeletedRecords, MPSearchCriteriaTask cSearchCriteria, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTasksBySearchCriteria(out csMess, out nDeletedRecords, cSearchCriteria, bCheckIntegrity);
		}

		public StatuseStatus GetCountTicketPersonExtension(out int nCount, MPSearchCriteriaTicketPersonExtension cSearchCriteria)
		{
			return base.Channel.GetCountTicketPersonExtension(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetTicketPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPTicketPersonExtension> cTickets, MPSearchCriteriaTicketPersonExtension cSearchCriteria)
		{
			return base.Channel.GetTicketPersonExtensions(out nTotal, out cTickets, cSearchCriteria);
		}

		public StatuseStatus GetPersonDenomination(out string csDenomination, int nIdPerson)
		{
			return base.Channel.GetPersonDenomination(out csDenomination, nIdPerson);
		}

		public StatuseStatus SavePayment(ref MPPayment cPayment)
		{
			return base.Channel.SavePayment(ref cPayment);
		}

		public StatuseStatus DeletePayment(out string csMess, int nIdPayment, bool bCheckIntegrity)
		{
			return base.Channel.DeletePayment(out csMess, nIdPayment, bCheckIntegrity);
		}

		public StatuseStatus GetCountPayments(out int nCount, MPSearchCriteriaPayment cSearchCriteria)
		{
			return base.Channel.GetCountPayments(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetPayments(out int nTotal, out System.Collections.Generic.List<MPPayment> cPayments, MPSearchCriteriaPayment cSearchCriteria)
		{
			return base.Channel.GetPayments(out nTotal, out cPayments, cSearchCriteria);
		}

		public StatuseStatus RegisterPaymentAccountingJournalEntry(ref MPPayment cPayment, int nIdCompany, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal)
		{
			return base.Channel.RegisterPaymentAccountingJournalEntry(ref cPayment, nIdCompany, nIdAccountingJournalEntry, csNote, nIdAccountingCausal);
		}

		public StatuseStatus GetPaymentById(out MPPayment cPayment, int nIdPayment)
		{
			return base.Channel.GetPaymentById(out cPayment, nIdPayment);
		}

		public StatuseStatus SaveVatMovement(ref MPVatMovement cVatMovement)
		{
			return base.Channel.SaveVatMovement(ref cVatMovement);
		}

		public StatuseStatus DeleteVatMovement(out string csMess, int nIdVatMovement, bool bCheckIntegrity)
		{
			return base.Channel.DeleteVatMovement(out csMess, nIdVatMovement, bCheckIntegrity);
		}

		public StatuseStatus GetVatMovements(out int nTotal, out System.Collections.Generic.List<MPVatMovement> cVatMovements, MPSearchCriteriaVatMovement cSearchCriteria)
		{
			return base.Channel.GetVatMovements(out nTotal, out cVatMovements, cSearchCriteria);
		}

		public StatuseStatus GetCountVatMovements(out int nCount, MPSearchCriteriaVatMovement cSearchCriteria)
		{
			return base.Channel.GetCountVatMovements(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetVatMovementBy(out MPVatMovement cVatMovement, int nVatId, int nIdAccountingJournalEntry)
		{
			return base.Channel.GetVatMovementBy(out cVatMovement, nVatId, nIdAccountingJournalEntry);
		}

		public StatuseStatus UpdateUser(ref MPUser cUser)
		{
			return base.Channel.UpdateUser(ref cUser);
		}

		public StatuseStatus SaveDdt(ref MPDdt cDdt, System.Collections.Generic.List<MPDdtRow> cRows)
		{
			return base.Channel.SaveDdt(ref cDdt, cRows);
		}

		public StatuseStatus DeleteDdt(out string csMess, int nIdDdt, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDdt(out csMess, nIdDdt, bCheckIntegrity);
		}

		public StatuseStatus GetDdts(out int nTotal, out System.Collections.Generic.List<MPDdt> cDdts, MPSearchCriteriaDdt cSearchCriteria)
		{
			return base.Channel.GetDdts(out nTotal, out cDdts, cSearchCriteria);
		}

		public StatuseStatus GetNextDdtNumberByYear(out int nNumber, int nIdCompany, string csCodeNumber, MPDdt.eTypeDdt eType, int nYear)
		{
			return base.Channel.GetNextDdtNumberByYear(out nNumber, nIdCompany, csCodeNumber, eType, nYear);
		}

		public StatuseStatus SaveDdtRows(System.Collections.Generic.List<MPDdtRow> cRows)
		{
			return base.Channel.SaveDdtRows(cRows);
		}

		public StatuseStatus SaveDdtRow(ref MPDdtRow cRow)
		{
			return base.Channel.SaveDdtRow(ref cRow);
		}

		public StatuseStatus GetDdtRows(out int nTotal, out System.Collections.Generic.List<MPDdtRow> cRows, MPSearchCriteriaDdtRow cSearchCriteria)
		{
			return base.Channel.GetDdtRows(out nTotal, out cRows, cSearchCriteria);
		}

		public StatuseStatus SaveDdtRowByDdt(MPDdt cDdt, System.Collections.Generic.List<MPDdtRow> cRows)
		{
			return base.Channel.SaveDdtRowByDdt(cDdt, cRows);
		}

		public StatuseStatus DeleteDdtRow(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDdtRow(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus DeleteDdtRowByDdt(out string csMess, int nIdDdt, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDdtRowByDdt(out csMess, nIdDdt, bCheckIntegrity);
		}

		public StatuseStatus GetDdtRowByType(out System.Collections.Generic.List<MPDdtRow> cBomRows, int nIdDdt)
		{
			return base.Channel.GetDdtRowByType(out cBomRows, nIdDdt);
		}

		public StatuseStatus GetDdtRowChildrensByParent(out System.Collections.Generic.List<MPDdtRow> cChildrens, int nIdDdtRow)
		{
			return base.Channel.GetDdtRowChildrensByParent(out cChildrens, nIdDdtRow);
		}

		public StatuseStatus GetDdtRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPDdtRow> cChildrens, int nIdRowParent)
		{
			return base.Channel.GetDdtRowRecursiveChildrensByParent(out cChildrens, nIdRowParent);
		}

		public bool DdtRowHasChildren(int nIdDdtRow)
		{
			return base.Channel.DdtRowHasChildren(nIdDdtRow);
		}

		public StatuseStatus DeleteDdtRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDdtRowChildrens(out csMess, nIdRow, bCheckIntegrity);
		}

		public StatuseStatus SaveInvoice1(ref MPInvoice cInvoice)
		{
			return base.Channel.SaveInvoice1(ref cInvoice);
		}

		public StatuseStatus GetDdtById(out MPDdt cDdt, int nId)
		{
			return base.Channel.GetDdtById(out cDdt, nId);
		}

		public StatuseStatus SaveCausalTransport(ref MPCausalTransport cCausalTransport)
		{
			return base.Channel.SaveCausalTransport(ref cCausalTransport);
		}

		public StatuseStatus DeleteCausalTransport(out string csMess, int nIdCausalTransport, bool bCheckIntegrity)
		{
			return base.Channel.DeleteCausalTransport(out csMess, nIdCausalTransport, bCheckIntegrity);
		}

		public StatuseStatus GetCountCausalTransports(out int nCount, MPSearchCriteriaCausalTransport cSearchCriteria)
		{
			return base.Channel.GetCountCausalTransports(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetCausalTransports(out int nTotal, out System.Collections.Generic.List<MPCausalTransport> cCausalTransports, MPSearchCriteriaCausalTransport cSearchCriteria)
		{
			return base.Channel.GetCausalTransports(out nTotal, out cCausalTransports, cSearchCriteria);
		}

		public StatuseStatus SaveShippingType(ref MPShippingType cShippingType)
		{
			return base.Channel.SaveShippingType(ref cShippingType);
		}

		public StatuseStatus DeleteShippingType(out string csMess, int nIdShippingType, bool bCheckIntegrity)
		{
			return base.Channel.DeleteShippingType(out csMess, nIdShippingType, bCheckIntegrity);
		}

		public StatuseStatus GetCountShippingTypes(out int nCount, MPSearchCriteriaShippingType cSearchCriteria)
		{
			return base.Channel.GetCountShippingTypes(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetShippingTypes(out int nTotal, out System.Collections.Generic.List<MPShippingType> cShippingTypes, MPSearchCriteriaShippingType cSearchCriteria)
		{
			return base.Channel.GetShippingTypes(out nTotal, out cShippingTypes, cSearchCriteria);
		}

		public StatuseStatus SaveDdt1(ref MPDdt cDdt)
		{
			return base.Channel.SaveDdt1(ref cDdt);
		}

		public StatuseStatus InitExtendedFieldsByType(out int nCreatedFields, System.Collections.Generic.List<TablesExtentionField> cFields)
		{
			return base.Channel.InitExtendedFieldsByType(out nCreatedFields, cFields);
		}

		public StatuseStatus GetTicketById(out MPTicket cTicket, int nId)
		{
			return base.Channel.GetTicketById(out cTicket, nId);
		}

		public StatuseStatus GetMaintenanceById(out MPMaintenance cMaintenance, int nId)
		{
			return base.Channel.GetMaintenanceById(out cMaintenance, nId);
		}

		public StatuseStatus SaveDbVersion(ref MPDbVersion cEntity)
		{
			return base.Channel.SaveDbVersion(ref cEntity);
		}

		public StatuseStatus DeleteDbVersion(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDbVersion(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus GetCountDbVersions(out int nCount, MPSearchCriteriaDbVersion cSearchCriteria)
		{
			return base.Channel.GetCountDbVersions(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetDbVersion(out MPDbVersion cDbVersion)
		{
			return base.Channel.GetDbVersion(out cDbVersion);
		}

		public StatuseStatus RetrieveActivityParentsByChildren(out System.Collections.Generic.List<MPTicket> cParents, MPTicket cChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.RetrieveActivityParentsByChildren(out cParents, cChildren, eState);
		}

		public StatuseStatus GetActivityParentsByChildren(out System.Collections.Generic.List<MPTicket> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityParentsByChildren(out cParents, nIdChildren, eState);
		}

		public StatuseStatus GetActivityChildrensByParent(out System.Collections.Generic.List<MPTicket> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityChildrensByParent(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetActivityRecursiveChildrensByParent(out System.Collections.Generic.List<MPTicket> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveChildrensByParent(out cChildrens, nIdParent, eState);
		}

		public bool TicketHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.TicketHasChildrens(nId, eState);
		}

		public StatuseStatus RetrieveActivityParentsByChildren1(out System.Collections.Generic.List<MPTask> cParents, MPTask cChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.RetrieveActivityParentsByChildren1(out cParents, cChildren, eState);
		}

		public StatuseStatus GetActivityParentsByChildren1(out System.Collections.Generic.List<MPTask> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityParentsByChildren1(out cParents, nIdChildren, eState);
		}

		public StatuseStatus GetActivityChildrensByParent1(out System.Collections.Generic.List<MPTask> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityChildrensByParent1(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetActivityRecursiveChildrensByParent1(out System.Collections.Generic.List<MPTask> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveChildrensByParent1(out cChildrens, nIdParent, eState);
		}

		public bool TaskHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.TaskHasChildrens(nId, eState);
		}

		public bool JobOrderHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.JobOrderHasChildrens(nId, eState);
		}

		public StatuseStatus RetrieveActivityParentsByChildren2(out System.Collections.Generic.List<MPJobOrder> cParents, MPJobOrder cChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.RetrieveActivityParentsByChildren2(out cParents, cChildren, eState);
		}

		public StatuseStatus GetActivityParentsByChildren2(out System.Collections.Generic.List<MPJobOrder> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityParentsByChildren2(out cParents, nIdChildren, eState);
		}

		public StatuseStatus GetActivityChildrensByParent2(out System.Collections.Generic.List<MPJobOrder> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityChildrensByParent2(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetActivityRecursiveChildrensByParent2(out System.Collections.Generic.List<MPJobOrder> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveChildrensByParent2(out cChildrens, nIdParent, eState);
		}

		public bool ActivityHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.ActivityHasChildrens(nId, eState);
		}

		public StatuseStatus RetrieveActivityParentsByChildren3(out System.Collections.Generic.List<MPActivity> cParents, MPActivity cChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.RetrieveActivityParentsByChildren3(out cParents, cChildren, eState);
		}

		public StatuseStatus GetActivityParentsByChildren3(out System.Collections.Generic.List<MPActivity> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityParentsByChildren3(out cParents, nIdChildren, eState);
		}

		public StatuseStatus GetActivityChildrensByParent3(out System.Collections.Generic.List<MPActivity> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityChildrensByParent3(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetActivityRecursiveChildrensByParent3(out System.Collections.Generic.List<MPActivity> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetActivityRecursiveChildrensByParent3(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetRelatedObjectInfo(out MPTicket cBaseBusiness, int nId)
		{
			return base.Channel.GetRelatedObjectInfo(out cBaseBusiness, nId);
		}

		public StatuseStatus GetRelatedObjectInfo1(out MPTask cBaseBusiness, int nId)
		{
			return base.Channel.GetRelatedObjectInfo1(out cBaseBusiness, nId);
		}

		public StatuseStatus GetRelatedObjectInfo2(out MPJobOrder cBaseBusiness, int nId)
		{
			return base.Channel.GetRelatedObjectInfo2(out cBaseBusiness, nId);
		}

		public StatuseStatus GetRelatedObjectInfo3(out MPActivity cBaseBusiness, int nId)
		{
			return base.Channel.GetRelatedObjectInfo3(out cBaseBusiness, nId);
		}

		public StatuseStatus AssociateToCategories(MPActivity cActivity, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems)
		{
			return base.Channel.AssociateToCategories(cActivity, cCategories, bDeleteOldItems);
		}

		public StatuseStatus AssociateToCategories1(MPJobOrder cJobOrder, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems)
		{
			return base.Channel.AssociateToCategories1(cJobOrder, cCategories, bDeleteOldItems);
		}

		public StatuseStatus AssociateToCategories2(MPTicket cTicket, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems)
		{
			return base.Channel.AssociateToCategories2(cTicket, cCategories, bDeleteOldItems);
		}

		public StatuseStatus AssociateToCategories3(MPTask cTask, System.Collections.Generic.List<MPCategory> cCategories, bool bDeleteOldItems)
		{
			return base.Channel.AssociateToCategories3(cTask, cCategories, bDeleteOldItems);
		}

		public StatuseStatus GetCategories(out int nTotal, out System.Collections.Generic.List<MPCategory> cCategories, MPSearchCriteriaCategory cSearchCriteria)
		{
			return base.Channel.GetCategories(out nTotal, out cCategories, cSearchCriteria);
		}

		public StatuseStatus GetCategoriesByActivity(out System.Collections.Generic.List<MPCategory> cCategories, int nIdBaseActivity)
		{
			return base.Channel.GetCategoriesByActivity(out cCategories, nIdBaseActivity);
		}

		public StatuseStatus RemoveUserFromGroups(int nIdUser, System.Collections.Generic.List<int> cIdGroups)
		{
			return base.Channel.RemoveUserFromGroups(nIdUser, cIdGroups);
		}

		public StatuseStatus GetAcls(out int nTotal, out System.Collections.Generic.List<MPAcl> cAcls, MPSearchCriteriaAcl cSearchCriteria)
		{
			return base.Channel.GetAcls(out nTotal, out cAcls, cSearchCriteria);
		}

		public StatuseStatus GetCountAcls(out int nCount, MPSearchCriteriaAcl cSearchCriteria)
		{
			return base.Channel.GetCountAcls(out nCount, cSearchCriteria);
		}

		public void InitializePermission(MPPermission cPermission, int nIdNation)
		{
			base.Channel.InitializePermission(cPermission, nIdNation);
		}

		public StatuseStatus GetAdminUsers(out int nTotal, out System.Collections.Generic.List<MPUser> cUsers)
		{
			return base.Channel.GetAdminUsers(out nTotal, out cUsers);
		}

		public StatuseStatus GetAclBy(out MPAcl cAcl, int nIdUserGroup, string csVerb)
		{
			return base.Channel.GetAclBy(out cAcl, nIdUserGroup, csVerb);
		}

		public StatuseStatus GetCountInstallations(out int nCount, MPSearchCriteriaInstallation cSearchCriteria)
		{
			return base.Channel.GetCountInstallations(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetInstallations(out int nTotal, out System.Collections.Generic.List<MPInstallation> cInstallations, MPSearchCriteriaInstallation cSearchCriteria)
		{
			return base.Channel.GetInstallations(out nTotal, out cInstallations, cSearchCriteria);
		}

		public StatuseStatus GetInstallationById(out MPInstallation cInstallation, int nId)
		{
			return base.Channel.GetInstallationById(out cInstallation, nId);
		}

		public StatuseStatus GetAssociatedCostCenter(out MPCostCenter cCostCenter, int nIdInstallation)
		{
			return base.Channel.GetAssociatedCostCenter(out cCostCenter, nIdInstallation);
		}

		public StatuseStatus SaveInstallationPicture(int nIdInstallation, byte[] cPicture)
		{
			return base.Channel.SaveInstallationPicture(nIdInstallation, cPicture);
		}

		public StatuseStatus GetInstallationPicture(out byte[] cPicture, int nIdInstallation)
		{
			return base.Channel.GetInstallationPicture(out cPicture, nIdInstallation);
		}

		public StatuseStatus SaveInstallmentPlant(ref MPInstallationPlant cInstallationPlant)
		{
			return base.Channel.SaveInstallmentPlant(ref cInstallationPlant);
		}

		public StatuseStatus DeleteInstallationPlant(out string csMess, int nIdInstallationPlant, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInstallationPlant(out csMess, nIdInstallationPlant, bCheckIntegrity);
		}

		public StatuseStatus GetInstalaltionPlants(out int nTotal, out System.Collections.Generic.List<MPInstallationPlant> cPlants, MPSearchCriteriaInstallationPlant cSearchCriteria)
		{
			return base.Channel.GetInstalaltionPlants(out nTotal, out cPlants, cSearchCriteria);
		}

		public StatuseStatus GetInstallationPlantById(out MPInstallationPlant cPlant, int nId)
		{
			return base.Channel.GetInstallationPlantById(out cPlant, nId);
		}

		public StatuseStatus SaveJobOrder(ref MPJobOrder cJobOrder, bool bGenerateProtocol)
		{
			return base.Channel.SaveJobOrder(ref cJobOrder, bGenerateProtocol);
		}

		public StatuseStatus DeleteJobOrder(out string csMess, int nIdJobOrder, bool bCheckIntegrity)
		{
			return base.Channel.DeleteJobOrder(out csMess, nIdJobOrder, bCheckIntegrity);
		}

		public StatuseStatus GetJobOrders(out int nTotal, out System.Collections.Generic.List<MPJobOrder> cJobOrders, MPSearchCriteriaJobOrder cSearchCriteria)
		{
			return base.Channel.GetJobOrders(out nTotal, out cJobOrders, cSearchCriteria);
		}

		public StatuseStatus GetJobOrderbyId(out MPJobOrder cJobOrder, int nIdJobOrder)
		{
			return base.Channel.GetJobOrderbyId(out cJobOrder, nIdJobOrder);
		}

		public StatuseStatus SaveJobOrders(ref System.Collections.Generic.List<MPJobOrder> cJobOrders, bool bGenerateProtocol, bool bCheckDuplicate)
		{
			return base.Channel.SaveJobOrders(ref cJobOrders, bGenerateProtocol, bCheckDuplicate);
		}

		public StatuseStatus GetNextJobOrderProtocolNumber(out string csProtocolNumber, int nIdCompany)
		{
			return base.Channel.GetNextJobOrderProtocolNumber(out csProtocolNumber, nIdCompany);
		}

		public StatuseStatus SaveAttachment(ref MPAttachment cAttachment)
		{
			return base.Channel.SaveAttachment(ref cAttachment);
		}

		public StatuseStatus DeleteAttachment(out string csMess, int nIdAttachment, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAttachment(out csMess, nIdAttachment, bCheckIntegrity);
		}

		public StatuseStatus GetCountAttachments(out int nCount, MPSearchCriteriaAttachment cSearchCriteria)
		{
			return base.Channel.GetCountAttachments(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetAttachments(out int nTotal, out System.Collections.Generic.List<MPAttachment> cAttachments, MPSearchCriteriaAttachment cSearchCriteria)
		{
			return base.Channel.GetAttachments(out nTotal, out cAttachments, cSearchCriteria);
		}

		public StatuseStatus SaveAttachmentContent(int nIdAttachment, byte[] cContent)
		{
			return base.Channel.SaveAttachmentContent(nIdAttachment, cContent);
		}

		public StatuseStatus GetAttachmentContent(out byte[] cContent, int nIdAttachment)
		{
			return base.Channel.GetAttachmentContent(out cContent, nIdAttachment);
		}

		public StatuseStatus SaveAttachmentTypology(ref MPAttachmentTypology cTypology)
		{
			return base.Channel.SaveAttachmentTypology(ref cTypology);
		}

		public StatuseStatus DeleteAttachmentTypology(out string csMess, int nIdAttachmentTypology, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAttachmentTypology(out csMess, nIdAttachmentTypology, bCheckIntegrity);
		}

		public StatuseStatus GetAttachTypologyByName(out MPAttachmentTypology cTypology, string csName)
		{
			return base.Channel.GetAttachTypologyByName(out cTypology, csName);
		}

		public StatuseStatus GetAttachmentTypologies(out System.Collections.Generic.List<MPAttachmentTypology> cTypologies, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetAttachmentTypologies(out cTypologies, eState, csOrderColumn, eColmOrder);
		}

		public bool ExistAttachmentTypology()
		{
			return base.Channel.ExistAttachmentTypology();
		}

		public StatuseStatus CreateDefaultAttachTypology()
		{
			return base.Channel.CreateDefaultAttachTypology();
		}

		public StatuseStatus GetDefaultAttachTypology(out MPAttachmentTypology cDefaultTypology)
		{
			return base.Channel.GetDefaultAttachTypology(out cDefaultTypology);
		}

		public StatuseStatus GetAttachTypologyById(out MPAttachmentTypology cTypology, int nId)
		{
			return base.Channel.GetAttachTypologyById(out cTypology, nId);
		}

		public StatuseStatus GetJobOrdersExtension(out int nTotal, out System.Collections.Generic.List<MPJobOrderExtension> cJobOrders, MPSearchCriteriaJobOrderExtension cSearchCriteria)
		{
			return base.Channel.GetJobOrdersExtension(out nTotal, out cJobOrders, cSearchCriteria);
		}

		public StatuseStatus GetMaintenanceExtensions(out int nTotal, out System.Collections.Generic.List<MPMaintenanceExtension> cMaintenances, MPSearchCriteriaMaintenanceExtension cSearchCriteria)
		{
			return base.Channel.GetMaintenanceExtensions(out nTotal, out cMaintenances, cSearchCriteria);
		}

		public StatuseStatus GetNextMaintainanceProtocolNumber(out string csProtocolNumber, int nIdCompany)
		{
			return base.Channel.GetNextMaintainanceProtocolNumber(out csProtocolNumber, nIdCompany);
		}

		public StatuseStatus SaveCheckListMaintenance(ref MPCheckListMaintenance cCheckList)
		{
			return base.Channel.SaveCheckListMaintenance(ref cCheckList);
		}

		public StatuseStatus DeleteCheckListMaintenance(out string csMess, int nIdCheckList, bool bCheckIntegrity)
		{
			return base.Channel.DeleteCheckListMaintenance(out csMess, nIdCheckList, bCheckIntegrity);
		}

		public StatuseStatus GetCountCheckListMaintenances(out int nCount, MPSearchCriteriaCheckListMaintenance cSearchCriteria)
		{
			return base.Channel.GetCountCheckListMaintenances(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetCheckListMaintenances(out int nTotal, out System.Collections.Generic.List<MPCheckListMaintenance> cCheckListMaintenances, MPSearchCriteriaCheckListMaintenance cSearchCriteria)
		{
			return base.Channel.GetCheckListMaintenances(out nTotal, out cCheckListMaintenances, cSearchCriteria);
		}

		public StatuseStatus AssociateCheckListToJobOrder(System.Collections.Generic.List<MPJobOrder> cJobOrders, bool bGenerateProtocol, System.Collections.Generic.List<MPCheckListMaintenance> cCheckLists, bool bCheckJobOrderDuplicate)
		{
			return base.Channel.AssociateCheckListToJobOrder(cJobOrders, bGenerateProtocol, cCheckLists, bCheckJobOrderDuplicate);
		}

		public StatuseStatus AssociateCheckListToInstallationPlant(System.Collections.Generic.List<MPInstallationPlant> cInstallationPlants, System.Collections.Generic.List<MPCheckListMaintenance> cCheckLists)
		{
			return base.Channel.AssociateCheckListToInstallationPlant(cInstallationPlants, cCheckLists);
		}

		public int GetCountInstallationChildren(int nIdParent)
		{
			return base.Channel.GetCountInstallationChildren(nIdParent);
		}

		public bool HasInstallationChildren(int nIdParent)
		{
			return base.Channel.HasInstallationChildren(nIdParent);
		}

		public StatuseStatus GetCountCostCenter(out int nCount, MPSearchCriteriaCostCenter cSearchCriteria)
		{
			return base.Channel.GetCountCostCenter(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetCostCenterRecursiveParents(out System.Collections.Generic.List<MPCostCenter> cParents, int nIdCostCenter)
		{
			return base.Channel.GetCostCenterRecursiveParents(out cParents, nIdCostCenter);
		}

		public StatuseStatus GetParentsCostCenterNames(out System.Collections.Generic.List<string> cNames, int nIdCostCenter)
		{
			return base.Channel.GetParentsCostCenterNames(out cNames, nIdCostCenter);
		}

		public StatuseStatus GetInstallationExtensions(out int nTotal, out System.Collections.Generic.List<MPInstallationExtension> cInstallations, MPSearchCriteriaInstallationExtension cSearchCriteria)
		{
			return base.Channel.GetInstallationExtensions(out nTotal, out cInstallations, cSearchCriteria);
		}

		public StatuseStatus SetTaskCompletedState(int nIdCompany, int nMinutesExpiring)
		{
			return base.Channel.SetTaskCompletedState(nIdCompany, nMinutesExpiring);
		}

		public StatuseStatus StartScheduler()
		{
			return base.Channel.StartScheduler();
		}

		public StatuseStatus SaveMainConfig(ref MPMainConfig cMainConfig)
		{
			return base.Channel.SaveMainConfig(ref cMainConfig);
		}

		public StatuseStatus GetMainConfig(out MPMainConfig cMainConfig)
		{
			return base.Channel.GetMainConfig(out cMainConfig);
		}

		public StatuseStatus GetRootInstallation(out int nTotal, out System.Collections.Generic.List<MPInstallation> cInstallations, System.Nullable<int> nIdCostCenter, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetRootInstallation(out nTotal, out cInstallations, nIdCostCenter, eState);
		}

		public StatuseStatus GetRootInstallationExtensions(out int nTotal, out System.Collections.Generic.List<MPInstallationExtension> cInstallations, System.Nullable<int> nIdCostCenter, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetRootInstallationExtensions(out nTotal, out cInstallations, nIdCostCenter, eState);
		}

		public StatuseStatus SaveTicket(ref MPTicket cTicket)
		{
			return base.Channel.SaveTicket(ref cTicket);
		}

		public StatuseStatus DeleteTicket(out string csMess, int nIdTicket, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTicket(out csMess, nIdTicket, bCheckIntegrity);
		}

		public StatuseStatus GetTickets(out int nTotal, out System.Collections.Generic.List<MPTicket> cTickets, MPSearchCriteriaTicket cSearchCriteria)
		{
			return base.Channel.GetTickets(out nTotal, out cTickets, cSearchCriteria);
		}

		public StatuseStatus DeleteTicketsByProject(out string csMess, int nIdProject, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTicketsByProject(out csMess, nIdProject, bCheckIntegrity);
		}

		public bool HasJobOrderMaintenance(int nIdJobOrder)
		{
			return base.Channel.HasJobOrderMaintenance(nIdJobOrder);
		}

		public StatuseStatus GetMaintainanceAttachment(out MPAttachment cAttachment, int nIdMaintainance)
		{
			return base.Channel.GetMaintainanceAttachment(out cAttachment, nIdMaintainance);
		}

		public bool ExistMaintainanceAttachment(int nIdMaintainance)
		{
			return base.Channel.ExistMaintainanceAttachment(nIdMaintainance);
		}

		public StatuseStatus SavePersistentObjectType(ref MPPersistentObjectType cPersistentType)
		{
			return base.Channel.SavePersistentObjectType(ref cPersistentType);
		}

		public StatuseStatus GetCountPersistentObjectTypes(out int nCount, MPSearchCriteriaPersistentObjectType cSearchCriteria)
		{
			return base.Channel.GetCountPersistentObjectTypes(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetPersistentObjectTypes(out int nTotal, out System.Collections.Generic.List<MPPersistentObjectType> cTypes, MPSearchCriteriaPersistentObjectType cSearchCriteria)
		{
			return base.Channel.GetPersistentObjectTypes(out nTotal, out cTypes, cSearchCriteria);
		}

		public bool ExistPersistentType(string csGuidIdentity)
		{
			return base.Channel.ExistPersistentType(csGuidIdentity);
		}

		public StatuseStatus GetPersonByHeadQuartersEmail(out System.Collections.Generic.List<MPPerson> cPersons, string csEmail, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetPersonByHeadQuartersEmail(out cPersons, csEmail, eState);
		}

		public StatuseStatus GetPersistentObjectTypeByGuid(out MPPersistentObjectType cPersistentType, string csGuid)
		{
			return base.Channel.GetPersistentObjectTypeByGuid(out cPersistentType, csGuid);
		}

		public StatuseStatus GetPersistentObjectTypeRelatedToDto(out MPPersistentObjectType cPersistentType, string csGuidDto)
		{
			return base.Channel.GetPersistentObjectTypeRelatedToDto(out cPersistentType, csGuidDto);
		}

		public StatuseStatus GetActivityById(out MPActivity cActivity, int nIdActivity)
		{
			return base.Channel.GetActivityById(out cActivity, nIdActivity);
		}

		public StatuseStatus GetTicketRelatedJobOrder(out MPJobOrder cJobOrder, int nIdTicket, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetTicketRelatedJobOrder(out cJobOrder, nIdTicket, eState);
		}

		public bool TicketHasJobOrder(int nIdTicket)
		{
			return base.Channel.TicketHasJobOrder(nIdTicket);
		}

		public StatuseStatus GetCountTicketExtension(out int nCount, MPSearchCriteriaTicketExtension cSearchCriteria)
		{
			return base.Channel.GetCountTicketExtension(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetTicketExtensions(out int nTotal, out System.Collections.Generic.List<MPTicketExtension> cTickets, MPSearchCriteriaTicketExtension cSearchCriteria)
		{
			return base.Channel.GetTicketExtensions(out nTotal, out cTickets, cSearchCriteria);
		}

		public StatuseStatus SaveCompanyLogoBig(int nIdCompany, byte[] cLogoBig)
		{
			return base.Channel.SaveCompanyLogoBig(nIdCompany, cLogoBig);
		}

		public StatuseStatus GetCompanyLogoBig(out byte[] cLogoBig, int nIdCompany)
		{
			return base.Channel.GetCompanyLogoBig(out cLogoBig, nIdCompany);
		}

		public StatuseStatus SaveEntity(ref MPEntity cEntity)
		{
			return base.Channel.SaveEntity(ref cEntity);
		}

		public StatuseStatus DeleteEntity(out string csMess, int nIdEntity, bool bCheckIntegrity)
		{
			return base.Channel.DeleteEntity(out csMess, nIdEntity, bCheckIntegrity);
		}

		public StatuseStatus GetCountEntities(out int nCount, MPSearchCriteriaEntity cSearchCriteria)
		{
			return base.Channel.GetCountEntities(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetEntities(out int nTotal, out System.Collections.Generic.List<MPEntity> cEntities, MPSearchCriteriaEntity cSearchCriteria)
		{
			return base.Channel.GetEntities(out nTotal, out cEntities, cSearchCriteria);
		}

		public StatuseStatus GetEntityById(out MPEntity cEntity, int nId)
		{
			return base.Channel.GetEntityById(out cEntity, nId);
		}

		public StatuseStatus GetLocalUnitMeasurement(out MPUnitMeasurement cUnit)
		{
			return base.Channel.GetLocalUnitMeasurement(out cUnit);
		}

		public bool ExistPaymentsByInvoice(int nIdInvoice)
		{
			return base.Channel.ExistPaymentsByInvoice(nIdInvoice);
		}

		public StatuseStatus GetCountTaskPersonExtension(out int nCount, MPSearchCriteriaTaskPersonExtension cSearchCriteria)
		{
			return base.Channel.GetCountTaskPersonExtension(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetTaskPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPTaskPersonExtension> cTasks, MPSearchCriteriaTaskPersonExtension cSearchCriteria)
		{
			return base.Channel.GetTaskPersonExtensions(out nTotal, out cTasks, cSearchCriteria);
		}

		public StatuseStatus GetCountJobOrderPersonExtension(out int nCount, MPSearchCriteriaJobOrderPersonExtension cSearchCriteria)
		{
			return base.Channel.GetCountJobOrderPersonExtension(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetJobOrderPersonExtensions(out int nTotal, out System.Collections.Generic.List<MPJobOrderPersonExtension> cJobOrders, MPSearchCriteriaJobOrderPersonExtension cSearchCriteria)
		{
			return base.Channel.GetJobOrderPersonExtensions(out nTotal, out cJobOrders, cSearchCriteria);
		}

		public StatuseStatus DeleteInstallationPlantByProject(out string csMess, int nIdProject, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInstallationPlantByProject(out csMess, nIdProject, bCheckIntegrity);
		}

		public StatuseStatus DeleteTicketsBySearchCriteria(out string csMess, out int nDeletedRecords, MPSearchCriteriaTicket cSearchCriteria, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTicketsBySearchCriteria(out csMess, out nDeletedRecords, cSearchCriteria, bCheckIntegrity);
		}

		public StatuseStatus DeleteRptTemplate(out string csMess, MPRptTemplate cTemplate, bool bCheckIntegrity)
		{
			return base.Channel.DeleteRptTemplate(out csMess, cTemplate, bCheckIntegrity);
		}

		public StatuseStatus GetRptTemplatesByCommand(out System.Collections.Generic.List<MPRptTemplate> cReports, string csCommand)
		{
			return base.Channel.GetRptTemplatesByCommand(out cReports, csCommand);
		}

		public StatuseStatus GetRptTemplateById(out MPRptTemplate cTemplate, int nId)
		{
			return base.Channel.GetRptTemplateById(out cTemplate, nId);
		}

		public StatuseStatus GetDefaultRptTemplateByCommand(out MPRptTemplate cTemplate, string csCommand)
		{
			return base.Channel.GetDefaultRptTemplateByCommand(out cTemplate, csCommand);
		}

		public StatuseStatus GetRptTemplates(out int nTotal, out System.Collections.Generic.List<MPRptTemplate> cTemplates, MPSearchCriteriaRptTemplate cSearchCriteria)
		{
			return base.Channel.GetRptTemplates(out nTotal, out cTemplates, cSearchCriteria);
		}

		public StatuseStatus GetInvoiceRowByType(out System.Collections.Generic.List<MPProductPersonRow> cBomRows, int nIdInvoice)
		{
			return base.Channel.GetInvoiceRowByType(out cBomRows, nIdInvoice);
		}

		public StatuseStatus GetQuoteRowByType(out System.Collections.Generic.List<MPQuoteRow> cBomRows, int nIdQuote)
		{
			return base.Channel.GetQuoteRowByType(out cBomRows, nIdQuote);
		}

		public StatuseStatus GetCountPersons(out int nCount, MPSearchCriteriaPerson cSearchCriteria)
		{
			return base.Channel.GetCountPersons(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetQuoteRowChildrensByParent(out System.Collections.Generic.List<MPQuoteRow> cChildrens, int nIdQuoteRow)
		{
			return base.Channel.GetQuoteRowChildrensByParent(out cChildrens, nIdQuoteRow);
		}

		public StatuseStatus GetInvoiceRowChildrensByParent(out System.Collections.Generic.List<MPProductPersonRow> cChildrens, int nIdInvoiceRow)
		{
			return base.Channel.GetInvoiceRowChildrensByParent(out cChildrens, nIdInvoiceRow);
		}

		public StatuseStatus GetQuoteRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPQuoteRow> cChildrens, int nIdRowParent)
		{
			return base.Channel.GetQuoteRowRecursiveChildrensByParent(out cChildrens, nIdRowParent);
		}

		public StatuseStatus GetInvoiceRowRecursiveChildrensByParent(out System.Collections.Generic.List<MPProductPersonRow> cChildrens, int nIdRowParent)
		{
			return base.Channel.GetInvoiceRowRecursiveChildrensByParent(out cChildrens, nIdRowParent);
		}

		public bool QuoteRowHasChildren(int nIdQuoteRow)
		{
			return base.Channel.QuoteRowHasChildren(nIdQuoteRow);
		}

		public bool InvoiceRowHasChildren(int nIdInvoiceRow)
		{
			return base.Channel.InvoiceRowHasChildren(nIdInvoiceRow);
		}

		public StatuseStatus DeleteInvoiceRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInvoiceRowChildrens(out csMess, nIdRow, bCheckIntegrity);
		}

		public StatuseStatus DeleteQuoteRowChildrens(out string csMess, int nIdRow, bool bCheckIntegrity)
		{
			return base.Channel.DeleteQuoteRowChildrens(out csMess, nIdRow, bCheckIntegrity);
		}

		public StatuseStatus GetVatByCode(out MPVat cVat, System.Nullable<MPDefinitioneState> eState, string csCode)
		{
			return base.Channel.GetVatByCode(out cVat, eState, csCode);
		}

		public StatuseStatus GetInvoiceRowByProductTypology(out System.Collections.Generic.List<MPProductPersonRow> cBomRows, int nIdInvoice, System.Nullable<MPProduct.eProductTypology> eTypology)
		{
			return base.Channel.GetInvoiceRowByProductTypology(out cBomRows, nIdInvoice, eTypology);
		}

		public StatuseStatus GetQuoteRowByProductTypology(out System.Collections.Generic.List<MPQuoteRow> cBomRows, int nIdQuote, System.Nullable<MPProduct.eProductTypology> eTypology)
		{
			return base.Channel.GetQuoteRowByProductTypology(out cBomRows, nIdQuote, eTypology);
		}

		public StatuseStatus SavePaymentType(ref MPPaymentType cPaymentType)
		{
			return base.Channel.SavePaymentType(ref cPaymentType);
		}

		public StatuseStatus DeletePaymentType(out string csMess, int nIdPaymentType, bool bCheckIntegrity)
		{
			return base.Channel.DeletePaymentType(out csMess, nIdPaymentType, bCheckIntegrity);
		}

		public StatuseStatus GetCountPaymentTypes(out int nCount, MPSearchCriteriaPaymentType cSearchCriteria)
		{
			return base.Channel.GetCountPaymentTypes(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetPaymentTypes(out int nTotal, out System.Collections.Generic.List<MPPaymentType> cPaymentTypes, MPSearchCriteriaPaymentType cSearchCriteria)
		{
			return base.Channel.GetPaymentTypes(out nTotal, out cPaymentTypes, cSearchCriteria);
		}

		public bool ExistPaymentType(int nIdNation)
		{
			return base.Channel.ExistPaymentType(nIdNation);
		}

		public StatuseStatus CreateDefaultPaymentType(int nIdNation)
		{
			return base.Channel.CreateDefaultPaymentType(nIdNation);
		}

		public StatuseStatus GetDefaultPaymentType(out MPPaymentType cPaymentType)
		{
			return base.Channel.GetDefaultPaymentType(out cPaymentType);
		}

		public StatuseStatus GetPaymentTypeById(out MPPaymentType cPaymentType, int nId)
		{
			return base.Channel.GetPaymentTypeById(out cPaymentType, nId);
		}

		public StatuseStatus RegisterTasksByJournalEntry(int nIdJournalEntry, int nIdPaymentType, bool bChekTasks, int nIdOwner, System.Nullable<int> nIdUserTo)
		{
			return base.Channel.RegisterTasksByJournalEntry(nIdJournalEntry, nIdPaymentType, bChekTasks, nIdOwner, nIdUserTo);
		}

		public bool ExistTaskByRelated(int nIdRelated, string csGuidOwner)
		{
			return base.Channel.ExistTaskByRelated(nIdRelated, csGuidOwner);
		}

		public StatuseStatus SaveTask(ref MPTask cTask)
		{
			return base.Channel.SaveTask(ref cTask);
		}

		public StatuseStatus DeleteTask(out string csMess, int nIdTask, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTask(out csMess, nIdTask, bCheckIntegrity);
		}

		public StatuseStatus GetTaskById(out MPTask cTask, int nId)
		{
			return base.Channel.GetTaskById(out cTask, nId);
		}

		public StatuseStatus GetTasks(out int nTotal, out System.Collections.Generic.List<MPTask> cTasks, MPSearchCriteriaTask cSearchCriteria)
		{
			return base.Channel.GetTasks(out nTotal, out cTasks, cSearchCriteria);
		}

		public StatuseStatus GetAccountingCausalsByType(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState, MPAccountingCausal.eTypeAccountingCausal eType)
		{
			return base.Channel.GetAccountingCausalsByType(out cAccountings, nIdCompany, eState, eType);
		}

		public StatuseStatus GetAccountingCausalsForPayment(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetAccountingCausalsForPayment(out cAccountings, nIdCompany, eState);
		}

		public StatuseStatus GetAccountingJournalsByCausals(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdPerson, System.Collections.Generic.List<int> cIdCausals, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByCausals(out nTotal, out cJournals, nIdCompany, nIdPerson, cIdCausals, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetTasksByRelated(out int nTotal, out System.Collections.Generic.List<MPTask> cTasks, int nIdRelated, string csGuidOwner)
		{
			return base.Channel.GetTasksByRelated(out nTotal, out cTasks, nIdRelated, csGuidOwner);
		}

		public StatuseStatus DeleteTasksByRelated(out string csMess, bool bCheckIntegrity, int nIdRelated, string csGuidOwner)
		{
			return base.Channel.DeleteTasksByRelated(out csMess, bCheckIntegrity, nIdRelated, csGuidOwner);
		}

		public StatuseStatus GetSumAccountingJornRowsByAccountingPlan(out double dSumGive, out double dSumGet, out int nCount, System.Nullable<int> nIdAccountingJournal, int nIdAccountingPlan)
		{
			return base.Channel.GetSumAccountingJornRowsByAccountingPlan(out dSumGive, out dSumGet, out nCount, nIdAccountingJournal, nIdAccountingPlan);
		}

		public StatuseStatus GetSumAccountingJornRowsByPlanTypology(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal, MPAccountingPlan.eTypeAccounting eTypeAccountingPlan)
		{
			return base.Channel.GetSumAccountingJornRowsByPlanTypology(out dSumGive, out dSumGet, out nCount, nIdAccountingJournal, eTypeAccountingPlan);
		}

		public StatuseStatus GetAccountingPlansByType(out System.Collections.Generic.List<MPAccountingPlan> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState, MPAccountingPlan.eTypeAccounting eType)
		{
			return base.Channel.GetAccountingPlansByType(out cAccountings, nIdCompany, eState, eType);
		}

		public StatuseStatus GetAccountingCausals(out int nTotal, out System.Collections.Generic.List<MPAccountingCausal> cAccountings, MPSearchCriteriaAccountingCausal cSearchCriteria)
		{
			return base.Channel.GetAccountingCausals(out nTotal, out cAccountings, cSearchCriteria);
		}

		public StatuseStatus GetSheetAccountingByPerson(out int nTotal, out MPSheetAccounting cSheet, int nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetSheetAccountingByPerson(out nTotal, out cSheet, nIdCompany, nIdPerson, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus SavePushRegisterNotification(ref MPPushRegisterNotification cPushNotification)
		{
			return base.Channel.SavePushRegisterNotification(ref cPushNotification);
		}

		public StatuseStatus DeletePushRegisterNotification(out string csMess, int nIdPushNotification, bool bCheckIntegrity)
		{
			return base.Channel.DeletePushRegisterNotification(out csMess, nIdPushNotification, bCheckIntegrity);
		}

		public StatuseStatus GetPushRegisterNotifications(out int nTotal, out System.Collections.Generic.List<MPPushRegisterNotification> cNotifications, MPSearchCriteriaPushRegisterNotif cSearchCriteria)
		{
			return base.Channel.GetPushRegisterNotifications(out nTotal, out cNotifications, cSearchCriteria);
		}

		public StatuseStatus GetPushRegisterNotifByUserDevice(out MPPushRegisterNotification cPushRegNotification, int nIdUser, MPPushRegisterNotification.eTypeService eTypeService, string csDeviceId)
		{
			return base.Channel.GetPushRegisterNotifByUserDevice(out cPushRegNotification, nIdUser, eTypeService, csDeviceId);
		}

		public StatuseStatus GetPushNotificationById(out MPPushRegisterNotification cPushNotification, int nId)
		{
			return base.Channel.GetPushNotificationById(out cPushNotification, nId);
		}

		public StatuseStatus GetUserByLogin(out MPUser cUser, string csLogin, string csPassword, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetUserByLogin(out cUser, csLogin, csPassword, eState);
		}

		public StatuseStatus ImportPersonsFromCVS(out int nImportedPersons, int nIdCompany, int nIdUser, string csFile, MPPerson.eTypePerson eTypePerson, int nMaxPersonToImport, int nStartLine)
		{
			return base.Channel.ImportPersonsFromCVS(out nImportedPersons, nIdCompany, nIdUser, csFile, eTypePerson, nMaxPersonToImport, nStartLine);
		}

		public StatuseStatus SaveUserGroup(ref MPUserGroup cGroup)
		{
			return base.Channel.SaveUserGroup(ref cGroup);
		}

		public StatuseStatus DeleteUserGroup(out string csMess, int nIdGroup, bool bCheckIntegrity)
		{
			return base.Channel.DeleteUserGroup(out csMess, nIdGroup, bCheckIntegrity);
		}

		public StatuseStatus SaveUser2(ref MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, System.Collections.Generic.List<MPUserGroup> cGroups, bool bDeleteOldItems)
		{
			return base.Channel.SaveUser2(ref cUser, cCompanies, cGroups, bDeleteOldItems);
		}

		public StatuseStatus SaveUser3(ref MPUser cUser, System.Collections.Generic.List<MPUserGroup> cGroups, bool bDeleteOldItems)
		{
			return base.Channel.SaveUser3(ref cUser, cGroups, bDeleteOldItems);
		}

		public bool ExistUserGroup(System.Nullable<int> nIdNation)
		{
			return base.Channel.ExistUserGroup(nIdNation);
		}

		public StatuseStatus GetUserGroups(out int nTotal, out System.Collections.Generic.List<MPUserGroup> cUserGroups, MPSearchCriteriaUserGroup cSearchCriteria)
		{
			return base.Channel.GetUserGroups(out nTotal, out cUserGroups, cSearchCriteria);
		}

		public StatuseStatus GetUserGroupByCode(out MPUserGroup cUserGroup, string csCode)
		{
			return base.Channel.GetUserGroupByCode(out cUserGroup, csCode);
		}

		public StatuseStatus SaveAcl(ref MPAcl cAcl)
		{
			return base.Channel.SaveAcl(ref cAcl);
		}

		public bool IsUserAdmin(int nIdUser)
		{
			return base.Channel.IsUserAdmin(nIdUser);
		}

		public bool ExistUserGroupByCode(string csCode)
		{
			return base.Channel.ExistUserGroupByCode(csCode);
		}

		public StatuseStatus LogInWithUserGroup(out MPUser cUser, out MPProfile cUserProfile, string csLogin, string csPassword, string csUserGroupCode, bool bInitializeEnvironment)
		{
			return base.Channel.LogInWithUserGroup(out cUser, out cUserProfile, csLogin, csPassword, csUserGroupCode, bInitializeEnvironment);
		}

		public bool IsUserInGroup(int nIdUser, string csUserGroupCode)
		{
			return base.Channel.IsUserInGroup(nIdUser, csUserGroupCode);
		}

		public StatuseStatus SavePersons(System.Collections.Generic.List<MPPerson> cPersons)
		{
			return base.Channel.SavePersons(cPersons);
		}

		public StatuseStatus GetProjects(out int nTotal, out System.Collections.Generic.List<MPProject> cProjects, MPSearchCriteriaProject cSearchCriteria)
		{
			return base.Channel.GetProjects(out nTotal, out cProjects, cSearchCriteria);
		}

		public StatuseStatus GetCountProjects(out int nCount, MPSearchCriteriaProject cSearchCriteria)
		{
			return base.Channel.GetCountProjects(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetRootCostCenters(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType, System.Collections.Generic.List<int> cPluginTypes)
		{
			return base.Channel.GetRootCostCenters(out nTotal, out cCosts, nIdProject, eState, eType, cPluginTypes);
		}

		public StatuseStatus GetRootCostCenters1(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType)
		{
			return base.Channel.GetRootCostCenters1(out nTotal, out cCosts, nIdProject, eState, eType);
		}

		public StatuseStatus ImportPersonsFromContentFile(out int nImportedPersons, int nIdCompany, int nIdUser, System.Collections.Generic.List<string> cFileContent, MPPerson.eTypePerson eTypePerson, int nMaxPersonToImport, int nStartLine)
		{
			return base.Channel.ImportPersonsFromContentFile(out nImportedPersons, nIdCompany, nIdUser, cFileContent, eTypePerson, nMaxPersonToImport, nStartLine);
		}

		public StatuseStatus SaveProductPersonRow(ref MPProductPersonRow cRow)
		{
			return base.Channel.SaveProductPersonRow(ref cRow);
		}

		public StatuseStatus SaveProductPersonRows(System.Collections.Generic.List<MPProductPersonRow> cRows)
		{
			return base.Channel.SaveProductPersonRows(cRows);
		}

		public StatuseStatus SaveActivity(ref MPActivity cActivity)
		{
			return base.Channel.SaveActivity(ref cActivity);
		}

		public StatuseStatus DeleteActivity(out string csMess, int nIdActivity, bool bCheckIntegrity)
		{
			return base.Channel.DeleteActivity(out csMess, nIdActivity, bCheckIntegrity);
		}

		public StatuseStatus GetCountActivities(out int nCount, MPSearchCriteriaActivity cSearchCriteria)
		{
			return base.Channel.GetCountActivities(out nCount, cSearchCriteria);
		}

		public StatuseStatus GetActivities(out int nTotal, out System.Collections.Generic.List<MPActivity> cActivities, MPSearchCriteriaActivity cSearchCriteria)
		{
			return base.Channel.GetActivities(out nTotal, out cActivities, cSearchCriteria);
		}

		public StatuseStatus GetProductPersonRows(out int nTotal, out System.Collections.Generic.List<MPProductPersonRow> cRows, MPSearchCriteriaProductPersonRow cSearchCriteria)
		{
			return base.Channel.GetProductPersonRows(out nTotal, out cRows, cSearchCriteria);
		}

		public StatuseStatus SaveMaintenance(ref MPMaintenance cMaintenance, bool bGenerateMaintanceProtocol)
		{
			return base.Channel.SaveMaintenance(ref cMaintenance, bGenerateMaintanceProtocol);
		}

		public StatuseStatus DeleteMaintenance(out string csMess, int nIdMaintenance, bool bCheckIntegrity)
		{
			return base.Channel.DeleteMaintenance(out csMess, nIdMaintenance, bCheckIntegrity);
		}

		public StatuseStatus GetMaintenances(out int nTotal, out System.Collections.Generic.List<MPMaintenance> cMaintenances, MPSearchCriteriaMaintenance cSearchCriteria)
		{
			return base.Channel.GetMaintenances(out nTotal, out cMaintenances, cSearchCriteria);
		}

		public StatuseStatus AssociateMaintenanceReplacementToMaintenance(ref MPMaintenance cMaintenance, bool bGenerateMaintanceProtocol, System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements)
		{
			return base.Channel.AssociateMaintenanceReplacementToMaintenance(ref cMaintenance, bGenerateMaintanceProtocol, cMaintenanceReplacements);
		}

		public StatuseStatus RemoveMaintenanceReplacements(out string csMess, System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements, bool bCheckIntegrity)
		{
			return base.Channel.RemoveMaintenanceReplacements(out csMess, cMaintenanceReplacements, bCheckIntegrity);
		}

		public StatuseStatus RemoveMaintenanceReplacement(out string csMess, MPMaintenance_Replacement cMaintenanceReplacement, bool bCheckIntegrity)
		{
			return base.Channel.RemoveMaintenanceReplacement(out csMess, cMaintenanceReplacement, bCheckIntegrity);
		}

		public StatuseStatus GetMaintenance_Replacements(out int nTotal, out System.Collections.Generic.List<MPMaintenance_Replacement> cMaintenanceReplacements, MPSearchCriteriaMaintenance_Replacement cSearchCriteria)
		{
			return base.Channel.GetMaintenance_Replacements(out nTotal, out cMaintenanceReplacements, cSearchCriteria);
		}

		public StatuseStatus SaveInstallation(ref MPInstallation cInstallation)
		{
			return base.Channel.SaveInstallation(ref cInstallation);
		}

		public StatuseStatus DeleteInstallation(out string csMess, int nIdInstallation, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInstallation(out csMess, nIdInstallation, bCheckIntegrity);
		}

		public StatuseStatus AssociateInstallationToCostCenter(MPInstallation cInstallation, MPCostCenter cCostCenter)
		{
			return base.Channel.AssociateInstallationToCostCenter(cInstallation, cCostCenter);
		}

		public StatuseStatus GetAccountingParticleByCausal1(out System.Collections.Generic.List<MPAccountingParticle> cParticles, System.Nullable<MPDefinitioneState> eState, int nIdCausal)
		{
			return base.Channel.GetAccountingParticleByCausal1(out cParticles, eState, nIdCausal);
		}

		public StatuseStatus SaveAccountingJournalEntry(ref MPAccountingJournalEntry cJournal)
		{
			return base.Channel.SaveAccountingJournalEntry(ref cJournal);
		}

		public StatuseStatus GetAccountingJournalById(out MPAccountingJournalEntry cJournal, int nId)
		{
			return base.Channel.GetAccountingJournalById(out cJournal, nId);
		}

		public StatuseStatus GetAccountingJournals(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, MPSearchCriteriaAccountingJornEntry cSearchCriteria)
		{
			return base.Channel.GetAccountingJournals(out nTotal, out cJournals, cSearchCriteria);
		}

		public StatuseStatus GetAccountingJournalsByCompany(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByCompany(out nTotal, out cJournals, nIdCompany, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetAccountingJournalsByInvoice(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdInvoice, System.Nullable<int> nIdCausal, System.Nullable<MPAccountingCausal.eTypeAccountingCausal> eTypeCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByInvoice(out nTotal, out cJournals, nIdInvoice, nIdCausal, eTypeCausal, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus SaveAccountingJornRow(ref MPAccountingJornRow cRow)
		{
			return base.Channel.SaveAccountingJornRow(ref cRow);
		}

		public StatuseStatus GetAccountingJornRowById(out MPAccountingJornRow cRow, int nId)
		{
			return base.Channel.GetAccountingJornRowById(out cRow, nId);
		}

		public StatuseStatus GetAccountingJornRow(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, System.Nullable<int> nIdPerson, System.Nullable<int> nIdCompany, System.Nullable<int> nIdAccountingPlan, System.Nullable<int> nIdAccountingJournal, System.Nullable<int> nIdinvoice, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJornRow(out nTotal, out cRows, nIdPerson, nIdCompany, nIdAccountingPlan, nIdAccountingJournal, nIdinvoice, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetAccountingJornRowByCompany(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdCompany, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJornRowByCompany(out nTotal, out cRows, nIdCompany, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetAccountingJornRowByAccountingPlan(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdAccountingPlan, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJornRowByAccountingPlan(out nTotal, out cRows, nIdAccountingPlan, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetAccountingJornRowByAccountingJournal(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdAccountingJournal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJornRowByAccountingJournal(out nTotal, out cRows, nIdAccountingJournal, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetNextQuoteNumberByYear(out int nQuoteNumber, int nIdCompany, string csCodeNumber, int nYear)
		{
			return base.Channel.GetNextQuoteNumberByYear(out nQuoteNumber, nIdCompany, csCodeNumber, nYear);
		}

		public StatuseStatus DeleteAccountingJornRow(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingJornRow(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus DeleteAccountingJournalEntry(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingJournalEntry(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus DeleteAccountingJournalEntryByInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingJournalEntryByInvoice(out csMess, nIdInvoice, bCheckIntegrity);
		}

		public StatuseStatus GetNextJournalNumberByYear(out int nNumber, int nIdCompany, string csProtocol, int nYear)
		{
			return base.Channel.GetNextJournalNumberByYear(out nNumber, nIdCompany, csProtocol, nYear);
		}

		public StatuseStatus GetInvoicesByCompany(out int nTotal, out System.Collections.Generic.List<MPInvoice> cInvoices, int nIdCompany, System.Nullable<MPInvoice.eTypeInvoice> eTypeInvoice, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetInvoicesByCompany(out nTotal, out cInvoices, nIdCompany, eTypeInvoice, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetSumAccountingJornRows(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal)
		{
			return base.Channel.GetSumAccountingJornRows(out dSumGive, out dSumGet, out nCount, nIdAccountingJournal);
		}

		public StatuseStatus GetSumAccountingJornRowsByJournal(out double dSumGive, out double dSumGet, out int nCount, int nIdAccountingJournal)
		{
			return base.Channel.GetSumAccountingJornRowsByJournal(out dSumGive, out dSumGet, out nCount, nIdAccountingJournal);
		}

		public StatuseStatus SaveTitle(ref MPTitle cTitle)
		{
			return base.Channel.SaveTitle(ref cTitle);
		}

		public StatuseStatus GetTitleById(out MPTitle cTitle, int nIdTitle)
		{
			return base.Channel.GetTitleById(out cTitle, nIdTitle);
		}

		public StatuseStatus GetTitleByNationCode(out System.Collections.Generic.List<MPTitle> cTitles, System.Nullable<MPDefinitioneState> eState, int nIdNation)
		{
			return base.Channel.GetTitleByNationCode(out cTitles, eState, nIdNation);
		}

		public StatuseStatus DeleteTitle(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteTitle(out csMess, nId, bCheckIntegrity);
		}

		public bool ExistTitle(int nIdNation)
		{
			return base.Channel.ExistTitle(nIdNation);
		}

		public StatuseStatus GetLocalTitle(out System.Collections.Generic.List<MPTitle> cTitles, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetLocalTitle(out cTitles, eState);
		}

		public StatuseStatus GetAccountingJournalsByPerson(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByPerson(out nTotal, out cJournals, nIdCompany, nIdPerson, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetAccountingBalanceByPerson(out double dSumGive, out double dSumGet, out double dPrevBalance, out double dBalance, out int nCount, System.Nullable<int> nIdCompany, int nIdPerson, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo)
		{
			return base.Channel.GetAccountingBalanceByPerson(out dSumGive, out dSumGet, out dPrevBalance, out dBalance, out nCount, nIdCompany, nIdPerson, cDateFrom, cDateTo);
		}

		public StatuseStatus GetAccountingJournalsByCausal(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, int nIdCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByCausal(out nTotal, out cJournals, nIdCompany, nIdCausal, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetDataFromExtendedTable(out byte[] cData, int nIdDataExtendedTable)
		{
			return base.Channel.GetDataFromExtendedTable(out cData, nIdDataExtendedTable);
		}

		public StatuseStatus SaveDataToExtendedTable(int nIdDataExtendedTable, byte[] cData)
		{
			return base.Channel.SaveDataToExtendedTable(nIdDataExtendedTable, cData);
		}

		public StatuseStatus GetAccountingJornRowByInvoice(out int nTotal, out System.Collections.Generic.List<MPAccountingJornRow> cRows, int nIdInvoice, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJornRowByInvoice(out nTotal, out cRows, nIdInvoice, cDateFrom, cDateTo, csOrderColumn, eColmOrder, nFrom, nTake);
		}

		public StatuseStatus GetInvoiceBalanceByInvoice(out double dSumGive, out double dSumGet, out double dBalance, out int nCount, int nIdInvoice)
		{
			return base.Channel.GetInvoiceBalanceByInvoice(out dSumGive, out dSumGet, out dBalance, out nCount, nIdInvoice);
		}

		public StatuseStatus GetPersons(out int nTotal, out System.Collections.Generic.List<MPPerson> cPersons, MPSearchCriteriaPerson cSearchCriteria, bool bIgnoreAutoFilter)
		{
			return base.Channel.GetPersons(out nTotal, out cPersons, cSearchCriteria, bIgnoreAutoFilter);
		}

		public StatuseStatus GetUsers(out int nTotal, out System.Collections.Generic.List<MPUser> cUsers, MPSearchCriteriaUser cSearchCriteria)
		{
			return base.Channel.GetUsers(out nTotal, out cUsers, cSearchCriteria);
		}

		public StatuseStatus GetAccountingJournalsByTypeCausal(out int nTotal, out System.Collections.Generic.List<MPAccountingJournalEntry> cJournals, int nIdCompany, MPAccountingCausal.eTypeAccountingCausal eTypeCausal, System.Nullable<System.DateTime> cDateFrom, System.Nullable<System.DateTime> cDateTo, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetAccountingJournalsByTypeCausal(out nTotal, out cJournals, nIdCompany, eTypeCausal, cDateFrom, cDateTo, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public bool ExistAccountingPlan(int nIdCompany, System.Nullable<int> nIdNation)
		{
			return base.Channel.ExistAccountingPlan(nIdCompany, nIdNation);
		}

		public StatuseStatus CreateDefaultProductCategory()
		{
			return base.Channel.CreateDefaultProductCategory();
		}

		public StatuseStatus SaveProductWeb(ref MPProductWeb cProductWeb)
		{
			return base.Channel.SaveProductWeb(ref cProductWeb);
		}

		public StatuseStatus DeleteProductWeb(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProductWeb(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus GetProductWebById(out MPProductWeb cProductWeb, int nId)
		{
			return base.Channel.GetProductWebById(out cProductWeb, nId);
		}

		public StatuseStatus GetProductsWeb(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, System.Nullable<int> nIdProduct, System.Nullable<int> nIdCompany, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsWeb(out nTotal, out cProductsWeb, nIdProduct, nIdCompany, csNationCode, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetProductsWebByCompany(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, int nIdCompany, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsWebByCompany(out nTotal, out cProductsWeb, nIdCompany, csNationCode, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetProductsWebByProduct(out int nTotal, out System.Collections.Generic.List<MPProductWeb> cProductsWeb, int nIdProduct, string csNationCode, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsWebByProduct(out nTotal, out cProductsWeb, nIdProduct, csNationCode, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus SaveProductWebImage1(MPProductWeb cProductWeb, byte[] cImage)
		{
			return base.Channel.SaveProductWebImage1(cProductWeb, cImage);
		}

		public StatuseStatus SaveProductWebImage2(MPProductWeb cProductWeb, byte[] cImage)
		{
			return base.Channel.SaveProductWebImage2(cProductWeb, cImage);
		}

		public StatuseStatus SaveProductWebImage3(MPProductWeb cProductWeb, byte[] cImage)
		{
			return base.Channel.SaveProductWebImage3(cProductWeb, cImage);
		}

		public StatuseStatus SaveProductWebThumbnail(MPProductWeb cProductWeb, byte[] cThumbnail)
		{
			return base.Channel.SaveProductWebThumbnail(cProductWeb, cThumbnail);
		}

		public StatuseStatus GetProductWebImage1(out byte[] cImage, MPProductWeb cProductWeb)
		{
			return base.Channel.GetProductWebImage1(out cImage, cProductWeb);
		}

		public StatuseStatus GetProductWebImage2(out byte[] cImage, MPProductWeb cProductWeb)
		{
			return base.Channel.GetProductWebImage2(out cImage, cProductWeb);
		}

		public StatuseStatus GetProductWebImage3(out byte[] cImage, MPProductWeb cProductWeb)
		{
			return base.Channel.GetProductWebImage3(out cImage, cProductWeb);
		}

		public StatuseStatus GetProductWebThumbnail(out byte[] cThumbnail, MPProductWeb cProductWeb)
		{
			return base.Channel.GetProductWebThumbnail(out cThumbnail, cProductWeb);
		}

		public StatuseStatus GetProductParentsByChildren(out System.Collections.Generic.List<MPProduct> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetProductParentsByChildren(out cParents, nIdChildren, eState);
		}

		public StatuseStatus GetProductChildrensByParent(out System.Collections.Generic.List<MPProduct> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetProductChildrensByParent(out cChildrens, nIdParent, eState);
		}

		public StatuseStatus GetProductRecursiveChildrensByParent(out System.Collections.Generic.List<MPProduct> cChildrens, int nIdParent, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetProductRecursiveChildrensByParent(out cChildrens, nIdParent, eState);
		}

		public bool ProductHasChildrens(int nId, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.ProductHasChildrens(nId, eState);
		}

		public StatuseStatus AssociateSuppliersToProduct(int nIdProduct, System.Collections.Generic.List<MPPerson> cSuppliers, bool bDeleteOldItems)
		{
			return base.Channel.AssociateSuppliersToProduct(nIdProduct, cSuppliers, bDeleteOldItems);
		}

		public StatuseStatus GetSuppliersByProduct(out System.Collections.Generic.List<MPPerson> cSuppliers, int nIdProduct)
		{
			return base.Channel.GetSuppliersByProduct(out cSuppliers, nIdProduct);
		}

		public StatuseStatus DeletePriceList(out string csMess, int nIdPriceList, bool bCheckIntegrity)
		{
			return base.Channel.DeletePriceList(out csMess, nIdPriceList, bCheckIntegrity);
		}

		public StatuseStatus AssociateSupplierToProduct(int nIdProduct, MPPerson cSupplier)
		{
			return base.Channel.AssociateSupplierToProduct(nIdProduct, cSupplier);
		}

		public StatuseStatus GetData2FromExtendedTable(out byte[] cData, int nIdDataExtendedTable)
		{
			return base.Channel.GetData2FromExtendedTable(out cData, nIdDataExtendedTable);
		}

		public StatuseStatus SaveData2ToExtendedTable(int nIdDataExtendedTable, byte[] cData)
		{
			return base.Channel.SaveData2ToExtendedTable(nIdDataExtendedTable, cData);
		}

		public StatuseStatus GetCostCenterByCompany(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdCompany, string csGuid, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eTypeCostCenter)
		{
			return base.Channel.GetCostCenterByCompany(out nTotal, out cCosts, nIdCompany, csGuid, eState, eTypeCostCenter);
		}

		public StatuseStatus GetCostCenter(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, MPSearchCriteriaCostCenter cSearchCriteria)
		{
			return base.Channel.GetCostCenter(out nTotal, out cCosts, cSearchCriteria);
		}

		public StatuseStatus GetDefaultMasterByCompany(out MPAccountingPlan cDefaultMaster, int nIdCompany)
		{
			return base.Channel.GetDefaultMasterByCompany(out cDefaultMaster, nIdCompany);
		}

		public StatuseStatus GetDefaultAccountingByMaster(out MPAccountingPlan cDefaultAccounting, int nIdMaster)
		{
			return base.Channel.GetDefaultAccountingByMaster(out cDefaultAccounting, nIdMaster);
		}

		public StatuseStatus GetDefaultMainProductCategory(out MPCategory cDefaultMainCategory)
		{
			return base.Channel.GetDefaultMainProductCategory(out cDefaultMainCategory);
		}

		public StatuseStatus GetDefaultProductCategoryByParent(out MPCategory cDefaultCategory, int nIdParent)
		{
			return base.Channel.GetDefaultProductCategoryByParent(out cDefaultCategory, nIdParent);
		}

		public StatuseStatus SaveSystemProfile(ref MPSystemSetting cSystemProfile)
		{
			return base.Channel.SaveSystemProfile(ref cSystemProfile);
		}

		public StatuseStatus GetSystemProfiles(out System.Collections.Generic.List<MPSystemSetting> cSettings)
		{
			return base.Channel.GetSystemProfiles(out cSettings);
		}

		public StatuseStatus GetSystemProfile(out MPSystemSetting cSystemSetting)
		{
			return base.Channel.GetSystemProfile(out cSystemSetting);
		}

		public StatuseStatus CreateDefaultSystemProfile(out MPSystemSetting cSystemSetting)
		{
			return base.Channel.CreateDefaultSystemProfile(out cSystemSetting);
		}

		public StatuseStatus GetCostCenterByProtocol(out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdCompany, string csGuid, string csProtocol, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetCostCenterByProtocol(out cCosts, nIdCompany, csGuid, csProtocol, eState);
		}

		public StatuseStatus GetSupplierByRelatedCompany(out MPPerson cSupplier, int nIdCompany)
		{
			return base.Channel.GetSupplierByRelatedCompany(out cSupplier, nIdCompany);
		}

		public StatuseStatus GetDefaultNewProduct(out MPPerson cDefaultSupplier, out MPProduct cProduct, int nIdCompany, int nIdOwner)
		{
			return base.Channel.GetDefaultNewProduct(out cDefaultSupplier, out cProduct, nIdCompany, nIdOwner);
		}

		public StatuseStatus RegisterAccountingJournalEntry(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, System.Nullable<int> nIdRelated, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, System.Nullable<System.DateTime> cDocumentDate, string csDocumentNumber, string csDocumentProtocol, string csProtocol, string csNote, int nIdAccountingCausal, MPDefinitionRegisterType eRegisterType)
		{
			return base.Channel.RegisterAccountingJournalEntry(out cJournal, nIdCompany, nIdPerson, nIdRelated, nIdAccountingJournalEntry, dSaleTaxable, dSaleAmountVat, dSaleTotal, dWithholding, cIssueDateJournal, cDocumentDate, csDocumentNumber, csDocumentProtocol, csProtocol, csNote, nIdAccountingCausal, eRegisterType);
		}

		public StatuseStatus RegisterAccountingJournalEntryForInvoice(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, int nIdBaseSale, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, string csNote, int nIdAccountingCausal)
		{
			return base.Channel.RegisterAccountingJournalEntryForInvoice(out cJournal, nIdCompany, nIdPerson, nIdBaseSale, nIdAccountingJournalEntry, dSaleTaxable, dSaleAmountVat, dSaleTotal, dWithholding, cIssueDateJournal, csNote, nIdAccountingCausal);
		}

		public StatuseStatus RegisterAccountingJournalEntryForPayment(out MPAccountingJournalEntry cJournal, int nIdCompany, int nIdPerson, int nIdPayment, System.Nullable<int> nIdAccountingJournalEntry, double dSaleTaxable, double dSaleAmountVat, double dSaleTotal, double dWithholding, System.DateTime cIssueDateJournal, string csNote, int nIdAccountingCausal)
		{
			return base.Channel.RegisterAccountingJournalEntryForPayment(out cJournal, nIdCompany, nIdPerson, nIdPayment, nIdAccountingJournalEntry, dSaleTaxable, dSaleAmountVat, dSaleTotal, dWithholding, cIssueDateJournal, csNote, nIdAccountingCausal);
		}

		public StatuseStatus RegisterInvoiceAccountingJournalEntry(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements)
		{
			return base.Channel.RegisterInvoiceAccountingJournalEntry(ref cInvoice, cRows, nIdAccountingJournalEntry, csNote, nIdAccountingCausal, bRegisterVatMovements);
		}

		public StatuseStatus RegisterInvoiceAccountingJournalEntry11(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements, bool bSaveInvoice)
		{
			return base.Channel.RegisterInvoiceAccountingJournalEntry11(ref cInvoice, cRows, nIdAccountingJournalEntry, csNote, nIdAccountingCausal, bRegisterVatMovements, bSaveInvoice);
		}

		public StatuseStatus RegisterInvoiceAccountingJournalEntry12(ref MPInvoice cInvoice, out MPAccountingJournalEntry cJournal, System.Collections.Generic.List<MPProductPersonRow> cRows, System.Nullable<int> nIdAccountingJournalEntry, string csNote, int nIdAccountingCausal, bool bRegisterVatMovements, bool bSaveInvoice)
		{
			return base.Channel.RegisterInvoiceAccountingJournalEntry12(ref cInvoice, out cJournal, cRows, nIdAccountingJournalEntry, csNote, nIdAccountingCausal, bRegisterVatMovements, bSaveInvoice);
		}

		public StatuseStatus SaveUser1(ref MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, bool bDeleteOldItems)
		{
			return base.Channel.SaveUser1(ref cUser, cCompanies, bDeleteOldItems);
		}

		public StatuseStatus SaveRptTemplate(ref MPRptTemplate cTemplate)
		{
			return base.Channel.SaveRptTemplate(ref cTemplate);
		}

		public StatuseStatus SaveRptTemplateContent(MPRptTemplate cTemplate, byte[] cContent)
		{
			return base.Channel.SaveRptTemplateContent(cTemplate, cContent);
		}

		public StatuseStatus GetRptTemplateContent(out byte[] cContent, MPRptTemplate cTemplate)
		{
			return base.Channel.GetRptTemplateContent(out cContent, cTemplate);
		}

		public StatuseStatus GetManufacturerById(out MPManufacturer cManufacturer, int nId)
		{
			return base.Channel.GetManufacturerById(out cManufacturer, nId);
		}

		public StatuseStatus GetManufacturers(out int nTotal, out System.Collections.Generic.List<MPManufacturer> cManufacturers, MPSearchCriteriaManufacturer cSearchCriteria)
		{
			return base.Channel.GetManufacturers(out nTotal, out cManufacturers, cSearchCriteria);
		}

		public StatuseStatus GetAddressNoTypeByPerson(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson, MPAddress.eTypeAddress eTypeAddress)
		{
			return base.Channel.GetAddressNoTypeByPerson(out cAddresses, nIdPerson, eTypeAddress);
		}

		public StatuseStatus SaveOrderPtoP(ref MPOrderPtoP cOrder)
		{
			return base.Channel.SaveOrderPtoP(ref cOrder);
		}

		public StatuseStatus GetOrderPtoPById(out MPOrderPtoP cOrder, int nId)
		{
			return base.Channel.GetOrderPtoPById(out cOrder, nId);
		}

		public StatuseStatus GetOrderPtoPByEmail(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, string csEmail, string csSearchFullText, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake)
		{
			return base.Channel.GetOrderPtoPByEmail(out nTotal, out cOrders, csEmail, csSearchFullText, csOrderColumn, eColmOrder, eState, nFrom, nTake);
		}

		public StatuseStatus GetOrderPtoPByEmail1(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, string csEmail, string csSearchFullText, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake)
		{
			return base.Channel.GetOrderPtoPByEmail1(out nTotal, out cOrders, csEmail, csSearchFullText, eState, nFrom, nTake);
		}

		public StatuseStatus GetHandle(out long nHandle)
		{
			return base.Channel.GetHandle(out nHandle);
		}

		public StatuseStatus DeleteOrderPtoP(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteOrderPtoP(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus GetOrderPtoPByHandle(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, long nHandle, string csSearchFullText, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake)
		{
			return base.Channel.GetOrderPtoPByHandle(out nTotal, out cOrders, nHandle, csSearchFullText, csOrderColumn, eColmOrder, eState, nFrom, nTake);
		}

		public StatuseStatus GetOrderPtoPByHandle1(out int nTotal, out System.Collections.Generic.List<MPOrderPtoP> cOrders, long nHandle, string csSearchFullText, System.Nullable<MPOrderPtoP.eStateOrder> eState, int nFrom, int nTake)
		{
			return base.Channel.GetOrderPtoPByHandle1(out nTotal, out cOrders, nHandle, csSearchFullText, eState, nFrom, nTake);
		}

		public StatuseStatus DeleteOrderPtoPByHandle(out string csMess, long nHandle, bool bCheckIntegrity)
		{
			return base.Channel.DeleteOrderPtoPByHandle(out csMess, nHandle, bCheckIntegrity);
		}

		public StatuseStatus SaveContact(ref MPContact cContact)
		{
			return base.Channel.SaveContact(ref cContact);
		}

		public StatuseStatus GetContactByPerson(out System.Collections.Generic.List<MPContact> cContacts, int nIdPerson)
		{
			return base.Channel.GetContactByPerson(out cContacts, nIdPerson);
		}

		public StatuseStatus DeleteContact(out string csMess, int nIdContact, bool bCheckIntegrity)
		{
			return base.Channel.DeleteContact(out csMess, nIdContact, bCheckIntegrity);
		}

		public StatuseStatus GetContactById(out MPContact cContact, int nId)
		{
			return base.Channel.GetContactById(out cContact, nId);
		}

		public StatuseStatus GetProductCategoryByName(out MPCategory cProductCategory, string csName)
		{
			return base.Channel.GetProductCategoryByName(out cProductCategory, csName);
		}

		public StatuseStatus GetProductsBySupplier(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, int nIdSupplier, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsBySupplier(out nTotal, out cProducts, nIdCompany, nIdSupplier, eState, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetProductsBySupplier1(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, int nIdSupplier, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsBySupplier1(out nTotal, out cProducts, nIdCompany, nIdSupplier, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetProductByCode_Supplier(out System.Collections.Generic.List<MPProduct> cProducts, System.Nullable<MPDefinitioneState> eState, int nIdCompany, int nIdSupplier, string csProductCode)
		{
			return base.Channel.GetProductByCode_Supplier(out cProducts, eState, nIdCompany, nIdSupplier, csProductCode);
		}

		public StatuseStatus SaveQuote(ref MPQuote cQuote, System.Collections.Generic.List<MPQuoteRow> cRows)
		{
			return base.Channel.SaveQuote(ref cQuote, cRows);
		}

		public StatuseStatus GetQuoteById(out MPQuote cQuote, int nIdQuote)
		{
			return base.Channel.GetQuoteById(out cQuote, nIdQuote);
		}

		public StatuseStatus GetQuotesByCompany(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetQuotesByCompany(out nTotal, out cQuotes, nIdCompany, eStep, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetQuotesByPerson(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdPerson, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetQuotesByPerson(out nTotal, out cQuotes, nIdPerson, nIdCompany, eStep, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetQuoteRowsByQuote(out System.Collections.Generic.List<MPQuoteRow> cQuoteRows, int nIdQuote)
		{
			return base.Channel.GetQuoteRowsByQuote(out cQuoteRows, nIdQuote);
		}

		public StatuseStatus SaveQuoteRowsByQuote(int nIdQuote, System.Collections.Generic.List<MPQuoteRow> cQuoteRows)
		{
			return base.Channel.SaveQuoteRowsByQuote(nIdQuote, cQuoteRows);
		}

		public StatuseStatus GetQuoteRowsById(out MPQuoteRow cQuoteRow, int nIdQuoteRow)
		{
			return base.Channel.GetQuoteRowsById(out cQuoteRow, nIdQuoteRow);
		}

		public StatuseStatus SavePriceList(ref MPPriceList cPriceList)
		{
			return base.Channel.SavePriceList(ref cPriceList);
		}

		public StatuseStatus GetPriceListByCompany(out System.Collections.Generic.List<MPPriceList> cPricesList, System.Nullable<MPDefinitioneState> eState, int nIdCompany)
		{
			return base.Channel.GetPriceListByCompany(out cPricesList, eState, nIdCompany);
		}

		public StatuseStatus GetPriceListById(out MPPriceList cPriceList, int nIdPriceList)
		{
			return base.Channel.GetPriceListById(out cPriceList, nIdPriceList);
		}

		public StatuseStatus GetPriceByPriceList(out double dPrice, int nIdProduct, int nIdPriceList)
		{
			return base.Channel.GetPriceByPriceList(out dPrice, nIdProduct, nIdPriceList);
		}

		public bool ExistPriceList(int nIdCompany)
		{
			return base.Channel.ExistPriceList(nIdCompany);
		}

		public StatuseStatus DeleteQuote(out string csMess, int nIdQuote, bool bCheckIntegrity)
		{
			return base.Channel.DeleteQuote(out csMess, nIdQuote, bCheckIntegrity);
		}

		public StatuseStatus GetQuotesByCompany1(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, int nIdCompany, System.Nullable<MPQuote.eStepQuote> eStep, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetQuotesByCompany1(out nTotal, out cQuotes, nIdCompany, eStep, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus SaveContacts(int nIdPerson, System.Collections.Generic.List<MPContact> cContacts)
		{
			return base.Channel.SaveContacts(nIdPerson, cContacts);
		}

		public StatuseStatus GetProducts(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, MPSearchCriteriaProduct cSearchCriteria)
		{
			return base.Channel.GetProducts(out nTotal, out cProducts, cSearchCriteria);
		}

		public StatuseStatus GetManufacturerByName(out MPManufacturer cManufacturer, string csName)
		{
			return base.Channel.GetManufacturerByName(out cManufacturer, csName);
		}

		public StatuseStatus GetProductByCode(out System.Collections.Generic.List<MPProduct> cProducts, System.Nullable<MPDefinitioneState> eState, int nIdCompany, string csProductCode)
		{
			return base.Channel.GetProductByCode(out cProducts, eState, nIdCompany, csProductCode);
		}

		public StatuseStatus SaveProject(ref MPProject cProject)
		{
			return base.Channel.SaveProject(ref cProject);
		}

		public StatuseStatus SaveProject2(ref MPProject cProject, bool bCreateDefaultCostCenter)
		{
			return base.Channel.SaveProject2(ref cProject, bCreateDefaultCostCenter);
		}

		public StatuseStatus DeleteProject(out string csMess, int nIdProject, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProject(out csMess, nIdProject, bCheckIntegrity);
		}

		public StatuseStatus GetProjectById(out MPProject cProject, int nId)
		{
			return base.Channel.GetProjectById(out cProject, nId);
		}

		public bool ExistProject(int nIdCompany, System.Nullable<MPProject.eTypeProject> eTypeProject)
		{
			return base.Channel.ExistProject(nIdCompany, eTypeProject);
		}

		public StatuseStatus SaveCostCenter(ref MPCostCenter cCostCenter)
		{
			return base.Channel.SaveCostCenter(ref cCostCenter);
		}

		public StatuseStatus DeleteCostCenter(out string csMess, int nIdCostCenter, bool bForceDelete, bool bCheckIntegrity)
		{
			return base.Channel.DeleteCostCenter(out csMess, nIdCostCenter, bForceDelete, bCheckIntegrity);
		}

		public StatuseStatus GetCostCenterById(out MPCostCenter cCostCenter, int nId)
		{
			return base.Channel.GetCostCenterById(out cCostCenter, nId);
		}

		public StatuseStatus GetCostCenterByProject(out int nTotal, out System.Collections.Generic.List<MPCostCenter> cCosts, int nIdProject, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType)
		{
			return base.Channel.GetCostCenterByProject(out nTotal, out cCosts, nIdProject, eState, eType);
		}

		public bool ExistCostCenter(int nIdProject, System.Nullable<MPCostCenter.eTypeCostCenter> eTypeCostCenter)
		{
			return base.Channel.ExistCostCenter(nIdProject, eTypeCostCenter);
		}

		public StatuseStatus SaveDataExtendedTable(ref MPDataExtendedTable cDataExt)
		{
			return base.Channel.SaveDataExtendedTable(ref cDataExt);
		}

		public StatuseStatus GetDataExtendedTableById(out MPDataExtendedTable cDataExt, int nId)
		{
			return base.Channel.GetDataExtendedTableById(out cDataExt, nId);
		}

		public StatuseStatus GetDataExtendedTables(out int nTotal, out System.Collections.Generic.List<MPDataExtendedTable> cDataExts, MPSearchCriteriaDataExtendedTable cSearchCriteria)
		{
			return base.Channel.GetDataExtendedTables(out nTotal, out cDataExts, cSearchCriteria);
		}

		public StatuseStatus DeleteDataExtendedTable(out string csMess, int nIdDataExt, bool bCheckIntegrity)
		{
			return base.Channel.DeleteDataExtendedTable(out csMess, nIdDataExt, bCheckIntegrity);
		}

		public StatuseStatus SaveProductImage(int nIdProduct, byte[] cImage)
		{
			return base.Channel.SaveProductImage(nIdProduct, cImage);
		}

		public StatuseStatus GetProductImage(out byte[] cImage, int nIdProduct)
		{
			return base.Channel.GetProductImage(out cImage, nIdProduct);
		}

		public StatuseStatus SaveCompanyLogo(int nIdCompany, byte[] cLogo)
		{
			return base.Channel.SaveCompanyLogo(nIdCompany, cLogo);
		}

		public StatuseStatus GetCompanyLogo(out byte[] cLogo, int nIdCompany)
		{
			return base.Channel.GetCompanyLogo(out cLogo, nIdCompany);
		}

		public StatuseStatus SaveMainStream(ref MPMainStream cMainStream)
		{
			return base.Channel.SaveMainStream(ref cMainStream);
		}

		public StatuseStatus GetMainStreamById(out MPMainStream cMainStream, int nIdMainStream)
		{
			return base.Channel.GetMainStreamById(out cMainStream, nIdMainStream);
		}

		public StatuseStatus GetMainStreams(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, MPSearchCriteriaMainStream cSearchCriteria)
		{
			return base.Channel.GetMainStreams(out nTotal, out cStreams, cSearchCriteria);
		}

		public StatuseStatus GetMainStreamsByCostCenter(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, int nIdCostCenter, string csTableName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetMainStreamsByCostCenter(out nTotal, out cStreams, nIdCostCenter, csTableName, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus GetMainStreamsByActivity(out int nTotal, out System.Collections.Generic.List<MPMainStream> cStreams, int nIdActivity, string csTableName, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetMainStreamsByActivity(out nTotal, out cStreams, nIdActivity, csTableName, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus DeleteMainStream(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteMainStream(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus GetChildrenByCostCenter(out System.Collections.Generic.List<MPCostCenter> cChildrens, int nIdMainCostCenter, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCostCenter.eTypeCostCenter> eType)
		{
			return base.Channel.GetChildrenByCostCenter(out cChildrens, nIdMainCostCenter, eState, eType);
		}

		public StatuseStatus GetQuotes(out int nTotal, out System.Collections.Generic.List<MPQuote> cQuotes, MPSearchCriteriaQuote cSearchCriteria)
		{
			return base.Channel.GetQuotes(out nTotal, out cQuotes, cSearchCriteria);
		}

		public StatuseStatus SaveVat(ref MPVat cVat)
		{
			return base.Channel.SaveVat(ref cVat);
		}

		public StatuseStatus GetVatByNationCode(out System.Collections.Generic.List<MPVat> cVats, System.Nullable<MPDefinitioneState> eState, int nIdNation)
		{
			return base.Channel.GetVatByNationCode(out cVats, eState, nIdNation);
		}

		public StatuseStatus GetDefaultVat(out MPVat cVat, string csNationCode)
		{
			return base.Channel.GetDefaultVat(out cVat, csNationCode);
		}

		public StatuseStatus GetVatById(out MPVat cVat, int nIdVat)
		{
			return base.Channel.GetVatById(out cVat, nIdVat);
		}

		public StatuseStatus DeleteVat(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteVat(out csMess, nId, bCheckIntegrity);
		}

		public bool ExistVat(int nIdNation)
		{
			return base.Channel.ExistVat(nIdNation);
		}

		public StatuseStatus GetLocalDefaultVat(out MPVat cVat)
		{
			return base.Channel.GetLocalDefaultVat(out cVat);
		}

		public StatuseStatus GetLocalDefaultVats(out System.Collections.Generic.List<MPVat> cVats, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetLocalDefaultVats(out cVats, eState);
		}

		public StatuseStatus SaveUnitMeasurement(ref MPUnitMeasurement cUnit)
		{
			return base.Channel.SaveUnitMeasurement(ref cUnit);
		}

		public StatuseStatus GetUnitMeasurementById(out MPUnitMeasurement cUnit, int nIdUnit)
		{
			return base.Channel.GetUnitMeasurementById(out cUnit, nIdUnit);
		}

		public StatuseStatus GetUnitMeasurementByNationCode(out System.Collections.Generic.List<MPUnitMeasurement> cUnits, System.Nullable<MPDefinitioneState> eState, int nIdNation)
		{
			return base.Channel.GetUnitMeasurementByNationCode(out cUnits, eState, nIdNation);
		}

		public StatuseStatus DeleteUnitMeasurement(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteUnitMeasurement(out csMess, nId, bCheckIntegrity);
		}

		public bool ExistUnitMeasurement(int nIdNation)
		{
			return base.Channel.ExistUnitMeasurement(nIdNation);
		}

		public StatuseStatus GetLocalUnitMeasurements(out System.Collections.Generic.List<MPUnitMeasurement> cUnits, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetLocalUnitMeasurements(out cUnits, eState);
		}

		public StatuseStatus SaveProfile(ref MPProfile cProfile)
		{
			return base.Channel.SaveProfile(ref cProfile);
		}

		public StatuseStatus GetProfileById(out MPProfile cProfile, int nIdProfile)
		{
			return base.Channel.GetProfileById(out cProfile, nIdProfile);
		}

		public StatuseStatus GetProfileByUser(out MPProfile cProfile, int nIdUser)
		{
			return base.Channel.GetProfileByUser(out cProfile, nIdUser);
		}

		public StatuseStatus DeleteProfile(out string csMess, int nIdProfile, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProfile(out csMess, nIdProfile, bCheckIntegrity);
		}

		public StatuseStatus GetNextInvoiceNumberByYear(out int nInvoiceNumber, int nIdCompany, string csCodeNumber, MPInvoice.eTypeInvoice eTypeInvoice, int nYear)
		{
			return base.Channel.GetNextInvoiceNumberByYear(out nInvoiceNumber, nIdCompany, csCodeNumber, eTypeInvoice, nYear);
		}

		public StatuseStatus GetAccountingCausalByCode(out MPAccountingCausal cAccounting, int nIdCompany, int nCode)
		{
			return base.Channel.GetAccountingCausalByCode(out cAccounting, nIdCompany, nCode);
		}

		public StatuseStatus GetAccountingParticleByCausal(out System.Collections.Generic.List<MPAccountingParticle> cParticles, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPAccountingPlan.eTypeAccounting> eTypePlan, int nIdCausal)
		{
			return base.Channel.GetAccountingParticleByCausal(out cParticles, eState, eTypePlan, nIdCausal);
		}

		public StatuseStatus InitializeEnvironment(int nIdNation)
		{
			return base.Channel.InitializeEnvironment(nIdNation);
		}

		public StatuseStatus GetUserById(out MPUser cUser, int nId)
		{
			return base.Channel.GetUserById(out cUser, nId);
		}

		public StatuseStatus SaveUser(ref MPUser cUser, int nIdCompany)
		{
			return base.Channel.SaveUser(ref cUser, nIdCompany);
		}

		public StatuseStatus DeleteUser(out string csMess, int nIdUser, bool bCheckIntegrity)
		{
			return base.Channel.DeleteUser(out csMess, nIdUser, bCheckIntegrity);
		}

		public StatuseStatus AffiliateToCompanies(MPUser cUser, System.Collections.Generic.List<MPCompany> cCompanies, bool bDeleteOldItems)
		{
			return base.Channel.AffiliateToCompanies(cUser, cCompanies, bDeleteOldItems);
		}

		public StatuseStatus GetCompanies(out System.Collections.Generic.List<MPCompany> cCompanies, System.Nullable<MPDefinitioneState> eStatus)
		{
			return base.Channel.GetCompanies(out cCompanies, eStatus);
		}

		public StatuseStatus GetCompanyById(out MPCompany cCompany, int nId)
		{
			return base.Channel.GetCompanyById(out cCompany, nId);
		}

		public StatuseStatus SaveCompany(ref MPCompany cCompany)
		{
			return base.Channel.SaveCompany(ref cCompany);
		}

		public StatuseStatus DeleteCompany(out string csMess, int nIdCompany, bool bCheckIntegrity)
		{
			return base.Channel.DeleteCompany(out csMess, nIdCompany, bCheckIntegrity);
		}

		public StatuseStatus GetCompaniesByUser(out System.Collections.Generic.List<MPCompany> cCompanies, int nIdUser)
		{
			return base.Channel.GetCompaniesByUser(out cCompanies, nIdUser);
		}

		public StatuseStatus GetUsersByCompany(out System.Collections.Generic.List<MPUser> cUsers, int nIdCompany)
		{
			return base.Channel.GetUsersByCompany(out cUsers, nIdCompany);
		}

		public StatuseStatus LogIn(out MPUser cUser, out MPProfile cUserProfile, string csLogin, string csPassword, bool bInitializeEnvironment)
		{
			return base.Channel.LogIn(out cUser, out cUserProfile, csLogin, csPassword, bInitializeEnvironment);
		}

		public StatuseStatus SavePerson(ref MPPerson cPerson)
		{
			return base.Channel.SavePerson(ref cPerson);
		}

		public StatuseStatus SavePersonAndCheckDuplicate(ref MPPerson cPerson, bool bCheckDuplicate)
		{
			return base.Channel.SavePersonAndCheckDuplicate(ref cPerson, bCheckDuplicate);
		}

		public StatuseStatus GetPersonById(out MPPerson cPerson, int nId)
		{
			return base.Channel.GetPersonById(out cPerson, nId);
		}

		public StatuseStatus GetPersonById1(out MPPerson cPerson, int nId, bool bRetrieveExtensionFields)
		{
			return base.Channel.GetPersonById1(out cPerson, nId, bRetrieveExtensionFields);
		}

		public StatuseStatus DeletePerson(out string csMess, int nIdPerson, bool bCheckIntegrity)
		{
			return base.Channel.DeletePerson(out csMess, nIdPerson, bCheckIntegrity);
		}

		public StatuseStatus DeleteAccountingPlan(out string csMess, int nIdAccountingPlan, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingPlan(out csMess, nIdAccountingPlan, bCheckIntegrity);
		}

		public StatuseStatus SaveAccounting(ref MPAccountingPlan cAccounting)
		{
			return base.Channel.SaveAccounting(ref cAccounting);
		}

		public StatuseStatus GetAccountingPlanById(out MPAccountingPlan cAccountingPlan, int nId)
		{
			return base.Channel.GetAccountingPlanById(out cAccountingPlan, nId);
		}

		public StatuseStatus GetAccountingPlans(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetAccountingPlans(out cAccountingPlans, nIdCompany, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetAccountingByMaster(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdMaster, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, XpoUtilityColumnOrder eColmOrder)
		{
			return base.Channel.GetAccountingByMaster(out cAccountingPlans, nIdMaster, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus SaveAddress(ref MPAddress cAddress)
		{
			return base.Channel.SaveAddress(ref cAddress);
		}

		public StatuseStatus GetAddressById(out MPAddress cAddress, int nId)
		{
			return base.Channel.GetAddressById(out cAddress, nId);
		}

		public StatuseStatus GetAddressByPerson(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson)
		{
			return base.Channel.GetAddressByPerson(out cAddresses, nIdPerson);
		}

		public StatuseStatus SaveAddressesByPerson(int nIdPerson, System.Collections.Generic.List<MPAddress> cAddresses)
		{
			return base.Channel.SaveAddressesByPerson(nIdPerson, cAddresses);
		}

		public StatuseStatus GetMastersByAccounting(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdAccounting, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetMastersByAccounting(out cMasters, nIdAccounting, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus SaveAccountingCausal(ref MPAccountingCausal cAccounting)
		{
			return base.Channel.SaveAccountingCausal(ref cAccounting);
		}

		public StatuseStatus DeleteAccountingCausal(out string csMess, int nIdAccounting, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingCausal(out csMess, nIdAccounting, bCheckIntegrity);
		}

		public StatuseStatus GetAccountingCausalById(out MPAccountingCausal cAccounting, int nId)
		{
			return base.Channel.GetAccountingCausalById(out cAccounting, nId);
		}

		public StatuseStatus GetAccountingCausalsByState(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetAccountingCausalsByState(out cAccountings, nIdCompany, eState);
		}

		public StatuseStatus SaveAccountingParticle(ref MPAccountingParticle cAccounting)
		{
			return base.Channel.SaveAccountingParticle(ref cAccounting);
		}

		public StatuseStatus DeleteAccountingParticle(out string csMess, int nIdAccounting, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAccountingParticle(out csMess, nIdAccounting, bCheckIntegrity);
		}

		public StatuseStatus GetAccountingParticleById(out MPAccountingParticle cAccounting, int nId)
		{
			return base.Channel.GetAccountingParticleById(out cAccounting, nId);
		}

		public StatuseStatus SaveProduct(ref MPProduct cProduct)
		{
			return base.Channel.SaveProduct(ref cProduct);
		}

		public StatuseStatus DeleteProduct(out string csMess, int nIdProduct, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProduct(out csMess, nIdProduct, bCheckIntegrity);
		}

		public StatuseStatus GetProductById(out MPProduct cProduct, int nId)
		{
			return base.Channel.GetProductById(out cProduct, nId);
		}

		public StatuseStatus GetProductsByCompany(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsByCompany(out nTotal, out cProducts, nIdCompany, eState, csOrderColumn, eColmOrder, csSearchFullText, nFrom, nTake);
		}

		public StatuseStatus SaveInvoice(ref MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows)
		{
			return base.Channel.SaveInvoice(ref cInvoice, cRows);
		}

		public StatuseStatus DeleteInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInvoice(out csMess, nIdInvoice, bCheckIntegrity);
		}

		public StatuseStatus GetInvoiceById(out MPInvoice cInvoice, int nId)
		{
			return base.Channel.GetInvoiceById(out cInvoice, nId);
		}

		public StatuseStatus GetInvoices(out int nTotal, out System.Collections.Generic.List<MPInvoice> cInvoices, MPSearchCriteriaInvoice cSearchInvoice)
		{
			return base.Channel.GetInvoices(out nTotal, out cInvoices, cSearchInvoice);
		}

		public StatuseStatus SaveInvoiceRowByInvoice(MPInvoice cInvoice, System.Collections.Generic.List<MPProductPersonRow> cRows)
		{
			return base.Channel.SaveInvoiceRowByInvoice(cInvoice, cRows);
		}

		public StatuseStatus DeleteInvoiceRow(out string csMess, int nId, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInvoiceRow(out csMess, nId, bCheckIntegrity);
		}

		public StatuseStatus GetInvoiceRowById(out MPProductPersonRow cRow, int nId)
		{
			return base.Channel.GetInvoiceRowById(out cRow, nId);
		}

		public StatuseStatus GetInvoiceRowByInvoice(out System.Collections.Generic.List<MPProductPersonRow> cRows, int nIdInvoice)
		{
			return base.Channel.GetInvoiceRowByInvoice(out cRows, nIdInvoice);
		}

		public StatuseStatus GetAccountingCausalsByCompany(out System.Collections.Generic.List<MPAccountingCausal> cAccountings, int nIdCompany)
		{
			return base.Channel.GetAccountingCausalsByCompany(out cAccountings, nIdCompany);
		}

		public StatuseStatus GetAccountingByMaster1(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdMaster)
		{
			return base.Channel.GetAccountingByMaster1(out cAccountingPlans, nIdMaster);
		}

		public StatuseStatus GetAccountingPlans1(out System.Collections.Generic.List<MPAccountingPlan> cAccountingPlans, int nIdCompany)
		{
			return base.Channel.GetAccountingPlans1(out cAccountingPlans, nIdCompany);
		}

		public StatuseStatus GetMastersByAccounting1(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdAccounting)
		{
			return base.Channel.GetMastersByAccounting1(out cMasters, nIdAccounting);
		}

		public StatuseStatus GetCompanies1(out System.Collections.Generic.List<MPCompany> cCompanies)
		{
			return base.Channel.GetCompanies1(out cCompanies);
		}

		public StatuseStatus GetProductsByCompany1(out int nTotal, out System.Collections.Generic.List<MPProduct> cProducts, int nIdCompany, string csSearchFullText, int nFrom, int nTake)
		{
			return base.Channel.GetProductsByCompany1(out nTotal, out cProducts, nIdCompany, csSearchFullText, nFrom, nTake);
		}

		public bool ExistUsers()
		{
			return base.Channel.ExistUsers();
		}

		public StatuseStatus CreateDefaultAccountingPlan(int nIdCompany)
		{
			return base.Channel.CreateDefaultAccountingPlan(nIdCompany);
		}

		public StatuseStatus GetAccountingPlanByComposeCode(out MPAccountingPlan cAccountingPlan, int nIdCompany, string csComposeCode)
		{
			return base.Channel.GetAccountingPlanByComposeCode(out cAccountingPlan, nIdCompany, csComposeCode);
		}

		public StatuseStatus GetAddressByPerson1(out System.Collections.Generic.List<MPAddress> cAddresses, int nIdPerson, System.Nullable<MPAddress.eTypeAddress> eTypeAddress)
		{
			return base.Channel.GetAddressByPerson1(out cAddresses, nIdPerson, eTypeAddress);
		}

		public StatuseStatus DeleteInvoiceRowByInvoice(out string csMess, int nIdInvoice, bool bCheckIntegrity)
		{
			return base.Channel.DeleteInvoiceRowByInvoice(out csMess, nIdInvoice, bCheckIntegrity);
		}

		public StatuseStatus GetMastersByCompany(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdCompany, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetMastersByCompany(out cMasters, nIdCompany, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetMastersByCompany1(out System.Collections.Generic.List<MPAccountingPlan> cMasters, int nIdCompany)
		{
			return base.Channel.GetMastersByCompany1(out cMasters, nIdCompany);
		}

		public bool ExistCompany()
		{
			return base.Channel.ExistCompany();
		}

		public StatuseStatus GetNextMasterCode(out int nNextCode, int nIdCompany)
		{
			return base.Channel.GetNextMasterCode(out nNextCode, nIdCompany);
		}

		public StatuseStatus GetNextAccountingCode(out int nNextCode, int nIdMaster)
		{
			return base.Channel.GetNextAccountingCode(out nNextCode, nIdMaster);
		}

		public StatuseStatus DeleteAddress(out string csMess, int nIdAddress, bool bCheckIntegrity)
		{
			return base.Channel.DeleteAddress(out csMess, nIdAddress, bCheckIntegrity);
		}

		public StatuseStatus SaveSupplierByCompany(out MPPerson cSupplier, int nIdCompany)
		{
			return base.Channel.SaveSupplierByCompany(out cSupplier, nIdCompany);
		}

		public StatuseStatus SaveProductCategory(out MPCategory cSavedCategory, MPCategory cCategory)
		{
			return base.Channel.SaveProductCategory(out cSavedCategory, cCategory);
		}

		public StatuseStatus DeleteProductCategory(out string csMess, int nIdCategory, bool bCheckIntegrity)
		{
			return base.Channel.DeleteProductCategory(out csMess, nIdCategory, bCheckIntegrity);
		}

		public StatuseStatus GetProductCategoriesByParent(out System.Collections.Generic.List<MPCategory> cCategories, int nIdParent, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetProductCategoriesByParent(out cCategories, nIdParent, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetProductCategoriesByParent1(out System.Collections.Generic.List<MPCategory> cCategories, int nIdParent)
		{
			return base.Channel.GetProductCategoriesByParent1(out cCategories, nIdParent);
		}

		public StatuseStatus GetProductCategoryById(out MPCategory cProductCategory, int nId)
		{
			return base.Channel.GetProductCategoryById(out cProductCategory, nId);
		}

		public StatuseStatus GetProductCategories(out System.Collections.Generic.List<MPCategory> cCategories, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetProductCategories(out cCategories, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetProductCategories1(out System.Collections.Generic.List<MPCategory> cCategories)
		{
			return base.Channel.GetProductCategories1(out cCategories);
		}

		public StatuseStatus GetMastersProductCategoryByChildren(out System.Collections.Generic.List<MPCategory> cParents, int nIdChildren, System.Nullable<MPDefinitioneState> eState, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetMastersProductCategoryByChildren(out cParents, nIdChildren, eState, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetMastersProductCategoryByChildren1(out System.Collections.Generic.List<MPCategory> cParents, int nIdChildren)
		{
			return base.Channel.GetMastersProductCategoryByChildren1(out cParents, nIdChildren);
		}

		public StatuseStatus GetParentsProductCategory(out System.Collections.Generic.List<MPCategory> cParents, System.Nullable<MPDefinitioneState> eState, System.Nullable<MPCategory.eTypology> eTypology, string csOrderColumn, System.Nullable<XpoUtilityColumnOrder> eColmOrder)
		{
			return base.Channel.GetParentsProductCategory(out cParents, eState, eTypology, csOrderColumn, eColmOrder);
		}

		public StatuseStatus GetParentsProductCategory1(out System.Collections.Generic.List<MPCategory> cParents, System.Nullable<MPCategory.eTypology> eTypology)
		{
			return base.Channel.GetParentsProductCategory1(out cParents, eTypology);
		}

		public bool ExistProductCategory()
		{
			return base.Channel.ExistProductCategory();
		}

		public StatuseStatus SaveNation(ref MPNation cNation)
		{
			return base.Channel.SaveNation(ref cNation);
		}

		public StatuseStatus DeleteNation(out string csMess, int nIdNation, bool bCheckIntegrity)
		{
			return base.Channel.DeleteNation(out csMess, nIdNation, bCheckIntegrity);
		}

		public StatuseStatus GetNationById(out MPNation cNation, int nId)
		{
			return base.Channel.GetNationById(out cNation, nId);
		}

		public StatuseStatus GetNations(out System.Collections.Generic.List<MPNation> cNations, System.Nullable<MPDefinitioneState> eState)
		{
			return base.Channel.GetNations(out cNations, eState);
		}

		public StatuseStatus GetNations1(out System.Collections.Generic.List<MPNation> cNations)
		{
			return base.Channel.GetNations1(out cNations);
		}

		public bool ExistNation()
		{
			return base.Channel.ExistNation();
		}

		public StatuseStatus GetNationByCode(out MPNation cNation, string csCode)
		{
			return base.Channel.GetNationByCode(out cNation, csCode);
		}

		public StatuseStatus SaveManufacturer(ref MPManufacturer cManufact)
		{
			return base.Channel.SaveManufacturer(ref cManufact);
		}

		public StatuseStatus DeleteManufacturer(out string csMess, int nIdManufacturer, bool bCheckIntegrity)
		{
			return base.Channel.DeleteManufacturer(out csMess, nIdManufacturer, bCheckIntegrity);
		}
	}
}
