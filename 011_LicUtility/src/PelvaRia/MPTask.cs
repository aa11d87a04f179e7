namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;


    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPJobOrder))]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTask", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public partial class MPTask : LicUtility.PelvaRia.MPActivity {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPTask.eCompletedState CompletedStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailToNotifyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpirationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PriorityOrderComputedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SendEmailNotificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TicketIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPTask.eCompletedState CompletedState {
            get {
                return this.CompletedStateField;
            }
            set {
                if ((this.CompletedStateField.Equals(value) != true)) {
                    this.CompletedStateField = value;
                    this.RaisePropertyChanged("CompletedState");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailToNotify {
            get {
                return this.EmailToNotifyField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailToNotifyField, value) != true)) {
                    this.EmailToNotifyField = value;
                    this.RaisePropertyChanged("EmailToNotify");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Expiration {
            get {
                return this.ExpirationField;
            }
            set {
                if ((this.ExpirationField.Equals(value) != true)) {
                    this.ExpirationField = value;
                    this.RaisePropertyChanged("Expiration");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PriorityOrderComputed {
            get {
                return this.PriorityOrderComputedField;
            }
            set {
                if ((this.PriorityOrderComputedField.Equals(value) != true)) {
                    this.PriorityOrderComputedField = value;
                    this.RaisePropertyChanged("PriorityOrderComputed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SendEmailNotification {
            get {
                return this.SendEmailNotificationField;
            }
            set {
                if ((this.SendEmailNotificationField.Equals(value) != true)) {
                    this.SendEmailNotificationField = value;
                    this.RaisePropertyChanged("SendEmailNotification");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Start {
            get {
                return this.StartField;
            }
            set {
                if ((this.StartField.Equals(value) != true)) {
                    this.StartField = value;
                    this.RaisePropertyChanged("Start");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TicketId {
            get {
                return this.TicketIdField;
            }
            set {
                if ((this.TicketIdField.Equals(value) != true)) {
                    this.TicketIdField = value;
                    this.RaisePropertyChanged("TicketId");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPTask.eCompletedState", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eCompletedState : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Valid = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Expired = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Expiring = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Closed = 3,
        }
    }
}
