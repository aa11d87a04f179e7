namespace CalneDor.Controls.Wpf
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using CalneDor.Core;

    /// <summary>
    ///     <see cref="ImageItem" /> based class which uses passed <see cref="Uri" /> for loading.
    /// </summary>
    public class UriImageItem : ImageItem
    {
        private BitmapCacheOption m_cacheOption;
        private BitmapCreateOptions m_createOptions;
        private Uri m_sourceUri;

        /// <summary>
        ///     Gets or sets the BitmapCacheOption for use when the image is loaded.
        /// </summary>
        /// <value>The image load strategy; the default is System.Windows.Media.Imaging.BitmapCacheOption.Default</value>
        public BitmapCacheOption CacheOption
        {
            get { return m_cacheOption; }
            set { m_cacheOption = value; }
        }

        /// <summary>
        ///     Gets or sets the BitmapCreateOptions for use when the image is loaded.
        /// </summary>
        /// <value>The image create options; the default is System.Windows.Media.Imaging.BitmapCreateOptions.None</value>
        public BitmapCreateOptions CreateOptions
        {
            get { return m_createOptions; }
            set { m_createOptions = value; }
        }

        /// <summary>
        ///     Returns URI which will be used to load <see cref="Source" />.
        /// </summary>
        public Uri SourceUri
        {
            get { return m_sourceUri; }
        }

        /// <summary>
        ///     Creates new instance of <see cref = "UriImageItem" /> class using passed <see cref = "Uri" />
        ///     to show it.
        /// </summary>
        /// <param name = "sourceUri"><see cref = "Uri" /> which will be used to load shown item.</param>
        public UriImageItem(Uri sourceUri)
        {
            // A null URI is rejected, so LoadInternal always has a URI to load from.
            Checks.CheckNotNull(sourceUri);

            m_sourceUri = sourceUri;
        }

        /// <summary>
        ///     Instructs this ImageItem to unload an image. When image is already unloaded this method does nothing.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     Throws when ImageItem is locked.
        /// </exception>
        public override void Unload()
        {
            // The bitmap is read before base.Unload clears Source.
            var image = Source as BitmapImage;

            if (image != null)
            {
                // Clearing UriSource drops the bitmap's reference to its URI before the item lets
                // go of the image.
                image.UriSource = null;
            }

            // The base call throws when the item is locked, but UriSource has already been cleared
            // by then.
            base.Unload();
        }

        /// <summary>
        ///     Method where all loading actions should be done and returns already passed <see cref = "ImageSource" />.
        /// </summary>
        /// <returns>Loaded image to display.</returns>
        protected override ImageSource LoadInternal()
        {
            var bitmapImage = new BitmapImage();

            // The options must be set between BeginInit and EndInit. EndInit starts decoding with
            // these values and can throw on a bad URI or image.
            bitmapImage.BeginInit();

            // The options are read at load time, so changing them affects only the next Load.
            bitmapImage.CacheOption = CacheOption;
            bitmapImage.CreateOptions = CreateOptions;
            bitmapImage.UriSource = SourceUri;

            bitmapImage.EndInit();

            return bitmapImage;
        }
    }
}
