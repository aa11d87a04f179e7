using System.Configuration;

namespace ZenriTra.Properties
{
    // Impostazioni utente del plug-in (i valori predefiniti del progetto originale sono andati persi:
    // qui sono quelli piu' semplici, salvati e riletti con Save/Reload dal provider standard)
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PropBlockFolder
        {
            get { return (string)this["PropBlockFolder"]; }
            set { this["PropBlockFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_CutMaxZ
        {
            get { return (decimal)this["g_CutMaxZ"]; }
            set { this["g_CutMaxZ"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_CutMinZ
        {
            get { return (decimal)this["g_CutMinZ"]; }
            set { this["g_CutMinZ"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_GlbFolder
        {
            get { return (string)this["g_GlbFolder"]; }
            set { this["g_GlbFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_GooglePlugin
        {
            get { return (bool)this["g_GooglePlugin"]; }
            set { this["g_GooglePlugin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int g_NodeClassLimi
        {
            get { return (int)this["g_NodeClassLimi"]; }
            set { this["g_NodeClassLimi"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_PipeSize
        {
            get { return (double)this["g_PipeSize"]; }
            set { this["g_PipeSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_RailHMinZ
        {
            get { return (double)this["g_RailHMinZ"]; }
            set { this["g_RailHMinZ"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_ReportErrori
        {
            get { return (bool)this["g_ReportErrori"]; }
            set { this["g_ReportErrori"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int g_SimplyCloud
        {
            get { return (int)this["g_SimplyCloud"]; }
            set { this["g_SimplyCloud"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_SpanSecX
        {
            get { return (double)this["g_SpanSecX"]; }
            set { this["g_SpanSecX"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_SpanSecY
        {
            get { return (double)this["g_SpanSecY"]; }
            set { this["g_SpanSecY"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("SOLID")]
        public string g_TrattAree
        {
            get { return (string)this["g_TrattAree"]; }
            set { this["g_TrattAree"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_TrattAreeScale
        {
            get { return (decimal)this["g_TrattAreeScale"]; }
            set { this["g_TrattAreeScale"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_apprAree
        {
            get { return (decimal)this["g_apprAree"]; }
            set { this["g_apprAree"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_apprPolyProj
        {
            get { return (decimal)this["g_apprPolyProj"]; }
            set { this["g_apprPolyProj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_appr_QuoteProj
        {
            get { return (decimal)this["g_appr_QuoteProj"]; }
            set { this["g_appr_QuoteProj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bCreatePolyFace
        {
            get { return (bool)this["g_bCreatePolyFace"]; }
            set { this["g_bCreatePolyFace"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bFormatoArrot
        {
            get { return (bool)this["g_bFormatoArrot"]; }
            set { this["g_bFormatoArrot"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaDistEttometriche
        {
            get { return (bool)this["g_bProfileViewFincaDistEttometriche"]; }
            set { this["g_bProfileViewFincaDistEttometriche"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaDistParz
        {
            get { return (bool)this["g_bProfileViewFincaDistParz"]; }
            set { this["g_bProfileViewFincaDistParz"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaDistProgr
        {
            get { return (bool)this["g_bProfileViewFincaDistProgr"]; }
            set { this["g_bProfileViewFincaDistProgr"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaDistProgrProg
        {
            get { return (bool)this["g_bProfileViewFincaDistProgrProg"]; }
            set { this["g_bProfileViewFincaDistProgrProg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaDistanzeIncl
        {
            get { return (bool)this["g_bProfileViewFincaDistanzeIncl"]; }
            set { this["g_bProfileViewFincaDistanzeIncl"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPendenze
        {
            get { return (bool)this["g_bProfileViewFincaPendenze"]; }
            set { this["g_bProfileViewFincaPendenze"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPendenzeGradProg
        {
            get { return (bool)this["g_bProfileViewFincaPendenzeGradProg"]; }
            set { this["g_bProfileViewFincaPendenzeGradProg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPendenzeGradi
        {
            get { return (bool)this["g_bProfileViewFincaPendenzeGradi"]; }
            set { this["g_bProfileViewFincaPendenzeGradi"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPendenzeProg
        {
            get { return (bool)this["g_bProfileViewFincaPendenzeProg"]; }
            set { this["g_bProfileViewFincaPendenzeProg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPicchetti
        {
            get { return (bool)this["g_bProfileViewFincaPicchetti"]; }
            set { this["g_bProfileViewFincaPicchetti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPicchettiProg
        {
            get { return (bool)this["g_bProfileViewFincaPicchettiProg"]; }
            set { this["g_bProfileViewFincaPicchettiProg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaPunti
        {
            get { return (bool)this["g_bProfileViewFincaPunti"]; }
            set { this["g_bProfileViewFincaPunti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaQuoteProg
        {
            get { return (bool)this["g_bProfileViewFincaQuoteProg"]; }
            set { this["g_bProfileViewFincaQuoteProg"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfileViewFincaQuoteTerreno
        {
            get { return (bool)this["g_bProfileViewFincaQuoteTerreno"]; }
            set { this["g_bProfileViewFincaQuoteTerreno"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloCampiona
        {
            get { return (bool)this["g_bProfiloCampiona"]; }
            set { this["g_bProfiloCampiona"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloDrawPicchPlan
        {
            get { return (bool)this["g_bProfiloDrawPicchPlan"]; }
            set { this["g_bProfiloDrawPicchPlan"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloDrawPicchProj
        {
            get { return (bool)this["g_bProfiloDrawPicchProj"]; }
            set { this["g_bProfiloDrawPicchProj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloDrawVertexPlan
        {
            get { return (bool)this["g_bProfiloDrawVertexPlan"]; }
            set { this["g_bProfiloDrawVertexPlan"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloEnel
        {
            get { return (bool)this["g_bProfiloEnel"]; }
            set { this["g_bProfiloEnel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bProfiloNumPicchetti
        {
            get { return (bool)this["g_bProfiloNumPicchetti"]; }
            set { this["g_bProfiloNumPicchetti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bUSE_LEADER
        {
            get { return (bool)this["g_bUSE_LEADER"]; }
            set { this["g_bUSE_LEADER"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bUseDebug
        {
            get { return (bool)this["g_bUseDebug"]; }
            set { this["g_bUseDebug"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool g_bUseElevationGoogleService
        {
            get { return (bool)this["g_bUseElevationGoogleService"]; }
            set { this["g_bUseElevationGoogleService"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_cInfraProColorPalette
        {
            get { return (string)this["g_cInfraProColorPalette"]; }
            set { this["g_cInfraProColorPalette"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_cInfraProLeaderSize
        {
            get { return (double)this["g_cInfraProLeaderSize"]; }
            set { this["g_cInfraProLeaderSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_cInfraProTextHeight
        {
            get { return (double)this["g_cInfraProTextHeight"]; }
            set { this["g_cInfraProTextHeight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_cLastFlightDate
        {
            get { return (string)this["g_cLastFlightDate"]; }
            set { this["g_cLastFlightDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csAltezze
        {
            get { return (string)this["g_csAltezze"]; }
            set { this["g_csAltezze"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csAreaRpt
        {
            get { return (string)this["g_csAreaRpt"]; }
            set { this["g_csAreaRpt"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csAreaSt
        {
            get { return (string)this["g_csAreaSt"]; }
            set { this["g_csAreaSt"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string g_csArrotIngombri
        {
            get { return (string)this["g_csArrotIngombri"]; }
            set { this["g_csArrotIngombri"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("it-IT")]
        public string g_csCurrentCulture
        {
            get { return (string)this["g_csCurrentCulture"]; }
            set { this["g_csCurrentCulture"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csDJI_CAM
        {
            get { return (string)this["g_csDJI_CAM"]; }
            set { this["g_csDJI_CAM"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csDiffQuota
        {
            get { return (string)this["g_csDiffQuota"]; }
            set { this["g_csDiffQuota"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csDistParz
        {
            get { return (string)this["g_csDistParz"]; }
            set { this["g_csDistParz"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csDistProgr
        {
            get { return (string)this["g_csDistProgr"]; }
            set { this["g_csDistProgr"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csDistProgrP
        {
            get { return (string)this["g_csDistProgrP"]; }
            set { this["g_csDistProgrP"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFileMapLidar
        {
            get { return (string)this["g_csFileMapLidar"]; }
            set { this["g_csFileMapLidar"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFolderComuni
        {
            get { return (string)this["g_csFolderComuni"]; }
            set { this["g_csFolderComuni"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFolderLidar
        {
            get { return (string)this["g_csFolderLidar"]; }
            set { this["g_csFolderLidar"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFormatoFile
        {
            get { return (string)this["g_csFormatoFile"]; }
            set { this["g_csFormatoFile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFormatoInputColonne
        {
            get { return (string)this["g_csFormatoInputColonne"]; }
            set { this["g_csFormatoInputColonne"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csFormatoInputExt
        {
            get { return (string)this["g_csFormatoInputExt"]; }
            set { this["g_csFormatoInputExt"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(",")]
        public string g_csFormatoInputSep
        {
            get { return (string)this["g_csFormatoInputSep"]; }
            set { this["g_csFormatoInputSep"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csGoogleKey
        {
            get { return (string)this["g_csGoogleKey"]; }
            set { this["g_csGoogleKey"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csGruppoCodici
        {
            get { return (string)this["g_csGruppoCodici"]; }
            set { this["g_csGruppoCodici"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csInfraProReportLanguage
        {
            get { return (string)this["g_csInfraProReportLanguage"]; }
            set { this["g_csInfraProReportLanguage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csLastFlightCode
        {
            get { return (string)this["g_csLastFlightCode"]; }
            set { this["g_csLastFlightCode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csLastImplantCode
        {
            get { return (string)this["g_csLastImplantCode"]; }
            set { this["g_csLastImplantCode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csLayerTavoleLidar
        {
            get { return (string)this["g_csLayerTavoleLidar"]; }
            set { this["g_csLayerTavoleLidar"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csLayerTestiTavoleLidar
        {
            get { return (string)this["g_csLayerTestiTavoleLidar"]; }
            set { this["g_csLayerTestiTavoleLidar"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csLunghezze
        {
            get { return (string)this["g_csLunghezze"]; }
            set { this["g_csLunghezze"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csMatterSalesUrl
        {
            get { return (string)this["g_csMatterSalesUrl"]; }
            set { this["g_csMatterSalesUrl"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPicchetti
        {
            get { return (string)this["g_csPicchetti"]; }
            set { this["g_csPicchetti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPointCloudCacheSize
        {
            get { return (string)this["g_csPointCloudCacheSize"]; }
            set { this["g_csPointCloudCacheSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPointsReportFooterRow1
        {
            get { return (string)this["g_csPointsReportFooterRow1"]; }
            set { this["g_csPointsReportFooterRow1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPointsReportFooterRow2
        {
            get { return (string)this["g_csPointsReportFooterRow2"]; }
            set { this["g_csPointsReportFooterRow2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPrefixPoints
        {
            get { return (string)this["g_csPrefixPoints"]; }
            set { this["g_csPrefixPoints"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csProfileFincheNuove
        {
            get { return (string)this["g_csProfileFincheNuove"]; }
            set { this["g_csProfileFincheNuove"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csPunti
        {
            get { return (string)this["g_csPunti"]; }
            set { this["g_csPunti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csQuoteP
        {
            get { return (string)this["g_csQuoteP"]; }
            set { this["g_csQuoteP"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csQuoteT
        {
            get { return (string)this["g_csQuoteT"]; }
            set { this["g_csQuoteT"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string g_csUnitIsoband
        {
            get { return (string)this["g_csUnitIsoband"]; }
            set { this["g_csUnitIsoband"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("12.5")]
        public decimal g_dAltezzaFinche
        {
            get { return (decimal)this["g_dAltezzaFinche"]; }
            set { this["g_dAltezzaFinche"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1.4")]
        public decimal g_dAltezzaTesto
        {
            get { return (decimal)this["g_dAltezzaTesto"]; }
            set { this["g_dAltezzaTesto"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_dDistMinFinche
        {
            get { return (decimal)this["g_dDistMinFinche"]; }
            set { this["g_dDistMinFinche"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_dFincDistance
        {
            get { return (decimal)this["g_dFincDistance"]; }
            set { this["g_dFincDistance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.25")]
        public decimal g_dFramerMinPanelWidth
        {
            get { return (decimal)this["g_dFramerMinPanelWidth"]; }
            set { this["g_dFramerMinPanelWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1.2")]
        public decimal g_dFramerPanelWidth
        {
            get { return (decimal)this["g_dFramerPanelWidth"]; }
            set { this["g_dFramerPanelWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.6")]
        public decimal g_dFramerSubPanelWidth
        {
            get { return (decimal)this["g_dFramerSubPanelWidth"]; }
            set { this["g_dFramerSubPanelWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("20")]
        public decimal g_dIntCampionatura
        {
            get { return (decimal)this["g_dIntCampionatura"]; }
            set { this["g_dIntCampionatura"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public decimal g_dMaxDistPrj
        {
            get { return (decimal)this["g_dMaxDistPrj"]; }
            set { this["g_dMaxDistPrj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_dMtpElev
        {
            get { return (double)this["g_dMtpElev"]; }
            set { this["g_dMtpElev"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("12.5")]
        public decimal g_dProfiloHFinche
        {
            get { return (decimal)this["g_dProfiloHFinche"]; }
            set { this["g_dProfiloHFinche"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.7")]
        public decimal g_dProfiloHPicchetti
        {
            get { return (decimal)this["g_dProfiloHPicchetti"]; }
            set { this["g_dProfiloHPicchetti"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1.4")]
        public decimal g_dProfiloHTesto
        {
            get { return (decimal)this["g_dProfiloHTesto"]; }
            set { this["g_dProfiloHTesto"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("25")]
        public decimal g_dProfiloLenghtTitleFinche
        {
            get { return (decimal)this["g_dProfiloLenghtTitleFinche"]; }
            set { this["g_dProfiloLenghtTitleFinche"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1000")]
        public decimal g_dProfiloScalaX
        {
            get { return (decimal)this["g_dProfiloScalaX"]; }
            set { this["g_dProfiloScalaX"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1000")]
        public decimal g_dProfiloScalaY
        {
            get { return (decimal)this["g_dProfiloScalaY"]; }
            set { this["g_dProfiloScalaY"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public decimal g_dRadius
        {
            get { return (decimal)this["g_dRadius"]; }
            set { this["g_dRadius"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_dSamplingRating
        {
            get { return (decimal)this["g_dSamplingRating"]; }
            set { this["g_dSamplingRating"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("500")]
        public decimal g_dScalaX
        {
            get { return (decimal)this["g_dScalaX"]; }
            set { this["g_dScalaX"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("500")]
        public decimal g_dScalaY
        {
            get { return (decimal)this["g_dScalaY"]; }
            set { this["g_dScalaY"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_dSizeTextPrj
        {
            get { return (decimal)this["g_dSizeTextPrj"]; }
            set { this["g_dSizeTextPrj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public byte g_dTransparency
        {
            get { return (byte)this["g_dTransparency"]; }
            set { this["g_dTransparency"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_diffQuoteProj
        {
            get { return (decimal)this["g_diffQuoteProj"]; }
            set { this["g_diffQuoteProj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public int g_distPendenze
        {
            get { return (int)this["g_distPendenze"]; }
            set { this["g_distPendenze"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public int g_nCloudPointSample
        {
            get { return (int)this["g_nCloudPointSample"]; }
            set { this["g_nCloudPointSample"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_nDistQuotaProj
        {
            get { return (decimal)this["g_nDistQuotaProj"]; }
            set { this["g_nDistQuotaProj"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int g_nFormatoCifre
        {
            get { return (int)this["g_nFormatoCifre"]; }
            set { this["g_nFormatoCifre"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int g_nNumCifre
        {
            get { return (int)this["g_nNumCifre"]; }
            set { this["g_nNumCifre"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int g_nPNY_Y
        {
            get { return (int)this["g_nPNY_Y"]; }
            set { this["g_nPNY_Y"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double g_nTextHeightProgressive
        {
            get { return (double)this["g_nTextHeightProgressive"]; }
            set { this["g_nTextHeightProgressive"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal g_offsetAree
        {
            get { return (decimal)this["g_offsetAree"]; }
            set { this["g_offsetAree"] = value; }
        }
    }
}
