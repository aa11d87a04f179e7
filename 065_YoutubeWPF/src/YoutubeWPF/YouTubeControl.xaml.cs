using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace YoutubeWPF
{
    /// <summary>
    /// Interaction logic for YouTubeControl.xaml
    /// </summary>
    public partial class YouTubeControl : UserControl
    {
        private string m_csVideoUrl = string.Empty;

        public YouTubeControl()
        {
            InitializeComponent();

            // The loader page is shown only until VideoUrl is first set, which replaces it.
            string csApplicationPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            //Loads the embedded document for the embedded youtube video widget
            m_cBrowser.Navigate(new Uri(csApplicationPath + "/ytcontrol/ytloader.htm", UriKind.Absolute));
        }


        #region Public properties

        /// <summary>
        /// The user can specify the video to view by changing the video url property
        /// </summary>
        public string VideoUrl
        {
            get { return m_csVideoUrl; }
            set
            {
                // Stored even when DisplayVideo rejects a null or empty value. The getter
                // therefore returns the last assignment, not what is on screen.
                m_csVideoUrl = value;

                //Embed the youtube video in web frame given by the url
                YouTube.DisplayVideo(value, m_cBrowser);
            }
        }

        #endregion
    }
}
