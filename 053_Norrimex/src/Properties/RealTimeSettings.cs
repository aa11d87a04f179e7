// Le impostazioni della comunicazione seriale con la stazione totale (AnRTConfigDlg le scrive, AnComunicationDataMng le
// passa alla porta), salvate come le altre impostazioni dell'utente (Settings): i membri che il codice legge.
namespace Norrimex.Properties
{
    internal sealed partial class RealTimeSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static RealTimeSettings defaultInstance = ((RealTimeSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new RealTimeSettings())));

        public static RealTimeSettings Default
        {
            get { return defaultInstance; }
        }

        // Porta da cui arrivano le misure.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COM1")]
        public string g_csPortName
        {
            get { return ((string)(this["g_csPortName"])); }
            set { this["g_csPortName"] = value; }
        }

        // Porta su cui si scrivono le richieste allo strumento, se diversa da quella di lettura.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csPortNameWrite
        {
            get { return ((string)(this["g_csPortNameWrite"])); }
            set { this["g_csPortNameWrite"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        public int g_nBoundRate
        {
            get { return ((int)(this["g_nBoundRate"])); }
            set { this["g_nBoundRate"] = value; }
        }

        // Valore di AnStopBits.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int g_nStopBits
        {
            get { return ((int)(this["g_nStopBits"])); }
            set { this["g_nStopBits"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int g_nDataBits
        {
            get { return ((int)(this["g_nDataBits"])); }
            set { this["g_nDataBits"] = value; }
        }

        // Valore di AnParity.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int g_nParity
        {
            get { return ((int)(this["g_nParity"])); }
            set { this["g_nParity"] = value; }
        }
    }
}
