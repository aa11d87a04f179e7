/*
 * Remote-access settings for a cloud: a flag, a username and a password, plus the constant
 * XDATA_PARAM.
 */
namespace RentaRo.Api.Models
{
    public class CloudConfigurationRestModel
    {
        public const string XDATA_PARAM = "CloudConfiguration";
        public bool EnableRemoteAccess { get; set; }

        public string RemoteAccessUsername { get; set; }

        public string RemoteAccessPassword { get; set; }
    }
}
