namespace LicUtility.LicService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicHardwareKey))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicHardwareKeyAttiv))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicUtenteProdAttiv))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseObj))]
    public abstract class LicCloneObj : object {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MPBaseToExtend))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MPProduct))]
    public class MPBaseBusiness : object {
        
        private ExtensionDataObject extensionDataField;
        
        private string gUIDField;
        
        private bool mapGeneratedField;
        
        private int oidField;
        
        private int pluginTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool MapGenerated {
            get {
                return this.mapGeneratedField;
            }
            set {
                this.mapGeneratedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Oid {
            get {
                return this.oidField;
            }
            set {
                this.oidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int PluginType {
            get {
                return this.pluginTypeField;
            }
            set {
                this.pluginTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MPProduct))]
    public class MPBaseToExtend : MPBaseBusiness {
        
        private ExtensionField[] extendedFieldsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public ExtensionField[] ExtendedFields {
            get {
                return this.extendedFieldsField;
            }
            set {
                this.extendedFieldsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://anl_tempuri.org/")]
    public class MyHeader : object {
        
        private string csPasswordField;
        
        private string csUserNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CsPassword {
            get {
                return this.csPasswordField;
            }
            set {
                this.csPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CsUserName {
            get {
                return this.csUserNameField;
            }
            set {
                this.csUserNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ExtensionField : object {
        
        private ExtensionDataObject extensionDataField;
        
        private int idField;
        
        private string keyField;
        
        private string labelField;
        
        private eTypeField typeField;
        
        private object valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public eTypeField Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public object Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ExtensionDataObject {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicenseObj : LicCloneObj {
        
        private string csProductNameField;
        
        private string csSerialeField;
        
        private bool bActivatedField;
        
        private LicenseType eLicenseTypeField;
        
        private string csCodProdAttivField;
        
        private System.DateTime cEntryField;
        
        private eStato eStatoField;
        
        private string csCodLicenzaField;
        
        private string csMACField;
        
        private string csCodNazioneField;
        
        private string csCodClienteField;
        
        private int nOidField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CsProductName {
            get {
                return this.csProductNameField;
            }
            set {
                this.csProductNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CsSeriale {
            get {
                return this.csSerialeField;
            }
            set {
                this.csSerialeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool BActivated {
            get {
                return this.bActivatedField;
            }
            set {
                this.bActivatedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public LicenseType ELicenseType {
            get {
                return this.eLicenseTypeField;
            }
            set {
                this.eLicenseTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string CsCodProdAttiv {
            get {
                return this.csCodProdAttivField;
            }
            set {
                this.csCodProdAttivField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.DateTime CEntry {
            get {
                return this.cEntryField;
            }
            set {
                this.cEntryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public eStato EStato {
            get {
                return this.eStatoField;
            }
            set {
                this.eStatoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CsCodLicenza {
            get {
                return this.csCodLicenzaField;
            }
            set {
                this.csCodLicenzaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string CsMAC {
            get {
                return this.csMACField;
            }
            set {
                this.csMACField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string CsCodNazione {
            get {
                return this.csCodNazioneField;
            }
            set {
                this.csCodNazioneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string CsCodCliente {
            get {
                return this.csCodClienteField;
            }
            set {
                this.csCodClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int NOid {
            get {
                return this.nOidField;
            }
            set {
                this.nOidField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MPProduct : MPBaseToExtend {
        
        private int accountingPlanIdField;
        
        private string activationCodeField;
        
        private string codeField;
        
        private int companyIdField;
        
        private double costField;
        
        private double depthField;
        
        private string descriptionField;
        
        private string eANField;
        
        private System.DateTime entryField;
        
        private string externalCodeField;
        
        private double heigthField;
        
        private int idOwnerField;
        
        private bool isHardwareKeyField;
        
        private bool isJoinProductField;
        
        private bool isUpgradableFromPriceListField;
        
        private string linkWebField;
        
        private int manufacturerIdField;
        
        private System.Nullable<double> minPurchaseQuantityField;
        
        private string nameField;
        
        private string noteField;
        
        private int parentIdField;
        
        private double price1Field;
        
        private double price2Field;
        
        private double price3Field;
        
        private double price4Field;
        
        private double price5Field;
        
        private double price6Field;
        
        private double price7Field;
        
        private double price8Field;
        
        private double price9Field;
        
        private eProducProperty propertyField;
        
        private string shortDescriptionField;
        
        private MPDefinitioneState stateField;
        
        private eProductTypology typologyField;
        
        private string unitMeasurementField;
        
        private int vatIdField;
        
        private double volumeField;
        
        private string warrantyField;
        
        private double weightField;
        
        private double widthField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int AccountingPlanId {
            get {
                return this.accountingPlanIdField;
            }
            set {
                this.accountingPlanIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ActivationCode {
            get {
                return this.activationCodeField;
            }
            set {
                this.activationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int CompanyId {
            get {
                return this.companyIdField;
            }
            set {
                this.companyIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double Depth {
            get {
                return this.depthField;
            }
            set {
                this.depthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string EAN {
            get {
                return this.eANField;
            }
            set {
                this.eANField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public System.DateTime Entry {
            get {
                return this.entryField;
            }
            set {
                this.entryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string ExternalCode {
            get {
                return this.externalCodeField;
            }
            set {
                this.externalCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public double Heigth {
            get {
                return this.heigthField;
            }
            set {
                this.heigthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int IdOwner {
            get {
                return this.idOwnerField;
            }
            set {
                this.idOwnerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool IsHardwareKey {
            get {
                return this.isHardwareKeyField;
            }
            set {
                this.isHardwareKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool IsJoinProduct {
            get {
                return this.isJoinProductField;
            }
            set {
                this.isJoinProductField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool IsUpgradableFromPriceList {
            get {
                return this.isUpgradableFromPriceListField;
            }
            set {
                this.isUpgradableFromPriceListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string LinkWeb {
            get {
                return this.linkWebField;
            }
            set {
                this.linkWebField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public int ManufacturerId {
            get {
                return this.manufacturerIdField;
            }
            set {
                this.manufacturerIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public System.Nullable<double> MinPurchaseQuantity {
            get {
                return this.minPurchaseQuantityField;
            }
            set {
                this.minPurchaseQuantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int ParentId {
            get {
                return this.parentIdField;
            }
            set {
                this.parentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public double Price1 {
            get {
                return this.price1Field;
            }
            set {
                this.price1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public double Price2 {
            get {
                return this.price2Field;
            }
            set {
                this.price2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public double Price3 {
            get {
                return this.price3Field;
            }
            set {
                this.price3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public double Price4 {
            get {
                return this.price4Field;
            }
            set {
                this.price4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public double Price5 {
            get {
                return this.price5Field;
            }
            set {
                this.price5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public double Price6 {
            get {
                return this.price6Field;
            }
            set {
                this.price6Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public double Price7 {
            get {
                return this.price7Field;
            }
            set {
                this.price7Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public double Price8 {
            get {
                return this.price8Field;
            }
            set {
                this.price8Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public double Price9 {
            get {
                return this.price9Field;
            }
            set {
                this.price9Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public eProducProperty Property {
            get {
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string ShortDescription {
            get {
                return this.shortDescriptionField;
            }
            set {
                this.shortDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public MPDefinitioneState State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public eProductTypology Typology {
            get {
                return this.typologyField;
            }
            set {
                this.typologyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string UnitMeasurement {
            get {
                return this.unitMeasurementField;
            }
            set {
                this.unitMeasurementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public int VatId {
            get {
                return this.vatIdField;
            }
            set {
                this.vatIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public double Volume {
            get {
                return this.volumeField;
            }
            set {
                this.volumeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public string Warranty {
            get {
                return this.warrantyField;
            }
            set {
                this.warrantyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public double Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public double Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicGroupByProdItemObj : object {
        
        private int nCntField;
        
        private MPProduct cProdottoField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int NCnt {
            get {
                return this.nCntField;
            }
            set {
                this.nCntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MPProduct CProdotto {
            get {
                return this.cProdottoField;
            }
            set {
                this.cProdottoField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicGroupByProdObj : object {
        
        private LicGroupByProdItemObj[] cItemsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public LicGroupByProdItemObj[] CItems {
            get {
                return this.cItemsField;
            }
            set {
                this.cItemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicHardwareKey : LicCloneObj {
        
        private string macField;
        
        private string idHardwareKeyField;
        
        private System.DateTime entryField;
        
        private string serialeClienteField;
        
        private string codProdField;
        
        private string codClienteField;
        
        private int oidField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Mac {
            get {
                return this.macField;
            }
            set {
                this.macField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IdHardwareKey {
            get {
                return this.idHardwareKeyField;
            }
            set {
                this.idHardwareKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime Entry {
            get {
                return this.entryField;
            }
            set {
                this.entryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string SerialeCliente {
            get {
                return this.serialeClienteField;
            }
            set {
                this.serialeClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string CodProd {
            get {
                return this.codProdField;
            }
            set {
                this.codProdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CodCliente {
            get {
                return this.codClienteField;
            }
            set {
                this.codClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int Oid {
            get {
                return this.oidField;
            }
            set {
                this.oidField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicHardwareKeyAttiv : LicCloneObj {
        
        private string codClienteField;
        
        private string idHardwareKeyField;
        
        private eStatoAttivazioneKey statoAttivazioneField;
        
        private System.DateTime entryField;
        
        private string productNameField;
        
        private string serialeClienteField;
        
        private string codProdAttivField;
        
        private int oidField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CodCliente {
            get {
                return this.codClienteField;
            }
            set {
                this.codClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IdHardwareKey {
            get {
                return this.idHardwareKeyField;
            }
            set {
                this.idHardwareKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public eStatoAttivazioneKey StatoAttivazione {
            get {
                return this.statoAttivazioneField;
            }
            set {
                this.statoAttivazioneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime Entry {
            get {
                return this.entryField;
            }
            set {
                this.entryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string SerialeCliente {
            get {
                return this.serialeClienteField;
            }
            set {
                this.serialeClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CodProdAttiv {
            get {
                return this.codProdAttivField;
            }
            set {
                this.codProdAttivField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int Oid {
            get {
                return this.oidField;
            }
            set {
                this.oidField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LicUtenteProdAttiv : LicCloneObj {
        
        private byte[] qRCodeField;
        
        private bool isDeviceField;
        
        private eStatoAttivazione eStatoAttivazioneField;
        
        private string csLastDownloadLinkField;
        
        private System.DateTime cEntryField;
        
        private string csProductNameField;
        
        private int nDataScadField;
        
        private string csSerialeField;
        
        private string csCodProdAttivField;
        
        private int nCntAttivazioniField;
        
        private int nNumAttivazioniField;
        
        private string csCodClienteField;
        
        private int nOidField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
        public byte[] QRCode {
            get {
                return this.qRCodeField;
            }
            set {
                this.qRCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsDevice {
            get {
                return this.isDeviceField;
            }
            set {
                this.isDeviceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public eStatoAttivazione EStatoAttivazione {
            get {
                return this.eStatoAttivazioneField;
            }
            set {
                this.eStatoAttivazioneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string CsLastDownloadLink {
            get {
                return this.csLastDownloadLinkField;
            }
            set {
                this.csLastDownloadLinkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public System.DateTime CEntry {
            get {
                return this.cEntryField;
            }
            set {
                this.cEntryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CsProductName {
            get {
                return this.csProductNameField;
            }
            set {
                this.csProductNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int NDataScad {
            get {
                return this.nDataScadField;
            }
            set {
                this.nDataScadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CsSeriale {
            get {
                return this.csSerialeField;
            }
            set {
                this.csSerialeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string CsCodProdAttiv {
            get {
                return this.csCodProdAttivField;
            }
            set {
                this.csCodProdAttivField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int NCntAttivazioni {
            get {
                return this.nCntAttivazioniField;
            }
            set {
                this.nCntAttivazioniField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int NNumAttivazioni {
            get {
                return this.nNumAttivazioniField;
            }
            set {
                this.nNumAttivazioniField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string CsCodCliente {
            get {
                return this.csCodClienteField;
            }
            set {
                this.csCodClienteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public int NOid {
            get {
                return this.nOidField;
            }
            set {
                this.nOidField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicenseToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicenseToDbRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicenseObj cLicense;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool bCheck;

        public SaveLicenseToDbRequest() {
        }
        
        public SaveLicenseToDbRequest(LicenseObj cLicense, bool bCheck) {
            this.cLicense = cLicense;
            this.bCheck = bCheck;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveLicenseToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SaveLicenseToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus SaveLicenseToDbResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public LicenseObj cSavedLicense;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csMessage;
        
        public SaveLicenseToDbResponse() {
        }
        
        public SaveLicenseToDbResponse(eStatus SaveLicenseToDbResult, LicenseObj cSavedLicense, string csMessage) {
            this.SaveLicenseToDbResult = SaveLicenseToDbResult;
            this.cSavedLicense = cSavedLicense;
            this.csMessage = csMessage;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicenseToDb", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicenseToDbRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicenseObj cLicense;

        public UpdateLicenseToDbRequest() {
        }
        
        public UpdateLicenseToDbRequest(LicenseObj cLicense) {
            this.cLicense = cLicense;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicenseToDbResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateLicenseToDbResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eStatus UpdateLicenseToDbResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csMess;

        public UpdateLicenseToDbResponse() {
        }
        
        public UpdateLicenseToDbResponse(eStatus UpdateLicenseToDbResult, string csMess) {
            this.UpdateLicenseToDbResult = UpdateLicenseToDbResult;
            this.csMess = csMess;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CalcLicenza", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class CalcLicenzaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string csCodNazione;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string csCodCliente;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string csCodProd;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string csOLEDataScad;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string csMac;

        public CalcLicenzaRequest() {
        }
        
        public CalcLicenzaRequest(string csCodNazione, string csCodCliente, string csCodProd, string csOLEDataScad, string csMac) {
            this.csCodNazione = csCodNazione;
            this.csCodCliente = csCodCliente;
            this.csCodProd = csCodProd;
            this.csOLEDataScad = csOLEDataScad;
            this.csMac = csMac;
        }
    }
}
