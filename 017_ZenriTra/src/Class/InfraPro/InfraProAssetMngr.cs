/*
 * Imports geotagged JPEG images from a folder as drawing points, then works out temperature
 * statistics for rectangular zones drawn over those points. ProcessFolder creates one point per
 * image on PointLayer, tags it with the image path as POINT_IMAGE XData, and stores the folder in
 * the drawing dictionary. GetZone lets the user drag a zone rectangle and tags it with a zone
 * number. DoProcessAllZone and DoProcessZone turn each image path into a sibling .tiff raster,
 * generating the rasters first if any are missing. They then read per-image statistics, label the
 * points, raise them to their temperature and record hotspot circles and a 3D temperature
 * polyline. DoProfile and the three browser methods only work on drawings where these earlier
 * steps have already left their XData, circles and dictionary entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZenriTra.Class.AcadUtility;
using AnGdalNet;
using ZenriTra.Class.AnpManagement;
using ZenriTra.JigClasses;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using DatabaseServices = Autodesk.AutoCAD.DatabaseServices;
using Window = System.Windows.Window;
using File = System.IO.File;
using Exception = System.Exception;

namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// All members are static, so Items, LastError and the layer names are shared by every caller
    /// in the process, and each method works on the active document through Program.AnpDocument or
    /// the document manager.
    /// </summary>
    public class InfraProAssetMngr
    {   
        /// <summary>
        /// Holds the exception message from the last failed browser, profile or zone-processing
        /// call. ProcessFolder writes its error to the command line instead, and GetZone discards
        /// its error.
        /// </summary>
        public static string LastError;
        /// <summary>
        /// ProcessFolder appends one node per geotagged image, and nothing in this class clears the
        /// list, so a second import keeps the nodes from the first.
        /// </summary>
        public static List<AnpInfraProNode> Items = new List<AnpInfraProNode>();
        /// <summary>
        /// Holds the image points created by ProcessFolder and also the hotspot circles drawn by
        /// zone processing. This is why DoPhotoBrowser filters this layer by CIRCLE while the other
        /// methods filter it by POINT.
        /// </summary>
        public static string PointLayer = "INFRA_POINTS";
        /// <summary>
        /// The zone-processing, profile and zone-browser methods all look for their zone polylines
        /// on this layer.
        /// </summary>
        public static string LayerZone = "ANP_ASSET_ZONE";
        /// <summary>
        /// Created with colour index 1 during zone processing; it receives the per-point
        /// temperature labels and the zone "Max T" label.
        /// </summary>
        public static string LayerMaxT = "ANP_MAX_T_ZONE";
        /// <summary>
        /// Receives the open 3D polylines whose vertex Z values are the per-image temperatures of a
        /// zone.
        /// </summary>
        public static string LayerMaxTPolyline = "ANP_MAX_T_POLY";
        /// <summary>
        /// Created with colour index 3; it receives the zone "Min T" label.
        /// </summary>
        public static string LayerMinT = "ANP_MIN_T_ZONE";

        /// <summary>
        /// Recursively lists *.jpg files, reads each one's EXIF position and draws a point for
        /// every image that has one. Images without readable GPS data are skipped without a
        /// message. Returns false and rolls back when anything throws, otherwise true.
        /// </summary>
        public static bool ProcessFolder(string csPath)
        {
            try
            {

                // The calls ending in Transaction below depend on this open transaction.
                // StopTransaction runs both after the loop and again in finally, so a successful
                // run calls it twice.
                AnpTransactionMng.StartTransaction();
                // A missing folder makes GetFiles throw; the catch then turns that into a rollback
                // and a false result.
                string[] files = Directory.GetFiles(csPath, "*.jpg", SearchOption.AllDirectories);
                // Stays false until the first image with usable EXIF coordinates, which alone
                // decides the UTM zone for the whole set.
                bool firstElem = false;
                int csUtmZone = 0;
                // Uses two main steps and one sub-step per file found, including files that later
                // turn out to have no GPS data.
                Program.AnpProgressBar = new AnpProgressBar(
                                                                    "InfraPro Asset",
                                                                    "Extract tempertature info",
                                                                    false,
                                                                    2,
                                                                    files.Length);
                Program.ProgressBarChanged("InfraPro Asset", false, 1);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.Show();
                //Crea i layer di punti
                ObjectId objectId;
                AnpLayerMng.CreateLayerTr(PointLayer, 2, out objectId);
                int nProg = 1;
                foreach (string csFile in files)
                {
                    Program.ProgressBarChanged2(string.Format(@"Load thermal images {0}/{1}", nProg, files.Length), false, files.Length);
                    Program.AnpProgressBar.SetProgressBarValue(nProg);
                    nProg++;
                    // Adds a fixed 100 ms per file, so a folder of 200 images spends 20 seconds
                    // here on top of the EXIF reads.
                    System.Threading.Thread.Sleep(100);
                    // Status.None marks a successful read; any other status skips the file with no
                    // point, no XData and no Items entry.
                    if (AnpPromptMng.ExifGetLatLong(csFile, out double csLat, out double csLong, out double csAlt, out string csCameraMode) == Status.None)
                    {
                        //Calculate zone and setup matrix transformation for all data set
                        if (!firstElem)
                        {
                            AnpPromptMng.UtmZoneGetbyLongitude(csLong, out csUtmZone);
                            AnGdalNet.AnGdalNet.SetVariablesEx();
                            // The WGS84-to-UTM transform is created once here, before the first
                            // node is converted, and is not recreated for later images.
                            AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, csUtmZone);
                            firstElem = true;
                            // Records the chosen zone in the drawing inside the open transaction.
                            AnpPromptMng.ZoneSaveTransaction(csUtmZone);
                        }
                        //Inserisce i dati
                        AnpInfraProNode csItem = new AnpInfraProNode
                        {
                            Lat = csLat,
                            Long = csLong,
                            Alt = csAlt,
                            Zone = csUtmZone
                        };
                        // SolveUtm is called before Position(), and Position() supplies the
                        // drawing coordinates of the new point.
                        csItem.SolveUtm();
                        AnpPromptMng.DrawPointTransaction(csItem.Position(), PointLayer, out ObjectId OutPointId);
                        // This XData links the point to the full image path. Every later method
                        // finds the thermal raster by swapping this path's extension to .tiff.
                        Program.AnpDocument.Database.SetXDataTransaction(OutPointId, "INFRAPRO_ASSET", "POINT_IMAGE", csFile);
                        Items.Add(csItem);

                    }
                }
                // Builds a model named after the point layer from the points just drawn.
                AnpModelMng.CreateModelTransaction("INFRA_POINTS", PointLayer);
                //Memorizza la cartella delle immagini
                AnpPromptMng.WriteToDbDictionaryTransaction("INFRAPRO_ASSET_IMPORTED_FOLDER", csPath);
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.ZoomExtents();
                // Refreshes the palette's model list so the new INFRA_POINTS model appears.
                Program.MainPalette.InitializeModelsNode();
            }
            catch (Exception ex)
            {
                // Undoes the points and XData already written; the finally block still runs
                // StopTransaction and closes the progress bar afterwards.
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
                // Closes the bar that was created near the start of the try block.
                Program.AnpProgressBar.Close();
            }

            return true;
        }

        /// <summary>
        /// Shows the hotspot images. It collects circles on PointLayer, reads their
        /// CIRCLE_MAX_T_IMAGE XData and opens the collected paths in a modal MainWindow. Returns
        /// false with a message when no path is found, or with LastError set when an exception
        /// occurs.
        /// </summary>
        public static bool DoPhotoBrowser()
        {
            try
            {
                List<string> photos = new List<string>();
                //Seleziona i punti
                if (!AnpPromptMng.GetEntitiesIdByType("CIRCLE", PointLayer, out ObjectId[] ids))
                {
                    // A failed selection becomes LastError through the catch below instead of
                    // reaching the caller.
                    throw new Exception("Error on Get Entities Zone");
                }

                //Return the images paths
                foreach (ObjectId id in ids)
                {
                    // Circles that lack this XData, such as circles drawn by other commands, are
                    // left out.
                    if (Program.AnpDocument.Database.GetXData(id, "INFRAPRO_ASSET", "CIRCLE_MAX_T_IMAGE", out string csImgPath))
                    {
                        photos.Add(csImgPath);
                    }
                }

                // With no tagged circles, typically before any zone has been processed, nothing is
                // shown and the call reports failure.
                if (photos.Count <= 0)
                {
                    AnpPromptMng.WriteMessage("No images founds");
                    return false;
                }

                // Images are added and the window updated before the modal ShowDialog, which
                // blocks until the user closes the window.
                MainWindow cWindow = new MainWindow();
                foreach (string myImage in photos)
                {
                    cWindow.Add(myImage);
                }
                cWindow.Update();
                // The handler is attached only after the images are added, just before ShowDialog.
                cWindow.OnCallback +=
                    new MyCallbackDelegate(CWindow_OnCallback);
                cWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }


            return true;


        }

        /// <summary>
        /// Writes any message raised by the image window to the process console; it does not change
        /// the drawing.
        /// </summary>
        private static void CWindow_OnCallback(string message)
        {
            Console.WriteLine(message);
        }
        /// <summary>
        /// Lets the user drag a rectangle with a jig and draws it as a closed polyline on the zone
        /// layer. It tags the polyline with the next free zone number and writes a "Zone:n" label
        /// under it. The number is returned through csRefCurZone and also stored in
        /// CurRectArray.CurZone. Returns false if the jig is cancelled or anything throws; errors
        /// are not recorded in LastError.
        /// </summary>
        internal static bool GetZone(IrRectArrayMngr CurRectArray, ref string csRefCurZone, ref string csZoneText)
        {
            try
            {
                Document curDoc =
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.
                        DocumentManager.MdiActiveDocument;
                List<Point3d> oldPnts = new List<Point3d>();

                // The lock keeps the drawing writable for the whole draw-and-tag sequence when the
                // call comes from a palette or other modeless context.
                using (DocumentLock docLock = curDoc.LockDocument())
                {
                    // A cancelled or failed jig ends the method before any layer, polyline or
                    // label is created.
                    if (!AnJigRectangle.JiggerRectangleDraw_Method()) return false;
                    Point3dCollection oLastPoints = AnJigRectangle.Vertexes();

                    // Copying the vertices into a list allows the indexed access to vertices 0, 1
                    // and 3 below, so the jig must return at least four vertices.
                    oldPnts = new List<Point3d>();
                    foreach (Point3d pt in oLastPoints) { oldPnts.Add(pt); }

                    //Disegno layer
                    ObjectId id;
                    // Makes sure the zone layer exists, with colour yellow, before the polyline is
                    // drawn on it.
                    AnpLayerMng.Create(CurRectArray.ZoneLayer, true, Color.FromColor(System.Drawing.Color.Yellow), false, out id);
                    // The free zone number is looked up under the "INFRAPRO_ASSET" application
                    // name, the same name used for the XData written next.
                    CurRectArray.GetFreeZone(out int nRetCurZone, "INFRAPRO_ASSET");
                    string zoneId = nRetCurZone.ToString();
                    AcadPolyline csPolyline = AnpPromptMng.DrawPolyline(oLastPoints, CurRectArray.ZoneLayer, true, 0);

                    // DoProcessAllZone only processes zone polylines that carry this ZoneName
                    // XData, so a zone drawn without it is skipped there.
                    Program.AnpDocument.Database.SetXData((csPolyline as IAcadPolyline).ObjectID,
                                                          "INFRAPRO_ASSET",
                                                          IrRectArrayMngr.ZoneName, zoneId);

                    //Calcolo della zona corrente e la disegno
                    csRefCurZone = zoneId;
                    // Puts the label 0.5 units below the fourth vertex. For a vertex at (10, 20,
                    // 0), the label point is (10, 19.5, 0).
                    Point3d csLabelPoint = new Point3d(oldPnts[3].X, oldPnts[3].Y - 0.5, oldPnts[3].Z);
                    // The text is 0.4 units high and rotated to the azimuth of the first edge,
                    // from vertex 0 to vertex 1, so it lines up with a rotated rectangle.
                    AnpPromptMng.DrawText("Zone:" + csRefCurZone, csLabelPoint, 0.4, AnpUtil.GetAzimut(oldPnts[0], oldPnts[1]),
                                                            CurRectArray.ZoneLayer);
                    //Memorizza la zona corrente
                    CurRectArray.CurZone = csRefCurZone;

                }
            }
            catch (Exception ex)
            {

                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows every .jpg under the stored import folder, including images that had no GPS data
        /// and so have no point. Returns false when the folder holds no images, or with LastError
        /// set when it cannot be read.
        /// </summary>
        internal static bool DoAllPhotoBrowser()
        {
            try
            {
                string csImportedFolder = string.Empty;
                // If the dictionary has no entry, the path stays empty and the GetFiles call below
                // throws, which ends in the catch.
                AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_IMPORTED_FOLDER", ref csImportedFolder);

                string[] files = Directory.GetFiles(csImportedFolder, "*.jpg", SearchOption.AllDirectories);
                if(files.Length == 0){
                    AnpPromptMng.WriteMessage("No images founds");
                    return false;
                }

                MainWindow cWindow = new MainWindow();
                foreach (string myImage in files)
                {
                    cWindow.Add(myImage);
                }
                cWindow.Update();
                cWindow.OnCallback +=
                    new MyCallbackDelegate(CWindow_OnCallback);
                cWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }


            return true;
        }

        /// <summary>
        /// Shows only the images whose points lie inside one zone. A single zone on LayerZone is
        /// used directly, while several zones make the user pick one. Returns true even when no
        /// point falls inside, in which case no window opens.
        /// </summary>
        internal static bool DoZonePhotoBrowser()
        {
            try
            {
                //Select Zone
                if (!AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", LayerZone, out ObjectId[] ids))
                {
                    throw new Exception("Error on Get Entities Zone");
                }
                else if (ids.Length == 0)
                {
                    // Zero zones is reported as an error instead of leaving the selection to the
                    // user.
                    throw new Exception("Error Zone found");
                }
                List<Point3d> cPoly = null;
                // With more than one zone, the picked entity supplies the outline; the selection
                // call is only given the polyline entity types.
                if (ids.Length > 1)
                {
                    if (AnpPromptMng.SelectEntity(out Entity currentEntity, "LWPOLYLINE,POLYLINE", "Select a zone", "") != 0)
                    {
                        throw new Exception("Error on select Entities Zone");
                    }
                    cPoly = AnpPolylineMng.GetPoints3DFromPolyline(currentEntity.ObjectId);
                }
                else
                {
                    if (!AnpPromptMng.GetEntityById(ids[0], out DBObject oldZone))
                    {
                        throw new Exception("Error on Get Entity Zone");
                    }
                    cPoly = AnpPolylineMng.GetPoints3DFromPolyline(oldZone.ObjectId);
                }

                //Lettura punti
                if (!AnpLayerMng.GetEntitiesArrayFromLayer(PointLayer, "POINT", out List<DBObject> dbObjsList))
                {
                    throw new Exception("Error on Get photo entities");
                }

                List<string> photos = new List<string>();

                foreach (var item in dbObjsList)
                {
                    // Z is dropped before the containment test because zone processing moves
                    // points to Z equal to their temperature, and the test must stay
                    // two-dimensional.
                    DBPoint dbPoint = (item as Autodesk.AutoCAD.DatabaseServices.DBPoint);
                    if (AnpUtil.PointInPolygonEx(new Point3d(dbPoint.Position.X, dbPoint.Position.Y, 0), cPoly))
                    {
                        // Points inside the zone whose image path is missing or empty add nothing.
                        Program.AnpDocument.Database.GetXData(((DBObject)dbPoint).ObjectId, "INFRAPRO_ASSET", "POINT_IMAGE", out string csImageProfile);
                        if (!string.IsNullOrEmpty(csImageProfile))
                        {
                            photos.Add(csImageProfile);
                        }
                    }
                }

                // When no point qualifies, the method skips the window and still falls through to
                // return true.
                if (photos.Count > 0)
                {
                    MainWindow cWindow = new MainWindow();
                    foreach (string myImage in photos)
                    {
                        cWindow.Add(myImage);
                    }
                    cWindow.Update();
                    cWindow.OnCallback +=
                        new MyCallbackDelegate(CWindow_OnCallback);
                    cWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }

            return true;

        }

        /// <summary>
        /// Processes every zone polyline on LayerZone. It first makes sure each image point has a
        /// .tiff raster, generating the rasters on a worker task if any are missing. Then, for each
        /// zone tagged with ZoneName XData, it reads raster statistics for the points inside and
        /// labels every such point. It also raises each of those points to Z equal to its value and
        /// draws a hotspot circle, Max/Min labels and a 3D polyline through the raised points.
        /// Returns false with LastError set on any exception.
        /// </summary>
        public static bool DoProcessAllZone()
        {
            try
            {
                #region ZoneLayer_Entity
                if (!AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", LayerZone, out ObjectId[] ids))
                {
                    throw new Exception("Error on Get Entities Zone");
                }
                //Lettura punti
                bool finish = AnpLayerMng.GetEntitiesArrayFromLayer(PointLayer, "POINT", out List<DBObject> dbObjsList);
                if (!finish)
                {
                    throw new Exception("Error on Get photo entities");
                }

                //Attiva la barra di avanzamento
                Program.AnpProgressBar = new AnpProgressBar("InfraPro Asset", "Extract tempertature info", false, 4, dbObjsList.Count);
                Program.ProgressBarChanged("InfraPro Asset", false, 1);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.Show();

                //Verifica di avercper tutti i punti i file corrispondenti alla lettura dei termici
                //Se non esistono i file termici Tiff li genera
                string csPath = string.Empty;
                // The conversion below receives this folder path, not the individual point paths.
                AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_IMPORTED_FOLDER", ref csPath);
                DJIElaboratorContext cContext = new DJIElaboratorContext();
                bool bFinish = false;
                //Se esistono tutti i file evita
                finish = ExistThermalFiles(dbObjsList);
                if (!finish)
                {
                    // The conversion runs on a worker thread, and the wait loop below ends once
                    // that worker completes, whether it succeeds or not.
                    Task.Run(() =>
                        {
                            try
                            {
                                AnpImageMng.CreateThermalTiffFile(csPath, cContext);
                            }
                            finally
                            {
                                bFinish = true;
                            }
                        }
                    );

                    //Monitoraggio del task
                    int i = 1;
                    // Advances the sub-bar once per second up to the point count, then switches to
                    // "Calculate hot spot" and keeps polling without a pause until the task ends.
                    // With 30 points and a 45-second conversion, it shows 30 one-second ticks and
                    // then polls for about 15 seconds.
                    while (!bFinish)
                    {
                        if (i > dbObjsList.Count)
                        {
                            Program.AnpProgressBar.SetProgressBarPrincValue(2);
                            Program.ProgressBarChanged2(string.Format(@"Calculate hot spot"), false, dbObjsList.Count);
                        }
                        else
                        {
                            Program.ProgressBarChanged2(string.Format(@"Extract tempertature info {0}/{1}", i, dbObjsList.Count), false, dbObjsList.Count);
                            Program.AnpProgressBar.SetProgressBarValue2(i);
                            i++;
                            System.Threading.Thread.Sleep(1000);

                        }
                    }
                }
                // 900 serves as a starting ceiling for the minimum. A zone whose points have no
                // rasters therefore ends up labelled "Max T: 0°C" and "Min T: 900°C", with its
                // circle at the origin.
                double csMaxT = 0;
                double csMinT = 900;
                AnpLayerMng.Create(LayerMaxT, 1, out ObjectId csMaxLayerId);
                AnpLayerMng.Create(LayerMinT, 3, out ObjectId csMinLayerId);
                AnpLayerMng.Create(LayerMaxTPolyline, 1, out ObjectId csMaxLayerPolyId);
                string csFileMaxT = string.Empty;
                Point3d csPosTemp = Point3d.Origin;
                Point3d csPosMaxT = Point3d.Origin;
                string csMaxImage = string.Empty;
                double csValue = 0;
                double csImageMinT = 0;
                double csMeanT = 0;
                double csStdDevT = 0;
                //Attiva i gdal
                AnGdalNet.AnGdalNet.SetVariablesEx();
                #endregion


                #region POLIGONO_PER_ZONA_1
                // nZone is incremented only for zones that pass the XData check below, so the
                // progress text counts processed zones.
                int nZone = 1;
                Program.ProgressBarChanged2($"Process Zone {nZone}/{ids.Length}", true, ids.Length);
                foreach (var csZone in ids)
                {
                    List<Point3d> cPolyMaxTemp = new List<Point3d>();
                    Program.AnpProgressBar.SetProgressBarPrincValue(3);
                    Program.ProgressBarChanged2($"Process Zone {nZone}/{ids.Length}", false, ids.Length);
                    Program.AnpProgressBar.SetProgressBarValue2(nZone);
                    System.Threading.Thread.Sleep(100);
                    //Reset del punto
                    csMaxT = 0;
                    csMinT = 900;
                    csPosMaxT = Point3d.Origin;
                    csMaxImage = string.Empty;
                    // Zones without ZoneName XData, or whose entity cannot be opened, are skipped
                    // without drawing anything.
                    if (Program.AnpDocument.Database.GetXData(csZone, "INFRAPRO_ASSET", IrRectArrayMngr.ZoneName, out string csZoneLabel)
                        && AnpPromptMng.GetEntityById(csZone, out DBObject oldZone))
                    {
                        List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolyline(oldZone as Polyline2d);
                        foreach (var item in dbObjsList)
                        {
                            DBPoint dbPoint = (item as Autodesk.AutoCAD.DatabaseServices.DBPoint);
                            csPosTemp = new Point3d(dbPoint.Position.X, dbPoint.Position.Y, 0);

                            // finish is reused here to mean "this point lies inside the current
                            // zone".
                            finish = AnpUtil.PointInPolygonEx(csPosTemp, cPoly);
                            Program.AnpDocument.Database.GetXData(((DBObject)dbPoint).ObjectId, "INFRAPRO_ASSET", "POINT_IMAGE", out string csImageProfile);
                            if (!string.IsNullOrEmpty(csImageProfile))
                            {
                                //Calcola il percorso del File Temperatura
                                csFileMaxT = Path.ChangeExtension(csImageProfile, "tiff");
                                if (File.Exists(csFileMaxT))
                                {
                                    // Statistics are read for every point whose .tiff exists, but
                                    // they only count when the point is inside the zone. csValue
                                    // is taken as the image's maximum and csImageMinT as its
                                    // minimum.
                                    AnGdalNet.AnGdalNet.GetStatisticsRaster(csFileMaxT, ref csImageMinT, ref csValue, ref csMeanT, ref csStdDevT);
                                    if (finish)
                                    {
                                        //Verifica il maggiore
                                        if (csMaxT < csValue)
                                        {
                                            csMaxT = csValue;
                                            csPosMaxT = new Point3d(csPosTemp.X, csPosTemp.Y, csPosTemp.Z);
                                            csMaxImage = csImageProfile;
                                        }
                                        //verifica del minore
                                        if (csMinT > csImageMinT) { csMinT = csImageMinT; }
                                        // Labels each point with its own image maximum rounded to
                                        // two decimals, offset by 0.03 in X and Y; a value of
                                        // 36.456 becomes "36.46°C".
                                        string csTempText = Math.Round(csValue, 2) + "°C";
                                        Point3d csPosMaxTText = new Point3d(csPosTemp.X + 0.03, csPosTemp.Y + 0.03, csPosTemp.Z);
                                        AnpPromptMng.DrawText(csTempText, csPosMaxTText, 0.15, LayerMaxT);
                                        //Save info CurPointMaxT
                                        Program.AnpDocument.Database.SetXData(((DBObject)item).ObjectId, "INFRAPRO_ASSET",
                                                                              "MAX_T_POINT_TEXT", csMaxT.ToString());
                                        Point3d cNewPointMaxT = new Point3d(dbPoint.Position.X, dbPoint.Position.Y, csValue);
                                        // Lifting the point to Z equal to its temperature gives
                                        // the 3D polyline its temperature values, and it is also
                                        // why containment tests elsewhere reset Z to 0.
                                        ChangePoint(((DBObject)item).ObjectId, cNewPointMaxT);
                                        // Vertices follow the order of the point list, not their
                                        // position along the zone.
                                        cPolyMaxTemp.Add(cNewPointMaxT);
                                    }
                                }
                            }
                        }

                        //Ricerca il massimo per la zona
                        AcadCircle csCircle = AnpPromptMng.DrawCircle(csPosMaxT, 0.5, PointLayer);
                        // The COM object id is converted into a managed ObjectId so that the
                        // managed XData writer can tag the circle.
                        ObjectId csCircleId = new ObjectId(new IntPtr((csCircle as IAcadCircle).ObjectID));
                        Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MAX_T_IMAGE", csMaxImage);
                        string csTextMaxT = "Max T: " + Math.Round(csMaxT, 2) + "°C";
                        // Max and Min labels sit 1.2 and 2 units below vertex 3, beneath the zone
                        // label that GetZone places 0.5 below. Like GetZone, this needs at least
                        // four outline vertices.
                        Point3d csMaxTPoint = new Point3d(cPoly[3].X, cPoly[3].Y - 1.2, cPoly[3].Z);
                        AnpPromptMng.DrawText(csTextMaxT, csMaxTPoint, 0.4, AnpUtil.GetAzimut(cPoly[0], cPoly[1]), LayerMaxT);
                        Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MAX_T", csMaxT.ToString());


                        string csTextMinT = "Min T: " + Math.Round(csMinT, 2) + "°C";
                        csMaxTPoint = new Point3d(cPoly[3].X, cPoly[3].Y - 2, cPoly[3].Z);
                        AnpPromptMng.DrawText(csTextMinT, csMaxTPoint, 0.4, AnpUtil.GetAzimut(cPoly[0], cPoly[1]), LayerMinT);
                        Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MIN_T", csMinT.ToString());


                        // The open 3D polyline's id is saved on the zone as text; DoProfile parses
                        // it back into an ObjectId to find this polyline.
                        Acad3DPolyline csPoly3d = AnpPromptMng.DrawPolyline3D(cPolyMaxTemp, LayerMaxTPolyline, false);
                        Program.AnpDocument.Database.SetXData(csZone, "INFRAPRO_ASSET", "ZONE_POLY3D_TEMP",
                                                              (csPoly3d as IAcad3DPolyline).ObjectID.ToString());
                        nZone++;
                    }
                }
                // The final step and the short pause let the bar show completion before the
                // finally block closes it.
                Program.AnpProgressBar.SetProgressBarPrincValue(4);
                System.Threading.Thread.Sleep(300);
                AnpPromptMng.SetFocusToActiveDocument();

                #endregion

            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            finally
            {
                Program.AnpProgressBar.Close();
            }


            return true;

        }

        /// <summary>
        /// Returns true when every point that has an image path also has a sibling .tiff. Points
        /// without a path are ignored, so an empty list also gives true. Any exception gives false,
        /// which makes the callers regenerate the rasters.
        /// </summary>
        private static bool ExistThermalFiles(List<DBObject> cObjsList)
        {
            try
            {
                string csImageProfile = string.Empty;
                //Lettura punti
                foreach (var item in cObjsList)
                {
                    DBPoint dbPoint = (item as DBPoint);
                    Program.AnpDocument.Database.GetXData(((DBObject)dbPoint).ObjectId, "INFRAPRO_ASSET", "POINT_IMAGE", out csImageProfile);
                    if (!string.IsNullOrEmpty(csImageProfile))
                    {
                        //Calcola il percorso del File Temperatura
                        string csFileMaxT = Path.ChangeExtension(csImageProfile, "tiff");
                        // Stops at the first missing raster, because a single gap is enough to
                        // trigger regeneration.
                        if (!File.Exists(csFileMaxT))
                        {
                            return false;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Change coordinates of a dbPoint
        /// </summary>
        /// <param name="pointId"></param>
        /// <param name="newCoordinates"></param>
        private static void ChangePoint(ObjectId pointId, Point3d newCoordinates)
        {
            // Opens its own lock and transaction for each point. The commit happens only when the
            // object opens as a DBPoint; otherwise the transaction is disposed without a commit
            // and the point is left unchanged.
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = acDoc.Database;
            using (acDoc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    DBPoint existingPoint = tr.GetObject(pointId, OpenMode.ForWrite) as DBPoint;
                    if (existingPoint != null)
                    {
                        // Modifica le coordinate del punto esistente a quelle desiderate
                        existingPoint.Position = newCoordinates;
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one temperature profile for each zone that carries a ZONE_POLY3D_TEMP id pointing
        /// to a Polyline3d. Zones are visited in reverse of the order in which they are returned.
        /// The user picks the insertion point for the first profile only. Returns false if that
        /// pick is cancelled or, with LastError set, if anything throws.
        /// </summary>
        internal static bool DoProfile()
        {
            try
            {
                //Select Zone
                if (!AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", LayerZone, out ObjectId[] ids))
                {
                    throw new Exception("Error on Get Entities Zone");
                }
                // Reversing the ids changes which zone is plotted first at the picked point and
                // which ones are stacked below it.
                List<ObjectId> cPlotIds = ids.Reverse().ToList();
                Point3d csInsertPoint = Point3d.Origin;
                int nItem = 0;
                foreach (ObjectId csZone in cPlotIds)
                {
                    string csZoneLabel = string.Empty;
                    Program.AnpDocument.Database.GetXData(csZone, "INFRAPRO_ASSET", IrRectArrayMngr.ZoneName, out csZoneLabel);
                    string csPolyZoneId = string.Empty;
                    Program.AnpDocument.Database.GetXData(csZone, "INFRAPRO_ASSET", "ZONE_POLY3D_TEMP", out csPolyZoneId);
                    // Zones that have not been processed yet carry no polyline id and are skipped
                    // without counting toward nItem.
                    if (!string.IsNullOrEmpty(csPolyZoneId))
                    {
                        // Turns the text written by zone processing back into a numeric handle to
                        // rebuild the ObjectId; text that is not a number throws and ends in the
                        // catch.
                        long key = Convert.ToInt64(csPolyZoneId);
                        ObjectId id = new ObjectId(new IntPtr(key));
                        if (AnpPromptMng.GetEntityById(id, out DBObject dbObject))
                        {
                            if (dbObject is Polyline3d)
                            {

                                // Only the first profile asks for a point. Each later one goes 100
                                // units lower, so a pick at (0, 500) puts the second profile at
                                // (0, 400, 0) and the third at (0, 300, 0).
                                if (nItem <= 0)
                                {
                                    if (AnpPromptMng.SelectPoint(out csInsertPoint, "\nSelect a point to plot") != 0)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    csInsertPoint = new Point3d(csInsertPoint.X, csInsertPoint.Y - 100, 0);
                                }

                                string csLinearName = "Zone " + csZoneLabel;
                                AnpProfile csProfile = new AnpProfile(csLinearName)
                                {
                                    Name = csLinearName,
                                    SectionsName = csLinearName,
                                    GroupName = csLinearName,
                                    Description = csLinearName,
                                    PlotPoint = csInsertPoint,
                                    PolylineId = dbObject.ObjectId,
                                };
                                // Written again for each zone, so after the loop the dictionary
                                // holds "Temperature" and the last plotted zone's name.
                                AnpPromptMng.WriteToDbDictionary("INFRAPRO_ASSET_LABEL_PROFILE", "Temperature");
                                AnpPromptMng.WriteToDbDictionary("INFRAPRO_ASSET_NAME_PROFILE", csLinearName);

                                AnpProfileFromFileDlg profileDlg = new AnpProfileFromFileDlg(csProfile, false, true)
                                {
                                    m_cProfile = csProfile
                                };
                                // nItem grows only after a profile is created, which keeps the
                                // point prompt tied to the first plotted zone.
                                profileDlg.CreateProfile(true, csInsertPoint, "", false);
                                nItem++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }


            return true;
        }

        /// <summary>
        /// Single-zone version of DoProcessAllZone. The zone is chosen as in DoZonePhotoBrowser, so
        /// no ZoneName XData is required, and the same raster check, labelling, point raising,
        /// hotspot circle and 3D polyline steps run for that zone only. Returns false with
        /// LastError set on any exception.
        /// </summary>
        internal static bool DoProcessZone()
        {
            try
            {
                #region ZoneLayer_Entity
                //Seleziona una zona presupponendo ce ne sia una sola
                if (!AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", LayerZone, out ObjectId[] ids))
                {
                    throw new Exception("Error on Get Entities Zone");
                }
                else if (ids.Length == 0)
                {
                    // Zero zones is treated as an error, the same way as in DoZonePhotoBrowser.
                    throw new Exception("Error Zone found");
                }
                ObjectId currentZone = ObjectId.Null;
                if (ids.Length > 1)
                {
                    if (AnpPromptMng.SelectEntity(out Entity currentEntity, "LWPOLYLINE,POLYLINE", "Select a zone", "") != 0)
                    {
                        throw new Exception("Error on select Entities Zone");
                    }

                    currentZone = currentEntity.ObjectId;
                }
                else
                {
                    if (!AnpPromptMng.GetEntityById(ids[0], out DBObject oldZone))
                    {
                        throw new Exception("Error on Get Entity Zone");
                    }
                    currentZone = oldZone.ObjectId;
                }

                // The outline is read from the chosen zone's ObjectId; this is the polygon every
                // point below is tested against.
                List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolyline(currentZone);

                //Lettura punti
                if (!AnpLayerMng.GetEntitiesArrayFromLayer(PointLayer, "POINT", out List<DBObject> dbObjsList))
                {
                    throw new Exception("Error on Get photo entities");
                }

                //Attiva la barra di avanzamento
                Program.AnpProgressBar = new AnpProgressBar("InfraPro Asset", "Extract tempertature info", false, 4, dbObjsList.Count);
                Program.ProgressBarChanged("InfraPro Asset", false, 1);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.Show();

                //Verifica di avercper tutti i punti i file corrispondenti alla lettura dei termici
                //Se non esistono i file termici Tiff li genera
                string csPath = string.Empty;
                AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_IMPORTED_FOLDER", ref csPath);
                DJIElaboratorContext cContext = new DJIElaboratorContext();
                bool bFinish = false;
                //Se esistono tutti i file evita
                if (!ExistThermalFiles(dbObjsList))
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            AnpImageMng.CreateThermalTiffFile(csPath, cContext);
                        }
                        finally
                        {
                            bFinish = true;
                        }
                    }
                    );

                    //Monitoraggio del task
                    int i = 1;
                    // Ticks once per second up to the point count, then keeps polling without a
                    // pause until the worker sets bFinish in its finally block.
                    while (!bFinish)
                    {
                        if (i > dbObjsList.Count)
                        {
                            Program.AnpProgressBar.SetProgressBarPrincValue(2);
                            Program.ProgressBarChanged2(string.Format(@"Calculate hot spot"), false, dbObjsList.Count);
                        }
                        else
                        {
                            Program.ProgressBarChanged2(string.Format(@"Extract tempertature info {0}/{1}", i, dbObjsList.Count), false, dbObjsList.Count);
                            Program.AnpProgressBar.SetProgressBarValue2(i);
                            i++;
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                // The same sentinels as the all-zone method apply: an empty zone gives a 0 maximum
                // and a 900 minimum.
                double csMaxT = 0;
                double csMinT = 900;
                AnpLayerMng.Create(LayerMaxT, 1, out ObjectId csMaxLayerId);
                AnpLayerMng.Create(LayerMinT, 3, out ObjectId csMinLayerId);
                AnpLayerMng.Create(LayerMaxTPolyline, 1, out ObjectId csMaxLayerPolyId);
                string csFileMaxT = string.Empty;
                Point3d csPosTemp = Point3d.Origin;
                Point3d csPosMaxT = Point3d.Origin;
                string csMaxImage = string.Empty;
                double csValue = 0;
                double csImageMinT = 0;
                double csMeanT = 0;
                double csStdDevT = 0;
                //Attiva i gdal
                AnGdalNet.AnGdalNet.SetVariablesEx();
                #endregion


                #region POLIGONO_PER_ZONA_1
                List<Point3d> cPolyMaxTemp = new List<Point3d>();
                Program.ProgressBarChanged2("Process Zone", true, 1);
                // The foreach casts each DBObject to DBPoint, so a non-point object in the list
                // throws and ends in the catch.
                foreach (DBPoint item in dbObjsList)
                {
                    // Calcola il punto  
                    csPosTemp = new Point3d(item.Position.X, item.Position.Y, 0);
                    // Unlike the all-zone method, the containment test comes first here, so
                    // rasters are read only for points inside the zone.
                    if (AnpUtil.PointInPolygonEx(csPosTemp, cPoly))
                    {
                        Program.AnpDocument.Database.GetXData(((DBObject)item).ObjectId, "INFRAPRO_ASSET", "POINT_IMAGE", out string csImageProfile);
                        if (!string.IsNullOrEmpty(csImageProfile))
                        {
                            //Calcola il percorso del File Temperatura
                            csFileMaxT = Path.ChangeExtension(csImageProfile, "tiff");
                            if (File.Exists(csFileMaxT))
                            {
                                AnGdalNet.AnGdalNet.GetStatisticsRaster(csFileMaxT, ref csImageMinT, ref csValue, ref csMeanT, ref csStdDevT);
                                //Verifica il maggiore
                                if (csMaxT < csValue)
                                {
                                    csMaxT = csValue;
                                    csPosMaxT = new Point3d(csPosTemp.X, csPosTemp.Y, csPosTemp.Z);
                                    csMaxImage = csImageProfile;
                                }
                                //verifica del minore
                                if (csMinT > csImageMinT) { csMinT = csImageMinT; }
                                string csTempText = Math.Round(csValue, 2) + "°C";
                                Point3d csPosMaxTText = new Point3d(csPosTemp.X + 0.03, csPosTemp.Y + 0.03, csPosTemp.Z);
                                AnpPromptMng.DrawText(csTempText, csPosMaxTText, 0.15, LayerMaxT);
                                //Save info CurPointMaxT
                                Program.AnpDocument.Database.SetXData(((DBObject)item).ObjectId, "INFRAPRO_ASSET",
                                                                        "MAX_T_POINT_TEXT", csMaxT.ToString());

                                Point3d cNewPointMaxT = new Point3d(item.Position.X, item.Position.Y, csValue);
                                // Raising the point to its temperature as Z makes cPolyMaxTemp a
                                // temperature profile.
                                ChangePoint(((DBObject)item).ObjectId, cNewPointMaxT);
                                cPolyMaxTemp.Add(cNewPointMaxT);
                            }
                        }

                    }
                }

                //Ricerca il massimo per la zona
                AcadCircle csCircle = AnpPromptMng.DrawCircle(csPosMaxT, 0.5, PointLayer);
                ObjectId csCircleId = new ObjectId(new IntPtr((csCircle as IAcadCircle).ObjectID));
                Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MAX_T_IMAGE", csMaxImage);
                string csTextMaxT = "Max T: " + Math.Round(csMaxT, 2) + "°C";
                // Needs at least four outline vertices, since labels are placed below vertex 3 and
                // rotated along the edge from vertex 0 to vertex 1.
                Point3d csMaxTPoint = new Point3d(cPoly[3].X, cPoly[3].Y - 1.2, cPoly[3].Z);
                AnpPromptMng.DrawText(csTextMaxT, csMaxTPoint, 0.4, AnpUtil.GetAzimut(cPoly[0], cPoly[1]), LayerMaxT);
                Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MAX_T", csMaxT.ToString());


                string csTextMinT = "Min T: " + Math.Round(csMinT, 2) + "°C";
                csMaxTPoint = new Point3d(cPoly[3].X, cPoly[3].Y - 2, cPoly[3].Z);
                AnpPromptMng.DrawText(csTextMinT, csMaxTPoint, 0.4, AnpUtil.GetAzimut(cPoly[0], cPoly[1]), LayerMinT);
                Program.AnpDocument.Database.SetXData(csCircleId, "INFRAPRO_ASSET", "CIRCLE_MIN_T", csMinT.ToString());


                Acad3DPolyline csPoly3d = AnpPromptMng.DrawPolyline3D(cPolyMaxTemp, LayerMaxTPolyline, false);
                // The id is written on the zone that was processed, possibly the user-picked one,
                // so DoProfile can find this zone's polyline later.
                Program.AnpDocument.Database.SetXData(currentZone, "INFRAPRO_ASSET", "ZONE_POLY3D_TEMP",
                csPoly3d.ObjectID.ToString());

                // Marks the last main step and pauses briefly before the finally block closes the
                // bar.
                Program.AnpProgressBar.SetProgressBarPrincValue(4);
                System.Threading.Thread.Sleep(500);
                AnpPromptMng.SetFocusToActiveDocument();
                #endregion
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            finally
            {
                Program.AnpProgressBar.Close();
            }


            return true;
        }
    }
}
