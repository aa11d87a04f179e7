namespace LicUtility.PelvaRia
{
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaAccountingJornEntry", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPSearchCriteriaAccountingJornEntry : MPBaseSearchCriteria {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CausalIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> CausalIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludePaymentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> InvoiceIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> InvoiceIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PaymentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PersonIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> PersonIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaAccountingJornRow SearchCriteriaAccountingJornRowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchFullTextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPAccountingCausal.eTypeAccountingCausal> TypeCausalField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CausalId {
            get {
                return this.CausalIdField;
            }
            set {
                if ((this.CausalIdField.Equals(value) != true)) {
                    this.CausalIdField = value;
                    this.RaisePropertyChanged("CausalId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> CausalIds {
            get {
                return this.CausalIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.CausalIdsField, value) != true)) {
                    this.CausalIdsField = value;
                    this.RaisePropertyChanged("CausalIds");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateFrom {
            get {
                return this.DateFromField;
            }
            set {
                if ((this.DateFromField.Equals(value) != true)) {
                    this.DateFromField = value;
                    this.RaisePropertyChanged("DateFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateTo {
            get {
                return this.DateToField;
            }
            set {
                if ((this.DateToField.Equals(value) != true)) {
                    this.DateToField = value;
                    this.RaisePropertyChanged("DateTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludePayments {
            get {
                return this.IncludePaymentsField;
            }
            set {
                if ((this.IncludePaymentsField.Equals(value) != true)) {
                    this.IncludePaymentsField = value;
                    this.RaisePropertyChanged("IncludePayments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> InvoiceId {
            get {
                return this.InvoiceIdField;
            }
            set {
                if ((this.InvoiceIdField.Equals(value) != true)) {
                    this.InvoiceIdField = value;
                    this.RaisePropertyChanged("InvoiceId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> InvoiceIds {
            get {
                return this.InvoiceIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.InvoiceIdsField, value) != true)) {
                    this.InvoiceIdsField = value;
                    this.RaisePropertyChanged("InvoiceIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PaymentId {
            get {
                return this.PaymentIdField;
            }
            set {
                if ((this.PaymentIdField.Equals(value) != true)) {
                    this.PaymentIdField = value;
                    this.RaisePropertyChanged("PaymentId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PersonId {
            get {
                return this.PersonIdField;
            }
            set {
                if ((this.PersonIdField.Equals(value) != true)) {
                    this.PersonIdField = value;
                    this.RaisePropertyChanged("PersonId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> PersonIds {
            get {
                return this.PersonIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonIdsField, value) != true)) {
                    this.PersonIdsField = value;
                    this.RaisePropertyChanged("PersonIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaAccountingJornRow SearchCriteriaAccountingJornRow {
            get {
                return this.SearchCriteriaAccountingJornRowField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaAccountingJornRowField, value) != true)) {
                    this.SearchCriteriaAccountingJornRowField = value;
                    this.RaisePropertyChanged("SearchCriteriaAccountingJornRow");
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
        public System.Nullable<LicUtility.PelvaRia.MPAccountingCausal.eTypeAccountingCausal> TypeCausal {
            get {
                return this.TypeCausalField;
            }
            set {
                if ((this.TypeCausalField.Equals(value) != true)) {
                    this.TypeCausalField = value;
                    this.RaisePropertyChanged("TypeCausal");
                }
            }
        }
    }
}
