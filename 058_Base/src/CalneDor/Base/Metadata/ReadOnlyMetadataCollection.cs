using System.Collections.Generic;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Defines a read-only collection of <see cref="MetadataTag"/> instances.
    /// </summary>
    public sealed class ReadOnlyMetadataCollection
        : MetadataCollectionBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyMetadataCollection"/> class,
        /// referencing the given <see cref="MetadataTag"/> instances of a <see cref="MetadataCollectionBase"/>.
        /// </summary>
        /// <param name="colMetadata">A <see cref="IEnumerable{T}"/> collection of <see cref="MetadataTag"/> instances.</param>
        public ReadOnlyMetadataCollection(IEnumerable<MetadataTag> colMetadata)
            : base(colMetadata)
        { }

        #endregion
    }
}
