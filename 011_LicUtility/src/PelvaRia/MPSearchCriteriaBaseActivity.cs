namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaBaseActivity.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaBaseActivity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaActivity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaActivityCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaTask))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaJobOrder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaTicket))]
    public class MPSearchCriteriaBaseActivity : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CompanyIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CustomerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GuidOwnerField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPActivity.eLabel> LabelField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ParentIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RelatedIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPDefinitioneState> StateField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CompanyId {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CustomerId {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryFrom {
            get {
                return this.EntryFromField;
            }
            set {
                if ((this.EntryFromField.Equals(value) != true)) {
                    this.EntryFromField = value;
                    this.RaisePropertyChanged("EntryFrom");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryTo {
            get {
                return this.EntryToField;
            }
            set {
                if ((this.EntryToField.Equals(value) != true)) {
                    this.EntryToField = value;
                    this.RaisePropertyChanged("EntryTo");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPActivity.eLabel> Label {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> OwnerId {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ParentId {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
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

        /// <summary>
        /// Get/Set.
        /// </summary>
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

        /// <summary>
        /// Get/Set.
        /// </summary>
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
    }
}
