/*
 * Stores one custom field value for the record identified by TableName and RelatedId. It points to
 * the definition both by ExtraFieldOid and by the optional ExtraField object, and Value and
 * TableName start empty.
 */
namespace WelraTor.Api.Models
{
    public class ExtraFieldValueRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public int ExtraFieldOid { get; set; }
        public ExtraFieldRestModel ExtraField { get; set; }
        public string Value { get; set; } = string.Empty;
        public int RelatedId { get; set; }
        public string TableName { get; set; } = string.Empty;
        #endregion
    }
}
