namespace LicUtility.PelvaRia {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPInstallationPlant", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPInstallationPlant : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExcludeSaturdayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExcludeSundayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FrequencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateTimeSuppeFrequency FrequencyTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InstallationIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProjectIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ResponsibleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartDateField;
        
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
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.EndDateField;
            }
            set {
                if ((this.EndDateField.Equals(value) != true)) {
                    this.EndDateField = value;
                    this.RaisePropertyChanged("EndDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExcludeSaturday {
            get {
                return this.ExcludeSaturdayField;
            }
            set {
                if ((this.ExcludeSaturdayField.Equals(value) != true)) {
                    this.ExcludeSaturdayField = value;
                    this.RaisePropertyChanged("ExcludeSaturday");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExcludeSunday {
            get {
                return this.ExcludeSundayField;
            }
            set {
                if ((this.ExcludeSundayField.Equals(value) != true)) {
                    this.ExcludeSundayField = value;
                    this.RaisePropertyChanged("ExcludeSunday");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Frequency {
            get {
                return this.FrequencyField;
            }
            set {
                if ((this.FrequencyField.Equals(value) != true)) {
                    this.FrequencyField = value;
                    this.RaisePropertyChanged("Frequency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTimeSuppeFrequency FrequencyType {
            get {
                return this.FrequencyTypeField;
            }
            set {
                if ((this.FrequencyTypeField.Equals(value) != true)) {
                    this.FrequencyTypeField = value;
                    this.RaisePropertyChanged("FrequencyType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InstallationId {
            get {
                return this.InstallationIdField;
            }
            set {
                if ((this.InstallationIdField.Equals(value) != true)) {
                    this.InstallationIdField = value;
                    this.RaisePropertyChanged("InstallationId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProjectId {
            get {
                return this.ProjectIdField;
            }
            set {
                if ((this.ProjectIdField.Equals(value) != true)) {
                    this.ProjectIdField = value;
                    this.RaisePropertyChanged("ProjectId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponsibleId {
            get {
                return this.ResponsibleIdField;
            }
            set {
                if ((this.ResponsibleIdField.Equals(value) != true)) {
                    this.ResponsibleIdField = value;
                    this.RaisePropertyChanged("ResponsibleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.StartDateField;
            }
            set {
                if ((this.StartDateField.Equals(value) != true)) {
                    this.StartDateField = value;
                    this.RaisePropertyChanged("StartDate");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPBuilding", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPBuilding : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AnnotazioneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CategoriaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClasseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoGenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodiceComuneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ConsistenzaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataEfficaciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataEfficaciaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DataEstrazioneCatastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataNotificaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegAttiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegAttiEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoGenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EdificioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FlagClasseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdImmobileCatastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutazFinaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutazInizialeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Interno1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Interno2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LottoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PartitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Piano1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Piano2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Piano3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Piano4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProgressivoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProtNotificaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RenditaEuroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RenditaLireField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ScalaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SezioneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double SuperficieField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoImmobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TipoRecordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ZonaField;
        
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
        public string Annotazione {
            get {
                return this.AnnotazioneField;
            }
            set {
                if ((object.ReferenceEquals(this.AnnotazioneField, value) != true)) {
                    this.AnnotazioneField = value;
                    this.RaisePropertyChanged("Annotazione");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Categoria {
            get {
                return this.CategoriaField;
            }
            set {
                if ((object.ReferenceEquals(this.CategoriaField, value) != true)) {
                    this.CategoriaField = value;
                    this.RaisePropertyChanged("Categoria");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Classe {
            get {
                return this.ClasseField;
            }
            set {
                if ((object.ReferenceEquals(this.ClasseField, value) != true)) {
                    this.ClasseField = value;
                    this.RaisePropertyChanged("Classe");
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
        public double Consistenza {
            get {
                return this.ConsistenzaField;
            }
            set {
                if ((this.ConsistenzaField.Equals(value) != true)) {
                    this.ConsistenzaField = value;
                    this.RaisePropertyChanged("Consistenza");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataEfficacia {
            get {
                return this.DataEfficaciaField;
            }
            set {
                if ((this.DataEfficaciaField.Equals(value) != true)) {
                    this.DataEfficaciaField = value;
                    this.RaisePropertyChanged("DataEfficacia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataEfficaciaEnd {
            get {
                return this.DataEfficaciaEndField;
            }
            set {
                if ((this.DataEfficaciaEndField.Equals(value) != true)) {
                    this.DataEfficaciaEndField = value;
                    this.RaisePropertyChanged("DataEfficaciaEnd");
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
        public System.DateTime DataNotifica {
            get {
                return this.DataNotificaField;
            }
            set {
                if ((this.DataNotificaField.Equals(value) != true)) {
                    this.DataNotificaField = value;
                    this.RaisePropertyChanged("DataNotifica");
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
        public string Edificio {
            get {
                return this.EdificioField;
            }
            set {
                if ((object.ReferenceEquals(this.EdificioField, value) != true)) {
                    this.EdificioField = value;
                    this.RaisePropertyChanged("Edificio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FlagClasse {
            get {
                return this.FlagClasseField;
            }
            set {
                if ((object.ReferenceEquals(this.FlagClasseField, value) != true)) {
                    this.FlagClasseField = value;
                    this.RaisePropertyChanged("FlagClasse");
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
        public int IdMutazFinale {
            get {
                return this.IdMutazFinaleField;
            }
            set {
                if ((this.IdMutazFinaleField.Equals(value) != true)) {
                    this.IdMutazFinaleField = value;
                    this.RaisePropertyChanged("IdMutazFinale");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdMutazIniziale {
            get {
                return this.IdMutazInizialeField;
            }
            set {
                if ((this.IdMutazInizialeField.Equals(value) != true)) {
                    this.IdMutazInizialeField = value;
                    this.RaisePropertyChanged("IdMutazIniziale");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Interno1 {
            get {
                return this.Interno1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Interno1Field, value) != true)) {
                    this.Interno1Field = value;
                    this.RaisePropertyChanged("Interno1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Interno2 {
            get {
                return this.Interno2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Interno2Field, value) != true)) {
                    this.Interno2Field = value;
                    this.RaisePropertyChanged("Interno2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Lotto {
            get {
                return this.LottoField;
            }
            set {
                if ((object.ReferenceEquals(this.LottoField, value) != true)) {
                    this.LottoField = value;
                    this.RaisePropertyChanged("Lotto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumNota {
            get {
                return this.NumNotaField;
            }
            set {
                if ((object.ReferenceEquals(this.NumNotaField, value) != true)) {
                    this.NumNotaField = value;
                    this.RaisePropertyChanged("NumNota");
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
        public string Piano1 {
            get {
                return this.Piano1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Piano1Field, value) != true)) {
                    this.Piano1Field = value;
                    this.RaisePropertyChanged("Piano1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Piano2 {
            get {
                return this.Piano2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Piano2Field, value) != true)) {
                    this.Piano2Field = value;
                    this.RaisePropertyChanged("Piano2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Piano3 {
            get {
                return this.Piano3Field;
            }
            set {
                if ((object.ReferenceEquals(this.Piano3Field, value) != true)) {
                    this.Piano3Field = value;
                    this.RaisePropertyChanged("Piano3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Piano4 {
            get {
                return this.Piano4Field;
            }
            set {
                if ((object.ReferenceEquals(this.Piano4Field, value) != true)) {
                    this.Piano4Field = value;
                    this.RaisePropertyChanged("Piano4");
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
        public int Progressivo {
            get {
                return this.ProgressivoField;
            }
            set {
                if ((this.ProgressivoField.Equals(value) != true)) {
                    this.ProgressivoField = value;
                    this.RaisePropertyChanged("Progressivo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProtNotifica {
            get {
                return this.ProtNotificaField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtNotificaField, value) != true)) {
                    this.ProtNotificaField = value;
                    this.RaisePropertyChanged("ProtNotifica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RenditaEuro {
            get {
                return this.RenditaEuroField;
            }
            set {
                if ((this.RenditaEuroField.Equals(value) != true)) {
                    this.RenditaEuroField = value;
                    this.RaisePropertyChanged("RenditaEuro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RenditaLire {
            get {
                return this.RenditaLireField;
            }
            set {
                if ((this.RenditaLireField.Equals(value) != true)) {
                    this.RenditaLireField = value;
                    this.RaisePropertyChanged("RenditaLire");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Scala {
            get {
                return this.ScalaField;
            }
            set {
                if ((object.ReferenceEquals(this.ScalaField, value) != true)) {
                    this.ScalaField = value;
                    this.RaisePropertyChanged("Scala");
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
        public double Superficie {
            get {
                return this.SuperficieField;
            }
            set {
                if ((this.SuperficieField.Equals(value) != true)) {
                    this.SuperficieField = value;
                    this.RaisePropertyChanged("Superficie");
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
        public int TipoRecord {
            get {
                return this.TipoRecordField;
            }
            set {
                if ((this.TipoRecordField.Equals(value) != true)) {
                    this.TipoRecordField = value;
                    this.RaisePropertyChanged("TipoRecord");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Zona {
            get {
                return this.ZonaField;
            }
            set {
                if ((object.ReferenceEquals(this.ZonaField, value) != true)) {
                    this.ZonaField = value;
                    this.RaisePropertyChanged("Zona");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPLogOperation", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPLogOperation : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OperationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIdField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Operation {
            get {
                return this.OperationField;
            }
            set {
                if ((object.ReferenceEquals(this.OperationField, value) != true)) {
                    this.OperationField = value;
                    this.RaisePropertyChanged("Operation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((this.UserIdField.Equals(value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPMaintenance", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPMaintenance : MPBaseBusiness {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExecutedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdJobOrderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdResponsibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime IssueDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MaintenanceEndDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MaintenanceStartDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double MinutesMachineStopField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProtocolNumberField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExecutedBy {
            get {
                return this.ExecutedByField;
            }
            set {
                if ((this.ExecutedByField.Equals(value) != true)) {
                    this.ExecutedByField = value;
                    this.RaisePropertyChanged("ExecutedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdJobOrder {
            get {
                return this.IdJobOrderField;
            }
            set {
                if ((this.IdJobOrderField.Equals(value) != true)) {
                    this.IdJobOrderField = value;
                    this.RaisePropertyChanged("IdJobOrder");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdResponsible {
            get {
                return this.IdResponsibleField;
            }
            set {
                if ((this.IdResponsibleField.Equals(value) != true)) {
                    this.IdResponsibleField = value;
                    this.RaisePropertyChanged("IdResponsible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime IssueDate {
            get {
                return this.IssueDateField;
            }
            set {
                if ((this.IssueDateField.Equals(value) != true)) {
                    this.IssueDateField = value;
                    this.RaisePropertyChanged("IssueDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MaintenanceEndDate {
            get {
                return this.MaintenanceEndDateField;
            }
            set {
                if ((this.MaintenanceEndDateField.Equals(value) != true)) {
                    this.MaintenanceEndDateField = value;
                    this.RaisePropertyChanged("MaintenanceEndDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MaintenanceStartDate {
            get {
                return this.MaintenanceStartDateField;
            }
            set {
                if ((this.MaintenanceStartDateField.Equals(value) != true)) {
                    this.MaintenanceStartDateField = value;
                    this.RaisePropertyChanged("MaintenanceStartDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double MinutesMachineStop {
            get {
                return this.MinutesMachineStopField;
            }
            set {
                if ((this.MinutesMachineStopField.Equals(value) != true)) {
                    this.MinutesMachineStopField = value;
                    this.RaisePropertyChanged("MinutesMachineStop");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProtocolNumber {
            get {
                return this.ProtocolNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtocolNumberField, value) != true)) {
                    this.ProtocolNumberField = value;
                    this.RaisePropertyChanged("ProtocolNumber");
                }
            }
        }
    }
}
