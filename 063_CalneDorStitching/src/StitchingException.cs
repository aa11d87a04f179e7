/*
 * Declares a serializable exception for stitching errors, built on ApplicationException, whose
 * constructors pass their arguments unchanged to the base class.
 */
using System;

namespace CalneDor.Stitching
{
    [Serializable]
    public class StitchingException : ApplicationException
    {
        // Constructors
        public StitchingException() : base() {}
        public StitchingException(String message) : base(message) {}
        public StitchingException(String message, Exception innerException) : base(message, innerException) {}
        /// <summary>
        /// Formatter-based serialization calls this constructor to rebuild the exception from saved
        /// data.
        /// </summary>
        protected StitchingException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
