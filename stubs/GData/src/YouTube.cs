// Stand-in for Google.GData.YouTube (GData .NET client): the YouTube entry with its media, state,
// statistics, comments and rating extensions, the query and the service, as far as 065_YoutubeWPF
// uses them. The service reads the Atom feed at the query's address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Google.GData.Client;

namespace Google.GData.YouTube
{
    public class Duration
    {
        public string Seconds { get; set; }
    }

    public class MediaThumbnail
    {
        public string Url { get; set; }
    }

    public class MediaDescription
    {
        public string Value { get; set; }
    }

    public class MediaGroup
    {
        public List<MediaThumbnail> Thumbnails { get; } = new List<MediaThumbnail>();
        public MediaDescription Description { get; } = new MediaDescription();
    }

    public class State
    {
        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
    }

    public class Statistics
    {
        public string ViewCount { get; set; }
    }

    public class FeedLink
    {
        public int CountHint { get; set; }
        public string Href { get; set; }
    }

    public class Comments
    {
        public FeedLink FeedLink { get; set; }
    }

    public class Rating
    {
        public double Average { get; set; }
    }

    public class YouTubeEntry : AtomEntry
    {
        internal static readonly XNamespace MediaNs = "http://search.yahoo.com/mrss/";
        internal static readonly XNamespace Yt = "http://gdata.youtube.com/schemas/2007";
        internal static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        internal static readonly XNamespace App = "http://www.w3.org/2007/app";

        public string VideoId { get; set; }
        public Duration Duration { get; set; }
        public MediaGroup Media { get; set; }
        public bool IsDraft { get; set; }
        public State State { get; set; }
        public Statistics Statistics { get; set; }
        public Comments Comments { get; set; }
        public Rating Rating { get; set; }

        internal override void Parse(XElement cEntry)
        {
            base.Parse(cEntry);
            XElement cGroup = cEntry.Element(MediaNs + "group");
            if (cGroup != null)
            {
                Media = new MediaGroup();
                Media.Description.Value = (string)cGroup.Element(MediaNs + "description") ?? string.Empty;
                foreach (XElement cThumb in cGroup.Elements(MediaNs + "thumbnail"))
                    Media.Thumbnails.Add(new MediaThumbnail { Url = (string)cThumb.Attribute("url") });
                VideoId = (string)cGroup.Element(Yt + "videoid");
                XElement cDuration = cGroup.Element(Yt + "duration");
                if (cDuration != null)
                    Duration = new Duration { Seconds = (string)cDuration.Attribute("seconds") };
            }
            // Without yt:videoid the id is the last part of the entry id (".../videos/ID" or "...:video:ID").
            if (string.IsNullOrEmpty(VideoId) && Id != null)
                VideoId = Id.Split('/', ':').Last();

            XElement cControl = cEntry.Element(App + "control");
            IsDraft = (string)cControl?.Element(App + "draft") == "yes";
            XElement cState = cControl?.Element(Yt + "state");
            if (cState != null)
            {
                State = new State();
                foreach (XAttribute a in cState.Attributes())
                    State.Attributes[a.Name.LocalName] = a.Value;
            }

            XElement cStats = cEntry.Element(Yt + "statistics");
            if (cStats != null)
                Statistics = new Statistics { ViewCount = (string)cStats.Attribute("viewCount") };

            XElement cLink = cEntry.Element(Gd + "comments")?.Element(Gd + "feedLink");
            if (cLink != null)
                Comments = new Comments { FeedLink = new FeedLink { CountHint = (int?)cLink.Attribute("countHint") ?? 0, Href = (string)cLink.Attribute("href") } };

            XElement cRating = cEntry.Element(Gd + "rating");
            if (cRating != null)
                Rating = new Rating { Average = double.Parse((string)cRating.Attribute("average") ?? "0", System.Globalization.CultureInfo.InvariantCulture) };

            XElement cFeedLink = cEntry.Element(Gd + "feedLink");
            if (ContentSrc == null && cFeedLink != null)
                ContentSrc = (string)cFeedLink.Attribute("href");
        }
    }

    public class YouTubeFeed
    {
        public List<YouTubeEntry> Entries { get; } = new List<YouTubeEntry>();
    }

    /// <summary>A feed address with the GData query parameters.</summary>
    public class YouTubeQuery
    {
        public enum UploadTime { AllTime, Today, ThisWeek, ThisMonth }

        private readonly string m_csBase;

        public YouTubeQuery(string csBaseUri)
        {
            m_csBase = csBaseUri;
        }

        /// <summary>The feed of all videos, which a search reads (under <see cref="Google.YouTube.YouTubeRequest.FeedBase"/>).</summary>
        public static string DefaultVideoUri => Google.YouTube.YouTubeRequest.FeedBase.TrimEnd('/') + "/videos";

        public int NumberToRetrieve { get; set; }
        public string Query { get; set; }
        public string OrderBy { get; set; }
        public string Author { get; set; }
        public UploadTime? Time { get; set; }
        public List<QueryCategory> Categories { get; } = new List<QueryCategory>();

        /// <summary>The address to read: categories as "/-/term" path parts, the rest as parameters.</summary>
        public string Uri
        {
            get
            {
                string csUri = m_csBase;
                if (Categories.Count > 0)
                    csUri = csUri.TrimEnd('/') + "/-/" + string.Join("/", Categories.Select(c => System.Uri.EscapeDataString(c.Category.Term)));
                List<string> cParams = new List<string>();
                if (!string.IsNullOrEmpty(Query)) cParams.Add("q=" + System.Uri.EscapeDataString(Query));
                if (NumberToRetrieve > 0) cParams.Add("max-results=" + NumberToRetrieve);
                if (!string.IsNullOrEmpty(OrderBy)) cParams.Add("orderby=" + System.Uri.EscapeDataString(OrderBy));
                if (!string.IsNullOrEmpty(Author)) cParams.Add("author=" + System.Uri.EscapeDataString(Author));
                if (Time != null)
                    cParams.Add("time=" + new[] { "all_time", "today", "this_week", "this_month" }[(int)Time.Value]);
                return cParams.Count == 0 ? csUri : csUri + (csUri.Contains("?") ? "&" : "?") + string.Join("&", cParams);
            }
        }
    }

    public class YouTubeService
    {
        private NetworkCredential m_cCredentials;

        public YouTubeService(string csClientId, string csDeveloperKey)
        {
            ClientId = csClientId;
            DeveloperKey = csDeveloperKey;
        }

        public string ClientId { get; }
        public string DeveloperKey { get; }

        /// <summary>Credentials sent to servers that ask for them.</summary>
        public void setUserCredentials(string csLogin, string csPassword)
        {
            m_cCredentials = new NetworkCredential(csLogin, csPassword);
        }

        public YouTubeFeed Query(YouTubeQuery cQuery)
        {
            YouTubeFeed cFeed = new YouTubeFeed();
            cFeed.Entries.AddRange(FeedReader.Entries<YouTubeEntry>(FeedReader.Get(cQuery.Uri, m_cCredentials)));
            return cFeed;
        }
    }
}
