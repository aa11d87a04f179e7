/*
 * Carries an accounting causal record: an id, a numeric code, a description, a note and a type
 * chosen from eight explicitly numbered kinds.
 */
using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
	public class AccountingCausalRestModel
	{
		public enum eTypeAccountingCausal
		{
			Payment = 0,
			Sale = 1,
			Purchase = 2,
			CreditNoteCustomer = 3,
			CreditNoteVendor = 4,
			Generic = 5,
			CashOut = 6,
			Witholding = 7
		}

		public int Oid { get; set; }
		public int Code { get; set; }
		public eTypeAccountingCausal Type { get; set; }
		public string Description { get; set; }
		public string Note { get; set; }
	}
}
