/*
 * Fetches lists of YouTube videos from GData feeds and wraps each entry in a YouTubeWrapper. Most
 * public methods build a YouTubeQuery and pass it to GetVideos(YouTubeQuery). That method creates
 * a new authenticated service from the CommonDef credentials on every call, and returns an empty
 * list when the request fails with GDataRequestException. The valid-video variants then drop draft
 * entries through GetListValidVideos. GetPlayListVideos takes a separate path through the
 * YouTubeRequest API, scanning the playlists of CommonDef.YOUTUBE_USERNAME for a matching title.
 */
using System.Collections.Generic;
using Google.GData.YouTube;
using Google.GData.Client;
using System.Net;
using Google.YouTube ;
using System.Collections.ObjectModel;

    public static class YouTubeVideoList
    {

        public static List<YouTubeWrapper> MostPopular()
        {
            return GetVideos("https://gdata.youtube.com/feeds/api/standardfeeds/most_viewed");
        }

        public static List<YouTubeWrapper> YourVideos()
        {
            return GetVideos("https://gdata.youtube.com/feeds/api/users/default/uploads");
        }

        /// <summary>
        /// Passing -1 keeps the feed's default size, and any other value sets the maximum to
        /// retrieve. Drafts are filtered out after retrieval, so nTop 10 with 2 drafts among the
        /// returned uploads yields 8 videos.
        /// </summary>
        public static List<YouTubeWrapper> YourValidVideos(int nTop)
        {
            YouTubeQuery query = new YouTubeQuery("https://gdata.youtube.com/feeds/api/users/default/uploads");
            if (nTop != -1)
                query.NumberToRetrieve = nTop;

            List<YouTubeWrapper> tempvideos = GetVideos(query);

            List<YouTubeWrapper> tavideos = null;
                tavideos = GetListValidVideos(tempvideos);
            return tavideos;
        }

        public static List<YouTubeWrapper> YourValidVideosMostPopular(int nTop)
        {
            YouTubeQuery query = new YouTubeQuery("https://gdata.youtube.com/feeds/api/users/default/uploads");
            // The sort by view count is applied by the server, and nTop is always set here, with
            // no -1 check as in YourValidVideos.
            query.OrderBy = "viewCount";
            query.NumberToRetrieve = nTop;

            List<YouTubeWrapper> tempvideos = GetVideos(query);

            List<YouTubeWrapper> tavideos = null;
                tavideos = GetListValidVideos(tempvideos);
            return tavideos;
        }

        /// <summary>
        /// Given a list of YoutubeWrapper items returns a sublist containing only items which IsValid flag is true
        /// </summary>
        private static List<YouTubeWrapper> GetListValidVideos(List<YouTubeWrapper> tiList)
        {
            // A null input gives an empty list, so callers always get a list to iterate, and the
            // kept entries stay in their original order.
            if (tiList == null)
                return new List<YouTubeWrapper>();
            List<YouTubeWrapper> towList = new List<YouTubeWrapper>();
            foreach (var entry in tiList)
            {
                if (entry.IsValid)
                    towList.Add(entry);
            }

            return towList;
        }

        public static List<YouTubeWrapper> MostCommented()
        {
            return GetVideos("https://gdata.youtube.com/feeds/api/standardfeeds/most_discussed");
        }

        /// <summary>
        /// Each null or empty filter argument is skipped, leaving that part of the default video
        /// query unchanged.
        /// </summary>
        public static List<YouTubeWrapper> Search(string videoQuery, string author, string orderby, bool racy, string time, string category)
        {
            YouTubeQuery query = new YouTubeQuery(YouTubeQuery.DefaultVideoUri);

            if (!string.IsNullOrEmpty(videoQuery))
            {
                query.Query = videoQuery;
            }
            if (!string.IsNullOrEmpty(author))
            {
                query.Author = author;
            }
            if (!string.IsNullOrEmpty(orderby))
            {
                query.OrderBy = orderby;
            }
            if (!string.IsNullOrEmpty(time))
            {
                // Only these four exact, case-sensitive strings set an upload-time filter; any
                // other value, such as "today", leaves Time unset.
                if (time == "All Time")
                    query.Time = YouTubeQuery.UploadTime.AllTime;
                if (time == "Today")
                    query.Time = YouTubeQuery.UploadTime.Today;
                if (time == "This Week")
                    query.Time = YouTubeQuery.UploadTime.ThisWeek;
                if (time == "This Month")
                    query.Time = YouTubeQuery.UploadTime.ThisMonth;

            }
            if (!string.IsNullOrEmpty(category))
            {
                // The category text becomes an Atom category term added to the query's category
                // filter.
                QueryCategory qCategory = new QueryCategory(new
                    AtomCategory(category));
                query.Categories.Add(qCategory);
            }

            return GetVideos(query);
        }

        public static List<YouTubeWrapper> GetVideos(string videofeed)
        {
            YouTubeQuery query = new YouTubeQuery(videofeed);
            return GetVideos(query);
        }

        public static List<YouTubeWrapper> GetVideos(YouTubeQuery q)
        {
            List<YouTubeWrapper> videos = new List<YouTubeWrapper>();

            GAuthSubRequestFactory authFactory = new GAuthSubRequestFactory(CommonDef.YOUTUBE_SERVICE, CommonDef.YOUTUBE_SERVICE);
            YouTubeService service = new YouTubeService(CommonDef.YOUTUBE_CLIENTID, CommonDef.YOUTUBE_DEVEL_KEY);
            // A fresh service and login are set up on every call, and nothing is kept between
            // queries.
            service.setUserCredentials(CommonDef.YOUTUBE_LOGIN , CommonDef.YOUTUBE_PSW);

            try
            {
                // A GDataRequestException, such as 401 Unauthorized, is caught and ignored, so the
                // caller receives the list as built so far, normally empty; other exceptions
                // propagate.
                YouTubeFeed feed = service.Query(q);

                foreach (YouTubeEntry entry in feed.Entries)
                {
                    videos.Add(new YouTubeWrapper(entry));
                }
            }
            catch (GDataRequestException ex)
            {
                //401 Unauthorized
                HttpWebResponse r = (HttpWebResponse)ex.Response;
            }

            return videos;
        }


        
        public static ObservableCollection<YouTubeWrapper> GetPlayListVideos (string csPlayListName )
        {
            // A null or empty name returns null, whereas a name that matches no playlist returns
            // an empty collection.
            if (string.IsNullOrEmpty (csPlayListName ))
                return null;

            ObservableCollection<YouTubeWrapper> cYTList = new ObservableCollection<YouTubeWrapper>();

            YouTubeRequestSettings settings = new YouTubeRequestSettings(CommonDef.YOUTUBE_SERVICE, CommonDef.YOUTUBE_DEVEL_KEY, CommonDef.YOUTUBE_LOGIN, CommonDef.YOUTUBE_PSW);
            YouTubeRequest request = new YouTubeRequest(settings);

            Feed<Playlist> playlists = request.GetPlaylistsFeed(CommonDef.YOUTUBE_USERNAME);

            foreach (Playlist playlist in playlists.Entries)
            {
                // Titles are compared exactly, and if several playlists share the title, their
                // videos are appended one after another.
                if (playlist.Title!=csPlayListName )
                    continue ;

                Feed<PlayListMember> listmembersfeed = request.GetPlaylist(playlist);
                foreach (Video video in listmembersfeed.Entries)
                {
                    YouTubeEntry entry = video.AtomEntry as YouTubeEntry;
                    cYTList.Add (new YouTubeWrapper(entry));
                }
            }

            return cYTList;
        }
    }
