/*
 * Presigned S3 upload target: file key, the URL to upload to, product code and content
 * disposition.
 */
namespace WelraTor.Api.Models
{
    public class AttachmentPresignedUploadUrlS3RestModel
    {
        public string FileKey { get; set; }
        public string Url { get; set; }
        public string ProductCode { get; set; }
        public string ContentDisposition { get; set; }
    }
}
