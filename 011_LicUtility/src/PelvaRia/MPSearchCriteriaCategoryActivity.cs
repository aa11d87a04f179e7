namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaCategoryActivity.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaCategoryActivity", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaCategoryActivity : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaActivity SearchCriteriaActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPSearchCriteriaCategory SearchCriteriaCategoryField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPSearchCriteriaActivity SearchCriteriaActivity {
            get {
                return this.SearchCriteriaActivityField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaActivityField, value) != true)) {
                    this.SearchCriteriaActivityField = value;
                    this.RaisePropertyChanged("SearchCriteriaActivity");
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
    }
}
