namespace LicUtility.PelvaRia {
    // Data contracts of the product-catalogue service that the generated proxy names but that
    // were not in this folder: each with its contract name and base type, members as used here.

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Status.eStatus", Namespace="http://schemas.datacontract.org/2004/07/Utility")]
    public enum StatuseStatus : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUCCESS,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_INPUT,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR_DB_CONNECTION,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OBJ_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_ITEM_FIND,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        XPO_SESSION_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_ID,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_IP,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_DB_NAME,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FILE_NOT_FOUND,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_EXIST,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACCESS_DENIED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CANCELED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_LOGIN,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_COUNT,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        EMPTY_ENVIRONMENT,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR_SERIALIZE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR_LOAD_VIEW,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        RELATION_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INITIALIZE_LOGGER,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ITEMS_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_PARAMETER,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FAILED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_HANDLE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONTEXT_ERROR,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_NUMBER,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_CAST,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ELIMINATION_NOT_ALLOWED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        KEY_NOT_EXIST,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OPERATION_NOT_ALLOWED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHECK_RELATION,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TYPE_NOT_IMPLEMENTED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_HEADER,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        COMMAND_NOT_FOUND,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOT_IMPLEMENTED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_ASSOCIATION,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ALREADY_INITIALIZED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_GUID,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GUID_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_CONNECTION,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PERMISSION_DENIED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DUPLICATE_SERIAL_CODE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATABASE_UPDATED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHECK_SERIES_RELATION,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AVAILABLE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNAVAILABLE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        EXPIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPDATED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OUTDATED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRINTER_ERROR,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACCOUNT_NOT_CONFIRMED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LOG,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MOBILE_PHONE_NOT_CONFIRMED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        INCOMPLETE_PROFILE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TWO_FACTOR_AUTH_REQUIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATABASE_NOT_UPDATED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATABASE_VERSION_MISMATCH,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OBJ_DELETED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LICENSE_EXPIRED,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LICENSE_NOT_EXISTS,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR_GET_LICENSE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDefinitioneState", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public enum MPDefinitioneState : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="XpoUtility.ColumnOrder", Namespace="http://schemas.datacontract.org/2004/07/Utility.Xpo")]
    public enum XpoUtilityColumnOrder : int {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseSearchCriteria", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseSearchCriteria : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseExtension : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtensionSearchField", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class ExtensionSearchField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TablesExtentionField", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class TablesExtentionField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ParameterField", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class ParameterField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SupplierProductWithPrice", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class SupplierProductWithPrice : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XpoComponeCriteriaBuilder", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class XpoComponeCriteriaBuilder : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseToExtend", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseToExtend : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseParentToExtend", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseParentToExtend : MPBaseToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingCausal", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAccountingCausal : MPBaseBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingCausal.eTypeAccountingCausal", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeAccountingCausal : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingJornRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAccountingJornRow : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingJournalEntry", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAccountingJournalEntry : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingParticle", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAccountingParticle : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingPlan", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAccountingPlan : MPBaseBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingPlan.eModeAccounting", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eModeAccounting : int {
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPAccountingPlan.eTypeAccounting", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeAccounting : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAcl", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAcl : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAddress", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAddress : MPBaseBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPAddress.eTypeAddress", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeAddress : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAttachment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAttachment : MPBaseToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPAttachmentTypology", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPAttachmentTypology : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseFiscalRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseFiscalRow : MPBaseParentBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBillOfMaterial", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBillOfMaterial : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCategory", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPCategory : MPBaseParentBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPCategory.eTypology", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypology : int {
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPCategory.eVisibility", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eVisibility : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCausalTransport", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPCausalTransport : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCheckListMaintenance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPCheckListMaintenance : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCompany", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPCompany : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPContact", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPContact : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCostCenter", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPCostCenter : MPBaseParentToExtend {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPCostCenter.eTypeCostCenter", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeCostCenter : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDbVersion", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPDbVersion : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDdtRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPDdtRow : MPBaseFiscalRow {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDefinitionRegisterType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPDefinitionRegisterType : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPDevice", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPDevice : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPFinancialResource", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPFinancialResource : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPGeoAttachment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPGeoAttachment : MPAttachment {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPGeoCity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPGeoCity : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPGeoCounty", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPGeoCounty : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPGeoNation", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPGeoNation : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPGeoRegion", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPGeoRegion : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPHandle", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPHandle : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPInstallation", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPInstallation : MPBaseParentToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPInstallationExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPInstallationExtension : MPBaseExtension {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPInvoiceWithBalance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPInvoiceWithBalance : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPJobOrder", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPJobOrder : MPTask {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPJobOrder.eTypeOrder", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeOrder : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPJobOrderPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPJobOrderPersonExtension : MPBaseExtension {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPMainStream", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPMainStream : MPBaseParentBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPMaintenance_Replacement", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPMaintenance_Replacement : MPBaseFiscalRow {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPManufacturer", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPManufacturer : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPNation", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPNation : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPOrderPtoP", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPOrderPtoP : MPBaseBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPOrderPtoP.eStateOrder", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eStateOrder : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPOrderRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPOrderRow : MPBaseFiscalRow {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPayment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPayment : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPaymentType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPaymentType : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPermission", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPermission : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPersistentObjectType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPersistentObjectType : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPersonContact", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPersonContact : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPriceList", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPriceList : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProductDownloadLink", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProductDownloadLink : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProductPersonRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProductPersonRow : MPBaseFiscalRow {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProductWeb", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProductWeb : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProfile", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProfile : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProject", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPProject : MPBaseToExtend {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProject.eTypeProject", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeProject : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPPushRegisterNotification", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPPushRegisterNotification : MPBaseBusiness {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPPushRegisterNotification.eTypeService", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeService : int {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPQuoteRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPQuoteRow : MPBaseFiscalRow {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPRptTemplate", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPRptTemplate : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaAccountingCausal", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaAccountingCausal : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaAcl", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaAcl : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaActivityCommand", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaActivityCommand : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaDataExtendedTable", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaDataExtendedTable : MPBaseSearchToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaDbVersion", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaDbVersion : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaDdt", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaDdt : MPSearchCriteriaBaseSale {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaDdtRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaDdtRow : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaEntity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaEntity : MPBaseSearchToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaGeoAttachment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaGeoAttachment : MPBaseSearchToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaInvoiceWithBalance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaInvoiceWithBalance : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaJobOrderPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaJobOrderPersonExtension : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaMainStream", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaMainStream : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaMaintenance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaMaintenance : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaMaintenanceExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaMaintenanceExtension : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaMaintenance_Replacement", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaMaintenance_Replacement : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaManufacturer", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaManufacturer : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPayment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaPayment : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPaymentType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaPaymentType : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPersistentObjectType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaPersistentObjectType : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPersonContact", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaPersonContact : MPBaseSearchToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaProductDownloadLink", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaProductDownloadLink : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaProductPersonRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaProductPersonRow : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaPushRegisterNotif", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaPushRegisterNotif : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaQuote", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaQuote : MPSearchCriteriaBaseSale {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaQuoteRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaQuoteRow : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaRptTemplate", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaRptTemplate : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaShippingType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaShippingType : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaTaskPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaTaskPersonExtension : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaTicket", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaTicket : MPSearchCriteriaActivity {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaTicketExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaTicketExtension : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaTicketPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaTicketPersonExtension : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaUser", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaUser : MPBaseSearchToExtend {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaUserGroup", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaUserGroup : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaVatMovement", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSearchCriteriaVatMovement : MPBaseSearchCriteria {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSheetAccounting", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPSheetAccounting : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPShippingType", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPShippingType : MPBaseBusiness {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTaskPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPTaskPersonExtension : MPBaseExtension {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTicket", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPTicket : MPActivity {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTicketExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPTicketExtension : MPBaseExtension {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTicketPersonExtension", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPTicketPersonExtension : MPBaseExtension {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPUserGroup", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPUserGroup : MPBaseParentBusiness {
    }
}
