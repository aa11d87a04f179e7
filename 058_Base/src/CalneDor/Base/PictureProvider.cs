using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Base
{
    /// <summary>
    /// Provides a list of pictures that can be retrieved at the specified size. Besides a file name, such a picture also has its index and, in some cases, a context.
    /// </summary>
    public sealed class PictureProvider : ICollection<PictureProviderItem>, IDisposable
    {
        #region Constants

        /// <summary>
        /// The default color space.
        /// </summary>
        public const ColorSpace DefaultColorSpace = ColorSpace.Rgb;

        /// <summary>
        /// The default number of color planes.
        /// </summary>
        public const int DefaultColorPlanes = 3;

        /// <summary>
        /// The default value of <see cref="BitDepth"/> to be used when loading a picture.
        /// </summary>
        public const BitDepth DefaultBitDepth = BitDepth.Bpp8;

        /// <summary>
        /// The default scale to be used when loading a picture.
        /// </summary>
        public const double DefaultScale = 1;

        /// <summary>
        /// The default value of <b>minimumSize</b> to be used when loading a picture.
        /// </summary>
        public const int DefaultMinimumSize = 32;

        private const ResizingFilterType DefaultResizingFilter = ResizingFilterType.Linear;

        /// <summary>
        /// The name of the XML element that is being used by <see cref="PictureProvider"/>.
        /// </summary>
        public const string XmlName = "PictureProvider";

        private const string ResizingFilterAttributeName = "resizingFilter";

        #endregion

        #region Fields

        private readonly Dictionary<string, PictureProviderItem> _items;

        private readonly object _outputResizingLocker = new object();

        private ResizingFilterType _resizingFilter = DefaultResizingFilter;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the total number of pictures in this instance.
        /// </summary>
        public int Count => _items.Count;

        /// <summary>
        /// Gets the total number of items in this instance.
        /// </summary>
        public int PictureCount => _items.Count;

        /// <summary>
        /// Gets a value indicating whether this instance is read-only. This always returns <b>false</b>.
        /// </summary>
        /// <returns><b>true</b> if this instance is read-only; otherwise, <b>false</b>.</returns>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets or sets the resizing filter of this instance.
        /// </summary>
        public ResizingFilterType ResizingFilter
        {
            get
            {
                return _resizingFilter;
            }
            set
            {
                _resizingFilter = value;
            }
        }

        #endregion

        #region Constructors

        static PictureProvider()
        {
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureProvider"/> class.
        /// </summary>
        public PictureProvider()
            : this(new PictureProviderItem[] { })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureProvider"/> class.
        /// </summary>
        /// <param name="items">The pictures this provider will contain.</param>
        public PictureProvider(IEnumerable<PictureProviderItem> items)
        {
            _items = new Dictionary<string, PictureProviderItem>();
            AddRange(items);
        }

        /// <summary>
        /// Used by FromXml to restore both the filter and the keyed items in one step.
        /// </summary>
        private PictureProvider(ResizingFilterType resizingFilter, IDictionary<string, PictureProviderItem> items)
        {
            _resizingFilter = resizingFilter;
            // The dictionary is copied, so later changes to the passed dictionary do not affect
            // this instance.
            _items = new Dictionary<string, PictureProviderItem>(items);
            foreach (var item in _items.Values)
            {
                item.ParentProvider = this;
            }
        }

        #endregion

        #region Indexing

        private static string GetKey(PictureProviderItem item)
        {
            return GetKey(item.Index, item.Context);
        }

        private static string GetKey(int index, string context)
        {
            // Contexts may hold only letters and dots, so the leading digits always belong to the
            // index and keys cannot collide: index 12 with context "ab" gives "12ab", which is
            // distinct from index 1 with context "2ab" because that context is rejected.
            return index.ToString(CultureInfo.InvariantCulture) + (context ?? string.Empty);
        }

        #endregion

        #region Get pictures

        /// <summary>
        /// Gets the representative picture size of this provider. This is actually the original size of the first picture in this provider.
        /// </summary>
        /// <returns>An <see cref="IntegerSize"/> instance.</returns>
        public IntegerSize GetRepresentativeSize()
        {
            // The first picture in dictionary enumeration order is used. This throws when the
            // provider is empty.
            return _items.First().Value.GetOriginalSize();
        }

        /// <summary>
        /// Gets the original size of the file where the specified picture is stored.
        /// </summary>
        /// <param name="index">The index of the picture.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>An <see cref="IntegerSize"/> instance.</returns>
        public IntegerSize GetOriginalSize(int index, string context = null)
        {
            // An unknown index and context pair throws here rather than returning null.
            return _items[GetKey(index, context)].GetOriginalSize();
        }

        /// <summary>
        /// Loads the specified picture.
        /// </summary>
        /// <param name="index">The index of the picture to load.</param>
        /// <param name="imageSize">The required size of the image to return.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>A <see cref="Picture"/> instance. If no such picture is present among the providers items, <b>null</b> is returned.</returns>
        public Picture LoadPicture(int index, IntegerSize imageSize, string context = null)
        {
            return LoadPicture(index, imageSize, BitDepth.Bpp8, context);
        }

        /// <summary>
        /// Loads the specified picture.
        /// </summary>
        /// <param name="index">The index of the picture to load.</param>
        /// <param name="imageSize">The required size of the image to return.</param>
        /// <param name="bitDepth">A <see cref="BitDepth"/> value.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>A <see cref="Picture"/> instance. If no such picture is present among the providers items, <b>null</b> is returned.</returns>
        public Picture LoadPicture(int index, IntegerSize imageSize, BitDepth bitDepth, string context = null)
        {
            var scale = 1.0;

            return LoadPicture(index, imageSize, bitDepth, ref scale, context);
        }

        /// <summary>
        /// Loads the specified picture.
        /// </summary>
        /// <param name="index">The index of the picture to load.</param>
        /// <param name="imageSize">The required size of the image to return. The image around the scale center is not resized.</param>
        /// <param name="scale">A factor by which to zoom into the original image. The scale center is the image center.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>A <see cref="Picture"/> instance. If no such picture is present among the providers items, <b>null</b> is returned.</returns>
        public Picture LoadPicture(int index, IntegerSize imageSize, ref double scale, string context = null)
        {
            return LoadPicture(index, imageSize, BitDepth.Bpp8, ref scale, context);
        }

        /// <summary>
        /// Loads the specified picture.
        /// </summary>
        /// <param name="index">The index of the picture to load.</param>
        /// <param name="imageSize">The required size of the image to return. The image around the scale center is not resized.</param>
        /// <param name="bitDepth">A <see cref="BitDepth"/> value.</param>
        /// <param name="scale">A factor by which to zoom into the original image. The scale center is the image center.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>A <see cref="Picture"/> instance. If no such picture is present among the providers items, <b>null</b> is returned.</returns>
        public Picture LoadPicture(int index, IntegerSize imageSize, BitDepth bitDepth, ref double scale, string context = null)
        {
            return LoadPicture(index, imageSize, bitDepth, DefaultMinimumSize, ref scale, context);
        }

        /// <summary>
        /// Loads the specified picture.
        /// </summary>
        /// <param name="index">The index of the picture to load.</param>
        /// <param name="imageSize">The required size of the image to return. The image around the scale center is not resized.</param>
        /// <param name="bitDepth">A <see cref="BitDepth"/> value.</param>
        /// <param name="minimumSize">The minimum size of both image dimensions.</param>
        /// <param name="scale">A factor by which to zoom into the original image. The scale center is the image center. Note that the scaled minimum dimension of <b>imageSize</b> will be not less than <b>minimumSize</b>.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>A <see cref="Picture"/> instance. If no such picture is present among the providers items, <b>null</b> is returned.</returns>
        public Picture LoadPicture(int index, IntegerSize imageSize, BitDepth bitDepth, int minimumSize, ref double scale, string context = null)
        {
            Checks.CheckTrue(index >= 0);

            Checks.CheckTrue(imageSize.IsNonNegative);
            Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);
            Checks.CheckDouble(scale, 0, 1, false);

            var key = GetKey(index, context);
            PictureProviderItem item;

            if (!_items.TryGetValue(key, out item))
            {
                return null;
            }

            // The requested scale is only adjusted when zooming or a non-default minimum size is
            // asked for. The adjusted value is written back through the ref parameter so the
            // caller learns the scale actually used.
            if (!scale.AlmostEqual(1) || minimumSize != DefaultMinimumSize)
            {
                // A zero size would make the smallest dimension zero, and the division below would
                // then have no meaning, so this throws instead.
                if (imageSize.IsZero)
                {
                    throw new InvalidOperationException(Resources.ScaleCannotBeZero);
                }

                var minDimension = System.Math.Min(imageSize.Width, imageSize.Height);
                // The smallest dimension is scaled but never falls below minimumSize. For example,
                // 200x100 at scale 0.5 with a minimum of 32 gives 50, so the scale stays 0.5. At
                // scale 0.2 it would be 20, which is raised to 32, so the scale becomes 0.32.
                if (minDimension > minimumSize)
                {
                    var desiredDimension = System.Math.Max((int)System.Math.Round(minDimension * scale), minimumSize);
                    scale = (double)desiredDimension / minDimension;
                }
                else
                {
                    scale = 1;
                }
            }

            IntegerSize workingSize;

            // When no zoom remains after adjustment, a zero size is passed to the item instead of
            // a computed one.
            if (scale.AlmostEqual(1))
            {
                workingSize = IntegerSize.Zero;
            }
            else
            {
                workingSize = new IntegerSize(System.Math.Max((int)System.Math.Round(imageSize.Width * scale), 1),
                                              System.Math.Max((int)System.Math.Round(imageSize.Height * scale), 1));
            }

            Picture picture;
            // Loads on one provider are serialized, so only one item loads at a time even when
            // callers run on several threads.
            lock (_outputResizingLocker)
            {
                picture = item.Load(bitDepth, workingSize);
            }

            return picture;
        }

        #endregion

        #region ICollection implementation

        private bool DistinctItem(PictureProviderItem item)
        {
            return !Contains(item);
        }

        /// <summary>
        /// Adds an item with the specified index to this instance.
        /// </summary>
        /// <param name="index">The index of the picture to add.</param>
        /// <param name="path">The file name of the picture to add.</param>
        /// <param name="context">The context of the picture.</param>
        public void Add(int index, string path, string context = null)
        {
            Checks.CheckTrue(index >= 0);

            Checks.CheckTrue(IsValidContext(context));

            Add(new FilePictureProviderItem(index, path, context));
        }

        /// <summary>
        /// Adds an item with the specified index to this instance.
        /// </summary>
        /// <param name="index">The index of the picture to add.</param>
        /// <param name="picture">The picture to add.</param>
        /// <param name="context">The context of the picture.</param>
        public void Add(int index, Picture picture, string context = null)
        {
            Checks.CheckTrue(index >= 0);

            Checks.CheckTrue(IsValidContext(context));

            Add(new MemoryPictureProviderItem(index, picture, context));
        }

        /// <summary>
        /// Bulk adds FilePictureProviderItem instances that have incremental index numbers and the same context.
        /// </summary>
        /// <param name="paths">The file names of the pictures to add.</param>
        /// <param name="context">The shared context for all the added pictures.</param>
        public void AddRange(IEnumerable<string> paths, string context = null)
        {
            Checks.CheckNotNull(paths);

            Checks.CheckTrue(IsValidContext(context));

            // New indices continue after the number of items with this context, so each added
            // item gets count, count + 1, and so on.
            var count = GetCountByContext(context);

            AddRange(paths.Select((path, i) => new FilePictureProviderItem(count + i, path, context)));
        }

        /// <summary>
        /// Bulk adds MemoryPictureProviderItem instances that have incremental index numbers and the same context.
        /// </summary>
        /// <param name="pictures">The <see cref="Picture"/> instances to add.</param>
        /// <param name="context">The shared context for all the added pictures.</param>
        public void AddRange(IEnumerable<Picture> pictures, string context = null)
        {
            Checks.CheckNotNull(pictures);

            Checks.CheckTrue(IsValidContext(context));

            var count = GetCountByContext(context);

            AddRange(pictures.Select((picture, i) => new MemoryPictureProviderItem(count + i, picture, context)));
        }

        /// <summary>
        /// Bulk adds the specified instances to this instance.
        /// </summary>
        /// <param name="items">The items to add.</param>
        public void AddRange(IEnumerable<PictureProviderItem> items)
        {
            Checks.CheckNotNull(items);

            // Every item is checked against the current contents before any item is added. Because
            // of this, the sequence is enumerated twice, and for a lazy Select new items are
            // created on each pass.
            Checks.CheckTrue(items.All(DistinctItem));

            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Tells whether this instance contains the picture with the specified index and context.
        /// </summary>
        /// <param name="index">The index of the picture to search.</param>
        /// <param name="context">The context of the picture.</param>
        public bool Contains(int index, string context = null)
        {
            // Invalid indices or contexts yield false here instead of failing a check, unlike
            // GetItem and Remove.
            return IsValidIndex(index) && IsValidContext(context) && _items.ContainsKey(GetKey(index, context));
        }

        /// <summary>
        /// Gets the distinct indices of all contained pictures.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of integers.</returns>
        public IEnumerable<int> GetIndices()
        {
            // One index may appear under several contexts, so duplicates are removed.
            return _items.Values.Select(item => item.Index).Distinct();
        }

        /// <summary>
        /// Gets the specified picture provider item.
        /// </summary>
        /// <param name="index">The index of the picture.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns>The picture provider item if found; otherwise, <b>null</b>.</returns>
        public PictureProviderItem GetItem(int index, string context = null)
        {
            Checks.CheckTrue(index >= 0);

            Checks.CheckTrue(IsValidContext(context));

            PictureProviderItem result;
            if (_items.TryGetValue(GetKey(index, context), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Removes the specified picture from this instance.
        /// </summary>
        /// <param name="index">The index of the picture to remove.</param>
        /// <param name="context">The context of the picture.</param>
        /// <returns><b>true</b> if the picture was found and removed, otherwise <b>false</b>.</returns>
        public bool Remove(int index, string context = null)
        {
            Checks.CheckTrue(index >= 0);

            Checks.CheckTrue(IsValidContext(context));

            PictureProviderItem item;
            if (_items.TryGetValue(GetKey(index, context), out item))
            {
                return Remove(item);
            }

            return false;
        }

        /// <summary>
        /// Removes the specified instances from this instance.
        /// </summary>
        /// <param name="items">The items to remove.</param>
        public void RemoveRange(IEnumerable<PictureProviderItem> items)
        {
            foreach (var item in items)
            {
                Remove(item);
            }
        }

        #endregion

        #region ICollection<PictureProviderItem> implementation

        /// <summary>
        /// Adds the specified item to this instance.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(PictureProviderItem item)
        {
            Checks.CheckNotNull(item);

            // An item is identified by index and context, not by reference, so a different item
            // with the same pair is rejected.
            if (Contains(item))
            {
                throw new InvalidOperationException(string.Format(Resources.ItemAlreadyContained, item.Index, item.Context));
            }

            // The item is linked to this provider before it is stored under its key.
            item.ParentProvider = this;
            _items.Add(GetKey(item), item);
        }

        /// <summary>
        /// Removes all items that have been added to this instance.
        /// </summary>
        public void Clear()
        {
            // Every item is detached from this provider before the dictionary is emptied.
            foreach (var item in _items.Values)
            {
                item.ParentProvider = null;
            }
            _items.Clear();
        }

        /// <summary>
        /// Determines whether this instance contains a specific value.
        /// </summary>
        /// <param name="item">The <see cref="PictureProviderItem"/> to locate in this instance.</param>
        /// <returns><b>true</b> if this instance contains the value; otherwise, <b>false</b>.</returns>
        public bool Contains(PictureProviderItem item)
        {
            if (item == null)
            {
                return false;
            }

            return Contains(item.Index, item.Context);
        }

        /// <summary>
        /// Copies the items of this instance to the specified <see cref="Array"/>. The count of the passed array has to be at least the total count of items present in this instance.
        /// </summary>
        /// <param name="array">A <see cref="Array"/> that receives the items of this instance.</param>
        /// <param name="arrayIndex">The first index in the passed <see cref="Array"/> to receive an item.</param>
        public void CopyTo(PictureProviderItem[] array, int arrayIndex)
        {
            _items.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the specified item from this instance.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns><b>true</b> if the item was successfully removed; otherwise, <b>false</b>.</returns>
        public bool Remove(PictureProviderItem item)
        {
            if (Contains(item))
            {
                _items.Remove(GetKey(item));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator<PictureProviderItem> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Context handling

        internal static bool IsValidIndex(int index)
        {
            return index >= 0;
        }

        internal bool IsValidContext(string context)
        {
            if (context == null)
            {
                return true;
            }

            // Allowing only letters and dots keeps digits out of contexts, which GetKey relies on.
            return context.All(c => char.IsLetter(c) || c == '.');
        }

        private int GetCountByContext(string context)
        {
            // A null context is counted like an empty one, matching how GetKey treats null.
            context = context ?? string.Empty;
            return _items.Values.Count(item => (item.Context ?? string.Empty) == context);
        }

        #endregion

        #region Picture providing

        /// <summary>
        /// Creates a <see cref="PictureProvider"/> instance from the specified XML representation.
        /// </summary>
        /// <param name="element">The deserialized data.</param>
        public static PictureProvider FromXml(XElement element)
        {
            Checks.CheckNotNull(element);

            // The resizing filter attribute is required, because reading .Value from a missing
            // attribute throws.
            var resizingFilter = element.Attribute(ResizingFilterAttributeName).Value.ToEnum<ResizingFilterType>();
            var items = element.Elements(PictureProviderItem.XmlName)
                .Select(e =>
                {
                    var item = PictureProviderItem.FromXml(e);
                    return new { Key = GetKey(item), Item = item };
                }).ToDictionary(g => g.Key, g => g.Item);

            return new PictureProvider(resizingFilter, items);
        }

        /// <summary>
        /// Serializes the current instance.
        /// </summary>
        /// <returns>The serialized data.</returns>
        public XElement ToXml()
        {
            // The filter is written by its enum name, which FromXml parses back with ToEnum.
            return new XElement(XmlName,
                new XAttribute(ResizingFilterAttributeName, ResizingFilter.ToString()),
                _items.Values.Select(item => item.ToXml()));
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in _items.Values)
            {
                // Items that are already disposed are skipped, so each item is disposed at most
                // once here.
                if (!item.IsDisposed)
                {
                    item.Dispose();
                }
            }

            // The items are removed after disposal, so the provider is empty afterwards.
            _items.Clear();
        }

        #endregion
    }
}
