/*
 * A templated control that exposes a Geometry through PathData and re-raises the Click of a Button
 * named PART_Button in its template as its own bubbling Click routed event. The static constructor
 * points the default style key at this type, so a theme style for PathButton supplies the
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CalneDor.Licensing;
using System.ComponentModel;
using CalneDor.Controls;

namespace CalneDor.Controls.Wpf
{
    public class PathButton : Control
    {
        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        /// <summary>
        /// Click bubbles, so handlers on ancestor elements also receive it.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PathButton));

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// No change callback is registered, so setting PathData runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.Register(
            "PathData",
            typeof(Geometry),
            typeof(PathButton),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        static PathButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PathButton), new FrameworkPropertyMetadata(typeof(PathButton)));
        }

        public PathButton()
        {
            // The license check runs at runtime but is skipped while a designer hosts the control.
            if (!DesignerProperties.GetIsInDesignMode(this))
                Checks.CheckLicense(LicenseProduct.Controls);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no Button named PART_Button, no handler is attached and Click is
            // never raised.
            Button button = this.GetTemplateChild("PART_Button") as Button;
            if (button != null)
                button.Click += OnButtonClick;
        }

        void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // The new event carries the inner button's Source but is raised from this control.
            RaiseEvent(new RoutedEventArgs(ClickEvent, e.Source));
        }
    }
}
