/*
 * Renders the active drawing's model space offscreen through the AutoCAD graphics system and saves
 * the picture as a PNG file. Both methods follow the same path: copy the active viewport (CVPORT)
 * into a new View, apply the requested visual style, attach the view to an offscreen device with a
 * white background, add model space through a read transaction, then save the bitmap from
 * GetSnapshot. SnapshotToFile captures the whole viewport at the display size. SnapshotRectToFile
 * recentres a parallel camera on a rectangle given by two corner points and sizes the bitmap to
 * that rectangle's aspect ratio. Each returns false for an empty filename and true once the file
 * is written.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Runtime;
using System;

namespace ZenriTra.AcadUtility
{
    public class AnpGraphMng
    {
        /// <summary>
        /// Captures the current viewport at the device-independent display size; exceptions from
        /// the graphics or file calls are not caught here and reach the caller.
        /// </summary>
        public static bool SnapshotToFile(string filename, VisualStyleType vst)
        {
            // if no filename has been supplied, bail
            if (string.IsNullOrEmpty(filename))
                return false;

            // Get the document and database
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Database db = doc.Database;
            Manager gsm = doc.GraphicsManager;

            // Get the current view and use it to populate a new view
            // (will use the current SHADEDGE setting if no visual
            // style has been supplied)

            int cvport = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));
            using (Autodesk.AutoCAD.GraphicsSystem.View view = new Autodesk.AutoCAD.GraphicsSystem.View())
            {
                KernelDescriptor descriptor = new KernelDescriptor();
                descriptor.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
                // The kernel is requested with the "3D Drawing" requirement, and the same kernel
                // backs both the offscreen device and the model created below.
                GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);

                gsm.SetViewFromViewport(view, cvport);
                view.VisualStyle = new VisualStyle(vst);

                // Create our device using the view dimensions
                Device device = gsm.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    System.Windows.Size size = gsm.DeviceIndependentDisplaySize;
                    // Width and height are truncated to whole pixels, so the bitmap is the display
                    // area rounded down.
                    System.Drawing.Size picSize = new System.Drawing.Size((int)size.Width, (int)size.Height);
                    device.OnSize(picSize);

                    device.DeviceRenderType = RendererType.Default;
                    device.BackgroundColor = System.Drawing.Color.White;

                    // Add our view to it
                    device.Add(view);
                    device.Update();

                    // Now let's take the snapshot
                    using (Model model = gsm.CreateAutoCADModel(kernel))
                    {
                        Transaction trans = db.TransactionManager.StartTransaction();
                        using (trans)
                        {
                            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord ms = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                            // Model space is attached through the model so its entities become
                            // part of what the view draws; the transaction is opened read-only, so
                            // committing it writes nothing to the database.
                            view.Add(ms, model);
                            trans.Commit();

                            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, picSize.Width, picSize.Height);
                            // The capture rectangle covers the full device size set by OnSize,
                            // starting at the top-left pixel.
                            using (System.Drawing.Bitmap snapshot = view.GetSnapshot(rect))
                            {
                                snapshot.Save(filename, System.Drawing.Imaging.ImageFormat.Png);

                                // Close our Model
                                view.EraseAll();
                                device.Erase(view);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Renders only the area spanned by two opposite corners, seen along the current view
        /// direction, into a PNG whose longer side is maxPixelSize pixels. Returns false for an
        /// empty filename, no active document or an area that collapses on screen; throws
        /// ArgumentOutOfRangeException when maxPixelSize is outside 64 to 16384.
        /// </summary>
        public static bool SnapshotRectToFile(
            Autodesk.AutoCAD.Geometry.Point3d cPoint1,
            Autodesk.AutoCAD.Geometry.Point3d cPoint2,
            string filename,
            VisualStyleType vst,
            int maxPixelSize = 4096)
        {
            if (string.IsNullOrEmpty(filename))
                return false;
            if (maxPixelSize < 64 || maxPixelSize > 16384)
                throw new ArgumentOutOfRangeException(nameof(maxPixelSize), "Valore ammesso: 64–16384.");

            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return false;

            Database db = doc.Database;
            Manager gsm = doc.GraphicsManager;
            int cvport = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            KernelDescriptor descriptor = new KernelDescriptor();
            descriptor.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
            GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);

            // Forziamo la proiezione parallela.
            object perspectiveOld = Application.GetSystemVariable("PERSPECTIVE");

            try
            {
                Application.SetSystemVariable("PERSPECTIVE", 0);

                using (Autodesk.AutoCAD.GraphicsSystem.View view = new Autodesk.AutoCAD.GraphicsSystem.View())
                {
                    gsm.SetViewFromViewport(view, cvport);
                    view.VisualStyle = new VisualStyle(vst);

                    // Assi camera
                    Autodesk.AutoCAD.Geometry.Vector3d viewDir = (view.Target - view.Position).GetNormal();
                    Autodesk.AutoCAD.Geometry.Vector3d upDir = view.UpVector.GetNormal();
                    Autodesk.AutoCAD.Geometry.Vector3d rightDir = viewDir.CrossProduct(upDir).GetNormal();
                    Autodesk.AutoCAD.Geometry.Vector3d camUp = rightDir.CrossProduct(viewDir).GetNormal();

                    // Proiezioni del rettangolo sugli assi right/up
                    Autodesk.AutoCAD.Geometry.Vector3d v1 = cPoint1 - view.Target;
                    Autodesk.AutoCAD.Geometry.Vector3d v2 = cPoint2 - view.Target;

                    // Each corner becomes (h, u) coordinates on the view plane measured from the
                    // current target, so only the rectangle's extent on screen counts and its
                    // depth along viewDir is dropped.
                    double h1 = v1.DotProduct(rightDir);
                    double u1 = v1.DotProduct(camUp);
                    double h2 = v2.DotProduct(rightDir);
                    double u2 = v2.DotProduct(camUp);

                    double dh = Math.Abs(h1 - h2);
                    double du = Math.Abs(u1 - u2);
                    // A zero width or height on screen, for example two corners lying on one line
                    // along viewDir or along a screen axis, would make the scale below divide by
                    // zero, so it is rejected.
                    if (dh < 1e-9 || du < 1e-9)
                    {
                        doc.Editor.WriteMessage("\nL'area selezionata è degenere rispetto alla direzione di vista corrente.");
                        return false;
                    }

                    // Centro del rettangolo proiettato
                    double ch = (h1 + h2) * 0.5;
                    double cu = (u1 + u2) * 0.5;
                    // The new target is the centre of the projected rectangle, shifted from the
                    // old target within the view plane only.
                    Autodesk.AutoCAD.Geometry.Point3d camTarget =
                        view.Target + rightDir * ch + camUp * cu;

                    // Manteniamo la distanza target-position del view corrente:
                    // così eventuali limiti di clipping (FRONTZCLIP/BACKZCLIP)
                    // della camera non tagliano la geometria.
                    double dist = (view.Position - view.Target).Length;
                    Autodesk.AutoCAD.Geometry.Point3d camPos =
                        camTarget - viewDir * dist;

                    // Dimensioni uscita mantenendo il rapporto del rettangolo
                    int devW, devH;
                    double scale; // px per unità 3D
                    // The longer projected side gets maxPixelSize pixels and the other is scaled
                    // to match, never below 1: with dh = 200, du = 50 and 4096, devW = 4096, scale
                    // = 20.48 and devH = round(50 × 20.48) = 1024.
                    if (dh >= du)
                    {
                        devW = maxPixelSize;
                        scale = maxPixelSize / dh;
                        devH = Math.Max(1, (int)Math.Round(du * scale));
                    }
                    else
                    {
                        devH = maxPixelSize;
                        scale = maxPixelSize / du;
                        devW = Math.Max(1, (int)Math.Round(dh * scale));
                    }

                    // These give the field passed to SetView: devW / scale equals dh, and devH /
                    // scale equals du apart from the rounding of devH, so the field keeps the
                    // pixel aspect ratio.
                    double heightToDump = devW / scale; // == dh
                    double widthToDump = devH / scale; // == du

                    using (Device device = gsm.CreateAutoCADOffScreenDevice(kernel))
                    {
                        System.Drawing.Size picSize = new System.Drawing.Size(devW, devH);
                        device.OnSize(picSize);

                        device.DeviceRenderType = RendererType.Default;
                        device.BackgroundColor = System.Drawing.Color.White;

                        device.Add(view);
                        // The view is added to the device first, then aimed at the recentred
                        // target from the original distance, with dh and du as the field extents.
                        view.SetView(camPos, camTarget, camUp, heightToDump, widthToDump);

                        using (Model model = gsm.CreateAutoCADModel(kernel))
                        {
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                                BlockTableRecord ms = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                                view.Add(ms, model);
                                trans.Commit();

                                // Rendering runs after model space is attached, so the snapshot
                                // contains the entities.
                                device.Update();

                                string dir = System.IO.Path.GetDirectoryName(filename);
                                // A missing parent folder is created so Save can write to a new
                                // path; a bare file name has no directory and skips this.
                                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                                    System.IO.Directory.CreateDirectory(dir);

                                System.Drawing.Rectangle outRect = new System.Drawing.Rectangle(
                                    0, 0, devW, devH);
                                using (System.Drawing.Bitmap snapshot = view.GetSnapshot(outRect))
                                {
                                    snapshot.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                                }

                                view.EraseAll();
                                device.Erase(view);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Restoring PERSPECTIVE and releasing the kernel run whether the method returns
                // normally, returns early or throws.
                Application.SetSystemVariable("PERSPECTIVE", perspectiveOld);
                Manager.ReleaseGraphicsKernel(kernel);
            }

            return true;
        }

    }
}
