/*
 * Presigned S3 upload target: file key, URL, product code and content disposition for the upload.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Net.Models
{
	public class AttachmentPresignedUploadUrlS3RestModel
	{
		public string FileKey { get; set; }
		public string Url { get; set; }
		public string ProductCode { get; set; }
		public string ContentDisposition { get; set; }
	}
}
