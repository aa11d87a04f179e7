/*
 * Calls two attachment endpoints on the server: one returns a presigned S3 upload URL and the
 * other confirms an upload. Each method serializes its arguments into an anonymous object and
 * posts it as JSON through the shared client's RestManager. On SUCCESS it deserializes the
 * "Response" property of the parsed reply into the result's typed Response field. A non-success
 * result is returned as is, with Response left null, and any exception thrown along the way
 * becomes a FAILURE result that carries it.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using WelraTor.Api.Managers;
using Utility.Status;
using RentaRo.Api.Models;
using RentaRo.Api.Net.Models;

namespace RentaRo.Api.Apis.MPAttachmentWeb
{
    public class APICalls
    {
        public const string API_PRESIGNED_UPLOAD_URL_S3 = "admin/MPAttachmentWeb/Api/PresignedUploadUrlS3";
        public const string API_CONFIRM_UPLOAD_S3 = "admin/MPAttachmentWeb/Api/ConfirmUploadS3";
    }

    public class ApiRequests
    {
        #region Constructors
        public ApiRequests(ApiClient cApiClient) { m_cApiClient = cApiClient; }
        #endregion Constructors

        #region Functions (Public)
        /// <summary>
        /// The anonymous object's property names become the JSON keys, so the body is
        /// {"csFileName":…, "csProductCode":…, "csContentType":…, "bContentDisposition":…}, and
        /// renaming a parameter changes the wire format. Under the default serializer settings,
        /// optional arguments left at null are sent as JSON null.
        /// </summary>
        public async Task<ApiResults.PresignedUploadUrlS3Result> PresignedUploadUrlS3(string csFileName, string csProductCode = null, string csContentType = null, bool bContentDisposition = false)
        {
            try
            {
                ApiResults.PresignedUploadUrlS3Result cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PresignedUploadUrlS3Result>(
                    APICalls.API_PRESIGNED_UPLOAD_URL_S3,
                    JsonConvert.SerializeObject(new
                    {
                        csFileName,
                        csProductCode,
                        csContentType,
                        bContentDisposition
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // If the reply has no "Response" key, ToObject is called on null and throws. The
                // catch below then reports FAILURE instead of returning SUCCESS with an empty
                // Response.
                cResult.Response = cResult.Result["Response"].ToObject<AttachmentPresignedUploadUrlS3RestModel>();

                return cResult;
            }
            catch (Exception cException)
            {
                return new ApiResults.PresignedUploadUrlS3Result(eStatus.FAILURE, cException);
            }
        }

        public async Task<ApiResults.ConfirmUploadUrlS3Result> ConfirmUploadS3(AttachmentConfirmUploadS3Request cRequest)
        {
            try
            {
                // The request is nested under a "cRequest" key, giving {"cRequest":{…}}, rather
                // than sending the request's fields at the top level.
                ApiResults.ConfirmUploadUrlS3Result cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ConfirmUploadUrlS3Result>(
                    APICalls.API_CONFIRM_UPLOAD_S3,
                    JsonConvert.SerializeObject(new
                    {
                        cRequest
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.Response = cResult.Result["Response"].ToObject<AttachmentConfirmUploadS3Response>();

                return cResult;
            }
            catch (Exception cException)
            {
                return new ApiResults.ConfirmUploadUrlS3Result(eStatus.FAILURE, cException);
            }
        }
        #endregion Functions

        #region Members
        /// <summary>
        /// Set once by the constructor and never replaced, so every call goes through the same
        /// client and its session.
        /// </summary>
        private ApiClient m_cApiClient;
        #endregion Members
    }
}
