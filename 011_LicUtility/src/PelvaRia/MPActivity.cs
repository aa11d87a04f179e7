namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;


    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPActivityCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPTask))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPJobOrder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPTicket))]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPActivity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPActivity : LicUtility.PelvaRia.MPBaseParentBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPActivity.eState> ActivityStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ActivityTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommandField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerDenominationComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerDenominationWithCodeComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CustomerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateAliasComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTransactionDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GuidOwnerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasChildrenComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsRootAndHasChildrenComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPActivity.eLabel LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerCategoryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerChannelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OwnerDenominationComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RelatedIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTransactionDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPActivity.eTypeActivity TypeActivityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserDenominationComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserToIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPActivity.eState> ActivityState {
            get {
                return this.ActivityStateField;
            }
            set {
                if ((this.ActivityStateField.Equals(value) != true)) {
                    this.ActivityStateField = value;
                    this.RaisePropertyChanged("ActivityState");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ActivityType {
            get {
                return this.ActivityTypeField;
            }
            set {
                if ((this.ActivityTypeField.Equals(value) != true)) {
                    this.ActivityTypeField = value;
                    this.RaisePropertyChanged("ActivityType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Command {
            get {
                return this.CommandField;
            }
            set {
                if ((object.ReferenceEquals(this.CommandField, value) != true)) {
                    this.CommandField = value;
                    this.RaisePropertyChanged("Command");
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
        public string CustomerDenominationComputed {
            get {
                return this.CustomerDenominationComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerDenominationComputedField, value) != true)) {
                    this.CustomerDenominationComputedField = value;
                    this.RaisePropertyChanged("CustomerDenominationComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerDenominationWithCodeComputed {
            get {
                return this.CustomerDenominationWithCodeComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerDenominationWithCodeComputedField, value) != true)) {
                    this.CustomerDenominationWithCodeComputedField = value;
                    this.RaisePropertyChanged("CustomerDenominationWithCodeComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomerId {
            get {
                return this.CustomerIdField;
            }
            set {
                if ((this.CustomerIdField.Equals(value) != true)) {
                    this.CustomerIdField = value;
                    this.RaisePropertyChanged("CustomerId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateAliasComputed {
            get {
                return this.DateAliasComputedField;
            }
            set {
                if ((this.DateAliasComputedField.Equals(value) != true)) {
                    this.DateAliasComputedField = value;
                    this.RaisePropertyChanged("DateAliasComputed");
                }
            }
        }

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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTransactionDate {
            get {
                return this.EndTransactionDateField;
            }
            set {
                if ((this.EndTransactionDateField.Equals(value) != true)) {
                    this.EndTransactionDateField = value;
                    this.RaisePropertyChanged("EndTransactionDate");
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
        public string GuidOwner {
            get {
                return this.GuidOwnerField;
            }
            set {
                if ((object.ReferenceEquals(this.GuidOwnerField, value) != true)) {
                    this.GuidOwnerField = value;
                    this.RaisePropertyChanged("GuidOwner");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasChildrenComputed {
            get {
                return this.HasChildrenComputedField;
            }
            set {
                if ((this.HasChildrenComputedField.Equals(value) != true)) {
                    this.HasChildrenComputedField = value;
                    this.RaisePropertyChanged("HasChildrenComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRootAndHasChildrenComputed {
            get {
                return this.IsRootAndHasChildrenComputedField;
            }
            set {
                if ((this.IsRootAndHasChildrenComputedField.Equals(value) != true)) {
                    this.IsRootAndHasChildrenComputedField = value;
                    this.RaisePropertyChanged("IsRootAndHasChildrenComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPActivity.eLabel Label {
            get {
                return this.LabelField;
            }
            set {
                if ((this.LabelField.Equals(value) != true)) {
                    this.LabelField = value;
                    this.RaisePropertyChanged("Label");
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
        public System.Nullable<int> OwnerCategoryId {
            get {
                return this.OwnerCategoryIdField;
            }
            set {
                if ((this.OwnerCategoryIdField.Equals(value) != true)) {
                    this.OwnerCategoryIdField = value;
                    this.RaisePropertyChanged("OwnerCategoryId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> OwnerChannelId {
            get {
                return this.OwnerChannelIdField;
            }
            set {
                if ((this.OwnerChannelIdField.Equals(value) != true)) {
                    this.OwnerChannelIdField = value;
                    this.RaisePropertyChanged("OwnerChannelId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OwnerDenominationComputed {
            get {
                return this.OwnerDenominationComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.OwnerDenominationComputedField, value) != true)) {
                    this.OwnerDenominationComputedField = value;
                    this.RaisePropertyChanged("OwnerDenominationComputed");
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
        public System.Nullable<int> RelatedId {
            get {
                return this.RelatedIdField;
            }
            set {
                if ((this.RelatedIdField.Equals(value) != true)) {
                    this.RelatedIdField = value;
                    this.RaisePropertyChanged("RelatedId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTransactionDate {
            get {
                return this.StartTransactionDateField;
            }
            set {
                if ((this.StartTransactionDateField.Equals(value) != true)) {
                    this.StartTransactionDateField = value;
                    this.RaisePropertyChanged("StartTransactionDate");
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
        public LicUtility.PelvaRia.MPActivity.eTypeActivity TypeActivity {
            get {
                return this.TypeActivityField;
            }
            set {
                if ((this.TypeActivityField.Equals(value) != true)) {
                    this.TypeActivityField = value;
                    this.RaisePropertyChanged("TypeActivity");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserDenominationComputed {
            get {
                return this.UserDenominationComputedField;
            }
            set {
                if ((object.ReferenceEquals(this.UserDenominationComputedField, value) != true)) {
                    this.UserDenominationComputedField = value;
                    this.RaisePropertyChanged("UserDenominationComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserToId {
            get {
                return this.UserToIdField;
            }
            set {
                if ((this.UserToIdField.Equals(value) != true)) {
                    this.UserToIdField = value;
                    this.RaisePropertyChanged("UserToId");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPActivity.eLabel", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eLabel : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Hot = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Warm = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Cold = 2,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPActivity.eState", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eState : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Open = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            InProgress = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Suspended = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Rejected = 3,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            CloseSuccess = 4,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            CloseNoSuccess = 5,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Unprocessed = 6,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPActivity.eTypeActivity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeActivity : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Implicit = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Explicit = 1,
        }
    }
}
