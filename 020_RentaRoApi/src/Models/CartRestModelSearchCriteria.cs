/*
 * Cart search filters. Every id and date filter is nullable and starts null, and TableName and
 * DeviceIdentifier are plain strings. Each From and To pair bounds Entry or Update.
 */
using System;

namespace RentaRo.Api.Models
{
    public class CartRestModelSearchCriteria: BaseSearchCriteriaRestModel    
    {
        public int? Oid { get; set; } = null;

        public int? PersonOid { get; set; } = null;

        public int? UserOid { get; set; } = null;

        public int? CompanyOid { get; set; } = null;

        public int? ShowcaseOid { get; set; } = null;

        public string TableName { get; set; }

        public string DeviceIdentifier { get; set; }

        public int? RelatedId { get; set; } = null;

        public int? ContextId { get; set; } = null;

        public DateTime? EntryFrom { get; set; } = null;

        public DateTime? EntryTo { get; set; } = null;

        public DateTime? UpdateFrom { get; set; } = null;

        public DateTime? UpdateTo { get; set; } = null;
    }
}
