/*
 * Wraps the interactive chat endpoints as async methods, each sending one request object through
 * the shared client's RestManager. Every method serializes its request with Json.NET and posts it
 * to a route under AiInteractiveChat, passing the JSON result type and the value 1800. The reply
 * is deserialized into a step, render or agent result. Failures are not thrown to callers: any
 * exception raised while serializing or posting comes back as a result marked Faulted that carries
 * the exception.
 */
using AiApi.Api.Ai.Request;
using AiApi.Api.Ai.Result;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Utility.Status;

namespace AiApi.Api.Ai.InteractionChat
{
    public class AiInteractionChatApiRequests
    {
        #region Member

        /// <summary>
        /// Shared client whose RestManager performs every POST; it is set once by the constructor
        /// and never replaced.
        /// </summary>
        AiApiClient m_cApiClient;

        #endregion


        /// <summary>
        /// The client is stored without a null check, so a null client shows up only later, as a
        /// Faulted result from each call.
        /// </summary>
        public AiInteractionChatApiRequests(AiApiClient cApiClient)
        {
            this.m_cApiClient = cApiClient;
        }

        public async Task<AiChatStepResult> Start(AiGenerateDocumentRequest cRequest)
        {
            try
            {
                // Serialization sits inside the try, so an object Json.NET cannot serialize also
                // ends as a Faulted result rather than an exception.
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatStepResult>(
                    "AiInteractiveChat/Start",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                // Callers must check the status of the returned result, since errors never
                // propagate as exceptions from these methods.
                return new AiChatStepResult(eStatus.Faulted, dd);
            }
        }

        public async Task<AiChatStepResult> Send(AiChatMessageRequest cRequest)
        {
            try
            {
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatStepResult>(
                    "AiInteractiveChat/Send",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                return new AiChatStepResult(eStatus.Faulted, dd);
            }
        }

        public async Task<AiChatRenderResult> Render(AiChatRenderRequest cRequest)
        {
            try
            {
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatRenderResult>(
                    "AiInteractiveChat/Render",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                return new AiChatRenderResult(eStatus.Faulted, dd);
            }
        }

        /// <summary>
        /// Same request type, result type and arguments as Render; only the route name differs.
        /// </summary>
        public async Task<AiChatRenderResult> RenderBeta(AiChatRenderRequest cRequest)
        {
            try
            {
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatRenderResult>(
                    "AiInteractiveChat/RenderBeta",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                return new AiChatRenderResult(eStatus.Faulted, dd);
            }
        }

        public async Task<AiChatStepResult> Revert(AiChatRevertRequest cRequest)
        {
            try
            {
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatStepResult>(
                    "AiInteractiveChat/Revert",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                return new AiChatStepResult(eStatus.Faulted, dd);
            }
        }

        /// <summary>
        /// The request type is qualified through Net.Api.Request instead of coming from the
        /// imported request namespace.
        /// </summary>
        public async Task<AiChatAgentResult> Agent(Net.Api.Request.AiChatAgentRequest cRequest)
        {
            try
            {
                return await this.m_cApiClient.RestManager.PostJSONAsync<AiChatAgentResult>(
                    "AiInteractiveChat/Agent",
                    JsonConvert.SerializeObject(cRequest),
                    Definition.ResultType.JSON,
                    1800);
            }

            catch (Exception dd)
            {
                return new AiChatAgentResult(eStatus.Faulted, dd);
            }
        }
    }
}
