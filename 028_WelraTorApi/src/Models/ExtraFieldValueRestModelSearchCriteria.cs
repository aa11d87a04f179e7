/*
 * Filters custom field values, with Take and From for paging. RelatedId and ExtraFieldOid are
 * nullable, while Oid is a plain int that defaults to 0.
 */
namespace WelraTor.Api.Models
{
    public class ExtraFieldValueRestModelSearchCriteria
    {
        #region Properties
        public int Oid { get; set; }
        public string TableName { get; set; }
        public int? RelatedId { get; set; }
        public int? ExtraFieldOid { get; set; }
        public string Value { get; set; }
        public int Take { get; set; }
        public int From { get; set; }
        #endregion
    }
}
