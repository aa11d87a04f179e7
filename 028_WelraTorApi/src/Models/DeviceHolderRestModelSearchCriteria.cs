/*
 * Filters device holders by ids, states and device identifier. Every scalar filter is nullable, so
 * unset differs from 0. Identifier takes one identifier and Identifiers a list, which stays null
 * unless set.
 */
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class DeviceHolderRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors
        public DeviceHolderRestModelSearchCriteria() { }
        #endregion

        #region Properties
        public int? Oid { get; set; }
        public int? UserOid { get; set; }
        public int? PersonOid { get; set; }
        public DeviceHolderRestModel.eAuthenticationState? AuthState { get; set; }
        public Support.Support.eState? State { get; set; }
        public string Identifier { get; set; }
        public List<string> Identifiers { get; set; }
        #endregion
    }
}
