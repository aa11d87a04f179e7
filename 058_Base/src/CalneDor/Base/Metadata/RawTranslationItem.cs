/*
 * Records which TagKey a raw tag with a given group and id maps to, fixed at construction.
 * LoadRawTranslationItems creates one per resource entry and stores it under the key from
 * GetRawTranslationItemId. The key is Undefined when the entry names no TagKey.
 */
namespace CalneDor.Base.Metadata
{
    public sealed class RawTranslationItem
    {
        #region Fields

        private readonly RawTagGroup mGroup;
        private readonly string mId;
        private readonly TagKey mKey;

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

        #endregion

        #region Constructors and Destructors

        static RawTranslationItem()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public RawTranslationItem(RawTagGroup group, string id, TagKey key)
        {
            Checks.CheckString(id);
            mGroup = group;
            mId = id;
            mKey = key;
        }

        #endregion
    }
}
