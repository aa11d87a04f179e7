/*
 * Each method ignores the request and returns the full text of one fixed file whose path comes
 * from AnCommon. This matches the Func<HttpListenerRequest, string> responder that AnWebServer
 * calls for every request. If the read fails, the exception message is returned as ordinary text,
 * so the server sends that message as the page body.
 */
using System;
using System.Net;
using System.IO;
using EARTHLib;
using System.Windows.Forms;
using System.Text.Json;

namespace Melbelix.Class
{
    public class AnWebBrowser
    {
        public static string SendResponseMicrosoft(HttpListenerRequest request)
        {
            try
            {
                // The file is read again on every request, so edits to it appear on the next
                // request without restarting the server.
                return File.ReadAllText(AnCommon.FileBMPathNew);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public static string SendResponse(HttpListenerRequest request)
        {
            try
            {
                return File.ReadAllText(AnCommon.FileGEPathNew);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public static string SendResponseWms(HttpListenerRequest request)
        {
            try
            {
                return File.ReadAllText(AnCommon.FileGEPathWms);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string SendResponseRemap(HttpListenerRequest request)
        {
            try
            {
                return File.ReadAllText(AnCommon.FileGERemapNewPath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string SendResponseLibretto(HttpListenerRequest request)
        {
            try
            {
                return File.ReadAllText(AnCommon.FileGEPatLibretto);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
