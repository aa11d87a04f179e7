namespace CalneDor.Controls.Wpf
{
    using System;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using CalneDor.Controls.Wpf.Tools;
    using CalneDor.Licensing;

    /// <summary>
    /// Represents a WPF image viewer.
    /// </summary>
    public partial class ImageViewer
        : UserControl, IScrollInfo, IComponentConnector
    {
        private double _extentHeight;

        private double _extentWidth;

        private double _centerOffsetX;

        private double _centerOffsetY;

        private double _horizontalOffset;

        private ImagePanel _imagePanel;

        private Matrix _matrixCanvasImage = Matrix.Identity;

        private Matrix _matrixImageCanvas = Matrix.Identity;

        private bool _scrollOwnerCanHorizontallyScroll;

        private bool _scrollOwnerCanVerticallyScroll;

        private ScrollViewer _scrollOwner;

        private double _verticalOffset;

        private double _viewportHeight;

        private double _viewportWidth;

        private readonly ObservableCollection<ImageItem> _items
            = new ObservableCollection<ImageItem>();

        private bool _hadImages;

        /// <summary>
        /// MousePositionProperty and ScalingModeProperty are taken from their keys, so each key
        /// must be registered first. The coercions keep MinZoom &lt;= Zoom &lt;= MaxZoom. With the
        /// defaults (-5..10, factor 2), the scale ranges from 1/32 to 1024.
        /// </summary>
        static ImageViewer()
        {
            MousePositionChangedEvent = EventManager.RegisterRoutedEvent(
                "MousePositionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageViewer));

            ViewChangedEvent = EventManager.RegisterRoutedEvent(
                "ViewChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageViewer));

            MousePositionPropertyKey = DependencyProperty.RegisterReadOnly(
                "MousePosition",
                typeof(Point),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(default(Point), OnMousePositionChanged));

            ColumnCountProperty = DependencyProperty.Register(
                "ColumnCount",
                typeof(int),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

            CustomDrawingCanvasProperty = DependencyProperty.Register(
                "CustomDrawingCanvas",
                typeof(DrawingCanvas),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnCustomDrawingCanvasChanged));

            OrientationProperty = DependencyProperty.Register(
                "Orientation",
                typeof(Orientation),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure));

            TileSizeProperty = DependencyProperty.Register(
                "TileSize",
                typeof(Size),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    new Size(double.PositiveInfinity, double.PositiveInfinity),
                    FrameworkPropertyMetadataOptions.AffectsMeasure));

            IsMouseWheelZoomEnabledProperty = DependencyProperty.Register(
                "IsMouseWheelZoomEnabled",
                typeof(bool),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(true));

            MousePositionProperty = MousePositionPropertyKey.DependencyProperty;

            ToolProperty = DependencyProperty.Register(
                "Tool",
                typeof(Tool),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(OnToolChanged));

            CenterImageProperty = DependencyProperty.Register(
                "CenterImage",
                typeof(bool),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange, OnCenterImageChanged));

            MaxZoomProperty = DependencyProperty.Register(
                "MaxZoom",
                typeof(int),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    10, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxMinZoomChanged, CoerceMaxZoom));

            MinZoomProperty = DependencyProperty.Register(
                "MinZoom",
                typeof(int),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    -5, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxMinZoomChanged, CoerceMinZoom));

            MouseZoomFollowModeProperty = DependencyProperty.Register(
                "MouseZoomFollowMode",
                typeof(MouseZoomFollowMode),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(MouseZoomFollowMode.Cursor));

            ScalingModeZoomInProperty = DependencyProperty.Register(
                "ScalingModeZoomIn",
                typeof(BitmapScalingMode),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    BitmapScalingMode.NearestNeighbor, FrameworkPropertyMetadataOptions.AffectsRender, OnScalingModeChanged));

            ScalingModeZoomOutProperty = DependencyProperty.Register(
                "ScalingModeZoomOut",
                typeof(BitmapScalingMode),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    BitmapScalingMode.HighQuality, FrameworkPropertyMetadataOptions.AffectsRender, OnScalingModeChanged));

            ScrollSmallChangeProperty = DependencyProperty.Register(
                "ScrollSmallChange",
                typeof(double),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(10d, null, CoerceScrollSmallChange));

            SizeModeProperty = DependencyProperty.Register(
                "SizeMode",
                typeof(ImageSizeMode),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(ImageSizeMode.Zoom, FrameworkPropertyMetadataOptions.AffectsMeasure, OnSizeModeChanged));

            ZoomProperty = DependencyProperty.Register(
                "Zoom",
                typeof(int),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnZoomChanged, CoerceZoom));

            // ZoomFactor is coerced into 1..4. With factor 1, every Zoom level gives a relative
            // zoom of 1.
            ZoomFactorProperty = DependencyProperty.Register(
                "ZoomFactor",
                typeof(double),
                typeof(ImageViewer),
                new FrameworkPropertyMetadata(
                    2d, FrameworkPropertyMetadataOptions.AffectsMeasure, OnZoomFactorChanged, CoerceZoomFactor));

            // With no metadata, ScalingMode holds the enum's default until AdjustScalingMode first
            // sets it.
            ScalingModePropertyKey = DependencyProperty.RegisterReadOnly(
                "ScalingMode", typeof(BitmapScalingMode), typeof(ImageViewer), null);

            ScalingModeProperty = ScalingModePropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewer" /> class.
        /// </summary>
        public ImageViewer()
        {
            // The licence check is skipped in the designer so the control can render there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Licensing.Checks.CheckLicense(LicensedProduct.Viewer);
            }

            // Must run first, since it assigns ItemsControl and GridLayers, which are used below.
            this.InitializeComponent();

            this.ItemsControl.ItemsSource = this._items;
            this._items.CollectionChanged += this.ItemsOnCollectionChanged;

            // PanTool is the default tool. Items is still empty at this point, so OnToolChanged
            // does not call Initialize on it.
            this.InitializeTools();
            // UpdateMatrices casts GridLayers.RenderTransform to MatrixTransform. This transform
            // must therefore be in place before the first view update.
            this.InitializeRenderTransform();
        }

        /// <summary>
        /// Occurs when the mouse position changes.
        /// </summary>
        public event RoutedEventHandler MousePositionChanged
        {
            add
            {
                this.AddHandler(MousePositionChangedEvent, value);
            }

            remove
            {
                this.RemoveHandler(MousePositionChangedEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the view state changes.
        /// </summary>
        public event RoutedEventHandler ViewChanged
        {
            add
            {
                this.AddHandler(ViewChangedEvent, value);
            }

            remove
            {
                this.RemoveHandler(ViewChangedEvent, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="MousePositionChanged"/> event.
        /// </summary>
        public static readonly RoutedEvent MousePositionChangedEvent;

        /// <summary>
        /// Identifies the <see cref="ViewChanged"/> event.
        /// </summary>
        public static readonly RoutedEvent ViewChangedEvent;

        private static readonly DependencyPropertyKey MousePositionPropertyKey;

        /// <summary>
        /// Identifies the <see cref="ColumnCount"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty;

        /// <summary>
        /// Identifies the <see cref="CustomDrawingCanvas"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CustomDrawingCanvasProperty;

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty;

        /// <summary>
        /// Identifies the <see cref="TileSize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TileSizeProperty;

        /// <summary>
        /// Identifies the <see cref="IsMouseWheelZoomEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMouseWheelZoomEnabledProperty;

        /// <summary>
        /// Identifies the <see cref="MousePosition"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty;

        /// <summary>
        /// Identifies the <see cref="Tool"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ToolProperty;

        /// <summary>
        /// Identifies the <see cref="CenterImage"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CenterImageProperty;

        /// <summary>
        /// Identifies the <see cref="MaxZoom"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxZoomProperty;

        /// <summary>
        /// Identifies the <see cref="MinZoom"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MinZoomProperty;

        /// <summary>
        /// Identifies the <see cref="MouseZoomFollowMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseZoomFollowModeProperty;

        /// <summary>
        /// Identifies the <see cref="ScalingModeZoomIn"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScalingModeZoomInProperty;

        /// <summary>
        /// Identifies the <see cref="ScalingModeZoomOut"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScalingModeZoomOutProperty;

        /// <summary>
        /// Identifies the <see cref="ScrollSmallChange"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollSmallChangeProperty;

        /// <summary>
        /// Identifies the <see cref="SizeMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SizeModeProperty;

        /// <summary>
        /// Identifies the <see cref="Zoom"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty;

        /// <summary>
        /// Identifies the <see cref="ZoomFactor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ZoomFactorProperty;

        private static readonly DependencyPropertyKey ScalingModePropertyKey;

        private static readonly DependencyProperty ScalingModeProperty;

        /// <summary>
        /// Gets the <see cref="ImagePanel"/> object being used to display the image.
        /// </summary>
        /// <value>
        /// The image panel object.
        /// </value>
        public ImagePanel ImagePanel
        {
            get
            {
                // The panel comes from the ItemsPanelTemplate, so it only exists once the
                // ItemsControl has generated it. It is looked up lazily, may be null before then,
                // and is cached once found.
                if (this._imagePanel == null)
                {
                    this._imagePanel = FrameworkElementExtensions.FindChild<ImagePanel>(this.ItemsControl, "TiledImagePanel");
                }

                return this._imagePanel;
            }
        }

        /// <summary>
        /// Every tool callback is gated on this, so tools never see input while the viewer is
        /// empty.
        /// </summary>
        private bool HasImages
        {
            get
            {
                return this.Items.Count != 0;
            }
        }

        /// <summary>
        /// Gets the collection of images being displayed by this <see cref="ImageViewer"/>.
        /// </summary>
        /// <value>
        /// The image collection.
        /// </value>
        public ObservableCollection<ImageItem> Items
        {
            get
            {
                return this._items;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns.
        /// </summary>
        /// <value>
        /// The number of columns.
        /// The default value is 1.
        /// </value>
        public int ColumnCount
        {
            get
            {
                return (int)this.GetValue(ColumnCountProperty);
            }

            set
            {
                this.SetValue(ColumnCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DrawingCanvas"/> object that is added to the image layers
        /// for custom drawing.
        /// </summary>
        /// <value>
        /// The drawing canvas.
        /// </value>
        public DrawingCanvas CustomDrawingCanvas
        {
            get
            {
                return (DrawingCanvas)this.GetValue(CustomDrawingCanvasProperty);
            }

            set
            {
                this.SetValue(CustomDrawingCanvasProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether vertical scrolling is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if vertical scrolling is enabled; otherwise, <c>false</c>.
        /// The default value is <c>false</c>.
        /// </value>
        public bool CanVerticallyScroll
        {
            get
            {
                return this._scrollOwnerCanVerticallyScroll;
            }

            set
            {
                this._scrollOwnerCanVerticallyScroll = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether horizontal scrolling is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if horizontal scrolling is enabled; otherwise, <c>false</c>.
        /// The default value is <c>false</c>.
        /// </value>
        public bool CanHorizontallyScroll
        {
            get
            {
                return this._scrollOwnerCanHorizontallyScroll;
            }

            set
            {
                this._scrollOwnerCanHorizontallyScroll = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal size of the extent.
        /// </summary>
        /// <value>
        /// The horizontal size of the extent.
        /// </value>
        public double ExtentWidth
        {
            get
            {
                return this._extentWidth;
            }

            set
            {
                this._extentWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical size of the extent.
        /// </summary>
        /// <value>
        /// The vertical size of the extent.
        /// </value>
        public double ExtentHeight
        {
            get
            {
                return this._extentHeight;
            }

            set
            {
                this._extentHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal size of the viewport for this content.
        /// </summary>
        /// <value>
        /// The horizontal size of the viewport.
        /// </value>
        public double ViewportWidth
        {
            get
            {
                return this._viewportWidth;
            }

            set
            {
                this._viewportWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical size of the viewport for this content.
        /// </summary>
        /// <value>
        /// The vertical size of the viewport.
        /// </value>
        public double ViewportHeight
        {
            get
            {
                return this._viewportHeight;
            }

            set
            {
                this._viewportHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance that the content is scrolled on the x-axis.
        /// </summary>
        /// <value>
        /// The horizontal offset.
        /// </value>
        public double HorizontalOffset
        {
            get
            {
                return this._horizontalOffset;
            }

            // The raw setters neither clamp nor update the view. SetHorizontalOffset and
            // SetVerticalOffset do both.
            set
            {
                this._horizontalOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance that the content is scrolled on the y-axis.
        /// </summary>
        /// <value>
        /// The vertical offset.
        /// </value>
        public double VerticalOffset
        {
            get
            {
                return this._verticalOffset;
            }

            set
            {
                this._verticalOffset = value;
            }
        }

        /// <summary>
        /// Gets the maximum horizontal offset.
        /// </summary>
        /// <value>
        /// The maximum horizontal offset.
        /// </value>
        public double MaximumHorizontalOffset
        {
            get
            {
                // Example: extent 1000 and viewport 400 give 600. Content smaller than the
                // viewport gives 0.
                return Math.Max(this.ExtentWidth - this.ViewportWidth, 0);
            }
        }

        /// <summary>
        /// Gets the maximum vertical offset.
        /// </summary>
        /// <value>
        /// The maximum vertical offset.
        /// </value>
        public double MaximumVerticalOffset
        {
            get
            {
                return Math.Max(this.ExtentHeight - this.ViewportHeight, 0);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="ScrollViewer"/> element used to handle logical scrolling behavior.
        /// </summary>
        /// <value>
        /// The scroll owner.
        /// </value>
        public ScrollViewer ScrollOwner
        {
            get
            {
                return this._scrollOwner;
            }

            set
            {
                this._scrollOwner = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether mouse wheel zooming is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if mouse wheel zooming is enabled; otherwise, <c>false</c>.
        /// The default value is <c>true</c>.
        /// </value>
        public bool IsMouseWheelZoomEnabled
        {
            get
            {
                return (bool)this.GetValue(IsMouseWheelZoomEnabledProperty);
            }

            set
            {
                this.SetValue(IsMouseWheelZoomEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the active tool.
        /// </summary>
        /// <value>
        /// The active tool.
        /// </value>
        public Tool Tool
        {
            get
            {
                return (Tool)this.GetValue(ToolProperty);
            }

            set
            {
                this.SetValue(ToolProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the image is centered
        /// when it is smaller than the available space.
        /// </summary>
        /// <value>
        /// <c>true</c> if the image is centered; otherwise, <c>false</c>.
        /// The default value is <c>true</c>.
        /// </value>
        public bool CenterImage
        {
            get
            {
                return (bool)this.GetValue(CenterImageProperty);
            }

            set
            {
                this.SetValue(CenterImageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum relative zoom.
        /// </summary>
        /// <value>
        /// The maximum relative zoom.
        /// The default value is 10.
        /// </value>
        public int MaxZoom
        {
            get
            {
                return (int)this.GetValue(MaxZoomProperty);
            }

            set
            {
                this.SetValue(MaxZoomProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum relative zoom.
        /// </summary>
        /// <value>
        /// The minimum relative zoom.
        /// The default value is -5.
        /// </value>
        public int MinZoom
        {
            get
            {
                return (int)this.GetValue(MinZoomProperty);
            }

            set
            {
                this.SetValue(MinZoomProperty, value);
            }
        }

        /// <summary>
        /// Gets the mouse position in image coordinates.
        /// </summary>
        /// <value>
        /// The mouse position.
        /// The default value is (0, 0).
        /// </value>
        public Point MousePosition
        {
            get
            {
                return (Point)this.GetValue(MousePositionProperty);
            }

            protected set
            {
                this.SetValue(MousePositionPropertyKey, value);
            }
        }

        /// <summary>
        /// Gets or sets how zooming keeps the image position relative to the mouse cursor.
        /// </summary>
        /// <value>
        /// The mouse zoom follow mode.
        /// The default mode is <see cref="MouseZoomFollowMode.Cursor"/>.
        /// </value>
        public MouseZoomFollowMode MouseZoomFollowMode
        {
            get
            {
                return (MouseZoomFollowMode)this.GetValue(MouseZoomFollowModeProperty);
            }

            set
            {
                this.SetValue(MouseZoomFollowModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets how scroll controls are displayed.
        /// </summary>
        /// <value>
        /// The orientation.
        /// The default value is <see cref="Orientation.Vertical"/>.
        /// </value>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }

            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// Gets the scaling mode that is currently being used for display.
        /// </summary>
        /// <value>
        /// The scaling mode.
        /// </value>
        internal BitmapScalingMode ScalingMode
        {
            get
            {
                return (BitmapScalingMode)this.GetValue(ScalingModeProperty);
            }

            private set
            {
                this.SetValue(ScalingModePropertyKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the scaling mode to be used while zooming in.
        /// </summary>
        /// <value>
        /// The scaling mode used while zooming in.
        /// The default value is <see cref="BitmapScalingMode.NearestNeighbor"/>.
        /// </value>
        public BitmapScalingMode ScalingModeZoomIn
        {
            get
            {
                return (BitmapScalingMode)this.GetValue(ScalingModeZoomInProperty);
            }

            set
            {
                this.SetValue(ScalingModeZoomInProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the scaling mode to be used while zooming out.
        /// </summary>
        /// <value>
        /// The scaling mode used while zooming out.
        /// The default value is <see cref="BitmapScalingMode.HighQuality"/>.
        /// </value>
        public BitmapScalingMode ScalingModeZoomOut
        {
            get
            {
                return (BitmapScalingMode)this.GetValue(ScalingModeZoomOutProperty);
            }

            set
            {
                this.SetValue(ScalingModeZoomOutProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the distance scrolled by one logical unit, e.g. when someone clicks the small arrows at the end of a scroll bar.
        /// </summary>
        /// <value>
        /// The scroll small change value.
        /// The default value is 10.
        /// </value>
        public double ScrollSmallChange
        {
            get
            {
                return (double)this.GetValue(ScrollSmallChangeProperty);
            }

            set
            {
                this.SetValue(ScrollSmallChangeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that implies a scaling mode for the <see cref="ImagePanel"/> object.
        /// </summary>
        /// <value>
        /// The size mode.
        /// The default value is <see cref="ImageSizeMode.Zoom"/>.
        /// </value>
        public ImageSizeMode SizeMode
        {
            get
            {
                return (ImageSizeMode)this.GetValue(SizeModeProperty);
            }

            set
            {
                this.SetValue(SizeModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the size of the tiled images measured in device independent pixels.
        /// </summary>
        /// <value>
        /// The tile size.
        /// </value>
        public Size TileSize
        {
            get
            {
                return (Size)this.GetValue(TileSizeProperty);
            }

            set
            {
                this.SetValue(TileSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets the relative zoom factor as determined by <see cref="ImageViewer.Zoom"/> and
        /// <see cref="ImageViewer.ZoomFactor"/>, or by the size mode and the available space.
        /// </summary>
        /// <value>
        /// The relative zoom.
        /// </value>
        public double ZoomRelative
        {
            get
            {
                // In Zoom mode the scale is ZoomFactor to the power Zoom. Example: factor 2 gives
                // 0.25 at Zoom -2 and 8 at Zoom 3.
                if (this.SizeMode == ImageSizeMode.Zoom)
                {
                    return Math.Pow(this.ZoomFactor, this.Zoom);
                }

                Size extentSize = this.ImagePanel.ExtentSize;
                Size panelSize = this.RenderSize;

                // Fit ratios are computed only when both sizes are at least 1 in each axis. This
                // covers an empty viewer and a control not yet laid out, and it avoids dividing by
                // zero. In those cases the scale is 1.
                if (extentSize.Width >= 1 && extentSize.Height >= 1 && panelSize.Width >= 1 && panelSize.Height >= 1)
                {
                    switch (this.SizeMode)
                    {
                        // Example: a panel of 800 x 600 and an extent of 1600 x 900 give ratios
                        // 0.5 and 0.667. FitInside takes 0.5.
                        case ImageSizeMode.FitInside:
                            // Take the smaller value of the two possible scaling factors 
                            // to make sure the whole image fits in.
                            return Math.Min(
                                panelSize.Width / extentSize.Width,
                                panelSize.Height / extentSize.Height);

                        // With the same example, FitOutside takes 0.667, so one axis overflows and
                        // can be cut off.
                        case ImageSizeMode.FitOutside:
                            // Take the bigger value of the two possible scaling factors
                            // to make sure the whole panel gets filled
                            return Math.Max(
                                panelSize.Width / extentSize.Width,
                                panelSize.Height / extentSize.Height);

                        // Any SizeMode other than Zoom, FitInside or FitOutside throws here.
                        default:
                            throw new ApplicationException(
                                string.Format("Invalid image size mode. Enumerator value: {0}", this.SizeMode));
                    }
                }

                // Viewer is empty. Set the scaling factor to 1
                return 1;
            }
        }

        /// <summary>
        /// Gets or sets the zoom level.
        /// </summary>
        /// <value>
        /// The zoom.
        /// The default value is 0.
        /// </value>
        public int Zoom
        {
            get
            {
                return (int)this.GetValue(ZoomProperty);
            }

            set
            {
                this.SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        /// <value>
        /// The zoom factor.
        /// The default value is 2.
        /// </value>
        public double ZoomFactor
        {
            get
            {
                return (double)this.GetValue(ZoomFactorProperty);
            }

            set
            {
                this.SetValue(ZoomFactorProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified image tile is visible.
        /// </summary>
        /// <param name="tileX">The tile horizontal position.</param>
        /// <param name="tileY">The tile vertical position.</param>
        /// <returns>
        /// <c>true</c> if the tile is visible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTileVisible(int tileX, int tileY)
        {
            // Tile bounds from the panel are in image space. They are transformed to canvas space
            // and tested against the control's own bounds. A missing panel, or indices outside the
            // panel's tile grid, yield false.
            ImagePanel panel = this.ImagePanel;

            if (panel == null)
            {
                return false;
            }

            int columnCount;
            int rowCount;
            panel.ComputeDims(out columnCount, out rowCount);

            if (tileX >= 0 && tileX < columnCount && tileY >= 0 && tileY < rowCount)
            {
                Size renderSize = this.RenderSize;
                Rect bounds = new Rect(0, 0, renderSize.Width, renderSize.Height);

                Rect tileBounds = panel.GetTileBounds(tileX, tileY);

                // Rect built from two corners normalises them, so the result is correct for any
                // corner order.
                Rect viewBounds = new Rect(
                    this._matrixImageCanvas.Transform(tileBounds.TopLeft),
                    this._matrixImageCanvas.Transform(tileBounds.BottomRight));

                return bounds.IntersectsWith(viewBounds);
            }

            return false;
        }

        /// <summary>
        /// Zooms in staying focused on the image position.
        /// </summary>
        public void ZoomIn()
        {
            this.ZoomIn(this.MouseZoomFollowMode);
        }

        /// <summary>
        /// Zooms in staying focused on the mouse position.
        /// </summary>
        /// <param name="followMode">The mode of focusing.</param>
        public void ZoomIn(MouseZoomFollowMode followMode)
        {
            // Rounding snaps a fractional, fitted exponent to a whole level. Math.Round sends
            // halves to the even neighbour. CoerceZoom then keeps the result within
            // MinZoom..MaxZoom.
            this.MouseWheelZoom((int)Math.Round(this.ZoomExponent + 1), followMode);
        }

        /// <summary>
        /// Zooms out staying focused on the image position.
        /// </summary>
        public void ZoomOut()
        {
            this.ZoomOut(this.MouseZoomFollowMode);
        }

        /// <summary>
        /// Zooms out staying focused on the mouse position.
        /// </summary>
        /// <param name="followMode">The mode of focusing.</param>
        public void ZoomOut(MouseZoomFollowMode followMode)
        {
            this.MouseWheelZoom((int)Math.Round(this.ZoomExponent - 1), followMode);
        }

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        public void LineDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + this.ScrollSmallChange);
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        public void LineLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - this.ScrollSmallChange);
        }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        public void LineRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + this.ScrollSmallChange);
        }

        /// <summary>
        /// Scrolls up within content by one logical unit.
        /// </summary>
        public void LineUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - this.ScrollSmallChange);
        }

        /// <summary>
        /// Forces content to scroll until the coordinate space of a Visual object
        /// is visible.
        /// </summary>
        /// <param name="visual">A <see cref="T:System.Windows.Media.Visual" /> that becomes visible.</param>
        /// <param name="rectangle">A bounding rectangle that identifies the coordinate space to make visible.</param>
        /// <returns>A <see cref="T:System.Windows.Rect" /> that is visible.</returns>
        public System.Windows.Rect MakeVisible(System.Windows.Media.Visual visual, System.Windows.Rect rectangle)
        {
            return rectangle;
        }

        /// <summary>
        /// Invoked when the mouse wheel is rolled down.
        /// </summary>
        public void MouseWheelDown()
        {
            // With wheel zoom enabled, the wheel zooms instead of scrolling. When disabled, wheel
            // up and down do nothing here.
            if (this.IsMouseWheelZoomEnabled)
            {
                this.ZoomOut();
            }
        }

        /// <summary>
        /// Invoked when the mouse wheel is rolled to the left.
        /// </summary>
        public void MouseWheelLeft()
        {
        }

        /// <summary>
        /// Invoked when the mouse wheel is rolled to the right.
        /// </summary>
        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Invoked when the mouse wheel is rolled up.
        /// </summary>
        public void MouseWheelUp()
        {
            if (this.IsMouseWheelZoomEnabled)
            {
                this.ZoomIn();
            }
        }

        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        public void PageDown()
        {
            // A page is one viewport height or width. SetVerticalOffset and SetHorizontalOffset
            // clamp the result, so paging past the end stops at the maximum offset.
            this.SetVerticalOffset(this.VerticalOffset + this.ViewportHeight);
        }

        /// <summary>
        /// Scrolls left within content by one page.
        /// </summary>
        public void PageLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - this.ViewportWidth);
        }

        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        public void PageRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + this.ViewportWidth);
        }

        /// <summary>
        /// Scrolls up within content by one page.
        /// </summary>
        public void PageUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - this.ViewportHeight);
        }

        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        /// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
        public void SetHorizontalOffset(double offset)
        {
            // The offset is clamped first. InvalidateScrollInfo lets the owning ScrollViewer
            // refresh its bars, and the matrices are rebuilt so the view actually moves.
            double validOffset = this.GetValidOffset(offset, this.ViewportWidth, this.ExtentWidth);

            this.HorizontalOffset = validOffset;

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            this.UpdateMatrices();
        }

        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        /// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
        public void SetVerticalOffset(double offset)
        {
            double validOffset = this.GetValidOffset(offset, this.ViewportHeight, this.ExtentHeight);

            this.VerticalOffset = validOffset;

            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            this.UpdateMatrices();
        }

        /// <summary>
        /// Gets the matrix for transforming from image space to canvas space.
        /// </summary>
        /// <value>
        /// The transform matrix from image- to canvas-space.
        /// </value>
        /// <seealso cref="TransformMatrixCanvasImage"/>
        public Matrix TransformMatrixImageCanvas
        {
            get
            {
                return this._matrixImageCanvas;
            }
        }

        /// <summary>
        /// Gets the matrix for transforming from canvas space to image space.
        /// </summary>
        /// <value>
        /// The transform matrix from canvas to image space.
        /// </value>
        /// <seealso cref="TransformMatrixImageCanvas"/>
        public Matrix TransformMatrixCanvasImage
        {
            get
            {
                return this._matrixCanvasImage;
            }
        }

        /// <summary>
        /// Ends the current tool operation when the Escape key is pressed.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is passed to the tool as a mouse-up at the current pointer position, which
            // ends a drag. The key counts as handled only if the tool says so.
            if (e.Key == Key.Escape)
            {
                e.Handled = this.InvokeToolMouseUp(this.GetRelativeMousePosition());
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Measures the control and adjusts the scroll extents to the available size.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        /// <returns>The desired size.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = base.MeasureOverride(availableSize);

            this.AdjustTransformsAndExtents(availableSize);

            return desiredSize;
        }

        /// <summary>
        /// Updates the scaling mode and the centering when the render size changes.
        /// </summary>
        /// <param name="sizeInfo">The size change details.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // In the fit modes the relative zoom depends on the render size, so the scaling mode
            // can flip. Centring depends on the render size in every mode.
            base.OnRenderSizeChanged(sizeInfo);

            if (this.SizeMode != ImageSizeMode.Zoom)
            {
                this.AdjustScalingMode();
            }

            this.UpdateCenterOffsets();
        }

        /// <summary>
        /// A size change on the panel means the image extent changed. The current render size
        /// serves as the available size.
        /// </summary>
        private void ImagePanelOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.AdjustTransformsAndExtents(this.RenderSize);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so the event fires once per
        /// distinct position.
        /// </summary>
        private static void OnMousePositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UIElement)d).RaiseEvent(new RoutedEventArgs(MousePositionChangedEvent, d));
        }

        /// <summary>
        /// The custom canvas is added to GridLayers after ItemsControl. It therefore draws above
        /// the images and shares their render transform, so it works in image coordinates. The old
        /// canvas is removed first so that a switch never leaves two.
        /// </summary>
        private static void OnCustomDrawingCanvasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Grid gridLayers = ((ImageViewer)d).GridLayers;

            if (e.OldValue != null)
            {
                gridLayers.Children.Remove((UIElement)e.OldValue);
            }

            if (e.NewValue != null)
            {
                gridLayers.Children.Add((UIElement)e.NewValue);
            }
        }

        /// <summary>
        /// With CenterImage on, an axis where the scaled image is smaller than the control is
        /// shifted by half the spare space. Otherwise that offset is 0 and scrolling takes over.
        /// Example: render width 800 and an extent of 400 at zoom 1.5 (600 wide) give an offset of
        /// 100.
        /// </summary>
        private void UpdateCenterOffsets()
        {
            // The panel exists only after the items panel has been generated. Earlier calls return
            // without touching the matrices.
            if (this.ImagePanel == null)
            {
                return;
            }

            if (this.CenterImage)
            {
                double zoom = this.ZoomRelative;
                Size extentSize = this.ImagePanel.ExtentSize;

                double renderWidth = this.RenderSize.Width;
                double imageWidth = extentSize.Width * zoom;
                double renderHeight = this.RenderSize.Height;
                double imageHeight = extentSize.Height * zoom;

                this._centerOffsetX = renderWidth > imageWidth ? (renderWidth - imageWidth) * 0.5 : 0;
                this._centerOffsetY = renderHeight > imageHeight ? (renderHeight - imageHeight) * 0.5 : 0;
            }
            else
            {
                this._centerOffsetX = 0;
                this._centerOffsetY = 0;
            }

            this.UpdateMatrices();
        }

        /// <summary>
        /// Recomputes the scroll extent and viewport from the available size. In Zoom mode the
        /// extent is the image extent times the relative zoom. Example: a 1000 x 500 extent at zoom
        /// 2 gives 2000 x 1000. In the fit modes the extent equals the available size, so nothing
        /// scrolls and the offsets clamp to 0.
        /// </summary>
        private void AdjustTransformsAndExtents(Size availableSize)
        {
            bool extentChanged = false;
            bool viewportChanged = false;

            double extentWidth;
            double extentHeight;

            switch (this.SizeMode)
            {
                case ImageSizeMode.Zoom:
                    double scaling = this.ZoomRelative;
                    Size extentSize = this.ImagePanel.ExtentSize;

                    extentWidth = extentSize.Width * scaling;
                    extentHeight = extentSize.Height * scaling;

                    break;

                default:
                    extentWidth = availableSize.Width;
                    extentHeight = availableSize.Height;

                    break;
            }

            // Changes are tracked so that the ScrollOwner is invalidated, and the matrices
            // rebuilt, only when an extent or viewport value actually differs.
            if (extentWidth != this.ExtentWidth)
            {
                this.ExtentWidth = extentWidth;
                extentChanged = true;
            }

            if (extentHeight != this.ExtentHeight)
            {
                this.ExtentHeight = extentHeight;
                extentChanged = true;
            }

            if (availableSize.Width != this.ViewportWidth)
            {
                this.ViewportWidth = availableSize.Width;
                viewportChanged = true;
            }

            if (availableSize.Height != this.ViewportHeight)
            {
                this.ViewportHeight = availableSize.Height;
                viewportChanged = true;
            }

            // Without a ScrollOwner the stored offsets are not re-clamped here.
            if (this.ScrollOwner != null && (extentChanged || viewportChanged))
            {
                this.HorizontalOffset = this.GetValidOffset(
                    this.HorizontalOffset, this.ViewportWidth, this.ExtentWidth);

                this.VerticalOffset = this.GetValidOffset(
                    this.VerticalOffset, this.ViewportHeight, this.ExtentHeight);

                this.ScrollOwner.InvalidateScrollInfo();
                this.UpdateMatrices();
            }
        }

        /// <summary>
        /// Clamps the offset to 0..extent - viewport. When the content fits the viewport, the
        /// offset is forced to 0. Example: extent 1000 and viewport 400 allow 0..600, so 700
        /// becomes 600 and -20 becomes 0.
        /// </summary>
        private double GetValidOffset(double offset, double viewport, double extent)
        {
            if (viewport >= extent)
            {
                offset = 0;
            }
            else
            {
                offset = Math.Min(Math.Max(offset, 0), extent - viewport);
            }

            return offset;
        }

        /// <summary>
        /// The old tool is finalized before the new one is initialized. The new tool is initialized
        /// only while images are present.
        /// </summary>
        private static void OnToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer imageViewer = (ImageViewer)d;

            Tool oldValue = e.OldValue as Tool;
            Tool newValue = e.NewValue as Tool;

            if (oldValue != null)
            {
                oldValue.Finalize(imageViewer);
            }

            if (newValue != null && imageViewer.HasImages)
            {
                newValue.Initialize(imageViewer);

                // No MouseEnter event will come for a pointer that is already over the control.
                // The new tool is therefore told directly.
                if (imageViewer.IsMouseOver)
                {
                    newValue.MouseEnter(imageViewer);
                }
            }
        }

        /// <summary>
        /// Positions are taken relative to DrawingCanvas, which is outside the GridLayers
        /// transform, so tools receive canvas coordinates. Without event args the current pointer
        /// is read, as the Escape path needs.
        /// </summary>
        private Point GetRelativeMousePosition(MouseEventArgs e = null)
        {
            return e == null
                ? Mouse.GetPosition(this.DrawingCanvas)
                : e.GetPosition(this.DrawingCanvas);
        }

        private void InitializeTools()
        {
            this.Tool = new PanTool();
        }

        /// <summary>
        /// Capturing on ItemsControl keeps move and up events arriving while the user drags beyond
        /// the control. InvokeToolMouseUp releases the capture. Every InvokeTool method does
        /// nothing while Items is empty.
        /// </summary>
        private void InvokeToolMouseDown(Point position, MouseButton button)
        {
            if (this.HasImages)
            {
                if (this.Tool != null)
                {
                    this.ItemsControl.CaptureMouse();
                    this.Tool.MouseDown(this, position, button);
                }
            }
        }

        private void InvokeToolMouseEnter()
        {
            if (this.HasImages)
            {
                if (this.Tool != null)
                {
                    this.Tool.MouseEnter(this);
                }
            }
        }

        private void InvokeToolMouseLeave()
        {
            if (this.HasImages)
            {
                if (this.Tool != null)
                {
                    this.Tool.MouseLeave(this);
                }
            }
        }

        private void InvokeToolMouseMove(Point position)
        {
            if (this.HasImages)
            {
                if (this.Tool != null)
                {
                    this.Tool.MouseMove(this, position);
                }
            }
        }

        private bool InvokeToolMouseUp(Point position)
        {
            if (this.HasImages)
            {
                bool mouseHandled;

                if (this.Tool != null)
                {
                    mouseHandled = this.Tool.MouseUp(this, position);
                }
                else
                {
                    mouseHandled = false;
                }

                // Capture is released even when no tool is set or the tool did not handle the
                // release.
                if (this.ItemsControl.IsMouseCaptured)
                {
                    this.ItemsControl.ReleaseMouseCapture();
                }

                return mouseHandled;
            }

            return false;
        }

        private void InvokeToolMouseLostCapture()
        {
            if (this.HasImages)
            {
                if (this.Tool != null)
                {
                    this.Tool.MouseLostCapture(this);
                }
            }
        }

        private void DrawingCanvasOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.InvokeToolMouseDown(this.GetRelativeMousePosition(e), e.ChangedButton);
        }

        private void DrawingCanvasOnMouseEnter(object sender, MouseEventArgs e)
        {
            this.InvokeToolMouseEnter();
        }

        private void DrawingCanvasOnMouseLeave(object sender, MouseEventArgs e)
        {
            // MousePosition is also (0, 0) when the pointer leaves or capture is lost, so (0, 0)
            // doubles as "no position".
            this.MousePosition = default(Point);
            this.InvokeToolMouseLeave();
        }

        private void DrawingCanvasOnMouseMove(object sender, MouseEventArgs e)
        {
            Point position = this.GetRelativeMousePosition(e);
            // MousePosition is published in image coordinates, while the tool still receives the
            // canvas point.
            this.MousePosition = this.TransformMatrixCanvasImage.Transform(position);

            this.InvokeToolMouseMove(position);
        }

        private void DrawingCanvasOnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.InvokeToolMouseUp(this.GetRelativeMousePosition(e));
        }

        private void DrawingCanvasOnLostMouseCapture(object sender, MouseEventArgs e)
        {
            this.MousePosition = default(Point);
            this.InvokeToolMouseLostCapture();
        }

        private void InitializeRenderTransform()
        {
            this.GridLayers.RenderTransform = new MatrixTransform(Matrix.Identity);
        }

        /// <summary>
        /// Image to canvas means scaling by the relative zoom, then shifting by (centre offset -
        /// scroll offset). The second matrix is the exact inverse. Example: zoom 2, centre offset
        /// 50 and scroll offset 0 map image x 10 to canvas 70, and (70 - 50) / 2 maps it back to
        /// 10. The zoom is always positive, because ZoomFactor is at least 1 and fit ratios come
        /// only from sizes of at least 1, so 1 / zoom is defined. GridLayers.RenderTransform must
        /// be the MatrixTransform set in InitializeRenderTransform, or the cast below fails.
        /// </summary>
        private void UpdateMatrices()
        {
            double zoom = this.ZoomRelative;

            var relativeX = this._centerOffsetX - this.HorizontalOffset;
            var relativeY = this._centerOffsetY - this.VerticalOffset;

            this._matrixImageCanvas = new System.Windows.Media.Matrix(zoom, 0, 0, zoom, relativeX, relativeY);
            this._matrixCanvasImage = new System.Windows.Media.Matrix(1 / zoom, 0, 0, 1 / zoom, -relativeX / zoom, -relativeY / zoom);

            ((MatrixTransform)this.GridLayers.RenderTransform).Matrix = this._matrixImageCanvas;

            // The active VisualTool's drawing gets the same image-to-canvas matrix, so its overlay
            // stays aligned with the image.
            var visual = this.Tool as VisualTool;
            if (visual != null && visual.DrawingVisual != null)
            {
                visual.DrawingVisual.TransformMatrix = this._matrixImageCanvas;
            }

            // Raised on every call, including each single scroll step, and carries both matrices.
            this.RaiseEvent(new ViewChangedRoutedEventArgs(ViewChangedEvent, this._matrixImageCanvas, this._matrixCanvasImage));
        }

        /// <summary>
        /// Zooms to the given level and then scrolls so that the chosen follow mode holds. All
        /// three points are read before Zoom is set, because setting Zoom runs OnZoomChanged, which
        /// rebuilds both matrices. After that the old view can no longer be recovered.
        /// </summary>
        private void MouseWheelZoom(int zoom, MouseZoomFollowMode mode)
        {
            Point viewportOriginImagePoint = this.TransformMatrixCanvasImage.Transform(new Point(0, 0));
            // ItemsControl lies inside GridLayers, and GridLayers carries the image-to-canvas
            // render transform. A position taken relative to ItemsControl is therefore already in
            // image coordinates.
            Point mouseImagePoint = Mouse.GetPosition(this.ItemsControl);
            Point mouseCanvasPoint = this.TransformMatrixImageCanvas.Transform(mouseImagePoint);

            // SizeMode must be Zoom before Zoom is set. Otherwise ZoomRelative below would come
            // from the fit rules instead of from ZoomFactor to the power Zoom.
            this.SizeMode = ImageSizeMode.Zoom;
            this.Zoom = zoom;

            System.Windows.Point newOffset;

            // This is read after the assignment because CoerceZoom may have clamped the requested
            // level to MinZoom..MaxZoom. Using the requested value would give the wrong ratio at
            // the limits.
            var zoomRatio = this.ZoomRelative;
            switch (mode)
            {
                // Example: image point (30, 10) at the viewport origin and a new ratio of 4 give
                // an offset of (120, 40).
                case MouseZoomFollowMode.Viewport:
                    // relative to viewport: the image pixel at the top left corner of the viewport stays there
                    newOffset = new Point()
                    {
                        X = viewportOriginImagePoint.X * zoomRatio,
                        Y = viewportOriginImagePoint.Y * zoomRatio
                    };
                    break;

                // Picks the offset that puts the scaled image point back under the same canvas
                // point. Example: image point (100, 50), ratio 2 and the cursor at canvas (120,
                // 80) give an offset of (80, 20).
                case MouseZoomFollowMode.Cursor:
                    // relative to image: the mouse should point to the same image pixel
                    newOffset = new System.Windows.Point
                    {
                        X = (mouseImagePoint.X * zoomRatio) - mouseCanvasPoint.X,
                        Y = (mouseImagePoint.Y * zoomRatio) - mouseCanvasPoint.Y
                    };
                    break;

                // Example: image point (100, 50), ratio 2 and a 400 x 300 viewport give (0, -50).
                // The clamp below turns the negative Y into 0, so near an image edge the pixel
                // stops short of the centre.
                case MouseZoomFollowMode.CursorToCenter:
                    // relative to center: the image pixel under the mouse moves to the center of the viewport
                    newOffset = new System.Windows.Point
                    {
                        X = (mouseImagePoint.X * zoomRatio) - (this.ViewportWidth * 0.5),
                        Y = (mouseImagePoint.Y * zoomRatio) - (this.ViewportHeight * 0.5)
                    };
                    break;

                default:
                    throw new ApplicationException(
                        string.Format("Invalid mouse zoom follow mode. Enumerator value: {0}", mode));
            }

            // The extents must reflect the new zoom before the offsets are clamped against them.
            // Clamping first would use the old extent and could cut the wanted offset short.
            this.AdjustTransformsAndExtents(this.RenderSize);
            // The offsets are assigned directly here. The ScrollOwner is therefore told only if
            // AdjustTransformsAndExtents saw a changed extent or viewport.
            this.HorizontalOffset = this.GetValidOffset(newOffset.X, this.ViewportWidth, this.ExtentWidth);
            this.VerticalOffset = this.GetValidOffset(newOffset.Y, this.ViewportHeight, this.ExtentHeight);
            this.UpdateMatrices();
        }

        private static void OnCenterImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageViewer)d).UpdateCenterOffsets();
        }

        /// <summary>
        /// Re-clamps Zoom whenever either limit moves. Example: if MaxZoom drops to 3 while Zoom is
        /// 5, Zoom becomes 3.
        /// </summary>
        private static void OnMaxMinZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ImageViewer)d;

            control.Zoom = Math.Min(Math.Max(control.Zoom, control.MinZoom), control.MaxZoom);
        }

        /// <summary>
        /// Keeps MaxZoom &gt;= MinZoom. Example: setting MaxZoom to -8 while MinZoom is -5 yields
        /// -5.
        /// </summary>
        private static object CoerceMaxZoom(DependencyObject d, object baseValue)
        {
            return Math.Max((int)baseValue, ((ImageViewer)d).MinZoom);
        }

        private static object CoerceMinZoom(DependencyObject d, object baseValue)
        {
            return Math.Min((int)baseValue, ((ImageViewer)d).MaxZoom);
        }

        private static void OnScalingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageViewer)d).AdjustScalingMode();
        }

        /// <summary>
        /// A negative step would reverse LineUp and LineDown, so values are coerced to at least 0.
        /// </summary>
        private static object CoerceScrollSmallChange(DependencyObject d, object baseValue)
        {
            return Math.Max((double)baseValue, 0);
        }

        private static void OnSizeModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (ImageViewer)d;

            viewer.UpdateCenterOffsets();
            viewer.AdjustScalingMode();
        }

        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (ImageViewer)d;

            viewer.AdjustScalingMode();
            viewer.UpdateCenterOffsets();
        }

        /// <summary>
        /// Example: with the default range -5..10, a requested Zoom of 12 becomes 10 and -9 becomes
        /// -5.
        /// </summary>
        private static object CoerceZoom(DependencyObject d, object baseValue)
        {
            ImageViewer owner = (ImageViewer)d;
            return Math.Min(Math.Max((int)baseValue, owner.MinZoom), owner.MaxZoom);
        }

        private static void OnZoomFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (ImageViewer)d;

            viewer.AdjustScalingMode();
            viewer.UpdateCenterOffsets();
        }

        private static object CoerceZoomFactor(DependencyObject d, object baseValue)
        {
            return Math.Min(Math.Max((double)baseValue, 1), 4);
        }

        /// <summary>
        /// UpdateLayout makes the panel measure the changed items now. ExtentSize then reflects
        /// them before centring and the scaling mode are computed.
        /// </summary>
        private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.ImagePanel != null)
            {
                this.ImagePanel.UpdateLayout();
            }

            if (this.Tool != null && this.HasImages != this._hadImages)
            {
                if (this.HasImages)
                {
                    this.Tool.Initialize(this);
                }
                else
                {
                    this.Tool.Finalize(this);
                }
            }

            this._hadImages = this.HasImages;

            this.UpdateCenterOffsets();
            this.AdjustScalingMode();
        }

        /// <summary>
        /// A relative zoom of exactly 1 counts as zooming in. With the defaults, nearest neighbour
        /// keeps enlarged pixels sharp and high quality smooths reduced images. GridLayers binds
        /// its bitmap scaling mode to this value.
        /// </summary>
        private void AdjustScalingMode()
        {
            if (this.ImagePanel != null)
            {
                this.ScalingMode = this.ZoomRelative >= 1
                    ? this.ScalingModeZoomIn
                    : this.ScalingModeZoomOut;
            }
        }

        /// <summary>
        /// The zoom level as a real exponent of ZoomFactor. In the fit modes it is derived from the
        /// relative zoom, so ZoomIn and ZoomOut continue from the fitted scale. Example: a fitted
        /// relative zoom of 0.3 with factor 2 gives log2 0.3 ≈ -1.74. ZoomIn then rounds -0.74 to
        /// -1, and ZoomOut rounds -2.74 to -3.
        /// </summary>
        private double ZoomExponent
        {
            get
            {
                if (this.SizeMode != ImageSizeMode.Zoom)
                {
                    return Math.Log(this.ZoomRelative, this.ZoomFactor);
                }

                return this.Zoom;
            }
        }
    }
}
