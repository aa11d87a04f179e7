/*
 * Loading switches where relationships, location, custom fields, XData, language, attachments and
 * the total default on, while row, light mode, all languages, children and extended fields default
 * off.
 */
namespace RentaRo.Api.Support
{
	public class CastOptions
	{
		public bool LoadRow { get; set; } = false;
		public bool LightMode { get; set; } = false;

		public bool LoadRelationships { get; set; } = true;

		public bool LoadLocation { get; set; } = true;
		public bool LoadCustomFields { get; set; } = true;
		public bool LoadXData { get; set; } = true;
		public bool LoadLanguage { get; set; } = true;
		public bool LoadAttachments { get; set; } = true;
		public bool LoadAllLanguages { get; set; } = false;
		public bool LoadChildren { get; set; } = false;
		public bool LoadExtFields { get; set; } = false;
		public bool GetTotal { get; set; } = true;

	}
}
