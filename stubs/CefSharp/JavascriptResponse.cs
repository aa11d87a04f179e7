// Stand-in for CefSharp's script results and messages (JavascriptResponse, JavascriptMessageReceivedEventArgs).
// With no engine no page is loaded: a script evaluated answers that it failed because no page is loaded.
namespace CefSharp
{
    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public class JavascriptMessageReceivedEventArgs : System.EventArgs
    {
        public JavascriptMessageReceivedEventArgs(object message)
        {
            Message = message;
        }

        public object Message { get; private set; }
    }
}
