/*
 * Turns the AI service's routes into typed async calls over the RestManager of one shared
 * AiApiClient. Each method either sends a GET, or serializes its request object to JSON with
 * Newtonsoft and posts it, and asks for the reply to be parsed as JSON into the matching result
 * type. Each method catches any exception from the call and returns it inside a result of the same
 * type built with eStatus.ERROR. Callers should therefore check the result's status rather than
 * wrap calls in try/catch.
 */
using AiApi.Api.Ai.Request;
using AiApi.Api.Ai.Result;
using AiApi.Definition;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Runtime.ConstrainedExecution;
using System.Threading.Tasks;
using System.Web;
using Utility.Helper;
using Utility.Net;
using Utility.Status;
using RestSharp.Serializers;
using Microsoft.AspNetCore.Http;

namespace AiApi.Api.Ai
{
    #region [AiApiRequests]
    public class AiApiRequests
    {
        #region [Properties]         
        /// <summary>
        /// Set once by the constructor and never replaced, so every call goes through the same
        /// client and its RestManager.
        /// </summary>
        private AiApiClient m_cApiClient;
        #endregion

        #region [Constructor]
        /// <summary>
        /// The constructor does no null check. A null client throws on the first RestManager access
        /// inside each method's try, and so comes back as an ERROR result.
        /// </summary>
        public AiApiRequests(AiApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }
        #endregion

        #region [AiApiRequests async methods]
        
        /// <summary>
        /// The service version, with GET on the version route.
        /// </summary>
        public async Task<AiVersionResult> Version()
        {
            try
            {
                return await m_cApiClient.RestManager.GetAsync<AiVersionResult>("Ai/Version", ResultType.JSON);
            }
            catch (Exception dd)
            {
                // The caught exception is stored in the result rather than rethrown, so the cause
                // stays readable on the returned object.
                return new AiVersionResult(eStatus.ERROR, dd);
            }
        }

        public async Task<AiLoginResult> Login(AiLoginRequest cRequest)
        {
            try
            {
                // The body is the Newtonsoft serialization of the whole request object,
                // credentials included.
                return await m_cApiClient.RestManager.PostJSONAsync<AiLoginResult>("Ai/Login", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiLoginResult(eStatus.ERROR, dd);
            }
        }


        public async Task<AiLicenseResult> License()
        {
            try
            {
                // Same GET pattern as Version, parsed into the license result with its credit
                // figures.
                return await m_cApiClient.RestManager.GetAsync<AiLicenseResult>("Ai/License", ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiLicenseResult(eStatus.ERROR, dd);
            }
        }



        public async Task<AiEditImageResult> AiEditImagePost(AiEditImageRequest cRequest)
        {
            try
            {
                // Single-image edit: the picture travels in the request as a URL or as Base64
                // text.
                return await m_cApiClient.RestManager.PostJSONAsync<AiEditImageResult>("Ai/Image/Edit", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiEditImageResult(eStatus.ERROR, dd);
            }
        }

        public async Task<AiEditImageResult> AiEditImagePostV2(AiEditImagesRequest cRequest)
        {
            try
            {
                // The V2 route takes the media-based request with a main image plus support
                // images, but it replies with the same result type as the first edit route.
                return await m_cApiClient.RestManager.PostJSONAsync<AiEditImageResult>("Ai/Image/EditV2", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiEditImageResult(eStatus.ERROR, dd);
            }
        }


        public async Task<AiTranslationResult> AiTranslateTextPost(AiTranslationRequest cRequest)
        {
            try
            {
                return await m_cApiClient.RestManager.PostJSONAsync<AiTranslationResult>("Ai/Translate/Text", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiTranslationResult(eStatus.ERROR, dd);
            }
        }

        public async Task<AiChatMessageResult> AiChatSendMessagePost(AiMessageRequest cRequest)
        {
            try
            {
                // The parameter is AiMessageRequest, a type distinct from AiChatMessageRequest,
                // and it is serialized as a whole.
                return await m_cApiClient.RestManager.PostJSONAsync<AiChatMessageResult>("Ai/Chat/SendMessage", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
            }
            catch (Exception dd)
            {
                return new AiChatMessageResult(eStatus.ERROR, dd);
            }
        }


        #endregion
    }
    #endregion
}
