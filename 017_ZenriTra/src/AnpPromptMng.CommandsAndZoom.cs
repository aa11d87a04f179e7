/*
 * Wraps common AutoCAD tasks behind static helpers: finding and sending commands, writing to the
 * command line, zooming, moving entities, drawing a spline or arc, picking a hatch pattern,
 * inserting raster images, reading world files and converting earth-centred coordinates to
 * latitude and longitude. Most helpers lock the active document, and those that change the drawing
 * open their own transaction. Variants ending in Tr take no lock and read through the transaction
 * and document held in AnpTransactionMng, so the caller must have that transaction open. The
 * entity zooms build a bounding box in the current UCS and pass it to ZoomWindow, which hands the
 * corners to the COM application as three-element double arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Specialized;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Colors;
using Image = System.Drawing.Image;
using ZenriTra.Properties;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        public static void SetImpliedSelection(ObjectId[] cId)
        {
            // An empty array returns before any lock is taken, so the editor's existing implied
            // selection is left untouched.
            if (cId.Count() == 0)
                return;

            // The lock is held only for the call to the editor and is released as soon as the
            // selection is set.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Program.AnpDocument.ActiveEditor.SetImpliedSelection(cId);
            }
        }

        public static void ListCommands(out StringCollection cmds)
        {
            // The collection is always created, even when no commands are found, so callers get an
            // empty list and never null.
            cmds = new StringCollection();

            DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            // Every assembly loaded in the current AppDomain is scanned, the platform's own
            // included, so the list holds all registered command names and not only this
            // project's.
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // markedOnly is false here, so an assembly with no CommandClass attribute has all
                // of its exported types scanned instead.
                cmds.AddRange(GetCommands(asm, false));
            }
        }

        private static string[] GetCommands(Assembly asm, bool markedOnly)
        {
            StringCollection coll = new StringCollection();
            // Assembly-level CommandClass attributes name the types that hold commands; when there
            // are any, only those types are searched.
            object[] objs = asm.GetCustomAttributes(
              typeof(CommandClassAttribute), true
            );
            Type[] types;
            int len = objs.Length;
            if (len > 0)
            {
                types = new Type[len];
                for (int i = 0; i < len; i++)
                {
                    CommandClassAttribute cca =
                      (objs[i] as CommandClassAttribute);
                    // A slot whose attribute fails the cast stays null, and the null check in the
                    // loop below skips it.
                    if (cca != null)
                    {
                        types[i] = cca.Type;
                    }
                }
            }
            else if (markedOnly)
            {
                // With markedOnly set, an assembly that names no command classes adds nothing.
                types = new Type[0];
            }
            else
            {
                types = asm.GetExportedTypes();
            }
            foreach (Type t in types)
            {
                if (t != null)
                {
                    // GetMethods returns only public methods, so a command method that is not
                    // public is not listed.
                    MethodInfo[] meths = t.GetMethods();
                    foreach (MethodInfo mi in meths)
                    {
                        objs = mi.GetCustomAttributes(
                          typeof(CommandMethodAttribute), true
                        );
                        // One method can carry several CommandMethod attributes, and each one adds
                        // its own global name. Duplicate names are kept as they are.
                        foreach (CommandMethodAttribute cma in objs)
                        {
                            coll.Add(cma.GlobalName);
                        }
                    }
                }
            }
            string[] names = new string[coll.Count];
            coll.CopyTo(names, 0);
            return names;
        }

        /// <summary>
        /// The comparison ignores case by upper-casing both sides, so "zoom" matches "ZOOM". The
        /// full command list is built again on every call, which scans all loaded assemblies each
        /// time.
        /// </summary>
        public static bool ExistCommand(string csCommand)
        {
            StringCollection cmds = null;
            ListCommands(out cmds);

            foreach (string cmd in cmds)
            {
                if (cmd.ToUpper() == csCommand.ToUpper())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This goes through the COM document's SendCommand. An AutoCAD runtime exception is
        /// swallowed with no record, whereas PostCommand below saves its message in LastError.
        /// </summary>
        public static void SendCommand(string csCommand)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    ((AcadDocument)doc.GetAcadDocument()).SendCommand(csCommand);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }
        }

        public static void PostCommand(string csCommand)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    ((AcadDocument)doc.GetAcadDocument()).PostCommand(csCommand);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught here; any other exception reaches the
                // caller.
                LastError = ex.Message;
            }
        }

        /// <summary>
        /// The three flags ask AutoCAD to activate the document, not to wrap up an inactive
        /// document, and not to echo the command. The string is queued and runs later, once the
        /// application is idle, not before this method returns.
        /// </summary>
        public static void SendStringToExecute(string csCommand)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                doc.SendStringToExecute(csCommand, true, false, false);
            }
        }

        /// <summary>
        /// The given command is queued first. The implied
        /// selection is set afterwards, under a second lock, so it is already in place when the
        /// queued command runs.
        /// </summary>
        public static void SendCommand(string csCommand, ObjectId[] objIdArray)
        {
            // The try block covers both lock sections, so a failure in either one goes to
            // WriteMessage rather than to the caller.
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                var docLock = doc.LockDocument();

                using (docLock)
                {
                    Editor ed = doc.Editor;

                    // Call the given command first.
                    doc.SendStringToExecute(csCommand,
                      false, false, false);
                }

                // A new lock is taken for the selection, because the first one was released when
                // its using block ended.
                docLock = doc.LockDocument();

                using (docLock)
                {
                    doc.Editor.SetImpliedSelection(objIdArray);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are reported. WriteMessage itself locks the
                // document again to write the text.
                WriteMessage(ex.Message);
            }

        }

        public static void DoImportPdf(string csFile)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Editor.Command runs PDFIMPORT with the file option and the given path, finishing
            // before it returns. No document lock is taken here.
            ed.Command("_.PDFIMPORT", "_f", csFile);

        }

        public static void SendToAcadCommand(string csCommand)
        {
            // Does the same thing as SendStringToExecute above, with the same three flags.
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                doc.SendStringToExecute(csCommand, true, false, false);
            }
        }


        public static void WriteMessage(string csMessage)
        {
            // Null or empty text is dropped. Any other text has a newline added, so each message
            // ends its own line.
            if (String.IsNullOrEmpty(csMessage))
                return;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                doc.Editor.WriteMessage(csMessage + "\n");
            }
        }

        public static void ZoomToPoint(Point3d cPointZoom)
        {
            // Uses a default magnification of 3.
            ZoomToPoint(cPointZoom, 3);
        }

        public static void ZoomToPoint(Point3d cPointZoom, double nZoom)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The COM zoom methods take points as three-element double arrays, so the point is
                // copied into one element by element.
                double[] vArr = new double[3];
                vArr[0] = cPointZoom.X;
                vArr[1] = cPointZoom.Y;
                vArr[2] = cPointZoom.Z;

                Program.AnpDocument.AcadApplication.ZoomCenter(vArr, nZoom);
            }
        }

        public static void ZoomExtents()
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The null-conditional call does nothing when there is no COM application object,
                // but the lock is still taken and released.
                Program.AnpDocument.AcadApplication?.ZoomExtents();
            }
        }

        /// <summary>
        /// Takes no document lock, so it relies on the caller's context being valid for a zoom.
        /// </summary>
        public static void ZoomExtentsTr()
        {
            Program.AnpDocument.AcadApplication?.ZoomExtents();
        }

        public static void ZoomPrevious()
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Program.AnpDocument.AcadApplication?.ZoomPrevious();
            }
        }

        public static void ZoomWindow(Point3d cPointLeftBottom, Point3d cPointRightTop)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Both corners are copied into COM-style double arrays in X, Y, Z order before
                // ZoomWindow is called.
                double[] vArrLeftBottom = new double[3];
                vArrLeftBottom[0] = cPointLeftBottom.X;
                vArrLeftBottom[1] = cPointLeftBottom.Y;
                vArrLeftBottom[2] = cPointLeftBottom.Z;

                double[] vArrRightTop = new double[3];
                vArrRightTop[0] = cPointRightTop.X;
                vArrRightTop[1] = cPointRightTop.Y;
                vArrRightTop[2] = cPointRightTop.Z;

                Program.AnpDocument.AcadApplication?.ZoomWindow(vArrLeftBottom, vArrRightTop);
            }
        }

        /// <summary>
        /// Builds the same two corner arrays as ZoomWindow, but takes no lock and calls the COM
        /// application directly, with no null check.
        /// </summary>
        public static void ZoomWindowTr(Point3d cPointLeftBottom, Point3d cPointRightTop)
        {
            double[] vArrLeftBottom = new double[3];
            vArrLeftBottom[0] = cPointLeftBottom.X;
            vArrLeftBottom[1] = cPointLeftBottom.Y;
            vArrLeftBottom[2] = cPointLeftBottom.Z;

            double[] vArrRightTop = new double[3];
            vArrRightTop[0] = cPointRightTop.X;
            vArrRightTop[1] = cPointRightTop.Y;
            vArrRightTop[2] = cPointRightTop.Z;

            Program.AnpDocument.AcadApplication.ZoomWindow(vArrLeftBottom, vArrRightTop);
        }

        public static void ZoomExtentsOnLayer(String csLayerName, String csType, int nZoom)
        {
            ObjectId[] objIdArray = null;
            // When the layer lookup fails, the method returns without zooming.
            if (!AnpLayerMng.GetEntIdArrayFromLayer(csLayerName, csType, out objIdArray))
                return;

            // csType is passed on unchanged to ZoomToEntities.
            AnpPromptMng.ZoomToEntities(objIdArray, csType, nZoom);
        }

        /// <summary>
        /// Does the same as ZoomExtentsOnLayer, using the transaction-bound lookup and zoom, so it
        /// needs the shared transaction in AnpTransactionMng to be open.
        /// </summary>
        public static void ZoomExtentsOnLayerTr(String csLayerName, String csType, int nZoom)
        {
            ObjectId[] objIdArray = null;
            if (!AnpLayerMng.GetEntIdArrayFromLayerTr(csLayerName, csType, out objIdArray))
                return;

            ZoomToEntitiesTr(objIdArray, csType, nZoom);
        }

        /// <summary>
        /// Builds one bounding box around all the entities in current-UCS coordinates and zooms to
        /// it, padded by nZoom drawing units on each side. For example, extents (0,0)-(10,5) and
        /// (20,-3)-(30,2) with nZoom 2 give a window from (-2,-5) to (32,7).
        /// </summary>
        public static void ZoomToEntities(ObjectId[] cIds, String csType, int nZoom)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    Database db = doc.Database;
                    Editor ed = doc.Editor;
                    // The sentinels start at plus or minus 1e12, so the first entity always
                    // replaces them. If cIds is empty they are never replaced, and the window runs
                    // from about (1e12, 1e12) to (-1e12, -1e12).
                    double dLeft = 999999999999.0;
                    double dNearest = 999999999999.0;
                    double dRight = -999999999999.0;
                    double dBottom = -999999999999.0;
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        foreach (var cId in cIds)
                        {
                            // GeometricExtents comes back in WCS. The cast throws if an id does
                            // not refer to an Entity, and the empty catch below then drops the
                            // whole zoom.
                            Extents3d ext = ((Entity)trans.GetObject(cId, OpenMode.ForRead)).GeometricExtents;

                            // The UCS matrix maps UCS to WCS. Its inverse brings the extents into
                            // the current UCS, so the window lines up with what the user sees.
                            Matrix3d matrixUcsToWcs = ed.CurrentUserCoordinateSystem;
                            Matrix3d matrixWcsToUcs = matrixUcsToWcs.Inverse();
                            ext.TransformBy(matrixWcsToUcs);

                            dLeft = Math.Min(ext.MinPoint.X, dLeft);
                            dNearest = Math.Min(ext.MinPoint.Y, dNearest);
                            dRight = Math.Max(ext.MaxPoint.X, dRight);
                            // dBottom actually holds the largest Y, which becomes the top edge of
                            // the window.
                            dBottom = Math.Max(ext.MaxPoint.Y, dBottom);
                        }
                        trans.Commit();
                    }

                    // Z is fixed at 0 on both corners, so only the X and Y range sets the view.
                    Point3d cPointLeftBottom = new Point3d(dLeft - nZoom, dNearest - nZoom, 0);
                    Point3d cPointRightTop = new Point3d(dRight + nZoom, dBottom + nZoom, 0);

                    // ZoomWindow takes the document lock again. This works because the lock taken
                    // above is still held by this same call.
                    ZoomWindow(cPointLeftBottom, cPointRightTop);
                }
                catch
                {

                }
            }
        }

        public static void ZoomToEntitiesTr(ObjectId[] cIds, String csType, int nZoom)
        {
            try
            {
                // No lock and no transaction is started here. m_ta must already be an open
                // transaction on the same database as m_cDoc, or GetObject fails and the empty
                // catch hides the failure.
                Editor ed = AnpTransactionMng.m_cDoc.Editor;
                double dLeft = 999999999999.0;
                double dNearest = 999999999999.0;
                double dRight = -999999999999.0;
                double dBottom = -999999999999.0;
                foreach (var cId in cIds)
                {
                    Extents3d ext = ((Entity)AnpTransactionMng.m_ta.GetObject(cId, OpenMode.ForRead)).GeometricExtents;

                    Matrix3d matrixWcsToUcs = ed.CurrentUserCoordinateSystem.Inverse();
                    ext.TransformBy(matrixWcsToUcs);

                    dLeft = Math.Min(ext.MinPoint.X, dLeft);
                    dNearest = Math.Min(ext.MinPoint.Y, dNearest);
                    dRight = Math.Max(ext.MaxPoint.X, dRight);
                    dBottom = Math.Max(ext.MaxPoint.Y, dBottom);
                }

                // Pads the box in the same way as ZoomToEntities, by nZoom units on each side,
                // with Z at 0.
                Point3d cPointLeftBottom = new Point3d(dLeft - nZoom, dNearest - nZoom, 0);
                Point3d cPointRightTop = new Point3d(dRight + nZoom, dBottom + nZoom, 0);

                ZoomWindowTr(cPointLeftBottom, cPointRightTop);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Does the same as ZoomToEntities for a single entity, without the try block, so a bad id
        /// or a non-entity throws to the caller.
        /// </summary>
        public static void ZoomToEntity(ObjectId cObjectId, int nZoom)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;

                Extents3d ext;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    ext = ((Entity)trans.GetObject(cObjectId, OpenMode.ForRead)).GeometricExtents;

                    // The extents are copied into the struct before the commit, so they can still
                    // be used after the transaction is closed.
                    trans.Commit();
                }

                Matrix3d matrixUcsToWcs = ed.CurrentUserCoordinateSystem;
                Matrix3d matrixWcsToUcs = matrixUcsToWcs.Inverse();
                ext.TransformBy(matrixWcsToUcs);


                Point3d cPointLeftBottom = new Point3d(ext.MinPoint.X - nZoom, ext.MinPoint.Y - nZoom, 0);
                Point3d cPointRightTop = new Point3d(ext.MaxPoint.X + nZoom, ext.MaxPoint.Y + nZoom, 0);


                ZoomWindow(cPointLeftBottom, cPointRightTop);
            }
        }

        public static void MoveEntities(List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntities, Point3d cPointStart, Point3d cPointEnd)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                foreach (var cEntity in cEntities)
                {
                    // The COM ObjectID value is turned back into a managed ObjectId through an
                    // IntPtr, so the entities must belong to a database that is open in this
                    // process.
                    ObjectId cObjectId = new ObjectId(new IntPtr(cEntity.ObjectID));
                    MoveObject(cObjectId, cPointEnd, cPointStart);
                }


            }

        }

        /// <summary>
        /// Converts each id in the same way as MoveEntities, but calls MoveObjectTr and takes no
        /// lock, so it runs inside the caller's transaction context.
        /// </summary>
        public static void MoveEntitiesTr(List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntities, Point3d cPointStart, Point3d cPointEnd)
        {
            foreach (var cEntity in cEntities)
            {
                ObjectId cObjectId = new ObjectId(new IntPtr(cEntity.ObjectID));
                MoveObjectTr(cObjectId, cPointEnd, cPointStart);
            }

        }

        public static void Regen()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Regenerates the drawing through the active document's editor. The doc variable above
            // is not used.
            Program.AnpDocument.ActiveDocument.Editor.Regen();
        }

        /// <summary>
        /// Adds a spline through the given points to model space and returns its COM wrapper. The
        /// transaction is committed before AcadObject is read, so the wrapper points to a
        /// database-resident object.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadSpline DrawSpline(List<Point3d> cPointsList, String csLayer)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;

            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable acBlkTbl;
                acBlkTbl = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = transaction.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;
                Point3dCollection vertices = new Point3dCollection();
                foreach (Point3d cPoint in cPointsList)
                {
                    vertices.Add(cPoint);
                }

                Autodesk.AutoCAD.Geometry.Vector3d tg = (new Point3d(0.5, 0.5, 0)).GetAsVector();

                // The constructor takes the points as fit points, with order 4 (cubic) and a fit
                // tolerance of 0, so the curve passes through every point.
                Spline cSpline = new Spline(vertices, 4, 0);
                if (!String.IsNullOrEmpty(csLayer))
                    cSpline.Layer = csLayer;
                cSpline.SetDatabaseDefaults();
                // Appending to model space and then registering the object with the transaction
                // are both needed; without AddNewlyCreatedDBObject the spline would not be
                // committed with the transaction.
                acBlkTblRec.AppendEntity(cSpline);

                transaction.AddNewlyCreatedDBObject(cSpline, true);

                // Save the new object to the database
                transaction.Commit();

                return (cSpline.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadSpline);
            }
        }

        /// <summary>
        /// Appends one fixed arc to model space, with its start at the origin, its end at (6.25,
        /// 9.125, 0) and a radius of 6. It takes no document lock and no inputs.
        /// </summary>
        public static void AddArc()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;

            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable acBlkTbl;
                acBlkTbl = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = transaction.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;

                Arc acArc = new Arc();
                acArc.StartPoint = Point3d.Origin;
                acArc.EndPoint = new Point3d(6.25, 9.125, 0);
                acArc.Radius = 6.0;
                acArc.SetDatabaseDefaults();
                // Add the new object to the database
                acBlkTblRec.AppendEntity(acArc);
                transaction.AddNewlyCreatedDBObject(acArc, true);
                // Save the new object to the database
                transaction.Commit();
            }
        }

        /// <summary>
        /// Opens a hatch pattern picker starting at sHatchType. It returns true and the chosen name
        /// only when the dialog reports success and the name is not empty.
        /// </summary>
        public static Boolean ShowHatchDialog(String sHatchType, out String sNewHatchType)
        {
            sNewHatchType = "";
            IntPtr newpattern;
            bool bResult = false;
            try
            {
                // If the first native entry point throws for any reason, the catch calls the
                // second one with the same arguments.
                bResult = acedHatchPalletteAnlsDialog(
                            sHatchType,
                            true,
                            out newpattern
                     );
            }
            catch
            {
                bResult = acedHatchPalletteDialog(
                           sHatchType,
                           true,
                           out newpattern
                    );
            }

            if (bResult)
            {

                // The native call hands back an unmanaged string pointer, which is copied into a
                // managed string before use.
                sNewHatchType = Marshal.PtrToStringAuto(newpattern);

                if ((sNewHatchType != null) && (sNewHatchType.Length > 0))
                {
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                    // The chosen pattern is echoed to the command line, after a prefix taken from
                    // the resource file.
                    doc.Editor.WriteMessage(AnpCustomResource.msgTipoTrat + sNewHatchType);

                    return true;
                }
            }

            return false;
        }

        private static bool ReadFileTfw(string csTfwFilePath, out double xOrg, out double yOrg,
                                        out double dScaleX, out double dScaleY,
                                        out double dRotX, out double dRotY,
                                        int nScaleFactorX = 100000,
                                        int nScaleFactorY = 100000,
                                        bool bConvertCoordinate = true)
        {
            xOrg = 0;
            yOrg = 0;
            dScaleX = 0;
            dScaleY = 0;
            dRotX = 0;
            dRotY = 0;

            try
            {
                using (StreamReader sr = new StreamReader(csTfwFilePath))
                {
                    string line;
                    line = sr.ReadLine();
                    if (line == null)
                        return false;
                    dScaleX = AnpCommon.ConvertToDouble(line);
                    line = sr.ReadLine();
                    dRotY = AnpCommon.ConvertToDouble(line);
                    line = sr.ReadLine();
                    dRotX = AnpCommon.ConvertToDouble(line);
                    line = sr.ReadLine();
                    if (line == null)
                        return false;
                    dScaleY = AnpCommon.ConvertToDouble(line);
                    line = sr.ReadLine();
                    if (line == null)
                        return false;
                    xOrg = AnpCommon.ConvertToDouble(line);
                    line = sr.ReadLine();
                    if (line == null)
                        return false;
                    yOrg = AnpCommon.ConvertToDouble(line);

                    /// converter para UTM
                    if ((Math.Abs(xOrg) <= 180) && (Math.Abs(yOrg) <= 90) && (bConvertCoordinate))
                    {
                        AnGdalNet.AnGdalNet.SetVariablesEx();
                        bool bFromWGS84 = true;

                        double e;
                        double n;

                        // Latitude goes in first, then longitude, and the easting and northing
                        // come back out. These replace the origin.
                        AnpPointsMng.ConvertWGS84ToUTM(yOrg, xOrg, out e, out n, bFromWGS84);
                        bFromWGS84 = false;
                        yOrg = n;
                        xOrg = e;


                        // The degree-based pixel sizes are scaled by the factors. For example,
                        // dScaleY = -0.00001 times 100000 gives -1, and dScaleX then becomes 1.
                        // The rotation terms are left unscaled.
                        dScaleX = dScaleX * nScaleFactorX;
                        dScaleY = dScaleY * nScaleFactorY;
                        dScaleX = -dScaleY;
                        dScaleY = dScaleY;
                    }


                    return true;
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions pass through this catch. File and parsing errors
                // reach the caller directly.
                throw ex;

            }

        }


        /// <summary>
        /// Returns the raw old id pointer as a number, which makes sense only while the database
        /// stays loaded in this session.
        /// </summary>
        public static long GetObjectIdValue(ObjectId cId)
        {
            return (long)(cId.OldIdPtr);
        }

        public static Autodesk.AutoCAD.Interop.Common.AcadRasterImage InsertRasterImage(String csFileName, Point3d cPoint1, String csCurLayer,
                                                     double dScaleFactor, double dRotation)
        {

            // Adds the image through the COM model space, so dScaleFactor and dRotation follow the
            // COM AddRaster rules. The layer is set only when a name is given.
            var doc = Program.AnpDocument.ActiveDocument;
            try
            {
                using (doc.LockDocument())
                {
                    var oArr = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };
                    Autodesk.AutoCAD.Interop.Common.AcadRasterImage cAcadImage = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddRaster(csFileName, oArr, dScaleFactor, dRotation);
                    if (!String.IsNullOrEmpty(csCurLayer))
                        cAcadImage.Layer = csCurLayer;

                    return cAcadImage;
                }

            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Converts earth-centred X, Y, Z to latitude, longitude and height on the WGS84 ellipsoid,
        /// with angles in radians and height in metres. For example, (6378137, 0, 0) gives latitude
        /// 0, longitude 0 and height 0.
        /// </summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ,
                                                   out double dLong, out double dLat, out double dAlt)
        {
            double a = 6378137;  // m - comprimento do eixo maior do elipsoide
            double b = 6356752.314;  // eixo menor
          // e1sq is the first eccentricity squared, taken against the major axis. e2sq below is
          // the second eccentricity squared, taken against the minor axis.
          double e1sq = (Math.Pow(a, 2) - Math.Pow(b, 2))/ Math.Pow(a, 2);
          double p = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
          double e2sq = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
          // B is an auxiliary angle used for a single-step, closed-form estimate of latitude, with
          // no loop.
          double B = Math.Atan((dZ * a) / (p * b));
          double lat = Math.Atan((dZ + e2sq * b * Math.Pow(Math.Sin(B), 3)) / (p - e1sq * a * Math.Pow(Math.Cos(B), 3)));
          dLat = lat;
          // Atan2 keeps the full -pi..pi range, so points with negative X keep their half of the
          // globe.
          double longit = Math.Atan2(dY, dX);
          dLong = longit;
          // v is the radius of curvature in the prime vertical at that latitude. The height is the
          // distance along the normal, p / cos(lat), minus v.
          double v = a / Math.Sqrt(1 - e1sq * Math.Pow(Math.Sin(dLat), 2));
          dAlt = p / Math.Cos(lat) - v;

        }

        /// <summary>
        /// Inserts the image through the managed API, scaled separately in X and Y. By default
        /// cPosition is its top-left corner. It returns false and sets LastError on an AutoCAD
        /// runtime exception; other exceptions reach the caller.
        /// </summary>
        public static bool InsertRasterImage(String csFileName, Point3d cPosition, String csLayer, double dScaleX, double dScaleY, out ObjectId cObjectId, bool bIsTopLeft = false)
        {
            cObjectId = ObjectId.Null;
            try
            {
                string sImageName = System.IO.Path.GetFileNameWithoutExtension(csFileName);

                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    using (Transaction trans = doc.TransactionManager.StartTransaction())
                    {
                        // Get the RasterImageDef dictionary and make sure it exists
                        ObjectId imgDictId = RasterImageDef.GetImageDictionary(db);
                        if (imgDictId.IsNull)
                        {
                            imgDictId = RasterImageDef.CreateImageDictionary(db);
                        }

                        DBDictionary imgDict = (DBDictionary)trans.GetObject(imgDictId, OpenMode.ForRead);
                        int ind = 0;
                        // Dictionary keys are the file name plus a counter. For example, with
                        // "map0" already taken, the new definition is stored as "map1", so
                        // inserting the same file twice never overwrites an entry.
                        string key = sImageName + ind.ToString();
                        while (imgDict.Contains(key))
                        {
                            ind++;
                            key = sImageName + ind.ToString();
                        }
                        using (RasterImageDef imgDef = new RasterImageDef())
                        {
                            imgDef.SourceFileName = csFileName;
                            // Load reads the source file, so a missing or unreadable image fails
                            // here, before anything is added to the dictionary.
                            imgDef.Load();

                            // Add the definition to the dictionary
                            imgDict.UpgradeOpen();
                            ObjectId defId = imgDict.SetAt(key, imgDef);
                            trans.AddNewlyCreatedDBObject(imgDef, true);

                            // Create the image itself
                            using (RasterImage img = new RasterImage())
                            {
                                if (!String.IsNullOrEmpty(csLayer))
                                    img.Layer = csLayer;

                                img.ImageDefId = defId;

                                // Scale and position the image
                                // in the required location
                                img.ShowImage = true;
                                double[] matrix =  { dScaleX    , 0       , 0, 0,
                                                    0           , dScaleY, 0, 0,
                                                    0           , 0       , 1, 0,
                                                    0           , 0       , 0, 1};

                                // A diagonal matrix stretches the image by dScaleX and dScaleY
                                // about the origin. This is done before the origin is moved, so
                                // the scaling does not shift the position.
                                Matrix3d scaleMat = new Matrix3d(matrix);
                                img.TransformBy(scaleMat);
                                double dYPos = cPosition.Y;
                                // The image origin is its lower-left corner. When cPosition is the
                                // top-left, the origin is moved down by the scaled height; for
                                // example, Y = 1000 with a height of 250 gives an origin at Y =
                                // 750.
                                if (!bIsTopLeft)
                                    dYPos = cPosition.Y - img.Height;

                                Point3d cPointOrigem = new Point3d(cPosition.X, dYPos, cPosition.Z);

                                // Only the origin is replaced. The scaled X and Y axes are kept as
                                // they are.
                                img.Orientation = new CoordinateSystem3d(cPointOrigem, img.Orientation.Xaxis, img.Orientation.Yaxis);
                                // Add the image to the model space
                                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId,
                                                                      OpenMode.ForRead);
                                BlockTableRecord space = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                                space.AppendEntity(img);
                                trans.AddNewlyCreatedDBObject(img, true);

                                // Associate it with its definition
                                RasterImage.EnableReactors(true);
                                img.AssociateRasterDef(imgDef);
                                cObjectId = img.ObjectId;

                                ///colocando imagem no fundo
                                ObjectIdCollection idCol = new ObjectIdCollection(new ObjectId[] { img.ObjectId });
                                DrawOrderTable draw = (DrawOrderTable)trans.GetObject(space.DrawOrderTableId, OpenMode.ForWrite);
                                // The image is moved to the bottom of model space's draw order, so
                                // other entities are drawn on top of it.
                                draw.MoveToBottom(idCol);

                            }
                        }
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

    }


}
