/*
 * Hosts two palettes in a window that is hidden rather than destroyed when the user closes it.
 * InitializeControls passes the initialization call on to both palettes. Pressing the left mouse
 * button on the window drags it. Cancel sets a false DialogResult and closes, but Window_Closing
 * cancels every close and hides the window instead, so the same instance stays alive to be shown
 * again.
 */
using System.Windows;
using System;
using System.Windows.Controls;

namespace Norrimex
{
    //****************************************************************
    //*
    //*
    //*
    //****************************************************************
    public partial class AnCadMenuPropostaDlg : Window
    {

        //*******************************************************
        //*
        //*******************************************************
        public void InitializeControls()
        {
            // The palette fields exist only after the constructor's InitializeComponent has built
            // the XAML tree, so this must be called after construction.
            m_cPaletteProposta.InitializeControls();
            m_cPaletteLibretto.InitializeControls();
        }

        //*******************************************************
        //*
        //*******************************************************
        public AnCadMenuPropostaDlg()
        {
            InitializeComponent();
        }


        //*******************************************************
        //*
        //*******************************************************
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            Close();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held down, which is true inside this
            // left-button-down handler.
            this.DragMove();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Cancel, this only hides the window and sets no DialogResult.
            this.Visibility = Visibility.Hidden;
        }

        //*******************************************************
        //*
        //*******************************************************
        private void Window_Closed(object sender, EventArgs e)
        {
           
        }

        //*******************************************************
        //*
        //*******************************************************
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object alive. Hiding it instead means any close request,
            // including Cancel's Close call, leaves an instance that can be shown again.
            e.Cancel = true;

            this.Visibility = Visibility.Hidden;
        }

    }
}
