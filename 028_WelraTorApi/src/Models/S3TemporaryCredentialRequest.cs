/*
 * Holds a bucket, a region, temporary access credentials, an optional expiration, and the two path
 * parts of one object key, which KeyId joins on each read.
 */
using System;

namespace WelraTor.Api.Models
{
    public class S3TemporaryCredentialRequest
    {
        #region Properties
        public string Bucket { get; set; } = string.Empty;
        /// <summary>
        /// Region is the only member that starts with a non-empty default.
        /// </summary>
        public string Region { get; set; } = "eu-central-1";
        public string AccessKeyId { get; set; } = string.Empty;
        public string SecretAccessKey { get; set; } = string.Empty;
        public string SessionToken { get; set; } = string.Empty;
        public string BasePath { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string KeyId
        {
            // TrimEnd removes every trailing slash before exactly one is added. For example,
            // BasePath "docs//" and FileName "a.pdf" give "docs/a.pdf", while an empty BasePath
            // gives FileName alone.
            get
            {
                // Restituisce la chiave S3 completa: base path + filename.
                if (!string.IsNullOrEmpty(BasePath))
                    return BasePath.TrimEnd('/') + "/" + FileName;
                return FileName;
            }
        }
        public DateTime? Expiration { get; set; }
        #endregion
        #region Constructors
        #endregion
    }
}
