/*
 * Attachment search filters: nullable Oid, RelatedId and ParentOid that start null, plus a
 * TableName string.
 */
namespace RentaRo.Api.Models
{
    public class AttachmentRestModelSearchCriteria: BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; } = null;

        public string TableName { get; set; }

        public int? RelatedId { get; set; } = null;

        public int? ParentOid { get; set; } = null;
    }
}
