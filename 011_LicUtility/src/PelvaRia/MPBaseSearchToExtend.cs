namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPBaseSearchToExtend.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBaseSearchToExtend", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaAttachment))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaGeoAttachment))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaBillOfMaterial))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaCostCenter))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaProject))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaPerson))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaBaseSale))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaProduct))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaDdt))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaQuote))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaInvoice))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaPersonContact))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaEntity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaDataExtendedTable))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaUser))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaInstallation))]
    public class MPBaseSearchToExtend : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RetrieveExtensionFieldsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<ExtensionSearchField> SearchExtendedFieldsField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RetrieveExtensionFields {
            get {
                return this.RetrieveExtensionFieldsField;
            }
            set {
                if ((this.RetrieveExtensionFieldsField.Equals(value) != true)) {
                    this.RetrieveExtensionFieldsField = value;
                    this.RaisePropertyChanged("RetrieveExtensionFields");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ExtensionSearchField> SearchExtendedFields {
            get {
                return this.SearchExtendedFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchExtendedFieldsField, value) != true)) {
                    this.SearchExtendedFieldsField = value;
                    this.RaisePropertyChanged("SearchExtendedFields");
                }
            }
        }
    }
}
