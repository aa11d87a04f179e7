using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Provides functions for the picture in the primary, gradient, or tiled domain that can be cached to the disk.
    /// </summary>
    public interface ICacheablePicture
    {
        /// <summary>
        /// Gets or sets the path associated with the picture cache.
        /// </summary>
        string CachePath { get; set; }

        /// <summary>
        /// Gets a value showing if the picture is currently cached.
        /// </summary>
        bool IsCached { get; }

        /// <summary>
        /// Loads the picture from the cache.
        /// </summary>
        /// <param name="processingOptions">The processing options.</param>
        /// <returns>Instance of the data object.</returns>
        Picture Load(ProcessingOptions processingOptions, bool createNew = false);

        /// <summary>
        /// Removes the picture from the cache and releases its resources.
        /// </summary>
        /// <param name="processingOptions">The processing options.</param>
        void Unload(ProcessingOptions processingOptions);
    }
}
