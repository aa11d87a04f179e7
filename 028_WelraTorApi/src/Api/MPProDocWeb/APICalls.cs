/*
 * Builds the relative request paths for the AI chat session and chat endpoints, and wraps them in
 * typed async calls. ApiRequests sends each path through the RestManager of the ApiClient it was
 * given. Delete and Agent use GET, while Init and SaveDataSet post JSON. When the reply's Status
 * is OK, the matching node of the reply JSON ("Chat" or "Message") is converted into the typed
 * property of ChatResult or ChatMessageResult; otherwise the result is handed back as it came.
 * Exceptions raised inside these methods are caught and returned as a result with Error status
 * rather than thrown.
 */
using WelraTor.Api.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Utility.Status;

namespace WelraTor.Api.Api.MPProDocWeb
{
    /// <summary>
    /// MPProDocWeb API calls
    /// </summary>
    public class APICalls
    {
        /// <summary>
        /// Area name
        /// </summary>
        private const string AreaName = "MPProDocWeb";

        /// <summary>
        /// Session controller name
        /// </summary>
        private const string SessionController = "AiSessionChat";

        /// <summary>
        /// Chat controller name
        /// </summary>
        private const string ChatController = "Chat";

        /// <summary>
        /// The Url to init a AI chat session
        /// </summary>
        public const string SESSION_CHAT_INIT = $"{AreaName}/{SessionController}/Init";

        /// <summary>
        /// Save dataset
        /// </summary>
        public const string SESSION_CHAT_SAVE_DATA_SET = $"{AreaName}/{SessionController}/SaveDataSet";

        /// <summary>
        /// Interactive agent chat
        /// </summary>
        public const string SESSION_CHAT_AGENT = $"{AreaName}/{SessionController}/Agent";

        /// <summary>
        /// Delete chat
        /// </summary>
        private const string CHAT_DELETE = $"{AreaName}/{ChatController}/Delete";

        /// <summary>
        /// Delete chat
        /// </summary>
        /// <param name="nChatOid"></param>
        /// <returns></returns>
        public static string DeleteChat(int nChatOid)
        {
            // Puts the chat id into the query string of the delete path. For example, nChatOid 42
            // gives MPProDocWeb/Chat/Delete?nChatOid=42.
            return $"{CHAT_DELETE}?nChatOid={nChatOid}";
        }

        /// <summary>
        /// Get interactive agent chat for a session
        /// </summary>
        /// <param name="csChatIdentifier"></param>
        /// <returns></returns>
        public static string InteractiveChatAgent(string csChatIdentifier)
        {
            // Builds the same path as SESSION_CHAT_AGENT with the identifier as the
            // nChatIdentifier query value. For example, "abc" gives
            // MPProDocWeb/AiSessionChat/Agent?nChatIdentifier=abc, with the identifier inserted
            // exactly as passed.
            return $"{AreaName}/{SessionController}/Agent?nChatIdentifier={csChatIdentifier}";
        }
    }

    /// <summary>
    /// Api requests
    /// </summary>
    public class ApiRequests
    {
        #region Members

        /// <summary>
        /// The associated api client
        /// </summary>
        private ApiClient m_cApiClient;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cApiClient">Api client</param>
        public ApiRequests(ApiClient cApiClient) 
        {
            // The client is only used when a request runs. A null client therefore surfaces as an
            // Error result from the first call, since the resulting exception falls into that
            // method's catch block.
            m_cApiClient = cApiClient;
        }

        #endregion

        #region Public Api Methods

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="nChatOid"></param>
        /// <returns></returns>
        public async Task<RestResult> Delete(int nChatOid)
        {
            try
            {
                // The outcome is decided only by the HTTP status and the JSON Status field. No
                // payload node is extracted here, so the parsed reply stays available in Result.
                var cResult = await m_cApiClient.RestManager.GetAsync<RestResult>(APICalls.DeleteChat(nChatOid), ResultType.JSON);
                return cResult;
            }
            catch (Exception ex)
            {
                // A ChatResult is returned because it is a RestResult; its Chat property stays
                // null.
                return new ApiResults.ChatResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Init Service
        /// </summary>
        /// <param name="cRequest"></param>
        /// <returns></returns>
        public async Task<ApiResults.ChatResult> Init(Models.MPChatWeb.GenerateDocumentRequest cRequest)
        {
            try
            {
                // The request object is serialized to JSON text here and sent as the POST body.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ChatResult>(APICalls.SESSION_CHAT_INIT, JsonConvert.SerializeObject(cRequest), ResultType.JSON);
                // The Chat node is read only on OK, because failed or non-JSON replies can leave
                // Result null.
                if (cResult.Status != eStatus.OK)
                    return cResult;
                // If the reply has no Chat node, the indexer yields null and the conversion
                // throws, so the call ends in the catch block with an Error result.
                cResult.Chat = cResult.Result["Chat"].ToObject<Models.MPChatWeb.ChatRestModel>();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.ChatResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Save dataset
        /// </summary>
        /// <param name="cRequest"></param>
        /// <returns></returns>
        public async Task<ApiResults.ChatResult> SaveDataSet(Models.MPChatWeb.ChatMessageRequest cRequest)
        {
            try
            {
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ChatResult>(APICalls.SESSION_CHAT_SAVE_DATA_SET, JsonConvert.SerializeObject(cRequest), ResultType.JSON);
                if (cResult.Status != eStatus.OK)
                    return cResult;
                // This uses the same extraction as Init: the Chat node of the reply becomes the
                // typed Chat property.
                cResult.Chat = cResult.Result["Chat"].ToObject<Models.MPChatWeb.ChatRestModel>();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.ChatResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Get interactively chat
        /// </summary>
        /// <param name="csChatIdentifier"></param>
        /// <returns></returns>
        public async Task<ApiResults.ChatMessageResult> Agent(string csChatIdentifier)
        {
            try
            {
                // The agent call is a GET whose chat identifier travels in the query string built
                // by InteractiveChatAgent.
                var cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.ChatMessageResult>(APICalls.InteractiveChatAgent(csChatIdentifier), ResultType.JSON);
                if (cResult.Status != eStatus.OK)
                    return cResult;
                // A missing Message node makes this line throw, which turns the whole call into an
                // Error result.
                cResult.Message = cResult.Result["Message"].ToObject<Models.MPChatWeb.ChatMessageRestModel>();
                return cResult;
            }
            catch (Exception ex)
            {
                // The returned ChatMessageResult carries the exception and leaves Message null.
                return new ApiResults.ChatMessageResult(eStatus.Error, ex);
            }
        }
        #endregion

    }

    /// <summary>
    /// Api Results
    /// </summary>
    public class ApiResults
    {
        /// <summary>
        /// Chat result
        /// </summary>
        public class ChatResult : RestResult
        {
            /// <summary>
            /// This property is filled only by the request methods after an OK status; RestManager
            /// never sets it, so it stays null otherwise.
            /// </summary>
            public Models.MPChatWeb.ChatRestModel Chat { get; set; }

            public ChatResult() { }

            /// <summary>
            /// The catch blocks use this constructor to carry a status together with the exception
            /// that caused it.
            /// </summary>
            public ChatResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            public ChatResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>
        /// Message result
        /// </summary>
        public class ChatMessageResult : RestResult
        {
            public Models.MPChatWeb.ChatMessageRestModel Message { get; set; }

            public ChatMessageResult() { }

            public ChatMessageResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            public ChatMessageResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
