/*
 * Cluster search filters by cloud id and name, with optional Entry and Update date ranges that all
 * start null.
 */
using System;

namespace RentaRo.Api.Models
{
    public class CloudClusterRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? CloudOid { get; set; } = null;

        public string Name { get; set; }

        public DateTime? EntryFrom { get; set; } = null;

        public DateTime? EntryTo { get; set; } = null;

        public DateTime? UpdateFrom { get; set; } = null;

        public DateTime? UpdateTo { get; set; } = null;
       
    }
}
