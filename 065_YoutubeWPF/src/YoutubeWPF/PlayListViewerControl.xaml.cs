using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;

namespace YoutubeWPF
{
    /// <summary>
    /// Process-wide cache keyed by playlist name and shared by every control instance. It is
    /// written only in RunWorkerCompleted, which runs on the thread that started the worker.
    /// </summary>
    internal static class DataCacheUtils
    {
       public static Dictionary<string, ObservableCollection<YouTubeWrapper>> Dictionary = new Dictionary<string, ObservableCollection<YouTubeWrapper>>() ; 
   }

    /// <summary>
    /// Interaction logic for PlayListViewerControl.xaml
    /// </summary>
    public partial class PlayListViewerControl : UserControl
    {
        #region private local variables

        private string m_csPlaylist = string.Empty;

        private ObservableCollection<YouTubeWrapper> m_cList ;
        #endregion


        public PlayListViewerControl()
        {
            InitializeComponent();
        }


        public PlayListViewerControl (string csPlaylist, string csCaptionTitle = "")
        {
            InitializeComponent();
            LoadPlaylistVideos(csPlaylist, csCaptionTitle);
       }

      
        /// <summary>
        /// This function gets the list of videos form the playlist whicj name is given as parameter
        /// </summary>
        public void LoadPlaylistVideos(string csPlaylist, string csCaptionTitle = "")
        {
            if (string.IsNullOrEmpty(csPlaylist))
                return;

            if (string.IsNullOrEmpty(csCaptionTitle))
                csCaptionTitle = "Playlist: " + csPlaylist;

            m_lblTitle.Content = csCaptionTitle;

            // A hit needs a non-null, non-empty collection. A stored empty result triggers a fresh
            // fetch next time.
            if (DataCacheUtils.Dictionary.ContainsKey(csPlaylist) && DataCacheUtils.Dictionary[csPlaylist]!=null  && DataCacheUtils.Dictionary[csPlaylist].Count>0)
            {
                m_cVideoList.ItemsSource = DataCacheUtils.Dictionary[csPlaylist];

                //Reduce the column span of the youtube control to show the selected video
                Grid.SetColumnSpan(m_cYoutubeCtrl, 1);

                //Loads the embedded document for the embedded youtube video widget
                string csApplicationPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The same steps as the completion handler. ytvideo.htm is loaded from the
                // ytcontrol folder beside the executing assembly.
                m_cYoutubeCtrl.m_cBrowser.Navigate(new Uri(csApplicationPath + "/ytcontrol/ytvideo.htm", UriKind.Absolute));
                return;
            }

            //Create a worker thread to return the videos from the playlist
            m_csPlaylist = csPlaylist;

            System.ComponentModel.BackgroundWorker cThread = new System.ComponentModel.BackgroundWorker();
            cThread.DoWork += new DoWorkEventHandler(cThread_DoWork);
            cThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(cThread_RunWorkerCompleted);
            cThread.RunWorkerAsync();
        }

        void cThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Runs on the starting thread, so the cache and ItemsSource are touched there. If
            // DoWork threw, m_cList still holds its previous value.
            DataCacheUtils.Dictionary[m_csPlaylist] = m_cList;

            //Reduce the column span of the youtube control to show the selected video
            m_cVideoList.ItemsSource = m_cList;
            Grid.SetColumnSpan(m_cYoutubeCtrl, 1);

            //Loads the embedded document for the embedded youtube video widget
            string csApplicationPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            m_cYoutubeCtrl.m_cBrowser.Navigate(new Uri(csApplicationPath + "/ytcontrol/ytvideo.htm", UriKind.Absolute));
       }

        void cThread_DoWork(object sender, DoWorkEventArgs e)
        {
            m_cList = YouTubeVideoList.GetPlayListVideos(m_csPlaylist);
        }


        //=================  UI event handlers  =========================

        private void m_cVideoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the selection is cleared.
            YouTubeWrapper cContent = m_cVideoList.SelectedItem as YouTubeWrapper;
            if (cContent == null)
                return;

            //Triggers the navigation phase of the browser (YouTubeControl)  to the given url
            m_cYoutubeCtrl.VideoUrl = cContent.VideoUrl;
        }


    }
}
