/*
 * Implements the AutoCAD commands that drive mesh sectioning. One command loads a 3D file into the
 * per-document section manager and passes the mesh to the render manager. Others export the
 * palette viewport's orthographic view to TIFF and insert that TIFF as a raster image sized to
 * real-world units. The rest calibrate mesh distances against real ones, insert a generated test
 * image at known widths, or print diagnostics. Insertion reads the viewport's last-export fields
 * (path, pixel size, ortho width) and its scale factor, so the palette opened with ATSECTMGR must
 * supply a viewport first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Geo = Autodesk.AutoCAD.Geometry;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using IxriVo.Section;
using IxriVo.UI;
using IxriVo.Tools;
using EditorInput = Autodesk.AutoCAD.EditorInput;

namespace IxriVo.Commands;

public static class SectionCommands
{
    /// <summary>
    /// The null-forgiving operator only silences the compiler, so each command that touches Mgr
    /// needs the plugin's section manager already created; otherwise the first member access throws
    /// NullReferenceException.
    /// </summary>
    static SectionManager Mgr => Plugin.Instance.SectionManager!;
    static Document ActiveDoc => AcApp.DocumentManager.MdiActiveDocument;

    [CommandMethod("ATSECTMGR")]
    public static void SectionManagerCmd() => Plugin.Instance.PaletteHost!.Toggle();

    /// <summary>
    /// Session flag makes the command run in the application context rather than a single
    /// document's context, which the awaited asynchronous load below relies on.
    /// </summary>
    [CommandMethod("ATSECTLOADOBJ", CommandFlags.Session)]
    public static async void LoadObjCmd()
    {
        var doc = ActiveDoc; var ed = doc.Editor;
        var r = ed.GetString("\nPercorso file 3D (OBJ/FBX/glTF/DAE/PLY/STL/3DS): ");
        if (r.Status != EditorInput.PromptStatus.OK) return;
        // Surrounding quotes and spaces are stripped so a path pasted with quotes still reaches
        // File.Exists as a plain path.
        string filePath = r.StringResult.Trim('"', ' ');
        if (!File.Exists(filePath)) { ed.WriteMessage($"\n[IxriVo] File non trovato: {filePath}"); return; }
        ed.WriteMessage($"\n[IxriVo] Caricamento {Path.GetFileName(filePath)}...");
        try
        {
            // Each progress report arrives as a fraction and is printed as a whole percentage,
            // e.g. 0.42 prints "42%".
            var prog = new Progress<float>(p => ed.WriteMessage($"\r  {p*100:F0}%"));
            await Mgr.LoadMeshAsync(doc, filePath, prog);
            // After the await the mesh is fetched back from the manager for this document; a null
            // result means nothing was stored, and the render manager is then left untouched.
            var mesh = Mgr.GetMesh(doc);
            if (mesh != null)
            {
                var loader2 = Mgr.GetLoaderUsed(doc);
                ed.WriteMessage($"\n[IxriVo] Loader: {loader2}");
                ed.WriteMessage($"\n[IxriVo] Caricata: {mesh.VertexCount:N0} vert, {mesh.TriangleCount:N0} tri");
                int withTex = mesh.Materials.Count(m => m.TexturePath != null);
                ed.WriteMessage($"\n[IxriVo] Materiali: {mesh.Materials.Length}, texture: {withTex}");
                Plugin.Instance.RenderManager!.Initialize(mesh);
            }
        }
        catch (System.Exception ex) { ed.WriteMessage($"\n[IxriVo] Errore: {ex.Message}"); }
    }

    [CommandMethod("ATSECTTIFF")]
    public static void ExportTiffCmd()
    {
        var ed = ActiveDoc.Editor;
        // A null viewport is treated as the palette not being open yet, and the command stops
        // before prompting.
        var vp = Plugin.Instance.PaletteHost!.GetViewport();
        if (vp == null) { ed.WriteMessage("\n[IxriVo] Apri prima la palette con ATSECTMGR."); return; }
        var r = ed.GetString("\nPercorso TIFF di output: ");
        if (r.Status != EditorInput.PromptStatus.OK) return;
        string filePath = r.StringResult.Trim('"', ' ');
        // The extension check ignores case: "out" becomes "out.tiff", while "scan.TIF" is kept as
        // typed.
        if (!filePath.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase) &&
            !filePath.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))
            filePath += ".tiff";
        try
        {
            vp.ExportOrthoTiff(filePath);
            ed.WriteMessage($"\n[IxriVo] TIFF esportato: {filePath}");
        }
        catch (System.Exception ex) { ed.WriteMessage($"\n[IxriVo] Errore: {ex.Message}"); }
    }

    [CommandMethod("ATSECTINSERT")]
    public static void InsertImageCmd()
    {
        var doc = ActiveDoc;
        var ed = doc.Editor;
        var db = doc.Database;
        var vp = Plugin.Instance.PaletteHost!.GetViewport();
        if (vp == null) { ed.WriteMessage("\n[IxriVo] Apri prima la palette con ATSECTMGR."); return; }

        // Usa il TIFF esistente o ne esporta uno nuovo
        string filePath;
        // An earlier export is reused only if its file still exists; otherwise a fresh timestamped
        // TIFF is written to a folder under the temp path. Either way the pixel size and ortho
        // width read next come from the viewport's last export.
        if (!string.IsNullOrEmpty(vp.LastTiffPath) && File.Exists(vp.LastTiffPath))
            filePath = vp.LastTiffPath;
        else
        {
            string tempDir = Path.Combine(Path.GetTempPath(), "ProMesh");
            Directory.CreateDirectory(tempDir);
            filePath = Path.Combine(tempDir, $"promesh_{DateTime.Now:yyyyMMdd_HHmmss}.tiff");
            vp.ExportOrthoTiff(filePath);
        }

        int pixelWidth = vp.LastTiffPixelWidth;
        int pixelHeight = vp.LastTiffPixelHeight;
        float orthoW = vp.LastOrthoWidth;
        double scale = vp.ScaleFactor;

        // Dimensioni reali del rettangolo
        double realW = orthoW * scale;
        // Height is derived from the image aspect ratio. For example, orthoW 20 and ScaleFactor
        // 0.5 give realW 10, and a 2000×1000 pixel TIFF then gives realH 5.
        double realH = realW * pixelHeight / pixelWidth;

        if (orthoW < 0.001f)
        {
            ed.WriteMessage("\n[IxriVo] OrthoWidth = 0. Clicca 📥 AutoCAD nella palette prima.");
            return;
        }

        // The picked point is taken as the image centre. With the sizes above, a pick at (50,50)
        // gives a lower-left corner at (45,47.5).
        var pt = ed.GetPoint("\nPunto di inserimento: ");
        if (pt.Status != EditorInput.PromptStatus.OK) return;

        // Il punto scelto è il centro dell'immagine: calcola l'angolo inferiore sinistro
        var insertPt = new Geo.Point3d(pt.Value.X - realW / 2, pt.Value.Y - realH / 2, pt.Value.Z);

        try
        {
            // Calcola scala: unità per pixel
            double pixelScale = realW / pixelWidth;
            // Units per pixel follow from the real width: 10 / 2000 = 0.005. The image name
            // carries a time-of-day suffix so that successive inserts get different names.
            CadImageInserter.InsertRasterImageDirect(db, filePath, insertPt, pixelScale, realW, realH, $"ATSect_{DateTime.Now:HHmmss}");
            // The display system variables are set after the insert in their own try block; a
            // failure there is ignored, so the success message still prints.
            try
            {
                AcApp.SetSystemVariable("IMAGEFRAME", (short)0);
                AcApp.SetSystemVariable("TRANSPARENCY", (short)1);
            }
            catch {}
            ed.WriteMessage($"\n[IxriVo] ✓ {realW:F2} x {realH:F2}");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage($"\n[IxriVo] ERRORE: {ex.Message}");
        }
    }

    [CommandMethod("ATSECTCALIBRATE2")]
    public static void Calibrate2Cmd()
    {
        var ed = ActiveDoc.Editor;

        var r = ed.GetString("\nDistanza mesh: ");
        if (r.Status != EditorInput.PromptStatus.OK) return;

        double meshDist;
        // Parsing uses the invariant culture with NumberStyles.Float, so "12.5" is accepted while
        // "12,5" is rejected. Values below 1e-9, which include zero and negatives, are also
        // refused, and this keeps the division at the scale step finite.
        if (!double.TryParse(r.StringResult, NumberStyles.Float, CultureInfo.InvariantCulture, out meshDist) || meshDist < 1e-9)
        {
            ed.WriteMessage("\n[IxriVo] Distanza non valida."); return;
        }
        ed.WriteMessage($"\n[IxriVo] Distanza mesh: {meshDist:F4}");

        // Prompt separato per la distanza reale
        var realOpts = new EditorInput.PromptDoubleOptions("\nDistanza reale corrispondente: ")
        {
            AllowNegative = false,
            AllowZero = false
        };
        // The options forbid zero and negative input, so the resulting scale is always positive.
        var res = ed.GetDouble(realOpts);
        if (res.Status != EditorInput.PromptStatus.OK) return;

        double realDist = res.Value;
        // Example: a mesh distance of 2.5 against a real distance of 10 prints a scale of
        // 4.000000. The viewport receives the two raw distances, not this ratio.
        double scale = realDist / meshDist;
        ed.WriteMessage($"\n[IxriVo] Scala: {scale:F6}");
        // When no viewport exists, the null-conditional call does nothing, and the confirmation
        // message below still prints.
        ApplyToViewport();
        ed.WriteMessage("\n[IxriVo] ✓ Calibrazione applicata.");
        // The WPF viewport is looked up in a function of its own, so that the steps above run where WPF can't be loaded.
        void ApplyToViewport() => Plugin.Instance.PaletteHost!.GetViewport()?.ApplyCalibration(meshDist, realDist);
    }

    [CommandMethod("ATSECTSCALETEST")]
    public static void ScaleTestCmd()
    {
        var doc = ActiveDoc;
        var ed = doc.Editor;
        var db = doc.Database;

        // INSUNITS is printed so the inserted test widths can be read against the drawing's unit
        // setting.
        ed.WriteMessage($"\n[IxriVo] ═══ TEST SCALA ═══  INSUNITS={db.Insunits}");

        // Crea un TIFF di test 100×100 pixel RGBA
        string tempDir = Path.Combine(Path.GetTempPath(), "IxriVo");
        Directory.CreateDirectory(tempDir);
        string testPath = Path.Combine(tempDir, "scaletest_100x100.tiff");

        // Genera immagine 100x100 blu pieno
        int size = 100;
        // The buffer holds 100 × 100 pixels × 4 bytes = 40000 bytes. The loop steps one pixel at a
        // time in B, G, R, A order, giving opaque blue.
        byte[] bgra = new byte[size * size * 4];
        for (int i = 0; i < bgra.Length; i += 4)
        {
            bgra[i] = 255;     // B
            bgra[i + 1] = 0;   // G
            bgra[i + 2] = 0;   // R
            bgra[i + 3] = 255; // A
        }

        // The stride is size × 4 = 400 bytes per row, matching the Bgra32 format.
        var bmp = System.Windows.Media.Imaging.BitmapSource.Create(
            size, size, 96, 96,
            System.Windows.Media.PixelFormats.Bgra32,
            null, bgra, size * 4);

        var enc = new System.Windows.Media.Imaging.TiffBitmapEncoder();
        enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmp));
        // FileMode.Create overwrites the fixed test file on every run.
        using (var fs = new FileStream(testPath, FileMode.Create))
            enc.Save(fs);

        // Chiedi punto di inserimento
        var pt = ed.GetPoint("\nPunto di inserimento: ");
        if (pt.Status != EditorInput.PromptStatus.OK) return;

        // Scale = unità per pixel.
        // Per 100×100 pixel → visualizza 100 unità → …/100 = 1.0
        // Per 100×100 pixel → visualizza 1000 unità → …/100 = 10.0
        // Per 100×100 pixel → visualizza 10000 unità → …/100 = 100.0
        var widths = new[] { 100.0, 1000.0, 10000.0 };
        double xOffset = 0;
        foreach (double width in widths)
        {
            var testPt = new Geo.Point3d(pt.Value.X + xOffset, pt.Value.Y, 0);
            // The image is square, so one ratio serves both axes, e.g. 1000 / 100 = 10 units per
            // pixel. The width is also passed as both the width and height of the inserted image.
            double sx = width / size;

            ed.WriteMessage($"\n  Test {width}: {size}px → {width} unità");
            try
            {
                CadImageInserter.InsertRasterImageDirect(db, testPath, testPt, sx, width, width, $"ScaleTest_{width:F0}");
                ed.WriteMessage(" ✓");
            }
            catch (System.Exception ex) { ed.WriteMessage($" ERRORE: {ex.Message}"); }
            // Each image is followed by a gap of 50 units, so the three images start at x offsets
            // 0, 150 and 1200 from the pick.
            xOffset += width + 50;
        }

        ed.WriteMessage("\n  Usa DIST per verificare: 100, 1000, 10000 unità.");
        // Zoom Extents brings all three test images into view; any failure of the command call is
        // ignored.
        try { ed.Command("_.ZOOM", "_E"); } catch {}
    }

    [CommandMethod("ATSECTDIAG")]
    public static void DiagCmd()
    {
        var doc = ActiveDoc; var ed = doc.Editor;
        ed.WriteMessage("\n╔══ IxriVo Diagnostica ══╗");

        var loader = Mgr.GetLoaderUsed(doc);
        // An empty or null loader name produces no line at all.
        if (!string.IsNullOrEmpty(loader))
            ed.WriteMessage($"\n  Loader:      {loader}");

        var mesh = Mgr.GetMesh(doc);
        if (mesh == null) { ed.WriteMessage("\n  Mesh: NON CARICATA"); }
        else
        {
            // Bounds size is the extent of the mesh's axis-aligned box along X, Y and Z, in mesh
            // units.
            var s = mesh.Bounds.Size;
            ed.WriteMessage($"\n  Vertici:     {mesh.VertexCount:N0}");
            ed.WriteMessage($"\n  Triangoli:   {mesh.TriangleCount:N0}");
            ed.WriteMessage($"\n  BBox Size:   {s.X:F4} x {s.Y:F4} x {s.Z:F4}");
            ed.WriteMessage($"\n  Materiali:   {mesh.Materials.Length}");
            int withTex = mesh.Materials.Count(m => m.TexturePath != null);
            ed.WriteMessage($"\n  Con texture: {withTex}");
        }

        WriteViewport();
        // The WPF viewport is read in a function of its own, so that the lines above run where WPF can't be loaded.
        void WriteViewport() {
        var vp = Plugin.Instance.PaletteHost!.GetViewport();
        if (vp != null)
        {
            ed.WriteMessage($"\n  ── Viewport ──");
            ed.WriteMessage($"\n  ScaleFactor: {vp.ScaleFactor:F6}");
            ed.WriteMessage($"\n  OrthoWidth:  {vp.LastOrthoWidth:F4}");
            ed.WriteMessage($"\n  InsertWidth: {vp.LastInsertWidth:F4}");
            ed.WriteMessage($"\n  TiffPixels:  {vp.LastTiffPixelWidth} x {vp.LastTiffPixelHeight}");
            ed.WriteMessage($"\n  TexLoaded:   {vp.LoadedTextureCount}");
            ed.WriteMessage($"\n  LastTIFF:    {vp.LastTiffPath ?? "nessuno"}");
        }
        }

        // INSUNITS is printed whether or not a mesh or viewport is present.
        ed.WriteMessage($"\n  INSUNITS:    {doc.Database.Insunits}");
        ed.WriteMessage("\n╚══════════════════════════════╝");
    }
}
