using System;
using System.Globalization;
using System.Linq;
using CalneDor.Core;

namespace CalneDor.Licensing.Services
{
	/// <summary>
	/// Describes product version and provides facilities for parsing product version numbers.
	/// </summary>
	public struct ProductVersion : IComparable<ProductVersion>, IEquatable<ProductVersion>
	{
		/// <summary>
		/// Each component must lie in 0..65535 so that it fits in its own 16 bits of the value from
		/// ToInt64.
		/// </summary>
		private const char Separator = '.';
		private const int MinNumber = 0;
		private const int MaxNumber = 0xffff;
		/// <summary>
		/// One more than MaxNumber, so components never spill into each other. For example, 1.2.3
		/// packs to 1*65536*65536 + 2*65536 + 3 = 4295098371.
		/// </summary>
		private const long Factor = 65536L;
		/// <summary>
		/// 0.0.0 doubles as the "no version" value. TryParse returns it on failure, and a parsed
		/// "0.0.0" also reports IsEmpty.
		/// </summary>
		public static ProductVersion Empty = new ProductVersion(0, 0, 0);

		private readonly int major;
		private readonly int minor;
		private readonly int build;

		/// <summary>
		/// Gets the value of the major version component.
		/// </summary>
		public int Major
		{
			get { return major; }
		}

		/// <summary>
		/// Gets the value of the minor version component.
		/// </summary>
		public int Minor
		{
			get { return minor; }
		}

		/// <summary>
		/// Gets the value of the build version component.
		/// </summary>
		public int Build
		{
			get { return build; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return Equals(Empty); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductVersion"/> struct using the specified
		/// major, minor and build version numbers.
		/// </summary>
		/// <param name="major">The major version number.</param>
		/// <param name="minor">The minor version number.</param>
		/// <param name="build">The build version number.</param>
		public ProductVersion(int major, int minor, int build)
		{
			Checks.CheckBounds(major, MinNumber, MaxNumber);
			Checks.CheckBounds(minor, MinNumber, MaxNumber);
			Checks.CheckBounds(build, MinNumber, MaxNumber);

			this.major = major;
			this.minor = minor;
			this.build = build;
		}

		/// <summary>
		/// Inverse of ToInt64, so 4295098371 gives 1.2.3 again. A negative number, or one of 2^48
		/// and above, yields a component outside the bounds and fails the constructor's check.
		/// </summary>
		public static ProductVersion FromInt64(long versionNumber)
		{
			var major = (int)(versionNumber / (Factor * Factor));
			versionNumber -= major * Factor * Factor;
			var minor = (int)(versionNumber / Factor);
			versionNumber -= minor * Factor;
			var build = (int)versionNumber;

			return new ProductVersion(major, minor, build);
		}

		/// <summary>
		/// Converts the specified <see cref="Version"/> instance to a <see cref="ProductVersion"/>
		/// instance.
		/// </summary>
		public static ProductVersion FromVersion(Version version)
		{
			// Version.Build is -1 when a Version was built from two components, and the bounds
			// check then fails.
			return new ProductVersion(version.Major, version.Minor, version.Build);
		}

		public static ProductVersion Parse(string versionString)
		{
			ProductVersion result;
			if (!TryParse(versionString, out result))
				throw new FormatException(string.Format("", versionString ?? string.Empty));
			return result;
		}

		public long ToInt64()
		{
			// Each component is below Factor, so ordering these numbers orders versions by major,
			// then minor, then build.
			return major * Factor * Factor + minor * Factor + build;
		}

		public static bool TryParse(string versionString, out ProductVersion productVersion)
		{
			if (string.IsNullOrEmpty(versionString))
			{
				productVersion = Empty;
				return false;
			}

			versionString = versionString.RemoveWhitespace();
			// RemoveEmptyEntries drops empty parts, so "1..2.3" or ".1.2.3" still yields three
			// parts and is accepted.
			var versionStringParts = versionString.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries);
			if (versionStringParts.Length != 3 || versionStringParts.Any(part => part.Any(ch => ch < '0' || ch > '9')))
			{
				productVersion = Empty;
				return false;
			}

			// The digits-only check keeps signs out, but a part too long for int still makes
			// int.Parse throw OverflowException rather than return false.
			var versionNumbers = versionStringParts.Select(part => int.Parse(part, NumberStyles.Integer, CultureInfo.InvariantCulture)).ToArray();

			// Keeps this path within the constructor's bounds check.
			if (versionNumbers.Any(number => number < 0 || number > 0xffff))
			{
				productVersion = Empty;
				return false;
			}

			productVersion = new ProductVersion(versionNumbers[0], versionNumbers[1], versionNumbers[2]);
			return true;
		}

		#region Misc. overrides

		public override bool Equals(object obj)
		{
			if (!(obj is ProductVersion))
				return false;
			else
				return Equals((ProductVersion)obj);
		}

		public override int GetHashCode()
		{
			// Equal versions hash alike. Permutations such as 1.2.3 and 3.2.1 collide.
			return major.GetHashCode() ^ minor.GetHashCode() ^ build.GetHashCode();
		}

		public override string ToString()
		{
			return major + "." + minor + "." + build;
		}

		#endregion

		#region Operators

		public static bool operator >(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return productVersionA.CompareTo(productVersionB) > 0;
		}
		public static bool operator <(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return productVersionA.CompareTo(productVersionB) < 0;
		}
		public static bool operator >=(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return productVersionA.CompareTo(productVersionB) >= 0;
		}
		public static bool operator <=(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return productVersionA.CompareTo(productVersionB) <= 0;
		}
		public static bool operator ==(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return productVersionA.Equals(productVersionB);
		}
		public static bool operator !=(ProductVersion productVersionA, ProductVersion productVersionB)
		{
			return !productVersionA.Equals(productVersionB);
		}

		#endregion

		#region Implementation of IComparable<ProductVersion>

		public int CompareTo(ProductVersion other)
		{
			return ToInt64().CompareTo(other.ToInt64());
		}

		#endregion

		#region Implementation of IEquatable<ProductVersion>

		public bool Equals(ProductVersion other)
		{
			return major == other.major
				&& minor == other.minor
				&& build == other.build;
		}

		#endregion
	}
}
