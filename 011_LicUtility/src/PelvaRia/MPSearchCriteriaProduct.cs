namespace LicUtility.PelvaRia
{
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Clase para la búsqueda de producto por los criterios
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaProduct", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPSearchCriteriaProduct : MPBaseSearchToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivationCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> CostFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> CostToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EANField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryDateFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EntryDateToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> IdCategoriesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdParentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdSupplierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> IdSuppliersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsMasterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> ProductIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<LicUtility.PelvaRia.MPProduct.eProductTypology> ProductTypologiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPProduct.eProducProperty> PropertyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaCategory SearchCriteriaCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaCostCenter SearchCriteriaCostCenterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPDefinitioneState> StateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivationCode {
            get {
                return this.ActivationCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ActivationCodeField, value) != true)) {
                    this.ActivationCodeField = value;
                    this.RaisePropertyChanged("ActivationCode");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> CostFrom {
            get {
                return this.CostFromField;
            }
            set {
                if ((this.CostFromField.Equals(value) != true)) {
                    this.CostFromField = value;
                    this.RaisePropertyChanged("CostFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> CostTo {
            get {
                return this.CostToField;
            }
            set {
                if ((this.CostToField.Equals(value) != true)) {
                    this.CostToField = value;
                    this.RaisePropertyChanged("CostTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EAN {
            get {
                return this.EANField;
            }
            set {
                if ((object.ReferenceEquals(this.EANField, value) != true)) {
                    this.EANField = value;
                    this.RaisePropertyChanged("EAN");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryDateFrom {
            get {
                return this.EntryDateFromField;
            }
            set {
                if ((this.EntryDateFromField.Equals(value) != true)) {
                    this.EntryDateFromField = value;
                    this.RaisePropertyChanged("EntryDateFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EntryDateTo {
            get {
                return this.EntryDateToField;
            }
            set {
                if ((this.EntryDateToField.Equals(value) != true)) {
                    this.EntryDateToField = value;
                    this.RaisePropertyChanged("EntryDateTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> IdCategories {
            get {
                return this.IdCategoriesField;
            }
            set {
                if ((object.ReferenceEquals(this.IdCategoriesField, value) != true)) {
                    this.IdCategoriesField = value;
                    this.RaisePropertyChanged("IdCategories");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdSupplier {
            get {
                return this.IdSupplierField;
            }
            set {
                if ((this.IdSupplierField.Equals(value) != true)) {
                    this.IdSupplierField = value;
                    this.RaisePropertyChanged("IdSupplier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> IdSuppliers {
            get {
                return this.IdSuppliersField;
            }
            set {
                if ((object.ReferenceEquals(this.IdSuppliersField, value) != true)) {
                    this.IdSuppliersField = value;
                    this.RaisePropertyChanged("IdSuppliers");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsMaster {
            get {
                return this.IsMasterField;
            }
            set {
                if ((this.IsMasterField.Equals(value) != true)) {
                    this.IsMasterField = value;
                    this.RaisePropertyChanged("IsMaster");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> ProductIds {
            get {
                return this.ProductIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductIdsField, value) != true)) {
                    this.ProductIdsField = value;
                    this.RaisePropertyChanged("ProductIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<LicUtility.PelvaRia.MPProduct.eProductTypology> ProductTypologies {
            get {
                return this.ProductTypologiesField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductTypologiesField, value) != true)) {
                    this.ProductTypologiesField = value;
                    this.RaisePropertyChanged("ProductTypologies");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPProduct.eProducProperty> Property {
            get {
                return this.PropertyField;
            }
            set {
                if ((this.PropertyField.Equals(value) != true)) {
                    this.PropertyField = value;
                    this.RaisePropertyChanged("Property");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaCategory SearchCriteriaCategory {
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
}
