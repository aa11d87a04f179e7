namespace LicUtility.PelvaRia {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPSearchCriteriaPerson : MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToAlertEventEmailField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToDownloadUpdateEmailField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToLearningUpdateEmailField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToReceiveEmailsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToReceivePaperInformationsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ConsentToUsePersonalDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryDateFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryDateToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JobField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalAddressField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalCityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalFaxField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalMobileField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalNationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalPhoneField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalProvinceField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalRegionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LegalZipCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NicknameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RelatedCompanyIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaActivity SearchCriteriaActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaCategoryActivity SearchCriteriaCategoryActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaInvoice SearchCriteriaInvoiceField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaPersonContact SearchCriteriaPersonContactField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaProductPersonRow SearchCriteriaProductPersonRowField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaQuoteRow SearchCriteriaQuoteRowField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SearchIntoActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SearchIntoAddressField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPDefinitioneState> StateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SurnameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaxCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> TitlesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TokenField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPPerson.eTypeLegal> TypeLegalField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPPerson.eTypePerson> TypePersonField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VatField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Code {
            get {
                return this.CodeField;
            }
            set {
                if ((this.CodeField.Equals(value) != true)) {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName {
            get {
                return this.CompanyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyNameField, value) != true)) {
                    this.CompanyNameField = value;
                    this.RaisePropertyChanged("CompanyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToAlertEventEmail {
            get {
                return this.ConsentToAlertEventEmailField;
            }
            set {
                if ((this.ConsentToAlertEventEmailField.Equals(value) != true)) {
                    this.ConsentToAlertEventEmailField = value;
                    this.RaisePropertyChanged("ConsentToAlertEventEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToDownloadUpdateEmail {
            get {
                return this.ConsentToDownloadUpdateEmailField;
            }
            set {
                if ((this.ConsentToDownloadUpdateEmailField.Equals(value) != true)) {
                    this.ConsentToDownloadUpdateEmailField = value;
                    this.RaisePropertyChanged("ConsentToDownloadUpdateEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToLearningUpdateEmail {
            get {
                return this.ConsentToLearningUpdateEmailField;
            }
            set {
                if ((this.ConsentToLearningUpdateEmailField.Equals(value) != true)) {
                    this.ConsentToLearningUpdateEmailField = value;
                    this.RaisePropertyChanged("ConsentToLearningUpdateEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToReceiveEmails {
            get {
                return this.ConsentToReceiveEmailsField;
            }
            set {
                if ((this.ConsentToReceiveEmailsField.Equals(value) != true)) {
                    this.ConsentToReceiveEmailsField = value;
                    this.RaisePropertyChanged("ConsentToReceiveEmails");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToReceivePaperInformations {
            get {
                return this.ConsentToReceivePaperInformationsField;
            }
            set {
                if ((this.ConsentToReceivePaperInformationsField.Equals(value) != true)) {
                    this.ConsentToReceivePaperInformationsField = value;
                    this.RaisePropertyChanged("ConsentToReceivePaperInformations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConsentToUsePersonalData {
            get {
                return this.ConsentToUsePersonalDataField;
            }
            set {
                if ((this.ConsentToUsePersonalDataField.Equals(value) != true)) {
                    this.ConsentToUsePersonalDataField = value;
                    this.RaisePropertyChanged("ConsentToUsePersonalData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Denomination {
            get {
                return this.DenominationField;
            }
            set {
                if ((object.ReferenceEquals(this.DenominationField, value) != true)) {
                    this.DenominationField = value;
                    this.RaisePropertyChanged("Denomination");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryDateFrom {
            get {
                return this.EntryDateFromField;
            }
            set {
                if ((this.EntryDateFromField.Equals(value) != true)) {
                    this.EntryDateFromField = value;
                    this.RaisePropertyChanged("EntryDateFrom");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryDateTo {
            get {
                return this.EntryDateToField;
            }
            set {
                if ((this.EntryDateToField.Equals(value) != true)) {
                    this.EntryDateToField = value;
                    this.RaisePropertyChanged("EntryDateTo");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Job {
            get {
                return this.JobField;
            }
            set {
                if ((object.ReferenceEquals(this.JobField, value) != true)) {
                    this.JobField = value;
                    this.RaisePropertyChanged("Job");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalAddress {
            get {
                return this.LegalAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalAddressField, value) != true)) {
                    this.LegalAddressField = value;
                    this.RaisePropertyChanged("LegalAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalCity {
            get {
                return this.LegalCityField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalCityField, value) != true)) {
                    this.LegalCityField = value;
                    this.RaisePropertyChanged("LegalCity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalFax {
            get {
                return this.LegalFaxField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalFaxField, value) != true)) {
                    this.LegalFaxField = value;
                    this.RaisePropertyChanged("LegalFax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalMobile {
            get {
                return this.LegalMobileField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalMobileField, value) != true)) {
                    this.LegalMobileField = value;
                    this.RaisePropertyChanged("LegalMobile");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalNation {
            get {
                return this.LegalNationField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalNationField, value) != true)) {
                    this.LegalNationField = value;
                    this.RaisePropertyChanged("LegalNation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalPhone {
            get {
                return this.LegalPhoneField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalPhoneField, value) != true)) {
                    this.LegalPhoneField = value;
                    this.RaisePropertyChanged("LegalPhone");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalProvince {
            get {
                return this.LegalProvinceField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalProvinceField, value) != true)) {
                    this.LegalProvinceField = value;
                    this.RaisePropertyChanged("LegalProvince");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalRegion {
            get {
                return this.LegalRegionField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalRegionField, value) != true)) {
                    this.LegalRegionField = value;
                    this.RaisePropertyChanged("LegalRegion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LegalZipCode {
            get {
                return this.LegalZipCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.LegalZipCodeField, value) != true)) {
                    this.LegalZipCodeField = value;
                    this.RaisePropertyChanged("LegalZipCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Login {
            get {
                return this.LoginField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginField, value) != true)) {
                    this.LoginField = value;
                    this.RaisePropertyChanged("Login");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nickname {
            get {
                return this.NicknameField;
            }
            set {
                if ((object.ReferenceEquals(this.NicknameField, value) != true)) {
                    this.NicknameField = value;
                    this.RaisePropertyChanged("Nickname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> RelatedCompanyId {
            get {
                return this.RelatedCompanyIdField;
            }
            set {
                if ((this.RelatedCompanyIdField.Equals(value) != true)) {
                    this.RelatedCompanyIdField = value;
                    this.RaisePropertyChanged("RelatedCompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaActivity SearchCriteriaActivity {
            get {
                return this.SearchCriteriaActivityField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaActivityField, value) != true)) {
                    this.SearchCriteriaActivityField = value;
                    this.RaisePropertyChanged("SearchCriteriaActivity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaCategoryActivity SearchCriteriaCategoryActivity {
            get {
                return this.SearchCriteriaCategoryActivityField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaCategoryActivityField, value) != true)) {
                    this.SearchCriteriaCategoryActivityField = value;
                    this.RaisePropertyChanged("SearchCriteriaCategoryActivity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaInvoice SearchCriteriaInvoice {
            get {
                return this.SearchCriteriaInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaInvoiceField, value) != true)) {
                    this.SearchCriteriaInvoiceField = value;
                    this.RaisePropertyChanged("SearchCriteriaInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaPersonContact SearchCriteriaPersonContact {
            get {
                return this.SearchCriteriaPersonContactField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaPersonContactField, value) != true)) {
                    this.SearchCriteriaPersonContactField = value;
                    this.RaisePropertyChanged("SearchCriteriaPersonContact");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaProductPersonRow SearchCriteriaProductPersonRow {
            get {
                return this.SearchCriteriaProductPersonRowField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaProductPersonRowField, value) != true)) {
                    this.SearchCriteriaProductPersonRowField = value;
                    this.RaisePropertyChanged("SearchCriteriaProductPersonRow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaQuoteRow SearchCriteriaQuoteRow {
            get {
                return this.SearchCriteriaQuoteRowField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaQuoteRowField, value) != true)) {
                    this.SearchCriteriaQuoteRowField = value;
                    this.RaisePropertyChanged("SearchCriteriaQuoteRow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SearchFullText {
            get {
                return this.SearchFullTextField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchFullTextField, value) != true)) {
                    this.SearchFullTextField = value;
                    this.RaisePropertyChanged("SearchFullText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SearchIntoActivity {
            get {
                return this.SearchIntoActivityField;
            }
            set {
                if ((this.SearchIntoActivityField.Equals(value) != true)) {
                    this.SearchIntoActivityField = value;
                    this.RaisePropertyChanged("SearchIntoActivity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SearchIntoAddress {
            get {
                return this.SearchIntoAddressField;
            }
            set {
                if ((this.SearchIntoAddressField.Equals(value) != true)) {
                    this.SearchIntoAddressField = value;
                    this.RaisePropertyChanged("SearchIntoAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Serial {
            get {
                return this.SerialField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialField, value) != true)) {
                    this.SerialField = value;
                    this.RaisePropertyChanged("Serial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPDefinitioneState> State {
            get {
                return this.StateField;
            }
            set {
                if ((this.StateField.Equals(value) != true)) {
                    this.StateField = value;
                    this.RaisePropertyChanged("State");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Surname {
            get {
                return this.SurnameField;
            }
            set {
                if ((object.ReferenceEquals(this.SurnameField, value) != true)) {
                    this.SurnameField = value;
                    this.RaisePropertyChanged("Surname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxCode {
            get {
                return this.TaxCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.TaxCodeField, value) != true)) {
                    this.TaxCodeField = value;
                    this.RaisePropertyChanged("TaxCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField, value) != true)) {
                    this.TitleField = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> Titles {
            get {
                return this.TitlesField;
            }
            set {
                if ((object.ReferenceEquals(this.TitlesField, value) != true)) {
                    this.TitlesField = value;
                    this.RaisePropertyChanged("Titles");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Token {
            get {
                return this.TokenField;
            }
            set {
                if ((object.ReferenceEquals(this.TokenField, value) != true)) {
                    this.TokenField = value;
                    this.RaisePropertyChanged("Token");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPPerson.eTypeLegal> TypeLegal {
            get {
                return this.TypeLegalField;
            }
            set {
                if ((this.TypeLegalField.Equals(value) != true)) {
                    this.TypeLegalField = value;
                    this.RaisePropertyChanged("TypeLegal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPPerson.eTypePerson> TypePerson {
            get {
                return this.TypePersonField;
            }
            set {
                if ((this.TypePersonField.Equals(value) != true)) {
                    this.TypePersonField = value;
                    this.RaisePropertyChanged("TypePerson");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Vat {
            get {
                return this.VatField;
            }
            set {
                if ((object.ReferenceEquals(this.VatField, value) != true)) {
                    this.VatField = value;
                    this.RaisePropertyChanged("Vat");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaInvoice", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPSearchCriteriaInvoice : MPSearchCriteriaBaseSale {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> BalanceFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> BalanceToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RelatedInvoiceToCreditNoteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPInvoice.eTypeInvoice> TypeInvoiceField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> BalanceFrom {
            get {
                return this.BalanceFromField;
            }
            set {
                if ((this.BalanceFromField.Equals(value) != true)) {
                    this.BalanceFromField = value;
                    this.RaisePropertyChanged("BalanceFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> BalanceTo {
            get {
                return this.BalanceToField;
            }
            set {
                if ((this.BalanceToField.Equals(value) != true)) {
                    this.BalanceToField = value;
                    this.RaisePropertyChanged("BalanceTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> RelatedInvoiceToCreditNote {
            get {
                return this.RelatedInvoiceToCreditNoteField;
            }
            set {
                if ((this.RelatedInvoiceToCreditNoteField.Equals(value) != true)) {
                    this.RelatedInvoiceToCreditNoteField = value;
                    this.RaisePropertyChanged("RelatedInvoiceToCreditNote");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SearchFullText {
            get {
                return this.SearchFullTextField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchFullTextField, value) != true)) {
                    this.SearchFullTextField = value;
                    this.RaisePropertyChanged("SearchFullText");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPInvoice.eTypeInvoice> TypeInvoice {
            get {
                return this.TypeInvoiceField;
            }
            set {
                if ((this.TypeInvoiceField.Equals(value) != true)) {
                    this.TypeInvoiceField = value;
                    this.RaisePropertyChanged("TypeInvoice");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaBaseSale", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaDdt))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaQuote))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaInvoice))]
    public class MPSearchCriteriaBaseSale : MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeNumberField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCompanyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdPersonField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IssueDateFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IssueDateToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> NumberField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaAccountingJornEntry SearchCriteriaAccountingJornEntryField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaAccountingPlan SearchCriteriaAccountingPlanField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaProduct SearchCriteriaProductField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> TaxableFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> TaxableToField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeNumber {
            get {
                return this.CodeNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeNumberField, value) != true)) {
                    this.CodeNumberField = value;
                    this.RaisePropertyChanged("CodeNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdCompany {
            get {
                return this.IdCompanyField;
            }
            set {
                if ((this.IdCompanyField.Equals(value) != true)) {
                    this.IdCompanyField = value;
                    this.RaisePropertyChanged("IdCompany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdPerson {
            get {
                return this.IdPersonField;
            }
            set {
                if ((this.IdPersonField.Equals(value) != true)) {
                    this.IdPersonField = value;
                    this.RaisePropertyChanged("IdPerson");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> IssueDateFrom {
            get {
                return this.IssueDateFromField;
            }
            set {
                if ((this.IssueDateFromField.Equals(value) != true)) {
                    this.IssueDateFromField = value;
                    this.RaisePropertyChanged("IssueDateFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> IssueDateTo {
            get {
                return this.IssueDateToField;
            }
            set {
                if ((this.IssueDateToField.Equals(value) != true)) {
                    this.IssueDateToField = value;
                    this.RaisePropertyChanged("IssueDateTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Number {
            get {
                return this.NumberField;
            }
            set {
                if ((this.NumberField.Equals(value) != true)) {
                    this.NumberField = value;
                    this.RaisePropertyChanged("Number");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaAccountingJornEntry SearchCriteriaAccountingJornEntry {
            get {
                return this.SearchCriteriaAccountingJornEntryField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaAccountingJornEntryField, value) != true)) {
                    this.SearchCriteriaAccountingJornEntryField = value;
                    this.RaisePropertyChanged("SearchCriteriaAccountingJornEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaAccountingPlan SearchCriteriaAccountingPlan {
            get {
                return this.SearchCriteriaAccountingPlanField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaAccountingPlanField, value) != true)) {
                    this.SearchCriteriaAccountingPlanField = value;
                    this.RaisePropertyChanged("SearchCriteriaAccountingPlan");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaProduct SearchCriteriaProduct {
            get {
                return this.SearchCriteriaProductField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaProductField, value) != true)) {
                    this.SearchCriteriaProductField = value;
                    this.RaisePropertyChanged("SearchCriteriaProduct");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> TaxableFrom {
            get {
                return this.TaxableFromField;
            }
            set {
                if ((this.TaxableFromField.Equals(value) != true)) {
                    this.TaxableFromField = value;
                    this.RaisePropertyChanged("TaxableFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> TaxableTo {
            get {
                return this.TaxableToField;
            }
            set {
                if ((this.TaxableToField.Equals(value) != true)) {
                    this.TaxableToField = value;
                    this.RaisePropertyChanged("TaxableTo");
                }
            }
        }
    }
}
