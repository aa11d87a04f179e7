namespace LicUtility.PelvaRia {
    
    
    /// <summary>
    /// Classe di dati per MPSearchCriteriaAttachment.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaAttachment", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MPSearchCriteriaGeoAttachment))]
    public class MPSearchCriteriaAttachment : MPBaseSearchToExtend {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HyperLinkField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdNationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdRelatedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdTypologyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IssueDateFromField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IssueDateToField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ParentIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableNameField;

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HyperLink {
            get {
                return this.HyperLinkField;
            }
            set {
                if ((object.ReferenceEquals(this.HyperLinkField, value) != true)) {
                    this.HyperLinkField = value;
                    this.RaisePropertyChanged("HyperLink");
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
        public System.Nullable<int> IdRelated {
            get {
                return this.IdRelatedField;
            }
            set {
                if ((this.IdRelatedField.Equals(value) != true)) {
                    this.IdRelatedField = value;
                    this.RaisePropertyChanged("IdRelated");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdTypology {
            get {
                return this.IdTypologyField;
            }
            set {
                if ((this.IdTypologyField.Equals(value) != true)) {
                    this.IdTypologyField = value;
                    this.RaisePropertyChanged("IdTypology");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> IssueDateFrom {
            get {
                return this.IssueDateFromField;
            }
            set {
                if ((this.IssueDateFromField.Equals(value) != true)) {
                    this.IssueDateFromField = value;
                    this.RaisePropertyChanged("IssueDateFrom");
                }
            }
        }

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> IssueDateTo {
            get {
                return this.IssueDateToField;
            }
            set {
                if ((this.IssueDateToField.Equals(value) != true)) {
                    this.IssueDateToField = value;
                    this.RaisePropertyChanged("IssueDateTo");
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

        /// <summary>
        /// Get/Set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TableName {
            get {
                return this.TableNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TableNameField, value) != true)) {
                    this.TableNameField = value;
                    this.RaisePropertyChanged("TableName");
                }
            }
        }
    }
}
