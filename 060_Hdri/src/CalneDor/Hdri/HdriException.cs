/*
 * Declares a serializable exception derived from ApplicationException, whose constructors pass
 * message and inner exception straight to the base class.
 */
using System;

namespace CalneDor.Hdri {

    [Serializable]
    public class HdriException : ApplicationException {
        public HdriException() {
        }

        public HdriException(String message) : base(message) {
        }

        public HdriException(string message, System.Exception innerException) : base(message, innerException) {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data during deserialization.
        /// </summary>
        protected HdriException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }
}
