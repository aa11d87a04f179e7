namespace CalneDor.Controls.Wpf
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using CalneDor.Core;

    /// <summary>
    ///     Abstract class for ImageItem-classes. It contains abstract methods and Dependency properties
    ///     which should be implemented in descendants.
    /// </summary>
    public abstract class ImageItem : DependencyObject
    {
        /// <summary>
        ///     Dependency property key for <see cref = "Size" /> property.
        /// </summary>
        private static readonly DependencyPropertyKey SizePropertyKey;

        /// <summary>
        ///     Dependency property for <see cref = "CustomSize" /> property.
        /// </summary>
        private static readonly DependencyProperty CustomSizeProperty;

        /// <summary>
        ///     Dependency property for <see cref = "IsLocked" /> property.
        /// </summary>
        private static readonly DependencyProperty IsLockedProperty;

        /// <summary>
        ///     Dependency property for <see cref = "SizeProperty" /> property.
        /// </summary>
        private static readonly DependencyProperty SizeProperty;

        /// <summary>
        ///     Dependency property for <see cref = "Source" /> property.
        /// </summary>
        private static readonly DependencyProperty SourceProperty;

        /// <summary>
        ///     Dependency property for <see cref = "Transform" /> property.
        /// </summary>
        private static readonly DependencyProperty TransformProperty;

        /// <summary>
        ///     Gets or sets custom Size for this ImageItem.
        ///     If CustomSize is not Size.Empty then it is used as Size of this ImageItem,
        ///     otherwise Size is taken from Source.
        /// </summary>
        public Size CustomSize
        {
            get { return (Size) GetValue(CustomSizeProperty); }
            set { SetValue(CustomSizeProperty, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this ImageItem is locked or no.
        ///     In case when ImageItem is locked Source and Size are unable to change.
        /// </summary>
        public bool IsLocked
        {
            get { return (bool) GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        /// <summary>
        ///     Gets a base size of Source.
        /// </summary>
        public Size Size
        {
            get { return (Size) GetValue(SizeProperty); }
            private set { SetValue(SizePropertyKey, value); }
        }

        /// <summary>
        ///     Gets or sets an image to show.
        /// </summary>
        public ImageSource Source
        {
            get { return (ImageSource) GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        ///     Gets or sets a image transformation to show.
        /// </summary>
        public Transform Transform
        {
            get { return (Transform) GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }

        /// <summary>
        ///     Instructs this ImageItem to load an image. When image is already loaded this method does nothing.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     Throws when ImageItem is locked.
        /// </exception>
        public void Load()
        {
            // A locked item throws even when the image is already loaded.
            if (IsLocked)
            {
                throw new InvalidOperationException(Strings.ImageItemIsLocked);
            }

            // An item that already has a Source is not reloaded, so LoadInternal runs at most once
            // per load.
            if (Source != null)
            {
                return;
            }

            // Setting Source triggers UpdateSize through the property callback.
            Source = LoadInternal();
        }

        /// <summary>
        ///     Instructs this ImageItem to unload an image. When image is already unloaded this method does nothing.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     Throws when ImageItem is locked.
        /// </exception>
        public virtual void Unload()
        {
            // A locked item throws even when nothing is loaded.
            if (IsLocked)
            {
                throw new InvalidOperationException(Strings.ImageItemIsLocked);
            }

            Source = null;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ImageItem" /> class.
        /// </summary>
        protected ImageItem()
        {
        }

        /// <summary>
        ///     Method where all loading actions should be done.
        /// </summary>
        /// <returns>Loaded image to display.</returns>
        protected abstract ImageSource LoadInternal();

        /// <summary>
        ///     Initializes the <see cref = "ImageItem" /> class.
        /// </summary>
        static ImageItem()
        {
            // Size is read-only from outside and is set only by UpdateSize. Its default is
            // Size.Empty until the first update.
            SizePropertyKey = DependencyProperty.RegisterReadOnly("Size", typeof (Size), typeof (ImageItem), new FrameworkPropertyMetadata(Size.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure));
            SizeProperty = SizePropertyKey.DependencyProperty;
            // The coercion runs before the change callback, so Size only ever receives the coerced
            // value.
            CustomSizeProperty = DependencyProperty.Register("CustomSize", typeof (Size), typeof (ImageItem), new FrameworkPropertyMetadata(Size.Empty, OnBitmapSourceChanged, CoerceCustomize));
            IsLockedProperty = DependencyProperty.Register("IsLocked", typeof (bool), typeof (ImageItem), new FrameworkPropertyMetadata(false));
            SourceProperty = DependencyProperty.Register("Source", typeof (ImageSource), typeof (ImageItem), new FrameworkPropertyMetadata(null, OnIImageSourceChanged));
            TransformProperty = DependencyProperty.Register("Transform", typeof (Transform), typeof (ImageItem), new FrameworkPropertyMetadata(null));
        }

        private static void OnIImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageItem) d).UpdateSize();
        }

        private static Object CoerceCustomize(DependencyObject d, Object value)
        {
            var size = (Size) value;

            // Empty passes through. A positive size is kept, and any other size, such as 0 by 5,
            // becomes 0 by 0.
            return size.IsEmpty || (size.Width > 0.0 && size.Height > 0.0) ? size : new Size(0.0, 0.0);
        }

        private static void OnBitmapSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageItem) d).UpdateSize();
        }

        private void UpdateSize()
        {
            var customSize = CustomSize;

            // A non-empty CustomSize always overrides the size of the source.
            if (!customSize.IsEmpty)
            {
                Size = customSize;
                return;
            }

            var source = Source;

            if (source == null)
            {
                // With no source and no custom size, Size becomes 0 by 0, not Empty.
                Size = new Size(0.0, 0.0);
                return;
            }

            // For a BitmapImage the pixel size is used, because Width and Height are in
            // device-independent units that depend on DPI.
            var bitmapImage = source as BitmapImage;

            Size = bitmapImage != null
                       ? new Size((double) bitmapImage.PixelWidth, (double) bitmapImage.PixelHeight)
                       : new Size(source.Width, source.Height);
        }
    }
}
