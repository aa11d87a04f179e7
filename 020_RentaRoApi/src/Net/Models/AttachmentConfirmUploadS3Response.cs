/*
 * Response to an upload confirmation: a share URL and its expiry time.
 */
using RentaRo.Api.Support;
using System;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Net.Models
{
	public class AttachmentConfirmUploadS3Response
	{
		public string ShareUrl { get; set; }
		public DateTime ExpiresAt { get; set; }
	}
}
