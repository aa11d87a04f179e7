using System.Collections.Generic;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Defines a collection of <see cref="MetadataTag"/> instances.
    /// </summary>
    public sealed class MetadataCollection
        : MetadataCollectionBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataCollection"/> class,
        /// referencing the given <see cref="MetadataTag"/> instances of a <see cref="MetadataCollectionBase"/>.
        /// </summary>
        /// <param name="colMetadata">A <see cref="IEnumerable{T}"/> collection of <see cref="MetadataTag"/> instances.</param>
        /// <remarks>
        /// Make sure not to modify the original <see cref="MetadataCollectionBase"/> instance!
        /// </remarks>
        public MetadataCollection(IEnumerable<MetadataTag> colMetadata)
            : base(colMetadata)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataCollection"/> class.
        /// </summary>
        public MetadataCollection()
        { }

        #endregion
        #region Public methods

        /// <summary>
        /// Adds or updates the provided <see cref="MetadataTag"/> instances by <see cref="MetadataTag.Key"/>
        /// to this collection.
        /// </summary>
        /// <param name="colMetadata">A <see cref="IEnumerable{T}"/> collection of <see cref="MetadataTag"/> instances.</param>
        public void SetTags(IEnumerable<MetadataTag> colMetadata)
        {
            // Tags are applied one by one, so a failure on one tag leaves the earlier tags already
            // set.
            Checks.CheckNotNull(colMetadata);

            foreach (MetadataTag t in colMetadata)
                SetTag(t);
        }

        /// <summary>
        /// Adds or updates the provided <see cref="MetadataTag"/> instance to this collection.
        /// </summary>
        /// <param name="tag">A <see cref="MetadataTag"/> instance.</param>
        public void SetTag(MetadataTag tag)
        {
            Checks.CheckNotNull(tag);
            // When the key exists only the Value moves across, onto a copy of the stored instance,
            // and the passed tag is not kept.
            if (ColTags.TryGetValue(tag.Key, out MetadataTag oldTag))
            {
                // The existing tag is copied before the change, so any other collection that holds
                // the same instance keeps its value.
                MetadataTag newTag = (MetadataTag) oldTag.Clone();
                newTag.Value = tag.Value;
                ColTags[tag.Key] = newTag;
                return;
            }

            // New keys store the passed instance itself, so later changes to it also change this
            // collection.
            ColTags.Add(tag.Key, tag);
        }

        /// <summary>
        /// Removes metadata with the given <see cref="MetadataTag.Key"/> from this collection.
        /// </summary>
        /// <param name="key">A <see cref="MetadataTag.Key"/>.</param>
        public void RemoveTag(TagKey key)
        {
            // Removing a key that is not present fails the check instead of doing nothing;
            // TagKey.Undefined is not refused separately here.
            Checks.CheckTrue(ColTags.ContainsKey(key));

            ColTags.Remove(key);
        }

        /// <summary>
        /// Merges tags from another collection into this one. Existing <see cref="MetadataTag"/> instances
        /// will be overwritten.
        /// </summary>
        /// <param name="colMetadata">A <see cref="MetadataCollectionBase"/> instance.</param>
        public void Merge(MetadataCollectionBase colMetadata)
        {
            Checks.CheckNotNull(colMetadata);
            // Values are copied into matching tags already here; tags only in the source are added
            // as the same instances, shared with the source.
            foreach (MetadataTag t in colMetadata.ColTags.Values)
                SetTag(t);
        }

        /// <summary>
        /// Returns a clone of this <see cref="MetadataCollection"/>.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            MetadataCollection col = new MetadataCollection();
            // Each tag is cloned before it is added, so the copy shares no tag instances with this
            // collection.
            foreach (MetadataTag t in ColTags.Values)
                col.SetTag((MetadataTag) t.Clone());

            return col;
        }

        #endregion
    }
}
