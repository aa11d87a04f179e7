/*
 * Builds 3D geometry in the active AutoCAD drawing from polylines and point lists: lofted surfaces
 * between a polyline and a raised copy of it, extruded solids from closed outlines (including a
 * shelved variant chosen from a tag string), mesh strips passed on to terrain triangulation, and
 * regions built from extents or point sets. The methods ending in Tr work inside the shared
 * transaction held in AnpTransactionMng.m_ta and m_cCurDB, so the caller must have started it and
 * must commit it. The other methods either open and commit their own transaction under a document
 * lock or go through the COM model space. NewUCS stands apart: it sets up a UCS, prompts for a
 * point and reports its coordinates.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZenriTra.Properties;

using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Surface = Autodesk.AutoCAD.DatabaseServices.Surface;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Creates the UCS record "New_UCS", or reuses it if it exists, makes it current in the
        /// active viewport, shows its name, then asks for a point and reports it in both world and
        /// UCS coordinates.
        /// </summary>
        public static void NewUCS()
        {
            {
                // Get the current document and database
                Document acDoc = acApp.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;

                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // Open the UCS table for read
                    UcsTable acUCSTbl;
                    // The table is opened for read and only upgraded when a record has to be
                    // added, so the path for an existing name never write-opens the table.
                    acUCSTbl = acTrans.GetObject(acCurDb.UcsTableId,
                                                    OpenMode.ForRead) as UcsTable;

                    UcsTableRecord acUCSTblRec;


                    // See if the "New_UCS" UCS already exists
                    if (acUCSTbl.Has("New_UCS") == false)
                    {
                        acUCSTblRec = new UcsTableRecord();

                        // Name new UCS
                        acUCSTblRec.Name = "New_UCS";

                        // Open UCS table for write and add new UCS
                        acUCSTbl.UpgradeOpen();
                        acUCSTbl.Add(acUCSTblRec);
                        // The new record must be registered with the transaction so that it is
                        // committed or aborted together with the table change.
                        acTrans.AddNewlyCreatedDBObject(acUCSTblRec, true);
                    }
                    else
                    {
                        // The existing record is opened for write because origin and axes are
                        // overwritten below, so both branches leave acUCSTblRec writable.
                        acUCSTblRec = acTrans.GetObject(acUCSTbl["New_UCS"],
                                                       OpenMode.ForWrite) as UcsTableRecord;
                    }


                    // Each call resets the origin to (4,5,3) with world X and Y axes, so running
                    // it again restores the same UCS instead of stacking changes.
                    acUCSTblRec.Origin = new Point3d(4.0, 5.0, 3.0);
                    acUCSTblRec.XAxis = new Vector3d(1.0, 0.0, 0.0);
                    acUCSTblRec.YAxis = new Vector3d(0.0, 1.0, 0.0);

                    // Open the active viewport for write
                    ViewportTableRecord acViewportTblRec;
                    // The viewport is opened for write because its icon flags and UCS are changed
                    // next.
                    acViewportTblRec = acTrans.GetObject(acDoc.Editor.ActiveViewportId,
                                                            OpenMode.ForWrite) as ViewportTableRecord;

                    // Set the icon to be displayed at the origin only if it fits
                    acViewportTblRec.IconAtOrigin = true;
                    acViewportTblRec.IconEnabled = true;

                    // Set the UCS of the current viewport to be "New_UCS"
                    acViewportTblRec.SetUcs(acUCSTblRec.ObjectId);
                    // Pushes the edited viewport record to the display; without it the screen
                    // keeps the old UCS until the viewports are refreshed some other way.
                    acDoc.Editor.UpdateTiledViewportsFromDatabase();

                    // Get the UCS of the current viewport

                    UcsTableRecord acUCSTblRec1;
                    // UcsName holds the ObjectId of the record just set, so the alert that follows
                    // shows "New_UCS".
                    acUCSTblRec1 = acTrans.GetObject(acViewportTblRec.UcsName,
                                                     OpenMode.ForRead) as UcsTableRecord;

                    acApp.ShowAlertDialog("The current UCS is: " +
                                                acUCSTblRec1.Name);

                    PromptPointResult pPtRes;
                    PromptPointOptions pPtOpts = new PromptPointOptions("");

                    // Prompt for the start point
                    pPtOpts.Message = "\nEnter a point: ";
                    pPtRes = acDoc.Editor.GetPoint(pPtOpts);
                    // On cancel or any status other than OK no report is shown, but the
                    // transaction is still committed, so the UCS and viewport changes stay.
                    if (pPtRes.Status == PromptStatus.OK)
                    {
                        // Create a WCS variable and store the value of the selected point
                        Point3d ptWCS = pPtRes.Value;

                        // Create a new UCS variable and store the value of the selected point
                        Point3d ptUCS = pPtRes.Value;

                        // Create the transformation matrix
                        Matrix3d matWCS2UCS;
                        // The matrix maps UCS coordinates to world coordinates. With origin
                        // (4,5,3) and world axes, a picked value of (1,1,0) becomes (5,6,3), while
                        // ptUCS keeps (1,1,0).
                        matWCS2UCS = Matrix3d.AlignCoordinateSystem(Point3d.Origin,
                                                                   Vector3d.XAxis,
                                                                   Vector3d.YAxis,
                                                                   Vector3d.ZAxis,
                                                                   acViewportTblRec.Ucs.Origin,
                                                                   acViewportTblRec.Ucs.Xaxis,
                                                                   acViewportTblRec.Ucs.Yaxis,
                                                                   acViewportTblRec.Ucs.Zaxis);
                        // Convert the new UCS point to the WCS
                        ptWCS = ptWCS.TransformBy(matWCS2UCS);

                        // Report the result of the transformation
                        acApp.ShowAlertDialog("The WCS coordinates are: \n" + ptWCS.ToString() + "\nThe UCS coordinates are: \n" + ptUCS.ToString());
                    }

                    // Save the new object to the database
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Lofts a surface between two profile curves, puts it on csLayerName and turns off its
        /// isolines. It returns the new id, or ObjectId.Null after writing a message on any
        /// exception. It locks the active document and uses its own transaction on the working
        /// database.
        /// </summary>
        public static ObjectId CreateLoftedSurface(ObjectId cEntId1, ObjectId cEntId2, string csLayerName)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        // Recupera l'entità dalla transazione

                        LoftProfile loftProfile1 = new LoftProfile(tr.GetObject(cEntId1, OpenMode.ForRead) as Entity);
                        LoftProfile loftProfile2 = new LoftProfile(tr.GetObject(cEntId2, OpenMode.ForRead) as Entity);

                        LoftProfile[] loftProfiles = new LoftProfile[] { loftProfile1, loftProfile2 };

                        // No guide curves and no path are passed, so the loft runs straight from
                        // the first profile to the second using default options.
                        ObjectId loftedSurfaceId = Surface.CreateLoftedSurface(loftProfiles, null, null, new LoftOptions(), true);

                        SetLayerEntity(loftedSurfaceId, csLayerName);

                        LoftedSurface loftedSurface = tr.GetObject(loftedSurfaceId, OpenMode.ForWrite) as LoftedSurface;
                        // Rimuovi le linee di densità (griglia) dalla superficie

                        loftedSurface.UIsoLineDensity = 0;
                        loftedSurface.VIsoLineDensity = 0;

                        tr.Commit();
                        return loftedSurfaceId;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ess)
                    {
                        // Runtime exceptions are caught first so their ErrorStatus can be
                        // reported. In both catch blocks the transaction is disposed without
                        // Commit, so its changes are aborted.
                        EditorWriteMessage($"\nLoft fallito: {ess.ErrorStatus} - {ess.Message}");
                        return ObjectId.Null;
                    }
                    catch (System.Exception ess)
                    {
                        EditorWriteMessage("\n" + ess.Message);
                        return ObjectId.Null;
                    }
                }
            }
        }

        
        /// <summary>
        /// Explodes the surface, explodes each resulting entity once more and keeps only the Line
        /// objects from that second level. Arcs and any other curve types are dropped. The list is
        /// always newly created and stays empty if no lines come out.
        /// </summary>
        public static void ExtractLinesFromSurface(Autodesk.AutoCAD.DatabaseServices.Surface cSurface, out List<Autodesk.AutoCAD.DatabaseServices.Line> cLinesOut)
        {
            cLinesOut = new List<Autodesk.AutoCAD.DatabaseServices.Line>();
            DBObjectCollection ents = new DBObjectCollection();



            cSurface.Explode(ents);
            // The loop variable is typed Entity, so each object from the first explode must be an
            // Entity or the cast throws.
            foreach (Entity ent in ents)    // Trasformazioni tipo  {Autodesk.AutoCAD.DatabaseServices.Arc3d}
            {
                DBObjectCollection ents1 = new DBObjectCollection();
                ent.Explode(ents1);
                foreach (var ent1 in ents1)    // Trasformazioni tipo  {Autodesk.AutoCAD.DatabaseServices.Arc3d}
                {
                    if (ent1 is Autodesk.AutoCAD.DatabaseServices.Line)
                    {
                        cLinesOut.Add(ent1 as Autodesk.AutoCAD.DatabaseServices.Line);
                    }
                    else
                    {
                    }
                }
            }
        }

        /// <summary>
        /// For every LWPOLYLINE or POLYLINE on the given layers, a closed outline becomes an
        /// extruded solid and an open one becomes a lofted surface up to a copy raised by dHeight.
        /// </summary>
        public static void ExtrudePolylines(List<AnpLayer>  cLayers, double dHeight)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Ottieni tutte le polilinee dei layer
                List<ObjectId> Entities;
                AnpLayerMng.GetEntitiesArrayFromLayers(cLayers, "LWPOLYLINE,POLYLINE", out Entities);

                foreach (ObjectId id in Entities)
                {
                    DBObject obj;
                    GetEntityById(id, out obj);
                    Entity ent = obj as Entity;

                    List<Point3d> v = AnpPolylineMng.GetPoints3DFromPolyline(id);

                    // Controlla se è una polilinea chiusa
                    if (v[0] == v[v.Count - 1])
                    {
                        // The value computed from the first three vertices multiplies dHeight, so
                        // the winding of the outline sets the sign of the extrusion.
                        int ccw = AnpUtil.ccw(v[0], v[1], v[2]);

                        Acad3DPolyline acPLine = null;
                        short c = (short)ent.ColorIndex;
                        // The extrusion through the COM path runs only if CreatePolyline reports
                        // that it built the 3D polyline.
                        if (CreatePolyline(v, ent.Layer, c, true, ref acPLine))
                        {
                            ExtrudePolylineToSolid(acPLine as AcadEntity, ent.Layer, dHeight * ccw);
                        }

                    }
                    else
                    {
                        List<Point3d> points = new List<Point3d>();
                        foreach (Point3d pt in v)
                        {
                            // Each vertex is lifted by dHeight along Z, for example (10,2,0) with
                            // dHeight 3 becomes (10,2,3).
                            Point3d ptNew = new Point3d(pt.X, pt.Y, pt.Z + dHeight);
                            points.Add(ptNew);
                        }
                        Acad3DPolyline acPLine = DrawPolyline3D(points, ent.Layer, false);
                        // The COM object id is wrapped through IntPtr so the managed API can open
                        // the same entity.
                        ObjectId idNext = new ObjectId(new IntPtr(acPLine.ObjectID));

                        // The returned id is not checked; on failure the loft method has already
                        // written its message and returned ObjectId.Null.
                        CreateLoftedSurface(id, idNext, ent.Layer);

                        // The raised polyline only serves as the second loft profile and is
                        // removed afterwards.
                        DeleteEntity(idNext);
                    }
                }
            }
        }

        // Converte la polilinea in un rigion e fa un extrude del rigion.
        public static void ExtrudePolylineToSolid(AcadEntity cPolyEnt, string csLayerName, double dHeight)
        {
            // Makes a region from the entity through the COM model space, takes the first region
            // in the returned array and extrudes it with zero taper. Region and solid go on
            // csLayerName and the source entity stays. Any error, including an empty region array,
            // only produces a message.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
                try
                {
                    AcadEntity[] ents = new AcadEntity[1];
                    ents[0] = cPolyEnt;
                    AcadRegion acadRegion = (((AcadModelSpace)Program.AnpDocument.ActiveAcadDatabase.ModelSpace).AddRegion(ents) as object[])[0] as AcadRegion;
                    acadRegion.Layer = csLayerName;


                    Acad3DSolid acadSolid = ((AcadModelSpace)Program.AnpDocument.ActiveAcadDatabase.ModelSpace).AddExtrudedSolid(acadRegion, dHeight, 0);
                    acadSolid.Layer = csLayerName;
                }
                catch (System.Exception es)
                {
                    EditorWriteMessage(es.Message);
                }
        }

        /// <summary>
        /// Builds a region from the lightweight polyline and extrudes it in its own transaction.
        /// With zero height only the region is created.
        /// </summary>
        public static void ExtrudePolylineToSolid(Polyline cPolyEnt, string csLayerName, double dHeight)
        {
            Region cRegion;

            if (AddRegion(cPolyEnt, csLayerName, out cRegion))
                if (dHeight != 0)
                    CreateSolidExtrusion(cRegion, dHeight, csLayerName);
        }

        /// <summary>
        /// Expects at least four straight segments and returns the midpoints of the shorter pair of
        /// opposite sides. For a 4 by 2 rectangle that starts with a long side, segment 0 (4) is
        /// longer than segment 1 (2), so the midpoints of segments 1 and 3 are returned. Equal
        /// lengths take the else branch.
        /// </summary>
        public static void PolyGetSplitSegment(Polyline cPolyEnt, out Point3d cP1, out Point3d cP2)
        {
            LineSegment3d P1 = cPolyEnt.GetLineSegmentAt(0);
            LineSegment3d P2 = cPolyEnt.GetLineSegmentAt(1);
            LineSegment3d P3 = cPolyEnt.GetLineSegmentAt(2);
            LineSegment3d P4 = cPolyEnt.GetLineSegmentAt(3);

            if (P1.Length > P2.Length)
            {
                cP1 = P2.BaryComb(0.5);
                cP2 = P4.BaryComb(0.5);
            }
            else
            {
                cP1 = P1.BaryComb(0.5);
                cP2 = P3.BaryComb(0.5);
            }
        }

        /// <summary>
        /// Builds a shelf unit inside the shared transaction. It extrudes a base slab 0.03 thick
        /// from the outline, adds a divider strip 0.06 wide along the split line up to dHeight, and
        /// stacks nShelf slabs at steps of dHeight/nShelf. Everything is united into the base
        /// solid, which is returned.
        /// </summary>
        public static Solid3d ExtrudePolylineToSolidTrShelf(Polyline cPolyEnt, string csLayerName, double dHeight, int nShelf)
        {
            double dTl = 0.03;
            try
            {
                Solid3d cSolid = ExtrudePolylineToSolidTr(cPolyEnt, csLayerName, dTl);

                PolyGetSplitSegment(cPolyEnt, out Point3d cP1, out Point3d cP2);

                List<Point2d> pCircPoints = new List<Point2d> { new Point2d(cP1.X, cP1.Y), new Point2d(cP2.X, cP2.Y) };
                List<Point2d> cPts1 = GetOffsetPoly2DEx(pCircPoints, dTl);
                // The two offset point lists give the long sides of the divider. Their vertices
                // are added as first-side 0, first-side 1, second-side 1, second-side 0, so the
                // closed outline does not cross itself.
                List<Point2d> cPts2 = GetOffsetPoly2DEx(pCircPoints, -dTl);

                Polyline cPol = new Polyline();
                cPol.AddVertexAt(0, cPts1[0], 0, 0, 0);
                cPol.AddVertexAt(1, cPts1[1], 0, 0, 0);
                cPol.AddVertexAt(2, cPts2[1], 0, 0, 0);
                cPol.AddVertexAt(3, cPts2[0], 0, 0, 0);
                cPol.Closed = true;

                Solid3d cSoliRem = ExtrudePolylineToSolidTr(cPol, csLayerName, dHeight);
                // With dHeight 2 and nShelf 4, the step is 0.5 and the slabs are raised by 0.5,
                // 1.0, 1.5 and 2.0, so the last slab starts at dHeight.
                double dHe = dHeight / nShelf;
                for (int i = 0; i < nShelf; i++)
                {
                    Solid3d cSoliAdd = ExtrudePolylineToSolidTr(cPolyEnt, csLayerName, dTl);
                    Matrix3d cMat = Matrix3d.Displacement(new Vector3d(0, 0, dHe * (i + 1)));
                    cSoliAdd.TransformBy(cMat);
                    if (cSoliAdd != null)
                    {
                        // Each slab is merged into the base and then erased, so only the merged
                        // result remains in the database.
                        cSolid.BooleanOperation(BooleanOperationType.BoolUnite, cSoliAdd);
                        cSoliAdd.Erase();
                    }
                }

                // The divider is united last and then erased in the same way.
                cSolid.BooleanOperation(BooleanOperationType.BoolUnite, cSoliRem);
                cSoliRem.Erase();
                return cSolid;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // Only AutoCAD runtime exceptions turn into a null result; other exceptions
                // propagate to the caller.
                return null;
            }

        }

        /// <summary>
        /// For outlines with 4 or 5 vertices, reads a tag of entries separated by ';'. An entry
        /// containing "SHELF" with exactly two comma-separated parts selects the shelf builder. For
        /// example, "SHELF,D3" leaves the letters "D" and the digits "3", which gives three
        /// shelves. Any other case falls back to a plain extrusion in the shared transaction.
        /// </summary>
        public static Solid3d ExtrudePolylineToSolidTrTAG(Polyline cPolyEnt, string csLayerName, double dHeight, string csTag)
        {
            int verticesNum = cPolyEnt.NumberOfVertices;
            if (verticesNum == 5 || verticesNum == 4)
            {
                string[] parts = csTag.Split(';');
                foreach (var part in parts)
                {
                    if (part.Contains("SHELF"))
                    {
                        // Reassigning parts does not change the loop, because foreach over an
                        // array evaluates the array once when the loop starts.
                        parts = part.Split(',');
                        if (parts.Length == 2)
                        {
                            csTag = parts[1];
                            string pattern = "[^a-zA-Z]+";
                            // numericPart keeps only the letters and stringPart only the digits.
                            string numericPart = Regex.Replace(csTag, pattern, "");

                            pattern = "[^0-9]+";
                            string stringPart = Regex.Replace(csTag, pattern, "");
                            int numericPartValue = 0;
                            if (!string.IsNullOrEmpty(stringPart) &&
                                int.TryParse(stringPart, out numericPartValue))
                            {
                                // Only the letter part exactly "D" with a count above zero is
                                // accepted. Otherwise the loop goes on to later entries and may
                                // end in the plain extrusion.
                                if (numericPart == "D" && (numericPartValue > 0))
                                {
                                    return ExtrudePolylineToSolidTrShelf(cPolyEnt, csLayerName, dHeight, numericPartValue);
                                }
                            }
                        }

                    }
                }

            }

            // Returns null when no region is made or dHeight is zero.
            if (AddRegionTr(cPolyEnt, csLayerName, out Region cRegion, false))
                if (dHeight != 0)
                    return CreateSolidExtrusionTr(cRegion, dHeight, csLayerName);
            return null;
        }


        /// <summary>
        /// Plain extrusion inside the shared transaction. It returns null when no region is made or
        /// the height is zero.
        /// </summary>
        public static Solid3d ExtrudePolylineToSolidTr(Polyline cPolyEnt, string csLayerName, double dHeight)
        {
            if (AddRegionTr(cPolyEnt, csLayerName, out Region cRegion, false))
                if (dHeight != 0)
                    return CreateSolidExtrusionTr(cRegion, dHeight, csLayerName);
            return null;
        }

        /// <summary>
        /// Same as the polyline overload, but the region goes on csLayer2D and the solid on
        /// csLayerName.
        /// </summary>
        public static void ExtrudePolylineToSolidEx(Polyline cPolyEnt, string csLayer2D, string csLayerName, double dHeight)
        {
            Region cRegion;

            if (AddRegion(cPolyEnt, csLayer2D, out cRegion))
                if (dHeight != 0)
                    CreateSolidExtrusion(cRegion, dHeight, csLayerName);
        }


        /// <summary>
        /// Extrudes the region and appends the solid to the current space through
        /// AnpTransactionMng.m_ta, so that transaction must be open and later committed by the
        /// caller. It returns null for a null region or after reporting a runtime exception.
        /// </summary>
        private static Solid3d CreateSolidExtrusionTr(Region cRegione, double Height, string csLayerName)
        {
            if (cRegione == null) return null;
            try
            {
                Solid3d acSol = new Solid3d();

                // Set 3dsolid object as default.
                //
                acSol.SetDatabaseDefaults();

                // Extrude 3dsolid to required height.
                //
                acSol.Extrude(cRegione, Height, 0);

                // Append 3dsolid object to database.
                //

                if (!string.IsNullOrEmpty(csLayerName))
                    acSol.Layer = csLayerName;

                using (BlockTableRecord acBlkTblRec = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(
                                    AnpTransactionMng.m_cCurDB.CurrentSpaceId,
                                    OpenMode.ForWrite))
                {
                    // The solid must be appended to the space before AddNewlyCreatedDBObject
                    // registers it with the transaction.
                    acBlkTblRec.AppendEntity(acSol);
                }

                AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acSol, true);

                return acSol;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception es)
            {
                EditorWriteMessage(es.Message);
                return null;
            }
        }

        /// <summary>
        /// Same extrusion as the Tr version but self-contained: the solid is built outside the
        /// database, then appended in a new transaction under a document lock and committed at
        /// once.
        /// </summary>
        private static void CreateSolidExtrusion(Region cRegione, double Height, string csLayerName)
        {
            if (cRegione == null) return;
            try
            {
                Solid3d acSol = new Solid3d();

                // Set 3dsolid object as default.
                //
                acSol.SetDatabaseDefaults();

                // Extrude 3dsolid to required height.
                //
                acSol.Extrude(cRegione, Height, 0);

                // Append 3dsolid object to database.
                //

                if (!string.IsNullOrEmpty(csLayerName))
                    acSol.Layer = csLayerName;

                Document doc = Program.AnpDocument.ActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    Database AcDb = doc.Database;
                    {
                        using (Transaction tm = AcDb.TransactionManager.StartTransaction())
                        {
                            using (BlockTableRecord acBlkTblRec = (BlockTableRecord)tm.GetObject(AcDb.CurrentSpaceId,
                                            OpenMode.ForWrite))
                            {
                                acBlkTblRec.AppendEntity(acSol);
                            }

                            tm.AddNewlyCreatedDBObject(acSol, true);
                            tm.Commit();
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception es)
            {
                EditorWriteMessage(es.Message);
            }
        }

        /// <summary>
        /// Raises the points by dHeight, draws the raised copy through COM, and builds a mesh strip
        /// between the raised and original points. It then triangulates a surface on csLayerName
        /// with the raised polyline as the outer border and csLayerName plus ".txt" as the file
        /// name argument.
        /// </summary>
        public static void ExtrudePolylineMesh(List<Point3d> cPolyPoints, string csLayerName, double dHeight)
        {
            Matrix3d cMat = new Matrix3d();
            // Identity is passed so the strip is drawn without any transform.
            cMat = Matrix3d.Identity;

            List<Point3d> aL = new List<Point3d>();
            foreach (Point3d pt in cPolyPoints)
            {
                Point3d aA = new Point3d(pt.X, pt.Y, pt.Z + dHeight);
                aL.Add(aA);
            }

            Acad3DPolyline acPLine = DrawPolyline3D(aL, csLayerName, false);
            ObjectId idNext = new ObjectId(new IntPtr(acPLine.ObjectID));

            DrawMeshFromStrip(aL, cPolyPoints, csLayerName, cMat);
            AnpModel cModel = new AnpModel(csLayerName);
            // The model wraps only the raised polyline under csLayerName.
            cModel.AddLayer(new AnpLayer(csLayerName, idNext));

            AnpTerrainMng cTriangulate = new AnpTerrainMng();
            cTriangulate.ClearBeforeTriangulate = false;
            List<AcadEntity> LayersFix = new List<AcadEntity>();
            AnpBorder cBorder = new AnpBorder(AnpCustomResource.msgContEsterno, idNext, AnpBorderType.OUT, false, "");
            cTriangulate.CreateSurfaceWithBorders(csLayerName, 0, cModel, ObjectId.Null, cBorder, new List<AnpBorder>(), 50000, false, ref LayersFix, csLayerName + ".txt", 0, false);
        }

        /// <summary>
        /// Same steps as ExtrudePolylineMesh, but the raised polyline and the strip are added
        /// through the transaction helpers. The ObjectId comes back directly, with no conversion
        /// from a COM id.
        /// </summary>
        public static void ExtrudePolylineMeshTransaction(List<Point3d> cPolyPoints, string csLayerName, double dHeight)
        {
            Matrix3d cMat = new Matrix3d();
            cMat = Matrix3d.Identity;

            List<Point3d> aL = new List<Point3d>();
            foreach (Point3d pt in cPolyPoints)
            {
                Point3d aA = new Point3d(pt.X, pt.Y, pt.Z + dHeight);
                aL.Add(aA);
            }

            ObjectId idNext = Add3DPolyTransaction(aL, csLayerName);
            DrawMeshFromStripTransaction(aL, cPolyPoints, csLayerName, cMat);

            AnpModel cModel = new AnpModel(csLayerName);
            cModel.AddLayer(new AnpLayer(csLayerName, idNext));

            AnpTerrainMng cTriangulate = new AnpTerrainMng();
            cTriangulate.ClearBeforeTriangulate = false;
            List<AcadEntity> LayersFix = new List<AcadEntity>();
            AnpBorder cBorder = new AnpBorder(AnpCustomResource.msgContEsterno, idNext, AnpBorderType.OUT, false, "");
            cTriangulate.CreateSurfaceWithBorders(csLayerName, 0, cModel, ObjectId.Null, cBorder, new List<AnpBorder>(), 50000, false, ref LayersFix, csLayerName + ".txt", 0, false);
        }

        /// <summary>
        /// Projects the points onto the plane through the first point's elevation with a Z normal,
        /// builds a closed lightweight polyline from them and adds a region on csLayerName. The
        /// polyline itself is not added to the database here.
        /// </summary>
        public static void ExtrudePolylineToSolidEx(List<Point3d> cPolyPoints, string csLayerName, double dHeight)
        {
            Point3d cStart = cPolyPoints[0];

            Vector3d cN = new Vector3d(0, 0, 1);
            Plane cPlane = new Plane(new Point3d(0, 0, cStart.Z), cN);
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            // Set new polyline as default.
            //
            cPoly.SetDatabaseDefaults();

            // Populate the polyline with the projected points.
            //
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                // Convert2d drops the component along the plane normal, so points at other
                // elevations are flattened onto the plane.
                Point2d cPOint = cPolyPoints[i].Convert2d(cPlane);
                double x = cPOint.X;
                double y = cPOint.Y;
                cPoly.AddVertexAt(i, new Point2d(x, y), 0, 0, 0);
            }

            // Close polyline
            cPoly.Closed = true;

            // Add a region from the polyline to the database.
            //
            AddRegion(cPoly, csLayerName, out Region cRegion);
        }

        /// <summary>
        /// Turns the extents into four corners, min, (maxX,minY,0), max and (minX,maxY,0), and adds
        /// a region from them. Extents (0,0,0) to (10,5,0) give (0,0), (10,0), (10,5) and (0,5). It
        /// returns true whatever happens.
        /// </summary>
        public static bool DrawRegion(Extents3d cExt, string csLayer)
        {
            Point3dCollection cPoints = new Point3dCollection();
            cPoints.Add(cExt.MinPoint);
            Point3d cPointB = new Point3d(cExt.MaxPoint.X, cExt.MinPoint.Y, 0);
            cPoints.Add(cPointB);
            cPoints.Add(cExt.MaxPoint);
            Point3d cPointC = new Point3d(cExt.MinPoint.X, cExt.MaxPoint.Y, 0);
            cPoints.Add(cPointC);
            DrawRegion(cPoints, csLayer);
            return true;
        }
        /// <summary>
        /// A temporary closed simple Polyline3d, never added to the database, is the source of the
        /// region and is disposed afterwards. It returns true whatever AddRegion reports.
        /// </summary>
        public static bool DrawRegion(Point3dCollection cPoints, string csLayer)
        {
            Polyline3d poly3 = new Polyline3d(Poly3dType.SimplePoly, cPoints, true);

            AddRegion(poly3, csLayer, out Region cRegion);

            poly3.Dispose();

            return true;

        }
    }
}
