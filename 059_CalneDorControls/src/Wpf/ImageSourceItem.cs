namespace CalneDor.Controls.Wpf
{
    using System.Windows.Media;

    using CalneDor.Core;

    /// <summary>
    ///     <see cref="ImageItem" /> based class which uses passed <see cref="ImageSource" /> for loading.
    /// </summary>
    public class ImageSourceItem : ImageItem
    {
        private ImageSource m_imageSource;

        /// <summary>
        ///     Creates new instance of <see cref = "ImageSourceItem" /> class using passed <see cref = "ImageSource" />
        ///     to show it.
        /// </summary>
        /// <param name = "imageSource"><see cref = "ImageSource" /> which will be shown as item.</param>
        public ImageSourceItem(ImageSource imageSource)
        {
            Checks.CheckNotNull(imageSource);

            // The source is held for the item's whole life, so Load after Unload gives back the
            // same object.
            m_imageSource = imageSource;
        }

        /// <summary>
        ///     Method where all loading actions should be done and returns already passed <see cref = "ImageSource" />.
        /// </summary>
        /// <returns>Passed <see cref = "ImageSource" />.</returns>
        protected override ImageSource LoadInternal()
        {
            return m_imageSource;
        }
    }
}
