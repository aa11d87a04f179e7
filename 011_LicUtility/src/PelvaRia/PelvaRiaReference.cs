namespace LicUtility.PelvaRia {
    /// <summary>
    /// Criteri di ricerca installazioni
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaInstallationPlant", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaInstallationPlant : LicUtility.PelvaRia.MPBaseSearchCriteria {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CostCenterIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndDateToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InstallationIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ProjectIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ResponsibleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartDateFromField;

        /// <summary>
        /// Id del centro di costo
        /// </summary>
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

        /// <summary>
        /// Data di fine al quale filtrare le attività
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndDateTo {
            get {
                return this.EndDateToField;
            }
            set {
                if ((this.EndDateToField.Equals(value) != true)) {
                    this.EndDateToField = value;
                    this.RaisePropertyChanged("EndDateTo");
                }
            }
        }

        /// <summary>
        /// Id dell'installazione di ricerca
        /// </summary>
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

        /// <summary>
        /// Id del progetto
        /// </summary>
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

        /// <summary>
        /// Id del responsabile dell'installazione
        /// </summary>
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

        /// <summary>
        /// Testo di ricerca che copre i campi di titolo e descrizione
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
        /// Data di inizio dal quale filtrare le attività
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartDateFrom {
            get {
                return this.StartDateFromField;
            }
            set {
                if ((this.StartDateFromField.Equals(value) != true)) {
                    this.StartDateFromField = value;
                    this.RaisePropertyChanged("StartDateFrom");
                }
            }
        }
    }

    /// <summary>
    /// Criteri di ricerca specifici per gli ordini di lavoro
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaJobOrder", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaJobOrder : LicUtility.PelvaRia.MPSearchCriteriaTask {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InstallationIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InstallationPlantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaInstallation SearchCriteriaInstallationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullText1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> TicketIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPJobOrder.eTypeOrder> TypeOrderField;

        /// <summary>
        /// Id de installazione sulla quale ricercare
        /// </summary>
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

        /// <summary>
        /// id di impianto all'interno dell'installazione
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
        /// Criteri di ricerca delle installazioni
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaInstallation SearchCriteriaInstallation {
            get {
                return this.SearchCriteriaInstallationField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaInstallationField, value) != true)) {
                    this.SearchCriteriaInstallationField = value;
                    this.RaisePropertyChanged("SearchCriteriaInstallation");
                }
            }
        }

        /// <summary>
        /// Testo di ricerca generale, di Titolo e Descrizione
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="SearchFullText")]
        public string SearchFullText1 {
            get {
                return this.SearchFullText1Field;
            }
            set {
                if ((object.ReferenceEquals(this.SearchFullText1Field, value) != true)) {
                    this.SearchFullText1Field = value;
                    this.RaisePropertyChanged("SearchFullText1");
                }
            }
        }

        /// <summary>
        /// Id di richiesta di inseimento di lavoro da cui tale lavoro ha origine
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> TicketId {
            get {
                return this.TicketIdField;
            }
            set {
                if ((this.TicketIdField.Equals(value) != true)) {
                    this.TicketIdField = value;
                    this.RaisePropertyChanged("TicketId");
                }
            }
        }

        /// <summary>
        /// tipo di ordine di lavoro
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPJobOrder.eTypeOrder> TypeOrder {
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

    /// <summary>
    /// Criteri di ricerca specifici per task
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaTask", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPSearchCriteriaJobOrder))]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaTask : LicUtility.PelvaRia.MPSearchCriteriaActivity {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPTask.eCompletedState> CompletedStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpirationFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpirationToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartToField;

        /// <summary>
        /// stato di completamento della task richiesto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPTask.eCompletedState> CompletedState {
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

        /// <summary>
        /// Data di scadenza di inizio ricerca
        /// </summary>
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

        /// <summary>
        /// Data di scadenza di fine ricerca
        /// </summary>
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartFrom {
            get {
                return this.StartFromField;
            }
            set {
                if ((this.StartFromField.Equals(value) != true)) {
                    this.StartFromField = value;
                    this.RaisePropertyChanged("StartFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTo {
            get {
                return this.StartToField;
            }
            set {
                if ((this.StartToField.Equals(value) != true)) {
                    this.StartToField = value;
                    this.RaisePropertyChanged("StartTo");
                }
            }
        }
    }

    /// <summary>
    /// Criteri di ricerca installazioni
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaInstallation", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaInstallation : LicUtility.PelvaRia.MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCostCenterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdResponsibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ParentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaCostCenter SearchCriteriaCostCenterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> StateField;

        /// <summary>
        /// Codice
        /// </summary>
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

        /// <summary>
        /// Id del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdCostCenter {
            get {
                return this.IdCostCenterField;
            }
            set {
                if ((this.IdCostCenterField.Equals(value) != true)) {
                    this.IdCostCenterField = value;
                    this.RaisePropertyChanged("IdCostCenter");
                }
            }
        }

        /// <summary>
        /// Id del responsabile associato
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdResponsible {
            get {
                return this.IdResponsibleField;
            }
            set {
                if ((this.IdResponsibleField.Equals(value) != true)) {
                    this.IdResponsibleField = value;
                    this.RaisePropertyChanged("IdResponsible");
                }
            }
        }

        /// <summary>
        /// Id dell'installazione da cui si cerca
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
        /// Criteri di ricerca del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaCostCenter SearchCriteriaCostCenter {
            get {
                return this.SearchCriteriaCostCenterField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaCostCenterField, value) != true)) {
                    this.SearchCriteriaCostCenterField = value;
                    this.RaisePropertyChanged("SearchCriteriaCostCenter");
                }
            }
        }

        /// <summary>
        /// Testo di ricerca generale sui campi significativi dell'impianto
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> State {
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

    /// <summary>
    /// Criteri di ricerca sui centri di costo
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaCostCenter", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaCostCenter : LicUtility.PelvaRia.MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCustomerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdParentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ProjectIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProtocolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaProject SearchCriteriaProjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPCostCenter.eTypeCostCenter> TypeCostCenterField;

        /// <summary>
        /// Codice
        /// </summary>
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

        /// <summary>
        /// Id dell'azienda del centro di costo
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
        /// Guid di riferimento
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Guid {
            get {
                return this.GuidField;
            }
            set {
                if ((object.ReferenceEquals(this.GuidField, value) != true)) {
                    this.GuidField = value;
                    this.RaisePropertyChanged("Guid");
                }
            }
        }

        /// <summary>
        /// Id del cliente del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdCustomer {
            get {
                return this.IdCustomerField;
            }
            set {
                if ((this.IdCustomerField.Equals(value) != true)) {
                    this.IdCustomerField = value;
                    this.RaisePropertyChanged("IdCustomer");
                }
            }
        }

        /// <summary>
        /// Id del padre del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdParent {
            get {
                return this.IdParentField;
            }
            set {
                if ((this.IdParentField.Equals(value) != true)) {
                    this.IdParentField = value;
                    this.RaisePropertyChanged("IdParent");
                }
            }
        }

        /// <summary>
        /// Nome del centro di costo
        /// </summary>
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

        /// <summary>
        /// Id di progetto di riferimento
        /// </summary>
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

        /// <summary>
        /// Protocollo da ricercare
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Protocol {
            get {
                return this.ProtocolField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtocolField, value) != true)) {
                    this.ProtocolField = value;
                    this.RaisePropertyChanged("Protocol");
                }
            }
        }

        /// <summary>
        /// Criteri di ricerca di progetto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaProject SearchCriteriaProject {
            get {
                return this.SearchCriteriaProjectField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaProjectField, value) != true)) {
                    this.SearchCriteriaProjectField = value;
                    this.RaisePropertyChanged("SearchCriteriaProject");
                }
            }
        }

        /// <summary>
        /// Testo di ricerca full text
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
        /// Stato del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> State {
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

        /// <summary>
        /// Tipo centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPCostCenter.eTypeCostCenter> TypeCostCenter {
            get {
                return this.TypeCostCenterField;
            }
            set {
                if ((this.TypeCostCenterField.Equals(value) != true)) {
                    this.TypeCostCenterField = value;
                    this.RaisePropertyChanged("TypeCostCenter");
                }
            }
        }
    }

    /// <summary>
    /// Criteri di ricerca per i progetti
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaProject", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaProject : LicUtility.PelvaRia.MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTimeFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTimeToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCustomerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsPublishedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaCostCenter SearchCriteriaCostCenterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaPerson SearchCriteriaCustomerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTimeFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTimeToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPProject.eTypeProject> TypeProjectField;

        /// <summary>
        /// Data di fine, delimitatore inferiore dell'intervallo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTimeFrom {
            get {
                return this.EndTimeFromField;
            }
            set {
                if ((this.EndTimeFromField.Equals(value) != true)) {
                    this.EndTimeFromField = value;
                    this.RaisePropertyChanged("EndTimeFrom");
                }
            }
        }

        /// <summary>
        /// Data di fine, delimitatore superiore dell'intervallo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTimeTo {
            get {
                return this.EndTimeToField;
            }
            set {
                if ((this.EndTimeToField.Equals(value) != true)) {
                    this.EndTimeToField = value;
                    this.RaisePropertyChanged("EndTimeTo");
                }
            }
        }

        /// <summary>
        /// Id di azienda di progetto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdCompany {
            get {
                return this.IdCompanyField;
            }
            set {
                if ((this.IdCompanyField.Equals(value) != true)) {
                    this.IdCompanyField = value;
                    this.RaisePropertyChanged("IdCompany");
                }
            }
        }

        /// <summary>
        /// Id del cliente di progetto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdCustomer {
            get {
                return this.IdCustomerField;
            }
            set {
                if ((this.IdCustomerField.Equals(value) != true)) {
                    this.IdCustomerField = value;
                    this.RaisePropertyChanged("IdCustomer");
                }
            }
        }

        /// <summary>
        /// Progetto pubblicato
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsPublished {
            get {
                return this.IsPublishedField;
            }
            set {
                if ((this.IsPublishedField.Equals(value) != true)) {
                    this.IsPublishedField = value;
                    this.RaisePropertyChanged("IsPublished");
                }
            }
        }

        /// <summary>
        /// Note di progetto
        /// </summary>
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

        /// <summary>
        /// Id proprietario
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
        /// Criteri di ricerca del centro di costo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaCostCenter SearchCriteriaCostCenter {
            get {
                return this.SearchCriteriaCostCenterField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaCostCenterField, value) != true)) {
                    this.SearchCriteriaCostCenterField = value;
                    this.RaisePropertyChanged("SearchCriteriaCostCenter");
                }
            }
        }

        /// <summary>
        /// Criteri di ricerca sul cliente
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaPerson SearchCriteriaCustomer {
            get {
                return this.SearchCriteriaCustomerField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaCustomerField, value) != true)) {
                    this.SearchCriteriaCustomerField = value;
                    this.RaisePropertyChanged("SearchCriteriaCustomer");
                }
            }
        }

        /// <summary>
        /// Testo di ricerca full text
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
        /// Data di inizio, delimitatore inferiore dell'intervallo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTimeFrom {
            get {
                return this.StartTimeFromField;
            }
            set {
                if ((this.StartTimeFromField.Equals(value) != true)) {
                    this.StartTimeFromField = value;
                    this.RaisePropertyChanged("StartTimeFrom");
                }
            }
        }

        /// <summary>
        /// Data di inizio, delimitatore superiore dell'intervallo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTimeTo {
            get {
                return this.StartTimeToField;
            }
            set {
                if ((this.StartTimeToField.Equals(value) != true)) {
                    this.StartTimeToField = value;
                    this.RaisePropertyChanged("StartTimeTo");
                }
            }
        }

        /// <summary>
        /// Stato di progetto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> State {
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

        /// <summary>
        /// Titolo di progetto
        /// </summary>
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

        /// <summary>
        /// Tipo di progetto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPProject.eTypeProject> TypeProject {
            get {
                return this.TypeProjectField;
            }
            set {
                if ((this.TypeProjectField.Equals(value) != true)) {
                    this.TypeProjectField = value;
                    this.RaisePropertyChanged("TypeProject");
                }
            }
        }
    }
}
