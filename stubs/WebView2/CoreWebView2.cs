// Stand-in for Microsoft.Web.WebView2.Core: the environment and the types the map dialog's handlers take. With no
// engine, the environment only keeps its folders and no CoreWebView2 is ever made by the control.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        private CoreWebView2Environment(string browserExecutableFolder, string userDataFolder)
        {
            BrowserExecutableFolder = browserExecutableFolder;
            UserDataFolder = userDataFolder;
        }

        public string BrowserExecutableFolder { get; private set; }
        public string UserDataFolder { get; private set; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            return Task.FromResult(new CoreWebView2Environment(browserExecutableFolder, userDataFolder));
        }
    }

    public class CoreWebView2EnvironmentOptions
    {
    }

    public class CoreWebView2CreationProperties
    {
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        public CoreWebView2InitializationCompletedEventArgs(Exception initializationException)
        {
            InitializationException = initializationException;
        }

        public bool IsSuccess => InitializationException == null;
        public Exception InitializationException { get; private set; }
    }

    public enum CoreWebView2CapturePreviewImageFormat
    {
        Png,
        Jpeg
    }

    /// <summary>The engine's view of a page. The stand-in control never makes one (no engine starts).</summary>
    public class CoreWebView2
    {
        private CoreWebView2()
        {
        }

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        public void Navigate(string uri)
        {
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false));
        }

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            var failed = new TaskCompletionSource<string>();
            failed.SetException(new InvalidOperationException("No page is loaded."));
            return failed.Task;
        }

        public Task CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat imageFormat, Stream imageStream)
        {
            var failed = new TaskCompletionSource<bool>();
            failed.SetException(new InvalidOperationException("No page is loaded."));
            return failed.Task;
        }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; private set; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        public CoreWebView2WebMessageReceivedEventArgs(string webMessageAsJson)
        {
            WebMessageAsJson = webMessageAsJson;
        }

        public string WebMessageAsJson { get; private set; }
    }
}
