/*
 * Code-behind for a user control in which each clickable text item triggers one action. Three
 * items call Program methods that show other views. Six hand a web page or mail address to the
 * shell through Process with the Open verb, so the default browser or mail client handles it. One
 * launches an executable from the running assembly's folder. The start-view panel is collapsed as
 * soon as the control is built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPaletteInfo.xaml
    /// </summary>
    public partial class AnPaletteInfo : UserControl
    {
        public AnPaletteInfo()
        {
            InitializeComponent();

            // Collapsed at construction, so this panel takes no layout space until its Visibility
            // is set to Visible.
            m_pnlStartView.Visibility = Visibility.Collapsed;
        }

        private void m_linkPaletteLibretto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewLibretto();
        }

        private void m_linkPaletteProposta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewProposta();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewInDocfa();
        }

        private void m_linkHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Start hands the address to the shell rather than running a program file; the window
            // style only matters if the handler opens a window. There is no try block here, so any
            // exception from Start propagates out of this event handler.
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "http://help.vendor.example/product-2013";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkupdate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "http://www.vendor.example/Product2012";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkAssistenza_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            // A mailto address opens a new message in the default mail client instead of a browser
            // page.
            proc.StartInfo.FileName = "mailto:support@vendor.example";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "mailto:info@vendor.example";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkWebSite_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "http://www.vendor.example";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkGroupProFac_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "https://www.facebook.com/#!/groups/000000000000000/";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        private void m_linkStartView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The path is built by appending the file name to the running assembly's folder, so
            // the executable must sit in that same folder; INFO is passed to it as its argument.
            string sExeToStart = AnCommon.ExecutingAssemblyFolderPath + @"\LaunchNorrimex.exe";
            AnUtility.ProcessStart(sExeToStart, "INFO", true);
        }
    }
}
