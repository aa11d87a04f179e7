namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaCheckListMaintenance.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaCheckListMaintenance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaCheckListMaintenance : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InstallationPlantIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsCheckedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> JobOrderIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaInstallationPlant SearchCriteriaInstallationPlantField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaJobOrder SearchCriteriaJobOrderField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> InstallationPlantId {
            get {
                return this.InstallationPlantIdField;
            }
            set {
                if ((this.InstallationPlantIdField.Equals(value) != true)) {
                    this.InstallationPlantIdField = value;
                    this.RaisePropertyChanged("InstallationPlantId");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsChecked {
            get {
                return this.IsCheckedField;
            }
            set {
                if ((this.IsCheckedField.Equals(value) != true)) {
                    this.IsCheckedField = value;
                    this.RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> JobOrderId {
            get {
                return this.JobOrderIdField;
            }
            set {
                if ((this.JobOrderIdField.Equals(value) != true)) {
                    this.JobOrderIdField = value;
                    this.RaisePropertyChanged("JobOrderId");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaInstallationPlant SearchCriteriaInstallationPlant {
            get {
                return this.SearchCriteriaInstallationPlantField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaInstallationPlantField, value) != true)) {
                    this.SearchCriteriaInstallationPlantField = value;
                    this.RaisePropertyChanged("SearchCriteriaInstallationPlant");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaJobOrder SearchCriteriaJobOrder {
            get {
                return this.SearchCriteriaJobOrderField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaJobOrderField, value) != true)) {
                    this.SearchCriteriaJobOrderField = value;
                    this.RaisePropertyChanged("SearchCriteriaJobOrder");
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
    }
}
