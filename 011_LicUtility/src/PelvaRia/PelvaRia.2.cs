#pragma warning disable CS1591

namespace LicUtility.PelvaRia
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPSystemSetting", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPSystemSetting : MPBaseBusiness
    {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PresentationPrecisionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PricePrecisionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuantityPrecisionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PresentationPrecision
        {
            get
            {
                return this.PresentationPrecisionField;
            }
            set
            {
                if ((this.PresentationPrecisionField.Equals(value) != true))
                {
                    this.PresentationPrecisionField = value;
                    this.RaisePropertyChanged("PresentationPrecision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PricePrecision
        {
            get
            {
                return this.PricePrecisionField;
            }
            set
            {
                if ((this.PricePrecisionField.Equals(value) != true))
                {
                    this.PricePrecisionField = value;
                    this.RaisePropertyChanged("PricePrecision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QuantityPrecision
        {
            get
            {
                return this.QuantityPrecisionField;
            }
            set
            {
                if ((this.QuantityPrecisionField.Equals(value) != true))
                {
                    this.QuantityPrecisionField = value;
                    this.RaisePropertyChanged("QuantityPrecision");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MPTerrain", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [System.SerializableAttribute()]
    public class MPTerrain : MPBaseBusiness
    {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AnnoNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AnnotazioneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AreeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CentiAreeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClasseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeCausaleAttoGenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodiceComuneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DatEfficaciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DatEfficaciaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DataEstrazioneCatastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegistrAttiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DataRegistrAttiEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DenominatoreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescrAttoGenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EdificialitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EttariField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExistDeduzioniField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExistPorzioniField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FoglioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdImmobileCatastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutFinaleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdMutInizialeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCalcRedditoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PartitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProgrNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProgressivoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QualitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RedditoAgrarioLireField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RedditoAgraririoEuroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RedditoDomEuroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RedditoDomLireField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SezioneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubalternoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoImmobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoNotaEndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TipoRecordField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AnnoNota
        {
            get
            {
                return this.AnnoNotaField;
            }
            set
            {
                if ((this.AnnoNotaField.Equals(value) != true))
                {
                    this.AnnoNotaField = value;
                    this.RaisePropertyChanged("AnnoNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AnnoNotaEnd
        {
            get
            {
                return this.AnnoNotaEndField;
            }
            set
            {
                if ((this.AnnoNotaEndField.Equals(value) != true))
                {
                    this.AnnoNotaEndField = value;
                    this.RaisePropertyChanged("AnnoNotaEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Annotazione
        {
            get
            {
                return this.AnnotazioneField;
            }
            set
            {
                if ((object.ReferenceEquals(this.AnnotazioneField, value) != true))
                {
                    this.AnnotazioneField = value;
                    this.RaisePropertyChanged("Annotazione");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Aree
        {
            get
            {
                return this.AreeField;
            }
            set
            {
                if ((this.AreeField.Equals(value) != true))
                {
                    this.AreeField = value;
                    this.RaisePropertyChanged("Aree");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CentiAree
        {
            get
            {
                return this.CentiAreeField;
            }
            set
            {
                if ((this.CentiAreeField.Equals(value) != true))
                {
                    this.CentiAreeField = value;
                    this.RaisePropertyChanged("CentiAree");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Classe
        {
            get
            {
                return this.ClasseField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ClasseField, value) != true))
                {
                    this.ClasseField = value;
                    this.RaisePropertyChanged("Classe");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeCausaleAttoEnd
        {
            get
            {
                return this.CodeCausaleAttoEndField;
            }
            set
            {
                if ((object.ReferenceEquals(this.CodeCausaleAttoEndField, value) != true))
                {
                    this.CodeCausaleAttoEndField = value;
                    this.RaisePropertyChanged("CodeCausaleAttoEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeCausaleAttoGen
        {
            get
            {
                return this.CodeCausaleAttoGenField;
            }
            set
            {
                if ((object.ReferenceEquals(this.CodeCausaleAttoGenField, value) != true))
                {
                    this.CodeCausaleAttoGenField = value;
                    this.RaisePropertyChanged("CodeCausaleAttoGen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodiceComune
        {
            get
            {
                return this.CodiceComuneField;
            }
            set
            {
                if ((object.ReferenceEquals(this.CodiceComuneField, value) != true))
                {
                    this.CodiceComuneField = value;
                    this.RaisePropertyChanged("CodiceComune");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DatEfficacia
        {
            get
            {
                return this.DatEfficaciaField;
            }
            set
            {
                if ((this.DatEfficaciaField.Equals(value) != true))
                {
                    this.DatEfficaciaField = value;
                    this.RaisePropertyChanged("DatEfficacia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DatEfficaciaEnd
        {
            get
            {
                return this.DatEfficaciaEndField;
            }
            set
            {
                if ((this.DatEfficaciaEndField.Equals(value) != true))
                {
                    this.DatEfficaciaEndField = value;
                    this.RaisePropertyChanged("DatEfficaciaEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DataEstrazioneCatasto
        {
            get
            {
                return this.DataEstrazioneCatastoField;
            }
            set
            {
                if ((this.DataEstrazioneCatastoField.Equals(value) != true))
                {
                    this.DataEstrazioneCatastoField = value;
                    this.RaisePropertyChanged("DataEstrazioneCatasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataRegistrAtti
        {
            get
            {
                return this.DataRegistrAttiField;
            }
            set
            {
                if ((this.DataRegistrAttiField.Equals(value) != true))
                {
                    this.DataRegistrAttiField = value;
                    this.RaisePropertyChanged("DataRegistrAtti");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataRegistrAttiEnd
        {
            get
            {
                return this.DataRegistrAttiEndField;
            }
            set
            {
                if ((this.DataRegistrAttiEndField.Equals(value) != true))
                {
                    this.DataRegistrAttiEndField = value;
                    this.RaisePropertyChanged("DataRegistrAttiEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Denominatore
        {
            get
            {
                return this.DenominatoreField;
            }
            set
            {
                if ((this.DenominatoreField.Equals(value) != true))
                {
                    this.DenominatoreField = value;
                    this.RaisePropertyChanged("Denominatore");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrAttoEnd
        {
            get
            {
                return this.DescrAttoEndField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DescrAttoEndField, value) != true))
                {
                    this.DescrAttoEndField = value;
                    this.RaisePropertyChanged("DescrAttoEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrAttoGen
        {
            get
            {
                return this.DescrAttoGenField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DescrAttoGenField, value) != true))
                {
                    this.DescrAttoGenField = value;
                    this.RaisePropertyChanged("DescrAttoGen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Edificialita
        {
            get
            {
                return this.EdificialitaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.EdificialitaField, value) != true))
                {
                    this.EdificialitaField = value;
                    this.RaisePropertyChanged("Edificialita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Entry
        {
            get
            {
                return this.EntryField;
            }
            set
            {
                if ((this.EntryField.Equals(value) != true))
                {
                    this.EntryField = value;
                    this.RaisePropertyChanged("Entry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Ettari
        {
            get
            {
                return this.EttariField;
            }
            set
            {
                if ((this.EttariField.Equals(value) != true))
                {
                    this.EttariField = value;
                    this.RaisePropertyChanged("Ettari");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExistDeduzioni
        {
            get
            {
                return this.ExistDeduzioniField;
            }
            set
            {
                if ((this.ExistDeduzioniField.Equals(value) != true))
                {
                    this.ExistDeduzioniField = value;
                    this.RaisePropertyChanged("ExistDeduzioni");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExistPorzioni
        {
            get
            {
                return this.ExistPorzioniField;
            }
            set
            {
                if ((this.ExistPorzioniField.Equals(value) != true))
                {
                    this.ExistPorzioniField = value;
                    this.RaisePropertyChanged("ExistPorzioni");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Foglio
        {
            get
            {
                return this.FoglioField;
            }
            set
            {
                if ((this.FoglioField.Equals(value) != true))
                {
                    this.FoglioField = value;
                    this.RaisePropertyChanged("Foglio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdImmobileCatasto
        {
            get
            {
                return this.IdImmobileCatastoField;
            }
            set
            {
                if ((this.IdImmobileCatastoField.Equals(value) != true))
                {
                    this.IdImmobileCatastoField = value;
                    this.RaisePropertyChanged("IdImmobileCatasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdMutFinale
        {
            get
            {
                return this.IdMutFinaleField;
            }
            set
            {
                if ((this.IdMutFinaleField.Equals(value) != true))
                {
                    this.IdMutFinaleField = value;
                    this.RaisePropertyChanged("IdMutFinale");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdMutIniziale
        {
            get
            {
                return this.IdMutInizialeField;
            }
            set
            {
                if ((this.IdMutInizialeField.Equals(value) != true))
                {
                    this.IdMutInizialeField = value;
                    this.RaisePropertyChanged("IdMutIniziale");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCalcReddito
        {
            get
            {
                return this.IsCalcRedditoField;
            }
            set
            {
                if ((this.IsCalcRedditoField.Equals(value) != true))
                {
                    this.IsCalcRedditoField = value;
                    this.RaisePropertyChanged("IsCalcReddito");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumNota
        {
            get
            {
                return this.NumNotaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NumNotaField, value) != true))
                {
                    this.NumNotaField = value;
                    this.RaisePropertyChanged("NumNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumNotaEnd
        {
            get
            {
                return this.NumNotaEndField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NumNotaEndField, value) != true))
                {
                    this.NumNotaEndField = value;
                    this.RaisePropertyChanged("NumNotaEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Numero
        {
            get
            {
                return this.NumeroField;
            }
            set
            {
                if ((this.NumeroField.Equals(value) != true))
                {
                    this.NumeroField = value;
                    this.RaisePropertyChanged("Numero");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Partita
        {
            get
            {
                return this.PartitaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PartitaField, value) != true))
                {
                    this.PartitaField = value;
                    this.RaisePropertyChanged("Partita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProgrNota
        {
            get
            {
                return this.ProgrNotaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ProgrNotaField, value) != true))
                {
                    this.ProgrNotaField = value;
                    this.RaisePropertyChanged("ProgrNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProgrNotaEnd
        {
            get
            {
                return this.ProgrNotaEndField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ProgrNotaEndField, value) != true))
                {
                    this.ProgrNotaEndField = value;
                    this.RaisePropertyChanged("ProgrNotaEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Progressivo
        {
            get
            {
                return this.ProgressivoField;
            }
            set
            {
                if ((this.ProgressivoField.Equals(value) != true))
                {
                    this.ProgressivoField = value;
                    this.RaisePropertyChanged("Progressivo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Qualita
        {
            get
            {
                return this.QualitaField;
            }
            set
            {
                if ((this.QualitaField.Equals(value) != true))
                {
                    this.QualitaField = value;
                    this.RaisePropertyChanged("Qualita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RedditoAgrarioLire
        {
            get
            {
                return this.RedditoAgrarioLireField;
            }
            set
            {
                if ((this.RedditoAgrarioLireField.Equals(value) != true))
                {
                    this.RedditoAgrarioLireField = value;
                    this.RaisePropertyChanged("RedditoAgrarioLire");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RedditoAgraririoEuro
        {
            get
            {
                return this.RedditoAgraririoEuroField;
            }
            set
            {
                if ((this.RedditoAgraririoEuroField.Equals(value) != true))
                {
                    this.RedditoAgraririoEuroField = value;
                    this.RaisePropertyChanged("RedditoAgraririoEuro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RedditoDomEuro
        {
            get
            {
                return this.RedditoDomEuroField;
            }
            set
            {
                if ((this.RedditoDomEuroField.Equals(value) != true))
                {
                    this.RedditoDomEuroField = value;
                    this.RaisePropertyChanged("RedditoDomEuro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double RedditoDomLire
        {
            get
            {
                return this.RedditoDomLireField;
            }
            set
            {
                if ((this.RedditoDomLireField.Equals(value) != true))
                {
                    this.RedditoDomLireField = value;
                    this.RaisePropertyChanged("RedditoDomLire");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Sezione
        {
            get
            {
                return this.SezioneField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SezioneField, value) != true))
                {
                    this.SezioneField = value;
                    this.RaisePropertyChanged("Sezione");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subalterno
        {
            get
            {
                return this.SubalternoField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SubalternoField, value) != true))
                {
                    this.SubalternoField = value;
                    this.RaisePropertyChanged("Subalterno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoImmobile
        {
            get
            {
                return this.TipoImmobileField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TipoImmobileField, value) != true))
                {
                    this.TipoImmobileField = value;
                    this.RaisePropertyChanged("TipoImmobile");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoNota
        {
            get
            {
                return this.TipoNotaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TipoNotaField, value) != true))
                {
                    this.TipoNotaField = value;
                    this.RaisePropertyChanged("TipoNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoNotaEnd
        {
            get
            {
                return this.TipoNotaEndField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TipoNotaEndField, value) != true))
                {
                    this.TipoNotaEndField = value;
                    this.RaisePropertyChanged("TipoNotaEnd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TipoRecord
        {
            get
            {
                return this.TipoRecordField;
            }
            set
            {
                if ((this.TipoRecordField.Equals(value) != true))
                {
                    this.TipoRecordField = value;
                    this.RaisePropertyChanged("TipoRecord");
                }
            }
        }
    }
}

#pragma warning restore CS1591
