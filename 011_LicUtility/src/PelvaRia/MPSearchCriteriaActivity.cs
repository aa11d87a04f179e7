namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaActivity.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaActivity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaActivityCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaTask))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaJobOrder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaTicket))]
    public class MPSearchCriteriaActivity : MPSearchCriteriaBaseActivity {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPActivity.eState> ActivityStateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private XpoComponeCriteriaBuilder ActivityStatesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ChannelIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> ChannelsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateAliasComputedFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateAliasComputedToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTransactionDateFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTransactionDateToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaCategory SearchCriteriaCategoryField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTransactionDateFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTransactionDateToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPActivity.eTypeActivity> TypeActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> UserToIdField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPActivity.eState> ActivityState {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public XpoComponeCriteriaBuilder ActivityStates {
            get {
                return this.ActivityStatesField;
            }
            set {
                if ((object.ReferenceEquals(this.ActivityStatesField, value) != true)) {
                    this.ActivityStatesField = value;
                    this.RaisePropertyChanged("ActivityStates");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ChannelId {
            get {
                return this.ChannelIdField;
            }
            set {
                if ((this.ChannelIdField.Equals(value) != true)) {
                    this.ChannelIdField = value;
                    this.RaisePropertyChanged("ChannelId");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> Channels {
            get {
                return this.ChannelsField;
            }
            set {
                if ((object.ReferenceEquals(this.ChannelsField, value) != true)) {
                    this.ChannelsField = value;
                    this.RaisePropertyChanged("Channels");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateAliasComputedFrom {
            get {
                return this.DateAliasComputedFromField;
            }
            set {
                if ((this.DateAliasComputedFromField.Equals(value) != true)) {
                    this.DateAliasComputedFromField = value;
                    this.RaisePropertyChanged("DateAliasComputedFrom");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateAliasComputedTo {
            get {
                return this.DateAliasComputedToField;
            }
            set {
                if ((this.DateAliasComputedToField.Equals(value) != true)) {
                    this.DateAliasComputedToField = value;
                    this.RaisePropertyChanged("DateAliasComputedTo");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTransactionDateFrom {
            get {
                return this.EndTransactionDateFromField;
            }
            set {
                if ((this.EndTransactionDateFromField.Equals(value) != true)) {
                    this.EndTransactionDateFromField = value;
                    this.RaisePropertyChanged("EndTransactionDateFrom");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTransactionDateTo {
            get {
                return this.EndTransactionDateToField;
            }
            set {
                if ((this.EndTransactionDateToField.Equals(value) != true)) {
                    this.EndTransactionDateToField = value;
                    this.RaisePropertyChanged("EndTransactionDateTo");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaCategory SearchCriteriaCategory {
            get {
                return this.SearchCriteriaCategoryField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaCategoryField, value) != true)) {
                    this.SearchCriteriaCategoryField = value;
                    this.RaisePropertyChanged("SearchCriteriaCategory");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTransactionDateFrom {
            get {
                return this.StartTransactionDateFromField;
            }
            set {
                if ((this.StartTransactionDateFromField.Equals(value) != true)) {
                    this.StartTransactionDateFromField = value;
                    this.RaisePropertyChanged("StartTransactionDateFrom");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTransactionDateTo {
            get {
                return this.StartTransactionDateToField;
            }
            set {
                if ((this.StartTransactionDateToField.Equals(value) != true)) {
                    this.StartTransactionDateToField = value;
                    this.RaisePropertyChanged("StartTransactionDateTo");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPActivity.eTypeActivity> TypeActivity {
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> UserToId {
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
    }
}
