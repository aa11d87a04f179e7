using System.Drawing;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.ProDoc.Cloud;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using EvroTec.Support.Manager;
using EvroTec.UI.Panels;

namespace EvroTec.ProDoc.Tests;

/// <summary>The capture of an area of the drawing into the draft (CaptureBurstRunner) and its temporary files.</summary>
public class CaptureTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>
    /// A capture round: the two corners typed, one capture at a time, a snapshot that fails asks for the area
    /// again and leaves no file. The preview of a good snapshot can't be laid out under Mono (its IntentEditor
    /// measures itself with Control.LogicalToDeviceUnits, which Mono's WinForms lacks): the runner's own error
    /// path reports it, deletes the image and adds nothing.
    /// </summary>
    [Fact]
    public void CaptureSelectedArea_RetriesAFailedSnapshotAndNeverLeavesAFileBehind()
    {
        Document doc = Disegno.Nuovo("0,0\n800,450\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
        var area = new Area { Fails = true };
        var runner = new CaptureBurstRunner(ProDocSessionManager.Instance, StaticIntentCatalog.Instance, area);

        Assert.True(CaptureBurstRunner.SelectArea(doc.Editor, out Point3d c1, out Point3d c2));
        Assert.True(runner.TryBeginCapture(doc, null));
        Assert.False(runner.TryBeginCapture(doc, null));
        int added = 0;
        Assert.Equal(CaptureBurstEnd.RetrySelection, runner.CaptureSelectedArea(doc, null, c1, c2, ref added));
        Assert.Contains("The area could not be captured. Select it again.", Disegno.Uscita);

        area.Fails = false;
        Assert.Equal(CaptureBurstEnd.Failed, runner.CaptureSelectedArea(doc, null, c1, c2, ref added));
        Assert.Contains("Capture interrupted by an error: ", Disegno.Uscita);
        runner.EndCapture(doc, added);

        Assert.Contains("Capture ended: 0 image(s) added.", Disegno.Uscita);
        Assert.False(CaptureBurstRunner.IsRunning);
        Assert.Equal(2, area.Paths.Count);
        Assert.All(area.Paths, p => Assert.False(File.Exists(p)));
        Assert.Null(ProDocSessionManager.Instance.GetDraft(doc));
        Assert.Equal("Low resolution: the captured content is 800×450 px. Zoom in on the area for a more detailed result.", CaptureBurstRunner.LowResolutionWarning(new Size(800, 450)));
    }

    /// <summary>At start-up (031's BimBootstrapper) capture files left by an earlier session are removed; recent ones stay.</summary>
    [Fact]
    public void CleanupOrphans_RemovesOnlyOldCaptureFiles()
    {
        string old = TempImageHelper.NewPath(), recent = TempImageHelper.NewPath();
        File.WriteAllText(old, "png");
        File.WriteAllText(recent, "png");
        File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-2));

        TempImageHelper.CleanupOrphans(TimeSpan.FromHours(24));

        Assert.False(File.Exists(old));
        Assert.True(File.Exists(recent));
        TempImageHelper.TryDelete(recent);
    }

    /// <summary>The view's area as an image one pixel per drawing unit (AutoCAD's screen grab can't be had here).</summary>
    private sealed class Area : IAreaSnapshot
    {
        public bool Fails;
        public readonly List<string> Paths = new();

        public bool TrySnapshot(Point3d corner1, Point3d corner2, string path, out Size contentSize)
        {
            Paths.Add(path);
            contentSize = new Size((int)Math.Abs(corner2.X - corner1.X), (int)Math.Abs(corner2.Y - corner1.Y));
            if (Fails) { File.WriteAllText(path, ""); return true; }
            using var bitmap = new Bitmap(contentSize.Width, contentSize.Height);
            bitmap.Save(path, ImageFormat.Png);
            return true;
        }
    }
}
