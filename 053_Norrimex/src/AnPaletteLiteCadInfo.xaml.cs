/*
 * A panel of four clickable links. Help opens a preview dialog through Program.ShowDialog. The
 * other three links pass a web address or a mailto target to the Windows shell through
 * Process.Start, which opens the handler registered for it, such as the default browser or mail
 * client.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Norrimex
{
    //****************************************************************
    //*
    //*
    //*
    //****************************************************************
    public partial class AnPaletteLiteCadInfo : UserControl
    {

        //*******************************************************
        //*
        //*******************************************************
        public AnPaletteLiteCadInfo()
        {
            InitializeComponent();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_linkHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A new dialog is created on each click, so no state carries over between openings.
            AnHelpPreviewDlg dlg = new AnHelpPreviewDlg();
            Program.ShowDialog(dlg);
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_linkAssistenza_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process path = new System.Diagnostics.Process();
            path.StartInfo.FileName = "http://www.vendor.example/Download/supporto/QuickSupport.exe";
            // A web address works as FileName only because the shell resolves it to its registered
            // handler, and the "Open" verb picks that handler's open action.
            path.StartInfo.Verb = "Open";
            path.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            // Start throws if no handler can be found, and nothing catches the exception here.
            path.Start();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_linkInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process path = new System.Diagnostics.Process();
            // A mailto target opens the default mail client with the recipient already filled in.
            path.StartInfo.FileName = "mailto:info@vendor.example";
            path.StartInfo.Verb = "Open";
            path.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            path.Start();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_linkWebSite_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process path = new System.Diagnostics.Process();
            // The same shell-open pattern as the other links, with the default browser as the
            // handler.
            path.StartInfo.FileName = "http://www.vendor.example";
            path.StartInfo.Verb = "Open";
            path.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            path.Start();
        }

    }
}
