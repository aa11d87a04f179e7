using System.Collections.Generic;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Specifies the configuration of a metadata item, e.g. how to transcode
    /// a <see cref="RawTag"/> value into a <see cref="MetadataTag"/> instance.
    /// </summary>
    public sealed class MetadataTranslationItem
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataTranslationItem"/> class.
        /// </summary>
        /// <param name="group">A <see cref="MetadataTagGroup"/> value.</param>
        /// <param name="key">A <see cref="TagKey"/> value.</param>
        /// <param name="name">A display name.</param>
        /// <param name="type">A <see cref="TagType"/> value.</param>
        public MetadataTranslationItem(MetadataTagGroup group, TagKey key, string name, TagType type)
        {
            // Undefined key and type are refused, so IsKeySortable never reads an item whose Type
            // is Undefined from the table.
            Checks.CheckNotEqual(key, TagKey.Undefined);
            Checks.CheckString(name);
            Checks.CheckNotEqual(type, TagType.Undefined);

            _group = group;
            _id = key;
            _name = name;
            _type = type;
        }

        #endregion
        #region Static cctor

        static MetadataTranslationItem()
        {
            // verify license
            CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.Feature.MetadataEdit);
        }

        #endregion
        #region Private consts

        private const string _categoryName = "Metadata";

        #endregion
        #region Private fields - readonly

        /// <summary>
        /// Represents the <see cref="MetadataTagGroup"/> value.
        /// </summary>
        private readonly MetadataTagGroup _group;

        /// <summary>
        /// Represents the <see cref="TagKey"/> value.
        /// </summary>
        private readonly TagKey _id;

        /// <summary>
        /// Represents the name that would be emitted for a <see cref="MetadataTag"/> instance.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Represents the <see cref="TagType"/> value.
        /// </summary>
        private readonly TagType _type;

        #endregion
        #region Private fields

        /// <summary>
        /// Empty rather than null by default; the setters below refuse null, so these three values
        /// are never null.
        /// </summary>
        private string _valuePrefix = string.Empty;
        private string _valueFormat = string.Empty;
        private string _valueSuffix = string.Empty;

        /// <summary>
        /// Maps raw value text to display text; the keys are compared exactly, with case and
        /// spacing counted.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the <see cref="MetadataTagGroup"/> value.
        /// </summary>
        public MetadataTagGroup Group
        {
            get { return _group; }
        }

        /// <summary>
        /// Gets the <see cref="TagKey"/> value.
        /// </summary>
        public TagKey Key
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the name that would be emitted for a <see cref="MetadataTag"/> instance.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the type of the associated <see cref="RawTag"/> value.
        /// </summary>
        public TagType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets or sets a string template that serves as a prefix.
        /// </summary>
        public string ValuePrefix
        {
            get { return _valuePrefix; }
            set
            {
                Checks.CheckNotNull(value);

                _valuePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets a string template that serves as the main value.
        /// </summary>
        public string ValueFormat
        {
            get { return _valueFormat; }
            set
            {
                Checks.CheckNotNull(value);

                _valueFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets a string template that serves as a suffix.
        /// </summary>
        public string ValueSuffix
        {
            get { return _valueSuffix; }
            set
            {
                Checks.CheckNotNull(value);

                _valueSuffix = value;
            }
        }

        /// <summary>
        /// Provides access to the replacement values for <see cref="RawTag"/> numeric values.
        /// </summary>
        public Dictionary<string, string> Values
        {
            get { return _values; }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Gets the name that would be emitted for a <see cref="MetadataTag"/> instance.
        /// </summary>
        /// <returns></returns>
        public string GetDisplayName()
        {
            return Name;
        }

        /// <summary>
        /// Gets the value that would be emitted for a <see cref="MetadataTag"/> instance.
        /// </summary>
        /// <param name="value">A <see cref="RawTag"/> value.</param>
        /// <returns></returns>
        public string GetDisplayValue(string value)
        {
            // The raw value must pass CheckString before lookup; a value with no mapping is
            // returned as it was given.
            Checks.CheckString(value);

            if (_values.TryGetValue(value, out string s))
                return s;
            return value;
        }

        #endregion
    }
}
