/*
 * Links a person, a user and a device by their ids, and records the device type, an authentication
 * state and a general state for that link.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class DeviceHolderRestModel
    {
        #region Methods
        #endregion
        #region Properties
        public int Oid { get; set; }
        public int PersonId { get; set; }
        public int UserId { get; set; }
        public int DeviceId { get; set; }
        public DeviceRestModel.eDeviceType DeviceType { get; set; }
        public eAuthenticationState AuthState { get; set; }
        public Support.Support.eState State { get; set; }
        #endregion

        /// <summary>
        /// The values are fixed explicitly at 0 to 3. AuthState has no initializer, so a new holder
        /// reads None.
        /// </summary>
        public enum eAuthenticationState : int
        {
            None = 0,
            Pending = 1,
            Refused = 2,
            Confirmed =3,
        }
    }
}
