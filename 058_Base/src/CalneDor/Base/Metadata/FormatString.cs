using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Provides methods to interpret metadata format strings as used for translations into meaningful
    /// aspects of metadata and the annotation of digital images.
    /// </summary>
    public sealed class FormatString
    {
        #region constants

        /// <summary>
        /// A string specifying a newline separator within the format string.
        /// </summary>
        public const string NewLineSeparator = "\\\\";

        /// <summary>
        /// The tag group separator for format strings.
        /// </summary>
        private const char TagGroupSeparator = ';';

        /// <summary>
        /// The tag group separator alternative for format strings.
        /// </summary>
        private const char TagGroupSeparatorAlternative = '|';

        #endregion

        #region enforce licensing

        static FormatString()
        {
            // The license is checked once, before the first use of any static member; a failing
            // check makes every later use of the type fail.
            Licensing.Checks.CheckLicense(Licensing.LicenseProcessingInfo.CalneDorSuite);
        }

        #endregion

        #region static methods

        /// <summary>
        /// Determines if the specified string represents a valid format string.
        /// </summary>
        /// <param name="format">The format string to check.</param>
        /// <returns>True or false, depending on whether the format string is valid or not.</returns>
        public static bool IsValid(string format)
        {
            Checks.CheckNotNull(format);

            string reason = null;

            return IsValid(format, ref reason);
        }

        /// <summary>
        /// Determines if the specified string represents a valid format string.
        /// </summary>
        /// <param name="format">The format string to check.</param>
        /// <param name="reason">The reason, if the format string is invalid.</param>
        /// <returns>True or false, depending on whether the format string is valid or not.</returns>
        public static bool IsValid(string format, ref string reason)
        {
            Checks.CheckNotNull(format);

            // A tag must follow the last ';' or '|', else the format is invalid. The reported index
            // is the later of the two last occurrences, for example 5 for "a|b[c;d]" where the last
            // '|' is at 1 and the last ';' at 5.
            int maxPos = System.Math.Max(format.LastIndexOf(TagGroupSeparatorAlternative), format.LastIndexOf(TagGroupSeparator));
            if (maxPos >= 0 && format.IndexOf(TagInfo.LeftBracket, maxPos) < 0)
            {
                reason = string.Format("A new tag must follow after the last separator character \";\", index {0}", maxPos);
                return false;
            }
            // Brackets may not be nested. For example, "[a][b]" passes, but "[a[b]]" fails at
            // index 2.
            bool opened = false;
            for (int j = 0; j < format.Length; ++j)
            {
                if (format[j] == TagInfo.LeftBracket)
                {
                    if (opened)
                    {
                        reason = string.Format("The nested bracket operator \"[\" is not allowed, index {0}", j);
                        return false;
                    }
                    opened = true;
                }
                else if (format[j] == TagInfo.RightBracket)
                {
                    if (!opened)
                    {
                        reason = string.Format("The closing bracket operator \"]\" expects an opening operator \"[\", index {0}", j);
                        return false;
                    }
                    opened = false;
                }
            }
            // An unclosed '[' is also reported, with the index of the first '[' in the string.
            if (opened)
            {
                reason = string.Format("The nested bracket operator \"[\" is not allowed, index {0}", format.IndexOf(TagInfo.LeftBracket));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a set of the currently used format string tags.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <returns>The tags used.</returns>
        public static HashSet<TagKey> GetTags(string format)
        {
            string reason = null;

            try
            {
                // The reason text is appended to the exception message so the caller learns why
                // the format was rejected.
                Checks.CheckTrue(IsValid(format, ref reason));
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message + Environment.NewLine + reason);
            }

            HashSet<TagKey> tags = new HashSet<TagKey>();
            foreach (TagInfo tagInfo in ParseTags(format))
            {
                tags.Add(tagInfo.Key);
            }

            return tags;
        }

        /// <summary>
        /// Determines if the format string should display information regarding the metadata collection or not.
        /// </summary>
        /// <param name="colMetadata">The metadata collection.</param>
        /// <param name="format">The format string.</param>
        /// <returns>True if the information should be displayed, false otherwise.</returns>
        public static bool ShouldDisplay(MetadataCollectionBase colMetadata, string format)
        {
            // Scanning stops at the first tag whose key the collection contains. A Boolean tag
            // with the "Conditional" parameter and a false value hides the whole string, but only
            // when it comes before any other present tag.
            foreach (TagInfo info in ParseTags(format))
            {
                // e.g. Map{User}: ConditionalDisplay[UserSet] - [Map{User}] should not be displayed if not set
                if (MetadataTranslation.TranslationItemsMetadata[info.Key].Type == TagType.Boolean &&
                    info.ParamsString.Equals("Conditional", StringComparison.Ordinal) && colMetadata.ContainsTag(info.Key) &&
                    !Convert.ToBoolean(colMetadata.GetTag(info.Key).Value)) return false;
                if (colMetadata.ContainsTag(info.Key)) return true;
            }

            return false;
        }

        /// <summary>
        /// Translates metadata collection content into meaningful aspects using string format representation.
        /// </summary>
        /// <param name="colMetadata">The metadata collection to translate.</param>
        /// <param name="format">The format string.</param>
        /// <param name="newlines">If false, all newlines within the format string will be removed.</param>
        /// <returns>The interpreted and translated format string.</returns>
        /// <seealso cref="TagInfo"/>
        public static string Translate(MetadataCollectionBase colMetadata, string format, bool newlines)
        {
            // Passing null for customTags skips custom replacement entirely.
            return Translate(colMetadata, null, format, newlines);
        }

        /// <summary>
        /// Translates metadata collection content into meaningful aspects using string format representation.
        /// </summary>
        /// <param name="colMetadata">The metadata collection to translate.</param>
        /// <param name="customTags">Additional, customized tags that are specified in the format string and replaced by the specified value.</param>
        /// <param name="format">The format string.</param>
        /// <param name="newlines">If false, all newlines within the format string will be removed.</param>
        /// <returns>The interpreted and translated format string.</returns>
        /// <seealso cref="TagInfo"/>
        public static string Translate(MetadataCollectionBase colMetadata, Dictionary<string, string> customTags, string format, bool newlines)
        {
            Checks.CheckNotNull(colMetadata);
            if (customTags != null)
            {
                foreach (string value in customTags.Values)
                {
                    // Custom values are checked for null before any replacement is made.
                    Checks.CheckNotNull(value);
                }
            }

            string reason = null;
            try
            {
                Checks.CheckTrue(IsValid(format, ref reason));
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message + Environment.NewLine + reason);
            }

            // Real newlines are removed before parsing, so tag positions are taken from the string
            // that is then rewritten.
            if (!newlines) format = format.Replace(Environment.NewLine, string.Empty);
            if (customTags != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in customTags)
                {
                    // Custom tags are replaced as text before parsing, so their values can
                    // themselves hold tags that ParseTags will then pick up.
                    format = format.Replace(TagInfo.LeftBracket + keyValuePair.Key + TagInfo.RightBracket, keyValuePair.Value);
                }
            }
            // Tag positions refer to this version of format; the loop below must shift them by the
            // accumulated length change.
            ReadOnlyCollection<TagInfo> collection = ParseTags(format); // collect format string tags

            // lengthDiff tracks how far the text has moved. For example, replacing a 6-character
            // tag with 2 characters makes it -4, so the next tag starts 4 characters earlier.
            int lengthDiff = 0;
            for (int i = 0; i < collection.Count; i++)
            {
                TagInfo ti = collection[i];
                string str = string.Empty;
                // A tag that is missing from the collection is replaced by its default text, which
                // is empty if the tag has no "/default" part.
                if (colMetadata.ContainsTag(ti.Key))
                {
                    str = ti.Format(colMetadata.GetTag(ti.Key).ToString(ti.ParamsString));
                }
                else
                {
                    str = ti.Format(null);
                }

                // This guard covers a tag that ends at the end of the string; its length then
                // counts the missing closing bracket.
                if (ti.Length + lengthDiff + ti.Position <= format.Length)
                {
                    format = format.Remove(ti.Position + lengthDiff, ti.Length);
                    if (ti.Position + lengthDiff <= format.Length)
                    {
                        format = format.Insert(ti.Position + lengthDiff, str);
                        lengthDiff += (str.Length - ti.Length);
                    }
                    else
                    {
                        lengthDiff -= ti.Length;
                    }
                }
            }

            // The "\\" marker becomes a real newline only after all tags are replaced, so it
            // cannot shift tag positions.
            if (newlines)
                format = format.Replace(NewLineSeparator, Environment.NewLine);
            else
                format = format.Replace(NewLineSeparator, string.Empty);

            return format;
        }

        #endregion

        #region private static methods

        /// <summary>
        /// Gets a collection of all tags within the format string.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <returns>A collection of all tags within the format string.</returns>
        private static ReadOnlyCollection<TagInfo> ParseTags(string format)
        {
            List<TagInfo> tags = new List<TagInfo>();

            for (int i = 0; i < format.Length; i++)
            {
                switch (format[i])
                {
                    case TagInfo.LeftBracket:
                        int startIdx = i;
                        // The length counts both brackets. For example, "[Filename]" gives 10. For
                        // a tag left open at the end of the string, it counts one character more
                        // than the text holds.
                        int tagLength = 1;
                        StringBuilder sb = new StringBuilder();
                        while (++i < format.Length && !format[i].Equals(TagInfo.RightBracket))
                        {
                            sb.Append(format[i]);
                            tagLength += 1;
                        }
                        tagLength += 1;
                        // Empty tags "[]" are skipped. So are tags whose name does not parse to a
                        // TagKey; those stay in the output as literal text.
                        if (sb.Length > 0)
                        {
                            TagInfo ti = new TagInfo(sb.ToString(), startIdx, tagLength);
                            if (ti.Key != TagKey.Undefined)
                            {
                                tags.Add(ti);
                            }
                        }
                        break;
                }
            }

            return tags.AsReadOnly();
        }

        #endregion
    }

    /// <summary>
    /// This class stores the information of a tag within a format string.
    /// </summary>
    public sealed class TagInfo
    {
        #region constants

        /// <summary>
        /// The opening bracket of a tag.
        /// </summary>
        public const char LeftBracket = '[';

        /// <summary>
        /// The closing bracket of a tag.
        /// </summary>
        public const char RightBracket = ']';

        /// <summary>
        /// The opening pre-string bracket within a tag's parameters.
        /// </summary>
        private const char ParamPreStringOpen = '<';

        /// <summary>
        /// The closing pre-string bracket within a tag's parameters.
        /// </summary>
        private const char ParamPreStringClose = '>';

        /// <summary>
        /// The tag key and parameter's separator.
        /// </summary>
        private const char ParamSeparator = ':';

        /// <summary>
        /// The separator that precedes the tag's default text.
        /// </summary>
        private const char ParamKey = '/';

        #endregion

        #region variables

        private readonly TagKey tagKey;
        private readonly string preString;
        private readonly string paramsString;
        private readonly string postString;
        private readonly string tagAsString;
        private readonly int index;
        private readonly int length;

        #endregion

        #region properties

        /// <summary>
        /// Gets the tag key.
        /// </summary>
        internal TagKey Key { get { return this.tagKey; } }

        /// <summary>
        /// Gets the prefix string.
        /// </summary>
        public string PrefixString { get { return this.preString; } }

        /// <summary>
        /// Gets the postfix string.
        /// </summary>
        internal string Suffix { get { return this.postString; } }

        /// <summary>
        /// Gets the parameters string.
        /// </summary>
        public string ParamsString { get { return paramsString; } }

        /// <summary>
        /// Gets the default representation of the tag.
        /// </summary>
        internal string DefaultText { get { return tagAsString; } }

        /// <summary>
        /// Gets the index of the first character of the tag.
        /// </summary>
        internal int Position { get { return index; } }

        /// <summary>
        /// Gets the length of the complete tag.
        /// </summary>
        internal int Length { get { return length; } }

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the TagInfo class.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="index">The index of the first character of the tag.</param>
        /// <param name="length">The length of the complete tag.</param>
        internal TagInfo(string tag, int index, int length)
        {
            Checks.CheckString(tag);
            Checks.CheckBounds(index, 0, int.MaxValue);
            Checks.CheckBounds(length, 1, int.MaxValue);

            StringBuilder tagSb = new StringBuilder();
            StringBuilder preSb = new StringBuilder();
            StringBuilder postSb = new StringBuilder();
            StringBuilder paramsSb = new StringBuilder();
            StringBuilder paramSb = new StringBuilder();

            // The parsing modes are: 0 tag name, 1 prefix after '<', 2 suffix after '>', 3
            // parameters after ':', 4 default text after '/'. Each marker switches the mode for
            // all following characters. For example, "Iso<ISO >:x/n.a." gives the name "Iso", the
            // prefix "ISO ", the parameters "x" and the default text "n.a.".
            int mode = 0;

            foreach (char c in tag)
            {
                switch (c)
                {
                    case LeftBracket:
                    case RightBracket:
                        continue;
                    case ParamPreStringOpen:
                        mode = 1;
                        continue;
                    case ParamPreStringClose:
                        mode = 2;
                        continue;
                    case ParamSeparator:
                        mode = 3;
                        continue;
                    case ParamKey:
                        mode = 4;
                        continue;
                    // ';', '=' and '\' have no effect of their own; they are treated like any
                    // other character and go to the current part.
                    case ';':
                    case '=':
                    case '\\':
                        break;
                }
                switch (mode)
                {
                    case 0:
                        tagSb.Append(c);
                        break;
                    case 1:
                        preSb.Append(c);
                        break;
                    case 2:
                        postSb.Append(c);
                        break;
                    case 3:
                        paramsSb.Append(c);
                        break;
                    case 4:
                        paramSb.Append(c);
                        break;
                }
            }

            // The name is matched case-insensitively. A name that does not match any member yields
            // Undefined, and ParseTags drops such tags.
            if (!Enum.TryParse(tagSb.ToString(), true, out tagKey)) tagKey = TagKey.Undefined;
            this.preString = preSb.ToString();
            this.postString = postSb.ToString();
            this.paramsString = paramsSb.ToString();
            this.tagAsString = paramSb.ToString();
            this.index = index;
            this.length = length;
        }

        #endregion

        #region static public methods

        /// <summary>
        /// Gets the format string tag for the specified tag key.
        /// </summary>
        /// <param name="tagName">The name of the tag value.</param>
        /// <returns>The tag as format string.</returns>
        public static string GetTagString(string tagName)
        {
            Checks.CheckString(tagName);

            return LeftBracket + tagName + RightBracket;
        }

        #endregion

        #region internal instance methods

        /// <summary>
        /// Converts the specified value to a translated string according to the tag's translation rules.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The interpreted and translated string.</returns>
        internal string Format(string value)
        {
            // Only a null value gets the default text; an empty string still gets the prefix and
            // suffix around it.
            return value == null ? tagAsString : preString + value + postString;
        }

        #endregion
    }
}
