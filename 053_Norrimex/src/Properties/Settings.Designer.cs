// Properties/Settings of Norrimex (the Settings.Designer.cs was not in the repository): the members the code reads,
// with plain defaults (layer names from the setting names).
namespace Norrimex.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public string AdattaRadius
        {
            get { return ((string)(this["AdattaRadius"])); }
            set { this["AdattaRadius"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Caposaldo
        {
            get { return ((string)(this["Caposaldo"])); }
            set { this["Caposaldo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public short FabbrColorIndex
        {
            get { return ((short)(this["FabbrColorIndex"])); }
            set { this["FabbrColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GoogleApiKey
        {
            get { return ((string)(this["GoogleApiKey"])); }
            set { this["GoogleApiKey"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double HeightTestiEstratto
        {
            get { return ((double)(this["HeightTestiEstratto"])); }
            set { this["HeightTestiEstratto"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.2")]
        public double HeightTestiPF
        {
            get { return ((double)(this["HeightTestiPF"])); }
            set { this["HeightTestiPF"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public double HeightTestiPunti
        {
            get { return ((double)(this["HeightTestiPunti"])); }
            set { this["HeightTestiPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public double HeightTestiQuote
        {
            get { return ((double)(this["HeightTestiQuote"])); }
            set { this["HeightTestiQuote"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.2")]
        public double HeightTestiStazioni
        {
            get { return ((double)(this["HeightTestiStazioni"])); }
            set { this["HeightTestiStazioni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsDislivello
        {
            get { return ((bool)(this["IsDislivello"])); }
            set { this["IsDislivello"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsElabPianoQ
        {
            get { return ((bool)(this["IsElabPianoQ"])); }
            set { this["IsElabPianoQ"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsMatrCovZero
        {
            get { return ((bool)(this["IsMatrCovZero"])); }
            set { this["IsMatrCovZero"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsfabbricatoDivide
        {
            get { return ((bool)(this["IsfabbricatoDivide"])); }
            set { this["IsfabbricatoDivide"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public short LayerCATAutoallestitoColorIndex
        {
            get { return ((short)(this["LayerCATAutoallestitoColorIndex"])); }
            set { this["LayerCATAutoallestitoColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public short LayerCATAutoallestitoFabbrColorIndex
        {
            get { return ((short)(this["LayerCATAutoallestitoFabbrColorIndex"])); }
            set { this["LayerCATAutoallestitoFabbrColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_FABBRICATI")]
        public string LayerCATAutoallestitoFabbricati
        {
            get { return ((string)(this["LayerCATAutoallestitoFabbricati"])); }
            set { this["LayerCATAutoallestitoFabbricati"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_LABEL")]
        public string LayerCATAutoallestitoLabel
        {
            get { return ((string)(this["LayerCATAutoallestitoLabel"])); }
            set { this["LayerCATAutoallestitoLabel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_LINEE")]
        public string LayerCATAutoallestitoLinee
        {
            get { return ((string)(this["LayerCATAutoallestitoLinee"])); }
            set { this["LayerCATAutoallestitoLinee"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_PARTICELLE")]
        public string LayerCATAutoallestitoParticelle
        {
            get { return ((string)(this["LayerCATAutoallestitoParticelle"])); }
            set { this["LayerCATAutoallestitoParticelle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_PUNTI")]
        public string LayerCATAutoallestitoPunti
        {
            get { return ((string)(this["LayerCATAutoallestitoPunti"])); }
            set { this["LayerCATAutoallestitoPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_RASTER")]
        public string LayerCATAutoallestitoRaster
        {
            get { return ((string)(this["LayerCATAutoallestitoRaster"])); }
            set { this["LayerCATAutoallestitoRaster"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_TESTI")]
        public string LayerCATAutoallestitoTesti
        {
            get { return ((string)(this["LayerCATAutoallestitoTesti"])); }
            set { this["LayerCATAutoallestitoTesti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_PROPOSTA")]
        public string LayerCATProposta
        {
            get { return ((string)(this["LayerCATProposta"])); }
            set { this["LayerCATProposta"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerCATPropostaColorIndex
        {
            get { return ((short)(this["LayerCATPropostaColorIndex"])); }
            set { this["LayerCATPropostaColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CAT_PROPOSTA_PUNTI")]
        public string LayerCATPropostaPunti
        {
            get { return ((string)(this["LayerCATPropostaPunti"])); }
            set { this["LayerCATPropostaPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CERCHI_PUNTI")]
        public string LayerCerchiPunti
        {
            get { return ((string)(this["LayerCerchiPunti"])); }
            set { this["LayerCerchiPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public short LayerCerchiPuntiColorIndex
        {
            get { return ((short)(this["LayerCerchiPuntiColorIndex"])); }
            set { this["LayerCerchiPuntiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CERCHI_STAZIONI")]
        public string LayerCerchiStazioni
        {
            get { return ((string)(this["LayerCerchiStazioni"])); }
            set { this["LayerCerchiStazioni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerCerchiStazioniColorIndex
        {
            get { return ((short)(this["LayerCerchiStazioniColorIndex"])); }
            set { this["LayerCerchiStazioniColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CODICI")]
        public string LayerCodici
        {
            get { return ((string)(this["LayerCodici"])); }
            set { this["LayerCodici"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public short LayerCodiciColorIndex
        {
            get { return ((short)(this["LayerCodiciColorIndex"])); }
            set { this["LayerCodiciColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public short LayerCollFiducialiColorIndex
        {
            get { return ((short)(this["LayerCollFiducialiColorIndex"])); }
            set { this["LayerCollFiducialiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COMMENTI")]
        public string LayerCommenti
        {
            get { return ((string)(this["LayerCommenti"])); }
            set { this["LayerCommenti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public short LayerCommentiColorIndex
        {
            get { return ((short)(this["LayerCommentiColorIndex"])); }
            set { this["LayerCommentiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PIANO_QUOTATO")]
        public string LayerPianoQuotato
        {
            get { return ((string)(this["LayerPianoQuotato"])); }
            set { this["LayerPianoQuotato"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public short LayerPianoQuotatoColorIndex
        {
            get { return ((short)(this["LayerPianoQuotatoColorIndex"])); }
            set { this["LayerPianoQuotatoColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONALI")]
        public string LayerPoligonali
        {
            get { return ((string)(this["LayerPoligonali"])); }
            set { this["LayerPoligonali"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public short LayerPoligonaliColorIndex
        {
            get { return ((short)(this["LayerPoligonaliColorIndex"])); }
            set { this["LayerPoligonaliColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONI")]
        public string LayerPoligoni
        {
            get { return ((string)(this["LayerPoligoni"])); }
            set { this["LayerPoligoni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public short LayerPoligoniColorIndex
        {
            get { return ((short)(this["LayerPoligoniColorIndex"])); }
            set { this["LayerPoligoniColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONI_TRATT")]
        public string LayerPoligoniTratt
        {
            get { return ((string)(this["LayerPoligoniTratt"])); }
            set { this["LayerPoligoniTratt"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public short LayerPoligoniTrattColorIndex
        {
            get { return ((short)(this["LayerPoligoniTrattColorIndex"])); }
            set { this["LayerPoligoniTrattColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PUNTI")]
        public string LayerPunti
        {
            get { return ((string)(this["LayerPunti"])); }
            set { this["LayerPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public short LayerPuntiColorIndex
        {
            get { return ((short)(this["LayerPuntiColorIndex"])); }
            set { this["LayerPuntiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_FIDUCIALI")]
        public string LayerRILFiduciali
        {
            get { return ((string)(this["LayerRILFiduciali"])); }
            set { this["LayerRILFiduciali"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public short LayerRILFiducialiColorIndex
        {
            get { return ((short)(this["LayerRILFiducialiColorIndex"])); }
            set { this["LayerRILFiducialiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_RETE_RILIEVO")]
        public string LayerRILReteRilievo
        {
            get { return ((string)(this["LayerRILReteRilievo"])); }
            set { this["LayerRILReteRilievo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_TRIANGOLI_PF")]
        public string LayerRILTriangoliPF
        {
            get { return ((string)(this["LayerRILTriangoliPF"])); }
            set { this["LayerRILTriangoliPF"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public short LayerRILTriangoliPFColorIndex
        {
            get { return ((short)(this["LayerRILTriangoliPFColorIndex"])); }
            set { this["LayerRILTriangoliPFColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public short LayerReteRilievoColorIndex
        {
            get { return ((short)(this["LayerReteRilievoColorIndex"])); }
            set { this["LayerReteRilievoColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("STAZIONI")]
        public string LayerStazioni
        {
            get { return ((string)(this["LayerStazioni"])); }
            set { this["LayerStazioni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerStazioniColorIndex
        {
            get { return ((short)(this["LayerStazioniColorIndex"])); }
            set { this["LayerStazioniColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TESTI_PUNTI")]
        public string LayerTestiPunti
        {
            get { return ((string)(this["LayerTestiPunti"])); }
            set { this["LayerTestiPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public short LayerTestiPuntiColorIndex
        {
            get { return ((short)(this["LayerTestiPuntiColorIndex"])); }
            set { this["LayerTestiPuntiColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TESTI_STAZIONI")]
        public string LayerTestiStazioni
        {
            get { return ((string)(this["LayerTestiStazioni"])); }
            set { this["LayerTestiStazioni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerTestiStazioniColorIndex
        {
            get { return ((short)(this["LayerTestiStazioniColorIndex"])); }
            set { this["LayerTestiStazioniColorIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LinkPageSIT
        {
            get { return ((string)(this["LinkPageSIT"])); }
            set { this["LinkPageSIT"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\PREGEO")]
        public string PathPregeo
        {
            get { return ((string)(this["PathPregeo"])); }
            set { this["PathPregeo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PregeoProvincia
        {
            get { return ((string)(this["PregeoProvincia"])); }
            set { this["PregeoProvincia"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double QuotaCaposaldo
        {
            get { return ((double)(this["QuotaCaposaldo"])); }
            set { this["QuotaCaposaldo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.2")]
        public double RadiusCerchiPF
        {
            get { return ((double)(this["RadiusCerchiPF"])); }
            set { this["RadiusCerchiPF"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public double RadiusCerchiPunti
        {
            get { return ((double)(this["RadiusCerchiPunti"])); }
            set { this["RadiusCerchiPunti"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.2")]
        public double RadiusCerchiStazioni
        {
            get { return ((double)(this["RadiusCerchiStazioni"])); }
            set { this["RadiusCerchiStazioni"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RototraslaFiduciali
        {
            get { return ((bool)(this["RototraslaFiduciali"])); }
            set { this["RototraslaFiduciali"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double ScaleCodici
        {
            get { return ((double)(this["ScaleCodici"])); }
            set { this["ScaleCodici"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ViewIntro
        {
            get { return ((bool)(this["ViewIntro"])); }
            set { this["ViewIntro"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NXYZ")]
        public string Wgs84Columns
        {
            get { return ((string)(this["Wgs84Columns"])); }
            set { this["Wgs84Columns"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Wgs84FusoGB
        {
            get { return ((int)(this["Wgs84FusoGB"])); }
            set { this["Wgs84FusoGB"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32")]
        public int Wgs84FusoUTM
        {
            get { return ((int)(this["Wgs84FusoUTM"])); }
            set { this["Wgs84FusoUTM"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(";")]
        public string Wgs84Separator
        {
            get { return ((string)(this["Wgs84Separator"])); }
            set { this["Wgs84Separator"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Wgs84SostGradi
        {
            get { return ((string)(this["Wgs84SostGradi"])); }
            set { this["Wgs84SostGradi"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double ZoomParticelle
        {
            get { return ((double)(this["ZoomParticelle"])); }
            set { this["ZoomParticelle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("it-IT")]
        public string g_csCurrentCulture
        {
            get { return ((string)(this["g_csCurrentCulture"])); }
            set { this["g_csCurrentCulture"] = value; }
        }
    }
}
