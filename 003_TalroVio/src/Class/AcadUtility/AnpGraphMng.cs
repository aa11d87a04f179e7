/*
 * Renders AutoCAD drawing content into 800 by 600 System.Drawing bitmaps through an off-screen
 * graphics device instead of the on-screen viewport. Each path follows the same steps: acquire a
 * graphics kernel with the "3D Drawing" requirement, create an off-screen device from the active
 * document's graphics manager, attach a view and a model, add a model space block table record to
 * the view, then take a snapshot. CreatePreviewBitmap draws one entity placed in a temporary
 * database. It keeps its device, view, model and database in instance fields, which DisposeView
 * releases after every call, so an instance should serve one call at a time. The three static
 * methods draw the active drawing's model space through the current viewport's view settings,
 * either as is, zoomed to an entity, or cropped to a rectangle. They release everything through
 * using blocks.
 */
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Geometry;
using System.Drawing;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcadGePoint3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>
    /// Holds the per-call graphics objects used by CreatePreviewBitmap; the static snapshot methods
    /// use none of this instance state.
    /// </summary>
    public class AnpGraphMng
    {
        private nint m_hDevice = 0;
        private Device m_device;
        private View m_view;
        private Model m_model;

        // Create the database
        private Database m_previewDB;

        /// <summary>
        /// Message of the exception that made CreatePreviewBitmap return null; a later successful
        /// call leaves it unchanged.
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// When either flag is true, CreatePreviewBitmap returns null at once, before any graphics
        /// object is created.
        /// </summary>
        private bool _SuspendPreview = false;
        private bool _SettingLayers = false;

        /// <summary>
        /// Returns an 800 by 600 snapshot of EntityToPreview drawn alone on white in the given
        /// visual style, or null when suspended or when any step throws. The entity is appended to
        /// a fresh database, so it must not already belong to one, and it stays owned by that
        /// database, which DisposeView disposes before the method returns.
        /// </summary>
        public Bitmap CreatePreviewBitmap(Entity EntityToPreview, VisualStyleType vst)
        {
            if (_SuspendPreview) return null;
            if (_SettingLayers) return null;

            Bitmap img = null;

            try
            {
                // The kernel descriptor names the capability the device must offer; the same
                // kernel is then handed to both CreateAutoCADOffScreenDevice and
                // CreateAutoCADModel.
                KernelDescriptor descriptor = new();

                descriptor.addRequirement(UniqueString.Intern("3D Drawing"));

                // Second, acquire the GraphicsKernel
                GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);

                // Third, acquire the Manager (should always be the last Graphics class method called before working in 3D mode)
                Manager GraphicsMgr = AcadApp.DocumentManager.MdiActiveDocument.GraphicsManager;

                // Fourth, create the Device
                m_device = GraphicsMgr.CreateAutoCADOffScreenDevice(kernel);

                m_device.DeviceRenderType = RendererType.Default;

                m_device.DeviceRenderType = RendererType.Default;
                m_device.BackgroundColor = System.Drawing.Color.White;

                m_view = new View();
                // DisposeView later removes this view from the device with Erase before disposing
                // either of them.
                m_device.Add(m_view);
                m_device.Update();

                // Sixth, create the Model
                m_model = GraphicsMgr.CreateAutoCADModel(kernel);

                // A separate Database keeps the preview's content apart from the open drawing, so
                // the view shows only what is appended here.
                m_previewDB = new Database();

                // Add the existing entity.
                using (Transaction tr = m_previewDB.TransactionManager.StartTransaction())
                {
                    if (tr != null)
                    {
                        // Open the Block table record Model space for write
                        ObjectId last = (tr.GetObject(m_previewDB.BlockTableId, OpenMode.ForRead) as BlockTable)[BlockTableRecord.ModelSpace];
                        // Model space is opened for write because AppendEntity changes it.
                        BlockTableRecord btr = tr.GetObject(last, OpenMode.ForWrite) as BlockTableRecord;
                        // Add the new object to the block table record and the transaction
                        btr.AppendEntity(EntityToPreview);
                        // Registering the new entity with the transaction makes the commit below
                        // keep it in the database.
                        tr.AddNewlyCreatedDBObject(EntityToPreview, true);

                        ObjectIdCollection idscol = new();
                        idscol.Add(EntityToPreview.ObjectId);

                        IdMapping iMap = new();

                        m_previewDB.DeepCloneObjects(idscol, m_previewDB.CurrentSpaceId, iMap, false);

                        // Adding the whole model space record lets the view draw every entity it
                        // holds through m_model.
                        m_view.Add(btr, m_model);

                        // Save the new object to the database
                        tr.Commit();
                    }
                }

                m_view.Update();

                m_view.VisualStyle = new VisualStyle(vst);

                var Size = new System.Drawing.Size(800, 600);
                var size2 = new System.Drawing.Size(Size.Width, Size.Height);

                // The device's pixel size set here matches the rectangle later passed to
                // GetSnapshot, so the snapshot covers the whole device.
                m_device.OnSize(size2);

                // The model and view are invalidated after the resize and style change so the
                // following Update redraws them before the snapshot.
                m_model.Invalidate(InvalidationHint.InvalidateAll);

                m_view.Invalidate();
                m_view.Update();

                // bitmap rect
                Rectangle rect = new(0, 0, size2.Width, size2.Height);
                img = m_view.GetSnapshot(rect);

                return img;
            }
            catch (System.Exception ex)
            {
                // Exceptions are not rethrown; callers learn of a failure only from the null
                // result and LastError.
                LastError = ex.Message;
                return null;
            }
            finally
            {
                // Runs on both the success and the exception path; the early returns above the try
                // happen before anything is created, so nothing needs releasing there.
                DisposeView();
            }
        }

        /// <summary>
        /// Releases whatever CreatePreviewBitmap managed to create, checking each field for null so
        /// it also works after a failure part way through, and resets each field to null for the
        /// next call.
        /// </summary>
        private void DisposeView()
        {
            if (m_view is not null)
            {
                // The view's contents are erased and the view is detached from the device before
                // it is disposed; the device then goes before the model and the database.
                m_view.EraseAll();
                m_device?.Erase(m_view);
                m_view.Dispose();
                m_view = null;
            }

            if (m_device is not null)
            {
                m_device.Dispose();
                m_device = null;
            }

            if (m_model is not null)
            {
                m_model.Dispose();
                m_model = null;
            }

            if (m_previewDB is not null)
            {
                m_previewDB.Dispose();
                m_previewDB= null;
            }
        }


        /// <summary>
        /// Returns an 800 by 600 image of the active drawing's model space, seen from the current
        /// viewport's direction and zoomed to the extents of cObj, in the given visual style.
        /// </summary>
        public static Bitmap SnapshotEntToBitmap(DBObject cObj, VisualStyleType vst)
        {
            // cObj must be an Entity: otherwise the as cast yields null and reading
            // GeometricExtents throws.
            var extent = (cObj as Entity).GeometricExtents;

            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var database = doc.Database;
            var graphicsMgr = doc.GraphicsManager;

            // CVPORT holds the current viewport number; SetViewFromViewport copies that viewport's
            // view settings into the off-screen view.
            int nViewId = System.Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            // create view
            using (View view = new())
            {
                KernelDescriptor descriptor = new();
                descriptor.addRequirement(UniqueString.Intern("3D Drawing"));

                GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);
                graphicsMgr.SetViewFromViewport(view, nViewId);
                view.VisualStyle = new VisualStyle(vst);

                Device device = graphicsMgr.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    // The device size and the snapshot rectangle below both come from size2, so
                    // the image is always 800 by 600 pixels.
                    Size size = new(800, 600);
                    Size size2 = new(size.Width, size.Height);

                    device.OnSize(size2);

                    device.DeviceRenderType = RendererType.Default;
                    device.BackgroundColor = System.Drawing.Color.White;

                    device.Add(view);
                    device.Update();

                    using (Model model = graphicsMgr.CreateAutoCADModel(kernel))
                    {
                        // snap to bitmap
                        Transaction tr = database.TransactionManager.StartTransaction();
                        // The transaction only reads the block table and model space; committing
                        // ends it without rolling anything back.
                        using (tr)
                        {
                            BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord space = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                            // The entire model space is added, so the image shows every entity
                            // lying inside cObj's extents, not cObj alone.
                            view.Add(space, model);
                            // Zooming to the extent's two corners frames cObj's bounding box in
                            // the view.
                            view.ZoomExtents(extent.MinPoint, extent.MaxPoint);
                            tr.Commit();
                            // / snap to bitmap
                            tr.Dispose();
                        }

                        // bitmap
                        Rectangle rect = new(0, 0, size2.Width, size2.Height);
                        Bitmap retbitmap = (Bitmap)view.GetSnapshot(rect);
                        view.EraseAll(); // no display effect. must be removed from device...
                        // The view is detached from the device here; leaving the using blocks then
                        // disposes the model, the device and the view in that order.
                        device.Erase(view);

                        return retbitmap;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an 800 by 600 image of the active drawing's model space as seen from the current
        /// viewport, with no zoom change, in the given visual style.
        /// </summary>
        public static Bitmap SnapshotToBitmap(VisualStyleType vst)
        {
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var database = doc.Database;
            var graphicsMgr = doc.GraphicsManager;

            int nViewId = System.Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            // create view
            using (View view = new())
            {
                KernelDescriptor descriptor = new();
                descriptor.addRequirement(UniqueString.Intern("3D Drawing"));

                GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);
                graphicsMgr.SetViewFromViewport(view, nViewId);
                view.VisualStyle = new VisualStyle(vst);

                Device device = graphicsMgr.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    Size size = new(800, 600);
                    Size size2 = new(size.Width, size.Height);

                    device.OnSize(size2);

                    device.DeviceRenderType = RendererType.Default;
                    device.BackgroundColor = System.Drawing.Color.White;

                    device.Add(view);
                    device.Update();

                    using (Model model = graphicsMgr.CreateAutoCADModel(kernel))
                    {
                        // snap to bitmap
                        Transaction tr = database.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord space = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                            // Without a zoom call, the framing is exactly the one copied from the
                            // current viewport by SetViewFromViewport.
                            view.Add(space, model);
                            tr.Commit();
                            tr.Dispose();
                            // / snap to bitmap
                        }

                        // bitmap
                        Rectangle rect = new(0, 0, size2.Width, size2.Height);
                        Bitmap retbitmap = (Bitmap)view.GetSnapshot(rect);
                        view.EraseAll(); // no display effect. must be removed from device...
                        device.Erase(view);

                        return retbitmap;
                    }
                }
            }
        }


        /// <summary>
        /// Snapshots the part of the current viewport's view lying between two world points and
        /// returns true, or returns false with cBitmap null when the points do not span an area.
        /// </summary>
        public static bool SnapshotRectToBitmap(AcadGePoint3d cPoint1, AcadGePoint3d cPoint2, VisualStyleType vst, out Bitmap cBitmap)
        {
            cBitmap = null;
            // Points sharing an X or a Y value would give a zero-width or zero-height rectangle,
            // so the method stops before creating any graphics object.
            if (System.Math.Abs(cPoint1.X - cPoint2.X) == 0) return false;
            if (System.Math.Abs(cPoint1.Y - cPoint2.Y) == 0) return false;

            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var database = doc.Database;
            var graphicsMgr = doc.GraphicsManager;

            int nViewId = System.Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            // create view
            using (View view = new())
            {
                KernelDescriptor descriptor = new();
                descriptor.addRequirement(UniqueString.Intern("3D Drawing"));

                GraphicsKernel kernel = Manager.AcquireGraphicsKernel(descriptor);
                graphicsMgr.SetViewFromViewport(view, nViewId);
                view.VisualStyle = new VisualStyle(vst);

                Device device = graphicsMgr.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    Size size = new(800, 600);
                    Size size2 = new(size.Width, size.Height);

                    device.OnSize(size2);

                    device.DeviceRenderType = RendererType.Default;
                    device.BackgroundColor = System.Drawing.Color.White;

                    device.Add(view);
                    device.Update();

                    using (Model model = graphicsMgr.CreateAutoCADModel(kernel))
                    {
                        // snap to bitmap
                        Transaction tr = database.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord space = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                            view.Add(space, model);
                            tr.Commit();
                            tr.Dispose();
                            // / snap to bitmap

                            var mtx = view.WorldToDeviceMatrix;

                            // WorldToDeviceMatrix maps world coordinates to the device's
                            // coordinates, so the two corners become positions on the 800 by 600
                            // device.
                            var pt1 = cPoint1.TransformBy(mtx);
                            var pt2 = cPoint2.TransformBy(mtx);

                            // Adding both points to an Extents3d sorts them into minimum and
                            // maximum, so either corner may be given first.
                            Extents3d extent = new();
                            extent.AddPoint(pt1);
                            extent.AddPoint(pt2);

                            // bitmap
                            Rectangle rect = new((int)extent.MinPoint.X, (int)extent.MinPoint.Y, (int)(extent.MaxPoint.X - extent.MinPoint.X), (int)(extent.MaxPoint.Y - extent.MinPoint.Y));

                            // The rectangle truncates device coordinates to int: corners at
                            // (400.3, 300.9) and (100.7, 50.2) give MinPoint (100.7, 50.2), so x
                            // 100, y 50, width (int)299.6 = 299 and height (int)250.7 = 250.
                            cBitmap = (Bitmap)view.GetSnapshot(rect);

                            view.EraseAll(); // no display effect. must be removed from device...
                            device.Erase(view);

                            // True is returned after the snapshot is taken; leaving the using
                            // blocks still disposes the model, the device and the view.
                            return true;
                        }
                    }
                }
            }
        }

    }
}
