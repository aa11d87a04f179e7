/*
 * Holds the relative endpoint paths that the attachment request methods send to for presigned S3
 * uploads and upload confirmation.
 */
using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility.Status;

namespace WelraTor.Api.Api.MPAttachmentWeb
{
    public class APICalls
    {
        public const string API_PRESIGNED_UPLOAD_URL_S3 = "MPAttachmentWeb/Api/PresignedUploadUrlS3";
        public const string API_CONFIRM_UPLOAD_S3 = "MPAttachmentWeb/Api/ConfirmUploadS3";
    }
}
