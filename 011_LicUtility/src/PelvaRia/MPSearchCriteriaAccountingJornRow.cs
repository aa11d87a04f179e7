namespace LicUtility.PelvaRia
{
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSearchCriteriaAccountingJornRow", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPSearchCriteriaAccountingJornRow : MPBaseSearchCriteria {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> AccountingCausalIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> AccountingPlanIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DateToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdAccountingJournalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdAccountingPlanField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdPersonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludePaymentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaAccountingJornEntry SearchCriteriaAccountingJornalEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaAccountingPlan SearchCriteriaAccountingPlanField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPSearchCriteriaInvoice SearchCriteriaInvoiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<LicUtility.PelvaRia.MPAccountingPlan.eTypeAccounting> TypeAccountingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<LicUtility.PelvaRia.MPAccountingPlan.eTypeAccounting> TypeAccountingsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> AccountingCausalIds {
            get {
                return this.AccountingCausalIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.AccountingCausalIdsField, value) != true)) {
                    this.AccountingCausalIdsField = value;
                    this.RaisePropertyChanged("AccountingCausalIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<int> AccountingPlanIds {
            get {
                return this.AccountingPlanIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.AccountingPlanIdsField, value) != true)) {
                    this.AccountingPlanIdsField = value;
                    this.RaisePropertyChanged("AccountingPlanIds");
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
        public System.Nullable<int> IdAccountingJournal {
            get {
                return this.IdAccountingJournalField;
            }
            set {
                if ((this.IdAccountingJournalField.Equals(value) != true)) {
                    this.IdAccountingJournalField = value;
                    this.RaisePropertyChanged("IdAccountingJournal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdAccountingPlan {
            get {
                return this.IdAccountingPlanField;
            }
            set {
                if ((this.IdAccountingPlanField.Equals(value) != true)) {
                    this.IdAccountingPlanField = value;
                    this.RaisePropertyChanged("IdAccountingPlan");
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
        public System.Nullable<int> IdInvoice {
            get {
                return this.IdInvoiceField;
            }
            set {
                if ((this.IdInvoiceField.Equals(value) != true)) {
                    this.IdInvoiceField = value;
                    this.RaisePropertyChanged("IdInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IdPerson {
            get {
                return this.IdPersonField;
            }
            set {
                if ((this.IdPersonField.Equals(value) != true)) {
                    this.IdPersonField = value;
                    this.RaisePropertyChanged("IdPerson");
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
        public LicUtility.PelvaRia.MPSearchCriteriaAccountingJornEntry SearchCriteriaAccountingJornalEntry {
            get {
                return this.SearchCriteriaAccountingJornalEntryField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaAccountingJornalEntryField, value) != true)) {
                    this.SearchCriteriaAccountingJornalEntryField = value;
                    this.RaisePropertyChanged("SearchCriteriaAccountingJornalEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaAccountingPlan SearchCriteriaAccountingPlan {
            get {
                return this.SearchCriteriaAccountingPlanField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaAccountingPlanField, value) != true)) {
                    this.SearchCriteriaAccountingPlanField = value;
                    this.RaisePropertyChanged("SearchCriteriaAccountingPlan");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPSearchCriteriaInvoice SearchCriteriaInvoice {
            get {
                return this.SearchCriteriaInvoiceField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaInvoiceField, value) != true)) {
                    this.SearchCriteriaInvoiceField = value;
                    this.RaisePropertyChanged("SearchCriteriaInvoice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<LicUtility.PelvaRia.MPAccountingPlan.eTypeAccounting> TypeAccounting {
            get {
                return this.TypeAccountingField;
            }
            set {
                if ((this.TypeAccountingField.Equals(value) != true)) {
                    this.TypeAccountingField = value;
                    this.RaisePropertyChanged("TypeAccounting");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<LicUtility.PelvaRia.MPAccountingPlan.eTypeAccounting> TypeAccountings {
            get {
                return this.TypeAccountingsField;
            }
            set {
                if ((object.ReferenceEquals(this.TypeAccountingsField, value) != true)) {
                    this.TypeAccountingsField = value;
                    this.RaisePropertyChanged("TypeAccountings");
                }
            }
        }
    }
}
