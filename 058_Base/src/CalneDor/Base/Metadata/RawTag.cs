/*
 * Holds one raw metadata tag: its group, its id within that group, the TagKey it maps to, its
 * value type and its value, all fixed at construction. ConvertRawTags reads Key, Type and Value to
 * build a typed metadata tag.
 */
using System;

namespace CalneDor.Base.Metadata
{
    public sealed class RawTag
    {
        #region Fields

        private readonly RawTagGroup mGroup;
        private readonly string mId;
        private readonly TagKey mKey;
        private readonly TagType mType;
        private readonly object mValue;

        #endregion

        #region Properties

        public RawTagGroup Group
        {
            get { return mGroup; }
        }

        public string Id
        {
            get { return mId; }
        }

        public TagKey Key
        {
            get { return mKey; }
        }

        public TagType Type
        {
            get { return mType; }
        }

        public object Value
        {
            get { return mValue; }
        }

        #endregion

        #region Constructors and Destructors

        static RawTag()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public RawTag(RawTagGroup group, string id, TagKey key, TagType type, object value)
        {
            Checks.CheckString(id);
            // The id must pass CheckString, the type must not be Undefined and the value must be
            // non-null. The key may be Undefined, in which case ConvertRawTags drops the tag.
            Checks.CheckNotEqual(type, TagType.Undefined);
            Checks.CheckNotNull(value);
            mGroup = group;
            mId = id;
            mKey = key;
            mType = type;
            mValue = value;
        }

        #endregion
    }
}
