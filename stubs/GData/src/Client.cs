// Stand-in for Google.GData.Client (GData .NET client): Atom entries, the request exception, query
// categories and the AuthSub request factory, as far as 065_YoutubeWPF uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Google.GData.Client
{
    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomPerson
    {
        public string Name { get; set; }
    }

    /// <summary>One Atom entry; derived classes read their own extensions from the same element.</summary>
    public class AtomEntry
    {
        public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";

        public string Id { get; set; }
        public AtomTextConstruct Title { get; } = new AtomTextConstruct();
        public DateTime Published { get; set; }
        public List<AtomPerson> Authors { get; } = new List<AtomPerson>();
        /// <summary>The feed this entry points at (content src or a gd:feedLink), if any.</summary>
        public string ContentSrc { get; set; }

        internal virtual void Parse(XElement cEntry)
        {
            Id = (string)cEntry.Element(Atom + "id");
            Title.Text = (string)cEntry.Element(Atom + "title");
            DateTime dt;
            if (DateTime.TryParse((string)cEntry.Element(Atom + "published"), System.Globalization.CultureInfo.InvariantCulture,
                                  System.Globalization.DateTimeStyles.RoundtripKind, out dt))
                Published = dt;
            foreach (XElement cAuthor in cEntry.Elements(Atom + "author"))
                Authors.Add(new AtomPerson { Name = (string)cAuthor.Element(Atom + "name") });
            ContentSrc = (string)cEntry.Element(Atom + "content")?.Attribute("src");
        }
    }

    /// <summary>A failed request; Response is the server's answer when there was one.</summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string csMessage, WebException cInner)
            : base(csMessage, cInner)
        {
            Response = cInner?.Response;
        }

        public WebResponse Response { get; }
    }

    public class AtomCategory
    {
        public AtomCategory(string csTerm)
        {
            Term = csTerm;
        }

        public string Term { get; }
    }

    public class QueryCategory
    {
        public QueryCategory(AtomCategory cCategory)
        {
            Category = cCategory;
        }

        public AtomCategory Category { get; }
    }

    /// <summary>AuthSub request factory: keeps the service and application names it is made for.</summary>
    public class GAuthSubRequestFactory
    {
        public GAuthSubRequestFactory(string csService, string csApplication)
        {
            Service = csService;
            Application = csApplication;
        }

        public string Service { get; }
        public string Application { get; }
    }

    /// <summary>Reads a feed over HTTP; any failure becomes a GDataRequestException.</summary>
    internal static class FeedReader
    {
        public static XDocument Get(string csUri, NetworkCredential cCredentials)
        {
            try
            {
                HttpWebRequest cRequest = (HttpWebRequest)WebRequest.Create(csUri);
                if (cCredentials != null)
                    cRequest.Credentials = cCredentials;
                using (WebResponse cResponse = cRequest.GetResponse())
                using (Stream cStream = cResponse.GetResponseStream())
                    return XDocument.Load(cStream);
            }
            catch (WebException ex)
            {
                throw new GDataRequestException("Execution of request failed: " + csUri, ex);
            }
        }

        public static List<T> Entries<T>(XDocument cFeed) where T : AtomEntry, new()
        {
            return cFeed.Root.Elements(AtomEntry.Atom + "entry").Select(e =>
            {
                T cEntry = new T();
                cEntry.Parse(e);
                return cEntry;
            }).ToList();
        }
    }
}
