/*
 * Shows one YouTube video in a window. The constructor rejects a null or empty URL before building
 * the UI, then stores it. The URL is handed to the embedded YouTubeControl only once the window's
 * content has rendered.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace YoutubeWPF
{
    /// <summary>
    /// Interaction logic for VideoViewerDlg.xaml
    /// </summary>
    public partial class VideoViewerDlg : Window
    {
        private string m_csVideoUrl;

        public VideoViewerDlg(string csVideoUrl)
        {
            if (string.IsNullOrEmpty(csVideoUrl))
                throw new ArgumentNullException("Video url is null");

            InitializeComponent();
            m_csVideoUrl = csVideoUrl;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                //Show the video
                m_cControlYT.VideoUrl = m_csVideoUrl;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
