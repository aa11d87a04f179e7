/*
 * Filters custom field definitions, with Take and From for paging, and has no base class. Only Oid
 * is nullable, so RelatedId defaults to 0 and State to its 0 member.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class ExtraFieldRestModelSearchCriteria
    {
        #region Constructors
        public ExtraFieldRestModelSearchCriteria() { }
        #endregion

        #region Properties
        public int? Oid { get; set; }
        public string Name { get; set; }
        public string TableName { get; set; }
        public int RelatedId { get; set; }
        public Support.Support.eState State { get; set; }
        public int Take { get; set; }
        public int From { get; set; }
        /// <summary>
        /// GetTotal is the one member that starts with a non-default value, true.
        /// </summary>
        public bool GetTotal { get; set; } = true;
        #endregion
    }
}
