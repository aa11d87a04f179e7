/*
 * ACL transport model plus its search criteria, whose nullable fields leave an unset filter as
 * null rather than false or 0.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class AclRestModel
    {
        public int Oid { get; set; }
        public bool CanExecute { get; set; }
        public string PluginName { get; set; }
        public string Alias { get; set; }
        public int UserGroupOid { get; set; }
        public string Verb { get; set; }

        /// <summary>
        /// Inherit is value 0, so any unset field of this type reads as Inherit.
        /// </summary>
        public enum eAclPermission { Inherit, Allow, Deny }
    }

    public class AclRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; }
        public bool? CanExecute { get; set; }
        public string PluginName { get; set; }
    }
}
