using System;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Defines groups of metadata tags.
    /// </summary>
    public enum MetadataTagGroup
    {
        /// <summary>
        /// File tag group.
        /// </summary>
        File = 0,

        /// <summary>
        /// Print tag group.
        /// </summary>
        Print = 1,

        /// <summary>
        /// Publishing tag group.
        /// </summary>
        Publishing = 2,

        /// <summary>
        /// Date and time tag group.
        /// </summary>
        DateTime = 3,

        /// <summary>
        /// Image tag group.
        /// </summary>
        Image = 4,

        /// <summary>
        /// Photo tag group.
        /// </summary>
        Photo = 5,

        /// <summary>
        /// Raw image tag group.
        /// </summary>
        RawImage = 6,

        /// <summary>
        /// User notes tag group.
        /// </summary>
        UserNotes = 7
    }
}
