/*
 * Carries only the Oid that identifies an accounting journal entry.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
	public class AccountingJournalEntryRestModel
	{
		public int Oid { get; set; }
	}
}
