using System;
using System.Runtime.Serialization;

namespace CalneDor.Base
{
    /// <summary>
    /// The exception that is thrown when a picture provider item cannot load its picture.
    /// </summary>
    [Serializable]
    public class PictureProviderException : Exception
    {
        public PictureProviderException()
        { }

        public PictureProviderException(string message)
            : base(message)
        { }

        public PictureProviderException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected PictureProviderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
