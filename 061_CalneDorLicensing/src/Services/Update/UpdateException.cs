using System;
using System.Runtime.Serialization;

namespace CalneDor.Licensing.Services.Update
{
	/// <summary>
	/// The exception that is thrown when an error occurs during check for updates.
	/// </summary>
	[Serializable]
	public class UpdateException : Exception
	{
		public UpdateException()
		{
		}
		public UpdateException(string message) : base(message)
		{
		}
		public UpdateException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization constructor that goes with [Serializable], used when the exception is
		/// deserialized.
		/// </summary>
		protected UpdateException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
