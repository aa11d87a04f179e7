using System;
using System.IO;
using CoreChecks = CalneDor.Core.Checks;

namespace CalneDor.Licensing
{
	/// <summary>
	/// The license check of the CalneDor libraries, and (because this class hides
	/// <see cref="CalneDor.Core.Checks"/> inside the CalneDor.Licensing namespaces) the precondition
	/// checks this assembly uses, passed on to <see cref="CalneDor.Core.Checks"/>.
	/// </summary>
	public static class Checks
	{
		/// <summary>The folder under the common application data folder that holds the license.</summary>
		public const string LicenseDirectoryName = "CalneDor";

		/// <summary>The product id the license must be issued for.</summary>
		public const string LicensedProductId = "calnedor";

		private static readonly object SyncRoot = new object();
		private static ProductLicense validLicense;

		/// <summary>
		/// Checks that a valid license for the CalneDor libraries is installed: the license file
		/// (<see cref="ProductLicense.GetPath"/>) must exist and decrypt, be issued for
		/// <see cref="LicensedProductId"/>, and, for a trial license, be younger than
		/// <paramref name="trialPeriod"/> days. Throws <see cref="LicensingException"/> otherwise.
		/// </summary>
		public static void CheckLicense(int trialPeriod)
		{
			CoreChecks.CheckTrue(trialPeriod > 0);

			ProductLicense license = GetValidLicense();
			if (license.IsTrial && license.GetTrialPeriodRemainingDays(trialPeriod) == 0)
				throw new LicensingException("The trial license has expired.");
		}

		/// <summary>
		/// Checks that a valid license allows the given feature or product; the license must be
		/// valid as for <see cref="CheckLicense(int)"/> with the default trial period.
		/// </summary>
		public static void CheckLicense(Enum feature)
		{
			CoreChecks.CheckNotNull(feature);
			try
			{
				CheckLicense(ProductLicense.DefaultTrialPeriod);
			}
			catch (LicensingException exception)
			{
				throw new LicensingException(string.Format("'{0}' is not licensed: {1}", feature, exception.Message), exception);
			}
		}

		private static ProductLicense GetValidLicense()
		{
			lock (SyncRoot)
			{
				if (validLicense != null) return validLicense;

				string path = ProductLicense.GetPath(LicenseDirectoryName, LicensedProductId);
				if (!File.Exists(path))
					throw new LicensingException(string.Format("No license is installed ({0}).", path));

				ProductLicense license = ProductLicense.FromFile(path);
				if (!string.Equals(license.ProductId, LicensedProductId, StringComparison.Ordinal))
					throw new LicensingException("The license is issued for another product.");

				validLicense = license;
				return license;
			}
		}

		#region Precondition checks (CalneDor.Core.Checks)

		internal static void CheckTrue(bool condition) { CoreChecks.CheckTrue(condition); }
		internal static void CheckFalse(bool condition) { CoreChecks.CheckFalse(condition); }
		internal static void CheckNotNull(object value) { CoreChecks.CheckNotNull(value); }
		internal static void CheckEqual<T>(T value, T expected) { CoreChecks.CheckEqual(value, expected); }
		internal static void CheckNotEqual<T>(T value, T unexpected) { CoreChecks.CheckNotEqual(value, unexpected); }
		internal static void CheckBounds(int value, int minimum, int maximum) { CoreChecks.CheckBounds(value, minimum, maximum); }
		internal static void CheckString(string value) { CoreChecks.CheckString(value); }
		internal static void CheckPath(string path) { CoreChecks.CheckPath(path); }
		internal static void CheckFileExists(string path) { CoreChecks.CheckFileExists(path); }
		internal static void CheckUrl(string url) { CoreChecks.CheckUrl(url); }
		internal static void CheckXmlName(string name) { CoreChecks.CheckXmlName(name); }
		internal static bool CheckHashStringSafe(string hash, Core.HashType hashType) { return CoreChecks.CheckHashStringSafe(hash, hashType); }

		#endregion
	}
}
