namespace CalneDor.Controls.Wpf
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using CalneDor.Licensing;

    /// <summary>
    ///     Custom class based on <see cref="ScrollViewer"/> with extended behavior.
    /// </summary>
    public class CornerButtonScrollViewer : ContentControl
    {
        /// <summary>
        ///     Identifies the <see cref="CornerButtonClick"/> routed event.
        /// </summary>
        public static readonly RoutedEvent CornerButtonClickEvent;

        /// <summary>
        ///     Identifies the CanContentScroll dependency property.
        /// </summary>
        public static readonly DependencyProperty CanContentScrollProperty;

        /// <summary>
        ///     Identifies the CornerButtonPadding dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerButtonPaddingProperty;

        /// <summary>
        ///     Identifies the CornerButtonPathData dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerButtonPathDataProperty;

        /// <summary>
        ///     Identifies the HorizontalScrollBarVisibility dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty;

        /// <summary>
        ///     Identifies the VerticalScrollBarVisibility dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty;

        /// <summary>
        ///     Gets or sets a value that determines whether scrolling on the content occurs.
        /// </summary>
        public bool CanContentScroll
        {
            // The value is only stored here, and the default is true. It takes effect only if the
            // template binds it to the inner ScrollViewer.
            get { return (bool) GetValue(CanContentScrollProperty); }
            set { SetValue(CanContentScrollProperty, value); }
        }

        /// <summary>
        ///     Gets or sets padding for <see cref="PathButton"/> inside this CornerButtonScrollViewer.
        /// </summary>
        public Thickness CornerButtonPadding
        {
            // The default padding is a uniform 2, set in the static constructor.
            get { return (Thickness) GetValue(CornerButtonPaddingProperty); }
            set { SetValue(CornerButtonPaddingProperty, value); }
        }

        /// <summary>
        ///     Gets or sets data of <see cref="Path"/> which appears inside of <see cref="PathButton"/> within this 
        ///     CornerButtonScrollViewer.
        /// </summary>
        public Geometry CornerButtonPathData
        {
            get { return (Geometry) GetValue(CornerButtonPathDataProperty); }
            set { SetValue(CornerButtonPathDataProperty, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether a horizontal <see cref="ScrollBar"/> is displayed.
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility) GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether a vertical <see cref="ScrollBar"/> is displayed.
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility) GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        /// <summary>
        ///     Occurs when click event happens on corner <see cref="PathButton"/> inside inner <see cref="ScrollViewer"/>.
        /// </summary>
        public event RoutedEventHandler CornerButtonClick
        {
            add { AddHandler(CornerButtonClickEvent, value); }
            remove { RemoveHandler(CornerButtonClickEvent, value); }
        }

        static CornerButtonScrollViewer()
        {
            // The event bubbles, so any ancestor can handle the corner click.
            CornerButtonClickEvent = EventManager.RegisterRoutedEvent("CornerButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CornerButtonScrollViewer));
            CanContentScrollProperty = DependencyProperty.Register("CanContentScroll", typeof(bool), typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(true));
            CornerButtonPaddingProperty = DependencyProperty.Register("CornerButtonPadding", typeof(Thickness), typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(new Thickness(2)));
            CornerButtonPathDataProperty = DependencyProperty.Register("CornerButtonPathData", typeof(Geometry), typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(null));
            HorizontalScrollBarVisibilityProperty = DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));
            VerticalScrollBarVisibilityProperty = DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));

            // The control takes its look from a default style keyed on this type. The template
            // must supply PART_InternalScrollViewer and PART_CornerButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CornerButtonScrollViewer), new FrameworkPropertyMetadata(typeof(CornerButtonScrollViewer)));
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CornerButtonScrollViewer"/> class.
        /// </summary>
        public CornerButtonScrollViewer()
        {
            // The licence is checked only at run time, so the designer can create the control
            // without a licence.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Checks.CheckLicense(ProductVersions.All);
            }
        }

        /// <summary>
        ///     Called when the template's tree has been generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var internalScrollViewer = GetTemplateChild("PART_InternalScrollViewer") as ScrollViewer;

            // A template without this part is allowed, but the corner click is then never wired.
            if (internalScrollViewer != null)
            {
                // We should attach to each InnerScrollViewer's child event handler after all child controls
                // are created. "Loaded" event is raised after it.
                internalScrollViewer.Loaded += OnInternalScrollViewerLoaded;
            }
        }

        private void OnInternalScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            // The corner button is searched for among this control's descendants, not only inside
            // the inner ScrollViewer.
            var cornerButton = this.FindChild<PathButton>("PART_CornerButton");

            if (cornerButton != null)
            {
                // Loaded can fire more than once, for example when the control is re-parented.
                // Removing the handler first keeps it attached only once.
                cornerButton.Click -= OnCornerButtonClick;
                cornerButton.Click += OnCornerButtonClick;
            }
        }

        private void OnCornerButtonClick(object sender, RoutedEventArgs e)
        {
            // The original source of the button click is kept as the Source of the new event.
            RaiseEvent(new RoutedEventArgs(CornerButtonClickEvent, e.Source));
        }
    }
}
