/*
 * Describes an attachment record: its file content or link, thumbnails, owner, relation and
 * ordering fields, and an XData string. AttachmentRestModel adds a provider and two nested lists
 * of its own type, which lets attachments form a tree.
 */
using Newtonsoft.Json;

namespace MapMobData.Net.Models
{
    public class AttachmentModel
    {
        public int Oid { get; set; }
        public string FileName { get; set; }
        public string HyperLink { get; set; }
        public byte[] Content { get; set; }
        public string ThumbSmall { get; set; }
        public string ThumbMedium { get; set; }
        public string Guid { get; set; }
        public string GuidOwner { get; set; }
        public string TableName { get; set; }
        public int IdRelated { get; set; }
        public string Note { get; set; }
        public string Options { get; set; }
        public int Size { get; set; }
        public int? OrderIndex { get; set; }
        public int PluginType { get; set; }
        public int? Review { get; set; }
        public int OwnerId { get; set; }
        public int ParentOid { get; set; }
        public DateTime Entry { get; set; }
        public DateTime? IssueDate { get; set; }
        public MediaType MediaType { get; set; }
        public string XData { get; set; }

        public const string XDataIdentifier = "Attach";
    }

    public class AttachmentRestModel : AttachmentModel
    {
        public Provider Provider { get; set; }
        /// <summary>
        /// Both lists are initialised, so an instance whose JSON lacks them still has empty lists
        /// rather than null.
        /// </summary>
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();
        public List<AttachmentRestModel> Children { get; set; } = new List<AttachmentRestModel>();

        public const int PluginTypeSlider = 781025001;
        public const int PluginTypeSliderSound = 781025002;
    }
}
