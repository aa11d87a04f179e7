namespace LicUtility.PelvaRia {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTitolarita", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPTitolarita : MPBaseBusiness {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoGenField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeDirittoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodiceComuneField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DataEstrazioneCatastoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegAttiField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegAttiEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataValiditaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataValiditaEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoGenField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdBuildingField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdImmobileCatastoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutazioneFinaleField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutazioneInizialeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdPersonField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdSoggettoCatastoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdTerrainField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdTitolaritaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumNotaEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroNotaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PartitaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double QuotaDenominatoreField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double QuotaNominatoreField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RegimeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SezioneField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SoggettoRifField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoImmobileField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoSoggettoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitoloNoCodificatoField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AnnoNota {
            get {
                return this.AnnoNotaField;
            }
            set {
                if ((this.AnnoNotaField.Equals(value) != true)) {
                    this.AnnoNotaField = value;
                    this.RaisePropertyChanged("AnnoNota");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AnnoNotaEnd {
            get {
                return this.AnnoNotaEndField;
            }
            set {
                if ((this.AnnoNotaEndField.Equals(value) != true)) {
                    this.AnnoNotaEndField = value;
                    this.RaisePropertyChanged("AnnoNotaEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeCausaleAttoEnd {
            get {
                return this.CodeCausaleAttoEndField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeCausaleAttoEndField, value) != true)) {
                    this.CodeCausaleAttoEndField = value;
                    this.RaisePropertyChanged("CodeCausaleAttoEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeCausaleAttoGen {
            get {
                return this.CodeCausaleAttoGenField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeCausaleAttoGenField, value) != true)) {
                    this.CodeCausaleAttoGenField = value;
                    this.RaisePropertyChanged("CodeCausaleAttoGen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeDiritto {
            get {
                return this.CodeDirittoField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeDirittoField, value) != true)) {
                    this.CodeDirittoField = value;
                    this.RaisePropertyChanged("CodeDiritto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodiceComune {
            get {
                return this.CodiceComuneField;
            }
            set {
                if ((object.ReferenceEquals(this.CodiceComuneField, value) != true)) {
                    this.CodiceComuneField = value;
                    this.RaisePropertyChanged("CodiceComune");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DataEstrazioneCatasto {
            get {
                return this.DataEstrazioneCatastoField;
            }
            set {
                if ((this.DataEstrazioneCatastoField.Equals(value) != true)) {
                    this.DataEstrazioneCatastoField = value;
                    this.RaisePropertyChanged("DataEstrazioneCatasto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataRegAtti {
            get {
                return this.DataRegAttiField;
            }
            set {
                if ((this.DataRegAttiField.Equals(value) != true)) {
                    this.DataRegAttiField = value;
                    this.RaisePropertyChanged("DataRegAtti");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataRegAttiEnd {
            get {
                return this.DataRegAttiEndField;
            }
            set {
                if ((this.DataRegAttiEndField.Equals(value) != true)) {
                    this.DataRegAttiEndField = value;
                    this.RaisePropertyChanged("DataRegAttiEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataValidita {
            get {
                return this.DataValiditaField;
            }
            set {
                if ((this.DataValiditaField.Equals(value) != true)) {
                    this.DataValiditaField = value;
                    this.RaisePropertyChanged("DataValidita");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataValiditaEnd {
            get {
                return this.DataValiditaEndField;
            }
            set {
                if ((this.DataValiditaEndField.Equals(value) != true)) {
                    this.DataValiditaEndField = value;
                    this.RaisePropertyChanged("DataValiditaEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrAttoEnd {
            get {
                return this.DescrAttoEndField;
            }
            set {
                if ((object.ReferenceEquals(this.DescrAttoEndField, value) != true)) {
                    this.DescrAttoEndField = value;
                    this.RaisePropertyChanged("DescrAttoEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrAttoGen {
            get {
                return this.DescrAttoGenField;
            }
            set {
                if ((object.ReferenceEquals(this.DescrAttoGenField, value) != true)) {
                    this.DescrAttoGenField = value;
                    this.RaisePropertyChanged("DescrAttoGen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdBuilding {
            get {
                return this.IdBuildingField;
            }
            set {
                if ((this.IdBuildingField.Equals(value) != true)) {
                    this.IdBuildingField = value;
                    this.RaisePropertyChanged("IdBuilding");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdImmobileCatasto {
            get {
                return this.IdImmobileCatastoField;
            }
            set {
                if ((this.IdImmobileCatastoField.Equals(value) != true)) {
                    this.IdImmobileCatastoField = value;
                    this.RaisePropertyChanged("IdImmobileCatasto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdMutazioneFinale {
            get {
                return this.IdMutazioneFinaleField;
            }
            set {
                if ((this.IdMutazioneFinaleField.Equals(value) != true)) {
                    this.IdMutazioneFinaleField = value;
                    this.RaisePropertyChanged("IdMutazioneFinale");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdMutazioneIniziale {
            get {
                return this.IdMutazioneInizialeField;
            }
            set {
                if ((this.IdMutazioneInizialeField.Equals(value) != true)) {
                    this.IdMutazioneInizialeField = value;
                    this.RaisePropertyChanged("IdMutazioneIniziale");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdPerson {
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
        public int IdSoggettoCatasto {
            get {
                return this.IdSoggettoCatastoField;
            }
            set {
                if ((this.IdSoggettoCatastoField.Equals(value) != true)) {
                    this.IdSoggettoCatastoField = value;
                    this.RaisePropertyChanged("IdSoggettoCatasto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdTerrain {
            get {
                return this.IdTerrainField;
            }
            set {
                if ((this.IdTerrainField.Equals(value) != true)) {
                    this.IdTerrainField = value;
                    this.RaisePropertyChanged("IdTerrain");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdTitolarita {
            get {
                return this.IdTitolaritaField;
            }
            set {
                if ((this.IdTitolaritaField.Equals(value) != true)) {
                    this.IdTitolaritaField = value;
                    this.RaisePropertyChanged("IdTitolarita");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumNotaEnd {
            get {
                return this.NumNotaEndField;
            }
            set {
                if ((object.ReferenceEquals(this.NumNotaEndField, value) != true)) {
                    this.NumNotaEndField = value;
                    this.RaisePropertyChanged("NumNotaEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroNota {
            get {
                return this.NumeroNotaField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroNotaField, value) != true)) {
                    this.NumeroNotaField = value;
                    this.RaisePropertyChanged("NumeroNota");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Partita {
            get {
                return this.PartitaField;
            }
            set {
                if ((object.ReferenceEquals(this.PartitaField, value) != true)) {
                    this.PartitaField = value;
                    this.RaisePropertyChanged("Partita");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProgrNota {
            get {
                return this.ProgrNotaField;
            }
            set {
                if ((object.ReferenceEquals(this.ProgrNotaField, value) != true)) {
                    this.ProgrNotaField = value;
                    this.RaisePropertyChanged("ProgrNota");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProgrNotaEnd {
            get {
                return this.ProgrNotaEndField;
            }
            set {
                if ((object.ReferenceEquals(this.ProgrNotaEndField, value) != true)) {
                    this.ProgrNotaEndField = value;
                    this.RaisePropertyChanged("ProgrNotaEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double QuotaDenominatore {
            get {
                return this.QuotaDenominatoreField;
            }
            set {
                if ((this.QuotaDenominatoreField.Equals(value) != true)) {
                    this.QuotaDenominatoreField = value;
                    this.RaisePropertyChanged("QuotaDenominatore");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double QuotaNominatore {
            get {
                return this.QuotaNominatoreField;
            }
            set {
                if ((this.QuotaNominatoreField.Equals(value) != true)) {
                    this.QuotaNominatoreField = value;
                    this.RaisePropertyChanged("QuotaNominatore");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Regime {
            get {
                return this.RegimeField;
            }
            set {
                if ((object.ReferenceEquals(this.RegimeField, value) != true)) {
                    this.RegimeField = value;
                    this.RaisePropertyChanged("Regime");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Sezione {
            get {
                return this.SezioneField;
            }
            set {
                if ((object.ReferenceEquals(this.SezioneField, value) != true)) {
                    this.SezioneField = value;
                    this.RaisePropertyChanged("Sezione");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SoggettoRif {
            get {
                return this.SoggettoRifField;
            }
            set {
                if ((this.SoggettoRifField.Equals(value) != true)) {
                    this.SoggettoRifField = value;
                    this.RaisePropertyChanged("SoggettoRif");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoImmobile {
            get {
                return this.TipoImmobileField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoImmobileField, value) != true)) {
                    this.TipoImmobileField = value;
                    this.RaisePropertyChanged("TipoImmobile");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoNota {
            get {
                return this.TipoNotaField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoNotaField, value) != true)) {
                    this.TipoNotaField = value;
                    this.RaisePropertyChanged("TipoNota");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoNotaEnd {
            get {
                return this.TipoNotaEndField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoNotaEndField, value) != true)) {
                    this.TipoNotaEndField = value;
                    this.RaisePropertyChanged("TipoNotaEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoSoggetto {
            get {
                return this.TipoSoggettoField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoSoggettoField, value) != true)) {
                    this.TipoSoggettoField = value;
                    this.RaisePropertyChanged("TipoSoggetto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TitoloNoCodificato {
            get {
                return this.TitoloNoCodificatoField;
            }
            set {
                if ((object.ReferenceEquals(this.TitoloNoCodificatoField, value) != true)) {
                    this.TitoloNoCodificatoField = value;
                    this.RaisePropertyChanged("TitoloNoCodificato");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPUnitMeasurement", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPUnitMeasurement : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPDefinitioneState StateField;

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
        public MPDefinitioneState State {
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPInvoiceCost", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPInvoiceCost : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RegulatoryReferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPDefinitioneState StateField;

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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RegulatoryReference {
            get {
                return this.RegulatoryReferenceField;
            }
            set {
                if ((object.ReferenceEquals(this.RegulatoryReferenceField, value) != true)) {
                    this.RegulatoryReferenceField = value;
                    this.RaisePropertyChanged("RegulatoryReference");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPDefinitioneState State {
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPVat", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPVat : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDefaultField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> NaturaIvaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NotDeductibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPDefinitioneState StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ValueField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FC {
            get {
                return this.FCField;
            }
            set {
                if ((this.FCField.Equals(value) != true)) {
                    this.FCField = value;
                    this.RaisePropertyChanged("FC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDefault {
            get {
                return this.IsDefaultField;
            }
            set {
                if ((this.IsDefaultField.Equals(value) != true)) {
                    this.IsDefaultField = value;
                    this.RaisePropertyChanged("IsDefault");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NaturaIva {
            get {
                return this.NaturaIvaField;
            }
            set {
                if ((this.NaturaIvaField.Equals(value) != true)) {
                    this.NaturaIvaField = value;
                    this.RaisePropertyChanged("NaturaIva");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NotDeductible {
            get {
                return this.NotDeductibleField;
            }
            set {
                if ((this.NotDeductibleField.Equals(value) != true)) {
                    this.NotDeductibleField = value;
                    this.RaisePropertyChanged("NotDeductible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPDefinitioneState State {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPVatMovement", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPVatMovement : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountingJournalEntryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AmountTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TaxableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal VatAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VatCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VatIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal VatPercField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountingJournalEntryId {
            get {
                return this.AccountingJournalEntryIdField;
            }
            set {
                if ((this.AccountingJournalEntryIdField.Equals(value) != true)) {
                    this.AccountingJournalEntryIdField = value;
                    this.RaisePropertyChanged("AccountingJournalEntryId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AmountTotal {
            get {
                return this.AmountTotalField;
            }
            set {
                if ((this.AmountTotalField.Equals(value) != true)) {
                    this.AmountTotalField = value;
                    this.RaisePropertyChanged("AmountTotal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Taxable {
            get {
                return this.TaxableField;
            }
            set {
                if ((this.TaxableField.Equals(value) != true)) {
                    this.TaxableField = value;
                    this.RaisePropertyChanged("Taxable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal VatAmount {
            get {
                return this.VatAmountField;
            }
            set {
                if ((this.VatAmountField.Equals(value) != true)) {
                    this.VatAmountField = value;
                    this.RaisePropertyChanged("VatAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VatCode {
            get {
                return this.VatCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.VatCodeField, value) != true)) {
                    this.VatCodeField = value;
                    this.RaisePropertyChanged("VatCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal VatPerc {
            get {
                return this.VatPercField;
            }
            set {
                if ((this.VatPercField.Equals(value) != true)) {
                    this.VatPercField = value;
                    this.RaisePropertyChanged("VatPerc");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCrmPerson", Namespace="http://schemas.datacontract.org/2004/07/MPCrmCore.BO")]
    public class MPCrmPerson : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToReceiveEmailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToReceivePhoneCallsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToReceiveTextMessagesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConsentToUsePersonalDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPPerson PersonField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConsentToReceiveEmails {
            get {
                return this.ConsentToReceiveEmailsField;
            }
            set {
                if ((this.ConsentToReceiveEmailsField.Equals(value) != true)) {
                    this.ConsentToReceiveEmailsField = value;
                    this.RaisePropertyChanged("ConsentToReceiveEmails");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConsentToReceivePhoneCalls {
            get {
                return this.ConsentToReceivePhoneCallsField;
            }
            set {
                if ((this.ConsentToReceivePhoneCallsField.Equals(value) != true)) {
                    this.ConsentToReceivePhoneCallsField = value;
                    this.RaisePropertyChanged("ConsentToReceivePhoneCalls");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConsentToReceiveTextMessages {
            get {
                return this.ConsentToReceiveTextMessagesField;
            }
            set {
                if ((this.ConsentToReceiveTextMessagesField.Equals(value) != true)) {
                    this.ConsentToReceiveTextMessagesField = value;
                    this.RaisePropertyChanged("ConsentToReceiveTextMessages");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConsentToUsePersonalData {
            get {
                return this.ConsentToUsePersonalDataField;
            }
            set {
                if ((this.ConsentToUsePersonalDataField.Equals(value) != true)) {
                    this.ConsentToUsePersonalDataField = value;
                    this.RaisePropertyChanged("ConsentToUsePersonalData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPPerson Person {
            get {
                return this.PersonField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonField, value) != true)) {
                    this.PersonField = value;
                    this.RaisePropertyChanged("Person");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPCrmConfiguration", Namespace="http://schemas.datacontract.org/2004/07/MPCrmCore.BO")]
    public class MPCrmConfiguration : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BaseUrlMyPageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BaseUrlMyPage {
            get {
                return this.BaseUrlMyPageField;
            }
            set {
                if ((object.ReferenceEquals(this.BaseUrlMyPageField, value) != true)) {
                    this.BaseUrlMyPageField = value;
                    this.RaisePropertyChanged("BaseUrlMyPage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPKeyValuePairOfMPCategoryMPActivityktKu2Poa", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BOSupport")]
    public struct MPKeyValuePairOfMPCategoryMPActivityktKu2Poa : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPCategory KeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MPActivity ValueField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPCategory Key {
            get {
                return this.KeyField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyField, value) != true)) {
                    this.KeyField = value;
                    this.RaisePropertyChanged("Key");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MPActivity Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
        private void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
