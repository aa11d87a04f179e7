/*
 * Attachment filters by id, table, related record and parent; the ids are nullable so an unset
 * filter stays null.
 */
namespace WelraTor.Api.Models
{
    public class AttachmentRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; }
        public string TableName { get; set; }        
        public int? RelatedId { get; set; }
        public int? ParentOid { get; set; }
    }
}
