/*
 * Wraps the AutoCAD and Civil 3D APIs that the rest of the program uses. It covers interactive
 * prompts for entities, points, values and angles; reading vertices from polylines, polyface
 * meshes and faces; creating polylines, lines, text, faces, blocks and solids through COM; and
 * height lookups on surfaces. Most members first check Program.LandDocument.DocumentDestroyed and
 * then lock the active document before they touch the editor or the database. Prompt methods
 * return integer codes (0 success, 1 cancel or no document, 2 error or empty selection, 3 bare
 * Enter), while readers and lookups return bool. Points move either as Point3d or as double[3]
 * triples, and SplitPolyArray output is turned into triples before Create3DPolyLine draws it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;

namespace Virtual
{
    /// <summary>
    /// Every member is static, so the class is only used through its type name and holds no state
    /// of its own.
    /// </summary>
    class RensavikPromptMng
    {
        /// <summary>
        /// Commits and then disposes in one call; the vertex readers use it on their success path.
        /// </summary>
        static void CommitTransaction(Transaction myT)
        {
            myT.Commit();
            myT.Dispose();
        }

        /// <summary>
        /// Appends an entity that is not yet in any database to model space, on csLayerName, and
        /// returns its new id. Unlike Create3DPolyLine, it creates no layer, so the layer has to
        /// exist already. If any step throws, the result is false and the using block disposes the
        /// transaction without a commit, so nothing is added.
        /// </summary>
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            cEntityId = ObjectId.Null;

            Database acCurDb = Program.LandDocument.ActiveDatabase;

            using (Transaction myT =
                         acCurDb.TransactionManager.StartTransaction())
            {
                // The block table is opened only to find model space. Model space must be open for
                // write so that AppendEntity can add to it.
                BlockTable bt = (BlockTable)myT.GetObject(acCurDb.BlockTableId,
                                                           OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)myT.GetObject(bt[BlockTableRecord.ModelSpace],
                                                                          OpenMode.ForWrite);
                try
                {
                    //append the new entity to the database
                    cEntity.Layer = csLayerName;
                    ms.AppendEntity(cEntity);
                    // Registering the new object with the transaction lets the commit below make
                    // it permanent along with the append.
                    acCurDb.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);

                    cEntityId = cEntity.ObjectId;

                    myT.Commit();

                    return true;

                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Prompts for one entity, optionally limited to a DXF type name, and opens it for read.
        /// Returns 0 with cEntity set. Returns 1 for a destroyed document, a cancel, or an
        /// exception while opening. Returns 2 for a prompt error or a selection that yields no ids.
        /// </summary>
        public static int SelectEntity(out Entity cEntity,
                                       string csType,
                                       string csPrompt)
        {
            cEntity = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return 1;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            // The document stays locked for the whole prompt and the read, and is released when
            // this using block ends.
            using (DocumentLock itoker = acDoc.LockDocument())
            {
                // Set focus to AutoCAD UI. It should have been already happen but in some cases not
                RensavikUtil.AcSetFocus();

                // An empty or null prompt falls back to the resource message, so callers may pass
                // null.
                if (string.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = RensavikCustomResource.msgSelectEnt;
                }

                Editor ed = Program.LandDocument.ActiveEditor;


                PromptSelectionOptions PrO;
                PrO = new PromptSelectionOptions();
                PrO.MessageForAdding = csPrompt;
                // SingleOnly ends the prompt after one pick or window. Only the first id of the
                // result is used below either way.
                PrO.SingleOnly = true;

                PromptSelectionResult PrS;

                // csType becomes a DxfCode.Start filter, so the editor only accepts entities whose
                // DXF type name matches, for example AECC_TIN_SURFACE. An empty type means no
                // filter.
                if (!string.IsNullOrEmpty(csType))
                {
                    TypedValue[] acTypValAr = new TypedValue[1];
                    object acObj = csType;

                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, acObj), 0);
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                    PrS = ed.GetSelection(PrO, acSelFtr);
                }
                else
                {
                    PrS = ed.GetSelection(PrO);
                }

                // Only Cancel and Error become codes. Any other status goes on to the null check
                // on the selection value.
                if (PrS.Status == PromptStatus.Cancel)
                {
                    return 1;
                }
                else if (PrS.Status == PromptStatus.Error)
                {
                    return 2;
                }

                SelectionSet ss = PrS.Value;

                if (ss == null)
                {
                    return 2;
                }

                Database acCurDb = Program.LandDocument.ActiveDatabase;

                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The loop returns on its first pass, so only the first selected id is
                        // read. The third argument, openErased true, lets an erased object still
                        // be returned. The transaction is committed before the entity is handed
                        // back.
                        ObjectId[] entList = ss.GetObjectIds();
                        foreach (ObjectId id in entList)
                        {
                            cEntity = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                            trans.Commit();

                            return 0;

                        }
                    }
                    catch
                    {
                        return 1;
                    }
                }

                // Reached only when the selection held no ids, because the loop body always
                // returns.
                return 2;
            }
        }

        /// <summary>
        /// Uses the same prompt and filter flow as SelectEntity, but accepts many picks and returns
        /// only the ids, without opening the objects, so no transaction is needed. cEntitiesId is
        /// an empty array, never null, on every path that fails.
        /// </summary>
        public static int SelectEntities(out ObjectId[] cEntitiesId,
                                       string csType,
                                       string csPrompt)
        {
            cEntitiesId = new ObjectId[0];

            if (Program.LandDocument.DocumentDestroyed)
            {
                return 1;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                // Set focus to AutoCAD UI. It should have been already happen but in some cases not
                RensavikUtil.AcSetFocus();

                if (string.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = RensavikCustomResource.msgSelectEnt;
                }

                PromptSelectionOptions PrO;
                PrO = new PromptSelectionOptions();
                PrO.MessageForAdding = csPrompt;
                PrO.SingleOnly = false;
                // AllowDuplicates false keeps an object that is picked twice from appearing twice
                // in the result.
                PrO.AllowDuplicates = false;

                Editor ed = Program.LandDocument.ActiveEditor;

                PromptSelectionResult PrS;
                if (!string.IsNullOrEmpty(csType))
                {
                    TypedValue[] acTypValAr = new TypedValue[1];
                    object acObj = csType;

                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, acObj), 0);
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                    PrS = ed.GetSelection(PrO, acSelFtr);
                }
                else
                {
                    PrS = ed.GetSelection(PrO);
                }

                if (PrS.Status == PromptStatus.Cancel)
                {
                    return 1;
                }
                else if (PrS.Status == PromptStatus.Error)
                {
                    return 2;
                }

                SelectionSet ss = PrS.Value;

                if (ss == null)
                {
                    return 2;
                }

                try
                {
                    cEntitiesId = ss.GetObjectIds();

                    return 0;

                }
                catch (System.Exception e)
                {
                    Editor acEd = Program.LandDocument.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + e.ToString());

                    return 1;
                }
            }


        }
        /// <summary>
        /// Asks for one point. AllowNone makes a bare Enter come back as PromptStatus.None, which
        /// is reported as 3 so that SelectPoints can tell it from cancel (1) and error (2). cPoint
        /// stays Point3d.Origin whenever the result is not 0.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            // Set focus to AutoCAD UI. It should have been already happen but in some cases not
            RensavikUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
            {
                // The default prompt gets a leading newline so it starts on a new command-line
                // row.
                csPrompt = "\n" + RensavikCustomResource.msgSelectPoint;
            }

            cPoint = Point3d.Origin;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return 1;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                PromptPointOptions PntOps;
                PntOps = new PromptPointOptions(csPrompt);
                PntOps.AllowNone = true;

                Editor ed = Program.LandDocument.ActiveEditor;
                PromptPointResult PntRslt;
                // The returned point is in the coordinates the editor reports, with no transform
                // applied here.
                PntRslt = ed.GetPoint(PntOps);

                if (PntRslt.Status == PromptStatus.Cancel)
                {
                    return 1;
                }
                else if (PntRslt.Status == PromptStatus.Error)
                {
                    return 2;
                }
                else if (PntRslt.Status == PromptStatus.None)
                {
                    return 3;
                }

                cPoint = PntRslt.Value;
                return 0;

            }

        }

        /// <summary>
        /// Asks for a real number, with the resource value message as the default prompt. Only
        /// Cancel (1) and Error (2) are turned into codes; every other status returns 0 with the
        /// prompt result's Value.
        /// </summary>
        public static int GetValue(out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return 1;
            }

            // Set focus to AutoCAD UI. It should have been already happen but in some cases not
            RensavikUtil.AcSetFocus();

            Document acDoc = Program.LandDocument.ActiveDocument;
            using (DocumentLock itoker = acDoc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = "\n" + RensavikCustomResource.msgInsertValue;
                }

                PromptDoubleOptions DouOps = new PromptDoubleOptions(csPrompt);
                // AllowNone lets the user press Enter without typing a number.
                DouOps.AllowNone = true;

                Editor ed = Program.LandDocument.ActiveEditor;
                PromptDoubleResult DouRslt= ed.GetDouble(DouOps);

                if (DouRslt.Status == PromptStatus.Cancel)
                {
                    return 1;
                }
                else if (DouRslt.Status == PromptStatus.Error)
                {
                    return 2;
                }

                cValue = DouRslt.Value;

                return 0;
            }            
        }

        /// <summary>
        /// Asks for an angle through Editor.GetAngle, which takes either typed input or two picked
        /// points, and returns the value as the editor reports it. The codes match those of
        /// GetValue, and the default prompt reuses the value message.
        /// </summary>
        public static int GetAngle(out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return 1;
            }

            // Set focus to AutoCAD UI. It should have been already happen but in some cases not
            RensavikUtil.AcSetFocus();

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = "\n" + RensavikCustomResource.msgInsertValue;
                }
                
                Editor ed = Program.LandDocument.ActiveEditor;
                PromptDoubleResult DouRslt = ed.GetAngle(csPrompt);

                if (DouRslt.Status == PromptStatus.Cancel)
                {
                    return 1;
                }
                else if (DouRslt.Status == PromptStatus.Error)
                {
                    return 2;
                }

                cValue = DouRslt.Value;

                return 0;

            }

        }

        /// <summary>
        /// Asks for exactly numPoints picks. It gives up on cancel, error or a bare Enter (code 3).
        /// </summary>
        public static bool SelectPoints(int numPoints, out ArrayList cPointsLine)
        {

            Point3d pnt0 = Point3d.Origin;
            cPointsLine = new ArrayList();
           
            // Prompts are numbered from 1, and points are stored in pick order. Example: with
            // numPoints 3, a cancel at point 2 returns false and leaves cPointsLine holding only
            // point 1. A numPoints of 0 or less returns true with an empty list.
            for (int i = 1; i <= numPoints; i++)
            {
                int SlctRslt = RensavikPromptMng.SelectPoint(out pnt0, "\n" + RensavikCustomResource.msgSelectPointi + " " + i.ToString());

                if (SlctRslt == 1)
                {
                    return false;
                }
                else if (SlctRslt == 2 || SlctRslt == 3)
                {
                    return false;
                }

                // Each entry is a boxed Point3d, the form SplitPolyArray casts its input to.
                cPointsLine.Add(pnt0);
            }

            return true;
        }

        /// <summary>
        /// Reads each vertex of a lightweight polyline as a Point3d with Z set to 0, in vertex
        /// order, into an ArrayList that can go straight into SplitPolyArray. Bulges are not read,
        /// so an arc segment comes back only as its two end vertices.
        /// </summary>
        public static ArrayList GetPointsFromPolyline(Polyline cPolyLine)
        {
            ArrayList listPoly = new ArrayList();

            int numPoints = cPolyLine.NumberOfVertices;

            for (int i = 0; i < numPoints; i++)
            {
                Point2d pt = cPolyLine.GetPoint2dAt(i);
                listPoly.Add(new Point3d(pt.X, pt.Y, 0));
            }

            return listPoly;
        }

        /// <summary>
        /// Does the same vertex read as GetPointsFromPolyline, but returns a typed
        /// List&lt;Point3d&gt;.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(Polyline cPolyLine)
        {
            List<Point3d> listPoly = new List<Point3d>();

            int numPoints = cPolyLine.NumberOfVertices;

            for (int i = 0; i < numPoints; i++)
            {
                Point2d pt = cPolyLine.GetPoint2dAt(i);
                listPoly.Add(new Point3d(pt.X, pt.Y, 0));
            }

            return listPoly;
        }

        /// <summary>
        /// Reads the vertices of a 3D polyline into an ArrayList of double[3] arrays {X, Y, Z},
        /// which is the form Create3DPolyLine and CreatePolyLine flatten. Returns false for a
        /// destroyed document, an invalid or erased polyline, or an exception.
        /// </summary>
        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Enumerating a Polyline3d yields the ids of its vertices. Each id is
                        // opened in the transaction, and any object that is not a PolylineVertex3d
                        // is skipped.
                        foreach (ObjectId oid in cPoly3D)
                        {
                            double[] arrPoint = new double[3];
                            PolylineVertex3d vertexEnt = trans.GetObject(oid, OpenMode.ForRead) as PolylineVertex3d;
                            if (vertexEnt != null)
                            {
                                arrPoint[0] = vertexEnt.Position.X;
                                arrPoint[1] = vertexEnt.Position.Y;
                                arrPoint[2] = vertexEnt.Position.Z;

                                cPolyLinePoints.Add(arrPoint);
                            }
                        }

                        CommitTransaction(trans);

                        return true;
                    }
                    catch (System.Exception e)
                    {
                        trans.Commit();

                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Editor acEd = Program.LandDocument.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + e.ToString());

                        return false;
                    }
                }


            }

        }

        /// <summary>
        /// Reads vertex coordinates through the COM wrapper of the mesh. get_Coordinate(i) gives
        /// the {X, Y, Z} of vertex i, which becomes a Point3d. Only the vertex list is read, not
        /// the face records, and the method always returns true.
        /// </summary>
        public static bool GetPointsFromPolyFaceMesh(PolyFaceMesh cPolyFace, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();

            AcadPolyfaceMesh pFaceMesh = cPolyFace.AcadObject as AcadPolyfaceMesh;

            var primative = pFaceMesh.get_Coordinate(0);

            for (int i = 0; i < pFaceMesh.NumberOfVertices; ++i)
            {
                double[] points = pFaceMesh.get_Coordinate(i) as double[];

                Point3d face = new Point3d(points[0], points[1], points[2]);

                cPoints.Add(face);
            }

            return true;
        }

        /// <summary>
        /// Explodes the mesh into a new DBObjectCollection and keeps only the Face objects. The
        /// mesh itself is left unchanged, and the faces are not added to any database. Returns
        /// false only when exploding gave nothing, so true can still come with an empty list.
        /// </summary>
        public static bool GetTrianglesFromPolyFaceMesh(PolyFaceMesh cPolyFace, out List<Face> cTriangles)
        {
            cTriangles = new List<Face>();

            DBObjectCollection dbC = new DBObjectCollection();
            cPolyFace.Explode(dbC);

            if (dbC == null || dbC.Count == 0)
            {
                return false;
            }
            
               
            foreach (DBObject obj in dbC)
            {
                Face face = obj as Face;
                if (face != null)
                {
                    cTriangles.Add(face);                    
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the three corners of a Face that holds a triangle. A Face always has four
        /// corners, and a triangle repeats one of them as the fourth: either the third (0,1,2,2) or
        /// the first (0,1,2,0). In both cases corners 0, 1 and 2 form the triangle. A real
        /// quadrilateral or an object that is not a Face gives false and an empty list, so the
        /// elevation helpers skip it.
        /// </summary>
        public static bool GetPointsFromFace(DBObject cEntity, out List<Point3d> cTrianglePoints)
        {
            cTrianglePoints = new List<Point3d>();

            Face face = cEntity as Face;
            if (face == null)
            {
                return false;
            }

            if (face.GetVertexAt(2) == face.GetVertexAt(3) ||
                face.GetVertexAt(0) == face.GetVertexAt(3))
            {
                 cTrianglePoints.Add(face.GetVertexAt(0));
                 cTrianglePoints.Add(face.GetVertexAt(1));
                 cTrianglePoints.Add(face.GetVertexAt(2));
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does the same read as GetPointsFrom3DPolyLine, but each entry is a Point3d, which is the
        /// form SplitPolyArray casts to. CreateSplit3DPolyLine uses this overload for that reason.
        /// </summary>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId oid in cPoly3D)
                        {
                            PolylineVertex3d vertexEnt = trans.GetObject(oid, OpenMode.ForRead) as PolylineVertex3d;
                            if (vertexEnt != null)
                            {
                                Point3d pnt = new Point3d(vertexEnt.Position.X, vertexEnt.Position.Y, vertexEnt.Position.Z);
                                cPolyLinePoints.Add(pnt);
                            }
                        }

                        CommitTransaction(trans);

                        return true;
                    }
                    catch (System.Exception e)
                    {
                        trans.Commit();

                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Editor acEd = Program.LandDocument.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + e.ToString());

                        return false;
                    }
                }
            }
            
        }

        /// <summary>
        /// A typed List&lt;Point3d&gt; version of the overload above, with the same checks and
        /// error handling.
        /// </summary>
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out List<Point3d> cPolyLinePoints)
        {
            cPolyLinePoints = new List<Point3d>();

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }
            
            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId oid in cPoly3D)
                        {
                            PolylineVertex3d vertexEnt = trans.GetObject(oid, OpenMode.ForRead) as PolylineVertex3d;
                            if (vertexEnt != null)
                            {
                                Point3d pnt = new Point3d(vertexEnt.Position.X, vertexEnt.Position.Y, vertexEnt.Position.Z);
                                cPolyLinePoints.Add(pnt);
                            }
                        }

                        CommitTransaction(trans);

                        return true;
                    }
                    catch (System.Exception e)
                    {
                        trans.Commit();

                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Editor acEd = Program.LandDocument.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + e.ToString());

                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Reads the vertices of an old-style 2D polyline into an ArrayList of double[3] arrays, in
        /// the same way as GetPointsFrom3DPolyLine. Vertex2d.Position is used as stored, with no
        /// transform applied.
        /// </summary>
        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out ArrayList cPolyLinePoints)
        {
            cPolyLinePoints = new ArrayList();

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cPoly2D.ObjectId.IsValid || cPoly2D.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId oid in cPoly2D)
                        {
                            Vertex2d vertexEnt = trans.GetObject(oid, OpenMode.ForRead) as Vertex2d;
                            if (vertexEnt != null)
                            {
                                double[] arrPoint = {vertexEnt.Position.X, vertexEnt.Position.Y, vertexEnt.Position.Z };

                                cPolyLinePoints.Add(arrPoint);
                            }
                        }

                        CommitTransaction(trans);

                        return true;
                    }
                    catch (System.Exception e)
                    {
                        trans.Commit();

                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Editor acEd = Program.LandDocument.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + e.ToString());

                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 3D polyline in model space through the COM database and returns it. cPointsLine
        /// must hold double[] triples, which are copied in order into one flat array as Add3DPoly
        /// expects. Example: {1,2,3} and {4,5,6} become {1,2,3,4,5,6}. Returns null only for a
        /// destroyed document.
        /// </summary>
        public static Acad3DPolyline Create3DPolyLine(ArrayList cPointsLine, string csLayerName, bool bLayerIsHidden)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                // The array is sized at three values per entry, so every entry has to be a
                // three-element array.
                double[] arrPoints = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (double[] cP in cPointsLine)
                {
                    foreach (double m in cP)
                    {
                        double px = (double)m;
                        arrPoints[i] = px; i++;
                    }
                }

                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                Acad3DPolyline addedLine = acDBObj.ModelSpace.Add3DPoly(arrPoints);

                // When a layer name is given, the layer is first created through
                // RensavikLayerMngr, passing bLayerIsHidden, and then assigned. An empty name
                // leaves the polyline's layer as it was created.
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    RensavikLayerMngr yguardlyr = new RensavikLayerMngr();
                    ObjectId layrId;
                    yguardlyr.Create(csLayerName, true, null, bLayerIsHidden, out layrId);

                    addedLine.Layer = csLayerName;
                }

                return addedLine;
            }

        }

        /// <summary>
        /// Turns Point3d entries into double[3] triples, which links the output of
        /// GetPoints3DFromPolyline3D to the input of Create3DPolyLine.
        /// </summary>
        public static void ConvertPoints3DinXYZ(ArrayList cPointsIn, out ArrayList cPointsOut)
        {
            cPointsOut = new ArrayList();

            foreach (Point3d pnt in cPointsIn)
            {
                double[] pointXYZ ={pnt.X, pnt.Y, pnt.Z };

                cPointsOut.Add(pointXYZ);
            }
        }

        /// <summary>
        /// Uses the same flattening as Create3DPolyLine, but draws an old-style polyline through
        /// AddPolyline and always creates the layer with the hidden flag false.
        /// </summary>
        public static AcadPolyline CreatePolyLine(ArrayList cPointsLine, string csLayerName)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                double[] arrPoints = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (double[] cP in cPointsLine)
                {
                    foreach (double m in cP)
                    {
                        double px = (double)m;
                        arrPoints[i] = px; i++;
                    }
                }

                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                AcadPolyline addedLine = acDBObj.ModelSpace.AddPolyline(arrPoints);

                if (!string.IsNullOrEmpty(csLayerName))
                {
                    RensavikLayerMngr yguardlyr = new RensavikLayerMngr();
                    ObjectId layrId;
                    yguardlyr.Create(csLayerName, true, null, false, out layrId);
                   
                    addedLine.Layer = csLayerName;
                }

                return addedLine;
            }

        }

        /// <summary>
        /// Adds a line in model space between two {X, Y, Z} arrays. The new object is not returned.
        /// </summary>
        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                acDBObj.ModelSpace.AddLine(cPoint1, cPoint2);
            }
        }

        /// <summary>
        /// Works like the overload above, but assigns csCurLayer when one is given. No layer is
        /// created here, unlike in Create3DPolyLine.
        /// </summary>
        public static void DrawLine(string csCurLayer, double[] cPoint1, double[] cPoint2)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                AcadLine addedLine = acDBObj.ModelSpace.AddLine(cPoint1, cPoint2);

                if (!string.IsNullOrEmpty(csCurLayer))
                {
                    addedLine.Layer = csCurLayer;
                }
            }

        }

        /// <summary>
        /// Adds single-line text at cPoint1 with height dHeight in model space. Does nothing when
        /// the document is destroyed.
        /// </summary>
        public static void DrawText(string csText, double[] cPoint1, double dHeight)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                acDBObj.ModelSpace.AddText(csText, cPoint1, dHeight);
            }
        }

        /// <summary>
        /// Adds a 3D face from four corners. A triangle can be drawn by repeating a corner, which
        /// is the layout GetPointsFromFace recognises when faces are read back.
        /// </summary>
        public static void DrawFace(string csCurLayer, double[] cPoint1, double[] cPoint2, double[] cPoint3, double[] cPoint4)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acDBObj = Program.LandDocument.ActiveAcadDatabase;
                Acad3DFace faceAdded = acDBObj.ModelSpace.Add3DFace(cPoint1, cPoint2, cPoint3, cPoint4);

                if (!string.IsNullOrEmpty(csCurLayer))
                {
                    faceAdded.Layer = csCurLayer;
                }
            }

        }

        /// <summary>
        /// Opens the id for read and returns the object only if it is a lightweight Polyline. Any
        /// other type gives false with cPolyLine null. The transaction is committed before the
        /// object is handed back.
        /// </summary>
        public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline cPolyLine)
        {
            cPolyLine = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cPolyId.IsValid || cPolyId.IsErased)
            {
                return false;
            }
            
            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Program.LandDocument.ActiveDatabase;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    cPolyLine = trans.GetObject(cPolyId, OpenMode.ForRead) as Polyline;
                    trans.Commit();

                    if (cPolyLine == null) return false;

                    return true;

                }
            } 
        }

        public static bool GetEntityById(int cObjectId, out DBObject cEntity)
        {
            // Wraps the integer as the pointer of an ObjectId and passes it to the ObjectId
            // overload, whose IsValid check rejects a null pointer.
            ObjectId objId = new ObjectId(new IntPtr(cObjectId));

            return GetEntityById(objId, out cEntity);
        }

        /// <summary>
        /// Returns true for any valid id that is not erased, whatever the object type is, so
        /// callers cast cEntity themselves.
        /// </summary>
        public static bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            cEntity = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }
            
            if (!cObjectId.IsValid || cObjectId.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Program.LandDocument.ActiveDatabase;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    cEntity = trans.GetObject(cObjectId, OpenMode.ForRead);
                    trans.Commit();

                    return true;

                }
            } 
        }

        /// <summary>
        /// Collects the ids of every entity in the drawing whose DXF type name matches csEntType,
        /// using SelectAll with no user prompt. When nothing matches, objIdArray is set to null and
        /// false is returned, even if the caller filled it beforehand.
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }


            Editor ed = Program.LandDocument.ActiveEditor;
            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                try
                {
                    TypedValue[] acTypValAr = new TypedValue[1];
                    object acObj = csEntType;

                    acTypValAr.SetValue(new TypedValue((int)DxfCode.Start, acObj), 0);
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                    PromptSelectionResult res = ed.SelectAll(acSelFtr);


                    // SelectAll with no match gives a null Value rather than an empty set, which
                    // is why null is tested here.
                    SelectionSet sS = res.Value;

                    if (sS == null)
                    {
                        return false;
                    }

                    objIdArray = sS.GetObjectIds();

                }
                catch (System.Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                    ed.WriteMessage("Unexpected Error: " + e.ToString());

                    return false;
                }


                return true;
            }


        }

        public static void Regen()
        {
        }

        /// <summary>
        /// Passes the id, base point and angle to DOTNETARX.Tools.Rotate while the document is
        /// locked. An invalid or erased id gives false. Exceptions are written to the command line
        /// and also give false.
        /// </summary>
        public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cObjectId.IsValid || cObjectId.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                try
                {
                    DOTNETARX.Tools.Rotate(cObjectId, cPoint, dAngle);
             
                    return true;

                }
                catch (System.Exception e)
                {
                    Editor ed = Program.LandDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + e.ToString());

                    return false;
                }
            }

        }

        /// <summary>
        /// Passes the id, base point and factor to DOTNETARX.Tools.Scale with the same lock, checks
        /// and error handling as RotateByEntityId.
        /// </summary>
        public static bool ScaleByEntityId(ObjectId cObjectId, Point3d cPoint, double dScale)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cObjectId.IsValid || cObjectId.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                try
                {
                    DOTNETARX.Tools.Scale(cObjectId, cPoint, dScale);

                    return true;

                }
                catch (System.Exception e)
                {
                    Editor ed = Program.LandDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + e.ToString());

                    return false;
                }
            }

        }

        /// <summary>
        /// Writes the text to the command line while the document is locked. No newline is added,
        /// so callers include their own.
        /// </summary>
        public static void EditorWriteMessage(string csText)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Editor acEd = Program.LandDocument.ActiveEditor;
                acEd.WriteMessage(csText);
            }
        }

        /// <summary>
        /// Resamples a lightweight polyline with SplitPolyArray and draws the result as a 3D
        /// polyline on csLayer. The points come from GetPointsFromPolyline and so have Z 0. The
        /// returned list holds Point3d values, which are turned into triples only for drawing. An
        /// empty polyline returns an empty list and draws nothing.
        /// </summary>
        public static ArrayList CreateSplitPolyLine(Polyline cPoly, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex)
        {
            ArrayList arrayPolyline;
            ArrayList arrayPointsOne = GetPointsFromPolyline(cPoly);

            bool succes = RensavikPromptMng.SplitPolyArray(dLen, arrayPointsOne, bVertex, out arrayPolyline);
            if (!succes)
            {
                return arrayPolyline;
            }
            
            ArrayList arrayNewPointsOne = new ArrayList();
            double[] arrayPo;
            foreach (Point3d cP in arrayPolyline)
            {
                arrayPo = new double[3] { cP.X, cP.Y, cP.Z };
                arrayNewPointsOne.Add(arrayPo);
            }

            Create3DPolyLine(arrayNewPointsOne, csLayer, bLayerIsHidden);

            return arrayPolyline;
        }

        /// <summary>
        /// The 3D counterpart of CreateSplitPolyLine. It also returns the drawn polyline through
        /// cPolySplit, which stays null when nothing is drawn. It reads vertices through the
        /// ArrayList overload of GetPoints3DFromPolyline3D because SplitPolyArray casts each entry
        /// to Point3d.
        /// </summary>
        public static ArrayList CreateSplit3DPolyLine(Polyline3d cPoly3D, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex, out Acad3DPolyline cPolySplit)
        {
            cPolySplit = null;

            ArrayList arrayPointsOne;
            RensavikPromptMng.GetPoints3DFromPolyline3D(cPoly3D, out arrayPointsOne);

            ArrayList arrayPolyline;

            bool succes = RensavikPromptMng.SplitPolyArray(dLen, arrayPointsOne, bVertex, out arrayPolyline);
            if (!succes)
            {
                return arrayPolyline;
            }

            ArrayList arrayNewPointsOne = new ArrayList();
            double[] arrayPo;
            foreach (Point3d cP in arrayPolyline)
            {
                arrayPo = new double[3] { cP.X, cP.Y, cP.Z };
                arrayNewPointsOne.Add(arrayPo);
            }

            cPolySplit = RensavikPromptMng.Create3DPolyLine(arrayNewPointsOne, csLayer, bLayerIsHidden);

            return arrayPolyline;
        }

        /// <summary>
        /// Places points every dLen along the whole path, measured continuously across vertices,
        /// and ends with the path's last vertex. With bVertex false, the output starts with the
        /// first vertex and then holds only the evenly spaced points. With bVertex true, every
        /// original vertex except the last is also kept, in order. dLen must be positive, or the
        /// inner loop never advances. Returns false only for an empty input.
        /// </summary>
        public static bool SplitPolyArray(double dLen, ArrayList cArrayVtx, bool bVertex, out ArrayList cArrayNewVtx)
        {
            cArrayNewVtx = new ArrayList();

            if (cArrayVtx.Count == 0)
            {
                return false;
            }

            Point3d pnt;
            if (!bVertex)
            {
                pnt = (Point3d)cArrayVtx[0];
                cArrayNewVtx.Add(pnt);

            }
            
            // Carries the distance covered since the last point placed from one segment to the
            // next.
            double dDist4End = 0;
            
            // Each pass handles the segment from vertex i to vertex i+1. A single-vertex input
            // skips the loop, so that vertex appears twice when bVertex is false and once when it
            // is true.
            for (int i = 0; i < cArrayVtx.Count-1;i++ )
            {
                pnt = (Point3d)cArrayVtx[i];
                Point3d pnt2 = (Point3d)cArrayVtx[i+1];

                if (bVertex)
                {
                    cArrayNewVtx.Add(pnt);
                }

                LineSegment3d line = new LineSegment3d(pnt, pnt2);
                
                // The next point falls dLen after the last point placed, which may lie on an
                // earlier segment.
                double dNext = dLen - dDist4End;
                // dSegLen is the straight distance between the vertices; BaryComb below takes
                // fractions of this same length.
                double dSegLen = pnt.DistanceTo(pnt2);
                
                while (dNext < dSegLen)
                {
                    // BaryComb takes a fraction of the current segment. For example, two segments
                    // of length 3 with dLen 4 give a point at 1/3 along the second segment.
                    Point3d ptMid = line.BaryComb(dNext / dSegLen);
                    cArrayNewVtx.Add(ptMid);

                    // Points are placed while dNext is strictly below the segment length, so no
                    // spaced point lands exactly on the segment's end vertex.
                    dNext += dLen;
                }

                // dDist4End becomes the length walked on this segment after its last placed point.
                // In the example above, the first segment places nothing and carries 3 - (4 - 4) =
                // 3. The second places a point at 1, moves dNext to 5 and carries 3 - (5 - 4) = 2,
                // so the next point falls 2 into a third segment.
                dDist4End = dSegLen - (dNext - dLen);
                
            }

            // The last vertex always closes the output, whatever bVertex is.
            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);

            return true;
        }

        /// <summary>
        /// Places points on each segment separately: the first is dLen2 from the segment start, and
        /// the following ones step by dLen and dLen2 in turn. Unlike the single-length overload,
        /// the distance restarts at every vertex, while the alternation index NSIdx carries on
        /// across segments. The first vertex, kept vertices and last vertex follow the same bVertex
        /// rule. Both lengths must be positive.
        /// </summary>
        public static bool SplitPolyArray(double dLen, double dLen2, ArrayList cArrayVtx, bool bVertex, out ArrayList cArrayNewVtx)
        {
            cArrayNewVtx = new ArrayList();

            if (cArrayVtx.Count == 0)
            {
                return false;
            }

            Point3d pnt;
            if (!bVertex)
            {
                pnt = (Point3d)cArrayVtx[0];
                cArrayNewVtx.Add(pnt);

            }

            // NSIdx counts the points placed so far and chooses the next step: an even count adds
            // dLen and an odd count adds dLen2.
            int NSIdx = 0;

            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                pnt = (Point3d)cArrayVtx[i];
                Point3d pnt2 = (Point3d)cArrayVtx[i + 1];

                if (bVertex)
                {
                    cArrayNewVtx.Add(pnt);
                }

                LineSegment3d line = new LineSegment3d(pnt, pnt2);

                double dDist4End = pnt.DistanceTo(pnt2);

                double dNext = dLen2;
                // Example: with dLen 1, dLen2 2 and a segment 6 long, starting at NSIdx 0, points
                // fall at 2, 3 and 5. dNext then reaches 6, which is not below 6, and NSIdx is 3,
                // so on the next segment the step after its first point is dLen2.
                while (dNext < dDist4End)
                {
                    Point3d ptMid = line.BaryComb(dNext / dDist4End);
                    cArrayNewVtx.Add(ptMid);

                    if (NSIdx % 2 == 0)
                    {
                        dNext += dLen;
                    }
                    else
                    {
                        dNext += dLen2;
                    }

                    NSIdx++;
                }

            }

            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);

            return true;
        }

        /// <summary>
        /// Erases the entity in its own transaction. An invalid or already erased id counts as
        /// success, so a repeated delete returns true. Any exception is shown in a message box and
        /// on the command line and gives false. The using block then disposes the transaction
        /// without a commit, so nothing is erased.
        /// </summary>
        public static bool DeleteEntity(ObjectId cObjectId)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cObjectId.IsValid || cObjectId.IsErased)
            {
                return true;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Entity entToErase = tr.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                        entToErase.Erase();
                        tr.Commit();

                        return true;
                    }
                    catch (System.Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.ToString());
                        Editor acEd = Program.LandDocument.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + e.ToString());

                        return false;
                    }
                }

            }


        }
        
        /// <summary>
        /// Judges the object to be in use from XData under the application name VIRTUAL. It counts
        /// as used when any of the five keys PLBUILDINGS, REGIONPID, TREEPATHPID, STRIPESPID or
        /// STRIPESPEDPID reads successfully with a non-empty value. The keys are tested in that
        /// order, and the first hit returns true.
        /// </summary>
        public static bool ObjectIsUsed(ObjectId cId)
        {
            string szVal;
                        
            if (Program.LandDocument.Database.GetXData(cId, "VIRTUAL", "PLBUILDINGS", out szVal))
            {
                if (!string.IsNullOrEmpty(szVal))
                {
                    return true;
                }
            }

            if (Program.LandDocument.Database.GetXData(cId, "VIRTUAL", "REGIONPID", out szVal))
            {
                if (!string.IsNullOrEmpty(szVal))
                {
                    return true;
                }
            }

            if (Program.LandDocument.Database.GetXData(cId, "VIRTUAL", "TREEPATHPID", out szVal))
            {
                if (!string.IsNullOrEmpty(szVal))
                {
                    return true;
                }
            }

            if (Program.LandDocument.Database.GetXData(cId, "VIRTUAL", "STRIPESPID", out szVal))
            {
                if (!string.IsNullOrEmpty(szVal))
                {
                    return true;
                }
            }

            if (Program.LandDocument.Database.GetXData(cId, "VIRTUAL", "STRIPESPEDPID", out szVal))
            {
                if (!string.IsNullOrEmpty(szVal))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// COM lookups take the pointer from OldIdPtr, so the id is converted with ToInt64
        /// before calling ObjectIdToObject.
        /// </summary>
        internal static bool GetAeccSurfaceById(ObjectId objectId, out AeccSurface cAeccSurface)
        {
            cAeccSurface = null;
       
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!objectId.IsValid || objectId.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;
                long intPtr = objectId.OldIdPtr.ToInt64();
                cAeccSurface = acadDB.ObjectIdToObject(intPtr) as AeccSurface;
            }

            // A null result, which includes an object that is not an AeccSurface, gives false.
            if (cAeccSurface == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same COM lookup as GetAeccSurfaceById, for corridors, but returns no result
        /// code. cAeccCorridor stays null when the document is destroyed, the id is invalid or
        /// erased, or the object is not an AeccCorridor.
        /// </summary>
        internal static void GetAeccCorridorById(ObjectId objectId, out AeccCorridor cAeccCorridor)
        {
            cAeccCorridor = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }
            
            if (!objectId.IsValid || objectId.IsErased)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;

                long intPtr = objectId.OldIdPtr.ToInt64();
                cAeccCorridor = acadDB.ObjectIdToObject(intPtr) as AeccCorridor;
            }
        }

        /// <summary>
        /// Uses the same COM lookup as GetAeccSurfaceById, for subassemblies. cAeccSubassembly
        /// stays null for a destroyed document, an invalid or erased id, or another object type.
        /// </summary>
        internal static void GetAeccSubAssemblyById(ObjectId objectId, out AeccSubassembly cAeccSubassembly)
        {
            cAeccSubassembly = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            if (!objectId.IsValid || objectId.IsErased)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;

                long intPtr = objectId.OldIdPtr.ToInt64();
                cAeccSubassembly = acadDB.ObjectIdToObject(intPtr) as AeccSubassembly;

            }
        }

        /// <summary>
        /// Uses the same COM lookup as GetAeccSurfaceById, for block definitions. cBlock stays null
        /// in the same cases as the other id lookups.
        /// </summary>
        internal static void GetAcadBlockById(ObjectId objectId, out AcadBlock cBlock)
        {
            cBlock = null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }

            if (!objectId.IsValid || objectId.IsErased)
            {
                return;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;

                long intPtr = objectId.OldIdPtr.ToInt64();
                cBlock = acadDB.ObjectIdToObject(intPtr) as AcadBlock;
            }
        }

        /// <summary>
        /// Copies the name, path, size and insertion point of a raster image into a
        /// RensavikRasterImage, which is non-null even when false is returned. Angle is the
        /// unsigned angle between the image's X axis and world X, from 0 to pi, so equal rotations
        /// in either direction give the same value. The transaction is disposed without a commit
        /// because it only reads.
        /// </summary>
        internal static bool GetRasteImageById(ObjectId cImageId, out RensavikRasterImage cRastImage)
        {
            cRastImage = new RensavikRasterImage();
            
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            if (!cImageId.IsValid || cImageId.IsErased)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                Database acCurDb = Program.LandDocument.ActiveDatabase;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    if (trans.GetObject(cImageId, OpenMode.ForRead) is RasterImage ri)
                    {
                        cRastImage.Name = ri.Name;
                        cRastImage.Image = ri;
                        cRastImage.Path = ri.Path;
                        cRastImage.Width = ri.Width;
                        cRastImage.Height = ri.Height;
                        cRastImage.InsX = ri.Orientation.Origin.X;
                        cRastImage.InsY = ri.Orientation.Origin.Y;
                        cRastImage.Angle = ri.Orientation.Xaxis.GetAngleTo( new Vector3d( 1,0,0));

                        
                        return true;
                    }

                    return false;

                }
            }
        }

        /// <summary>
        /// Looks the id up through COM in the same way as GetAeccSurfaceById. Returns an
        /// Acad3DFace, or null for a destroyed document, an invalid or erased id, or another object
        /// type.
        /// </summary>
        internal static Acad3DFace Get3DFaceById(ObjectId id)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return null;
            }

            if (!id.IsValid || id.IsErased)
            {
                return null;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;
            
            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;
                Acad3DFace cFace = acadDB.ObjectIdToObject(id.OldIdPtr.ToInt64()) as Acad3DFace;

                return cFace;
            }
        }

        /// <summary>
        /// Returns the id of the block definition named csBlockName. The definition is created
        /// empty, with its base point at the origin, only when GetAnonymousBlock does not find it,
        /// so repeated calls with one name give the same id.
        /// </summary>
        public static bool CreateAnonymousBlock(string csBlockName, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                if (GetAnonymousBlock(csBlockName, out cBlockId))
                {
                    return true;
                }

                try
                {
                    AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;
                    AcadBlocks acBlocks = acadDB.Blocks;

                    double[] arrPoint = new double[3];

                    AcadBlock GDotBlock = acBlocks.Add(arrPoint, csBlockName);
                    
                    // The COM ObjectID is a pointer value, and it is wrapped back into a managed
                    // ObjectId through IntPtr.
                    cBlockId = new ObjectId(new IntPtr(GDotBlock.ObjectID));

                    return true;

                }
                catch (System.Exception e)
                {
                    Editor acEd = Program.LandDocument.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + e.ToString());
           
                    return false;
                }
            }

        }

        /// <summary>
        /// Scans the block collection through COM for a block whose Name equals csBlockName
        /// exactly, which is case-sensitive, and returns the first match's id. With no match,
        /// cBlockId stays ObjectId.Null and false is returned.
        /// </summary>
        public static bool GetAnonymousBlock(string csBlockName, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                try
                {
                    AcadBlocks acBlocks = GetBlocks();

                    
                    foreach (AcadBlock acBlockDef in acBlocks)
                    {
                        if (acBlockDef.Name == csBlockName)
                        {
                            long ptr = acBlockDef.ObjectID;
                            cBlockId = new ObjectId(new IntPtr(ptr));

                            return true;
                        }
                    }

                    return false;

                }
                catch (System.Exception e)
                {
                    Editor acEd = Program.LandDocument.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + e.ToString());

                    return false;
                }
            }
        }

        /// <summary>
        /// Calls the four-argument overload with the target, other and corridor surfaces stored in
        /// Program.LandDocument.Database.
        /// </summary>
        internal static double FindElevationFromSurfaces(Point3d cPoint)
        {
            RensavikSurface cTargetSurface = Program.LandDocument.Database.TargetSurface;
            List<RensavikSurface> listRensavikSurface = Program.LandDocument.Database.OtherSurfaces;
            List<RensavikCorridorSurface> listRensavikCorrSurface = Program.LandDocument.Database.CorridorSurfaces;

            return FindElevationFromSurfaces(cTargetSurface, listRensavikSurface, listRensavikCorrSurface, cPoint);
        }

        /// <summary>
        /// Highest height among the other surfaces at this XY. Once any surface hits the point, the
        /// result is never lower than the input Z. If no surface covers the point, the result is
        /// RensavikCommon.MinElevation.
        /// </summary>
        internal static double FindElevationFromOtherSurfaces(Point3d cPoint)
        {
            double dZTarget = RensavikCommon.MinElevation;
            double dZPointMaxTarget = RensavikCommon.MinElevation;

            List<RensavikSurface> listRensavikSurface = Program.LandDocument.Database.OtherSurfaces;
            foreach (RensavikSurface cRensavikSurface in listRensavikSurface)
            {
                dZTarget = cRensavikSurface.FindElevationAtXY(cPoint.X, cPoint.Y);
                if (dZTarget > RensavikCommon.MinElevation)
                {
                    // Example with Z 10: a surface at 12 raises the result to 12. A later surface
                    // at 8 hits, but 10 is not above 12, so the result stays 12.
                    if (dZTarget > cPoint.Z && dZTarget > dZPointMaxTarget)
                    {
                        dZPointMaxTarget = dZTarget;
                    }
                    else if (cPoint.Z > dZPointMaxTarget)
                    {
                        dZPointMaxTarget = cPoint.Z;
                    }
                }
            }

            return dZPointMaxTarget;

        }

        /// <summary>
        /// Finds the height at the XY of cPoint over the target surface, then the other surfaces,
        /// then the corridor surfaces. A surface hits when it returns more than
        /// RensavikCommon.MinElevation. A hit raises the result to its own height if that is above
        /// both cPoint.Z and the current result; otherwise it raises the result to cPoint.Z while
        /// the result is still below it. The answer is the highest hit, but never less than
        /// cPoint.Z, or MinElevation when nothing hits.
        /// </summary>
        internal static double FindElevationFromSurfaces(RensavikSurface cTargetSurface, List<RensavikSurface> cOtherSurfaces, List<RensavikCorridorSurface> cCorrSurfaces, Point3d cPoint)
        {
            double dZTarget = RensavikCommon.MinElevation;
            double dZPointMaxTarget = RensavikCommon.MinElevation;

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {

                // Only CVL3D_SURFACE is queried through Civil 3D. Every other type, mass elements
                // included, is read as a layer of faces.
                if (cTargetSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                {
                    dZTarget = cTargetSurface.FindElevetionFromAeccSurface(cPoint.X, cPoint.Y);
                }
                else
                {
                    dZTarget = cTargetSurface.FindElevationFromAcadSurface(cPoint.X, cPoint.Y);
                }

                // Example: with Z 10, a target surface at 9 gives 10, and another surface at 15
                // then raises the result to 15.
                if (dZTarget > RensavikCommon.MinElevation)
                {
                    if (dZTarget > cPoint.Z)
                    {
                        dZPointMaxTarget = dZTarget;
                    }
                    else
                    {
                        dZPointMaxTarget = cPoint.Z;
                    }
                }


                foreach (RensavikSurface cRensavikSurface in cOtherSurfaces)
                {
                    dZTarget = cRensavikSurface.FindElevationAtXY(cPoint.X, cPoint.Y);
                    if (dZTarget > RensavikCommon.MinElevation)
                    {
                        if (dZTarget > cPoint.Z && dZTarget > dZPointMaxTarget)
                        {
                            dZPointMaxTarget = dZTarget;
                        }
                        else if (cPoint.Z > dZPointMaxTarget)
                        {
                            dZPointMaxTarget = cPoint.Z;
                        }
                    }
                }

                foreach (RensavikCorridorSurface cRensavikCorrSurface in cCorrSurfaces)
                {
                    // Each corridor surface is wrapped as an ACAD_SURFACE built from its layer
                    // name and layer id, with the name filling both name arguments, and is then
                    // queried like any other layer surface.
                    RensavikSurface cRensavikSurface = new RensavikSurface(cRensavikCorrSurface.LayerName, cRensavikCorrSurface.LayerName, cRensavikCorrSurface.LayerId, RensavikSurfaceType.ACAD_SURFACE);
                    dZTarget = cRensavikSurface.FindElevationFromAcadSurface(cPoint.X, cPoint.Y);
                    if (dZTarget > RensavikCommon.MinElevation)
                    {
                        if (dZTarget > cPoint.Z && dZTarget > dZPointMaxTarget)
                        {
                            dZPointMaxTarget = dZTarget;
                        }
                        else if (cPoint.Z > dZPointMaxTarget)
                        {
                            dZPointMaxTarget = cPoint.Z;
                        }
                    }
                }

            }

            return dZPointMaxTarget;

        }

        /// <summary>
        /// Uses the target surface only. Returns MinElevation when no target is defined or the
        /// target does not cover the point; otherwise returns the higher of the hit height and
        /// cPoint.Z.
        /// </summary>
        internal static double FindElevationFromSurfaceTarget(Point3d cPoint)
        {
            double dZTarget = RensavikCommon.MinElevation;

            if (!Program.LandDocument.Database.IsTargetSurfaceDefine)
            {
                return dZTarget;
            }

            RensavikSurface cTargetSurface = Program.LandDocument.Database.TargetSurface;

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {

                if (cTargetSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                {
                    dZTarget = cTargetSurface.FindElevetionFromAeccSurface(cPoint.X, cPoint.Y);
                }
                else
                {
                    dZTarget = cTargetSurface.FindElevationFromAcadSurface(cPoint.X, cPoint.Y);
                }

                if (dZTarget > RensavikCommon.MinElevation)
                {
                    if (dZTarget > cPoint.Z)
                    {
                        return dZTarget;
                    }
                    else
                    {
                        return cPoint.Z;
                    }
                }
            }

            return dZTarget;
            
        }

        /// <summary>
        /// Batch wrapper that reads the three surface lists from Program.LandDocument.Database.
        /// </summary>
        internal static void FindElevationsFromSurfaces(List<Point3d> cPoints, out double[] cElevations)
        {
            RensavikSurface cTargetSurface = Program.LandDocument.Database.TargetSurface;
            List<RensavikSurface> listOtherSurfaces = Program.LandDocument.Database.OtherSurfaces;
            List<RensavikCorridorSurface> listCorrSurfaces = Program.LandDocument.Database.CorridorSurfaces;

            RensavikPromptMng.FindElevationsFromSurfaces(cTargetSurface, listOtherSurfaces, listCorrSurfaces, cPoints, out cElevations);
        }

        /// <summary>
        /// Fills one elevation per input point, in input order. Each entry starts at
        /// RensavikCommon.MinElevation, and each surface helper writes a height only where it beats
        /// the current entry. The result is the highest height any surface gives at that XY, and
        /// points that no surface covers keep MinElevation. Unlike the single-point methods,
        /// cPoint.Z is not part of the maximum. A surface type other than the three handled adds
        /// nothing.
        /// </summary>
        internal static void FindElevationsFromSurfaces(RensavikSurface cTargetSurface, List<RensavikSurface> cOtherSurfaces, List<RensavikCorridorSurface> cCorrSurfaces, List<Point3d> cPoints, out double[] cElevations)
        {
            cElevations = new double[cPoints.Count];

            if (cPoints.Count == 0)
            {
                return;
            }

            for (int i = 0; i < cElevations.Length; i++)
            {
                cElevations[i] = RensavikCommon.MinElevation;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;
            using (DocumentLock itoker = acDoc.LockDocument())
            {

                if (cTargetSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                {
                    FindElevetionsFromAeccSurface(cTargetSurface, cPoints, ref cElevations);
                }
                else if (cTargetSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    FindElevationsFromAcadSurface(cTargetSurface, cPoints, ref cElevations);
                }
                else if (cTargetSurface.SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
                {
                    FindElevationsFromMassElement(cTargetSurface, cPoints, ref cElevations);
                }


                // Corridor surfaces are processed before the other surfaces here. Only the maximum
                // is kept, so the order does not change the result.
                foreach (RensavikCorridorSurface cRensavikCorrSurface in cCorrSurfaces)
                {
                    RensavikSurface cRensavikSurface = new RensavikSurface(cRensavikCorrSurface.LayerName, cRensavikCorrSurface.LayerName, cRensavikCorrSurface.LayerId, RensavikSurfaceType.ACAD_SURFACE);
                    FindElevationsFromAcadSurface(cRensavikSurface, cPoints, ref cElevations);
                }
                
                foreach (RensavikSurface cRensavikSurface in cOtherSurfaces)
                {
                    if (cRensavikSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                    {
                        FindElevetionsFromAeccSurface(cRensavikSurface, cPoints, ref cElevations);
                    }
                    else if (cRensavikSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                    {
                        FindElevationsFromAcadSurface(cRensavikSurface, cPoints, ref cElevations);
                    }
                    else if (cRensavikSurface.SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
                    {
                        FindElevationsFromMassElement(cRensavikSurface, cPoints, ref cElevations);
                    }
                }

            }


        }

        /// <summary>
        /// Works like the five-argument overload, without corridor surfaces.
        /// </summary>
        internal static void FindElevationsFromSurfaces(RensavikSurface cTargetSurface, List<RensavikSurface> cOtherSurfaces, List<Point3d> cPoints, out double[] cElevations)
        {
            cElevations = new double[cPoints.Count];

            if (cPoints.Count == 0)
            {
                return;
            }

            for (int i = 0; i < cElevations.Length; i++)
            {
                cElevations[i] = RensavikCommon.MinElevation;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;
            using (DocumentLock itoker = acDoc.LockDocument())
            {

                if (cTargetSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                {
                    FindElevetionsFromAeccSurface(cTargetSurface, cPoints, ref cElevations);
                }
                else if (cTargetSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    FindElevationsFromAcadSurface(cTargetSurface, cPoints, ref cElevations);
                }
                else if (cTargetSurface.SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
                {
                    FindElevationsFromMassElement(cTargetSurface, cPoints, ref cElevations);
                }

                foreach (RensavikSurface cRensavikSurface in cOtherSurfaces)
                {
                    if (cRensavikSurface.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
                    {
                        FindElevetionsFromAeccSurface(cRensavikSurface, cPoints, ref cElevations);
                    }
                    else if (cRensavikSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                    {
                        FindElevationsFromAcadSurface(cRensavikSurface, cPoints, ref cElevations);
                    }
                    else if (cRensavikSurface.SurfaceType == RensavikSurfaceType.AEC_MASS_ELEM)
                    {
                        FindElevationsFromMassElement(cRensavikSurface, cPoints, ref cElevations);
                    }
                }

            }


        }

        /// <summary>
        /// Tests every triangle from the surface's layer against every point: a vertical line
        /// through the point's XY is intersected with the triangle's plane. The hit counts only
        /// when RensavikUtil.PointInTriangle returns a positive value for it. The work grows as
        /// triangles times points. Faces that are not triangles are skipped through
        /// GetPointsFromFace.
        /// </summary>
        internal static void FindElevationsFromAcadSurface(RensavikSurface cAcadSurface, List<Point3d> cPoints, ref double[] cElevations)
        {
            RensavikLayerMngr layerManager = new RensavikLayerMngr();

            List<Face> listFace;
            bool succ = cAcadSurface.GetTrianglesFromLayer(out listFace);
            if (!succ)
            {
                return;
            }

            int ii = 0;
            foreach (Face triFace in listFace)
            {
                ii++;

                List<Point3d> cTriPoin3d;
                succ = RensavikPromptMng.GetPointsFromFace(triFace, out cTriPoin3d);
                if (succ)
                {
                    BoundedPlane pnts = new BoundedPlane(cTriPoin3d[0], cTriPoin3d[1], cTriPoin3d[2]);

                    for (int i = 0; i < cPoints.Count; i++)
                    {
                        Point3d cPoint = cPoints[i];

                        double x = cPoint.X;
                        double y = cPoint.Y;

                        // Line3d is unbounded, so the two Z values only fix a vertical direction
                        // through (x, y). Hits below -10 or above 5000 are still found.
                        Line3d cProy = new Line3d(new Point3d(x, y, -10), new Point3d(x, y, 5000));

                        Point3d[] interPnt = pnts.IntersectWith(cProy);

                        if (interPnt != null && interPnt.Length >0)
                        {
                            for (int j = 0; j < interPnt.Length; j++)
                            {
                                int l2 = RensavikUtil.PointInTriangle(cTriPoin3d[0], cTriPoin3d[1], cTriPoin3d[2], interPnt[j]);
                                
                                if (l2 > 0)
                                {
                                    if ( interPnt[j].Z > cElevations[i])
                                    {
                                       
                                            cElevations[i] = interPnt[0].Z;
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
    
        }

        /// <summary>
        /// Uses the same hit test as FindElevationsFromAcadSurface, over the triangles that
        /// GetTrianglesFromMassElement gives for the surface.
        /// </summary>
        internal static void FindElevationsFromMassElement(RensavikSurface cSurface, List<Point3d> cPointsList, ref double[] cElevations)
        {
            List<Face> faceList;
            bool succ = cSurface.GetTrianglesFromMassElement(out faceList);
            if (!succ)
            {
                return;
            }

            int ii = 0;
            foreach (Face triFace in faceList)
            {
                ii++;
                List<Point3d> cTriPoin3d;
                succ = RensavikPromptMng.GetPointsFromFace(triFace, out cTriPoin3d);
                if (succ)
                {
                    BoundedPlane pnts = new BoundedPlane(cTriPoin3d[0], cTriPoin3d[1], cTriPoin3d[2]);

                    for (int i = 0; i < cPointsList.Count; i++)
                    {
                        Point3d cPoint = cPointsList[i];

                        double x = cPoint.X;
                        double y = cPoint.Y;

                        Line3d cProy = new Line3d(new Point3d(x, y, -10), new Point3d(x, y, 5000));

                        Point3d[] interPnt = pnts.IntersectWith(cProy);

                        if (interPnt != null && interPnt.Length > 0)
                        {
                            for (int j = 0; j < interPnt.Length; j++)
                            {
                                int l2 = RensavikUtil.PointInTriangle(cTriPoin3d[0], cTriPoin3d[1], cTriPoin3d[2], interPnt[j]);

                                if (l2 > 0)
                                {
                                    if (interPnt[j].Z > cElevations[i])
                                    {
                                        cElevations[i] = interPnt[0].Z;
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Queries the Civil 3D surface once per point and stores the height only where it is above
        /// the current entry, so a point off the surface keeps its value unless the query returns
        /// something higher.
        /// </summary>
        internal static void FindElevetionsFromAeccSurface(RensavikSurface cLayerSurface, List<Point3d> cPoints, ref double[] cElevations)
        {
            for (int i = 0; i < cPoints.Count; i++)
            {
                Point3d cPoint = cPoints[i];

                double dZ = cLayerSurface.FindElevetionFromAeccSurface(cPoint.X, cPoint.Y);
                if (dZ > cElevations[i])
                {
                    cElevations[i] = dZ;
                }
            }

        }

        /// <summary>
        /// Returns the ids of all entities with DXF type AECC_TIN_SURFACE in the drawing. When none
        /// exist, the result is false and the array is null.
        /// </summary>
        public static bool GetTINSurfaces(out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                bool succ = RensavikPromptMng.GetEntitiesIdByType("AECC_TIN_SURFACE", out objIdArray);
                
                return succ;
            }

        }

        /// <summary>
        /// Returns the ids of all AECC_CORRIDOR entities, with the same results as GetTINSurfaces
        /// when none exist.
        /// </summary>
        public static bool GetCorridors(out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                bool succ = RensavikPromptMng.GetEntitiesIdByType("AECC_CORRIDOR", out objIdArray);

                return succ;
            }

        }

        /// <summary>
        /// Returns the ids of all AECC_SUBASSEMBLY entities, with the same results as
        /// GetTINSurfaces when none exist.
        /// </summary>
        public static bool GetSubAssemblies(out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                bool succ = RensavikPromptMng.GetEntitiesIdByType("AECC_SUBASSEMBLY", out objIdArray);

                return succ;
            }
        }

        /// <summary>
        /// Returns the COM block collection of the active drawing. There is no lock and no
        /// DocumentDestroyed check here, so GetAnonymousBlock takes the lock before calling it.
        /// </summary>
        public static AcadBlocks GetBlocks()
        {
            AcadDatabase acadDB = Program.LandDocument.ActiveAcadDatabase;
            return acadDB.Blocks;
        }

        /// <summary>
        /// Selects, with no prompt, every entity whose DXF group 2 name equals csBlockName; for
        /// block references that is the name of the block they insert. With no match, the result is
        /// false and the array is empty. Errors are shown in a message box and on the command line.
        /// </summary>
        public static bool GetBlockIdArrayByName(string csBlockName, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            Editor ed = Program.LandDocument.ActiveEditor;

            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }

            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                try
                {
                    TypedValue[] acTypValAr = new TypedValue[1];
                    acTypValAr.SetValue(new TypedValue((int)DxfCode.BlockName, csBlockName), 0);
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);
                    PromptSelectionResult res = ed.SelectAll(acSelFtr);


                    SelectionSet sS = res.Value;
                    
                    if (sS == null)
                    {
                        return false;
                    }

                    objIdArray = sS.GetObjectIds();
                    
                    return true;
                }
                catch (System.Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                    ed.WriteMessage("Unexpected Error: " + e.ToString());

                    return false;
                }
            }

        }

        /// <summary>
        /// Copies each tree's X, Y and Z into a Point3d, in list order, so the trees can be passed
        /// to the elevation lookups.
        /// </summary>
        public static List<Point3d> ConvertTreesInPoints3d(List<RensavikTree> cTreesList)
        {
            List<Point3d> cPoints = new List<Point3d>();
            foreach (RensavikTree cTree in cTreesList)
            {
                Point3d cPoint = new Point3d(cTree.X, cTree.Y, cTree.Z);
                cPoints.Add(cPoint);
            }
            return cPoints;
        }

        /// <summary>
        /// Builds a region from the 3D polyline, extrudes it by nHeight with no taper into a solid
        /// on csLayerName, and then deletes the region, leaving the solid and the original
        /// polyline. AddRegion needs the polyline to enclose a closed planar area.
        /// </summary>
        public static void ExtrudePolylineToSolid(Acad3DPolyline c3dPolyline, string csLayerName, double nHeight)
        {
            Document acDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock itoker = acDoc.LockDocument())
            {
                AcadEntity[] Entities = new AcadEntity[1];
                Entities[0] = c3dPolyline as AcadEntity;

                object CirRegions = Program.LandDocument.ActiveAcadDatabase.ModelSpace.AddRegion(Entities);

                // AddRegion returns a variant array, and only its first element is extruded.
                object[] ObjArr = CirRegions as object[];
                AcadRegion cirRegion = ObjArr[0] as AcadRegion;
                cirRegion.Layer = csLayerName;

                AcadRegion acRegionObj = cirRegion as AcadRegion;
                Acad3DSolid cacSolidObj = Program.LandDocument.ActiveAcadDatabase.ModelSpace.AddExtrudedSolid(acRegionObj, nHeight, 0.0);  
                cacSolidObj.Layer = csLayerName;
               
                cirRegion.Delete();

            }
        }
    }

}
