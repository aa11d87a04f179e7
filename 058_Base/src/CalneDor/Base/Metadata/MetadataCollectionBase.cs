using System;
using System.Collections;
using System.Collections.Generic;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Provides access to image metadata.
    /// Base class for <see cref="MetadataCollection"/> and <see cref="ReadOnlyMetadataCollection"/>.
    /// </summary>
    public abstract class MetadataCollectionBase : IEnumerable<MetadataTag>, ICollection
    {
        #region Constructor

        /// <summary>
        /// Only available through new base class constructors.
        /// </summary>
        /// <param name="colMetadata">The <see cref="MetadataTag"/> instances to be added to this collection.</param>
        protected internal MetadataCollectionBase(IEnumerable<MetadataTag> colMetadata)
        {
            // A null source is rejected before any tag is stored, so a failed call leaves nothing
            // half-built.
            Checks.CheckNotNull(colMetadata);

            // Dictionary.Add throws on a repeated key, so two source tags with the same Key make
            // construction fail; the tags are stored by reference, not copied.
            foreach (MetadataTag t in colMetadata)
                _colTags.Add(t.Key, t);
        }

        /// <summary>
        /// Only available through new base class constructors.
        /// </summary>
        protected internal MetadataCollectionBase()
        { }

        #endregion
        #region Static cctor

        /// <summary>
        /// This runs once, before the first use of any member of the type, so the license check
        /// comes before any collection is created.
        /// </summary>
        static MetadataCollectionBase()
        {
            // verify license
            CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.Feature.MetadataEdit);
        }

        #endregion
        #region Private fields

        /// <summary>
        /// Contains <see cref="MetadataTag"/> instances, sorted by <see cref="MetadataTag.Key"/>.
        /// </summary>
        private readonly Dictionary<TagKey, MetadataTag> _colTags = new Dictionary<TagKey, MetadataTag>();

        #endregion
        #region Protected field property

        /// <summary>
        /// Contains <see cref="MetadataTag"/> instances, sorted by <see cref="MetadataTag.Key"/>.
        /// </summary>
        protected internal Dictionary<TagKey, MetadataTag> ColTags
        {
            // Callers get the live dictionary, so changes through it show up in this collection at
            // once.
            get { return _colTags; }
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the number of <see cref="MetadataTag"/> instances contained in this collection.
        /// </summary>
        public int Count
        {
            get { return _colTags.Count; }
        }

        /// <summary>
        /// Gets whether this collection is synchronized (always <b>false</b> for now).
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to this collection (this instance).
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Gets a <see cref="MetadataTag"/> that respresents a certain metadata, or a null reference if it is not contained within this collection.
        /// </summary>
        /// <param name="key">A <see cref="TagKey"/> value.</param>
        /// <returns></returns>
        public MetadataTag GetTag(TagKey key)
        {
            // TagKey.Undefined is refused outright rather than reported as missing.
            Checks.CheckNotEqual(key, TagKey.Undefined);

            if (_colTags.TryGetValue(key, out MetadataTag t))
                return t;
            return null;
        }

        /// <summary>
        /// Gets the value of the <see cref="MetadataTag"/> that respresents a certain metadata.
        /// An exception is thrown if this collection does not contain the specified metadata,
        /// unless <see cref="ContainsTag"/> returns true for <i>key</i>.
        /// </summary>
        /// <param name="key">A <see cref="TagKey"/> value.</param>
        /// <returns></returns>
        public object GetTagValue(TagKey key)
        {
            // A missing key fails this check before the indexer is reached, so
            // KeyNotFoundException is never the error a caller sees.
            Checks.CheckTrue(ContainsTag(key));

            return _colTags[key].Value;
        }

        /// <summary>
        /// Gets the value of the <see cref="MetadataTag"/> that respresents a certain metadata.
        /// The specified default value is returned if this collection does not contain the requested item.
        /// </summary>
        /// <param name="key">A <see cref="TagKey"/> value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public object GetTagValue(TagKey key, object defaultValue)
        {
            Checks.CheckNotEqual(key, TagKey.Undefined);
            // A null default is refused, so a null result can only come from a stored tag whose
            // Value is null.
            Checks.CheckNotNull(defaultValue);

            if (_colTags.TryGetValue(key, out MetadataTag t))
                return t.Value;

            return defaultValue;
        }

        /// <summary>
        /// Gets whether this collection contains the specified metadata.
        /// </summary>
        /// <param name="key">A <see cref="TagKey"/> value.</param>
        /// <returns></returns>
        public bool ContainsTag(TagKey key)
        {
            Checks.CheckNotEqual(key, TagKey.Undefined);

            return _colTags.ContainsKey(key);
        }

        /// <summary>
        /// Copies the <see cref="MetadataTag"/> instances in this collection to the given array.
        /// The emitted <see cref="MetadataTag"/> instances are not copies of the originals.
        /// You can use <see cref="MetadataTag.Clone()"/> to make a copy.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(Array array, int index)
        {
            Checks.CheckType(array, typeof(MetadataTag[]));
            // An empty array is refused even when this collection is empty, so copying zero tags
            // still needs at least one slot.
            Checks.CheckTrue(array.Length > 0);
            Checks.CheckEqual(array.Rank, 1);
            // Only the start index is checked; a collection larger than the space left after index
            // makes SetValue throw partway through, after some slots have been written.
            Checks.CheckBounds(index, 0, array.Length - 1);

            // Tags are written in dictionary enumeration order; with no removals that is usually
            // insertion order, but nothing here sorts by key.
            foreach (MetadataTag t in _colTags.Values)
            {
                array.SetValue(t, index);
                index++;
            }
        }

        #endregion
        #region Public enumerators

        IEnumerator<MetadataTag> IEnumerable<MetadataTag>.GetEnumerator()
        {
            // Changing the collection while this enumerator is in use makes the next MoveNext
            // throw.
            return _colTags.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets a <see cref="IEnumerator"/> instance that provides access to the individual <see cref="MetadataTag"/> instances
        /// in this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return _colTags.Values.GetEnumerator();
        }

        #endregion
    }
}
