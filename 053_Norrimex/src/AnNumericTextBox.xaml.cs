using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnNumericTextBox.xaml
    /// </summary>
    public partial class AnNumericTextBox : UserControl
    {
        public AnNumericTextBox()
        {
            InitializeComponent();
        }
        public string Text
        {
            get
            {
                return (m_cTextBox) != null ? m_cTextBox.Text : "";
            }
            set
            {
                if (m_cTextBox != null)
                    m_cTextBox.Text = value;
            }
        }
        /// <summary>
        /// Filters keys before the inner TextBox sees them. Setting Handled to true drops the key,
        /// and false lets it through.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Determine whether the keystroke is a number from the top of the keyboard.
            bool NumberKeys = (e.Key >= Key.D0 && e.Key <= Key.D9);

            //Determine whether the keystroke is a number from the keypad.
            bool NumPad = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);

            //Determine whether the keystroke is a decimal point.
            bool Decimal = (e.Key == Key.Decimal || e.Key == Key.OemPeriod);

            // A digit or a decimal point pressed with any modifier is rejected here, before the
            // checks below could let it through.
            if (Decimal || NumberKeys || NumPad)
            {
                //If a modifier key has been pressed down, ignore the event.
                if (Keyboard.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                    return;
                }
            }

            //Determine whether a modifier other than SHIFT has been pressed down.
            bool Shift = (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift);
            // Editing, navigation, Tab, Enter and Escape keys pass so the box can still be edited
            // and left.
            bool other = (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Insert ||
                         e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab ||
                          e.Key == Key.PageDown || e.Key == Key.PageUp || e.Key == Key.Enter || e.Key == Key.Return ||
                          e.Key == Key.Escape || e.Key == Key.Home || e.Key == Key.End);

            // Shift here is true only for modifiers other than Shift alone. Any other key pressed
            // with those modifiers passes, for example Ctrl+C.
            if (other || Shift)
            {
                //Control keys and modifier combinations are allowed.
                e.Handled = false;
            }
            //Numeric keys and the decimal point are allowed.
            else if (Decimal || NumberKeys ||  NumPad )
            {
                e.Handled = false;
            }

            else
            {
                //Don't allow any other key.
                e.Handled = true;
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Selecting everything on focus lets the next typed digit replace the old value.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            m_cTextBox.SelectAll();
        }
    }
}
