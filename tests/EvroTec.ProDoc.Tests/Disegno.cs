using System.Drawing;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;

// The host stand-in keeps one session (documents, typed input) for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvroTec.ProDoc.Tests;

/// <summary>A fresh drawing in the host stand-in, a scratch folder and sample images written by the tests.</summary>
internal static class Disegno
{
    public static Document Nuovo(string input = "")
    {
        CommandHost.Reset();
        CommandHost.Input = new StringReader(input);
        CommandHost.Output = new StringWriter();
        return Application.DocumentManager.MdiActiveDocument;
    }

    /// <summary>
    /// The drawing saved as <paramref name="path"/>: what AutoCAD's save does for the plug-in (the stand-in cannot write
    /// DWG files): the database and the document take the file name, SaveComplete is raised, then AutoCAD goes idle.
    /// </summary>
    public static void Salva(Document doc, string path)
    {
        doc.Database.Filename = path;
        typeof(Document).GetProperty(nameof(Document.Name))!.SetValue(doc, path);
        var saved = (MulticastDelegate?)typeof(Database).GetField("SaveComplete", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(doc.Database);
        saved?.DynamicInvoke(doc.Database, new DatabaseIOEventArgs(path));
        typeof(Autodesk.AutoCAD.ApplicationServices.Core.Application).GetMethod("RaiseIdle", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
    }

    public static string Uscita => CommandHost.Output.ToString() ?? string.Empty;

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "EvroTec.ProDoc.Tests", Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A PNG of the given size filled with one colour.</summary>
    public static string WritePng(string dir, int width, int height)
    {
        string path = Path.Combine(dir, "img_" + Guid.NewGuid().ToString("N") + ".png");
        using var bitmap = new Bitmap(width, height);
        using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.SteelBlue);
        bitmap.Save(path, ImageFormat.Png);
        return path;
    }
}
