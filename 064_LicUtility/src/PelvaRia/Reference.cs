namespace LicUtility.PelvaRia {
    using System.Runtime.Serialization;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct", Namespace="http://schemas.datacontract.org/2004/07/ObraNia.BO")]
    [System.SerializableAttribute()]
    public class MPProduct : LicUtility.PelvaRia.MPBaseParentToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountingPlanIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ActivationCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BomCodePartField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double BomQtaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double CostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double DepthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EANField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExternalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double HeigthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdOwnerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsHardwareKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsJoinProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsUpgradableFromPriceListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkWebField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ManufacturerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price6Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price7Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price8Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Price9Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPProduct.eProducProperty PropertyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShortDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPProduct.eTypeProduct TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPProduct.eProductTypology TypologyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UnitMeasurementField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VatIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double VolumeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WarrantyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double WidthField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountingPlanId {
            get {
                return this.AccountingPlanIdField;
            }
            set {
                if ((this.AccountingPlanIdField.Equals(value) != true)) {
                    this.AccountingPlanIdField = value;
                    this.RaisePropertyChanged("AccountingPlanId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BomCodePart {
            get {
                return this.BomCodePartField;
            }
            set {
                if ((object.ReferenceEquals(this.BomCodePartField, value) != true)) {
                    this.BomCodePartField = value;
                    this.RaisePropertyChanged("BomCodePart");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double BomQta {
            get {
                return this.BomQtaField;
            }
            set {
                if ((this.BomQtaField.Equals(value) != true)) {
                    this.BomQtaField = value;
                    this.RaisePropertyChanged("BomQta");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Cost {
            get {
                return this.CostField;
            }
            set {
                if ((this.CostField.Equals(value) != true)) {
                    this.CostField = value;
                    this.RaisePropertyChanged("Cost");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Depth {
            get {
                return this.DepthField;
            }
            set {
                if ((this.DepthField.Equals(value) != true)) {
                    this.DepthField = value;
                    this.RaisePropertyChanged("Depth");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Entry {
            get {
                return this.EntryField;
            }
            set {
                if ((this.EntryField.Equals(value) != true)) {
                    this.EntryField = value;
                    this.RaisePropertyChanged("Entry");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ExternalCode {
            get {
                return this.ExternalCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ExternalCodeField, value) != true)) {
                    this.ExternalCodeField = value;
                    this.RaisePropertyChanged("ExternalCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Heigth {
            get {
                return this.HeigthField;
            }
            set {
                if ((this.HeigthField.Equals(value) != true)) {
                    this.HeigthField = value;
                    this.RaisePropertyChanged("Heigth");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IdOwner {
            get {
                return this.IdOwnerField;
            }
            set {
                if ((this.IdOwnerField.Equals(value) != true)) {
                    this.IdOwnerField = value;
                    this.RaisePropertyChanged("IdOwner");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsHardwareKey {
            get {
                return this.IsHardwareKeyField;
            }
            set {
                if ((this.IsHardwareKeyField.Equals(value) != true)) {
                    this.IsHardwareKeyField = value;
                    this.RaisePropertyChanged("IsHardwareKey");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsJoinProduct {
            get {
                return this.IsJoinProductField;
            }
            set {
                if ((this.IsJoinProductField.Equals(value) != true)) {
                    this.IsJoinProductField = value;
                    this.RaisePropertyChanged("IsJoinProduct");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUpgradableFromPriceList {
            get {
                return this.IsUpgradableFromPriceListField;
            }
            set {
                if ((this.IsUpgradableFromPriceListField.Equals(value) != true)) {
                    this.IsUpgradableFromPriceListField = value;
                    this.RaisePropertyChanged("IsUpgradableFromPriceList");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkWeb {
            get {
                return this.LinkWebField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkWebField, value) != true)) {
                    this.LinkWebField = value;
                    this.RaisePropertyChanged("LinkWeb");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ManufacturerId {
            get {
                return this.ManufacturerIdField;
            }
            set {
                if ((this.ManufacturerIdField.Equals(value) != true)) {
                    this.ManufacturerIdField = value;
                    this.RaisePropertyChanged("ManufacturerId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Note {
            get {
                return this.NoteField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteField, value) != true)) {
                    this.NoteField = value;
                    this.RaisePropertyChanged("Note");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price1 {
            get {
                return this.Price1Field;
            }
            set {
                if ((this.Price1Field.Equals(value) != true)) {
                    this.Price1Field = value;
                    this.RaisePropertyChanged("Price1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price2 {
            get {
                return this.Price2Field;
            }
            set {
                if ((this.Price2Field.Equals(value) != true)) {
                    this.Price2Field = value;
                    this.RaisePropertyChanged("Price2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price3 {
            get {
                return this.Price3Field;
            }
            set {
                if ((this.Price3Field.Equals(value) != true)) {
                    this.Price3Field = value;
                    this.RaisePropertyChanged("Price3");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price4 {
            get {
                return this.Price4Field;
            }
            set {
                if ((this.Price4Field.Equals(value) != true)) {
                    this.Price4Field = value;
                    this.RaisePropertyChanged("Price4");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price5 {
            get {
                return this.Price5Field;
            }
            set {
                if ((this.Price5Field.Equals(value) != true)) {
                    this.Price5Field = value;
                    this.RaisePropertyChanged("Price5");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price6 {
            get {
                return this.Price6Field;
            }
            set {
                if ((this.Price6Field.Equals(value) != true)) {
                    this.Price6Field = value;
                    this.RaisePropertyChanged("Price6");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price7 {
            get {
                return this.Price7Field;
            }
            set {
                if ((this.Price7Field.Equals(value) != true)) {
                    this.Price7Field = value;
                    this.RaisePropertyChanged("Price7");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price8 {
            get {
                return this.Price8Field;
            }
            set {
                if ((this.Price8Field.Equals(value) != true)) {
                    this.Price8Field = value;
                    this.RaisePropertyChanged("Price8");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Price9 {
            get {
                return this.Price9Field;
            }
            set {
                if ((this.Price9Field.Equals(value) != true)) {
                    this.Price9Field = value;
                    this.RaisePropertyChanged("Price9");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPProduct.eProducProperty Property {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortDescription {
            get {
                return this.ShortDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortDescriptionField, value) != true)) {
                    this.ShortDescriptionField = value;
                    this.RaisePropertyChanged("ShortDescription");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPDefinitioneState State {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPProduct.eTypeProduct Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPProduct.eProductTypology Typology {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UnitMeasurement {
            get {
                return this.UnitMeasurementField;
            }
            set {
                if ((object.ReferenceEquals(this.UnitMeasurementField, value) != true)) {
                    this.UnitMeasurementField = value;
                    this.RaisePropertyChanged("UnitMeasurement");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VatId {
            get {
                return this.VatIdField;
            }
            set {
                if ((this.VatIdField.Equals(value) != true)) {
                    this.VatIdField = value;
                    this.RaisePropertyChanged("VatId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Volume {
            get {
                return this.VolumeField;
            }
            set {
                if ((this.VolumeField.Equals(value) != true)) {
                    this.VolumeField = value;
                    this.RaisePropertyChanged("Volume");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Warranty {
            get {
                return this.WarrantyField;
            }
            set {
                if ((object.ReferenceEquals(this.WarrantyField, value) != true)) {
                    this.WarrantyField = value;
                    this.RaisePropertyChanged("Warranty");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Width {
            get {
                return this.WidthField;
            }
            set {
                if ((this.WidthField.Equals(value) != true)) {
                    this.WidthField = value;
                    this.RaisePropertyChanged("Width");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct.eProducProperty", Namespace="http://schemas.datacontract.org/2004/07/ObraNia.BO")]
        public enum eProducProperty {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Visible = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Hidden = 1,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct.eProductTypology", Namespace="http://schemas.datacontract.org/2004/07/ObraNia.BO")]
        public enum eProductTypology {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Service = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Article = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Cost = 2,
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="MPProduct.eTypeProduct", Namespace="http://schemas.datacontract.org/2004/07/ObraNia.BO")]
        public enum eTypeProduct {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Product = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            BillOfMaterial = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            PartBillOfMaterial = 2,
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBasePerson", Namespace="http://schemas.datacontract.org/2004/07/ObraNia.BO")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPPerson))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicUtility.PelvaRia.MPUser))]
    [System.SerializableAttribute()]
    public class MPBasePerson : LicUtility.PelvaRia.MPBaseToExtend {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PswField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LicUtility.PelvaRia.MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SurnameField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Entry {
            get {
                return this.EntryField;
            }
            set {
                if ((this.EntryField.Equals(value) != true)) {
                    this.EntryField = value;
                    this.RaisePropertyChanged("Entry");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Login {
            get {
                return this.LoginField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginField, value) != true)) {
                    this.LoginField = value;
                    this.RaisePropertyChanged("Login");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OwnerId {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Psw {
            get {
                return this.PswField;
            }
            set {
                if ((object.ReferenceEquals(this.PswField, value) != true)) {
                    this.PswField = value;
                    this.RaisePropertyChanged("Psw");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LicUtility.PelvaRia.MPDefinitioneState State {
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Surname {
            get {
                return this.SurnameField;
            }
            set {
                if ((object.ReferenceEquals(this.SurnameField, value) != true)) {
                    this.SurnameField = value;
                    this.RaisePropertyChanged("Surname");
                }
            }
        }
    }
}
