using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Google.YouTube;
using Xunit;

namespace YoutubeWPF.Tests
{
    /// <summary>
    /// The video lists behind PlayListViewerControl, read from Atom feeds that a local server on
    /// 127.0.0.1 serves in place of the retired GData service.
    /// </summary>
    public class YouTubeVideoListTests : IDisposable
    {
        private readonly HttpListener m_cListener = new HttpListener();
        private readonly Dictionary<string, string> m_cFeeds = new Dictionary<string, string>();
        private readonly List<string> m_cRequests = new List<string>();
        private readonly string m_csBase;

        public YouTubeVideoListTests()
        {
            var cProbe = new TcpListener(IPAddress.Loopback, 0);
            cProbe.Start();
            int nPort = ((IPEndPoint)cProbe.LocalEndpoint).Port;
            cProbe.Stop();
            m_csBase = "http://127.0.0.1:" + nPort + "/feeds/api/";
            m_cListener.Prefixes.Add(m_csBase);
            m_cListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_cListener.IsListening)
            {
                HttpListenerContext c;
                try { c = m_cListener.GetContext(); } catch { return; }
                string csPath = c.Request.Url.AbsolutePath;
                lock (m_cRequests) m_cRequests.Add(c.Request.Url.PathAndQuery);
                string csFeed;
                if (m_cFeeds.TryGetValue(csPath, out csFeed))
                {
                    byte[] b = Encoding.UTF8.GetBytes(csFeed);
                    c.Response.ContentType = "application/atom+xml";
                    c.Response.OutputStream.Write(b, 0, b.Length);
                }
                else
                    c.Response.StatusCode = 404;
                c.Response.Close();
            }
        }

        public void Dispose()
        {
            m_cListener.Stop();
        }

        private static string Entry(string csId, string csTitle, int nSeconds, bool bDraft = false, string csState = null)
        {
            return "<entry><id>tag:youtube.com,2008:video:" + csId + "</id><published>2012-05-04T10:00:00.000Z</published>" +
                   "<title>" + csTitle + "</title><author><name>VideoguideHelp</name></author>" +
                   (bDraft ? "<app:control><app:draft>yes</app:draft><yt:state name='" + csState + "'/></app:control>" : "") +
                   "<media:group><media:description>Descrizione " + csTitle + "</media:description>" +
                   "<media:thumbnail url='http://img.example/" + csId + "/0.jpg'/><yt:duration seconds='" + nSeconds + "'/>" +
                   "<yt:videoid>" + csId + "</yt:videoid></media:group>" +
                   "<gd:comments><gd:feedLink countHint='4'/></gd:comments><gd:rating average='4.5'/><yt:statistics viewCount='120'/></entry>";
        }

        private static string Feed(params string[] cEntries)
        {
            return "<feed xmlns='http://www.w3.org/2005/Atom' xmlns:media='http://search.yahoo.com/mrss/' " +
                   "xmlns:yt='http://gdata.youtube.com/schemas/2007' xmlns:gd='http://schemas.google.com/g/2005' " +
                   "xmlns:app='http://www.w3.org/2007/app'>" + string.Concat(cEntries) + "</feed>";
        }

        [Fact]
        public void GetPlayListVideos_ListsTheVideosOfTheNamedPlaylist()
        {
            m_cFeeds["/feeds/api/users/VideoguideHelp/playlists"] = Feed(
                "<entry><title>Altro</title><content src='" + m_csBase + "playlists/P0'/></entry>",
                "<entry><title>Guide</title><content src='" + m_csBase + "playlists/P1'/></entry>");
            m_cFeeds["/feeds/api/playlists/P1"] = Feed(Entry("s7Xqn50p9uU", "Prove aggiorn.", 89), Entry("abc", "Secondo", 600));
            YouTubeRequest.FeedBase = m_csBase;

            var cList = YouTubeVideoList.GetPlayListVideos("Guide");

            Assert.Equal(new[] { "Prove aggiorn.", "Secondo" }, cList.Select(v => v.VideoTitle));
            YouTubeWrapper v0 = cList[0];
            Assert.Equal("http://www.youtube.com/watch?v=s7Xqn50p9uU", v0.VideoUrl);
            Assert.Equal("1:29", v0.VideoDuration);
            Assert.Equal("10:00", cList[1].VideoDuration);
            Assert.Equal("http://img.example/s7Xqn50p9uU/0.jpg", v0.VideoThumbnailUrl);
            Assert.Equal("Accettato", v0.State);
            Assert.Equal("VideoguideHelp", v0.Author);
            Assert.Equal("120", v0.NumberOfViews);
            Assert.Equal(4, v0.NumberOfComments);
            Assert.Null(YouTubeVideoList.GetPlayListVideos(""));
        }

        [Fact]
        public void GetVideos_ReadsTheQueryAddressAndMarksDraftsInvalid()
        {
            m_cFeeds["/feeds/api/uploads"] = Feed(Entry("a1", "Pronto", 10), Entry("a2", "In lavoro", 20, true, "processing"));
            m_cFeeds["/feeds/api/uploads/-/Tutorial"] = Feed(Entry("a1", "Pronto", 10));

            var cAll = YouTubeVideoList.GetVideos(m_csBase + "uploads");
            Assert.Equal(2, cAll.Count);
            Assert.False(cAll[1].IsValid);
            Assert.Equal("In Processo", cAll[1].State);

            var cQuery = new Google.GData.YouTube.YouTubeQuery(m_csBase + "uploads") { NumberToRetrieve = 5, OrderBy = "viewCount" };
            cQuery.Categories.Add(new Google.GData.Client.QueryCategory(new Google.GData.Client.AtomCategory("Tutorial")));
            Assert.Single(YouTubeVideoList.GetVideos(cQuery));
            lock (m_cRequests)
                Assert.Contains("/feeds/api/uploads/-/Tutorial?max-results=5&orderby=viewCount", m_cRequests);

            // A feed the server does not have gives an empty list, not an error.
            Assert.Empty(YouTubeVideoList.GetVideos(m_csBase + "missing"));
        }

        [Fact]
        public void Search_ReadsTheVideosFeedForTheSearchText()
        {
            m_cFeeds["/feeds/api/videos"] = Feed(Entry("c1", "Rilievo celerimetrico", 30));
            YouTubeRequest.FeedBase = m_csBase;

            var cFound = YouTubeVideoList.Search("rilievo", null, null, false, null, null);

            Assert.Equal(new[] { "Rilievo celerimetrico" }, cFound.Select(v => v.VideoTitle));
            lock (m_cRequests)
                Assert.Contains("/feeds/api/videos?q=rilievo", m_cRequests);
        }
    }
}
