/*
 * Wraps a picture already in memory as a picture provider item that takes ownership of it. Load
 * never hands out the stored picture itself: AdjustPicture returns a converted or resized picture,
 * or a clone when no change is needed, so callers may dispose what they get while the item keeps
 * its own. Disposing the item disposes the picture, and the item's disposed state follows the
 * picture's.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;

namespace CalneDor.Base
{
    public sealed class MemoryPictureProviderItem : PictureProviderItem
    {
        #region Fields

        private readonly Picture mPicture;

        #endregion

        #region Properties

        public Picture Picture
        {
            get { return mPicture; }
        }

        public override bool IsDisposed
        {
            get { return Picture.IsDisposed; }
        }

        public override PictureProviderItemType Type
        {
            get { return PictureProviderItemType.File; }
        }

        #endregion

        #region Constructors and Destructors

        public MemoryPictureProviderItem(int index, Picture picture, string context = null)
            : base(index, context)
        {
            // The picture must pass CheckPicture with the flag set, the same check AdjustPicture
            // later applies to its source.
            Checks.CheckPicture(picture, true);
            mPicture = picture;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            Checks.CheckFalse(IsDisposed);
            mPicture.Dispose();
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            // Equality is identity of the wrapped picture, regardless of index or context.
            return ReferenceEquals(Picture, (obj as MemoryPictureProviderItem)?.Picture);
        }

        public override int GetHashCode()
        {
            return Picture.GetHashCode();
        }

        public override IntegerSize GetOriginalSize()
        {
            Checks.CheckFalse(IsDisposed);
            return mPicture.Size;
        }

        public override Picture Load(BitDepth bitDepth, IntegerSize thumbnailSize)
        {
            Checks.CheckFalse(IsDisposed);
            return AdjustPicture(mPicture, bitDepth, thumbnailSize);
        }

        #endregion
    }
}
