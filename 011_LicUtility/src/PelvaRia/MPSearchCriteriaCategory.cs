namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaCategory.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaCategory", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSearchCriteriaCategory : MPBaseSearchCriteria {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCompanyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdNationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdParentField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ParentIsNullField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPDefinitioneState> StateField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPCategory.eTypology> TypologyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<MPCategory.eVisibility> VisibilityField;

        /// <summary>
        /// Get/Set.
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
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdNation {
            get {
                return this.IdNationField;
            }
            set {
                if ((this.IdNationField.Equals(value) != true)) {
                    this.IdNationField = value;
                    this.RaisePropertyChanged("IdNation");
                }
            }
        }

        /// <summary>
        /// Get/Set.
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
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ParentIsNull {
            get {
                return this.ParentIsNullField;
            }
            set {
                if ((this.ParentIsNullField.Equals(value) != true)) {
                    this.ParentIsNullField = value;
                    this.RaisePropertyChanged("ParentIsNull");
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPCategory.eTypology> Typology {
            get {
                return this.TypologyField;
            }
            set {
                if ((this.TypologyField.Equals(value) != true)) {
                    this.TypologyField = value;
                    this.RaisePropertyChanged("Typology");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MPCategory.eVisibility> Visibility {
            get {
                return this.VisibilityField;
            }
            set {
                if ((this.VisibilityField.Equals(value) != true)) {
                    this.VisibilityField = value;
                    this.RaisePropertyChanged("Visibility");
                }
            }
        }
    }
}
