using System;
using System.Collections.Generic;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;

namespace WelraTor.Api.Api.MPLicenseWeb
{
    /// <summary>
    /// Public class ApiResults contains results request classes
    /// </summary>
    public class ApiResults
    {
        public ApiResults()
        {

        }

        /// <summary>
        /// Public class CountResult contains total count
        /// </summary>
        public class CountResult : RestResult
        {
            public int Total;

            /// <summary>
            /// Constructor
            /// </summary>
            public CountResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public CountResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public CountResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseResult contains license info
        /// </summary>
        public class LicenseResult : RestResult
        {
            public LicenseRestModel License;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicensesResult contains list of licenses info
        /// </summary>
        public class LicensesResult : RestResult
        {
            /// <summary>
            /// Non-null on OK results, and null on results built from an exception.
            /// </summary>
            public List<LicenseRestModel> Licenses;

            /// <summary>
            /// Total comes from the server's "Total" key when it is present, otherwise it stays 0.
            /// </summary>
            public int Total;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicensesResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicensesResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicensesResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class GenerateLicenseKeyResult contains generated license key
        /// </summary>
        public class GenerateLicenseKeyResult : RestResult
        {
            /// <summary>
            /// Holds the key text as the server returns it, and is null on error results.
            /// </summary>
            public string LicenseKey;

            /// <summary>
            /// Constructor
            /// </summary>
            public GenerateLicenseKeyResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public GenerateLicenseKeyResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public GenerateLicenseKeyResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseActivationResult contains license activation info
        /// </summary>
        public class LicenseActivationResult : RestResult
        {
            public LicenseActivationRestModel LicenseActivation;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseActivationsResult contains list of license activation info
        /// </summary>
        public class LicenseActivationsResult : RestResult
        {
            /// <summary>
            /// Non-null only on OK results. This result has no Total field, so counts come from
            /// GetCount.
            /// </summary>
            public List<LicenseActivationRestModel> LicenseActivations;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationsResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationsResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseActivationsResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseAttributeResult contains license attribute info
        /// </summary>
        public class LicenseAttributeResult : RestResult
        {
            /// <summary>
            /// Filled from the response's "Attribute" key.
            /// </summary>
            public LicenseAttributeRestModel LicenseAttribute;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseAttributeResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseAttributeResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseAttributeResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseHardwareKeyResult contains license hardware key info
        /// </summary>
        public class LicenseHardwareKeyResult : RestResult
        {
            public LicenseHardwareKeyRestModel HardwareKey;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseHardwareKeysResult contains list of license hardware keys info
        /// </summary>
        public class LicenseHardwareKeysResult : RestResult
        {
            /// <summary>
            /// Non-null only on OK results, including an empty list when the key is absent.
            /// </summary>
            public List<LicenseHardwareKeyRestModel> HardwareKeys;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeysResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeysResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeysResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseHardwareKeyActivationResult contains license hardware key activation info
        /// </summary>
        public class LicenseHardwareKeyActivationResult : RestResult
        {
            public LicenseHardwareKeyActivationRestModel Activation;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }

        /// <summary>
        /// Public class LicenseHardwareKeyActivationsResult contains list of license hardware key activation info
        /// </summary>
        public class LicenseHardwareKeyActivationsResult : RestResult
        {
            /// <summary>
            /// Non-null only on OK results. Counts come from the matching GetCount call.
            /// </summary>
            public List<LicenseHardwareKeyActivationRestModel> Activations;

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationsResult() : base() { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationsResult(Utility.Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            { }

            /// <summary>
            /// Constructor
            /// </summary>
            public LicenseHardwareKeyActivationsResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
            { }
        }
    }
}
