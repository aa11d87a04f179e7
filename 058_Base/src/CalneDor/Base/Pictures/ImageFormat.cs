using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CalneDor.Core;
using JetBrains.Annotations;
namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Represents a specific image file format.
    /// </summary>
    /// <remarks>
    /// Immutable type.
    /// </remarks>
    [DebuggerStepThrough, SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [PublicAPI]
    public struct ImageFormat : IComparable<ImageFormat>, IComparable, IEquatable<ImageFormat>
    {
        readonly string codecId;
        readonly string name;
        readonly string[] fileExtensions;
        readonly string id;
        readonly BitDepths supportedBitDepths;
        readonly ImageFormatOptions supportedOptions;

        /// <summary>
        /// ID of the JPEG 2000 image format, which is not among the common image formats.
        /// </summary>
        public const string Jpeg2000 = "Jpeg2000";

        /// <summary>
        /// "Unknown" image format.
        /// </summary>
        public static readonly ImageFormat Unknown = new ImageFormat("", ImageCodec.UnknownFormatId, "",
                                                                     new string[0], BitDepths.None, ImageFormatOptions.None);

        /// <summary>
        /// Codec ID.
        /// </summary>
        public string CodecId
        {
            get { return codecId; }
        }

        /// <summary>
        /// Array of file extensions (without any wildcard or dot characters).
        /// </summary>
        public IEnumerable<string> FileExtensions
        {
            // Each call wraps the stored array in a fresh read-only view so callers cannot change
            // the format's extensions.
            get { return new ReadOnlyCollection<string>(fileExtensions); }
        }

        /// <summary>
        /// Unique image format ID.
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// <c>true</c> if the image format is "Unknown".
        /// </summary>
        /// <seealso cref="Unknown"/>
        public bool IsUnknown
        {
            // This compares only CodecId and Id against Unknown, so any format with an empty codec
            // id and the Unknown id counts as Unknown.
            get { return Equals(Unknown); }
        }

        /// <summary>
        /// Image format name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Bit depths supported by the image format.
        /// </summary>
        public BitDepths SupportedBitDepths
        {
            get { return supportedBitDepths; }
        }

        /// <summary>
        /// Additional options supported by the image format.
        /// </summary>
        public ImageFormatOptions SupportedOptions
        {
            get { return supportedOptions; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFormat"/> struct.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public ImageFormat(string codecId, string id,
                           string name, string[] fileExtensions,
                           BitDepths supportedBitDepths,
                           ImageFormatOptions supportedOptions)
        {
            // The id must be non-empty and made only of letters or digits. The Unknown id is
            // accepted here.
            Checks.CheckTrue(IsValidFormatId(id));
            // Only the Unknown id skips these checks, which is why Unknown can be built with an
            // empty codec id, no extensions and None for both bit depths and options.
            if (id != ImageCodec.UnknownFormatId)
            {
                Checks.CheckTrue(ImageCodec.IsValidCodecId(codecId, true));
                Checks.CheckNotNull(fileExtensions);
                Checks.CheckTrue(fileExtensions.All(Checks.CheckExtensionSafe));
                Checks.CheckNotEqual(supportedBitDepths, BitDepths.None);
                Checks.CheckNotEqual(supportedOptions, ImageFormatOptions.None);
            }
            this.codecId = codecId;
            this.id = id;
            this.name = name;
            // Extensions are stored trimmed and lower-cased so that HasExtension can compare them
            // ordinally; for example, " JPG " is stored as "jpg".
            this.fileExtensions = fileExtensions.Select(Normalize).ToArray();
            this.supportedBitDepths = supportedBitDepths;
            this.supportedOptions = supportedOptions;
        }

        /// <summary>
        /// Determines whether two <see cref="ImageFormat"/> objects have the same value.
        /// </summary>
        /// <param name="imageFormatA">The first <see cref="ImageFormat"/> structure to compare.</param>
        /// <param name="imageFormatB">The second <see cref="ImageFormat"/> structure to compare.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="Id"/> and <see cref="CodecId"/>
        /// property values of the two <see cref="ImageFormat"/> objects are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(ImageFormat imageFormatA, ImageFormat imageFormatB)
        {
            return imageFormatA.Equals(imageFormatB);
        }

        /// <summary>
        /// Determines whether two <see cref="ImageFormat"/> objects have a different value.
        /// </summary>
        /// <param name="imageFormatA">The first <see cref="ImageFormat"/> structure to compare.</param>
        /// <param name="imageFormatB">The second <see cref="ImageFormat"/> structure to compare.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="Id"/> and <see cref="CodecId"/>
        /// property values of the two <see cref="ImageFormat"/> objects are not equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(ImageFormat imageFormatA, ImageFormat imageFormatB)
        {
            return !imageFormatA.Equals(imageFormatB);
        }

        /// <summary>
        /// Determines whether the specified string
        /// represents a valid image format ID (including the Unknown ID).
        /// </summary>
        /// <param name="formatId">A string to test.</param>
        public static bool IsValidFormatId(string formatId)
        {
            return IsValidFormatId(formatId, true);
        }

        /// <summary>
        /// Determines whether the specified string
        /// represents a valid image format ID.
        /// </summary>
        /// <param name="formatId">A string to test.</param>
        /// <param name="allowUnknown"><c>false</c> to allow only known (specific)
        /// image formats (not the Unknown format).</param>
        public static bool IsValidFormatId(string formatId, bool allowUnknown)
        {
            // char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII. An id such
            // as "jp-eg" or "jp eg" is rejected.
            if (string.IsNullOrEmpty(formatId) || formatId.Any(c => !char.IsLetterOrDigit(c)))
            {
                return false;
            }
            if (allowUnknown)
            {
                return true;
            }
            else
            {
                return formatId != ImageCodec.UnknownFormatId;
            }
        }

        /// <summary>
        /// Gets format name suitable for UI.
        /// </summary>
        /// <param name="showExtensions">
        /// Specifies whether to also include supported file extensions in the name.
        /// </param>
        public string GetDisplayName(bool showExtensions)
        {
            if (!showExtensions)
            {
                return Name;
            }
            else
            {
                // With the name "JPEG" and the extensions "jpg" and "jpeg", this yields "JPEG
                // (jpg, jpeg)". The extensions appear in their stored lower-case form.
                return string.Format("{0} ({1})", Name,
                                             StringExtensions.ConcatWithSeparator(", ", FileExtensions));
            }
        }

        /// <summary>
        /// Determines whether the format supports the specified file extension.
        /// </summary>
        /// <param name="extension">A string to test.</param>
        public bool HasExtension(string extension)
        {
            Checks.CheckExtension(extension);
            extension = Normalize(extension);
            // An ordinal match is enough because both the stored extensions and the argument have
            // passed through Normalize.
            return FileExtensions.FirstOrDefault(a => a.Equals(extension, StringComparison.Ordinal)) != null;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <seealso cref="Equals(ImageFormat)"/>
        public override bool Equals(object obj)
        {
            // A null or an object of another type is never equal to a format.
            if ((obj is ImageFormat) == false)
            {
                return false;
            }
            return Equals((ImageFormat)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same two fields that Equals compares, so equal formats always hash
            // alike. Name, extensions, bit depths and options play no part in the hash.
            return CodecId.GetHashCode() ^ Id.GetHashCode();
        }

        /// <summary>
        /// Returns the image format name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        [Pure]
        static string Normalize(string a)
        {
            // Invariant lower-casing keeps the result the same under every current culture.
            return a.Trim().ToLowerInvariant();
        }

        [Pure]
        public int CompareTo(ImageFormat imageFormat)
        {
            Checks.CheckNotNull(imageFormat);
            // Ordering looks only at Id. Two formats that share an Id but differ in CodecId
            // therefore compare as 0 while Equals returns false.
            return string.Compare(Id, imageFormat.Id, StringComparison.Ordinal);
        }

        /// <exclude/>
        [Pure, SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public int CompareTo(object obj)
        {
            if ((obj is ImageFormat) == false)
            {
                // A null or non-ImageFormat argument sorts as equal to this format instead of
                // throwing.
                return 0;
            }
            return CompareTo((ImageFormat)obj);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ImageFormat other)
        {
            // Identity rests on the codec id plus the format id, compared case-sensitively. The
            // same format id under two codecs gives two distinct formats.
            return CodecId.Equals(other.CodecId, StringComparison.Ordinal)
                && Id.Equals(other.Id, StringComparison.Ordinal);
        }
    }
}
