#pragma warning disable CA1416 // Questa chiamata è dipendente dalla piattaforma in quanto può non essere eseguibile in SO differenti
#pragma warning disable CA1416 // Questa chiamata è dipendente dalla piattaforma in quanto può non essere eseguibile in SO differenti

#nullable enable

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Runtime;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvroTec.Support.Imaging
{
    using Manager = Autodesk.AutoCAD.GraphicsSystem.Manager;

    /// <summary>
    /// Off-screen capture of the active drawing's model space to PNG files.
    /// </summary>
    public class AnpGraphMng
    {
        // ----------------------------------------------------------------
        // ENUM: formati canvas predefiniti
        // ----------------------------------------------------------------
        public enum CanvasPreset
        {
            // --- Quadrate ---
            Square1K = 1,   // 1024 × 1024
            Square2K = 2,   // 2048 × 2048
            Square4K = 3,   // 4096 × 4096
            Square8K = 4,   // 8192 × 8192

            // --- 16:9 ---
            HD_720p = 10,  // 1280 × 720
            HD_1080p = 11,  // 1920 × 1080        ← DEFAULT
            QHD_1440p = 12,  // 2560 × 1440
            UHD_4K = 13,  // 3840 × 2160
            UHD_8K = 14,  // 7680 × 4320

            // --- 4:3 ---
            XGA = 20,  // 1024 × 768
            UXGA = 21,  // 1600 × 1200
            QXGA = 22,  // 2048 × 1536

            // --- Cinema 2.39:1 ---
            Cinema2K = 30,  // 2048 × 858
            Cinema4K = 31,  // 4096 × 1716

            // --- Verticali ---
            Portrait_1080 = 40,  // 1080 × 1920
            Portrait_4K = 41,  // 2160 × 3840

            // --- Personalizzato ---
            Custom = 99  // usa customCanvasW / customCanvasH
        }

        // ================================================================
        // SCREENSHOT OFFSCREEN — firma semplificata (backward compat)
        // ================================================================
        public static bool SnapshotToFile(
            string filename,
            VisualStyleType vst)
        {
            // A null or empty filename returns false before the active document is touched.
            if (string.IsNullOrEmpty(filename)) return false;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            Manager gsm = doc.GraphicsManager;

            // CVPORT identifies the active viewport whose view is copied into the off-screen view.
            int viewport = Convert.ToInt32(
                Application.GetSystemVariable("CVPORT"));

            View originalView =
                new Autodesk.AutoCAD.GraphicsSystem.View();
            using (originalView)
            {
                KernelDescriptor descriptor =
                    new KernelDescriptor();

                // For AutoCAD, which has multiple geometric modelers,
                // the following string ("3D Drawing") specifies a modelerto use,
                // from those available.
                descriptor.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));

                GraphicsKernel kernel =
                    Manager.AcquireGraphicsKernel(descriptor);

                // Initialise the view to the current view
                gsm.SetViewFromViewport(originalView, viewport);

                // Set visual style of the default view
                originalView.VisualStyle = new VisualStyle(vst);

                // Create an AutoCAD off-screen rendering device,
                // with the graphical capabilities of the passed Kernel
                Device device = gsm.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    // Put the size in pixels in the device Paint View details
                    System.Windows.Size sz = gsm.DeviceIndependentDisplaySize;
                    // Has to be set in pixels for this Device type
                    System.Drawing.Size size =
                        new System.Drawing.Size((int)sz.Width, (int)sz.Height);
                    device.OnSize(size);
                    // Hints about how to render frame
                    device.DeviceRenderType = RendererType.Default;
                    // Set the background color
                    device.BackgroundColor = Color.White;

                    // Add our view to it
                    device.Add(originalView);
                    // Show it as it was set up
                    device.Update();

                    // Create a new Model and add our View to it as well
                    Model levelTwo = gsm.CreateAutoCADModel(kernel);
                    using (levelTwo)
                    {
                        Transaction trans =
                            db.TransactionManager.StartTransaction();
                        using (trans)
                        {
                            BlockTable blockTable =
                                (BlockTable)trans.GetObject(
                                    db.BlockTableId,
                                    OpenMode.ForRead);
                            //Add it to the current space
                            BlockTableRecord btr =
                                (BlockTableRecord)trans.GetObject(
                                    blockTable[BlockTableRecord.ModelSpace],
                                    OpenMode.ForRead);

                            // The view is populated while the model-space record is open in the
                            // transaction. The snapshot is still taken after Commit.
                            originalView.Add((Drawable)btr, levelTwo);

                            trans.Commit();

                            // Perform the snapshot, which will
                            // call PaintEvent and RenderEvent
                            System.Drawing.Rectangle rect =
                                new System.Drawing.Rectangle(
                                    0,
                                    0,
                                    size.Width,
                                    size.Height);
                            using (Bitmap snap =
                                originalView.GetSnapshot(rect))
                            {
                                // Save to disk
                                snap.Save(filename, System.Drawing.Imaging.ImageFormat.Png);


                                // Erase the levelTwo contents
                                originalView.EraseAll();
                                // The view is detached from the device while both are still in
                                // scope, before their using blocks dispose them.
                                device.Erase(originalView);
                            }
                        }
                    }
                }
            }
            // True is returned only after the file has been saved. Exceptions from rendering or
            // saving propagate to the caller.
            return true;
        }

        // ================================================================
        // SCREENSHOT OFFSCREEN RAPIDO — rapporto di aspetto e risoluzione
        // pixel/mm esposti come parametri pubblici.
        //
        // Parametri aggiuntivi rispetto alla versione precedente:
        //   - preset        formato canvas finale (ora ha 1024/1600/2048 ecc.)
        //   - customCanvasW larghezza personalizzata (solo preset=Custom)
        //   - customCanvasH altezza personalizzata   (solo preset=Custom)
        // ================================================================
        public static bool SnapshotRectToFile(
    Point3d cPoint1,
    Point3d cPoint2,
    string filename,
    CanvasPreset preset = CanvasPreset.HD_1080p,
    int customCanvasW = 0,
    int customCanvasH = 0)
        {
            // Returns false without throwing for an empty filename, for no active document, for an
            // invalid custom size or for a degenerate area.
            if (string.IsNullOrEmpty(filename)) return false;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core
                                   .Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return false;

            // Canvas dimensions are resolved before any graphics objects are created, so an
            // invalid custom size returns without acquiring a kernel.
            if (!ResolveCanvasDimensions(preset, customCanvasW, customCanvasH,
                                         out int canvasW, out int canvasH))
            {
                doc.Editor.WriteMessage(
                    "\nCanvasPreset.Custom: dimensioni non valide (64–16384).");
                return false;
            }

            Database db = doc.Database;
            Manager gsm = doc.GraphicsManager;

            int viewport = Convert.ToInt32(
                Autodesk.AutoCAD.ApplicationServices.Core
                        .Application.GetSystemVariable("CVPORT"));

            KernelDescriptor descriptor = new KernelDescriptor();
            descriptor.addRequirement(
                Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
            // The kernel is released in the finally block, so it is freed on every return and
            // exception path below, including the degenerate-area return.
            GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);

            try
            {
                using (View workingView = new Autodesk.AutoCAD.GraphicsSystem.View())
                {
                    // The view starts from the current viewport so that its direction, up vector
                    // and projection are reused. Only the framing is recomputed.
                    gsm.SetViewFromViewport(workingView, viewport);

                    if (!ComputeEyeExtents(workingView,
                                          cPoint1, cPoint2,
                                          out Point3d newPos,
                                          out Point3d newTarget,
                                          out Vector3d upVec,
                                          out double fieldW,
                                          out double fieldH))
                    {
                        doc.Editor.WriteMessage(
                            "\nArea degenere rispetto alla direzione di vista corrente.");
                        return false;
                    }

                    // Scala uniforme sul canvas finale garantita dalla semantica di SetView.
                    // Il rendering parte nell aspect ratio del contenuto e viene composto
                    // centrato su canvas bianco finale (nessuna distorsione per FitTo canvas).
                    ComputeContentLayout(
                            fieldW, fieldH,
                            canvasW, canvasH,
                            out int contentW, out int contentH,
                            out double adjFieldW, out double adjFieldH,
                            out int offsetX, out int offsetY);

                    // The content is rendered at its own aspect ratio and only then padded, so the
                    // drawing is never stretched to fit the canvas shape.
                    using (Bitmap contentBmp = RenderOffscreen(
                               gsm, kernel, db,
                               workingView,
                               newPos, newTarget, upVec,
                               adjFieldW, adjFieldH,
                               contentW, contentH))
                    {
                        ComposeAndSave(contentBmp,
                                       canvasW, canvasH,
                                       offsetX, offsetY,
                                       filename);
                    }
                }
            }
            finally
            {
                Manager.ReleaseGraphicsKernel(kernel);
            }

            return true;
        }

        // ================================================================
        // METODI PRIVATI DI SUPPORTO
        // ================================================================

        /// <summary>
        /// Risolve le dimensioni finali del canvas dato il preset selezionato.
        /// Per CanvasPreset.Custom usa customW / customH.
        /// Restituisce false se le dimensioni sono fuori range supportato (64–16384).
        /// </summary>
        private static bool ResolveCanvasDimensions(
            CanvasPreset preset,
            int customW,
            int customH,
            out int w,
            out int h)
        {
            switch (preset)
            {
                // --- Quadrate ---
                case CanvasPreset.Square1K: w = 1024; h = 1024; return true;
                case CanvasPreset.Square2K: w = 2048; h = 2048; return true;
                case CanvasPreset.Square4K: w = 4096; h = 4096; return true;
                case CanvasPreset.Square8K: w = 8192; h = 8192; return true;

                // --- 16:9 ---
                case CanvasPreset.HD_720p: w = 1280; h = 720; return true;
                case CanvasPreset.HD_1080p: w = 1920; h = 1080; return true;
                case CanvasPreset.QHD_1440p: w = 2560; h = 1440; return true;
                case CanvasPreset.UHD_4K: w = 3840; h = 2160; return true;
                case CanvasPreset.UHD_8K: w = 7680; h = 4320; return true;

                // --- 4:3 ---
                case CanvasPreset.XGA: w = 1024; h = 768; return true;
                case CanvasPreset.UXGA: w = 1600; h = 1200; return true;
                case CanvasPreset.QXGA: w = 2048; h = 1536; return true;

                // --- Cinema 2.39:1 ---
                case CanvasPreset.Cinema2K: w = 2048; h = 858; return true;
                case CanvasPreset.Cinema4K: w = 4096; h = 1716; return true;

                // --- Verticali ---
                case CanvasPreset.Portrait_1080: w = 1080; h = 1920; return true;
                case CanvasPreset.Portrait_4K: w = 2160; h = 3840; return true;
                case CanvasPreset.Custom:
                    // Custom sizes must be between 64 and 16384 on each side. The caller reports
                    // failure through the editor message and does not throw.
                    if (customW < 64 || customW > 16384 ||
                        customH < 64 || customH > 16384)
                    { w = 0; h = 0; return false; }
                    w = customW; h = customH; return true;

                // Any value not listed here, including undefined casts of the enum, yields 8192 ×
                // 8192 and is reported as valid.
                default: w = 8192; h = 8192; return true;
            }
        }

        /// <summary>
        /// Calcola i nuovi parametri della vista (eye direction) in base ai 2 vertici forniti.
        /// Restituisce in ingresso anche i fieldWidth e fieldHeight iniziali in modo da ricavarne l'aspect ratio.
        /// </summary>
        private static bool ComputeEyeExtents(
            View view,
            Point3d pt1,
            Point3d pt2,
            out Point3d newPos,
            out Point3d newTarget,
            out Vector3d upVec,
            out double fieldW,
            out double fieldH)
        {
            newPos = Point3d.Origin;
            newTarget = Point3d.Origin;
            upVec = Vector3d.YAxis;
            fieldW = fieldH = 0.0;


            // View Reference System
            Vector3d viewFwd =
                (view.Target - view.Position).GetNormal();
            upVec = view.UpVector.GetNormal();
            // Right is forward × up, so with forward into the screen it points to screen right.
            // The projections below rely on this handedness.
            Vector3d viewRight =
                viewFwd.CrossProduct(upVec).GetNormal();
            // Recomputing up from right × forward makes the three axes mutually orthogonal even
            // when the stored up vector is not exactly perpendicular to the view direction.
            upVec = viewRight.CrossProduct(viewFwd).GetNormal();


            // Retrieve pt coordinate in View Reference System
            Vector3d v1 =
                (pt1 - view.Target);
            Vector3d v2 =
                (pt2 - view.Target);

            // Proiect V1 and V2 into VRS
            double wp1 = v1.DotProduct(viewRight);
            double hp1 = v1.DotProduct(upVec);
            double wp2 = v2.DotProduct(viewRight);
            double hp2 = v2.DotProduct(upVec);

            // Produce the fieldW and the fieldH strictly positive based
            fieldW = Math.Abs(wp1 - wp2);
            fieldH = Math.Abs(hp1 - hp2);

            // A zero width or height would make the canvas scale divide by zero. An area seen
            // edge-on is therefore rejected here.
            if (fieldW < 1e-9 || fieldH < 1e-9)
                return false;

            // Compute the view center in VRS
            double cW = (wp1 + wp2) * 0.5;
            double cH = (hp1 + hp2) * 0.5;

            // Compute the new coordinates of Target in WRS
            newTarget =
                view.Target + (viewRight * cW) + (upVec * cH);

            // Calcola la nuova posizione arretrando nella direzione opposta 
            // a viewFwd alla stessa distanza Position-Target originale.
            // così la proiezione cavalliera resta coerente e non si genera
            // l'inversione di segno delle coordinate locali di view.
            newPos =
                newTarget - (viewFwd * (view.Position - view.Target).Length);

            return true;
        }


        private static void ComputeContentLayout(
            double fieldW, double fieldH,
            int canvasW, int canvasH,
            out int contentW, out int contentH,
            out double adjFieldW, out double adjFieldH,
            out int offsetX, out int offsetY)
        {
            // Scala uniforme per inscrivere il contenuto nel canvas finale
            double scale = Math.Min(canvasW / fieldW, canvasH / fieldH);
            // Worked example: field 200 × 100 on a 1920 × 1080 canvas gives scale = min(9.6, 10.8)
            // = 9.6, so content is 1920 × 960, offsets are 0 and 60, and the adjusted field stays
            // 200 × 100. Max(1, …) keeps a sliver-thin area at least one pixel wide.
            contentW = Math.Max(1, (int)Math.Round(fieldW * scale));
            contentH = Math.Max(1, (int)Math.Round(fieldH * scale));

            // FieldWidth/Height ARBITRARI non cambiano la scala di rendering:
            // solo il rapporto W:H da cui deriva l'aspect ratio iniziale.
            // Per imporre la scala corretta dobbiamo quindi ricalcolare
            // i campi in modo che contentW/contentH siano proporzionali
            // a adjFieldW/adjFieldH dalla stessa scala 'scale'.
            adjFieldW = contentW / scale;
            adjFieldH = contentH / scale;

            // Integer halving puts any odd leftover pixel on the right or bottom edge.
            offsetX = (canvasW - contentW) / 2;
            offsetY = (canvasH - contentH) / 2;
        }

        /// <summary>
        /// Configura il device offscreen con il content pane (aspect ratio corretto)
        /// e cattura lo snapshot.
        /// </summary>
        private static Bitmap RenderOffscreen(
            Manager gsm,
            GraphicsKernel kernel,
            Database db,
            View view,
            Point3d newPos,
            Point3d newTarget,
            Vector3d upVec,
            double adjFieldW,
            double adjFieldH,
            int contentW,
            int contentH)
        {
            using (Device dev = gsm.CreateAutoCADOffScreenDevice(kernel))
            {
                dev.OnSize(new System.Drawing.Size(contentW, contentH));
                dev.DeviceRenderType = RendererType.Default;
                dev.BackgroundColor = Color.White;
                dev.Add(view);

                // SetView is called after the view is added to the sized device, so the field is
                // applied against the final pixel size.
                view.SetView(
                   newPos, newTarget,
                   upVec,
                   adjFieldW, adjFieldH);

                using (Model model = gsm.CreateAutoCADModel(kernel))
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(
                                        db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                                        bt[BlockTableRecord.ModelSpace],
                                        OpenMode.ForRead);

                    // Model space is attached while the transaction is open. Commit before Update
                    // lets the device draw what was added.
                    view.Add(btr, model);
                    tr.Commit();
                    dev.Update();

                    var snap = view.GetSnapshot(
                                   new System.Drawing.Rectangle(0, 0, contentW, contentH));
                    // The snapshot is taken before erasing. Erasing detaches the model and the
                    // view from the device before both are disposed, and the returned bitmap then
                    // belongs to the caller.
                    view.EraseAll();
                    dev.Erase(view);
                    return snap;
                }
            }
        }

        /// <summary>
        /// Copia il bitmap del contenuto al centro di un canvas bianco delle
        /// dimensioni finali e lo salva su disco.
        /// </summary>
        private static void ComposeAndSave(
            Bitmap snap,
            int canvasW, int canvasH,
            int offsetX, int offsetY,
            string filename)
        {
            string? dir = System.IO.Path.GetDirectoryName(filename);
            // Missing folders are created. A bare file name has no directory part and is saved
            // relative to the current directory.
            if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                System.IO.Directory.CreateDirectory(dir);

            using (Bitmap out_ = new Bitmap(canvasW, canvasH,
                                            PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(out_))
                {
                    // Clearing to white fills the margins around the content, which is drawn 1:1
                    // in pixels at the offsets.
                    g.Clear(Color.White);
                    g.DrawImage(snap,
                        new System.Drawing.Rectangle(
                            offsetX, offsetY,
                            snap.Width, snap.Height),
                        new System.Drawing.Rectangle(0, 0,
                            snap.Width, snap.Height),
                        GraphicsUnit.Pixel);
                }

                // This only sets the DPI metadata stored in the PNG. The pixel size stays canvasW
                // × canvasH.
                out_.SetResolution(300f, 300f);
                out_.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
