using System;

namespace WelraTor.Api.Api.MPLicenseWeb
{
    /// <summary>
    /// Public class APICalls contains APIStandardCall contants
    /// </summary>
    public class APICalls
    {
        /// <summary>
        /// Constant of Save license
        /// </summary>
        public const string LICENSE_SAVE = "MPLicenseWeb/License/Save";

        /// <summary>
        /// Constant of license list Get
        /// </summary>
        public const string LICENSES_GET = "MPLicenseWeb/License/Index";

        /// <summary>
        /// Constant of Get license count
        /// </summary>
        public const string LICENSES_GET_COUNT = "MPLicenseWeb/License/GetCount";

        /// <summary>
        /// Constant of Generate license key
        /// </summary>
        public const string LICENSE_GENERATE_LICENSE_KEY = "MPLicenseWeb/License/GenerateLicenseKey";

        /// <summary>
        /// Constant of Set license attribute value
        /// </summary>
        public const string LICENSE_ATTRIBUTE_SET_VALUE_BY_OID = "MPLicenseWeb/LicenseAttribute/SetValueByOid";

        /// <summary>
        /// Constant of Apply configuration to license
        /// </summary>
        public const string LICENSE_CONFIG_APPLY = "MPLicenseWeb/License/ApplyConfig";

        /// <summary>
        /// Constant of Save activation
        /// </summary>
        public const string LICENSE_ACTIVATION_SAVE = "MPLicenseWeb/LicenseActivation/Save";

        /// <summary>
        /// Constant of activations list
        /// </summary>
        public const string LICENSE_ACTIVATIONS_GET = "MPLicenseWeb/LicenseActivation/Index";

        /// <summary>
        /// Constants of Get license activations count
        /// </summary>
        public const string LICENSE_ACTIVATIONS_GET_COUNT = "MPLicenseWeb/LicenseActivation/GetCount";

        /// <summary>
        /// Constant of Save hardware key
        /// </summary>
        public const string LICENSE_HARDWARE_KEY_SAVE = "MPLicenseWeb/HardwareKey/Save";

        /// <summary>
        /// Constant of hardware keys list
        /// </summary>
        public const string LICENSE_HARDWARE_KEYS_GET = "MPLicenseWeb/HardwareKey/Index";

        /// <summary>
        /// Constants of Get hardware keys count
        /// </summary>
        public const string LICENSE_HARDWARE_KEYS_GET_COUNT = "MPLicenseWeb/HardwareKey/GetCount";

        /// <summary>
        /// Constants of Get hardware keys count of Mac address
        /// </summary>
        public const string LICENSE_HARDWARE_KEYS_GET_MAC_COUNT = "MPLicenseWeb/HardwareKey/GetMacCount";

        /// <summary>
        /// Constant of Save hardware key activation
        /// </summary>
        public const string LICENSE_HARDWARE_KEY_ACTIVATION_SAVE = "MPLicenseWeb/HardwareKeyActivation/Save";

        /// <summary>
        /// Constant of hardware key activations list
        /// </summary>
        public const string LICENSE_HARDWARE_KEY_ACTIVATIONS_GET = "MPLicenseWeb/HardwareKeyActivation/Index";

        /// <summary>
        /// Constants of Get hardware key activations count
        /// </summary>
        public const string LICENSE_HARDWARE_KEY_GET_ACTIVATIONS_COUNT = "MPLicenseWeb/HardwareKeyActivation/GetCount";
    }
}
