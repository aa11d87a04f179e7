using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using EvroTec.ProDoc.Cloud;
using MelteRex.Core.BIM.Export;

namespace EvroTec.Support.Manager
{
    /// <summary>
    /// "Share" of the palette: exports the drawing to GLB (BIM_GLB_EXPORT) and publishes the file to the cloud
    /// address of the context (POST of the file to "&lt;UrlCloud&gt;glb"); the answer is the address of the
    /// published model, which the caller copies and opens.
    /// </summary>
    internal static class AnpExport
    {
        internal static async Task<string> PublishGLB(UrlLocalContext ctx)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return "";
            string glbPath = GlbExportCommand.DoExecute(doc.Database.Filename);
            if (string.IsNullOrEmpty(glbPath) || !File.Exists(glbPath)) return "";

            using var http = new HttpClient();
            using var content = new MultipartFormDataContent();
            var file = new ByteArrayContent(File.ReadAllBytes(glbPath));
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("model/gltf-binary");
            content.Add(file, "file", Path.GetFileName(glbPath));
            using var response = await http.PostAsync(new Uri(new Uri(ctx.UrlCloud), "glb"), content);
            response.EnsureSuccessStatusCode();
            string body = (await response.Content.ReadAsStringAsync()).Trim().Trim('"');
            return response.Headers.Location?.ToString() ?? body;
        }
    }
}
