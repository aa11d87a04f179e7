namespace CalneDor.Controls.Wpf
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using CalneDor.Licensing;

    /// <summary>
    ///     Simple <see cref = "Button" /> based class which behaves like HyperlinkButton.
    /// </summary>
    public class HyperlinkButton : Button
    {
        static HyperlinkButton()
        {
            // The control is styled by a default style keyed on HyperlinkButton, not by the Button
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (HyperlinkButton), new FrameworkPropertyMetadata(typeof (HyperlinkButton)));
        }

        /// <summary>
        ///     Creates new instance of <see cref = "HyperlinkButton" /> class.
        /// </summary>
        public HyperlinkButton()
        {
            // The licence is checked only outside design mode.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Checks.CheckLicense(ProductVersions.All);
            }
        }
    }
}
