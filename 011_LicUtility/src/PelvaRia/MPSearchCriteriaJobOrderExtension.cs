namespace LicUtility.PelvaRia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaJobOrderExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BOExt")]
    public class MPSearchCriteriaJobOrderExtension : LicUtility.PelvaRia.MPBaseSearchCriteria {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPTask.eCompletedState> CompletedStateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CostCenterIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CostCenterNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpirationFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpirationToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InstallationIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstallationNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ProjectIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProjectNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ResponsibleIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResponsibleNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPDefinitioneState> StateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPActivity.eState> TaskStateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPJobOrder.eTypeOrder> TypeOrderField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPTask.eCompletedState> CompletedState {
            get {
                return this.CompletedStateField;
            }
            set {
                if ((this.CompletedStateField.Equals(value) != true)) {
                    this.CompletedStateField = value;
                    this.RaisePropertyChanged("CompletedState");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CostCenterId {
            get {
                return this.CostCenterIdField;
            }
            set {
                if ((this.CostCenterIdField.Equals(value) != true)) {
                    this.CostCenterIdField = value;
                    this.RaisePropertyChanged("CostCenterId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CostCenterName {
            get {
                return this.CostCenterNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CostCenterNameField, value) != true)) {
                    this.CostCenterNameField = value;
                    this.RaisePropertyChanged("CostCenterName");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ExpirationFrom {
            get {
                return this.ExpirationFromField;
            }
            set {
                if ((this.ExpirationFromField.Equals(value) != true)) {
                    this.ExpirationFromField = value;
                    this.RaisePropertyChanged("ExpirationFrom");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ExpirationTo {
            get {
                return this.ExpirationToField;
            }
            set {
                if ((this.ExpirationToField.Equals(value) != true)) {
                    this.ExpirationToField = value;
                    this.RaisePropertyChanged("ExpirationTo");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> InstallationId {
            get {
                return this.InstallationIdField;
            }
            set {
                if ((this.InstallationIdField.Equals(value) != true)) {
                    this.InstallationIdField = value;
                    this.RaisePropertyChanged("InstallationId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InstallationName {
            get {
                return this.InstallationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.InstallationNameField, value) != true)) {
                    this.InstallationNameField = value;
                    this.RaisePropertyChanged("InstallationName");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ProjectId {
            get {
                return this.ProjectIdField;
            }
            set {
                if ((this.ProjectIdField.Equals(value) != true)) {
                    this.ProjectIdField = value;
                    this.RaisePropertyChanged("ProjectId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProjectName {
            get {
                return this.ProjectNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProjectNameField, value) != true)) {
                    this.ProjectNameField = value;
                    this.RaisePropertyChanged("ProjectName");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ResponsibleId {
            get {
                return this.ResponsibleIdField;
            }
            set {
                if ((this.ResponsibleIdField.Equals(value) != true)) {
                    this.ResponsibleIdField = value;
                    this.RaisePropertyChanged("ResponsibleId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResponsibleName {
            get {
                return this.ResponsibleNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ResponsibleNameField, value) != true)) {
                    this.ResponsibleNameField = value;
                    this.RaisePropertyChanged("ResponsibleName");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPActivity.eState> TaskState {
            get {
                return this.TaskStateField;
            }
            set {
                if ((this.TaskStateField.Equals(value) != true)) {
                    this.TaskStateField = value;
                    this.RaisePropertyChanged("TaskState");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPJobOrder.eTypeOrder> TypeOrder {
            get {
                return this.TypeOrderField;
            }
            set {
                if ((this.TypeOrderField.Equals(value) != true)) {
                    this.TypeOrderField = value;
                    this.RaisePropertyChanged("TypeOrder");
                }
            }
        }
    }
}
