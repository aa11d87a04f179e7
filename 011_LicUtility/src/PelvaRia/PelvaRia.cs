namespace LicUtility.PelvaRia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPOrder", Namespace="http://schemas.datacontract.org/2004/07/MPOrderAndShippingCore.FlatBO")]
    public partial class MPOrder : MPBaseFiscal {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private eOrderFrom OrderFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ePriorityOrder PriorityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuoteIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private eStateOrder StateOrderField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eOrderFrom OrderFrom {
            get {
                return this.OrderFromField;
            }
            set {
                if ((this.OrderFromField.Equals(value) != true)) {
                    this.OrderFromField = value;
                    this.RaisePropertyChanged("OrderFrom");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ePriorityOrder Priority {
            get {
                return this.PriorityField;
            }
            set {
                if ((this.PriorityField.Equals(value) != true)) {
                    this.PriorityField = value;
                    this.RaisePropertyChanged("Priority");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QuoteId {
            get {
                return this.QuoteIdField;
            }
            set {
                if ((this.QuoteIdField.Equals(value) != true)) {
                    this.QuoteIdField = value;
                    this.RaisePropertyChanged("QuoteId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eStateOrder StateOrder {
            get {
                return this.StateOrderField;
            }
            set {
                if ((this.StateOrderField.Equals(value) != true)) {
                    this.StateOrderField = value;
                    this.RaisePropertyChanged("StateOrder");
                }
            }
        }
        
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPOrder.eOrderFrom", Namespace="http://schemas.datacontract.org/2004/07/MPOrderAndShippingCore.FlatBO")]
        public enum eOrderFrom : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Standard = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Web = 1,
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPOrder.ePriorityOrder", Namespace="http://schemas.datacontract.org/2004/07/MPOrderAndShippingCore.FlatBO")]
        public enum ePriorityOrder : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Low = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Medium = 1,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            High = 2,
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPOrder.eStateOrder", Namespace="http://schemas.datacontract.org/2004/07/MPOrderAndShippingCore.FlatBO")]
        public enum eStateOrder : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            OrderToEvade = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Revenue = 1,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            InShipping = 2,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Rejected = 3,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Evaded = 4,
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPEntity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPEntity : MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        /// <remarks/>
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPMainConfig", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPMainConfig : MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmaiImapPortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmaiImapSslField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmaiLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmaiPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmaiPortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SaslMechanism EmaiSaslMechanismField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmaiSslField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmaiUseImapLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EmaiUseLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailHostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapHostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapLoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailImapPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SaslMechanism EmailImapSaslMechanismField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdentifierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MQTTReceiverIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MQTTServiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SignalRServiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseMQTTField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UseSignalRField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmaiImapPort {
            get {
                return this.EmaiImapPortField;
            }
            set {
                if ((this.EmaiImapPortField.Equals(value) != true)) {
                    this.EmaiImapPortField = value;
                    this.RaisePropertyChanged("EmaiImapPort");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmaiImapSsl {
            get {
                return this.EmaiImapSslField;
            }
            set {
                if ((this.EmaiImapSslField.Equals(value) != true)) {
                    this.EmaiImapSslField = value;
                    this.RaisePropertyChanged("EmaiImapSsl");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmaiLogin {
            get {
                return this.EmaiLoginField;
            }
            set {
                if ((object.ReferenceEquals(this.EmaiLoginField, value) != true)) {
                    this.EmaiLoginField = value;
                    this.RaisePropertyChanged("EmaiLogin");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmaiPassword {
            get {
                return this.EmaiPasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.EmaiPasswordField, value) != true)) {
                    this.EmaiPasswordField = value;
                    this.RaisePropertyChanged("EmaiPassword");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmaiPort {
            get {
                return this.EmaiPortField;
            }
            set {
                if ((this.EmaiPortField.Equals(value) != true)) {
                    this.EmaiPortField = value;
                    this.RaisePropertyChanged("EmaiPort");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SaslMechanism EmaiSaslMechanism {
            get {
                return this.EmaiSaslMechanismField;
            }
            set {
                if ((this.EmaiSaslMechanismField.Equals(value) != true)) {
                    this.EmaiSaslMechanismField = value;
                    this.RaisePropertyChanged("EmaiSaslMechanism");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmaiSsl {
            get {
                return this.EmaiSslField;
            }
            set {
                if ((this.EmaiSslField.Equals(value) != true)) {
                    this.EmaiSslField = value;
                    this.RaisePropertyChanged("EmaiSsl");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmaiUseImapLogin {
            get {
                return this.EmaiUseImapLoginField;
            }
            set {
                if ((this.EmaiUseImapLoginField.Equals(value) != true)) {
                    this.EmaiUseImapLoginField = value;
                    this.RaisePropertyChanged("EmaiUseImapLogin");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmaiUseLogin {
            get {
                return this.EmaiUseLoginField;
            }
            set {
                if ((this.EmaiUseLoginField.Equals(value) != true)) {
                    this.EmaiUseLoginField = value;
                    this.RaisePropertyChanged("EmaiUseLogin");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailHost {
            get {
                return this.EmailHostField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailHostField, value) != true)) {
                    this.EmailHostField = value;
                    this.RaisePropertyChanged("EmailHost");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailImap {
            get {
                return this.EmailImapField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailImapField, value) != true)) {
                    this.EmailImapField = value;
                    this.RaisePropertyChanged("EmailImap");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SaslMechanism EmailImapSaslMechanism {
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                if ((object.ReferenceEquals(this.IdentifierField, value) != true)) {
                    this.IdentifierField = value;
                    this.RaisePropertyChanged("Identifier");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MQTTReceiverId {
            get {
                return this.MQTTReceiverIdField;
            }
            set {
                if ((object.ReferenceEquals(this.MQTTReceiverIdField, value) != true)) {
                    this.MQTTReceiverIdField = value;
                    this.RaisePropertyChanged("MQTTReceiverId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MQTTService {
            get {
                return this.MQTTServiceField;
            }
            set {
                if ((object.ReferenceEquals(this.MQTTServiceField, value) != true)) {
                    this.MQTTServiceField = value;
                    this.RaisePropertyChanged("MQTTService");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SignalRService {
            get {
                return this.SignalRServiceField;
            }
            set {
                if ((object.ReferenceEquals(this.SignalRServiceField, value) != true)) {
                    this.SignalRServiceField = value;
                    this.RaisePropertyChanged("SignalRService");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseMQTT {
            get {
                return this.UseMQTTField;
            }
            set {
                if ((this.UseMQTTField.Equals(value) != true)) {
                    this.UseMQTTField = value;
                    this.RaisePropertyChanged("UseMQTT");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseSignalR {
            get {
                return this.UseSignalRField;
            }
            set {
                if ((this.UseSignalRField.Equals(value) != true)) {
                    this.UseSignalRField = value;
                    this.RaisePropertyChanged("UseSignalR");
                }
            }
        }
        
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPMainConfig.SaslMechanism", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum SaslMechanism : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Login = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            CramMd5 = 1,
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDataExtendedTable", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPDataExtendedTable : MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PersonIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VersionField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PersonId {
            get {
                return this.PersonIdField;
            }
            set {
                if ((this.PersonIdField.Equals(value) != true)) {
                    this.PersonIdField = value;
                    this.RaisePropertyChanged("PersonId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version {
            get {
                return this.VersionField;
            }
            set {
                if ((this.VersionField.Equals(value) != true)) {
                    this.VersionField = value;
                    this.RaisePropertyChanged("Version");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProduct : MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountingPlanIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivationCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double CostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double DepthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EANField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExternalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double HeigthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdOwnerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsHardwareKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsJoinProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsUpgradableFromPriceListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkWebField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ManufacturerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> MinPurchaseQuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ParentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price6Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price7Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price8Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price9Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private eProducProperty PropertyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShortDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private eProductTypology TypologyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UnitMeasurementField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VatIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double VolumeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WarrantyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double WeightField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double WidthField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountingPlanId {
            get {
                return this.AccountingPlanIdField;
            }
            set {
                if ((this.AccountingPlanIdField.Equals(value) != true)) {
                    this.AccountingPlanIdField = value;
                    this.RaisePropertyChanged("AccountingPlanId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivationCode {
            get {
                return this.ActivationCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ActivationCodeField, value) != true)) {
                    this.ActivationCodeField = value;
                    this.RaisePropertyChanged("ActivationCode");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Cost {
            get {
                return this.CostField;
            }
            set {
                if ((this.CostField.Equals(value) != true)) {
                    this.CostField = value;
                    this.RaisePropertyChanged("Cost");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Depth {
            get {
                return this.DepthField;
            }
            set {
                if ((this.DepthField.Equals(value) != true)) {
                    this.DepthField = value;
                    this.RaisePropertyChanged("Depth");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EAN {
            get {
                return this.EANField;
            }
            set {
                if ((object.ReferenceEquals(this.EANField, value) != true)) {
                    this.EANField = value;
                    this.RaisePropertyChanged("EAN");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExternalCode {
            get {
                return this.ExternalCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ExternalCodeField, value) != true)) {
                    this.ExternalCodeField = value;
                    this.RaisePropertyChanged("ExternalCode");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Heigth {
            get {
                return this.HeigthField;
            }
            set {
                if ((this.HeigthField.Equals(value) != true)) {
                    this.HeigthField = value;
                    this.RaisePropertyChanged("Heigth");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdOwner {
            get {
                return this.IdOwnerField;
            }
            set {
                if ((this.IdOwnerField.Equals(value) != true)) {
                    this.IdOwnerField = value;
                    this.RaisePropertyChanged("IdOwner");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsHardwareKey {
            get {
                return this.IsHardwareKeyField;
            }
            set {
                if ((this.IsHardwareKeyField.Equals(value) != true)) {
                    this.IsHardwareKeyField = value;
                    this.RaisePropertyChanged("IsHardwareKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsJoinProduct {
            get {
                return this.IsJoinProductField;
            }
            set {
                if ((this.IsJoinProductField.Equals(value) != true)) {
                    this.IsJoinProductField = value;
                    this.RaisePropertyChanged("IsJoinProduct");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUpgradableFromPriceList {
            get {
                return this.IsUpgradableFromPriceListField;
            }
            set {
                if ((this.IsUpgradableFromPriceListField.Equals(value) != true)) {
                    this.IsUpgradableFromPriceListField = value;
                    this.RaisePropertyChanged("IsUpgradableFromPriceList");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkWeb {
            get {
                return this.LinkWebField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkWebField, value) != true)) {
                    this.LinkWebField = value;
                    this.RaisePropertyChanged("LinkWeb");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ManufacturerId {
            get {
                return this.ManufacturerIdField;
            }
            set {
                if ((this.ManufacturerIdField.Equals(value) != true)) {
                    this.ManufacturerIdField = value;
                    this.RaisePropertyChanged("ManufacturerId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> MinPurchaseQuantity {
            get {
                return this.MinPurchaseQuantityField;
            }
            set {
                if ((this.MinPurchaseQuantityField.Equals(value) != true)) {
                    this.MinPurchaseQuantityField = value;
                    this.RaisePropertyChanged("MinPurchaseQuantity");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                if ((this.ParentIdField.Equals(value) != true)) {
                    this.ParentIdField = value;
                    this.RaisePropertyChanged("ParentId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price1 {
            get {
                return this.Price1Field;
            }
            set {
                if ((this.Price1Field.Equals(value) != true)) {
                    this.Price1Field = value;
                    this.RaisePropertyChanged("Price1");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price2 {
            get {
                return this.Price2Field;
            }
            set {
                if ((this.Price2Field.Equals(value) != true)) {
                    this.Price2Field = value;
                    this.RaisePropertyChanged("Price2");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price3 {
            get {
                return this.Price3Field;
            }
            set {
                if ((this.Price3Field.Equals(value) != true)) {
                    this.Price3Field = value;
                    this.RaisePropertyChanged("Price3");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price4 {
            get {
                return this.Price4Field;
            }
            set {
                if ((this.Price4Field.Equals(value) != true)) {
                    this.Price4Field = value;
                    this.RaisePropertyChanged("Price4");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price5 {
            get {
                return this.Price5Field;
            }
            set {
                if ((this.Price5Field.Equals(value) != true)) {
                    this.Price5Field = value;
                    this.RaisePropertyChanged("Price5");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price6 {
            get {
                return this.Price6Field;
            }
            set {
                if ((this.Price6Field.Equals(value) != true)) {
                    this.Price6Field = value;
                    this.RaisePropertyChanged("Price6");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price7 {
            get {
                return this.Price7Field;
            }
            set {
                if ((this.Price7Field.Equals(value) != true)) {
                    this.Price7Field = value;
                    this.RaisePropertyChanged("Price7");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price8 {
            get {
                return this.Price8Field;
            }
            set {
                if ((this.Price8Field.Equals(value) != true)) {
                    this.Price8Field = value;
                    this.RaisePropertyChanged("Price8");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Price9 {
            get {
                return this.Price9Field;
            }
            set {
                if ((this.Price9Field.Equals(value) != true)) {
                    this.Price9Field = value;
                    this.RaisePropertyChanged("Price9");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eProducProperty Property {
            get {
                return this.PropertyField;
            }
            set {
                if ((this.PropertyField.Equals(value) != true)) {
                    this.PropertyField = value;
                    this.RaisePropertyChanged("Property");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortDescription {
            get {
                return this.ShortDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortDescriptionField, value) != true)) {
                    this.ShortDescriptionField = value;
                    this.RaisePropertyChanged("ShortDescription");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPDefinitioneState State {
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eProductTypology Typology {
            get {
                return this.TypologyField;
            }
            set {
                if ((this.TypologyField.Equals(value) != true)) {
                    this.TypologyField = value;
                    this.RaisePropertyChanged("Typology");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UnitMeasurement {
            get {
                return this.UnitMeasurementField;
            }
            set {
                if ((object.ReferenceEquals(this.UnitMeasurementField, value) != true)) {
                    this.UnitMeasurementField = value;
                    this.RaisePropertyChanged("UnitMeasurement");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VatId {
            get {
                return this.VatIdField;
            }
            set {
                if ((this.VatIdField.Equals(value) != true)) {
                    this.VatIdField = value;
                    this.RaisePropertyChanged("VatId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Volume {
            get {
                return this.VolumeField;
            }
            set {
                if ((this.VolumeField.Equals(value) != true)) {
                    this.VolumeField = value;
                    this.RaisePropertyChanged("Volume");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Warranty {
            get {
                return this.WarrantyField;
            }
            set {
                if ((object.ReferenceEquals(this.WarrantyField, value) != true)) {
                    this.WarrantyField = value;
                    this.RaisePropertyChanged("Warranty");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Weight {
            get {
                return this.WeightField;
            }
            set {
                if ((this.WeightField.Equals(value) != true)) {
                    this.WeightField = value;
                    this.RaisePropertyChanged("Weight");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Width {
            get {
                return this.WidthField;
            }
            set {
                if ((this.WidthField.Equals(value) != true)) {
                    this.WidthField = value;
                    this.RaisePropertyChanged("Width");
                }
            }
        }
        
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct.eProducProperty", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eProducProperty : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Visible = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Hidden = 1,
        }
        
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct.eProductTypology", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eProductTypology : int {
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Service = 0,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Article = 1,
            
            /// <remarks/>
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Cost = 2,
        }
    }
}
