/*
 * Turns triangle meshes stored in the drawing into work for a native triangulation library, then
 * draws what it returns. Most operations follow the same path. They resolve an AnpSurface's model
 * by its handle and write every 3D face as three "X Y Z" lines to a temp file. They then load that
 * file into a native mesh handle, run a native step such as constraining, smoothing, contouring,
 * hole cutting or draping, and bring the result back as an OBJ file, polylines, text or points.
 * Rebuilding a surface calls SurfaceDelete before the new mesh is loaded. The static gFadeItem
 * handle and the SurfaceSolverEnable flag hold a mesh between InitFadeFromModel and CheckPoint,
 * and LastError carries failure text out of several helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ZenriTra.Class;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.PlottingServices;
using static Fade25DNet.Fade25DNet;
using Fade25DNet;
using Microsoft.Win32;
using Autodesk.AutoCAD.Interop;
using System.Xml.Linq;
using System.Diagnostics;
using System.Globalization;
namespace ZenriTra.SurfaceMngr
{
    /// <summary>
    /// Static surface operations. Failures are mostly caught and reported through AnpPromptMng or
    /// LastError, and the method then returns false or 0 rather than throwing; SurfaceDelete is the
    /// exception and rethrows.
    /// </summary>
    public class AnpSurfaceMngr
    {
        /// <summary>
        /// Native mesh handle shared between calls: InitFadeFromModel sets it and CheckPoint reads
        /// it. It stays Zero until a load succeeds, and StopFadeFromModel does not reset it.
        /// </summary>
        internal static UIntPtr gFadeItem = UIntPtr.Zero;
        /// <summary>
        /// Set to true only after InitFadeFromModel loads a mesh, and back to false by
        /// StopFadeFromModel; nothing in this class reads it.
        /// </summary>
        internal static bool SurfaceSolverEnable = false;

        /// <summary>
        /// Starts the native service with two file paths; pair it with Done. A non-zero result code
        /// is only printed, so callers are not told that initialisation failed.
        /// </summary>
        public static void Init(string csFileA, string csFileB)
        {
            try
            {
                // Zero is the only result treated as success; any other code is shown to the user
                // as a number.
                int nResult = SrvInit2(csFileA, csFileB);
                if (nResult != 0)
                {
                    AnpPromptMng.WriteMessage("Error on init " + nResult);
                }
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
            }
        }
        /// <summary>
        /// Returns the number of 3D faces in the surface's model, or 0 when the handle is 0, the
        /// model is not found or an exception occurs. A 0 result therefore cannot tell an empty
        /// surface apart from a failure.
        /// </summary>
        public static int FaceCounts(AnpSurface cSurface)
        {
            try
            {
                // A handle of 0 means the surface has no linked model, so it is checked before the
                // lookup.
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return 0;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return 0;
                }
                // Each AnpEntity in the list stands for one triangle, so the count is the triangle
                // count.
                AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                return cFacesList.Count;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return 0;
            }
        }
        /// <summary>
        /// Rebuilds a surface's mesh with the polylines of its own model as constraints. Faces are
        /// written out and loaded natively, and each polyline is applied as a constraint. The mesh
        /// is saved to OBJ, the old surface content is cleared with SurfaceDelete(…, false) and the
        /// OBJ is loaded back onto the same layer name. Returns false with a message on any
        /// failure.
        /// </summary>
        public static bool SurfaceReshape(AnpSurface cSurface)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }
                // A new path in the temp folder with an .xyz extension to hold the exported
                // triangles.
                string csFile = Path.GetTempFileName() + ".xyz";

                StreamWriter sw = new StreamWriter(csFile);
                // Each face must carry at least three points; only Points[0..2] are written, so
                // the file is a flat list where every three lines form one triangle.
                AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                if (cFacesList.Count == 0)
                {
                    AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModel.Name);
                    return false;
                }
                foreach (AnpEntity cEnt in cFacesList)
                {
                    sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                    sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                    sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                }
                // The writer must be closed before FadeLoadTriangle reads the file, otherwise
                // buffered lines would not be on disk yet.
                sw.Close();
                // A Zero handle is treated as a failed load and turned into an exception so the
                // catch reports it.
                UIntPtr pFadeItem = FadeLoadTriangle(csFile);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                // Both lightweight and old-style polylines of the model are collected as
                // constraint lines.
                AnpModelMng.GetEntsFromModel(cModel, "LWPOLYLINE,POLYLINE", out List<DBObject> cPloyLinesList3d);
                int nCtl = 1;
                foreach (DBObject cDBObj in cPloyLinesList3d)
                {
                    // Each polyline is sent as a separate constraint: the begin call starts a new
                    // vertex list, every vertex is added in drawing order, and the process call
                    // applies it to the loaded mesh.
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolyline(cDBObj.ObjectId);
                    FadeConstraintBegin();
                    for (int z = 0; z < cPoint3dI.Count(); z++)
                    {
                        Point3d cPoint3d = cPoint3dI[z];
                        FadeConstraintAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                    }
                    FadeConstraintProcess(pFadeItem, null);nCtl++;
                }
                // The constrained mesh is written to a second temp file in OBJ form so
                // AnpObjManager can read it back.
                string sFile = Path.GetTempFileName() + ".obj";
                FadeSaveObj(pFadeItem, sFile);
                // The layer name and colour are read before SurfaceDelete runs, so the rebuilt
                // layer gets the same name and colour index.
                string sLay = cSurface.LayerName;
                Color cColor = AnpLayerMng.GetColor(sLay);
                // Passing false clears the surface's groups and layer content and removes its
                // contour layers, but keeps the main layer and the surface block.
                SurfaceDelete(cSurface, false);

                // The layer is created again with the saved colour index so the OBJ has a layer to
                // load into even if it is missing.
                AnpLayerMng.CreateLayer(sLay, cColor.ColorIndex, out ObjectId ol);
                // The model is looked up again through the document database after the delete step
                // rather than reusing cModel.
                if (!Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out AnpModel cNewModel))
                {
                    throw new Exception("Error retrieving Model");
                }
                cNewModel.AddLayer(sLay);
                // The OBJ is loaded at scale 1 with no offset, so the vertex coordinates come back
                // exactly as the native library wrote them.
                if (AnpObjManager.LoadObj(sFile, false, 1, Point3d.Origin, out string result, sLay) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                AnpPromptMng.Regen();
                return true;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Smooths a surface's mesh natively and replaces it on the same layer. nSmooth and algo
        /// are passed straight to FadeSmooth; their ranges are not checked here. The
        /// delete-and-reload part sits inside one undo mark, so a single undo restores the earlier
        /// surface.
        /// </summary>
        public static bool SurfaceSmooth(AnpSurface cSurface, int nSmooth, int algo = 0)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }
                string csFile = Path.GetTempFileName() + ".xyz";

                StreamWriter sw = new StreamWriter(csFile);
                AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                if (cFacesList.Count == 0)
                {
                    AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModel.Name);
                    return false;
                }
                foreach (AnpEntity cEnt in cFacesList)
                {
                    // The centroid of each triangle is computed here but is not written to the
                    // file.
                    Point3d cP = AnpUtil.GetBaricentro(cEnt.Points[0], cEnt.Points[1], cEnt.Points[2]);
                    sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                    sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                    sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                }
                sw.Close();
                UIntPtr pFadeItem = FadeLoadTriangle(csFile);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                // Smoothing works on the loaded handle in place, and the smoothed mesh is then
                // written out as OBJ.
                FadeSmooth(pFadeItem, nSmooth, algo);
                string sFile = Path.GetTempFileName() + ".obj";
                FadeSaveObj(pFadeItem, sFile);
                string sLay = cSurface.LayerName;
                Color cColor = AnpLayerMng.GetColor(sLay);

                // The undo mark begins just before SurfaceDelete, so the removal and the new mesh
                // form one undo step.
                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

                SurfaceDelete(cSurface, false);
                AnpLayerMng.CreateLayer(sLay, cColor.ColorIndex, out ObjectId ol);
                if (!Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out AnpModel cNewModel))
                {
                    throw new Exception("Error retrieving Model");
                }
                cNewModel.AddLayer(sLay);

                // The offset passed to LoadObj is the origin, so the smoothed mesh is placed in
                // the original coordinates.
                Point3d cPTotalOffSet = Point3d.Origin;
                if (AnpObjManager.LoadObj(sFile, false, 1, cPTotalOffSet, out string result, sLay) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                AnpPromptMng.Regen();

                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                return true;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }

        }
        private static void DoCallBack(double percentage)
        {
        }
        /// <summary>
        /// Loads a model's mesh into the shared handle gFadeItem so CheckPoint can query heights
        /// without reloading. Returns false on any failure and prints no message; in that case
        /// SurfaceSolverEnable keeps its previous value.
        /// </summary>
        public static bool InitFadeFromModel(AnpModel cModel)
        {
            try
            {
                string csFile = Path.GetTempFileName() + ".xyz";
                // WriteFaceToFile produces the triangle file; a false result is turned into an
                // exception and then into a false return.
                if (!AnpModelMng.WriteFaceToFile(csFile, cModel, false))
                {
                    throw new Exception("Failed write mesh");
                }

                // The shared handle is overwritten with no release of any mesh it held before.
                gFadeItem = FadeLoadTriangle(csFile);

                if (gFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                // The flag is raised only after the handle is checked as non-Zero.
                SurfaceSolverEnable = true;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Queries the mesh held in gFadeItem at the X and Y of cPoint, so InitFadeFromModel must
        /// have succeeded first. All three coordinates are passed by reference. dZ starts as the
        /// input Z and holds whatever the native call leaves in it. Returns true only when the
        /// native call returns 0.
        /// </summary>
        public static bool CheckPoint(Point3d cPoint, out double dZ)
        {
            double dX = cPoint.X;
            double dY = cPoint.Y;
            dZ = cPoint.Z;
            if (FadeCheckPoint(gFadeItem, ref dX, ref dY, ref dZ) == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Draws contour lines of a surface inside one transaction and one undo mark. The native
        /// library writes the contours to a text file, which is then parsed. Lines marked as master
        /// (FOND) go to the _FOND layer and may get level labels; the others go to _INT. On failure
        /// the transaction is rolled back, and it is always stopped in finally.
        /// </summary>
        public static bool SurfaceContour(AnpSurface cSurface, AnpSurfaceCtx cSrfCtx)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }

                // The mesh is written and loaded fresh for each call, so this does not depend on
                // the shared gFadeItem.
                string csFile = Path.GetTempFileName() + ".xyz";
                if (!AnpModelMng.WriteFaceToFile(csFile, cModel, false))
                {
                    throw new Exception("Failed write mesh");
                }
                UIntPtr pFadeItem = FadeLoadTriangle(csFile);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }

                string csContourFile = Path.GetTempFileName();
                // Start, End, Interval and Internal from the context are passed as given; the
                // output file is then read line by line.
                FadeIsoContour(pFadeItem, csContourFile, cSrfCtx.Start, cSrfCtx.End, cSrfCtx.Interval, cSrfCtx.Internal);
                // The transaction is opened before the undo mark and the layers, so the catch can
                // roll back everything that was added.
                AnpTransactionMng.StartTransaction();
                List<Entity> cContourList = new List<Entity>();
                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

                // Three layers are made from the LayerContour base name: master contours,
                // intermediate contours and master labels, each with its own colour from the
                // context.
                AnpLayerMng.CreateLayer(cSrfCtx.LayerContour + "_FOND", cSrfCtx.ColorFond, out ObjectId objectId, true);
                AnpLayerMng.CreateLayer(cSrfCtx.LayerContour + "_INT", cSrfCtx.ColorInt, out objectId, true);
                AnpLayerMng.CreateLayer(cSrfCtx.LayerContour + "_FOND_TEXT", cSrfCtx.ColorText, out objectId, true);
                using (FileStream fs = File.OpenRead(csContourFile))
                using (StreamReader sr = new StreamReader(fs))
                {

                    string line;
                    string sLayer;
                    // Each outer line is a level header: token 0 is "*MNI" for a master level,
                    // token 1 is how many polylines follow and token 2 is the level. For example
                    // "*MNI 2 100" means two master polylines at level 100.
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] cLines = line.Split(' ');
                        bool bIsFond = false;
                        if (cLines[0] == "*MNI")
                        {
                            sLayer = cSrfCtx.LayerContour + "_FOND";
                            bIsFond = true;
                        }
                        else
                        {
                            sLayer = cSrfCtx.LayerContour + "_INT";
                        }
                        int nCountLines = Convert.ToInt32(cLines[1]);
                        double dZ = Convert.ToDouble(cLines[2]);
                        // With UseZ set, every contour is drawn at the fixed context Z and
                        // labelled with it, in place of the level read from the file.
                        if(cSrfCtx.UseZ)
                        {
                            dZ = cSrfCtx.Z;
                        }
                        for (int i = 0; i < nCountLines; i++)
                        {
                            // Each polyline starts with its own header line, where token 1 is the
                            // point count. That many "x y" lines follow, so the reads must stay in
                            // step with the counts or later lines are read as the wrong kind.
                            line = sr.ReadLine();
                            int curveNr = Convert.ToInt32(line.Split(' ')[1]);
                            Point3dCollection points3dC = new Point3dCollection();

                            for (int z = 0; z < curveNr; z++)
                            {
                                line = sr.ReadLine();
                                string[] arr = line.Split(' ');
                                double x = Convert.ToDouble(arr[0]);
                                double y = Convert.ToDouble(arr[1]);
                                // The file gives only X and Y; Z is taken from the level, or from
                                // the context Z when UseZ is set.
                                Point3d p3d = new Point3d(x, y, dZ);
                                points3dC.Add(p3d);
                            }
                            // The points are turned into one polyline entity on the chosen layer;
                            // the number 5 is passed to SpPolyline as given.
                            Entity cEspPoly = AnpPolylineMng.SpPolyline(points3dC,sLayer, 5);
                            // Labels are added only to master contours and only when TextPrint is
                            // set; each gets one label at the first point with no rotation.
                            if (bIsFond && cSrfCtx.TextPrint)
                            {
                                double alpha = 0;
                                // The format string is built from TextDecimal: with TextDecimal 2
                                // it becomes "{0:N2}", so level 1234.5 prints as "1,234.50" under
                                // an English culture.
                                Entity cText = AnpPromptMng.AddText(string.Format("{0:N" + cSrfCtx.TextDecimal.ToString() + "}", dZ), points3dC[0], cSrfCtx.TextHeight, alpha, cSrfCtx.LayerContour + "_FOND_TEXT");
                                cContourList.Add(cText);
                            }
                            cContourList.Add(cEspPoly);
                        }
                    }
                }
                // All collected polylines and texts are added to the drawing together when the
                // transaction is published.
                AnpTransactionMng.PublishTransaction(cContourList);
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                return true;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                AnpTransactionMng.RollbackTransaction();
                return false;
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
            }
        }
        /// <summary>
        /// Contours a surface the way SurfaceContour does but draws through the transaction-based
        /// helpers and returns the ids of all created objects in cEnts. It opens no transaction of
        /// its own and reads AnpTransactionMng.m_ta directly, so a transaction must already be
        /// open. Master or intermediate is decided from the level, not from the file's header tag.
        /// </summary>
        public static bool SurfaceContourEx(AnpSurface cSurface, AnpSurfaceCtx cSrfCtx, out List<ObjectId> cEnts)
        {
            // cEnts is created before the try, so callers get an empty list rather than null on
            // early return or failure.
            cEnts = new List<ObjectId>();
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                // The Tr variants of the lookup and the face writer are used here, in line with
                // running inside the caller's transaction.
                if (!AnpModelMng.GetModelByHandleTr(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }

                string csFile = Path.GetTempFileName() + ".xyz";
                if (!AnpModelMng.WriteFaceToFileTr(csFile, cModel, false))
                {
                    throw new Exception("Failed write mesh");
                }
                UIntPtr pFadeItem = FadeLoadTriangle(csFile);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                
                // The raw contour file has the same layout as in SurfaceContour: level headers,
                // then per-polyline point-count lines, then "x y" lines.
                string csContourFile = Path.GetTempFileName();
                FadeIsoContour(pFadeItem, csContourFile, cSrfCtx.Start, cSrfCtx.End, cSrfCtx.Interval, cSrfCtx.Internal);
                                
                using (FileStream fs = File.OpenRead(csContourFile))
                using (StreamReader sr = new StreamReader(fs))
                {

                    string line;
                    string sLayer;
                    
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] cLines = line.Split(' ');
                        bool bIsFond = false;
                        int nCountLines = Convert.ToInt32(cLines[1]);

                        // The header tag in token 0 is ignored; a level counts as master when it
                        // is an exact multiple of Internal. With Internal 5, level 10 gives 10 % 5
                        // = 0 and is master, while 12.5 gives 2.5 and is intermediate.
                        double dZ = Convert.ToDouble(cLines[2]);                       
                        if(dZ % cSrfCtx.Internal == 0)
                        {
                            sLayer = cSrfCtx.LyrFondName;
                            bIsFond = true;
                        }
                        else
                        {
                            sLayer = cSrfCtx.LyrIntName;
                            bIsFond = false;
                        }
                        // dZRef keeps the level used for the label text, separate from dZ, which
                        // sets the drawn elevation.
                        double dZRef = Convert.ToDouble(cLines[2]);
                        if (cSrfCtx.UseZ)
                        {                            
                            dZ = cSrfCtx.Z;
                            dZRef = cSrfCtx.Z;
                        }
                        // When the surface is set to 2D curves, geometry is flattened to
                        // Curve2DLevel, but the label still shows dZRef, so a contour drawn at 0
                        // can still read "100.00".
                        if(cSurface.Curve2D)
                        {
                            dZ = cSurface.Curve2DLevel;
                        }
                        for (int i = 0; i < nCountLines; i++)
                        {
                            line = sr.ReadLine();
                            int curveNr = Convert.ToInt32(line.Split(' ')[1]);
                            List<Point3d> points3dC = new List<Point3d>();

                            for (int z = 0; z < curveNr; z++)
                            {
                                line = sr.ReadLine();
                                string[] arr = line.Split(' ');
                                double x = Convert.ToDouble(arr[0]);
                                double y = Convert.ToDouble(arr[1]);
                                Point3d p3d = new Point3d(x, y, dZ);
                                points3dC.Add(p3d);
                            }
                            // PointCollectionIsClosed decides whether the 3D polyline is drawn
                            // closed and whether an end label is needed later.
                            bool bClose = false;
                            if (AnpTerrainMng.PointCollectionIsClosed(points3dC))
                            {
                                bClose = true;
                            }
                            List<Point3d> pts = points3dC;
                            AnpPromptMng.DrawPolyline3DExTr(pts, bClose, sLayer, out ObjectId objectId);
                            // Every vertex of the contour is also drawn as a point on
                            // LyrPointExtracted when that layer name is set.
                            if (cSrfCtx.LyrPointExtracted != null)
                                AnpPromptMng.DrawPointsTransaction(pts, cSrfCtx.LyrPointExtracted);
                            if (bIsFond && cSrfCtx.TextPrint)
                            {
                                // Labels need at least three points; shorter master contours are
                                // drawn without text.
                                if (pts.Count >= 3)
                                {                                   
                                    string sText = string.Format("{0:N" + cSrfCtx.TextDecimal.ToString() + "}", dZRef);
                                    // The first label is rotated along the first segment. The
                                    // azimuths of both directions are compared; when the forward
                                    // one is the larger and is below 5, the reverse azimuth is
                                    // used instead, exactly as coded.
                                    double alpha = AnpUtil.GetAzimut(pts[0], pts[1]);
                                    double alpha2 = AnpUtil.GetAzimut(pts[1], pts[0]);
                                    if(alpha > alpha2 && alpha < 5)
                                    {
                                        alpha = alpha2;
                                    }
                                    AnpPromptMng.DrawTextExTransaction(sText, pts[0], cSrfCtx.TextHeight, alpha, cSrfCtx.LyrFondTextName, out ObjectId cText0);
                                    cEnts.Add(cText0);
                                    // Extra labels are spread along the line only when
                                    // IsExtremeText is false; otherwise only the start and end
                                    // labels are drawn.
                                    if (!cSrfCtx.IsExtremeText)
                                    {
                                        try
                                        {
                                            double dIntText = cSrfCtx.IntDistanceText;
                                            // angle1 holds a distance along the polyline, not an
                                            // angle; the first extra label sits at one
                                            // IntDistanceText from the start.
                                            double angle1 = cSrfCtx.IntDistanceText;
                                            
                                            // The polyline just drawn is read back through the
                                            // shared transaction to measure it and get points at
                                            // given distances.
                                            if (!(AnpTransactionMng.m_ta.GetObject(objectId, OpenMode.ForRead) is Polyline3d cPoly3d))
                                            {
                                                throw new Exception("Error get isocontour");
                                            }
                                            double di = GetPolyline3DLength(cPoly3d);
                                            // nRep is the whole number of intervals in the length.
                                            // With length 100 and interval 30, nRep is 3: labels
                                            // go at 30 and 60, and the third pass skips because
                                            // the next distance, 120, is past 100.
                                            int nRep = (int)(di / dIntText);
                                            for (int di2 = 0; di2 < nRep; di2++)
                                            {
                                                Point3d cPDist = cPoly3d.GetPointAtDist(angle1);
                                                angle1 += dIntText;
                                                if (angle1 >= di) continue;
                                                // Labels along the line are drawn with rotation 0,
                                                // unlike the start and end labels.
                                                alpha = 0;
                                                AnpPromptMng.DrawTextExTransaction(sText, cPDist, cSrfCtx.TextHeight, alpha, cSrfCtx.LyrFondTextName, out ObjectId cText);
                                                cEnts.Add(cText);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                        }
                                    }
                                    // Open contours also get a label at the last point, unless its
                                    // two ends lie within 0.01 of each other.
                                    if (bClose == false)
                                    {
                                        if (Math.Abs(pts[0].DistanceTo(pts[^1])) >= 0.01)
                                        {
                                            // The end label uses the azimuth of the last segment
                                            // with the same swap rule as the start label.
                                            alpha = AnpUtil.GetAzimut(pts[^2], pts[^1]);
                                             alpha2 = AnpUtil.GetAzimut(pts[^1], pts[^2]);
                                            if (alpha > alpha2 && alpha < 5)
                                            {
                                                alpha = alpha2;
                                            }
                                            AnpPromptMng.DrawTextExTransaction(sText, pts[^1], cSrfCtx.TextHeight, alpha, cSrfCtx.LyrFondTextName, out ObjectId cText);
                                            cEnts.Add(cText);
                                        }
                                    }
                                }
                            }
                            // The polyline id is added after its labels, so cEnts holds each
                            // contour's texts followed by the contour itself.
                            cEnts.Add(objectId);
                        }
                    }
                }
                // The temp files are deleted only when the whole run succeeds; a failure leaves
                // them in the temp folder.
                File.Delete(csFile);
                File.Delete(csContourFile);
                return true;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds a smoothed point list from each run of four consecutive points using a cubic
        /// curve that passes through the inner two. dTension scales only the linear term; with
        /// dTension 1 it is the standard Catmull-Rom form. Fewer than four input points give an
        /// empty list, and every output point takes the Z of its window's first point.
        /// </summary>
        static void SmoothContour(List<Point3d> cOriginalPoints, double dTension, out List<Point3d> cNewArray)
        {
            cNewArray = new List<Point3d>();
            // Iterar sobre los puntos originales
            int pointCount = cOriginalPoints.Count();
            // Windows start at i = 1 and stop at Count − 3, so 5 points give two windows (i = 1
            // and i = 2). At 11 samples per window that makes 22 output points.
            for (int i = 1; i < pointCount - 2; i++)
            {
                // Coordenadas de los puntos actuales
                Point3d p0 = cOriginalPoints[i - 1];
                Point3d p1 = cOriginalPoints[i];
                Point3d p2 = cOriginalPoints[i + 1];
                Point3d p3 = cOriginalPoints[i + 2];

                // Interpolación cúbica
                for (double t = 0; t <= 1; t += 0.1)
                {
                    double t2 = t * t;
                    double t3 = t2 * t;

                    double x = 0.5 * ((2 * p1.X) + (-p0.X + p2.X) * t * dTension + (2 * p0.X - 5 * p1.X + 4 * p2.X - p3.X) * t2 + (-p0.X + 3 * p1.X - 3 * p2.X + p3.X) * t3);
                    double y = 0.5 * ((2 * p1.Y) + (-p0.Y + p2.Y) * t * dTension + (2 * p0.Y - 5 * p1.Y + 4 * p2.Y - p3.Y) * t2 + (-p0.Y + 3 * p1.Y - 3 * p2.Y + p3.Y) * t3);

                    cNewArray.Add(new Point3d(x, y, p0.Z));
                }
            }
        }

        /// <summary>
        /// Linear interpolation between two points: ratio 0 gives start, 1 gives end and 0.5 the
        /// midpoint. For example, (0,0,0) to (10,4,2) at 0.5 gives (5,2,1); ratios outside 0–1
        /// extrapolate.
        /// </summary>
        static Point3d InterpolatePoint(Point3d start, Point3d end, double ratio)
        {
            double x = start.X + (end.X - start.X) * ratio;
            double y = start.Y + (end.Y - start.Y) * ratio;
            double z = start.Z + (end.Z - start.Z) * ratio;

            return new Point3d(x, y, z);
        }
        /// <summary>
        /// Sums the straight distances between consecutive vertices of a 3D polyline, reading each
        /// vertex through the shared transaction m_ta, which must be open. Only consecutive pairs
        /// are added, so no segment from the last vertex back to the first is counted, even on a
        /// closed polyline.
        /// </summary>
        private static double GetPolyline3DLength(Polyline3d polyline3D)
        {
            double totalLength = 0.0;
            Point3d? startPoint = null;
            foreach (ObjectId vertexId in polyline3D)
            {
                Point3d currentPoint = (AnpTransactionMng.m_ta.GetObject(vertexId, OpenMode.ForRead) as PolylineVertex3d).Position;

                if (startPoint.HasValue)
                {
                    totalLength += startPoint.Value.DistanceTo(currentPoint);
                }

                startPoint = currentPoint;
            }

            return totalLength;
        }
        /// <summary>
        /// Removes a surface's drawn content inside its own undo mark and transaction. The groups
        /// and the main layer's entities are always cleared, and the contour layers named in the
        /// XData are always cleared and deleted. The main layer and the surface block are removed
        /// only when bDeleteSurface is true. Failures roll back and are rethrown, so callers see
        /// the exception.
        /// </summary>
        public static void SurfaceDelete(AnpSurface cSurface, bool bDeleteSurface = true)
        {
            try
            {
                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                // This method opens its own transaction, so callers that hold one open through
                // AnpTransactionMng stop it before calling, as SurfaceHole does.
                AnpTransactionMng.StartTransaction();
                // The three group ids stored on the surface are cleared in turn.
                AnpGroupMng.ClearGroupTr(cSurface.GroupId);
                AnpGroupMng.ClearGroupTr(cSurface.CurveLivGroupId);
                AnpGroupMng.ClearGroupTr(cSurface.ColoriGroupId);

                string group = cSurface.LayerName;
                
                AnpLayerMng.ClearTr(group);
                if (bDeleteSurface)
                {
                    AnpLayerMng.DeleteLayerTr(group);
                }
                // The base name of the contour layers is read from the surface block's XData under
                // the application name, and the _FOND, _INT and _FOND_TEXT suffixes match those
                // SurfaceContour creates.
                Program.AnpDocument.Database.GetXDataTransaction(cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCURVE", out string group2);
                AnpLayerMng.ClearTr(group2 + "_FOND");
                AnpLayerMng.ClearTr(group2 + "_INT");
                AnpLayerMng.ClearTr(group2 + "_FOND_TEXT");
                AnpLayerMng.DeleteLayerTr(group2 + "_FOND");
                AnpLayerMng.DeleteLayerTr(group2 + "_INT");
                AnpLayerMng.DeleteLayerTr(group2 + "_FOND_TEXT");
                if (bDeleteSurface)
                {
                    AnpBlockMng.DeleteTr(cSurface.ObjectId);
                }
            }
            catch 
            {
                 // The rollback runs before the rethrow, and finally then stops the transaction
                 // and closes the undo mark in either case.
                 AnpTransactionMng.RollbackTransaction();
                throw;
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            }
        }
        /// <summary>
        /// Samples heights on a grid through the native SrvFire2 and draws the hits as points on
        /// csLayer. The walk starts at the top-left corner (MinX, MaxY), moves right by dX, then
        /// wraps to MinX and moves down by dY. dX and dY must be positive or the loop never ends.
        /// </summary>
        public static void Sample(Extents3d Extent, double dX, double dY, string csLayer)
        {
            int iter = 0;
            double dXa = Extent.MinPoint.X;
            double dYa = Extent.MaxPoint.Y;
            List<Point3d> cPoints = new List<Point3d>();
            while (true)
            {
                // The loop breaks only when X has passed MaxX on a row whose Y is already below
                // MinY. The row checked just below MinY is therefore still walked before the stop.
                if (dXa > Extent.MaxPoint.X)
                {
                    if (dYa < Extent.MinPoint.Y)
                        break;
                }
                double dZ = SrvFire2(dXa, dYa);
                // Heights of -9999 or less are not kept, so only values above that produce points.
                if (dZ > -9999)
                {
                    cPoints.Add(new Point3d(dXa, dYa, dZ));
                }
                // Past the right edge, X goes back to MinX and Y drops one step; otherwise X moves
                // right. The check comes after the sample, so the first X beyond MaxX is sampled
                // before the wrap.
                if (dXa > Extent.MaxPoint.X)
                {
                    dXa = Extent.MinPoint.X;
                    dYa -= dY;
                    iter++;
                }
                else
                {
                    dXa += dX;
                }
            }
            // The layer is touched only when at least one point was found. An existing layer is
            // cleared first, so old samples are replaced; a new one is created with colour index
            // 0.
            if (cPoints.Count > 0)
            {
                if (!AnpLayerMng.Exist(csLayer))
                {
                    AnpLayerMng.CreateLayer(csLayer, 0, out ObjectId objectId);
                }
                else
                {
                    AnpLayerMng.Clear(csLayer);
                }
                AnpPromptMng.DrawPoints(cPoints, csLayer);
            }

        }
        /// <summary>
        /// Shuts down the native service opened by Init; exceptions are only printed.
        /// </summary>
        public static void Done()
        {
            try
            {
                SrvDone();
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage(e.Message);
            }
        }

        /// <summary>
        /// Holds the last error text set by ExportSurface, SurfaceWrite, PolygonWrite,
        /// ProjectionModelToSurface and WriteTriangleOnFile on failure; it is never cleared on
        /// success.
        /// </summary>
        public static string LastError { get; set; }
        /// <summary>
        /// Writes the surface's triangles to csFileTrn as three "X Y Z" lines per face. Returns
        /// false, sets LastError and prints the message when the model is missing or has no faces.
        /// </summary>
        internal static bool ExportSurface(AnpSurface cSurface, string csFileTrn)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    throw new Exception("Invalid model");
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    throw new Exception("No model handle found");
                }
                // The file is created before the faces are read, so a surface with no faces still
                // leaves an empty file behind.
                using (StreamWriter sw = new StreamWriter(csFileTrn))
                {
                    AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                    if(cFacesList.Count == 0)
                    {
                        throw new Exception("No triangles in surface");
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the faces found on csHostLayer to csFileTrn, deleting any existing file first. An
        /// empty layer prints a message and returns false without setting LastError; other failures
        /// set LastError silently.
        /// </summary>
        internal static bool SurfaceWrite(string csHostLayer, string csFileTrn)
        {
            try
            {
                if(File.Exists(csFileTrn))
                {
                    File.Delete(csFileTrn);
                }
                using (StreamWriter sw = new StreamWriter(csFileTrn))
                {
                    // Faces come from a layer name rather than a model, through the
                    // transaction-based reader.
                    AnpModelMng.GetFaces3DFromModelTrHS(csHostLayer, out List<AnpEntity> cFacesList);
                    if (cFacesList.Count == 0)
                    {
                        AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + csHostLayer);
                        return false;
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes each point as one "X Y Z" line. A new StreamWriter on the path replaces any
        /// existing file, so each call keeps only the latest polygon.
        /// </summary>
        internal static bool PolygonWrite(List<Point3d>cPointsList, string csFileTrn)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(csFileTrn))
                {
                    for (int i = 0; i < cPointsList.Count();i++)
                    {
                        Point3d cEnt = cPointsList[i];
                        sw.WriteLine($"{cEnt.X} {cEnt.Y} {cEnt.Z}");
                    }                
                }
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Cuts holes into a surface using the polylines of a hole model. The outlines are first
        /// draped onto the surface into a new "_PRJ" model. Each draped outline then becomes a
        /// hole, and its inner part is loaded onto a numbered "_INT_n" layer. The remaining mesh
        /// replaces the surface on its own layer. Any exception gives false with no message.
        /// </summary>
        internal static bool SurfaceHole(AnpModel cHoleModel, AnpSurface cSurface)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }
                AnpModelMng.GetEntitiesFromModel(cHoleModel, "LWPOLYLINE,POLYLINE", out List<ObjectId> cObjIdList);
                // ProjectionModelToSurface creates the layer and model named after the hole model
                // plus "_PRJ" and fills it with closed draped polylines; its error text arrives
                // through LastError.
                if (!ProjectionModelToSurface(cObjIdList.ToArray(), cHoleModel.Name + "_PRJ", cModel, out AnpModel cDProjModel, true))
                {
                    AnpPromptMng.WriteMessage("\n" + LastError);
                    return false;
                }
                if (cDProjModel == null) return false;
                string sLay = cSurface.LayerName;
                Color cColor = AnpLayerMng.GetColor(sLay);
                short nC = cColor.ColorIndex;
                string csFile = Path.GetTempFileName() + ".xyz";
                string sFile = Path.GetTempFileName() + ".obj";
                using (StreamWriter sw = new StreamWriter(csFile))
                {
                    AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                    if (cFacesList.Count == 0)
                    {
                        AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModel.Name);
                        return false;
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }
                UIntPtr pFadeItem = FadeLoadTriangle(csFile);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                string result = string.Empty;
                // The draped polylines are read back from the projection model, not from the hole
                // model, so the holes follow the surface heights.
                AnpModelMng.GetEntsFromModel(cDProjModel, "LWPOLYLINE,POLYLINE", out List<DBObject> cPloyLinesList3d);
                int nCtl = 1;
                string sLayer = string.Empty;
                foreach (DBObject cDBObj in cPloyLinesList3d)
                {
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolyline(cDBObj.ObjectId);
                    // Each outline is sent as its own hole: the begin call starts a vertex list,
                    // the vertices follow and the process call cuts the hole. The cut piece is
                    // written to sFile, which each later hole overwrites.
                    FadeHoleBegin();
                    for (int z = 0; z < cPoint3dI.Count(); z++)
                    {
                        Point3d cPoint3d = cPoint3dI[z];
                        FadeAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                    }
                    FadeHoleProcess(pFadeItem, sFile, 0);
                    // Each hole layer takes the surface colour index plus its number: with base 3,
                    // holes 1 and 2 get colours 4 and 5 on layers "name_INT_1" and "name_INT_2".
                    nC = (short)(cColor.ColorIndex + nCtl);
                    sLayer = sLay + "_INT_" + nCtl.ToString();
                    AnpLayerMng.CreateLayer(sLayer, nC, out ObjectId obild);
                    // The piece is loaded right after its hole is processed, before the next hole
                    // overwrites sFile.
                    if (AnpObjManager.LoadObj(sFile, false, 1, Point3d.Origin, out result, sLayer) != AnpCommon.Status.Ok)
                    {
                        throw new Exception(result);
                    }
                    nCtl++;
                }
                // After all holes the remaining mesh is saved and loaded back onto the surface
                // layer through the same delete-and-recreate steps as SurfaceReshape.
                string sEndFile = Path.GetTempFileName() + ".obj";
                FadeSaveObj(pFadeItem, sEndFile);
                SurfaceDelete(cSurface, false);
                AnpLayerMng.CreateLayer(sLay, cColor.ColorIndex, out ObjectId ol);
                if (!Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out AnpModel cNewModel))
                {
                    throw new Exception("Error retrieving Model");
                }
                cNewModel.AddLayer(sLay);
                if (AnpObjManager.LoadObj(sEndFile, false, 1, Point3d.Origin, out result, sLay) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                cNewModel.AddLayer(sLay + "_INT");
                AnpPromptMng.Regen();
                File.Delete(csFile);
                File.Delete(sEndFile);
                File.Delete(sFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cuts a hole for each border polyline into a surface inside AnpTransactionMng's
        /// transaction. Each border's inner part becomes its own layer and model named "…_INT-n",
        /// and the outer mesh replaces the surface. The transaction is paused around SurfaceDelete
        /// because that method runs its own.
        /// </summary>
        internal static  bool SurfaceHole(List<ObjectId> cBordersId, AnpSurface cSurface)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }
                AnpTransactionMng.StartTransaction();

                string csFile2 = Path.GetTempFileName() + ".xyz";
                string csFile3 = Path.GetTempFileName() + ".poly";
                string sFile = Path.GetTempFileName() + ".obj";
                using (StreamWriter sw = new StreamWriter(csFile2))
                {
                    // Faces are read through the transaction-based reader, so the transaction
                    // opened just above must be active.
                    AnpModelMng.GetFaces3DFromModelTrHS(cModel, out List<AnpEntity> cFacesList);
                    if (cFacesList.Count == 0)
                    {
                        // The transaction is stopped before this early return because no catch
                        // runs on this path.
                        AnpTransactionMng.StopTransaction();
                        AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModel.Name);
                        return false;
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }

                // CutTrianglesA loads the triangle file into the handle that the cut steps below
                // work on.
                UIntPtr pFadeItem = CutTrianglesA(csFile2);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error Cutting Mesh");
                }
                int internI = 0;
                List<string> cFilesInt = new List<string>();                
                foreach (ObjectId oid in cBordersId)
                {
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolylineTr(oid);
                    // The first vertex is appended again so every border is sent as a closed ring,
                    // even when the polyline does not repeat it.
                    cPoint3dI.Add(cPoint3dI[0]);
                    FadeHoleBegin();
                    // The same ring is also written to csFile3; each border overwrites it, so only
                    // the last ring stays in the file.
                    using (StreamWriter sw1 = new StreamWriter(csFile3))
                    {
                        for (int z = 0; z < cPoint3dI.Count(); z++)
                        {
                            Point3d cPoint3d = cPoint3dI[z];
                            FadeAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                            sw1.WriteLine($"{cPoint3d.X} {cPoint3d.Y} {cPoint3d.Z}");
                        }
                    }
                    internI++;
                    // CutTrianglesB writes each border's inner part to its own file, named after
                    // the triangle file plus the running number: "….xyz1", "….xyz2" and so on.
                    CutTrianglesB(pFadeItem, csFile2 + internI.ToString());
                    cFilesInt.Add(csFile2 + internI.ToString());
                }
                

                // The mesh left after all cuts is saved to sFile, which is loaded onto the surface
                // layer below.
                FadeSaveObj2(pFadeItem, sFile);

                string sLay = cSurface.LayerName;
                Color cColor = AnpLayerMng.GetColor(sLay);
                // The transaction is stopped before SurfaceDelete because SurfaceDelete opens and
                // stops its own, then restarted for the reload.
                AnpTransactionMng.StopTransaction();
                SurfaceDelete(cSurface, false);
                AnpTransactionMng.StartTransaction();

                AnpLayerMng.CreateLayerTr(sLay, cColor.ColorIndex, out ObjectId ol);
                cModel.AddLayerTransaction(sLay);
                if (AnpObjManager.LoadObjTr(sFile, false, 1, Point3d.Origin, out string result, sLay) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                int gId = 0;
                foreach (string s in cFilesInt)
                {
                    gId++;	
                    // Hole layer colours step by 5 and drop to 1 above 150. With base 140, hole 1
                    // gets 145, hole 2 gets 150 and hole 3 gets 155, which becomes 1.
                    short nC = (short)(cColor.ColorIndex + gId * 5);
                    if(nC > 150)
                    {
                        nC = 1;
                    }

                    // Each inner file gets its own "_INT-n" layer, and later a model of the same
                    // name built over that layer.
                    AnpLayerMng.CreateLayerTr(sLay + $"_INT-{gId}", nC, out ObjectId ol2);
                    if (AnpObjManager.LoadObjTr(s, false, 1, Point3d.Origin, out result, sLay + $"_INT-{gId}") != AnpCommon.Status.Ok)
                    {
                        throw new Exception(result);
                    }
                    List<AcadEntity> cObjList = new List<AcadEntity>();
                    // The 3DFACE entities of the surface layer are collected into cObjList on each
                    // pass, but the list is not used afterwards.
                    AnpLayerMng.GetEntitiesArrayFromLayerTransaction(sLay, "3DFACE", out List<DBObject> v);
                    foreach (DBObject cAcad in v)
                    {
                        Entity eI =  cAcad as Entity;
                        cObjList.Add(eI.AcadObject as AcadEntity);
                    }
                    if (!AnpModelMng.CreateModelTransaction(cModel.Name + $"_INT-{gId}", sLay + $"_INT-{gId}"))
                    {
                        return false;
                    }
                }
                
                AnpTransactionMng.StopTransaction();
                return true;
            }
            catch (Exception e)
            {
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }           
        }

        /// <summary>
        /// Cuts holes for the given borders into cSurfaceModel's mesh without a surface object. The
        /// outer mesh goes to csHostLayer and all inner parts go together to csInternalLayer. A
        /// model named after the surface model plus "_HOST" is created only when none exists. Runs
        /// in AnpTransactionMng's transaction and rolls it back on exception.
        /// </summary>
        internal static bool SurfaceHole(List<ObjectId> cBordersId, AnpModel cSurfaceModel, string csHostLayer, string csInternalLayer, bool bExportPolyHoles = false)
        {
            try
            {
                string csFile2 = Path.GetTempFileName() + ".xyz";
                string csFile3 = Path.GetTempFileName() + ".poly";
                string sFile = Path.GetTempFileName() + ".obj";
                AnpTransactionMng.StartTransaction();
                using (StreamWriter sw = new StreamWriter(csFile2))
                {
                    AnpModelMng.GetFaces3DFromModelTrHS(cSurfaceModel, out List<AnpEntity> cFacesList);
                    if (cFacesList.Count == 0)
                    {
                        AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cSurfaceModel.Name);
                        return false;
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }
                UIntPtr pFadeItem = CutTrianglesA(csFile2);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error Cutting Mesh");
                }
                int internI = 0;
                List<string> cFilesInt = new List<string>();
                foreach (ObjectId oid in cBordersId)
                {
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolylineTr(oid);
                    cPoint3dI.Add(cPoint3dI[0]);
                    FadeHoleBegin();                    
                    for (int z = 0; z < cPoint3dI.Count(); z++)
                    {
                        Point3d cPoint3d = cPoint3dI[z];
                        FadeAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                    }
                    // When bExportPolyHoles is set, each closed ring is written to csFile3 through
                    // PolygonWrite, and each call replaces the previous ring.
                    if (bExportPolyHoles)
                    {
                        PolygonWrite(cPoint3dI, csFile3);
                    } 
                    internI++;
                    CutTrianglesB(pFadeItem, csFile2 + internI.ToString());
                    cFilesInt.Add(csFile2 + internI.ToString());
                }                
                FadeSaveObj2(pFadeItem, sFile);
                // A missing host layer is created with colour index 103; an existing one is
                // emptied so the new outer mesh replaces the old one.
                if(!AnpLayerMng.ExistTr(csHostLayer))
                {
                    AnpLayerMng.CreateLayerTr(csHostLayer, 103, out ObjectId objectI);
                }
                else
                {
                    AnpLayerMng.ClearTr(csHostLayer, false);
                }

                if (AnpObjManager.LoadObjTr(sFile, false, 1, Point3d.Origin, out string result, csHostLayer) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                // A missing internal layer is created with colour index 1; an existing one is
                // emptied, and then every inner part file is loaded onto it in turn.
                if (!AnpLayerMng.ExistTr(csInternalLayer))
                {
                    AnpLayerMng.CreateLayerTr(csInternalLayer, 1, out ObjectId objectI);
                }
                else
                {
                    AnpLayerMng.ClearTr(csInternalLayer, false);
                }

                foreach (string s in cFilesInt)
                {                                          
                    if (AnpObjManager.LoadObjTr(s, false, 1, Point3d.Origin, out result, csInternalLayer) != AnpCommon.Status.Ok)
                    {
                        throw new Exception(result);
                    }                
                }
                // The model is created only once, so running the method again on the same surface
                // reuses it rather than failing on a duplicate name.
                if(!AnpModelMng.ExistModelTransaction(cSurfaceModel.Name + "_HOST"))
                {
                    if (!AnpModelMng.CreateModelTransaction(cSurfaceModel.Name + "_HOST", cSurfaceModel.Name + "_HOST"))
                    {
                        return false;
                    }
                }
                AnpTransactionMng.StopTransaction();
                return true;
            }
            catch (Exception e)
            {
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Cuts holes using the mesh read from csHostLayer and writes the results back to
        /// csHostLayer and csInternalLayer. The outer mesh is loaded on top of what the host layer
        /// holds unless bEmptyLayer clears it first. A model named after the host layer is created
        /// at the end. csStartMeshLayer is not used in this overload.
        /// </summary>
        internal static bool SurfaceHole(List<ObjectId> cBordersId, string csStartMeshLayer, string csHostLayer, string csInternalLayer, bool bEmptyLayer, bool bExportPolyHoles = false)
        {
            try
            {
                AnpTransactionMng.StartTransaction();
                string csFile2 = Path.GetTempFileName() + ".xyz";
                string csFile3 = Path.GetTempFileName() + ".poly";
                string sFile = Path.GetTempFileName() + ".obj";
                // SurfaceWrite reads the faces on the host layer itself; any false result,
                // including an empty layer, is turned into an exception.
                if(!AnpSurfaceMngr.SurfaceWrite(csHostLayer, csFile2))
                {
                    throw new Exception("Error SurfaceWrite");
                }
 
                UIntPtr pFadeItem = CutTrianglesA(csFile2);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error Cutting Mesh");
                }
                int internI = 0;
                List<string> cFilesInt = new List<string>();
                foreach (ObjectId oid in cBordersId)
                {
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolylineTr(oid);
                    cPoint3dI.Add(cPoint3dI[0]);
                    FadeHoleBegin();
                    for (int z = 0; z < cPoint3dI.Count(); z++)
                    {
                        Point3d cPoint3d = cPoint3dI[z];
                        FadeAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                    }
                    if (bExportPolyHoles)
                    {
                        PolygonWrite(cPoint3dI, csFile3);
                    }
                    internI++;
                    CutTrianglesB(pFadeItem, csFile2 + internI.ToString());
                    cFilesInt.Add(csFile2 + internI.ToString());
                }
                FadeSaveObj2(pFadeItem, sFile);
                
                // CreateLayerTr is called for the host layer whether or not it exists, with colour
                // index 103.
                AnpLayerMng.CreateLayerTr(csHostLayer, 103, out ObjectId objectId);
                
                // Without bEmptyLayer the faces already on the host layer stay, and the cut mesh
                // is added beside them.
                if (bEmptyLayer)
                {
                    if (!AnpLayerMng.ClearExTr(csHostLayer))
                    {
                        throw new Exception("Failed AnpLayerMng.ClearExTr");
                    }
                }

                if (AnpObjManager.LoadObjTr(sFile, false, 1, Point3d.Origin, out string result, csHostLayer) != AnpCommon.Status.Ok)
                {
                    throw new Exception(result);
                }
                // A failed internal layer creation throws with the current LastError text, which
                // may come from an earlier call.
                if (!AnpLayerMng.CreateLayerTr(csInternalLayer, 1, out ObjectId objectId2))
                {
                    throw new Exception(LastError);
                }
                foreach (string s in cFilesInt)
                {
                    if (AnpObjManager.LoadObjTr(s, false, 1, Point3d.Origin, out result, csInternalLayer) != AnpCommon.Status.Ok)
                    {
                        throw new Exception(result);
                    }
                }
                if (!AnpModelMng.CreateModelTransaction(csHostLayer, csHostLayer))
                {
                    return false;
                }
                AnpTransactionMng.StopTransaction();
                return true;
            }
            catch (Exception e)
            {
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Drapes each polyline in cObjIdList onto the surface mesh and draws the result as 3D
        /// polylines on a new layer and model named csProjectionName. cProjectedModel is set from
        /// that model as soon as it is created, before the draping. An empty id array or a failure
        /// sets LastError and returns false.
        /// </summary>
        internal static bool ProjectionModelToSurface(ObjectId[] cObjIdList, string csProjectionName, AnpModel cSurfaceModel, out AnpModel cProjectedModel, bool bClose = true)
        {
            cProjectedModel = null;
            try
            {
                if (cObjIdList.Length == 0)
                {
                    throw new Exception("No entities");
                }
                // The layer and model are created before the mesh is checked, so they can exist
                // even when the later steps fail.
                AnpLayerMng.CreateLayer(csProjectionName, 0, out ObjectId objectId);
                AnpModelMng.CreateModel(csProjectionName, csProjectionName);
                AnpModelMng.GetModelByName(csProjectionName, out cProjectedModel);

                string csFile2 = Path.GetTempFileName() + ".xyz";
                using (StreamWriter sw = new StreamWriter(csFile2))
                {
                    AnpModelMng.GetFaces3DFromModel(cSurfaceModel, out List<AnpEntity> cFacesList);
                    if (cFacesList.Count == 0)
                    {
                        throw new Exception(AnpCustomResource.msgNoModelValidSurface + cSurfaceModel.Name);
                    }
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");
                    }
                }
                UIntPtr pFadeItem = FadeLoadTriangle(csFile2);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }
                string csFile3 = Path.GetTempFileName() + ".xyz";
                // The polyline points are read and the draped results drawn inside
                // AnpTransactionMng's transaction, opened only after the mesh has loaded.
                AnpTransactionMng.StartTransaction();
                
                foreach (ObjectId oid in cObjIdList)
                {
                    List<Point3d> cPoint3dI = AnpPolylineMng.GetPoints3DFromPolylineTr(oid);
                    // Each polyline is draped on its own: begin, add every vertex, then process,
                    // which writes the draped points to csFile3 for reading back.
                    FadeDrapeBegin();
                    for (int z = 0; z < cPoint3dI.Count(); z++)
                    {
                        Point3d cPoint3d = cPoint3dI[z];
                        FadeAddVtx(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
                    }
                    FadeDrapeProcess(pFadeItem, csFile3);
                    List<Point3d> pts = new List<Point3d>();
                    using(StreamReader sr = new StreamReader(csFile3, System.Text.Encoding.UTF8))
                    {
                        string line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] parts = line.Split(' ');
                            // Lines with fewer than three tokens are skipped; values are parsed
                            // with the invariant culture, so the file must use '.' as the decimal
                            // separator.
                            if (parts.Length >= 3)
                            {
                                double x = double.Parse(parts[0], CultureInfo.InvariantCulture);
                                double y = double.Parse(parts[1], CultureInfo.InvariantCulture);
                                double z = double.Parse(parts[2], CultureInfo.InvariantCulture);
                                Point3d point = new Point3d(x, y, z);
                                pts.Add(point);
                            }
                        }
                    }
                    // bClose decides whether every draped polyline is drawn closed; SurfaceHole
                    // passes true so its projected outlines can serve as hole rings.
                    AnpPromptMng.DrawPolyline3DTr(pts, bClose, csProjectionName, out ObjectId objectId2);                    
                }
                AnpTransactionMng.StopTransaction();
                File.Delete(csFile3);
                File.Delete(csFile2);         
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Triangulates the vertices of each closed polyline in a model into a separate mesh and
        /// loads all of them onto the layer "name_Surface". A model is created over that layer.
        /// Returns false without a message on exceptions, and with one when the model or its
        /// polylines are missing.
        /// </summary>
        internal static bool ModelToSurface(AnpModel cModel, short nColor)
        {
            try
            {
                if (cModel == null || cModel.Handle == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                AnpModelMng.GetEntsFromModel(cModel, "LWPOLYLINE,POLYLINE", out List<DBObject> cEntList);
                if (cEntList.Count <= 0)
                {
                    AnpPromptMng.WriteMessage("No entities found");
                    return false;
                }
                
               
                string sLayer = cModel.Name + "_Surface";
                AnpLayerMng.CreateLayer(sLayer, nColor, out ObjectId objectId);
                AnpModelMng.CreateModel(sLayer, sLayer);

                string csFile = Path.GetTempFileName() + ".xyz"; 
                foreach(DBObject cObj in cEntList)
                {
                    // Only Polyline and Polyline3d entities are checked for being closed and
                    // skipped when open; any other type from the query goes on to triangulation.
                    if(cObj is Polyline || cObj is Polyline3d)
                    {
                        if(((Curve)cObj).Closed == false)
                        {
                            continue;
                        }
                    }
                    List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cObj.ObjectId);
                    // The vertex file is rewritten for each polyline, so each triangulation uses
                    // only that polyline's points.
                    using (StreamWriter sw = new StreamWriter(csFile))
                    {
                        List<Point3d> pts = new List<Point3d>();

                        foreach (Point3d cVertex in cPoints)
                        {
                            // Exact duplicates are written once. For a ring given as A,B,C,A, the
                            // closing A is dropped, so the file holds A, B and C.
                            int nSamePoints = pts.Where(p => p.X == cVertex.X && p.Y == cVertex.Y && p.Z == cVertex.Z).ToList().Count();
                            if (nSamePoints > 0)
                            {
                            }
                            else
                            {
                                pts.Add(cVertex);
                                sw.WriteLine($"{cVertex.X} {cVertex.Y} {cVertex.Z}");
                            }
                        }
                    }
                    // The unique vertices are loaded as a point set and triangulated. The result
                    // is saved as OBJ and loaded onto the surface layer, adding to the meshes of
                    // earlier polylines.
                    UIntPtr pFadeItem = FadeLoadVertexes(csFile);
                    if (pFadeItem == UIntPtr.Zero)
                    {
                        throw new Exception("Error saving Triangle Mesh");
                    }
                    FadeTriangulateProcess(pFadeItem, null);
                    string sFile = Path.GetTempFileName() + ".obj";
                    FadeSaveObj(pFadeItem, sFile);                    

                    if (AnpObjManager.LoadObj(sFile, false, 1, Point3d.Origin, out string result, sLayer) != AnpCommon.Status.Ok)
                    {
                        throw new Exception(result);
                    }
                    File.Delete(csFile);
                    File.Delete(sFile);
                }
                AnpPromptMng.Regen();                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lowers SurfaceSolverEnable only; gFadeItem keeps its handle, so CheckPoint still works
        /// on the last loaded mesh.
        /// </summary>
        internal static void StopFadeFromModel()
        {
            SurfaceSolverEnable = false;
        }

        /// <summary>
        /// Exports a surface's triangle vertices to a point cloud. The user picks an .rcp path, the
        /// points are written to an .xyz file with the same base name, and
        /// AnpCloudPointsMng.XYZtoRCP converts it. Any exception returns false with no message.
        /// </summary>
        internal static bool SurfaceToPointCloud(AnpSurface cSurface)
        {
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    AnpPromptMng.WriteMessage("No model found");
                    return false;
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    AnpPromptMng.WriteMessage("No model handle found");
                    return false;
                }

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = "Save Point Clous";
                saveFileDialog.Filter = "Convert RCP Files|*.rcp";
                // Only an explicit false cancels; a null result from ShowDialog goes on with the
                // chosen name.
                if (saveFileDialog.ShowDialog() == false) { return false; }
                // The .xyz file sits next to the chosen path with the extension changed, for
                // example "C:\a\site.rcp" becomes "C:\a\site.xyz".
                string fileName = Path.ChangeExtension(saveFileDialog.FileName, "xyz");

                AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                if (cFacesList.Count == 0)
                {
                    AnpPromptMng.WriteMessage(AnpCustomResource.msgNoModelValidSurface + cModel.Name);
                    return false;
                }
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        // Every vertex is written with the colour values 255 255 255. Vertices
                        // shared by several triangles are written once per triangle, so the cloud
                        // holds repeated points.
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z} 255 255 255");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z} 255 255 255");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z} 255 255 255");
                    }
                }
                AnpCloudPointsMng.XYZtoRCP(fileName, false, 0, 0, 0);
                // Explorer is opened with the file selected only when the .rcp file exists after
                // the conversion.
                if (!string.IsNullOrEmpty(saveFileDialog.FileName) && File.Exists(saveFileDialog.FileName))
                {
                    Process.Start("explorer.exe", "/select, " + saveFileDialog.FileName);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the surface's triangles to csFileTrn and returns their bounding box in cExt. The
        /// box starts at the first point and grows with every vertex. A surface with no faces
        /// leaves an empty file and the default Extents3d and still returns true.
        /// </summary>
        internal static bool WriteTriangleOnFile(AnpSurface cSurface, string csFileTrn, out Extents3d cExt)
        {
            cExt = new Extents3d();
            try
            {
                long lptr = cSurface.ModelHandle;
                if (lptr == 0)
                {
                    throw new Exception("No model found");
                }
                if (!AnpModelMng.GetModelByHandle(lptr, out AnpModel cModel))
                {
                    throw new Exception("No model handle found");
                }
                AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFacesList);
                bool bFirst = true;
                using (StreamWriter sw = new StreamWriter(csFileTrn))
                {
                    foreach (AnpEntity cEnt in cFacesList)
                    {
                        sw.WriteLine($"{cEnt.Points[0].X} {cEnt.Points[0].Y} {cEnt.Points[0].Z}");
                        sw.WriteLine($"{cEnt.Points[1].X} {cEnt.Points[1].Y} {cEnt.Points[1].Z}");
                        sw.WriteLine($"{cEnt.Points[2].X} {cEnt.Points[2].Y} {cEnt.Points[2].Z}");

                        if (bFirst)
                        {
                            cExt = new Extents3d(cEnt.Points[0], cEnt.Points[0]);
                            bFirst = false;
                        }
                        cExt.AddPoint(cEnt.Points[0]);
                        cExt.AddPoint(cEnt.Points[1]);
                        cExt.AddPoint(cEnt.Points[2]);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Samples the surface on a square grid of step stepProjector. The hits are written as a
        /// white .xyz file named after the current drawing's path and converted through XYZtoRCP
        /// inside an undo mark. A progress bar is shown throughout and hidden in finally. Errors
        /// are shown in a message box.
        /// </summary>
        internal static void ProjectOnCloud(AnpSurface cSurface, double stepProjector)
        {
            try
            {
                Program.AnpProgressBar = new AnpProgressBar("Melbelix Cloud", AnpCustomResource.mnuImportCloud);
                Program.AnpProgressBar.SetProgressBarValue(5);
                Program.AnpProgressBar.Show();

                // The step must be positive, or the grid loops below would never move forward.
                if (stepProjector <= 0)
                {
                    throw new Exception("Invalid parameters");
                }

                string tempf = Path.GetTempFileName() + ".xyz";

                WriteTriangleOnFile(cSurface, tempf, out Extents3d cExt);

                UIntPtr pFadeItem = FadeLoadTriangle(tempf);
                if (pFadeItem == UIntPtr.Zero)
                {
                    throw new Exception("Error saving Triangle Mesh");
                }

                // The grid starts at the minimum corner of the triangles' extents and includes
                // every value up to the maximum. With X from 0 to 10 and step 4, the columns are
                // 0, 4 and 8, since 12 is past the edge.
                double dX = cExt.MinPoint.X;
                double dY = cExt.MinPoint.Y;
                // dZ is passed by reference to every check, so each query starts from the value
                // left by the one before.
                double dZ = 0;
                Point3dCollection points = new Point3dCollection();
                while (true)
                {
                    if (dY > cExt.MaxPoint.Y) break;
                    while (true)
                    {
                        if (dX > cExt.MaxPoint.X) break;
                        // A point is kept only when FadeCheckPoint returns 0, with the height it
                        // wrote into dZ.
                        if (FadeCheckPoint(pFadeItem, ref dX, ref dY, ref dZ) == 0)
                        {
                            points.Add(new Point3d(dX, dY, dZ));
                        }
                        dX += stepProjector;
                    }
                    dX = cExt.MinPoint.X;
                    dY += stepProjector;
                }
                // The output is named after the document path with its extension changed to .xyz,
                // and any existing file of that name is deleted first.
                string sFile = System.IO.Path.ChangeExtension(AnpPromptMng.GetDocPath(), "xyz");
                if (File.Exists(sFile))
                {
                    File.Delete(sFile);
                }
                using (StreamWriter sw = new StreamWriter(sFile))
                {
                    foreach (Point3d cEnt in points)
                    {
                        sw.WriteLine($"{cEnt.X} {cEnt.Y} {cEnt.Z} 255 255 255");
                    }
                }

                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                AnpCloudPointsMng.XYZtoRCP(sFile, true, 0, 0, 0);
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            }
            catch (Exception e)
            {
                // The local function only shows the caught exception's message in a WPF message
                // box.
                ShowError();
                void ShowError() => System.Windows.MessageBox.Show(e.Message);
            }
            finally
            {
                Program.AnpProgressBar.Hide();
            }
        }

        /// <summary>
        /// Reads a user-chosen .xyz file, three lines per triangle with "X Y Z" on each, and draws
        /// the triangles as faces on layer "0" in AnpTransactionMng's transaction. Any exception is
        /// swallowed, so a bad file draws nothing and reports nothing.
        /// </summary>
        internal static void ImportSurface()
        {
            try
            {
                OpenFileDialog cOFD = new OpenFileDialog();
                cOFD.Multiselect = false;
                cOFD.Title = "XYZ Mesh";
                cOFD.Filter = "XYZ Format|*.xyz";
                bool? bResult = cOFD.ShowDialog();
                // A cancelled or closed dialog returns without reading anything.
                if (!bResult.Value)
                {
                    return;
                }
                string line;
                List<List<Point3d>> cPoints = new List<List<Point3d>>();
                using (StreamReader sr = new StreamReader(cOFD.FileName))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        List<Point3d> cPointTri = new List<Point3d>();
                        // Separar las coordenadas
                        string[] arr = line.Split(' ');
                        // A line is used only when it has exactly three tokens that parse as
                        // doubles in the current culture; a line that fails is skipped, leaving
                        // that triangle with fewer than three points.
                        if (arr.Length == 3 && double.TryParse(arr[0], out double x) && double.TryParse(arr[1], out double y) && double.TryParse(arr[2], out double z))
                        {
                            cPointTri.Add(new Point3d(x, y, z));
                        }
                        // Lines two and three of each triangle are read inside the same pass. When
                        // the line count is not a multiple of three, ReadLine returns null here,
                        // Split throws, and the catch stops the import before anything is drawn.
                        line = sr.ReadLine();
                        arr = line.Split(' ');
                        if (arr.Length == 3 && double.TryParse(arr[0], out double x1) && double.TryParse(arr[1], out double y1) && double.TryParse(arr[2], out double z1))
                        {
                            cPointTri.Add(new Point3d(x1, y1, z1));
                        }
                        line = sr.ReadLine();
                        arr = line.Split(' ');
                        if (arr.Length == 3 && double.TryParse(arr[0], out double x2) && double.TryParse(arr[1], out double y2) && double.TryParse(arr[2], out double z2))
                        {
                            cPointTri.Add(new Point3d(x2, y2, z2));
                        }
                        cPoints.Add(cPointTri);
                    }
                    AnpTransactionMng.StartTransaction();

                    // Every list collected from the file, including any with fewer than three
                    // points, is passed to DrawFacesTr in one call.
                    AnpPromptMng.DrawFacesTr("0", cPoints);

                    AnpTransactionMng.StopTransaction();
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
