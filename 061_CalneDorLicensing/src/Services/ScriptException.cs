using System;
using System.Runtime.Serialization;

namespace CalneDor.Licensing.Services
{
	/// <summary>
	/// The exception that is thrown when an error occurs during script execution.
	/// </summary>
	[Serializable]
	public class ScriptException : Exception
	{
		public ScriptException()
		{
		}
		public ScriptException(string message) : base(message)
		{
		}
		public ScriptException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization constructor that goes with [Serializable], used when the exception is
		/// deserialized.
		/// </summary>
		protected ScriptException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
