/*
 * Address filters whose Filter methods report which values apply: an id counts only when set and
 * above zero, so null, 0 and negatives give false.
 */
using System.Collections.Generic;
using static RentaRo.Api.Models.AddressRestModel;

namespace RentaRo.Api.Models
{
	public class AddressRestModelSearchCriteria
	{
		public int? Oid { get; set; }
		public int? UserId { get; set; }
		public int? PersonId { get; set; }
		public eTypeAddress? TypeAddress { get; set; }

		public bool FilterByPerson()
		{
			return PersonId.HasValue ? PersonId.GetValueOrDefault(0) > 0 : false;
		}
		public bool FilterByUser()
		{
			return UserId.HasValue ? UserId.GetValueOrDefault(0) > 0 : false;
		}

		public bool FilterByOid()
		{
			return Oid.HasValue ? Oid.GetValueOrDefault(0) > 0 : false;
		}

		/// <summary>
		/// Any set type counts, including Legal, whose value is zero.
		/// </summary>
		public bool FilterByType()
		{
			return TypeAddress.HasValue;
		}
	}
}
