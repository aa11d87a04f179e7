/*
 * Entry point that holds one ApiClientSettings, builds a single RESTManager from it, and hands
 * itself to a set of request groups (RentaRo, MPAttachmentWeb, MPCrmWeb and others), each created
 * on first use. Through the client, every group reaches the same manager and the same settings.
 * Either constructor fills Settings before creating the manager, so RestManager is set from
 * construction on. Callers set HasAccess and Visitor as plain public state. Close asks the manager
 * to clear its cookies and resets both values, while the manager and any request groups already
 * created are kept.
 */
using log4net;
using WelraTor.Api.Api.RentaRo;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;

namespace WelraTor.Api
{
    public class ApiClient
    {
        /// <summary>
        /// Created once per client in the constructor and never replaced; every request group
        /// reaches it through RestManager.
        /// </summary>
        private RESTManager m_cRestManager;
        
        #region Variabili HttpClient
        public bool HasAccess;
        #endregion
        #region Properties
        public ApiClientSettings Settings { get; private set; }
        public RESTManager RestManager
        {
            get { return m_cRestManager; }
        }

        //serve per verificare se l'utente connesso ha accesso al servizio utilizzato
        public MPVisitorRestModel Visitor { get; set; }
        #endregion
        /// <summary>
        /// A null argument is replaced with a default ApiClientSettings, so Settings is never null
        /// afterwards and the manager is always built from a real settings object.
        /// </summary>
        public ApiClient(ApiClientSettings cSettings = null)
        {
            if(cSettings == null)
            {
                cSettings = new ApiClientSettings();
            }
            Settings = cSettings;

            m_cRestManager = new RESTManager(Settings);
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="csJwtToken"></param>
        /// <param name="cLogger"></param>
        /// <param name="bDebugMode"></param>
        public ApiClient(string csJwtToken, bool? bDebugMode = null, ILog cLogger = null)
        {
            // On a new instance Settings is still null here, so this branch always runs and
            // creates fresh default settings before the token, debug flag and logger are applied.
            if(Settings == null)
            {
                Settings = new ApiClientSettings();
            }

            Settings.JwtToken = csJwtToken;

            // Null arguments leave the defaults from ApiClientSettings in place, e.g. DebugMode
            // stays false and Logger stays null.
            if (bDebugMode != null)
            {
                Settings.DebugMode = bDebugMode.Value;
            }
            if (cLogger != null)
            {
                Settings.Logger = cLogger;
            }

            m_cRestManager = new RESTManager(Settings);
        }

        /// <summary>
        /// Chiusura veloce del client API, cancella la visitor e pulisce la sessione
        /// </summary>
        public void Close()
        {
            // Only session state is reset; the manager and any request groups already created stay
            // cached on this client.
            m_cRestManager.ClearCookies();
            this.HasAccess = false;
            this.Visitor = null;
        }

        #region Properties

        ApiRequests m_cRentaRo;
        public ApiRequests RentaRo
        {
            get
            {
                // Created on first access with this client and cached, so later reads return the
                // same instance; the groups below follow the same pattern.
                if (m_cRentaRo == null) { m_cRentaRo = new ApiRequests(this); }
                return m_cRentaRo;
            }
        }

        Api.MPAttachmentWeb.ApiRequests m_cMPAttachmentWeb;
        public Api.MPAttachmentWeb.ApiRequests MPAttachmentWeb
        {
            get
            {
                if (m_cMPAttachmentWeb == null) { m_cMPAttachmentWeb = new Api.MPAttachmentWeb.ApiRequests(this); }
                return m_cMPAttachmentWeb;
            }
        }

        Api.MPCrmWeb.ApiRequests m_cMPCrmWeb;
        public Api.MPCrmWeb.ApiRequests MPCrmWeb
        {
            get
            {
                if (m_cMPCrmWeb == null) { m_cMPCrmWeb = new Api.MPCrmWeb.ApiRequests(this); }
                return m_cMPCrmWeb;
            }
        }

        Api.MPLicenseWeb.ApiRequests m_cMPLicenseWeb;
        public Api.MPLicenseWeb.ApiRequests MPLicenseWeb
        {
            get
            {
                if (m_cMPLicenseWeb == null) { m_cMPLicenseWeb = new Api.MPLicenseWeb.ApiRequests(this); }
                return m_cMPLicenseWeb;
            }
        }

        Api.MPPersonWeb.ApiRequests m_cMPPersonWeb;
        public Api.MPPersonWeb.ApiRequests MPPersonWeb
        {
            get
            {
                if (m_cMPPersonWeb == null) { m_cMPPersonWeb = new Api.MPPersonWeb.ApiRequests(this); }
                return m_cMPPersonWeb;
            }
        }

        Api.MPProDocWeb.ApiRequests m_cMPProDocWeb;
        public Api.MPProDocWeb.ApiRequests MPProDocWeb
        {
            get
            {
                if (m_cMPProDocWeb == null) { m_cMPProDocWeb = new Api.MPProDocWeb.ApiRequests(this); }
                return m_cMPProDocWeb;
            }
        }

        Api.MPProjectWeb.ApiRequests m_cMPProjectWeb;
        public Api.MPProjectWeb.ApiRequests MPProjectWeb
        {
            get
            {
                if (m_cMPProjectWeb == null) { m_cMPProjectWeb = new Api.MPProjectWeb.ApiRequests(this); }
                return m_cMPProjectWeb;
            }
        }

        #endregion
    }
}
