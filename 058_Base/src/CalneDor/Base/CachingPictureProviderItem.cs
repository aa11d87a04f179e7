/*
 * Wraps a single cacheable picture as a picture provider item that takes ownership of it. The
 * constructor stores the picture. Load asks the picture to load its data and returns it adjusted
 * to the requested bit depth and thumbnail size, and Dispose disposes the wrapped picture. The
 * item's disposed state is read straight from the picture, so disposing the picture anywhere also
 * ends the item.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;

namespace CalneDor.Base
{
    public sealed class CachingPictureProviderItem : PictureProviderItem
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

        public CachingPictureProviderItem(int index, ICacheablePicture picture, string context = null)
            : base(index, context)
        {
            Checks.CheckNotNull(picture);
            // The argument must also be a Picture, because it is stored and used through that type
            // from here on.
            Checks.CheckType(picture, typeof (Picture), false);
            if (!picture.IsCached)
            {
                picture.Unload(null);
            }
            mPicture = (Picture) picture;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            Checks.CheckFalse(IsDisposed);
            Picture.Dispose();
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            // Equality is identity of the wrapped picture, so two items wrapping the same object
            // are equal whatever their index or context; an object of another type yields null and
            // compares unequal.
            return ReferenceEquals(Picture, (obj as CachingPictureProviderItem)?.Picture);
        }

        public override int GetHashCode()
        {
            return Picture.GetHashCode();
        }

        public override IntegerSize GetOriginalSize()
        {
            Checks.CheckFalse(IsDisposed);
            return Picture.Size;
        }

        public override Picture Load(BitDepth bitDepth, IntegerSize thumbnailSize)
        {
            Checks.CheckFalse(IsDisposed);
            Picture dataPicture;
            var result = ((ICacheablePicture) Picture).Load(null, true);
            dataPicture = result;
            // With keepSame set, AdjustPicture returns the loaded picture itself when no bit depth
            // or size change is needed. The loaded picture is disposed below only when a new
            // picture was built, so the caller receives exactly one live picture.
            const bool keepSame = true;
            result = AdjustPicture(dataPicture, bitDepth, thumbnailSize, keepSame);
            if (!ReferenceEquals(dataPicture, result))
            {
                dataPicture.Dispose();
            }
            return result;
        }

        #endregion
    }
}
