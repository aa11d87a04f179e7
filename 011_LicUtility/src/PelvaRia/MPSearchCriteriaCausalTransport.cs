namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaCausalTransport.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaCausalTransport", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaCausalTransport : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPDefinitioneState> StateField;

        /// <summary>
        /// Get/Set.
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
