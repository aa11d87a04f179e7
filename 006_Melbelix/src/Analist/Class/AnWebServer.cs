/*
 * Wraps an HttpListener that starts listening as soon as it is constructed and answers each
 * request with the string from a responder delegate, such as the AnWebBrowser methods. Run and
 * RunMicrosoft each queue a pool thread that loops while the listener is listening. The loop
 * blocks in GetContext and hands each context to another pool thread, which calls the responder
 * and writes the UTF-8 bytes. Run also substitutes the given key for the <GOOGLE_API_KEY>
 * placeholder. Stop ends the loop, because the blocked GetContext then throws.
 */
using System;
using System.Net;
using System.Threading;
using System.Text;
using Autodesk.AutoCAD.Runtime;
using EARTHLib;
using System.Windows.Forms;
using System.Text.Json;

namespace Melbelix.Class
{
    public class AnWebServer
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Handlers run on separate pool threads, so this delegate may be called for several
        /// requests at the same time.
        /// </summary>
        private readonly Func<HttpListenerRequest, string> _responderMethod;

        public AnWebServer(string[] prefixes, Func<HttpListenerRequest, string> method)
        {
            if (!HttpListener.IsSupported)
                throw new NotSupportedException(
                    "Needs Windows XP SP2, Server 2003 or later.");

            // URI prefixes are required, for example 
            // "http://localhost:8080/index/".
            if (prefixes == null || prefixes.Length == 0)
                throw new ArgumentException("prefixes");

            // A responder method is required
            if (method == null)
                throw new ArgumentException("method");

            // HttpListener requires each prefix to end in '/', otherwise Add throws
            // ArgumentException.
            foreach (string s in prefixes)
                _listener.Prefixes.Add(s);

            _responderMethod = method;
            // Start throws HttpListenerException if a prefix cannot be registered, so a failed
            // registration surfaces from the constructor.
            _listener.Start();
        }

        /// <summary>
        /// Same as the first constructor, with the prefixes last so callers can list them inline.
        /// </summary>
        public AnWebServer(Func<HttpListenerRequest, string> method, params string[] prefixes)
            : this(prefixes, method) { }

        public void Run(String csGoogleKey)
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    while (_listener.IsListening)
                    {
                       // The GetContext argument is evaluated before the work item is queued, so
                       // the loop thread waits here for each request, and the response is built on
                       // a separate thread.
                       ThreadPool.QueueUserWorkItem((c) =>
                        {
                            var ctx = c as HttpListenerContext;
                            try
                            {
                                // Any exception from the responder or the write is swallowed here,
                                // and finally still closes the stream, which ends that response.
                                string csOut = _responderMethod(ctx.Request);
                                // Replace substitutes every occurrence; a null responder result
                                // throws here and the response is closed with nothing written.
                                csOut = csOut.Replace("<GOOGLE_API_KEY>", csGoogleKey);
                                byte[] buf = Encoding.UTF8.GetBytes(csOut);
                                // The length is the UTF-8 byte count, not the character count: a
                                // body of "é" gives 2.
                                ctx.Response.ContentLength64 = buf.Length;
                                ctx.Response.OutputStream.Write(buf, 0, buf.Length);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // always close the stream
                                ctx.Response.OutputStream.Close();
                            }
                        }, _listener.GetContext());
                    }
                }
                catch
                {
                    /* suppress any exceptions */
                }
            });
        }

        public void RunMicrosoft()
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    // Same accept loop as Run, but the responder text is sent unchanged, with no
                    // key substitution.
                    while (_listener.IsListening)
                    {
                        ThreadPool.QueueUserWorkItem((c) =>
                        {
                            var ctx = c as HttpListenerContext;
                            try
                            {
                                string csOut = _responderMethod(ctx.Request);
                                byte[] buf = Encoding.UTF8.GetBytes(csOut);
                                ctx.Response.ContentLength64 = buf.Length;
                                ctx.Response.OutputStream.Write(buf, 0, buf.Length);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // always close the stream
                                ctx.Response.OutputStream.Close();
                            }
                        }, _listener.GetContext());
                    }
                }
                catch
                {
                    /* suppress any exceptions */
                }
            });
        }

        public void Stop()
        {
            // Stop makes the pending GetContext throw, which the outer catch absorbs; Close then
            // releases the listener, so this instance cannot be started again.
            _listener.Stop();
            _listener.Close();
        }
    }
}
