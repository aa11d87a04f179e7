/*
 * Transport object for an activity as the API exchanges it: ownership, receiver, person, device,
 * categories, attachments and location, with its label, state and type enums nested inside.
 * TicketRestModel derives from it and overrides Command.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Classe di trasporto utilizzata dalle API per un oggetto di tipo Activity
    /// </summary>
    public class ActivityRestModel
    {
        /// <summary>
        /// Label is not nullable, so an activity read without one reports Hot, the first value.
        /// </summary>
        public enum eLabel { Hot, Warm, Cold}
        public enum eState { Open, InProgress, Suspended, Rejected, CloseSuccess, CloseNoSuccess, Unprocessed }
        public enum eTypeActivity { Implicit, Explicit}
        public int Oid { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsUpdateState { get; set; }
        public string Reason { get; set; }
        public string TableName { get; set; }
        public int ParentOid { get; set; }
        public string GUID { get; set; }
        public string XData { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public eLabel Label { get; set; }
        public string ReceiverDenomination { get; set; }
        public int OwnerOid { get; set; }
        public string OwnerDenomination { get; set; }
        public int OwnerPersonOid { get; set; }
        public string OwnerPersonDenomination { get; set; }
        public string ProductName { get; set; }
        public PersonRestModel Person { get; set; } 
        public int PersonOid { get; set; }
        public string PersonDenomination { get; set; }
        public int DeviceOid { get; set; }
        public DeviceRestModel.eDeviceType DeviceType { get; set; }
        /// <summary>
        /// Starts as an empty list so callers can add without a null check; ReceiversOid below has
        /// no initialiser and starts as null.
        /// </summary>
        public List<CategoryRestModel> Categories { get; set; } = new List<CategoryRestModel>();
        
        public string Notes { get; set; }
        public DateTime Entry { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// Nullable, so a missing state stays null rather than falling back to Open; ActivityType
        /// and Type behave the same way.
        /// </summary>
        public eState? ActivityState { get; set; }

        public int? ActivityType { get; set; }
        public eTypeActivity? Type { get; set; }        
        public int PercentComplete { get; set; }        
        public int CompanyOid { get; set; }
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();
        public int ProductOid { get; set; }
        public int ReceiverOid { get; set; }
        public int? PluginType { get; set; }
        /// <summary>
        /// Latitudine
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// getLongitudine
        /// </summary>
        public double? Longitude { get; set; }
        public List<int> ReceiversOid { get; set; }        
        /// <summary>
        /// Kept as its own flag; nothing here derives it from Latitude and Longitude.
        /// </summary>
        public bool HasGeoLocation { get; set; }
        public int? ChannelOid { get; set; }
        public string ChannelName { get; set; }
        public string ChannelDescription { get; set; }
        public int RelatedId { get; set; }
        public string GuidOwner { get; set; }
        public string RelatedDenomination { get; set; }
        public string RelatedTitle { get; set; }
        /// <summary>
        /// Virtual with a default value so a subclass can replace it; TicketRestModel supplies its
        /// own dialog command.
        /// </summary>
        public virtual string Command { get; set; } = "EDIT_CRM_NOTE_DLG";
    }
}
