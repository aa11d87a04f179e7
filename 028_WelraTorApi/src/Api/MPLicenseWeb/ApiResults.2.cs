using System;
using System.Collections.Generic;
using WelraTor.Api.Models;
using WelraTor.Api.Managers;
using Utility.Status;

namespace WelraTor.Api.Api.MPLicenseWeb
{
    /// <summary>
    /// Container only: every licence result type is nested inside it, so callers name them as
    /// ApiResults.LicenseResult and so on. Each nested type keeps the same three constructors as
    /// its RestResult base: an empty one, one taking a status with an optional exception, and one
    /// taking a status with an error text.
    /// </summary>
    public class ApiResults
    {
        /// <summary>
        /// The instance constructor does nothing; nothing here reads instance state.
        /// </summary>
        public ApiResults()
        {
        }
		
		/// <summary>Count of licenses</summary>
		public class CountResult: RestResult
        {
			/// <summary>Count of licenses</summary>
            public int Total;

			/// <summary>Count of licenses result default constructor</summary>
			public CountResult() { }

			/// <summary>Count of licenses result constructor</summary>
			public CountResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>Count of licenses result constructor</summary>
			public CountResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>licenses list result response</summary>
		public class LicensesResult: RestResult
        {
			/// <summary>List of licenses</summary>
            public List<LicenseRestModel> Licenses;
			/// <summary>Count of licenses</summary>
            public int Total;

			/// <summary>Licenses result default constructor</summary>
			public LicensesResult() { }

			/// <summary>Licenses result constructor</summary>
			public LicensesResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>Licenses result constructor</summary>
			public LicensesResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license Single result response</summary>
		public class LicenseResult: RestResult
        {
			/// <summary>license</summary>
            public LicenseRestModel License;

			/// <summary>license Single result default constructor</summary>
			public LicenseResult() { }

			/// <summary>license Single result constructor</summary>
			public LicenseResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>license Single result constructor</summary>
			public LicenseResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>generate license_key result response</summary>
		public class GenerateLicenseKeyResult: RestResult
        {
			/// <summary>license_key</summary>
            public string LicenseKey;

			/// <summary>generate license_key result default constructor</summary>
			public GenerateLicenseKeyResult() { }

			/// <summary>generate license_key result constructor</summary>
			public GenerateLicenseKeyResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>generate license_key result constructor</summary>
			public GenerateLicenseKeyResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>licenseActivations list result response</summary>
		public class LicenseActivationsResult: RestResult
        {
			/// <summary>List of licenseActivations</summary>
            public List<LicenseActivationRestModel> LicenseActivations;

			/// <summary>LicenseActivations result default constructor</summary>
			public LicenseActivationsResult() { }

			/// <summary>LicenseActivations result constructor</summary>
			public LicenseActivationsResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>LicenseActivations result constructor</summary>
			public LicenseActivationsResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_activation Single result response</summary>
		public class LicenseActivationResult: RestResult
        {
			/// <summary>license_activation</summary>
            public LicenseActivationRestModel LicenseActivation;

			/// <summary>license_activation Single result default constructor</summary>
			public LicenseActivationResult() { }

			/// <summary>license_activation Single result constructor</summary>
			public LicenseActivationResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>license_activation Single result constructor</summary>
			public LicenseActivationResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_attribute Single result response</summary>
		public class LicenseAttributeResult: RestResult
        {
			/// <summary>license_attribute</summary>
            public LicenseAttributeRestModel LicenseAttribute;

			/// <summary>license_attribute Single result default constructor</summary>
			public LicenseAttributeResult() { }

			/// <summary>license_attribute Single result constructor</summary>
			public LicenseAttributeResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>license_attribute Single result constructor</summary>
			public LicenseAttributeResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_hardware_keys list result response</summary>
		public class LicenseHardwareKeysResult: RestResult
        {
			/// <summary>List of license_hardware_keys</summary>
            public List<LicenseHardwareKeyRestModel> HardwareKeys;

			/// <summary>LicenseHardwareKeys result default constructor</summary>
			public LicenseHardwareKeysResult() { }

			/// <summary>LicenseHardwareKeys result constructor</summary>
			public LicenseHardwareKeysResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>LicenseHardwareKeys result constructor</summary>
			public LicenseHardwareKeysResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_hardware_key Single result response</summary>
		public class LicenseHardwareKeyResult: RestResult
        {
			/// <summary>license_hardware_key</summary>
            public LicenseHardwareKeyRestModel HardwareKey;

			/// <summary>license_hardware_key Single result default constructor</summary>
			public LicenseHardwareKeyResult() { }

			/// <summary>license_hardware_key Single result constructor</summary>
			public LicenseHardwareKeyResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>license_hardware_key Single result constructor</summary>
			public LicenseHardwareKeyResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_hardware_key_activations list result response</summary>
		public class LicenseHardwareKeyActivationsResult: RestResult
        {
			/// <summary>List of license_hardware_key_activations</summary>
            public List<LicenseHardwareKeyActivationRestModel> Activations;

			/// <summary>LicenseHardwareKeyActivations result default constructor</summary>
			public LicenseHardwareKeyActivationsResult() { }

			/// <summary>LicenseHardwareKeyActivations result constructor</summary>
			public LicenseHardwareKeyActivationsResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>LicenseHardwareKeyActivations result constructor</summary>
			public LicenseHardwareKeyActivationsResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

		/// <summary>license_hardware_key_activation Single result response</summary>
		public class LicenseHardwareKeyActivationResult: RestResult
        {
			/// <summary>license_hardware_key_activation</summary>
            public LicenseHardwareKeyActivationRestModel Activation;

			/// <summary>license_hardware_key_activation Single result default constructor</summary>
			public LicenseHardwareKeyActivationResult() { }

			/// <summary>license_hardware_key_activation Single result constructor</summary>
			public LicenseHardwareKeyActivationResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>license_hardware_key_activation Single result constructor</summary>
			public LicenseHardwareKeyActivationResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
