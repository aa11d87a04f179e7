namespace LicUtility.PelvaRia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPMaintenanceExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BOExt")]
    public class MPMaintenanceExtension : LicUtility.PelvaRia.MPBaseExtension {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CostCenterIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CostCenterNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerCityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerDenominationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CustomerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerTitleField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExcecuteByIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExecutedByDenominationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InstallationIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstallationNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int JobOrderIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JobOrderProtocolNumberField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MaintenanceEndDateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MaintenanceStartDateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double MinutesMachineStopField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProjectIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProjectNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProtocolNumberField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResponsibleDenominationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponsibleIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPActivity.eState> TaskStateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPJobOrder.eTypeOrder TypeOrderField;
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CostCenterId {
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
        public string CustomerCity {
            get {
                return this.CustomerCityField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerCityField, value) != true)) {
                    this.CustomerCityField = value;
                    this.RaisePropertyChanged("CustomerCity");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerDenomination {
            get {
                return this.CustomerDenominationField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerDenominationField, value) != true)) {
                    this.CustomerDenominationField = value;
                    this.RaisePropertyChanged("CustomerDenomination");
                }
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerTitle {
            get {
                return this.CustomerTitleField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerTitleField, value) != true)) {
                    this.CustomerTitleField = value;
                    this.RaisePropertyChanged("CustomerTitle");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExcecuteById {
            get {
                return this.ExcecuteByIdField;
            }
            set {
                if ((this.ExcecuteByIdField.Equals(value) != true)) {
                    this.ExcecuteByIdField = value;
                    this.RaisePropertyChanged("ExcecuteById");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExecutedByDenomination {
            get {
                return this.ExecutedByDenominationField;
            }
            set {
                if ((object.ReferenceEquals(this.ExecutedByDenominationField, value) != true)) {
                    this.ExecutedByDenominationField = value;
                    this.RaisePropertyChanged("ExecutedByDenomination");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InstallationId {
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
        public int JobOrderId {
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobOrderProtocolNumber {
            get {
                return this.JobOrderProtocolNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.JobOrderProtocolNumberField, value) != true)) {
                    this.JobOrderProtocolNumberField = value;
                    this.RaisePropertyChanged("JobOrderProtocolNumber");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MaintenanceEndDate {
            get {
                return this.MaintenanceEndDateField;
            }
            set {
                if ((this.MaintenanceEndDateField.Equals(value) != true)) {
                    this.MaintenanceEndDateField = value;
                    this.RaisePropertyChanged("MaintenanceEndDate");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MaintenanceStartDate {
            get {
                return this.MaintenanceStartDateField;
            }
            set {
                if ((this.MaintenanceStartDateField.Equals(value) != true)) {
                    this.MaintenanceStartDateField = value;
                    this.RaisePropertyChanged("MaintenanceStartDate");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double MinutesMachineStop {
            get {
                return this.MinutesMachineStopField;
            }
            set {
                if ((this.MinutesMachineStopField.Equals(value) != true)) {
                    this.MinutesMachineStopField = value;
                    this.RaisePropertyChanged("MinutesMachineStop");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProjectId {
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
        public string ProtocolNumber {
            get {
                return this.ProtocolNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtocolNumberField, value) != true)) {
                    this.ProtocolNumberField = value;
                    this.RaisePropertyChanged("ProtocolNumber");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResponsibleDenomination {
            get {
                return this.ResponsibleDenominationField;
            }
            set {
                if ((object.ReferenceEquals(this.ResponsibleDenominationField, value) != true)) {
                    this.ResponsibleDenominationField = value;
                    this.RaisePropertyChanged("ResponsibleDenomination");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponsibleId {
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
        public MPJobOrder.eTypeOrder TypeOrder {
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
