// Stand-in for Microsoft.Web.WebView2.WinForms.WebView2: a plain control with no browser engine behind it. Starting
// the engine (EnsureCoreWebView2Async) reports failure through CoreWebView2InitializationCompleted, CoreWebView2 stays
// null, and a script sent to it fails because no page is loaded.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        public const string NoEngine = "The WebView2 browser engine can't run here.";

        public bool AllowExternalDrop { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CoreWebView2CreationProperties CreationProperties { get; set; }

        public Color DefaultBackgroundColor { get; set; }

        public double ZoomFactor { get; set; } = 1.0;

        /// <summary>The address asked for (never loaded).</summary>
        public Uri Source { get; set; }

        /// <summary>The engine's view: null, none ever starts.</summary>
        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Starts the engine: there is none, so the completion reports failure.</summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(new InvalidOperationException(NoEngine)));
            return Task.FromResult(0);
        }

        /// <summary>Runs a script in the page: there is no page.</summary>
        public Task<string> ExecuteScriptAsync(string script)
        {
            var failed = new TaskCompletionSource<string>();
            failed.SetException(new InvalidOperationException("No page is loaded: " + NoEngine));
            return failed.Task;
        }
    }
}
