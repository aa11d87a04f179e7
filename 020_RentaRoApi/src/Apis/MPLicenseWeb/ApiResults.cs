using System.Collections.Generic;
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPLicenseWeb
{
	#region ApiResults
	
	/// <summary>
	/// Collection of the results.
	/// </summary>
    public class ApiResults
	{		
		#region Counts

		/// <summary>
		/// The result for a count.
		/// </summary>
		public class CountResult : RestResult
		{
			/// <summary>
			/// The number of rows found.
			/// </summary>
			public int Total;

			/// <summary>
			/// Constructor.
			/// </summary>
			public CountResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public CountResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public CountResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		#endregion Counts

		#region Licenses

		/// <summary>
		/// The result for the list of licenses.
		/// </summary>
		public class LicensesResult : RestResult
		{
			/// <summary>
			/// The list of licenses.
			/// </summary>
			public List<LicenseRestModel> Licenses;

			/// <summary>
			/// The number of rows found.
			/// </summary>
			public int Total;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicensesResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicensesResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicensesResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for a license
		/// </summary>
		public class LicenseResult : RestResult
		{
			/// <summary>
			/// The license.
			/// </summary>
			public LicenseRestModel License;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for a license key generation.
		/// </summary>
		public class GenerateLicenseKeyResult : RestResult
		{
			/// <summary>
			/// The license key.
			/// </summary>
			public string LicenseKey;

			/// <summary>
			/// Constructor.
			/// </summary>
			public GenerateLicenseKeyResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public GenerateLicenseKeyResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public GenerateLicenseKeyResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}
		#endregion Licenses

		#region Activations

		/// <summary>
		/// The result for the list of license activations.
		/// </summary>
		public class LicenseActivationsResult : RestResult
		{
			/// <summary>
			/// The list of license activations.
			/// </summary>
			public List<LicenseActivationRestModel> LicenseActivations;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseActivationsResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseActivationsResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseActivationsResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for a license activation
		/// </summary>
		public class LicenseActivationResult : RestResult
		{
			/// <summary>
			/// The license activation.
			/// </summary>
			public LicenseActivationRestModel LicenseActivation;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseActivationResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseActivationResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseActivationResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}
		#endregion Activations

		#region Attributes

		/// <summary>
		/// The result for a license attribute
		/// </summary>
		public class LicenseAttributeResult : RestResult
		{
			/// <summary>
			/// The license atribbute.
			/// </summary>
			public LicenseAttributeRestModel LicenseAttribute;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseAttributeResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseAttributeResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseAttributeResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		#endregion Attributes

		#region Hardware Keys

		/// <summary>
		/// The result for the list of hardware keys.
		/// </summary>
		public class LicenseHardwareKeysResult : RestResult
		{
			/// <summary>
			/// The list of license hardware keys.
			/// </summary>
			public List<LicenseHardwareKeyRestModel> HardwareKeys;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseHardwareKeysResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseHardwareKeysResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseHardwareKeysResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for a license key
		/// </summary>
		public class LicenseHardwareKeyResult : RestResult
		{
			/// <summary>
			/// The license hardware key.
			/// </summary>
			public LicenseHardwareKeyRestModel HardwareKey;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseHardwareKeyResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseHardwareKeyResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseHardwareKeyResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		#endregion Hardware Keys

		#region Hardware Keys Activations

		/// <summary>
		/// The result for the list of license activations.
		/// </summary>
		public class LicenseHardwareKeyActivationsResult : RestResult
		{
			/// <summary>
			/// The list of license activations.
			/// </summary>
			public List<LicenseHardwareKeyActivationRestModel> Activations;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseHardwareKeyActivationsResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseHardwareKeyActivationsResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseHardwareKeyActivationsResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for a license activation
		/// </summary>
		public class LicenseHardwareKeyActivationResult : RestResult
		{
			/// <summary>
			/// The license activation.
			/// </summary>
			public LicenseHardwareKeyActivationRestModel Activation;

			/// <summary>
			/// Constructor.
			/// </summary>
			public LicenseHardwareKeyActivationResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public LicenseHardwareKeyActivationResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public LicenseHardwareKeyActivationResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		#endregion Hardware Keys Activations
    }

	#endregion ApiResults
}
