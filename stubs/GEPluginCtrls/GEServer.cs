// Stand-in for FC.GEPluginCtrls.HttpServer.GEServer (Google Earth plug-in control library): the members that
// 053_Norrimex calls (constructor and Start), written from its caller. A file server over HttpListener that answers
// GET requests with the files of one folder, on the loopback address only.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace FC.GEPluginCtrls.HttpServer
{
    public class GEServer
    {
        private readonly IPAddress m_cAddress;
        private readonly int m_nPort;
        private readonly string m_csRootFolder;
        private HttpListener m_cListener;

        /// <summary>
        /// Serve i file di <paramref name="rootFolder"/> su http://address:port/ (solo indirizzo di loopback).
        /// </summary>
        public GEServer(IPAddress address, int port, string rootFolder)
        {
            if (address == null || IPAddress.IsLoopback(address) == false)
                throw new ArgumentException("Only the loopback address is served.", "address");
            m_cAddress = address;
            m_nPort = port;
            m_csRootFolder = Path.GetFullPath(rootFolder);
        }

        /// <summary>
        /// Avvia l'ascolto; le richieste sono servite su un thread in background.
        /// Se la porta è già in uso lancia HttpListenerException.
        /// </summary>
        public void Start()
        {
            m_cListener = new HttpListener();
            m_cListener.Prefixes.Add(string.Format("http://{0}:{1}/", m_cAddress, m_nPort));
            // The KML hrefs name the host "localhost".
            m_cListener.Prefixes.Add(string.Format("http://localhost:{0}/", m_nPort));
            m_cListener.Start();

            Thread cThread = new Thread(Listen);
            cThread.IsBackground = true;
            cThread.Start();
        }

        private void Listen()
        {
            while (m_cListener.IsListening)
            {
                HttpListenerContext cContext;
                try
                {
                    cContext = m_cListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(cContext);
                }
                catch (Exception)
                {
                }
                finally
                {
                    cContext.Response.Close();
                }
            }
        }

        private void Serve(HttpListenerContext cContext)
        {
            HttpListenerResponse cResponse = cContext.Response;
            string csRelative = Uri.UnescapeDataString(cContext.Request.Url.AbsolutePath).TrimStart('/');
            string csPath = Path.GetFullPath(Path.Combine(m_csRootFolder, csRelative));
            // Nothing outside the served folder is given out.
            bool bInside = csPath.StartsWith(m_csRootFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            if (cContext.Request.HttpMethod != "GET" || bInside == false || File.Exists(csPath) == false)
            {
                cResponse.StatusCode = 404;
                return;
            }

            byte[] data = File.ReadAllBytes(csPath);
            cResponse.StatusCode = 200;
            cResponse.ContentType = GetContentType(Path.GetExtension(csPath));
            cResponse.ContentLength64 = data.Length;
            cResponse.OutputStream.Write(data, 0, data.Length);
        }

        private static string GetContentType(string csExt)
        {
            switch (csExt.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".tif":
                case ".tiff": return "image/tiff";
                case ".kml": return "application/vnd.google-earth.kml+xml";
                case ".kmz": return "application/vnd.google-earth.kmz";
                default: return "application/octet-stream";
            }
        }
    }
}
