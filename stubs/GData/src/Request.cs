// Stand-in for Google.YouTube (the GData "request" layer): settings, request, typed feeds,
// playlists and their members, as far as 065_YoutubeWPF uses them.
using System.Collections.Generic;
using System.Net;
using Google.GData.Client;
using Google.GData.YouTube;

namespace Google.YouTube
{
    public class YouTubeRequestSettings
    {
        public YouTubeRequestSettings(string csApplication, string csDeveloperKey, string csUser, string csPassword)
        {
            Application = csApplication;
            DeveloperKey = csDeveloperKey;
            Credentials = new NetworkCredential(csUser, csPassword);
        }

        public string Application { get; }
        public string DeveloperKey { get; }
        internal NetworkCredential Credentials { get; }
    }

    public class Feed<T>
    {
        internal Feed(List<T> cEntries)
        {
            Entries = cEntries;
        }

        public IEnumerable<T> Entries { get; }
    }

    public class Video
    {
        public AtomEntry AtomEntry { get; internal set; }
    }

    public class PlayListMember : Video
    {
    }

    public class Playlist
    {
        public string Title { get; internal set; }
        internal string FeedUri { get; set; }
    }

    public class YouTubeRequest
    {
        /// <summary>Where the users' feeds are read; the address of the API the client was made for.</summary>
        public static string FeedBase { get; set; } = "https://gdata.youtube.com/feeds/api/";

        private readonly YouTubeRequestSettings m_cSettings;

        public YouTubeRequest(YouTubeRequestSettings cSettings)
        {
            m_cSettings = cSettings;
        }

        public Feed<Playlist> GetPlaylistsFeed(string csUser)
        {
            List<Playlist> cList = new List<Playlist>();
            foreach (YouTubeEntry e in FeedReader.Entries<YouTubeEntry>(FeedReader.Get(FeedBase.TrimEnd('/') + "/users/" + csUser + "/playlists", m_cSettings.Credentials)))
                cList.Add(new Playlist { Title = e.Title.Text, FeedUri = e.ContentSrc });
            return new Feed<Playlist>(cList);
        }

        public Feed<PlayListMember> GetPlaylist(Playlist cPlaylist)
        {
            List<PlayListMember> cList = new List<PlayListMember>();
            foreach (YouTubeEntry e in FeedReader.Entries<YouTubeEntry>(FeedReader.Get(cPlaylist.FeedUri, m_cSettings.Credentials)))
                cList.Add(new PlayListMember { AtomEntry = e });
            return new Feed<PlayListMember>(cList);
        }
    }
}
