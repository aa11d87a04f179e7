namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPerson", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public partial class MPPerson : LicUtility.PelvaRia.MPBasePerson {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BankingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime BirthdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double FideField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPPerson.eGenderPerson GenderField;
        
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
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefixVATField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PriceListIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingAddressComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingCityComputedField;
        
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
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPUser", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public partial class MPUser : LicUtility.PelvaRia.MPBasePerson {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CaosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailSmtpLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailSmtpPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FilterPersonRestrictionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Caos {
            get {
                return this.CaosField;
            }
            set {
                if ((this.CaosField.Equals(value) != true)) {
                    this.CaosField = value;
                    this.RaisePropertyChanged("Caos");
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
        public string EmailImapLogin {
            get {
                return this.EmailImapLoginField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailImapLoginField, value) != true)) {
                    this.EmailImapLoginField = value;
                    this.RaisePropertyChanged("EmailImapLogin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailImapPassword {
            get {
                return this.EmailImapPasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailImapPasswordField, value) != true)) {
                    this.EmailImapPasswordField = value;
                    this.RaisePropertyChanged("EmailImapPassword");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailSmtpLogin {
            get {
                return this.EmailSmtpLoginField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailSmtpLoginField, value) != true)) {
                    this.EmailSmtpLoginField = value;
                    this.RaisePropertyChanged("EmailSmtpLogin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailSmtpPassword {
            get {
                return this.EmailSmtpPasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailSmtpPasswordField, value) != true)) {
                    this.EmailSmtpPasswordField = value;
                    this.RaisePropertyChanged("EmailSmtpPassword");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilterPersonRestriction {
            get {
                return this.FilterPersonRestrictionField;
            }
            set {
                if ((object.ReferenceEquals(this.FilterPersonRestrictionField, value) != true)) {
                    this.FilterPersonRestrictionField = value;
                    this.RaisePropertyChanged("FilterPersonRestriction");
                }
            }
        }
    }
}
