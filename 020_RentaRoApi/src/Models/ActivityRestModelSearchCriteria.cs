/*
 * Search filter for activities built on the shared base criteria. It holds ids plus lists of map
 * GUIDs, categories, devices and plugin types. It also holds date ranges for transactions, entry,
 * start and end, latitude and longitude bounds, and a distance window around a position. Nullable
 * members stay unset unless assigned, while the plain int ids default to zero.
 */
using System;
using System.Collections.Generic;


namespace RentaRo.Api.Models
{
	public class ActivityRestModelSearchCriteria: BaseSearchCriteriaRestModel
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
		/// Support.eState here is the shared Active or Inactive state, separate from the
		/// activity-specific ActivityState above.
		/// </summary>
		public Support.Support.eState? State { get; set; }
		public int ParentOid { get; set; }

		public int OwnerOid { get; set; }

		public int ReceiverOid { get; set; }
		public int DeviceId { get; set; }

		public List<int> Devices { get; set; }


		/// <summary>
		/// Defaults to Explicit, so a new criteria object carries Explicit unless a caller assigns
		/// another value or null.
		/// </summary>
		public ActivityRestModel.eTypeActivity? Type { get; set; } = ActivityRestModel.eTypeActivity.Explicit;


		public DateTime? StartTransactionDateFrom { get; set; }
		public DateTime? StartTransactionDateTo { get; set; }
		public DateTime? EndTransactionDateFrom { get; set; }
		public DateTime? EndTransactionDateTo { get; set; }

		public DateTime? EntryFrom { get; set; }
		public DateTime? EntryTo { get; set; }


		public bool? OnlyParents { get; set; }

		// GeoLocalation
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }

		// GeoLocalation
		public double? LatitudeMin { get; set; }
		public double? LongitudeMin { get; set; }

		// GeoLocalation
		public double? LatitudeMax { get; set; }
		public double? LongitudeMax { get; set; }

		// information for find near GEOLocalitation
		public double? PositionLatitude { get; set; }
		public double? PositionLongitude { get; set; }

		/// <summary>
		/// Forms a distance window with PositionDistanceMax, which is declared below ChannelOid.
		/// </summary>
		public double? PositionDistanceMin { get; set; }

		public int? ChannelOid { get; set; }

		public double? PositionDistanceMax { get; set; }

		public List<int> PluginTypes { get; set; }

		public DateTime? StartFrom { get; set; }
		public DateTime? StartTo { get; set; }

		/// <summary>
		/// Hour bounds are typed as DateTime like the date bounds, so each one carries a full date
		/// and time value.
		/// </summary>
		public DateTime? StartHourFrom { get; set; }
		public DateTime? StartHourTo { get; set; }

		public DateTime? EndFrom { get; set; }
		public DateTime? EndTo { get; set; }

		public DateTime? EndHourFrom { get; set; }
		public DateTime? EndHourTo { get; set; }
	}
}
