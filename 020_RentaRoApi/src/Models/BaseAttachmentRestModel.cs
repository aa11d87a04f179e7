/*
 * Attachment base with id, file name, hyperlink, XData and a fixed XData identifier constant.
 */
namespace RentaRo.Api.Models
{
	public class BaseAttachmentRestModel
	{
		public const string XDataIdentifier = "Attach";
		public int Oid { get; set; }
		public string FileName { get; set; }
		public string HyperLink { get; set; }
		public string XData { get; set; }
	}
}
