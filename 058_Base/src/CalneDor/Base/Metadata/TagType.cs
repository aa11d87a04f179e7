using System;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Data type of the metadata tag.
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// Undefined (empty) tag.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Integer.
        /// </summary>
        Integer = 1,

        /// <summary>
        /// Floating-point.
        /// </summary>
        Real = 2,

        /// <summary>
        /// UTF-8 string.
        /// </summary>
        Text = 3,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean = 4,

        /// <summary>
        /// Serialized object.
        /// </summary>
        Blob = 5,

        /// <summary>
        /// DateTime value.
        /// </summary>
        DateTime = 6
    }
}
