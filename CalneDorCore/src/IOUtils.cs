using System;
using System.IO;
using System.Net;
using System.Text;

namespace CalneDor.Core
{
    /// <summary>
    /// File system and web helpers.
    /// </summary>
    public static class IOUtils
    {
        /// <summary>Seconds to wait for a web response.</summary>
        private const int WebTimeout = 30000;

        /// <summary>
        /// Posts <paramref name="request"/> (XML text, UTF-8) to http://<paramref name="hostName"/><paramref name="path"/>
        /// and returns the response text. Returns false, with a null response, when the server
        /// cannot be reached or does not answer with success.
        /// </summary>
        public static bool GetWebResponse(string hostName, string path, string request, NetworkCredential credentials, IWebProxy proxy, out string response)
        {
            Checks.CheckString(hostName);
            Checks.CheckString(path);
            Checks.CheckNotNull(request);
            response = null;

            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(new Uri("http://" + hostName + path));
                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=utf-8";
                webRequest.Timeout = WebTimeout;
                webRequest.ReadWriteTimeout = WebTimeout;
                if (credentials != null) webRequest.Credentials = credentials;
                if (proxy != null) webRequest.Proxy = proxy;

                byte[] body = Encoding.UTF8.GetBytes(request);
                webRequest.ContentLength = body.Length;
                using (Stream stream = webRequest.GetRequestStream())
                    stream.Write(body, 0, body.Length);

                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (webResponse.StatusCode != HttpStatusCode.OK) return false;
                    using (var reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                        response = reader.ReadToEnd();
                }

                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the path of a file that does not exist yet in <paramref name="directory"/>, with
        /// a random name and the given extension (e.g. ".tmp").
        /// </summary>
        public static string GetUniquePath(DirectoryInfo directory, string extension)
        {
            Checks.CheckNotNull(directory);
            Checks.CheckNotNull(extension);
            string path;
            do
            {
                path = Path.Combine(directory.FullName, Guid.NewGuid().ToString("N") + extension);
            }
            while (File.Exists(path) || Directory.Exists(path));

            return path;
        }

        /// <summary>Returns the full path with uniform separators and no trailing separator.</summary>
        public static string NormalizePath(string path)
        {
            return path.NormalizePath(false, false);
        }
    }
}
