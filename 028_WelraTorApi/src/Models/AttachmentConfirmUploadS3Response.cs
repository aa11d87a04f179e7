/*
 * Result of confirming an S3 upload: a share URL and the time it expires.
 */
using System;

namespace WelraTor.Api.Models
{
    public class AttachmentConfirmUploadS3Response
    {
        public string ShareUrl { get; set; }
        public DateTime ExpiresAt { get; set; }     
    }
}
