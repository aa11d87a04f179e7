/*
 * Extends TextBox with a string NullText dependency property that defaults to "Write text".
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex.Class.Controller
{
    public class AnTextBox : TextBox
    {
        public static readonly DependencyProperty NullTextProperty;

        static AnTextBox()
        {
            NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(AnTextBox), new FrameworkPropertyMetadata("Write text"));
            // Makes WPF look up the default style keyed to AnTextBox rather than the inherited
            // TextBox key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AnTextBox), new FrameworkPropertyMetadata(typeof(AnTextBox)));
        }

        public string NullText
        {
            get => (string)GetValue(NullTextProperty);
            set => SetValue(NullTextProperty, value);
        }
    }
}
