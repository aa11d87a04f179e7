/*
 * Wraps two attachment endpoints: a GET that builds an escaped query string to ask for a presigned
 * S3 upload address, and a POST that sends an upload confirmation. Both go through the RestManager
 * of the shared ApiClient. A non-Ok transport result is returned as received; otherwise the
 * "Response" entry of the parsed JSON is converted into the typed Response field. Exceptions
 * thrown inside either method, including failed conversions, are caught and returned as an
 * eStatus.Error result carrying the exception.
 */
using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility.Status;

namespace WelraTor.Api.Api.MPAttachmentWeb
{
    public class ApiRequests
    {
        /// <summary>
        /// The client is supplied by the constructor, not created here; its RestManager carries out
        /// every request in this class.
        /// </summary>
        ApiClient m_cApiClient;

        public ApiRequests(ApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }
        /// <summary>
        /// Gets a presigned S3 upload url for the requested file
        /// </summary>
        /// <param name="csFileName">name of the requested file</param>
        /// <param name="csProductCode">Product Code</param>
        /// <param name="csContentType">optional standard MIME type</param>
        /// <param name="bContentDisposition">optional flag for the content disposition</param>
        /// <returns>PresignedUploadUrlS3Result</returns>
        public async Task<ApiResults.PresignedUploadUrlS3Result> PresignedUploadUrlS3(string csFileName, string csProductCode = null,  string csContentType = null, bool bContentDisposition = false)
        {
            try
            {
                var queryParams = new List<string>();
                // csFileName is always sent and is escaped with Uri.EscapeDataString, so "a
                // b&c.pdf" becomes "a%20b%26c.pdf" and cannot split the query. A null name makes
                // EscapeDataString throw, which the catch turns into an Error result.
                queryParams.Add($"csFileName={Uri.EscapeDataString(csFileName)}");

                // Optional values that are null or empty are left out of the query rather than
                // sent as empty parameters.
                if (!String.IsNullOrEmpty(csProductCode))
                {
                    queryParams.Add($"csProductCode={Uri.EscapeDataString(csProductCode)}");
                }
                if (!String.IsNullOrEmpty(csContentType))
                {
                    queryParams.Add($"csContentType={Uri.EscapeDataString(csContentType)}");
                }
                
                // bool.ToString gives "True" or "False", and lowering it sends "true" or "false".
                // The flag is always present, so the default false is sent explicitly.
                queryParams.Add($"bContentDisposition={bContentDisposition.ToString().ToLower()}");

                // Example: for csFileName "x.pdf" with no other options, the url is
                // "MPAttachmentWeb/Api/PresignedUploadUrlS3?csFileName=x.pdf&bContentDisposition=false".
                string url = $"{APICalls.API_PRESIGNED_UPLOAD_URL_S3}?" + String.Join("&", queryParams);
                var cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.PresignedUploadUrlS3Result>(url, ResultType.JSON);
                // On failure Response stays unset, so callers must check Status before reading it.
                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                // If the "Response" entry is missing or does not fit the model, the exception
                // lands in the catch below.
                cResult.Response = cResult.Result["Response"].ToObject<AttachmentPresignedUploadUrlS3RestModel>();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.PresignedUploadUrlS3Result(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Confirms the upload of an object to S3
        /// </summary>
        /// <param name="cRequest">AttachmentConfirmUploadS3Request</param>
        /// <returns>ConfirmUploadUrlS3Result</returns>
        public async Task<ApiResults.ConfirmUploadUrlS3Result> ConfirmUploadS3(AttachmentConfirmUploadS3Request cRequest)
        {
            try
            {
                // The request is nested under a "request" property, so the body has the form
                // {"request": {...}}, not the bare model.
                ApiResults.ConfirmUploadUrlS3Result cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ConfirmUploadUrlS3Result>(APICalls.API_CONFIRM_UPLOAD_S3, JsonConvert.SerializeObject(new { request = cRequest }), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                // Get response
                cResult.Response = cResult.Result["Response"].ToObject<AttachmentConfirmUploadS3Response>();

                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.ConfirmUploadUrlS3Result(eStatus.Error, ex);
            }
        }
    }
}
