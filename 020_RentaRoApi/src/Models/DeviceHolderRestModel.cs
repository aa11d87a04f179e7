/*
 * Links a person and a user to a device, keeping a copy of the device type together with an
 * authentication state and a record state.
 */
using RentaRo.Api.Support;
using System;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class DeviceHolderRestModel
    {
        #region Constructors

        #endregion

        #region Properties

        public int Oid { get; set; }

        public int PersonId { get; set; }

        public int UserId { get; set; }

        public int DeviceId { get; set; }

        public DeviceRestModel.eDeviceType DeviceType { get; set; }

        public eAuthenticationState AuthState { get; set; }

        public eState State { get; set; }

        #region Enum

        /// <summary>
        /// None is the first member, so an unset AuthState reads as None.
        /// </summary>
        public enum eAuthenticationState
        {
            None,
            Pending,
            Refused,
            Confirmed
        }

        #endregion Enum
        #endregion
    }
}
