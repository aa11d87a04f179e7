using System;
using System.Runtime.Serialization;

namespace CalneDor.Licensing
{
	/// <summary>
	/// The exception that is thrown when a license cannot be read or written, or when no valid
	/// license allows the use of a product.
	/// </summary>
	[Serializable]
	public class LicensingException : Exception
	{
		public LicensingException()
		{
		}
		public LicensingException(string message) : base(message)
		{
		}
		public LicensingException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected LicensingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
