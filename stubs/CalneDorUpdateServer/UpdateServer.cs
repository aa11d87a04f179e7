// Stand-in for the licensing web server's update script (check_update.php). It answers on
// 127.0.0.1 only: for a known product id it returns the newest version and its download URL,
// for an unknown one a script error code, as the client's ScriptUtils expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CalneDorUpdateServer
{
    public sealed class UpdateServer : IDisposable
    {
        public const string ScriptPath = "/scripts/";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, KeyValuePair<string, string>> products = new Dictionary<string, KeyValuePair<string, string>>();
        private readonly Thread thread;
        private int requestCount;

        public UpdateServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public int Port { get; private set; }

        /// <summary>The host name the client's Server setting takes: 127.0.0.1 and the port.</summary>
        public string HostName
        {
            get { return "127.0.0.1:" + Port; }
        }

        /// <summary>The number of requests answered.</summary>
        public int RequestCount
        {
            get { return requestCount; }
        }

        /// <summary>Offers a version of a product.</summary>
        public void SetProduct(string productId, string version, string downloadUrl)
        {
            lock (products)
                products[productId] = new KeyValuePair<string, string>(version, downloadUrl);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                Interlocked.Increment(ref requestCount);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                XElement response;
                if (context.Request.Url.AbsolutePath != ScriptPath + "check_update.php")
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }

                string productId = (string)XDocument.Parse(body).Root.Element("product_id");
                KeyValuePair<string, string> product;
                bool known;
                lock (products)
                    known = products.TryGetValue(productId ?? string.Empty, out product);

                response = known
                    ? new XElement("response",
                        new XElement("errorcode", 0),
                        new XElement("product_version", product.Key),
                        new XElement("download_url", product.Value))
                    : new XElement("response",
                        new XElement("errorcode", 404),
                        new XElement("errormessage", "Unknown product."));

                byte[] bytes = Encoding.UTF8.GetBytes(new XDocument(response).ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
