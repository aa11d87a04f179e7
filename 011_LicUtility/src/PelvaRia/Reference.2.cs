namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCompanyParam", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public partial class MPCompanyParam : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AbiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CabField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreditNoteProtocolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DdtCustomerProtocolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmaiNotifyServiceEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableServiceEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool GroupInvoiceRowZeroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IbanField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IstitutoFinanziarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroIscrizioneAlboField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PecPortSmtpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PecSenderEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PecSmtpAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PecSmtpIsSSLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PecSmtpPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPMainConfig.SaslMechanism PecSmtpSaslMechanismField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PecSmtpServerUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PecSmtpSslField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double? PercentualeCassaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double? PercentualeInpsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefixProgressivoeFatturaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int? RegimeFiscaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RegimeForfettarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RegimeMinimiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReplaceTerzoIntermediarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SaleInvoiceProtocolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SaleIvoiceEProtocolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SdiPecField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int? TipoCassaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServiceLoginEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServicePswEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServiceRestAuthEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServiceRestEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServiceRestPswEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UrlServiceSendEInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseCassaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseInpsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Abi {
            get {
                return this.AbiField;
            }
            set {
                if ((object.ReferenceEquals(this.AbiField, value) != true)) {
                    this.AbiField = value;
                    this.RaisePropertyChanged("Abi");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cab {
            get {
                return this.CabField;
            }
            set {
                if ((object.ReferenceEquals(this.CabField, value) != true)) {
                    this.CabField = value;
                    this.RaisePropertyChanged("Cab");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreditNoteProtocol {
            get {
                return this.CreditNoteProtocolField;
            }
            set {
                if ((object.ReferenceEquals(this.CreditNoteProtocolField, value) != true)) {
                    this.CreditNoteProtocolField = value;
                    this.RaisePropertyChanged("CreditNoteProtocol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DdtCustomerProtocol {
            get {
                return this.DdtCustomerProtocolField;
            }
            set {
                if ((object.ReferenceEquals(this.DdtCustomerProtocolField, value) != true)) {
                    this.DdtCustomerProtocolField = value;
                    this.RaisePropertyChanged("DdtCustomerProtocol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmaiNotifyServiceEInvoice {
            get {
                return this.EmaiNotifyServiceEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.EmaiNotifyServiceEInvoiceField, value) != true)) {
                    this.EmaiNotifyServiceEInvoiceField = value;
                    this.RaisePropertyChanged("EmaiNotifyServiceEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableServiceEInvoice {
            get {
                return this.EnableServiceEInvoiceField;
            }
            set {
                if ((this.EnableServiceEInvoiceField.Equals(value) != true)) {
                    this.EnableServiceEInvoiceField = value;
                    this.RaisePropertyChanged("EnableServiceEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GroupInvoiceRowZero {
            get {
                return this.GroupInvoiceRowZeroField;
            }
            set {
                if ((this.GroupInvoiceRowZeroField.Equals(value) != true)) {
                    this.GroupInvoiceRowZeroField = value;
                    this.RaisePropertyChanged("GroupInvoiceRowZero");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Iban {
            get {
                return this.IbanField;
            }
            set {
                if ((object.ReferenceEquals(this.IbanField, value) != true)) {
                    this.IbanField = value;
                    this.RaisePropertyChanged("Iban");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IstitutoFinanziario {
            get {
                return this.IstitutoFinanziarioField;
            }
            set {
                if ((object.ReferenceEquals(this.IstitutoFinanziarioField, value) != true)) {
                    this.IstitutoFinanziarioField = value;
                    this.RaisePropertyChanged("IstitutoFinanziario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroIscrizioneAlbo {
            get {
                return this.NumeroIscrizioneAlboField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroIscrizioneAlboField, value) != true)) {
                    this.NumeroIscrizioneAlboField = value;
                    this.RaisePropertyChanged("NumeroIscrizioneAlbo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PecPortSmtp {
            get {
                return this.PecPortSmtpField;
            }
            set {
                if ((this.PecPortSmtpField.Equals(value) != true)) {
                    this.PecPortSmtpField = value;
                    this.RaisePropertyChanged("PecPortSmtp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PecSenderEmail {
            get {
                return this.PecSenderEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.PecSenderEmailField, value) != true)) {
                    this.PecSenderEmailField = value;
                    this.RaisePropertyChanged("PecSenderEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PecSmtpAccount {
            get {
                return this.PecSmtpAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.PecSmtpAccountField, value) != true)) {
                    this.PecSmtpAccountField = value;
                    this.RaisePropertyChanged("PecSmtpAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PecSmtpIsSSL {
            get {
                return this.PecSmtpIsSSLField;
            }
            set {
                if ((this.PecSmtpIsSSLField.Equals(value) != true)) {
                    this.PecSmtpIsSSLField = value;
                    this.RaisePropertyChanged("PecSmtpIsSSL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PecSmtpPassword {
            get {
                return this.PecSmtpPasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PecSmtpPasswordField, value) != true)) {
                    this.PecSmtpPasswordField = value;
                    this.RaisePropertyChanged("PecSmtpPassword");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPMainConfig.SaslMechanism PecSmtpSaslMechanism {
            get {
                return this.PecSmtpSaslMechanismField;
            }
            set {
                if ((this.PecSmtpSaslMechanismField.Equals(value) != true)) {
                    this.PecSmtpSaslMechanismField = value;
                    this.RaisePropertyChanged("PecSmtpSaslMechanism");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PecSmtpServerUrl {
            get {
                return this.PecSmtpServerUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.PecSmtpServerUrlField, value) != true)) {
                    this.PecSmtpServerUrlField = value;
                    this.RaisePropertyChanged("PecSmtpServerUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PecSmtpSsl {
            get {
                return this.PecSmtpSslField;
            }
            set {
                if ((this.PecSmtpSslField.Equals(value) != true)) {
                    this.PecSmtpSslField = value;
                    this.RaisePropertyChanged("PecSmtpSsl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double? PercentualeCassa {
            get {
                return this.PercentualeCassaField;
            }
            set {
                if ((this.PercentualeCassaField.Equals(value) != true)) {
                    this.PercentualeCassaField = value;
                    this.RaisePropertyChanged("PercentualeCassa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double? PercentualeInps {
            get {
                return this.PercentualeInpsField;
            }
            set {
                if ((this.PercentualeInpsField.Equals(value) != true)) {
                    this.PercentualeInpsField = value;
                    this.RaisePropertyChanged("PercentualeInps");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrefixProgressivoeFattura {
            get {
                return this.PrefixProgressivoeFatturaField;
            }
            set {
                if ((object.ReferenceEquals(this.PrefixProgressivoeFatturaField, value) != true)) {
                    this.PrefixProgressivoeFatturaField = value;
                    this.RaisePropertyChanged("PrefixProgressivoeFattura");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int? RegimeFiscale {
            get {
                return this.RegimeFiscaleField;
            }
            set {
                if ((this.RegimeFiscaleField.Equals(value) != true)) {
                    this.RegimeFiscaleField = value;
                    this.RaisePropertyChanged("RegimeFiscale");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RegimeForfettario {
            get {
                return this.RegimeForfettarioField;
            }
            set {
                if ((this.RegimeForfettarioField.Equals(value) != true)) {
                    this.RegimeForfettarioField = value;
                    this.RaisePropertyChanged("RegimeForfettario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RegimeMinimi {
            get {
                return this.RegimeMinimiField;
            }
            set {
                if ((this.RegimeMinimiField.Equals(value) != true)) {
                    this.RegimeMinimiField = value;
                    this.RaisePropertyChanged("RegimeMinimi");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReplaceTerzoIntermediario {
            get {
                return this.ReplaceTerzoIntermediarioField;
            }
            set {
                if ((this.ReplaceTerzoIntermediarioField.Equals(value) != true)) {
                    this.ReplaceTerzoIntermediarioField = value;
                    this.RaisePropertyChanged("ReplaceTerzoIntermediario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SaleInvoiceProtocol {
            get {
                return this.SaleInvoiceProtocolField;
            }
            set {
                if ((object.ReferenceEquals(this.SaleInvoiceProtocolField, value) != true)) {
                    this.SaleInvoiceProtocolField = value;
                    this.RaisePropertyChanged("SaleInvoiceProtocol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SaleIvoiceEProtocol {
            get {
                return this.SaleIvoiceEProtocolField;
            }
            set {
                if ((object.ReferenceEquals(this.SaleIvoiceEProtocolField, value) != true)) {
                    this.SaleIvoiceEProtocolField = value;
                    this.RaisePropertyChanged("SaleIvoiceEProtocol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SdiPec {
            get {
                return this.SdiPecField;
            }
            set {
                if ((object.ReferenceEquals(this.SdiPecField, value) != true)) {
                    this.SdiPecField = value;
                    this.RaisePropertyChanged("SdiPec");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int? TipoCassa {
            get {
                return this.TipoCassaField;
            }
            set {
                if ((this.TipoCassaField.Equals(value) != true)) {
                    this.TipoCassaField = value;
                    this.RaisePropertyChanged("TipoCassa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServiceLoginEInvoice {
            get {
                return this.UrlServiceLoginEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServiceLoginEInvoiceField, value) != true)) {
                    this.UrlServiceLoginEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServiceLoginEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServicePswEInvoice {
            get {
                return this.UrlServicePswEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServicePswEInvoiceField, value) != true)) {
                    this.UrlServicePswEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServicePswEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServiceRestAuthEInvoice {
            get {
                return this.UrlServiceRestAuthEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServiceRestAuthEInvoiceField, value) != true)) {
                    this.UrlServiceRestAuthEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServiceRestAuthEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServiceRestEInvoice {
            get {
                return this.UrlServiceRestEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServiceRestEInvoiceField, value) != true)) {
                    this.UrlServiceRestEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServiceRestEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServiceRestPswEInvoice {
            get {
                return this.UrlServiceRestPswEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServiceRestPswEInvoiceField, value) != true)) {
                    this.UrlServiceRestPswEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServiceRestPswEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UrlServiceSendEInvoice {
            get {
                return this.UrlServiceSendEInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.UrlServiceSendEInvoiceField, value) != true)) {
                    this.UrlServiceSendEInvoiceField = value;
                    this.RaisePropertyChanged("UrlServiceSendEInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseCassa {
            get {
                return this.UseCassaField;
            }
            set {
                if ((this.UseCassaField.Equals(value) != true)) {
                    this.UseCassaField = value;
                    this.RaisePropertyChanged("UseCassa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseInps {
            get {
                return this.UseInpsField;
            }
            set {
                if ((this.UseInpsField.Equals(value) != true)) {
                    this.UseInpsField = value;
                    this.RaisePropertyChanged("UseInps");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTitle", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public partial class MPTitle : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ValueField;
        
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
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }
}
