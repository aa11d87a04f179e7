using System;
using System.Xml.Serialization;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Defines options specific to an image format.
    /// </summary>
    /// <remarks>
    /// These options are supported by the image codec.
    /// </remarks>
    [Flags]
    public enum ImageFormatOptions
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Support for reading a multi-image/multi-document file.
        /// </summary>
        DirectoryRead = 0x0001,

        /// <summary>
        /// Support for reading an image file.
        /// </summary>
        FileRead = 0x0004,

        /// <summary>
        /// Support for reading a stream.
        /// </summary>
        StreamRead = 0x0010,

        /// <summary>
        /// Support for writing a multi-image directory.
        /// </summary>
        DirectoryWrite = 0x0002,

        /// <summary>
        /// Support for writing an image file.
        /// </summary>
        FileWrite = 0x0008,

        /// <summary>
        /// Support for writing to a stream.
        /// </summary>
        StreamWrite = 0x0020,

        /// <summary>
        /// Support for file optimization.
        /// </summary>
        StreamOptimize = 0x0040
    }
}
