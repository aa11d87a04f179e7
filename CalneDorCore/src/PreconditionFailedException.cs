using System;
using System.Runtime.Serialization;

namespace CalneDor.Core
{
    /// <summary>
    /// The exception that is thrown when a precondition checked by <see cref="Checks"/> does not hold.
    /// It is an <see cref="ArgumentException"/>, so callers that map argument errors catch it too.
    /// </summary>
    [Serializable]
    public class PreconditionFailedException : ArgumentException
    {
        public PreconditionFailedException()
        {
        }

        public PreconditionFailedException(string message)
            : base(message)
        {
        }

        public PreconditionFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PreconditionFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
