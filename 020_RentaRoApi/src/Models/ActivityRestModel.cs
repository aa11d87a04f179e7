/*
 * Carries an activity record: owner, receiver, person and device references as Oids with display
 * denominations, category and attachment lists, and optional state, type, geolocation and channel
 * data. Categories and Attachments start as empty lists, while ReceiversOid stays null until
 * assigned. The three enums fix the numeric values of label, state and activity type.
 */
using System;
using System.Collections.Generic;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
	public class ActivityRestModel
	{
		public enum eLabel
		{
			Hot = 0,
			Warm = 1,
			Cold = 2
		}

		public enum eState
		{
			Open = 0,
			InProgress = 1,
			Suspended = 2,
			Rejected = 3,
			CloseSuccess = 4,
			CloseNoSuccess = 5,
			Unprocessed = 6
		}

		public enum eTypeActivity
		{
			Implicit = 0,
			Explicit = 1
		}

		public int Oid { get; set; }
		public bool ReadOnly { get; set; }
		public bool IsUpdateState { get; set; } = false;
		public string Reason { get; set; }

		public string TableName { get; set; }
		public int ParentOid { get; set; }

		public string GUID { get; set; }
		/// <summary>
		/// Virtual with a fixed default command string, so a subclass can override the command it
		/// carries.
		/// </summary>
		public virtual string Command { get; set; } = "EDIT_CRM_NOTE_DLG";
		public string XData { get; set; }

		public string Description { get; set; }
		public string Title { get; set; }
		public eLabel Label { get; set; }

		public string ReceiverDenomination { get; set; }

		public int OwnerOid { get; set; }

		public string OwnerDenomination { get; set; }

		public int OwnerPersonOid { get; set; }

		public string OwnerPersonDenomination  { get; set; }
		public string ProductName { get; set; }

		public PersonRestModel Person { get; set; }

		public int PersonOid { get; set; }
		public string PersonDenomination { get; set; }
		public int DeviceOid { get; set; }
		public DeviceRestModel.eDeviceType DeviceType { get; set; }

		/// <summary>
		/// Initialized to an empty list so callers can add categories without a null check.
		/// </summary>
		public List<CategoryRestModel> Categories { get; set; } = new List<CategoryRestModel>();

		public string Notes { get; set; }
		public DateTime Entry { get; set; }
		public DateTime? Date { get; set; }
		/// <summary>
		/// Nullable, unlike Label, so an activity can carry no state at all.
		/// </summary>
		public eState? ActivityState { get; set; }

		public int? ActivityType { get; set; }

		public eTypeActivity? Type { get; set; }

		public int PercentComplete { get; set; } = 0;

		public int CompanyOid { get; set; }

		public int ProductOid { get; set; }

		public int ReceiverOid { get ; set; }

		public int? PluginType { get; set; }

		public double? Latitude { get; set; }
		public double? Longitude { get; set; }

		public List<int> ReceiversOid{ get; set; }

		/// <summary>
		/// Set independently of Latitude and Longitude; the model does not derive it from them.
		/// </summary>
		public bool HasGeoLocation { get; set; } = false;

		public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

		public int? ChannelOid { get; set; }

		public string ChannelName { get; set; }

		public string ChannelDescription { get; set; }

		public int RelatedId { get; set; }

		public string GuidOwner { get; set; } = null;

		public string RelatedDenomination { get; set; }

		public string RelatedTitle { get; set; }
	}
}
