using System.Linq;
using System.Windows.Controls;
using System.Text.RegularExpressions;


namespace YoutubeWPF
{
    public static class YouTube
    {
        #region Private properties

        //This regex pattern gets the id from a youtube url
        private static Regex YouTubeURLIDRegex = new Regex("[\\?&]v=(?<v>[^&]+)");

        #endregion

        //=================  interface 

        #region Public interface

        /// <summary>
        /// Build the html page embedding the video with the id taken from the url and show it in the browser
        /// </summary>
        public static bool DisplayVideo(string url, WebBrowser cBrowser)
        {
            if (cBrowser == null)
                return false;

            if (string.IsNullOrEmpty(url))
                return false;

            Match cMatch = YouTubeURLIDRegex.Match(url);
            // With no match, Value is empty. The page is still built with an empty id and true is
            // returned.
            string id = cMatch.Groups["v"].Value;

            string html =
            "<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\" >\r\n" +
            "<!-- saved from url=(0022)http://www.youtube.com -->\r\n" +
            "<html><body scroll=\"no\" leftmargin=\"0px\" topmargin=\"0px\" marginwidth=\"0px\" marginheight=\"0px\" >\r\n" +
            YouTube.GetYouTubeScriptNew(id) +
            "</body></html>\r\n";

            //Set the browser source, reloads the widget that plays the selected video
            cBrowser.NavigateToString(html);
            return true;
        }

        #endregion



        //=================  internal functions 

        #region private functions

        /// <summary>
        /// This is the html associated by youtube with the embedded youtube view plot
        /// </summary>
        static string GetYouTubeScriptNew(string id)
        {
            // The same video URL appears in data and in the movie param, so change both together.
            // "&amp;" is required because the URL sits inside an HTML attribute.
            string html = "<object type='application/x-shockwave-flash' width='100%' height='100%' data='http://www.youtube.com/v/" + id + "?hd=1&amp;autoplay=1&amp;version=3&amp;modestbranding=1&amp;fs=1'>";
            html += "<param name='movie' value='http://www.youtube.com/v/" + id + "?hd=1&amp;autoplay=1&amp;version=3&amp;modestbranding=1&amp;fs=1' />";
            html += "<param name='allowFullScreen' value='true' />";
            html += "</object>";

            return html;
        }

        #endregion
    }
}
