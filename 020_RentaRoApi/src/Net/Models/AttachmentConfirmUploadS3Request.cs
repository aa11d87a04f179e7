/*
 * Request body confirming an S3 upload: file key, name, folder, validity hours, product code and
 * origin.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Net.Models
{
	public class AttachmentConfirmUploadS3Request
	{
		public string FileKey { get; set; }
		public string FileName { get; set; }
		public string FolderName { get; set; }
		public int ValidityHours { get; set; }
		public string ProductCode { get; set; }
		public string Origin { get; set; }
	}
}
