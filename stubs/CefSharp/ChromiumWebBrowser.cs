// Stand-in for CefSharp.WinForms.ChromiumWebBrowser (and its script calls): a plain control with no browser engine behind it. It keeps the
// address and the HTML it is given; no page ever loads, so no script runs and no script message ever arrives.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        /// <summary>The address asked for (never loaded).</summary>
        public string Address { get; private set; }

        /// <summary>The HTML given by LoadHtml (never loaded).</summary>
        public string Html { get; private set; }

        /// <summary>Raised by a page's script; with no page, never.</summary>
        public event EventHandler<JavascriptMessageReceivedEventArgs> JavascriptMessageReceived;

        /// <summary>Loads the HTML as the page; the engine that would show it is missing, so it is only kept.</summary>
        public void LoadHtml(string html, bool base64Encode = false)
        {
            Html = html;
        }

        /// <summary>Sends a call to a page function without waiting; with no page it goes nowhere.</summary>
        public void ExecuteScriptAsync(string methodName, params object[] args)
        {
        }

        /// <summary>Calls a page function and waits for its value: it fails, no page is loaded.</summary>
        public Task<JavascriptResponse> EvaluateScriptAsync(string methodName, params object[] args)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = NoPage, Result = null });
        }

        public const string NoPage = "No page is loaded: the browser engine can't run here.";
    }
}
