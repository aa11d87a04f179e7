/*
 * Bundles one settings object, one AiRESTManager built from it and two request groups. Each group
 * is created on first access, is given this client, and is reused afterwards.
 */
using AiApi.Api.Ai;
using AiApi.Api.Ai.InteractionChat;
using AiApi.Managers;
using log4net;

namespace AiApi
{
    public class AiApiClient
    {
        private AiRESTManager m_cRestManager;
        public AiApiClientSettings Settings { get; private set; }
        public AiRESTManager RestManager => m_cRestManager;

        public bool HasAccess;

        public AiApiClient(AiApiClientSettings cSettings = null)
        {
            // A passed settings object is shared, not copied, so later edits by the caller reach
            // the manager.
            if (cSettings == null)
            {
                cSettings = new AiApiClientSettings();
            }
            Settings = cSettings;
            m_cRestManager = new AiRESTManager(Settings);
        }

        public AiApiClient(bool? bDebugMode = null, ILog cLogger = null)
        {
            // Settings is still null at this point, so this constructor always starts from
            // defaults and overrides only what was supplied.
            if (Settings == null)
            {
                Settings = new AiApiClientSettings();
            }

            if (bDebugMode.HasValue)
            {
                Settings.DebugMode = bDebugMode.Value;
            }
            if (cLogger != null)
            {
                Settings.Logger = cLogger;
            }
            m_cRestManager = new AiRESTManager(Settings);
        }

        /// <summary>
        /// Expires the stored cookies except the NID one and clears HasAccess.
        /// </summary>
        public void Close()
        {
            m_cRestManager?.ClearCookies();
            HasAccess = false;
        }

        private AiApiRequests m_cAi;
        public AiApiRequests Ai { get { if (m_cAi == null) { m_cAi = new AiApiRequests(this); } return m_cAi; } }

        private AiInteractionChatApiRequests m_cInteractionChat;
        public AiInteractionChatApiRequests AiInteractionChat { get { if (m_cInteractionChat == null) { m_cInteractionChat = new AiInteractionChatApiRequests(this); } return m_cInteractionChat; } }
    }
}
