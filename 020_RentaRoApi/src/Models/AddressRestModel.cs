/*
 * Carries one address of a person or user: contact names, civic number, city, province, region,
 * zip, nation, phone, fax, email and web fields, with a type from four numbered kinds and a
 * default flag.
 */
namespace RentaRo.Api.Models
{
	public class AddressRestModel
	{
		public enum eTypeAddress
		{
			Legal = 0,
			Administrative = 1,
			TargetGoods = 2,
			Other = 3
		}

		public int Oid { get; set; }
		public int PersonOid { get; set; }
		public int UserOid { get; set; }
		public string ColoredName { get; set; }
		public string Denomination { get; set; }
		public string Referent { get; set; }
		public string Name { get; set; }
		public string Surname { get; set; }
		public string CivicNumber { get; set; }
		public string City { get; set; }
		public string Province { get; set; }
		/// <summary>
		/// Region alone starts as an empty string; every other string here starts null.
		/// </summary>
		public string Region { get; set; } = string.Empty;
		public string Zip { get; set; }
		public string Nation { get; set; }
		public string NationCode { get; set; }
		public string Telephone { get; set; }
		public string Mobile { get; set; }
		public string Fax { get; set; }
		public string Email { get; set; }
		public string Pec { get; set; }
		public string WebSite { get; set; }
		public eTypeAddress TypeAddress { get; set; }
		public bool IsDefault { get; set; }
	}
}
