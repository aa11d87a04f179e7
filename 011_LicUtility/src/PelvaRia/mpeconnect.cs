namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBasePerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPUser))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPPerson))]
    public class MPBasePerson : MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BirthdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPPerson.eGenderPerson GenderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NicknameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PswField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SurnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TokenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Birthdate {
            get {
                return this.BirthdateField;
            }
            set {
                if ((this.BirthdateField.Equals(value) != true)) {
                    this.BirthdateField = value;
                    this.RaisePropertyChanged("Birthdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Entry {
            get {
                return this.EntryField;
            }
            set {
                if ((this.EntryField.Equals(value) != true)) {
                    this.EntryField = value;
                    this.RaisePropertyChanged("Entry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPPerson.eGenderPerson Gender {
            get {
                return this.GenderField;
            }
            set {
                if ((this.GenderField.Equals(value) != true)) {
                    this.GenderField = value;
                    this.RaisePropertyChanged("Gender");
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
        public int OwnerId {
            get {
                return this.OwnerIdField;
            }
            set {
                if ((this.OwnerIdField.Equals(value) != true)) {
                    this.OwnerIdField = value;
                    this.RaisePropertyChanged("OwnerId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Psw {
            get {
                return this.PswField;
            }
            set {
                if ((object.ReferenceEquals(this.PswField, value) != true)) {
                    this.PswField = value;
                    this.RaisePropertyChanged("Psw");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPDefinitioneState State {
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
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPPerson : LicUtility.PelvaRia.MPBasePerson {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToAlertEventEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToDownloadUpdateEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToLearningUpdateEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToReceiveEmailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToReceivePaperInformationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToUsePersonalDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DefaultVatIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationWithCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationWithTitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double FideField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersCapField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersFaxField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersHouseNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersMobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersNationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersPhoneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersProvinceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersSummaryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeadQuartersWebSiteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JobField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefixVATField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PriceListIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RevenueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingAddressComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingCityComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingHouseNumberComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingMobileComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingNationComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingPhoneComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingProvinceComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingZipCodeComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPPerson.eTypeLegal TypeLegalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPPerson.eTypePerson TypePersonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VATField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Banking {
            get {
                return this.BankingField;
            }
            set {
                if ((object.ReferenceEquals(this.BankingField, value) != true)) {
                    this.BankingField = value;
                    this.RaisePropertyChanged("Banking");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Code {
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
        public bool ConsentToAlertEventEmail {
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
        public bool ConsentToDownloadUpdateEmail {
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
        public bool ConsentToLearningUpdateEmail {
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
        public bool ConsentToReceiveEmails {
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
        public bool ConsentToReceivePaperInformations {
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
        public bool ConsentToUsePersonalData {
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
        public string Contacts {
            get {
                return this.ContactsField;
            }
            set {
                if ((object.ReferenceEquals(this.ContactsField, value) != true)) {
                    this.ContactsField = value;
                    this.RaisePropertyChanged("Contacts");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DefaultVatId {
            get {
                return this.DefaultVatIdField;
            }
            set {
                if ((this.DefaultVatIdField.Equals(value) != true)) {
                    this.DefaultVatIdField = value;
                    this.RaisePropertyChanged("DefaultVatId");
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
        public string DenominationWithCode {
            get {
                return this.DenominationWithCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.DenominationWithCodeField, value) != true)) {
                    this.DenominationWithCodeField = value;
                    this.RaisePropertyChanged("DenominationWithCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DenominationWithTitle {
            get {
                return this.DenominationWithTitleField;
            }
            set {
                if ((object.ReferenceEquals(this.DenominationWithTitleField, value) != true)) {
                    this.DenominationWithTitleField = value;
                    this.RaisePropertyChanged("DenominationWithTitle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Fide {
            get {
                return this.FideField;
            }
            set {
                if ((this.FideField.Equals(value) != true)) {
                    this.FideField = value;
                    this.RaisePropertyChanged("Fide");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersAddress {
            get {
                return this.HeadQuartersAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersAddressField, value) != true)) {
                    this.HeadQuartersAddressField = value;
                    this.RaisePropertyChanged("HeadQuartersAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersCap {
            get {
                return this.HeadQuartersCapField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersCapField, value) != true)) {
                    this.HeadQuartersCapField = value;
                    this.RaisePropertyChanged("HeadQuartersCap");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersCity {
            get {
                return this.HeadQuartersCityField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersCityField, value) != true)) {
                    this.HeadQuartersCityField = value;
                    this.RaisePropertyChanged("HeadQuartersCity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersEmail {
            get {
                return this.HeadQuartersEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersEmailField, value) != true)) {
                    this.HeadQuartersEmailField = value;
                    this.RaisePropertyChanged("HeadQuartersEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersFax {
            get {
                return this.HeadQuartersFaxField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersFaxField, value) != true)) {
                    this.HeadQuartersFaxField = value;
                    this.RaisePropertyChanged("HeadQuartersFax");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersHouseNumber {
            get {
                return this.HeadQuartersHouseNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersHouseNumberField, value) != true)) {
                    this.HeadQuartersHouseNumberField = value;
                    this.RaisePropertyChanged("HeadQuartersHouseNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersMobile {
            get {
                return this.HeadQuartersMobileField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersMobileField, value) != true)) {
                    this.HeadQuartersMobileField = value;
                    this.RaisePropertyChanged("HeadQuartersMobile");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersNation {
            get {
                return this.HeadQuartersNationField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersNationField, value) != true)) {
                    this.HeadQuartersNationField = value;
                    this.RaisePropertyChanged("HeadQuartersNation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersPhone {
            get {
                return this.HeadQuartersPhoneField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersPhoneField, value) != true)) {
                    this.HeadQuartersPhoneField = value;
                    this.RaisePropertyChanged("HeadQuartersPhone");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersProvince {
            get {
                return this.HeadQuartersProvinceField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersProvinceField, value) != true)) {
                    this.HeadQuartersProvinceField = value;
                    this.RaisePropertyChanged("HeadQuartersProvince");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersSummary {
            get {
                return this.HeadQuartersSummaryField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersSummaryField, value) != true)) {
                    this.HeadQuartersSummaryField = value;
                    this.RaisePropertyChanged("HeadQuartersSummary");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HeadQuartersWebSite {
            get {
                return this.HeadQuartersWebSiteField;
            }
            set {
                if ((object.ReferenceEquals(this.HeadQuartersWebSiteField, value) != true)) {
                    this.HeadQuartersWebSiteField = value;
                    this.RaisePropertyChanged("HeadQuartersWebSite");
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
        public string Note {
            get {
                return this.NoteField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteField, value) != true)) {
                    this.NoteField = value;
                    this.RaisePropertyChanged("Note");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrefixVAT {
            get {
                return this.PrefixVATField;
            }
            set {
                if ((object.ReferenceEquals(this.PrefixVATField, value) != true)) {
                    this.PrefixVATField = value;
                    this.RaisePropertyChanged("PrefixVAT");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PriceListId {
            get {
                return this.PriceListIdField;
            }
            set {
                if ((this.PriceListIdField.Equals(value) != true)) {
                    this.PriceListIdField = value;
                    this.RaisePropertyChanged("PriceListId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Revenue {
            get {
                return this.RevenueField;
            }
            set {
                if ((this.RevenueField.Equals(value) != true)) {
                    this.RevenueField = value;
                    this.RaisePropertyChanged("Revenue");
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
        public string ShippingAddressComputed {
            get {
                return this.ShippingAddressComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingAddressComputedField, value) != true)) {
                    this.ShippingAddressComputedField = value;
                    this.RaisePropertyChanged("ShippingAddressComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingCityComputed {
            get {
                return this.ShippingCityComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingCityComputedField, value) != true)) {
                    this.ShippingCityComputedField = value;
                    this.RaisePropertyChanged("ShippingCityComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingHouseNumberComputed {
            get {
                return this.ShippingHouseNumberComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingHouseNumberComputedField, value) != true)) {
                    this.ShippingHouseNumberComputedField = value;
                    this.RaisePropertyChanged("ShippingHouseNumberComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingMobileComputed {
            get {
                return this.ShippingMobileComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingMobileComputedField, value) != true)) {
                    this.ShippingMobileComputedField = value;
                    this.RaisePropertyChanged("ShippingMobileComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingNationComputed {
            get {
                return this.ShippingNationComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingNationComputedField, value) != true)) {
                    this.ShippingNationComputedField = value;
                    this.RaisePropertyChanged("ShippingNationComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingPhoneComputed {
            get {
                return this.ShippingPhoneComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingPhoneComputedField, value) != true)) {
                    this.ShippingPhoneComputedField = value;
                    this.RaisePropertyChanged("ShippingPhoneComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingProvinceComputed {
            get {
                return this.ShippingProvinceComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingProvinceComputedField, value) != true)) {
                    this.ShippingProvinceComputedField = value;
                    this.RaisePropertyChanged("ShippingProvinceComputed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingZipCodeComputed {
            get {
                return this.ShippingZipCodeComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingZipCodeComputedField, value) != true)) {
                    this.ShippingZipCodeComputedField = value;
                    this.RaisePropertyChanged("ShippingZipCodeComputed");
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
        public LicUtility.PelvaRia.MPPerson.eTypeLegal TypeLegal {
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
        public LicUtility.PelvaRia.MPPerson.eTypePerson TypePerson {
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
        public string VAT {
            get {
                return this.VATField;
            }
            set {
                if ((object.ReferenceEquals(this.VATField, value) != true)) {
                    this.VATField = value;
                    this.RaisePropertyChanged("VAT");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPPerson.eGenderPerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eGenderPerson : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Male = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Female = 1,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPPerson.eTypeLegal", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeLegal : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            PersonaFisica = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            PersonaGiuridica = 1,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPPerson.eTypePerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypePerson : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Customer = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Supplier = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Customer_Supplier = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NoType = 3,
        }
    }
}
