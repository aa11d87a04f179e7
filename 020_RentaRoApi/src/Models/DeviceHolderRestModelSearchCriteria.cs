/*
 * Filters device holders by Oid, user, person, authentication state, state and device identifier,
 * with unset nullable members left null.
 */
using System.Collections.Generic;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using static RentaRo.Api.Models.DeviceHolderRestModel;

namespace RentaRo.Api.Models
{
    public class DeviceHolderRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors

        public DeviceHolderRestModelSearchCriteria() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int? Oid { get; set; }

        public int? UserOid { get; set; }

        public int? PersonOid { get; set; }

        /// <summary>
        /// The enum comes from DeviceHolderRestModel through the using static import.
        /// </summary>
        public eAuthenticationState? AuthState { get; set; }

        public eState? State { get; set; }
        /// <summary>
        /// A single identifier and a list of identifiers are separate members; the list is null
        /// unless a caller creates it.
        /// </summary>
        public string Identifier { get; set; }
        public List<string> Identifiers { get; set; }

        #endregion Properties
    }
}
