/*
 * Carries a slot allocation whose Allocation count is recomputed each time SlotFrom or SlotTo is
 * assigned.
 */
using System;

namespace RentaRo.Api.Models
{
	public class AllocationLKModel
	{
		private int? m_cSlotFrom;
		private int? m_cSlotTo;
		public int Oid { get; set; }
		public DateTime Entry { get; set; }
		public int? Allocation { get; private set; }
		public int? SlotFrom { get { return m_cSlotFrom; } set { m_cSlotFrom = value; UpdateAllocation(); } }
		public int? SlotTo { get { return m_cSlotTo; } set { m_cSlotTo = value; UpdateAllocation(); } }
		public string ResolveUrl { get; set; }
		public int Slot { get; set; }
		public int? PersonOid { get; set; }
		public string PersonDenomination { get; set; }
		public string Note { get; set; }
		public int? OwnerId { get; set; }
		public TransactionLKRestModel Transaction { get; set; } = new TransactionLKRestModel();

		/// <summary>
		/// Counts slots inclusively in either direction: 3 to 7 or 7 to 3 gives 5, equal slots give
		/// 1, and a missing end gives null.
		/// </summary>
		private void UpdateAllocation()
		{
			Allocation = null;
			if(SlotFrom.HasValue && SlotTo.HasValue)
			{
				Allocation = Math.Abs(SlotFrom.Value - SlotTo.Value) + 1;
			}
		}
	}
}
