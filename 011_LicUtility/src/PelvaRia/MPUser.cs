using System;
using System.Runtime.Serialization;

namespace LicUtility.PelvaRia {
    /// <summary>
    /// Classe generata a seguito di richiesta WCF di tipo DataContract
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPUser", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPUser : MPBasePerson {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DenominationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapHostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmailImapPortField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPMainConfig.SaslMechanism EmailImapSaslMechanismField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailSmtpHostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailSmtpLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailSmtpPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmailSmtpPortField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPMainConfig.SaslMechanism EmailSmtpSaslMechanismField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailUseImapLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailUseImapSslField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailUseSmtpLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmailUseSmtpSslField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FilterPersonRestrictionField;
        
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
        private string ImapEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PhoneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefixVATField;
        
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
        private string SmtpEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaxCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseCustomImapConfigField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseCustomSmtpConfigField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VATField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Code {
            get {
                return this.CodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeField, value) != true)) {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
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
        public string EmailImapHost {
            get {
                return this.EmailImapHostField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailImapHostField, value) != true)) {
                    this.EmailImapHostField = value;
                    this.RaisePropertyChanged("EmailImapHost");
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
        public int EmailImapPort {
            get {
                return this.EmailImapPortField;
            }
            set {
                if ((this.EmailImapPortField.Equals(value) != true)) {
                    this.EmailImapPortField = value;
                    this.RaisePropertyChanged("EmailImapPort");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPMainConfig.SaslMechanism EmailImapSaslMechanism {
            get {
                return this.EmailImapSaslMechanismField;
            }
            set {
                if ((this.EmailImapSaslMechanismField.Equals(value) != true)) {
                    this.EmailImapSaslMechanismField = value;
                    this.RaisePropertyChanged("EmailImapSaslMechanism");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailSmtpHost {
            get {
                return this.EmailSmtpHostField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailSmtpHostField, value) != true)) {
                    this.EmailSmtpHostField = value;
                    this.RaisePropertyChanged("EmailSmtpHost");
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
        public int EmailSmtpPort {
            get {
                return this.EmailSmtpPortField;
            }
            set {
                if ((this.EmailSmtpPortField.Equals(value) != true)) {
                    this.EmailSmtpPortField = value;
                    this.RaisePropertyChanged("EmailSmtpPort");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPMainConfig.SaslMechanism EmailSmtpSaslMechanism {
            get {
                return this.EmailSmtpSaslMechanismField;
            }
            set {
                if ((this.EmailSmtpSaslMechanismField.Equals(value) != true)) {
                    this.EmailSmtpSaslMechanismField = value;
                    this.RaisePropertyChanged("EmailSmtpSaslMechanism");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailUseImapLogin {
            get {
                return this.EmailUseImapLoginField;
            }
            set {
                if ((this.EmailUseImapLoginField.Equals(value) != true)) {
                    this.EmailUseImapLoginField = value;
                    this.RaisePropertyChanged("EmailUseImapLogin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailUseImapSsl {
            get {
                return this.EmailUseImapSslField;
            }
            set {
                if ((this.EmailUseImapSslField.Equals(value) != true)) {
                    this.EmailUseImapSslField = value;
                    this.RaisePropertyChanged("EmailUseImapSsl");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailUseSmtpLogin {
            get {
                return this.EmailUseSmtpLoginField;
            }
            set {
                if ((this.EmailUseSmtpLoginField.Equals(value) != true)) {
                    this.EmailUseSmtpLoginField = value;
                    this.RaisePropertyChanged("EmailUseSmtpLogin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmailUseSmtpSsl {
            get {
                return this.EmailUseSmtpSslField;
            }
            set {
                if ((this.EmailUseSmtpSslField.Equals(value) != true)) {
                    this.EmailUseSmtpSslField = value;
                    this.RaisePropertyChanged("EmailUseSmtpSsl");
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
        public string ImapEmail {
            get {
                return this.ImapEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.ImapEmailField, value) != true)) {
                    this.ImapEmailField = value;
                    this.RaisePropertyChanged("ImapEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone {
            get {
                return this.PhoneField;
            }
            set {
                if ((object.ReferenceEquals(this.PhoneField, value) != true)) {
                    this.PhoneField = value;
                    this.RaisePropertyChanged("Phone");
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
        public string SmtpEmail {
            get {
                return this.SmtpEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.SmtpEmailField, value) != true)) {
                    this.SmtpEmailField = value;
                    this.RaisePropertyChanged("SmtpEmail");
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
        public bool UseCustomImapConfig {
            get {
                return this.UseCustomImapConfigField;
            }
            set {
                if ((this.UseCustomImapConfigField.Equals(value) != true)) {
                    this.UseCustomImapConfigField = value;
                    this.RaisePropertyChanged("UseCustomImapConfig");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseCustomSmtpConfig {
            get {
                return this.UseCustomSmtpConfigField;
            }
            set {
                if ((this.UseCustomSmtpConfigField.Equals(value) != true)) {
                    this.UseCustomSmtpConfigField = value;
                    this.RaisePropertyChanged("UseCustomSmtpConfig");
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
    }
}
