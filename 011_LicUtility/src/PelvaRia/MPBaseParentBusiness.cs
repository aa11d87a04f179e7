namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;


    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPActivity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPActivityCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPTask))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPJobOrder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPTicket))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPBaseFiscalRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPDdtRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPMaintenance_Replacement))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPProductPersonRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPQuoteRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPOrderRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPMainStream))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPCategory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPUserGroup))]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseParentBusiness", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPBaseParentBusiness : LicUtility.PelvaRia.MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ParentIdField;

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
    }
}
