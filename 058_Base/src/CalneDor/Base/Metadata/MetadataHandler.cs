using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base.Pictures;
using CalneDor.Base.Plugins;
using CalneDor.Core;
using CalneDor.Core.Collections;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Provides the abstract implementation of a metadata handler.
    /// </summary>
    public abstract class MetadataHandler : IPlugin
    {
        #region Public constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataHandler"/> class.
        /// </summary>
        /// <param name="supportedFormatsRead">An enumeration that contains the descriptions of image formats that can be read.</param>
        /// <param name="supportedFormatsWrite">An enumeration that contains the descriptions of image formats that can be written to.</param>
        protected MetadataHandler(IEnumerable<string> supportedFormatsRead, IEnumerable<string> supportedFormatsWrite)
        {
            Checks.CheckNotNull(supportedFormatsRead);
            // IsValidFormatId is called here with one argument, a looser check than the
            // two-argument form with false that the lookup methods use.
            Checks.CheckTrue(supportedFormatsRead.All(ImageFormat.IsValidFormatId));

            Checks.CheckNotNull(supportedFormatsWrite);
            Checks.CheckTrue(supportedFormatsWrite.All(ImageFormat.IsValidFormatId));

            // The read and write lists are copied into read-only sets, so later changes to the
            // passed sequences have no effect.
            _supportedFormatsRead = new ReadOnlySet<string>(supportedFormatsRead);
            _supportedFormatsWrite = new ReadOnlySet<string>(supportedFormatsWrite);
        }

        #endregion
        #region Static cctor

        /// <summary>
        /// Runs before the first static or instance member is used, so the license is checked
        /// before any handler can be registered or looked up.
        /// </summary>
        static MetadataHandler()
        {
            // verify license
            CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.Feature.MetadataEdit);
        }

        #endregion
        #region Static fields

        /// <summary>
        /// Stores an association beween metadata handler identifiers and instances.
        /// </summary>
        private static readonly Dictionary<string, MetadataHandler> _metadataHandlers
            = new Dictionary<string, MetadataHandler>();

        /// <summary>
        /// Associates an image format to select a metadata handler for reading image metadata.
        /// </summary>
        private static readonly Dictionary<string, string> _formatMHR = new Dictionary<string, string>();

        /// <summary>
        /// Associates an image format to select a metadata handler for writing image metadata.
        /// </summary>
        private static readonly Dictionary<string, string> _formatMHW = new Dictionary<string, string>();

        #endregion
        #region Private fields - readonly

        /// <summary>
        /// Identifies image formats that can be read.
        /// </summary>
        private readonly ReadOnlySet<string> _supportedFormatsRead;

        /// <summary>
        /// Identifies image formats that can be written.
        /// </summary>
        private readonly ReadOnlySet<string> _supportedFormatsWrite;

        #endregion
        #region Public methods

        /// <summary>
        /// Gets the metadata handler identified by the specified metadata handler identifier.
        /// Will return null if <b>metadataHandlerId</b> does not identify a loaded metadata handler.
        /// </summary>
        /// <param name="metadataHandlerId"></param>
        /// <returns></returns>
        public static MetadataHandler FromId(string metadataHandlerId)
        {
            Checks.CheckTrue(IsValidMetadataHandlerId(metadataHandlerId));

            if (metadataHandlerId == @"<none>")
                return null;

            // If the id is not registered, mh is left null, and that null is returned.
            _metadataHandlers.TryGetValue(metadataHandlerId, out MetadataHandler mh);
            return mh;
        }

        /// <summary>
        /// Gets the associated metadata handler for reading image metadata
        /// for the specified image format.
        /// Will return null if <b>formatId</b> does not identify an image format.
        /// Will return null if <b>formatId</b> identifies an image format for which no
        /// metadata handler is associated.
        /// </summary>
        /// <param name="formatId"></param>
        /// <returns></returns>
        public static MetadataHandler FromFormatIdRead(string formatId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));

            // A format with no mapping gives null, not an error.
            if (!_formatMHR.TryGetValue(formatId, out string mh))
                return null;

            return FromId(mh);
        }

        /// <summary>
        /// Gets the associated metadata handler for writing image metadata
        /// for the specified image format.
        /// Will return null if <b>formatId</b> does not identify an image format.
        /// Will return null if <b>formatId</b> identifies an image format for which no
        /// metadata handler is associated.
        /// </summary>
        /// <param name="formatId"></param>
        /// <returns></returns>
        public static MetadataHandler FromFormatIdWrite(string formatId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));

            if (!_formatMHW.TryGetValue(formatId, out string mh))
                return null;

            return FromId(mh);
        }

        /// <summary>
        /// Gets whether the given <see cref="TagKey"/> value can be sorted
        /// (given its <see cref="TagType"/>).
        /// </summary>
        /// <param name="tagKey"></param>
        /// <returns></returns>
        public static bool IsKeySortable(TagKey tagKey)
        {
            // Undefined has no entry in the translation table, so it has to be handled before the
            // lookup below.
            switch (tagKey)
            {
                case TagKey.Undefined:
                    return false;
            }

            // Throws KeyNotFoundException for any key that has no translation item.
            TagType tt = MetadataTranslation.TranslationItemsMetadata[tagKey].Type;
            switch (tt)
            {
                case TagType.Blob:
                    return false;
                case TagType.Undefined:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets whether the given string can identify a loaded metadata handler.
        /// </summary>
        /// <param name="metadataHandlerId"></param>
        /// <param name="allowUnknown"><b>True</b> if the specified string can be the unknown metadata handler identifier.</param>
        /// <returns></returns>
        public static bool IsValidMetadataHandlerId(string metadataHandlerId, bool allowUnknown = true)
        {
            if (string.IsNullOrEmpty(metadataHandlerId))
                return false;
            // The unknown marker "<none>" is not alphanumeric; only allowUnknown decides it.
            if (metadataHandlerId != @"<none>" && !metadataHandlerId.All(char.IsLetterOrDigit))
                return false;
            if (!allowUnknown && metadataHandlerId == @"<none>")
                return false;

            return true;
        }

        #endregion
        #region Public static entry method

        /// <summary>
        /// Reads metadata from the given image file, which is automatically determined
        /// based on the file's properties.
        /// </summary>
        /// <param name="path">The path to the image file.</param>
        /// <param name="metadata"><b>ref</b> <see cref="MetadataCollection"/></param>
        /// <returns></returns>
        public static bool ReadMetadata(string path, ref MetadataCollection metadata)
        {
            Checks.CheckFileExists(path);
            Checks.CheckNotNull(metadata);

            ImageFormat imf = ImageCodec.FindImageFormatFromFile(path, false);
            if (imf.IsUnknown)
                return false;

            // Only the handler set to read the format (by Register, or re-routed by
            // SetMetadataHandlerRead) is used; it alone decides the result.
            foreach (MetadataHandler mh in PluginManager.GetPlugins(PluginType.MetadataHandler).Cast<MetadataHandler>())
            {
                if (!mh.CanReadFormat(imf.Id) || mh != FromFormatIdRead(imf.Id))
                    continue;

                Set<RawTag> tags = new Set<RawTag>();
                // A failed read ends the search, so no later handler is tried and false is
                // returned.
                if (!mh.ReadTags(path, ref tags))
                    break;

                // Translation merges into the caller's collection, and tags already there stay
                // unless the conversion replaces them.
                MetadataTranslation.ConvertRawTags(tags, ref metadata);
                return true;
            }

            return false;
        }

        #endregion
        #region Public static settings

        /// <summary>
        /// Sets an association between a given image format <paramref name="formatId"/>,
        /// and a metadata handler to be used to read metadata from this kind of image file.
        /// </summary>
        /// <param name="formatId">The image format identifier.</param>
        /// <param name="metadataHandlerId">A metadata handler identifier.</param>
        public static void SetMetadataHandlerRead(string formatId, string metadataHandlerId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
            Checks.CheckTrue(IsValidMetadataHandlerId(metadataHandlerId));

            // A format can only be moved to another handler once Register has already mapped it; a
            // format nobody has claimed cannot be mapped here.
            if (!_formatMHR.ContainsKey(formatId))
                throw new ArgumentException($"Cannot re-route metadata handler for file type {formatId}; make sure that no other plugin handles this request before you enable yours");

            // Checking membership first means FromId below cannot return null, so the
            // CanReadFormat call cannot hit a null handler.
            if (!_metadataHandlers.ContainsKey(metadataHandlerId))
                throw new ArgumentException($"Unknown metadata handler '{metadataHandlerId}'");
            MetadataHandler mh = FromId(metadataHandlerId);
            if (!mh.CanReadFormat(formatId))
                throw new ArgumentException($"Metadata handler '{metadataHandlerId}' cannot read '{formatId}' file type");

            _formatMHR[formatId] = metadataHandlerId;
        }

        /// <summary>
        /// Sets an association between a given image format <paramref name="formatId"/>,
        /// and a metadata handler to be used to write metadata to this kind of image file.
        /// </summary>
        /// <param name="formatId">The image format identifier.</param>
        /// <param name="metadataHandlerId">A metadata handler identifier.</param>
        public static void SetMetadataHandlerWrite(string formatId, string metadataHandlerId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
            Checks.CheckTrue(IsValidMetadataHandlerId(metadataHandlerId));

            // Same rule as for reading: only formats that Register already mapped to a writer can
            // be moved.
            if (!_formatMHW.ContainsKey(formatId))
                throw new ArgumentException($"Cannot re-route metadata handler for file type {formatId}; make sure that no other plugin handles this request before you enable yours");

            if (!_metadataHandlers.ContainsKey(metadataHandlerId))
                throw new ArgumentException($"Unknown metadata handler '{metadataHandlerId}'");
            MetadataHandler mh = FromId(metadataHandlerId);
            // The chosen handler must list the format as writable, so the write table never points
            // at a handler that cannot write it.
            if (!mh.CanWriteFormat(formatId))
                throw new ArgumentException($"Metadata handler '{metadataHandlerId}' cannot write '{formatId}' file type");

            _formatMHW[formatId] = metadataHandlerId;
        }

        /// <summary>
        /// Gets whether this <see cref="MetadataHandler"/> supports reading
        /// from an image file with the specified image format identifier.
        /// </summary>
        /// <param name="formatId">An image format identifier.</param>
        /// <returns></returns>
        public bool CanReadFormat(string formatId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));

            return _supportedFormatsRead.Contains(formatId);
        }

        /// <summary>
        /// Gets whether this <see cref="MetadataHandler"/> supports writing to
        /// an image file with the specified image format identifier.
        /// </summary>
        /// <param name="formatId">An image format identifier.</param>
        /// <returns></returns>
        public bool CanWriteFormat(string formatId)
        {
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));

            return _supportedFormatsWrite.Contains(formatId);
        }

        #endregion
        #region IPlugin

        public abstract string Id { get; }
        public abstract bool ReadTags(string path, ref Set<RawTag> tags);
        public abstract string Description { get; }
        public abstract string Name { get; }

        public ReadOnlySet<string> SupportedFormatsRead
        {
            get { return _supportedFormatsRead; }
        }

        public ReadOnlySet<string> SupportedFormatsWrite
        {
            get { return _supportedFormatsWrite; }
        }

        #endregion
        #region Internal methods

        internal static void Register(MetadataHandler handler)
        {
            Checks.CheckNotNull(handler);

            string handlerId = handler.Id;
            // Handler ids must be unique; a second handler with the same id throws before either
            // format table is changed.
            if (_metadataHandlers.ContainsKey(handlerId))
                throw new InvalidOperationException($"{handlerId}: a metadata handler with this identifier has already been loaded");
            _metadataHandlers.Add(handlerId, handler);

            foreach (string formatId in handler.SupportedFormatsRead)
            {
                // The first handler registered for a format keeps it; later handlers are only
                // reachable through SetMetadataHandlerRead.
                if (_formatMHR.ContainsKey(formatId))
                    continue;
                _formatMHR.Add(formatId, handlerId);
            }
            foreach (string formatId in handler.SupportedFormatsWrite)
            {
                if (_formatMHW.ContainsKey(formatId))
                    continue;
                _formatMHW.Add(formatId, handlerId);
            }
        }

        #endregion
    }
}
