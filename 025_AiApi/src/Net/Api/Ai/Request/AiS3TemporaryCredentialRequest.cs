/*
 * Carries a bucket, a region, a temporary key set with a session token and expiry, and an object
 * location built from BasePath and FileName.
 */
using System;

namespace AiApi.Net.Api.Ai.Request
{
    public class AiS3TemporaryCredentialRequest
    {
        /// <summary>
        /// Trailing slashes are trimmed from BasePath before a single slash is added. For example,
        /// BasePath "in//" with FileName "a.png" gives "in/a.png"; an empty BasePath gives FileName
        /// alone.
        /// </summary>
        public String KeyId
        {
            get
            {
                if (!string.IsNullOrEmpty(BasePath))
                {
                    return BasePath.TrimEnd('/') + "/" + FileName;
                }
                return FileName;
            }
        }

        public string Bucket { get; set; } = string.Empty;

        public string Region { get; set; } = "eu-central-1";

        public string AccessKeyId { get; set; } = string.Empty;

        public string SecretAccessKey { get; set; } = string.Empty;

        public string SessionToken { get; set; } = string.Empty;

        public string BasePath { get; set; } = string.Empty;

        public String FileName { get; set; } = string.Empty;

        public DateTime? Expiration { get; set; }
    }
}
