using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Activity filter; unlike the nullable fields, non-nullable ints such as Oid send 0 when not
    /// set.
    /// </summary>
    public class ActivityRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
       public int Oid { get; set; }
        public string SearchFullText { get; set; }        
        public string Description { get; set; }
        public string MapGUID { get; set; }
        public List<string> MapGUIDs { get; set; }
        public string GuidOwner { get; set; }
        public int? RelatedId { get; set; }
        public int CategoryOid { get; set; }
        public List<int> CategoryOids { get; set; }      
        public CategoryRestModel.eTypology? CategoryTypology { get; set; }      
        public int PersonOid { get; set; }
        public int OwnerPersonOid { get; set; }
        public ActivityRestModel.eState? ActivityState { get; set; }
        /// <summary>
        /// Defaults to Explicit, so implicit activities are left out unless Type is changed or set
        /// to null.
        /// </summary>
        public ActivityRestModel.eTypeActivity? Type { get; set; } = ActivityRestModel.eTypeActivity.Explicit;
        public WelraTor.Api.Support.Support.eState? State { get; set; }
        public int ParentOid { get; set; }
        public int OwnerOid { get; set; }
        public int ReceiverOid { get; set; }
        public int DeviceId { get; set; }
        public List<int> Devices { get; set; }
        public DateTime? StartTransactionDateFrom { get; set; }
        public DateTime? StartTransactionDateTo { get; set; }
        public DateTime? EndTransactionDateFrom { get; set; }
        public DateTime? EndTransactionDateTo { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }
        public bool? OnlyParents { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? LatitudeMin { get; set; }
        public double? LongitudeMin { get; set; }
        public double? LatitudeMax { get; set; }
        public double? LongitudeMax { get; set; }
        public double? PositionLatitude { get; set; }
        public double? PositionLongitude { get; set; }
        /// <summary>
        /// Distance bounds measured from PositionLatitude and PositionLongitude.
        /// </summary>
        public double? PositionDistanceMin { get; set; }
        public int? ChannelOid { get; set; }
        public double? PositionDistanceMax { get; set; }
        public List<int> PluginTypes { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? StartFrom { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? StartTo { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? StartHourFrom { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? StartHourTo { get; set; }      

        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? EndFrom { get; set; }

        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? EndTo { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? EndHourFrom { get; set; }
        /// <summary>
        /// ricerca compresa tra le due date
        /// </summary>
        public DateTime? EndHourTo { get; set; }
    }
}
