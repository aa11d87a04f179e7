using System;
using System.Globalization;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// One metadata value of a picture, e.g. its file size or ISO speed, identified by its
    /// <see cref="TagKey"/>.
    /// </summary>
    public sealed class MetadataTag : ICloneable
    {
        #region Fields

        private readonly TagKey mKey;
        private object mValue;

        #endregion

        #region Constructors

        public MetadataTag(TagKey key, object value)
        {
            Checks.CheckNotEqual(key, TagKey.Undefined);
            Checks.CheckNotNull(value);
            mKey = key;
            mValue = value;
        }

        #endregion

        #region Properties

        public TagKey Key
        {
            get { return mKey; }
        }

        public object Value
        {
            get { return mValue; }
            set
            {
                Checks.CheckNotNull(value);
                mValue = value;
            }
        }

        #endregion

        #region Methods

        public object Clone()
        {
            // The value is shared; values are immutable except byte arrays, which are copied.
            var bytes = mValue as byte[];
            return new MetadataTag(mKey, bytes != null ? bytes.Clone() : mValue);
        }

        /// <summary>
        /// Formats the value for display: with <paramref name="format"/> (e.g. "F1") when the
        /// value is a number or date that understands it, otherwise in its plain form; a blob as
        /// hexadecimal digits.
        /// </summary>
        public string ToString(string format)
        {
            var bytes = mValue as byte[];
            if (bytes != null)
                return BitConverter.ToString(bytes).Replace("-", string.Empty);

            var formattable = mValue as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(format))
            {
                try
                {
                    return formattable.ToString(format, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                    // Not a format of this value type, e.g. "Conditional" on a boolean.
                }
            }

            return Convert.ToString(mValue, CultureInfo.CurrentCulture);
        }

        public override string ToString()
        {
            return ToString(null);
        }

        #endregion
    }
}
