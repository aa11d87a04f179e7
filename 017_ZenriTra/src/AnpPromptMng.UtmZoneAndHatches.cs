/*
 * Works out a map projection for an orthophoto and records its EPSG code, draws and converts
 * AutoCAD geometry, and wraps a shared key/value store. The orthophoto projection is taken, in
 * order, from a sibling .prj file, from the raster through AnGdalNet, or from a sibling .aux.xml
 * file; failing those, a UTM zone is guessed from longitude or chosen by the user. Every route
 * ends in TiffLayerSetUtmZone. Hatch boundaries are rebuilt as separate curves by
 * GetHatchBoundary, which PickHatch and ProcessHatchArray add to the current space inside one
 * locked transaction. The MainDic helpers read and write the shared in-memory store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Interop.Common;
using static ZenriTra.AnpCommon;
using ZenriTra.Class.Utility;
using ZenriTra.Dialogs.GeoMap;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Returns Status.Ok only once TiffLayerSetUtmZone accepts a non-zero code. The catch
        /// handles only Autodesk runtime exceptions, so any other exception type reaches the
        /// caller.
        /// </summary>
        public static Status TiffGetAndSetUtmZoneBatch(string csOrthoPhoto)
        {
            try
            {
                string csExt = Path.GetExtension(csOrthoPhoto);

                // /Get projection from options file fistly
                string csArqPRJ = Path.GetDirectoryName(csOrthoPhoto) + @"\" + Path.GetFileNameWithoutExtension(csOrthoPhoto) + ".prj";
                // Stays empty when GDAL finds no projection, which sends control to the aux.xml
                // and longitude fallbacks below.
                string csPrjWkt = string.Empty;
                if (File.Exists(csArqPRJ))
                {
                    // A .prj file next to the image takes precedence over any projection embedded
                    // in the raster.
                    StreamReader tr = new StreamReader(csArqPRJ);
                    csPrjWkt = tr.ReadToEnd();
                    tr.Close();
                }
                else
                {
                    csPrjWkt = AnGdalNet.AnGdalNet.GetTifProj(csOrthoPhoto);
                }

                if (string.IsNullOrEmpty(csPrjWkt))
                {
                    // /Get projection else check if aux.xml exists
                    string csAuxXmlFile = csOrthoPhoto + ".aux.xml";
                    // The longitude guess and the user prompt are used only when no aux.xml exists
                    // yet; an existing aux.xml is read below instead.
                    if (!File.Exists(csAuxXmlFile))
                    {
                        AnGdalNet.Support.AnGdalData cGdalData = new AnGdalNet.Support.AnGdalData();
                        cGdalData.Info = AnGdalNet.Support.InfoType.LATITUDE_LONGITUDE;
                        // Asks GDAL only for latitude/longitude information; the resulting value
                        // is then turned into an EPSG code.
                        if (AnGdalNet.AnGdalNet.GDALInfo(csOrthoPhoto, ref cGdalData) == AnGdalNet.Status.Ok)
                        {
                            // /Check from longitude
                            if (UtmZoneGetbyLongitude(cGdalData.Value, out int nEPSG) == Status.Ok)
                            {
                                // Accepts only codes from 32601 to 32660, the span produced by
                                // prefixing "326" to a zone from 01 to 60. Anything else falls
                                // through to the manual dialog.
                                if (nEPSG >= 32601 && nEPSG <= 32660)
                                {
                                    return TiffLayerSetUtmZone(nEPSG);
                                }
                            }
                        }

                        AnpUTMZoneSelectedDlg cUtmSel = new AnpUTMZoneSelectedDlg();
                        // The progress bar is closed first so the modal zone dialog is not hidden
                        // behind it.
                        Program.AnpProgressBar.Close();
                        cUtmSel.ShowDialog();
                        if (cUtmSel.DialogResult == System.Windows.Forms.DialogResult.OK)
                        {
                            // /By selection
                            string csUtmCode = cUtmSel.UTMZone.ToString();
                            // Builds the code by padding the zone to two digits, so zone 7 gives
                            // "32607" and zone 23 gives "32623".
                            string csEPSG = "326" + csUtmCode.PadLeft(2, '0');
                            // If parsing fails, nEPSG stays 0, and TiffLayerSetUtmZone then
                            // returns InvalidInput.
                            int.TryParse(csEPSG, out var nEPSG);

                            // /Create AuxXml by selected
                            Thread cWrtThread = new Thread(() =>
                            {
                                // The aux.xml is written on a separate thread. The layer zone is
                                // set right after Start without waiting, so the file may not exist
                                // yet when this method returns.
                                if (!CreateAuxFile(csOrthoPhoto, out var csErrorMsg))
                                {
                                    EditorWriteMessage("Error on create aux.xml file.");
                                }

                                // Runs even when CreateAuxFile failed, and receives that call's
                                // error text together with the chosen EPSG string.
                                if (!VerifyAndCompleteAuxFile(csOrthoPhoto, csErrorMsg, csEPSG))
                                {
                                    EditorWriteMessage("Error on create aux.xml file.");
                                }

                                // Starts a WPF message loop on this STA thread. The loop blocks
                                // the thread until its dispatcher is shut down, and IsBackground
                                // keeps it from holding the process open.
                                Dispatcher.Run();
                            });
                            cWrtThread.SetApartmentState(ApartmentState.STA);
                            cWrtThread.IsBackground = true;
                            cWrtThread.Name = "AnalistCreateAuxFile";
                            cWrtThread.Start();

                            // /Set layer parameter
                            return TiffLayerSetUtmZone(nEPSG);
                        }

                        // /Cancelled by user
                        return Status.Error;
                    }

                    // /Read by aux.xml
                    csPrjWkt = AnpTileMng.ReadAuxXml(csAuxXmlFile);
                }

                // Covers a .prj file that turns out empty and an aux.xml that yields no projection
                // text.
                if (string.IsNullOrEmpty(csPrjWkt))
                {
                    return Status.Error;
                }

                // /By Projection
                if (!AnGdalNet.AnGdalNet.GetTifEPSGFromPRJ(csPrjWkt, out var csEPSGCode))
                {
                    return Status.Error;
                }
                // The EPSG code goes into the drawing dictionary before the SRS entry is written
                // for that same code.
                WriteToDbDictionary("CURRENT_EPSG", csEPSGCode);

                // Kept ahead of the CURRENT_SRS_INFO lookup below, which reads a key built from
                // the same EPSG code.
                WriteSRSToDbDictionaryByUtm(csEPSGCode);

                // The UTM zone text is derived from the stored SRS info for this code, not from
                // the .prj text read earlier.
                AnGdalNet.AnGdalNet.GetTifUTMFromPRJ(GetReadToDbDictionary()["CURRENT_SRS_INFO" + csEPSGCode, string.Empty]!, out var csUtmZone);
                WriteToDbDictionary("CURRENT_UTM_ZONE", csUtmZone);

                // A non-numeric EPSG code leaves nWkid at 0, so the call below returns
                // InvalidInput.
                int.TryParse(csEPSGCode, out var nWkid);
                return TiffLayerSetUtmZone(nWkid);

            }
            catch (Autodesk.AutoCAD.Runtime.Exception cEx)
            {
                AnpPromptMng.LastError = cEx.Message;
                return Status.Error;
            }
        }

        /// <summary>
        /// Draws a single line from p1 to p2 in an off-screen 600x600 white view and saves the
        /// result as a PNG. The snapshot rectangle comes from cSize, not from the device size.
        /// </summary>
        public static void SnapshotToFile(string filename, System.Drawing.Size cSize, Point3d p1, Point3d p2)
        {
            Document cAcDoc = Application.DocumentManager.MdiActiveDocument;
            Manager cGsManager = cAcDoc.GraphicsManager;
            using (var cView = new Autodesk.AutoCAD.GraphicsSystem.View())
            {
                // Initial attribution
                var shortVal = (short)Application.GetSystemVariable("CVPORT");
                // The view first copies the active viewport's settings, then SetView replaces them
                // with a top-down view of the origin with Y pointing up.
                cAcDoc.GraphicsManager.SetViewFromViewport(cView, shortVal);
                cView.SetView(new Point3d(0, 0, 1), Point3d.Origin, Vector3d.YAxis, 600, 600);

                // Create new vector for image
                var rendDesc = new KernelDescriptor();
                // Requests a graphics kernel that meets the "3D Drawing" requirement; the
                // off-screen device is then created from it.
                rendDesc.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
                GraphicsKernel gKernel = Manager.AcquireGraphicsKernel(rendDesc);
                Device device = cGsManager.CreateAutoCADOffScreenDevice(gKernel);
                using (device)
                {
                    device.OnSize(new System.Drawing.Size(600, 600));
                    device.DeviceRenderType = RendererType.Default;
                    device.BackgroundColor = System.Drawing.Color.White;
                    device.Add(cView);
                    // The view must be added to the device before entities are added and zoomed,
                    // so the zoom applies to this device.
                    device.Update();
                    try
                    {
                        using (var model = cGsManager.CreateAutoCADModel(gKernel))
                        {
                            // Add entity into the model
                            var extents = new Extents3d();
                            Line line = new Line(p1, p2);
                            cView.Add(line, model);
                            extents.AddExtents(line.Bounds.Value);
                            // Zooms to the line's bounding box, and Zoom(0.9) then shows slightly
                            // more than the box, leaving a margin around the line.
                            cView.ZoomExtents(extents.MinPoint, extents.MaxPoint);
                            cView.Zoom(0.9);
                            if (null != line)
                            {
                                line.Dispose();
                            }
                        }

                        // Save picture to png
                        var sizeRec = new System.Drawing.Rectangle(0, 0, cSize.Width - 1, cSize.Height - 1);
                        var img = cView.GetSnapshot(sizeRec);
                        img.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                        return;
                    }
                    finally
                    {
                        // The finally block runs after the early return as well, detaching the
                        // view from the device before both using blocks dispose them.
                        cView.EraseAll();
                        device.Erase(cView);
                    }
                }
            }
        }

        /// <summary>
        /// Callers in this file pass EPSG codes such as 32623, not bare zone numbers. Zero is
        /// rejected, and any exception from ZoneSave is turned into Status.Error with its message
        /// in LastError.
        /// </summary>
        public static Status TiffLayerSetUtmZone(int nZone)
        {
            if (nZone == 0)
            {
                return Status.InvalidInput;
            }

            try
            {
                ZoneSave(nZone);
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return Status.Error;
            }
            return Status.Ok;
        }

        /// <summary>
        /// Sets every TEXT entity on the layer to the given height. A blank layer name or a height
        /// of zero or less is rejected before anything is touched.
        /// </summary>
        internal static Status DoUpgradeTextHeight(string csLayer, decimal dCurHeight)
        {
            if (string.IsNullOrEmpty(csLayer) || dCurHeight <= 0)
            {
                return Status.InvalidInput;
            }

            try
            {
                if (AnpLayerMng.GetEntitiesArrayFromLayer(csLayer, "TEXT", out List<DBObject> colArray) == false)
                {
                    // Throwing here sends a failed lookup through the same catch, so the caller
                    // gets Status.Error with this message in LastError.
                    throw new Exception("Error retrieving TEXT entities from " + csLayer);
                }

                // Edits go through each object's COM AcadText wrapper. An item that is not an
                // AcadText makes the cast null, and the resulting exception is reported as Error;
                // items already changed stay changed.
                foreach (var objItem in colArray)
                {
                    ((objItem.AcadObject as AcadText)!).Height = Convert.ToDouble(dCurHeight);
                }
                
                return Status.Ok;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return Status.Error;
            }
        }

        /// <summary>
        /// Mirrors DoUpgradeTextHeight, but sets the Radius of CIRCLE entities; the same input
        /// checks and the same error path apply.
        /// </summary>
        internal static Status DoUpgradeCircleRadius(string csLayer, decimal dRadius)
        {
            if (string.IsNullOrEmpty(csLayer) || dRadius <= 0)
            {
                return Status.InvalidInput;
            }

            try
            {
                if (AnpLayerMng.GetEntitiesArrayFromLayer(csLayer, "CIRCLE", out List<DBObject> colArray) == false)
                {
                    throw new Exception("Error retrieving CIRCLE entities from " + csLayer);
                }

                foreach (var objItem in colArray)
                {
                    ((objItem.AcadObject as AcadCircle)!).Radius = Convert.ToDouble(dRadius);
                }

                return Status.Ok;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return Status.Error;
            }
        }
        
        /// <summary>
        /// The polyline must be a new entity that is not yet in a database. It is always appended
        /// to model space and committed at once, under a document lock so it can be called outside
        /// a command context.
        /// </summary>
        internal static void DrawPolyline(Polyline cPoly)
        {
            Document cAcDoc = Application.DocumentManager.MdiActiveDocument;

            using (cAcDoc.LockDocument())
            {
                // Start a transaction
                using (Transaction cAcTr = cAcDoc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable? cAcBl = cAcTr.GetObject(cAcDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord? cAcSpace = cAcTr.GetObject(cAcBl![BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    cAcSpace!.AppendEntity(cPoly);
                    cAcTr.AddNewlyCreatedDBObject(cPoly, true);
                    cAcTr.Commit();
                }
            }
        }

        /// <summary>
        /// A blank layer name leaves the curve on the layer it already has; otherwise the layer is
        /// set before the curve is added to the database.
        /// </summary>
        internal static void DrawCurve(Curve cPoly, string csLayer)
        {
            if (!string.IsNullOrEmpty(csLayer))
            {
                cPoly.Layer = csLayer;
            }

            Document cAcDoc = Application.DocumentManager.MdiActiveDocument;

            using (cAcDoc.LockDocument())
            {
                // Start a transaction
                using (Transaction cAcTr = cAcDoc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable? cAcBl = cAcTr.GetObject(cAcDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord? cAcSpace = cAcTr.GetObject(cAcBl![BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    cAcSpace!.AppendEntity(cPoly);
                    cAcTr.AddNewlyCreatedDBObject(cPoly, true);
                    cAcTr.Commit();
                }
            }
        }

        /// <summary>
        /// Samples each curve at nLevel evenly spaced parameters, then adds its end point, giving
        /// nLevel+1 points per curve. For example, params 0 to 10 with nLevel 5 give an interval of
        /// 2 and points at 0, 2, 4, 6, 8 and 10.
        /// </summary>
        internal static Status TasdraviNoollection(DBObjectCollection cColls, int nLevel, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            // Only an empty collection is an error. A collection with no curves in it still
            // returns Ok, with an empty list.
            if (cColls.Count == 0)
            {
                return Status.Error;
            }

            if (nLevel <= 0)
            {
                // A level of zero or less falls back to 5 samples per curve.
                nLevel = 5;
            }

            for (int i = 0; i < cColls.Count; i++)
            {
                // Items that are not Curve objects are skipped without affecting the result.
                if ((cColls[i] as Curve) is not { } colItem)
                {
                    continue;
                }

                double dStart = colItem.StartParam;
                double dEnd = colItem.EndParam;
                double dInterval = (dEnd - dStart) / nLevel;

                Point3d cPoint;
                for (int j = 0; j < nLevel; j++)
                {
                    cPoint = colItem.GetPointAtParameter(j * dInterval + dStart);
                    cPoints.Add(cPoint);
                }

                // The end point is taken at EndParam exactly, so the last vertex is not lost to
                // rounding in the loop above.
                cPoint = colItem.GetPointAtParameter(dEnd);
                cPoints.Add(cPoint);
            }
            return Status.Ok;
        }

        /// <summary>
        /// Returns Error only for an empty path. A missing GPS block or location gives Warning with
        /// zero coordinates, and any exception gives Warning with csError set.
        /// </summary>
        public static AnGdalNet.Status ExifGetLatLong(string csPathImage, out double dLatitude, out double dLongitude, out double dAltitude, out string csError)
        {
            dLatitude = 0;
            dLongitude = 0;
            dAltitude = 0;
            csError = string.Empty;

            if (string.IsNullOrEmpty(csPathImage))
            {
                return AnGdalNet.Status.Error;
            }

            try
            {
                System.Drawing.Image cImg = System.Drawing.Image.FromFile(csPathImage);

                MemoryStream cMs = new MemoryStream();
                // The image is re-saved as JPEG into memory, and the metadata is read from that
                // stream rather than from the file on disk.
                cImg.Save(cMs, System.Drawing.Imaging.ImageFormat.Jpeg);
                cMs.Position = 0;

                var directories = ImageMetadataReader.ReadMetadata(cMs);
                var gpsDirectory = directories.OfType<GpsDirectory>().FirstOrDefault();

                if (gpsDirectory != null)
                {
                    var location = gpsDirectory.GetGeoLocation();
                    if (location != null)
                    {
                        // Coordinates are assigned before the altitude read. If reading the
                        // altitude throws, the catch returns Warning with latitude and longitude
                        // already filled in.
                        dLongitude = location.Longitude;
                        dLatitude = location.Latitude;
                        dAltitude = gpsDirectory.GetDouble(GpsDirectory.TagAltitude);
                        return AnGdalNet.Status.Ok;
                    }
                }

                return AnGdalNet.Status.Warning;
            }
            catch (Exception ex)
            {
                csError = "Error on get latitude and longitude by image: " + ex.Message;
                return AnGdalNet.Status.Warning;
            }
        }

        /// <summary>
        /// Unites regions into the first Region in the array that passes the optional layer filter.
        /// The other regions are merged into it, and everything commits in one transaction.
        /// </summary>
        public static void Union(ObjectId[] objIdArray, string csLayer2D = "")
        {
            // With fewer than two ids there is nothing to unite.
            if (objIdArray.Length < 2)
            {
                return;
            }

            Document cAcDoc = Application.DocumentManager.MdiActiveDocument;
            //开启锁文档,不能同时运行两个命令
            using (cAcDoc.LockDocument())
            {
                Database cDb = cAcDoc.Database;
                //开启事务处理
                using (Transaction cAcTr = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = cAcTr.GetObject(cDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    cAcTr.GetObject(blockTable![BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    Region? baseEnt = null;
                    foreach (var objId in objIdArray)
                    {
                        // Until a base is found, ids that are not regions or are on another layer
                        // are skipped.
                        if (baseEnt == null)
                        {
                            // Set the base Region
                            Region? ent = cAcTr.GetObject(objId, OpenMode.ForWrite) as Region;
                            if (ent == null || !string.IsNullOrEmpty(csLayer2D) && (ent).Layer != csLayer2D)
                            {
                                continue;
                            }
                            baseEnt = ent;
                        }

                        Region? continuation = cAcTr.GetObject(objId, OpenMode.ForWrite) as Region;
                        // On the iteration that picks the base, the same object comes back here
                        // and is skipped, so the base is never united with itself.
                        if (continuation == null || continuation.Equals(baseEnt))
                        {
                            continue;
                        }

                        if (!string.IsNullOrEmpty(csLayer2D) && (continuation).Layer != csLayer2D)
                        {
                            continue;
                        }

                        // Unite the region into the base region
                        baseEnt!.BooleanOperation(BooleanOperationType.BoolUnite, continuation);
                    }

                    cAcTr.Commit();
                }
            }
        }

        /// <summary>
        /// Flattens each point to Z = 0, keeping X, Y, the point count and the order.
        /// </summary>
        public static void ProjectPoint2D(List<Point3d> cPointsBorder, out List<Point3d> cPointsBorder2D)
        {
            cPointsBorder2D = new List<Point3d>();
            foreach (var cPoint in cPointsBorder)
            {
                cPointsBorder2D.Add(new Point3d(cPoint.X, cPoint.Y, 0));
            }
        }

        /// <summary>
        /// Lets the user pick one hatch and adds copies of its boundary curves to the current
        /// space, which may be paper space. The hatch itself is opened only for read and is not
        /// changed.
        /// </summary>
        public static void PickHatch()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Ask the user to select a Hatch
            var peOptions = new PromptEntityOptions("\nSelec Hatch: ");
            peOptions.SetRejectMessage("\nSelected object is not a Hatch.");
            // Passing true limits the pick to the Hatch class itself; derived classes are not
            // accepted.
            peOptions.AddAllowedClass(typeof(Hatch), true);

            var per = ed.GetEntity(peOptions);
            // Cancel, Escape or a rejected pick returns before the document is locked.
            if (per.Status != PromptStatus.OK)
            {
                return;
            }

            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Hatch? hatch = (Hatch?)tr.GetObject(per.ObjectId, OpenMode.ForRead);
                    BlockTableRecord? cAcSpace = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                    // GetHatchBoundary returns new, non-database curves, which is why each one is
                    // appended and registered with the transaction.
                    var curves = GetHatchBoundary(hatch);
                    foreach (var curve in curves)
                    {
                        curve.ColorIndex = 30; //Orange
                        cAcSpace!.AppendEntity(curve);
                        tr.AddNewlyCreatedDBObject(curve, true);
                    }

                    tr.Commit();

                }
            }
        }

        /// <summary>
        /// Each entity must already be in the database, because it is reopened by ObjectId. All
        /// boundary curves are added in one transaction, so an exception partway through commits
        /// none of them.
        /// </summary>
        public static void ProcessHatchArray(List<Entity> cHatchItems, Color? cColor = null)
        {
            if (cHatchItems.Count == 0)
            {
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach (var entity in cHatchItems)
                    {
                        Hatch? hatch = (Hatch?)tr.GetObject(entity.ObjectId, OpenMode.ForRead);
                        BlockTableRecord? cAcSpace = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                        var curves = GetHatchBoundary(hatch);
                        foreach (var curve in curves)
                        {
                            // Without a colour argument, each curve is set to ByLayer.
                            if (cColor != null)
                            {
                                curve.Color = cColor;
                            }
                            else
                            {
                                curve.Color = Color.FromColorIndex(ColorMethod.ByLayer, 0);
                            }
                            // Boundary curves go on the source hatch's layer, whatever layer is
                            // current.
                            curve.Layer = hatch!.Layer;
                            cAcSpace!.AppendEntity(curve);
                            tr.AddNewlyCreatedDBObject(curve, true);
                        }
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Rebuilds a hatch's loops as new curves. A polyline loop becomes one Polyline, and every
        /// edge of any other loop becomes its own Line, Arc, Ellipse or Spline.
        /// </summary>
        public static List<Curve> GetHatchBoundary(Entity cHatchEnt)
        {
            if ((cHatchEnt as Hatch) is not { } hatch)
            {
                // Invalid entity error
                throw new Autodesk.AutoCAD.Runtime.Exception((Autodesk.AutoCAD.Runtime.ErrorStatus)600, "Invalid entity");
            }

            int nLoopCnt = hatch.NumberOfLoops;
            // nLoopCnt is only the starting capacity; edge loops can add several curves each.
            List<Curve> lstBoundaries = new List<Curve>(nLoopCnt);
            for (int i = 0; i < nLoopCnt; ++i)
            {
                var loop = hatch.GetLoopAt(i);
                if (loop.IsPolyline)
                {
                    var bvc = loop.Polyline;
                    var poly = new Polyline(bvc.Count);
                    for (int j = 0; j < bvc.Count; ++j)
                    {
                        var bv = bvc[j];
                        poly.AddVertexAt(j, bv.Vertex, bv.Bulge, 0, 0);
                    }
                    // Polyline vertices are in the hatch's own coordinate system, so its elevation
                    // and normal are copied instead of applying a transform.
                    poly.Elevation = hatch.Elevation;
                    poly.Normal = hatch.Normal;
                    lstBoundaries.Add(poly);
                }
                else
                {
                    // Edge loops are built in 2D at Z = 0 and then moved into world space with the
                    // hatch plane's matrix.
                    var ocsTransform = Matrix3d.PlaneToWorld(hatch.GetPlane());
                    foreach (var curve in loop.Curves)
                    {
                        if (curve is LineSegment2d line2d)
                        {
                            var line = new Line(new Point3d(line2d.StartPoint.X, line2d.StartPoint.Y, 0),
                                new Point3d(line2d.EndPoint.X, line2d.EndPoint.Y, 0));
                            line.TransformBy(ocsTransform);
                            lstBoundaries.Add(line);
                        }
                        else if (curve is CircularArc2d arc2d)
                        {
                            // Arcs run counter-clockwise, so a clockwise edge has its angles
                            // negated and swapped. For example, start 0.5 and end 1.2 become -1.2
                            // to -0.5, each offset by the reference vector's angle.
                            var startAngle = arc2d.IsClockWise ? -arc2d.EndAngle : arc2d.StartAngle;
                            var endAngle = arc2d.IsClockWise ? -arc2d.StartAngle : arc2d.EndAngle;
                            var arc = new Arc(new Point3d(arc2d.Center.X, arc2d.Center.Y, 0),
                                arc2d.Radius,
                                arc2d.ReferenceVector.Angle + startAngle, arc2d.ReferenceVector.Angle + endAngle);
                            arc.TransformBy(ocsTransform);
                            lstBoundaries.Add(arc);
                        }
                        else if (curve is EllipticalArc2d ellipse2d)
                        {
                            // The major axis vector is multiplied by MajorRadius. Each end angle a
                            // becomes atan2(sin a times minor, cos a times major); with major 2
                            // and minor 1, a = pi/4 gives about 0.4636.
                            var radiusRatio = ellipse2d.MinorRadius / ellipse2d.MajorRadius;
                            var startAngle = ellipse2d.IsClockWise ? -ellipse2d.EndAngle : ellipse2d.StartAngle;
                            var endAngle = ellipse2d.IsClockWise ? -ellipse2d.StartAngle : ellipse2d.EndAngle;
                            var ellipse = new Ellipse(new Point3d(ellipse2d.Center.X, ellipse2d.Center.Y, 0),
                                Vector3d.ZAxis,
                                new Vector3d(ellipse2d.MajorAxis.X, ellipse2d.MajorAxis.Y, 0) * ellipse2d.MajorRadius,
                                radiusRatio, Math.Atan2(Math.Sin(startAngle) * ellipse2d.MinorRadius, Math.Cos(startAngle) * ellipse2d.MajorRadius),
                                Math.Atan2(Math.Sin(endAngle) * ellipse2d.MinorRadius, Math.Cos(endAngle) * ellipse2d.MajorRadius));
                            ellipse.TransformBy(ocsTransform);
                            lstBoundaries.Add(ellipse);
                        }
                        else if (curve is NurbCurve2d spline2d)
                        {
                            var controlPoints = new Point3dCollection();
                            for (int j = 0; j < spline2d.NumControlPoints; ++j)
                            {
                                var controlPoint = spline2d.GetControlPointAt(j);
                                controlPoints.Add(new Point3d(controlPoint.X, controlPoint.Y, 0));
                            }
                            var knots = new DoubleCollection();
                            for (int j = 0; j < spline2d.NumKnots; ++j)
                            {
                                knots.Add(spline2d.GetKnotAt(j));
                            }
                            var weights = new DoubleCollection();
                            for (int j = 0; j < spline2d.NumWeights; ++j)
                            {
                                weights.Add(spline2d.GetWeightAt(j));
                            }
                            // Copies the degree, control points, knots and weights, with periodic
                            // set to false and both tolerances set to 0. Edge types other than the
                            // four handled here are left out of the result.
                            var spline = new Spline(spline2d.Degree,
                                spline2d.IsRational, spline2d.IsClosed(), false, controlPoints, knots, weights, 0, 0);
                            spline.TransformBy(ocsTransform);
                            lstBoundaries.Add(spline);
                        }
                    }
                }
            }

            return lstBoundaries;
        }

        /// <summary>
        /// Returns false with cVal set to null when the key is absent from MainDic.
        /// </summary>
        public static bool GetDicObject(string str, out object cVal)
        {
            cVal = null;
            if (MainDic.TryGetValue(str, out object val))
            {
                cVal = val;
                return true;
            }

            return false;

        }

        /// <summary>
        /// Null or empty keys are ignored; an existing key is overwritten.
        /// </summary>
        public static void SetDicObject(string str, object cVal)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            MainDic[str] = cVal!;
        }

        public static bool GetDicString(string str, out string csVal)
        {
            csVal = "";
            if (MainDic.TryGetValue(str, out object val))
            {
                // Returns true whenever the key exists, even when the stored value is not a string
                // and csVal becomes null.
                csVal = val as string;
                return true;
            }

            return false;

        }

        public static void SetDicString(string str, string csVal)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            MainDic[str] = csVal;
        }

        public static bool GetDicDouble(string str, out double dVal)
        {
            dVal = 0;
            if (MainDic.TryGetValue(str, out object val))
            {
                // Unboxing needs a boxed double; a stored int or string throws
                // InvalidCastException here.
                dVal = (double)val;
                return true;
            }

            return false;

        }

        /// <summary>
        /// Null or empty keys are ignored; the value is boxed and replaces any existing entry for
        /// the key.
        /// </summary>
        public static void SetDicDouble(string str, double dVal)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            MainDic[str] = dVal;
        }
    }
}
