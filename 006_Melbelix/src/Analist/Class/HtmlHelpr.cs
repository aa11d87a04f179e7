using System;
using System.IO;
using System.Windows.Forms;

namespace Analist.Class
{
    using System.Windows.Forms;

    public static class HtmlHelpr
    {
        /// <summary>
        /// Loads a local HTML file into a document through a temporary WebBrowser.
        /// </summary>
        public static HtmlDocument HtmlDocumentFromFile(this String PathToHtml)
        {
            WebBrowser wb = new WebBrowser();
            {
                string html = File.ReadAllText(PathToHtml);
                wb.ScriptErrorsSuppressed = true;
                wb.DocumentText = html;
                // The document is returned from a browser that stays alive so the document remains usable.
                HtmlDocument doc = wb.Document;
                doc.Write(html);
                return doc;
            }
        }
    }
}
