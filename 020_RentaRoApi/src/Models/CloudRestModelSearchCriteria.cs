/*
 * Cloud search filters by name and URL, plus Entry and Update date ranges. Type and state are
 * nullable, so an unset filter differs from Shared or the zero state.
 */
using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
    public class CloudRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public CloudRestModel.eCloudType? CloudType { get; set; } = null;

        public Support.Support.eState? State { get; set; } = null;

        public DateTime? EntryFrom { get; set; } = null;

        public DateTime? EntryTo { get; set; } = null;

        public DateTime? UpdateFrom { get; set; } = null;

        public DateTime? UpdateTo { get; set; } = null;
    }
}
