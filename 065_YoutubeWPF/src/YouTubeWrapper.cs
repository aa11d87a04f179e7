using System;
using Google.GData.YouTube;

    /// <summary>
    /// Description of YouTubeWrapper.
    /// </summary>
    public class YouTubeWrapper
    {
        /// <summary>
        /// Fixed at construction. Every property reads it live, so nothing is cached.
        /// </summary>
        private YouTubeEntry m_cEntry;


        public YouTubeEntry Entry
        {
            get { return m_cEntry; }
        }
        public YouTubeWrapper(YouTubeEntry entry)
        {
            this.m_cEntry = entry;
        }

        /// <summary>
        /// The id is part of the url:
        /// http://www.youtube.com/watch?v=s7Xqn50p9uU&fmt=18
        /// </summary>
        public string Id
        {
            get {  return this.m_cEntry.VideoId; }
        }

        /// <summary>
        /// The title of the movie e.g Prove aggiorn.
        /// </summary>
        public string VideoTitle
        {
            get { return this.m_cEntry.Title.Text; }
        }

        /// <summary>
        /// The url of the youtube movie:
        /// http://www.youtube.com/watch?v=s7Xqn50p9uU
        /// </summary>
        public string VideoUrl
        {
            get { return "http://www.youtube.com/watch?v=" + this.Id; }
        }

        /// <summary>
        /// The duration of the video in seconds e.g. 89
        /// </summary>
        public Duration Duration
        {
            get { return this.m_cEntry.Duration; }
        }

        /// <summary>
        /// The video duration string  e.g. 1:29
        /// </summary>
        public string VideoDuration
        {
            get {
                //This is the total duration in number of seconds
            int nSeconds = Convert.ToInt32(this.m_cEntry.Duration.Seconds);

            //Compute the number of seconds and minutes
            int nMinute = nSeconds / 60;
            int nsecond = nSeconds % 60;

            //Replace the number in the string format with minutes and seconds
            string cFormattedSec = string.Format("{0}:{1:00}", nMinute, nsecond);
            return cFormattedSec;
            }
        }

        /// <summary>
        /// The thumbnail url (screen capture of the first frame of the video)
        /// </summary>
        public string VideoThumbnailUrl
        {
            get
            {
                if (this.m_cEntry.Media != null && this.m_cEntry.Media.Thumbnails != null && this.m_cEntry.Media.Thumbnails.Count > 0)
                    return this.m_cEntry.Media.Thumbnails[0].Url;
                // Returns an empty string rather than null when there is no thumbnail.
                return "";
            }
        }

        #region Additional properties

        /// <summary>
        /// The indication that the uploaded video is still invalid (mainly in process ot beeing published)
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Only drafts count as invalid. GetListValidVideos filters on this.
                if (this.m_cEntry.IsDraft)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The description of the video
        /// </summary>
        public string Description
        {
            get
            {
                if (this.m_cEntry.Media != null)
                    return this.m_cEntry.Media.Description.Value;

                return string.Empty;
            }
        }


        /// <summary>
        /// The state of the video
        /// </summary>
        public string State
        {
            get
            {
                if (this.m_cEntry.IsDraft)
                {
                    // Draft state names map to labels. A draft with any other state name yields an
                    // empty string, while a non-draft is always "Accettato".
                    string csState = this.m_cEntry.State.Attributes["name"].ToString();
                    if (csState == "processing")
                        return "In Processo";
                    if (csState == "rejected")
                        return "Rifiutato";
                    if (csState == "failed")
                        return "Fallito";
                }
                else
                    return "Accettato";

                return string.Empty;
            }
        }

        /// <summary>
        /// The published date
        /// </summary>
        public string Published
        {
            get
            {
                return this.m_cEntry.Published.ToShortDateString();
            }
        }

        /// <summary>
        /// The author the video
        /// </summary>
        public string Author
        {
            get
            {
                // Assumes at least one author. An empty Authors list throws here.
                return this.m_cEntry.Authors[0].Name;
            }
        }

        /// <summary>
        /// The number of view
        /// </summary>
        public string NumberOfViews 
        {
            get 
            {
                // Returns an empty string when there are no statistics, unlike Rating, which
                // returns " - ".
                if (this.m_cEntry.Statistics != null)
                    return this.m_cEntry.Statistics.ViewCount;
                else

                return ""; 
            }
        }

        /// <summary>
        /// The number of comments in the video
        /// </summary>
        public int NumberOfComments 
        {
            get 
            {
                if (this.m_cEntry != null && this.m_cEntry.Comments != null && this.m_cEntry.Comments.FeedLink != null)
                    return this.m_cEntry.Comments.FeedLink.CountHint;

                return 0;
            }
        }

        /// <summary>
        /// Average ranking of the video
        /// </summary>
        public string Rating  
        {
            get
            {
                if (this.m_cEntry!=null && this.m_cEntry .Rating!=null )
                  return this.m_cEntry.Rating .Average .ToString ();

                return " - ";
            }
        }
        #endregion
    }
