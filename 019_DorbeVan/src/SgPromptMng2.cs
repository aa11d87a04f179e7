/*
 * Static helpers that wrap AutoCAD editor prompts, model-space drawing, vertex extraction, lookups
 * by id or handle, and polyline resampling behind simple calls that return status results. Most
 * methods first check Program.Document.DocumentDestroyed, then hold a document lock, and then work
 * through either a managed transaction or the COM database from
 * Program.Document.ActiveAcadDatabase. Prompt methods return 0 for success, 1 for an error, 2 for
 * a cancel and, for points, 3 for an empty reply; the other methods return a bool or the created
 * COM object. Vertex readers produce an ArrayList of either boxed Point3d items or double[3]
 * items. SplitPolyArray takes the first form and the polyline creators take the second, so the
 * split-polyline builders convert between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices.Application;

namespace DorbeVan
{
    /// <summary>
    /// Has no instance state: every member is static, and the members that touch the drawing read
    /// the active document, database and editor through Program.Document on each call. Results
    /// therefore follow whichever drawing is active at that moment.
    /// </summary>
    class SgPromptMng2
    {
        #region Functions

        #region Database functions + TR

        /// <summary>
        /// Commits and then disposes the transaction; the callers also hold it in a using block, so
        /// it must not be used after this call.
        /// </summary>
        private static void CommitTransaction(Transaction myT)
        {
            myT.Commit();
            myT.Dispose();
        }

        // Add an entity to the ModelSpace record + TR + LYR
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            // The out id starts as ObjectId.Null, so a failed add leaves it null, unless the
            // failure comes from the commit after the id was already copied out.
            cEntityId = ObjectId.Null;

            Database pDb = Program.Document.ActiveDatabase;

            // Start a transaction
            using (Transaction myT = pDb.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable myBT = (BlockTable)myT.GetObject(pDb.BlockTableId, OpenMode.ForRead, false);

                // Open the Block table record Model space for write
                BlockTableRecord myBTRecord = (BlockTableRecord)myT.GetObject(
                    myBT[BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite, false);

                // The layer is set before the entity is appended. Any exception in this block
                // skips the commit, so disposing the transaction aborts it and the entity is never
                // added to model space.
                try
                {
                    cEntity.Layer = csLayerName;
                    myBTRecord.AppendEntity(cEntity);
                    // AddNewlyCreatedDBObject ties the freshly appended entity to this
                    // transaction, so the commit keeps it and an abort removes it.
                    pDb.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                    // AppendEntity is what assigns the ObjectId, so the id is read only after the
                    // append.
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

        // -------------------- Select Entity / Entities --------------------

        // Select a single entity
        public static int SelectEntity(out Entity cEntity, string csType, string csPrompt)
        {
            // Returns 0 when one entity was opened; 1 for a destroyed document, a prompt error or
            // an exception while opening; 2 for a cancel, a null set or an empty id list. cEntity
            // starts null and is set only by the loop below.
            cEntity = null;
            if (Program.Document.DocumentDestroyed)
                return 1;
            Document pDoc = Program.Document.ActiveDocument;

            // The prompt and the transaction both run while this lock is held; disposing it at the
            // end of the using block releases it on every return path.
            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                // A null or empty prompt gets a default text, and the same rule applies in each
                // prompt helper of this class.
                if (String.IsNullOrEmpty(csPrompt)) csPrompt = "Select a single entity";

                Editor pEd = Program.Document.ActiveEditor;
                PromptSelectionOptions PsOpts = new PromptSelectionOptions();
                PsOpts.MessageForAdding = csPrompt;
                // SingleOnly ends the selection after the first pick, so the set holds at most one
                // object.
                PsOpts.SingleOnly = true;
                PromptSelectionResult SSPrompt;

                // Filter to allow only specific entities to be selected
                if (!String.IsNullOrEmpty(csType))
                {
                    // DxfCode.Start is group code 0, the entity type name, so a csType such as
                    // "LINE" or "LWPOLYLINE" limits what the user can pick; an empty csType allows
                    // every type.
                    TypedValue[] TVs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter SelFilter = new SelectionFilter(TVs);

                    SSPrompt = pEd.GetSelection(PsOpts, SelFilter);
                }
                else SSPrompt = pEd.GetSelection(PsOpts);

                // Only Error and Cancel are mapped directly; any other status goes on to the null
                // check of the set.
                if (SSPrompt.Status == PromptStatus.Error) return 1;
                if (SSPrompt.Status == PromptStatus.Cancel) return 2;

                SelectionSet SS = SSPrompt.Value;
                if (SS == null) return 2;


                Database pDB = Program.Document.ActiveDatabase;
                Transaction TR = pDB.TransactionManager.StartTransaction();
                using (TR)
                {
                    try
                    {
                        // The ObjectId of the point
                        ObjectId[] ids = SS.GetObjectIds();

                        // Returns from inside the loop on the first id, which with SingleOnly is
                        // the only one. An empty id array skips the loop and falls through to the
                        // final return 2, with the transaction left uncommitted.
                        foreach (ObjectId idPoint in ids)
                        {
                            // Get the point
                            cEntity = (Entity)TR.GetObject(idPoint, OpenMode.ForRead, true);

                            TR.Commit();

                            return 0;
                        }
                    }
                    catch
                    {
                        // Any exception from GetObjectIds, the cast to Entity or the commit gives
                        // 1.
                        return 1;
                    }
                }
            }

            return 2;
        }

        // Select multiple entities
        public static int SelectEntities(out ObjectId[] cEntitiesId, string csType, string csPrompt)
        {
            // On any failure the out array keeps this one-element array holding ObjectId.Null, not
            // an empty or null array, so callers must rely on the return code rather than the
            // length. The codes match SelectEntity: 0 for success, 1 for a destroyed document, an
            // error or an exception, and 2 for a cancel or a null set.
            cEntitiesId = new ObjectId[1];
            if (Program.Document.DocumentDestroyed)
                return 1;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                if (String.IsNullOrEmpty(csPrompt)) csPrompt = "Select a single entity";

                PromptSelectionOptions PsOpts = new PromptSelectionOptions();
                PsOpts.MessageForAdding = csPrompt;
                PsOpts.SingleOnly = false;
                // With AllowDuplicates false, an object picked twice appears only once in the set.
                PsOpts.AllowDuplicates = false;

                Editor pEd = Program.Document.ActiveEditor;
                PromptSelectionResult SSPrompt;

                // Filter to allow only specific entities to be selected
                if (!String.IsNullOrEmpty(csType))
                {
                    TypedValue[] TVs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter SelFilter = new SelectionFilter(TVs);
                     
                    SSPrompt = pEd.GetSelection(PsOpts, SelFilter);
                }
                else SSPrompt = pEd.GetSelection(PsOpts);

                if (SSPrompt.Status == PromptStatus.Error) return 1;
                if (SSPrompt.Status == PromptStatus.Cancel) return 2;

                SelectionSet oSelectionSet = SSPrompt.Value;
                if (oSelectionSet == null) return 2;

                try
                {
                    // The ids come straight from the selection set without opening any object, so
                    // no transaction is needed here.
                    cEntitiesId = oSelectionSet.GetObjectIds();

                    return 0;
                }
                catch (Exception eError) 
                {
                    Editor pEditor = Program.Document.ActiveEditor;
                    // Errors go to the command line only, while the vertex readers below also show
                    // a message box.
                    pEditor.WriteMessage("Unexpected Error: " + eError.ToString());
                    return 1; 
                }
            }
        }

        // --------------  Point/s Selection Mng --------------

        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            // The leading newline in the default prompt starts it on a fresh command line; a
            // caller-supplied prompt is used as given. The codes are 0 for a picked point, 1 for a
            // destroyed document or an error, 2 for a cancel and 3 for an empty reply, and for 1
            // to 3 cPoint remains Point3d.Origin.
            if (String.IsNullOrEmpty(csPrompt)) csPrompt = "\nSelect a single point";
            cPoint = Point3d.Origin;

            if (Program.Document.DocumentDestroyed)
                return 1;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                PromptPointOptions pPointOpts = new PromptPointOptions(csPrompt);
                // AllowNone lets the user press Enter without giving a point; that reply comes
                // back as PromptStatus.None and is reported as 3.
                pPointOpts.AllowNone = true;

                Editor pEd = Program.Document.ActiveEditor;
                PromptPointResult pPointRes = pEd.GetPoint(pPointOpts);

                if (pPointRes.Status == PromptStatus.Error) return 1;
                if (pPointRes.Status == PromptStatus.Cancel) return 2;
                if (pPointRes.Status == PromptStatus.None) return 3;

                cPoint = pPointRes.Value;
            }

            return 0;

        }

        // --------------  User Input Mng  --------------

        public static int GetValue(out double cValue, string csPrompt)
        {
            // Returns 0 with the entered number, 1 for a destroyed document or an error, and 2 for
            // a cancel; cValue is 0 for codes 1 and 2.
            cValue = 0;
            if (Program.Document.DocumentDestroyed)
                return 1;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                if (String.IsNullOrEmpty(csPrompt)) csPrompt = "\nInsert a value";

                PromptDoubleOptions pDoubleOpts = new PromptDoubleOptions(csPrompt);
                // AllowNone accepts an empty Enter, but None has no code of its own here. It
                // passes both status checks, its Value is copied, and 0 is returned.
                pDoubleOpts.AllowNone = true;

                Editor pEd = Program.Document.ActiveEditor;
                PromptDoubleResult pDoubleRes = pEd.GetDouble(pDoubleOpts);

                if (pDoubleRes.Status == PromptStatus.Error) return 1;
                if (pDoubleRes.Status == PromptStatus.Cancel) return 2;

                cValue = pDoubleRes.Value;
            }

            return 0;

        }

        public static int GetAngle(out double cValue, string csPrompt)
        {
            // Uses the string overload of Editor.GetAngle, so no options such as AllowNone are
            // set. Codes 0, 1 and 2 mean the same as in GetValue, and any status other than Error
            // or Cancel copies the result's Value.
            cValue = 0;
            if (Program.Document.DocumentDestroyed)
                return 1;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                if (String.IsNullOrEmpty(csPrompt)) csPrompt = "\nInsert a value";

                Editor pEd = Program.Document.ActiveEditor;
                PromptDoubleResult pDoubleRes = pEd.GetAngle(csPrompt);

                if (pDoubleRes.Status == PromptStatus.Error) return 1;
                if (pDoubleRes.Status == PromptStatus.Cancel) return 2;

                cValue = pDoubleRes.Value;
            }

            return 0;

        }

        // Get Vertex Points from a Polyline
        public static ArrayList GetPointsFromPolyline(Polyline cPolyLine)
        {
            // Reads only the vertices of a lightweight polyline, so arc bulges between them are
            // ignored, and builds Point3d items with Z fixed at 0. For example, a vertex at (5, 2)
            // on a polyline at elevation 10 comes back as (5, 2, 0). The items are boxed Point3d,
            // the form that SplitPolyArray casts back, which CreateSplitPolyLine relies on.
            ArrayList arrayPoint = new ArrayList();

            int iCount = cPolyLine.NumberOfVertices;
            for (int i = 0; i < iCount; i++)
            {
                Point2d pointGetnPt = cPolyLine.GetPoint2dAt(i);

                arrayPoint.Add(new Point3d(pointGetnPt.X, pointGetnPt.Y, 0));
            }

            return arrayPoint;
        }

        // Get Vertex Points from a Polyline as a list of 3D points
        public static List<Point3d> GetPoints3DFromPolyline(Polyline cPolyLine)
        {
            // Uses the same vertex reading and Z = 0 rule as GetPointsFromPolyline but returns a
            // typed list; a polyline with no vertices gives an empty list.
            List<Point3d> cPts = new List<Point3d>();

            int iCount = cPolyLine.NumberOfVertices;
            for (int i = 0; i < iCount; i++)
            {
                Point2d pointGetnPt = cPolyLine.GetPoint2dAt(i);

                cPts.Add(new Point3d(pointGetnPt.X, pointGetnPt.Y, 0));
            }

            return cPts;
        }

        // Get Vertex Points from a 3D Polyline
        public static bool GetPointsFrom3DPolyLine(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            // Returns false with an empty list when the document is destroyed or the polyline is
            // not a valid, unerased database object. The items are double[3] arrays {X, Y, Z}, the
            // form that Create3DPolyLine and CreatePolyLine flatten.
            cPolyLinePoints = new ArrayList();
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                // The database comes from the MDI active document here, not from
                // Program.Document.ActiveDatabase as in the id lookups further down.
                Autodesk.AutoCAD.DatabaseServices.Database pDB = ApplicationServices.DocumentManager.MdiActiveDocument.Database;
                Transaction tr = pDB.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        // Enumerating a Polyline3d yields the ObjectIds of its vertex objects,
                        // which are opened one at a time; anything that is not a PolylineVertex3d
                        // is skipped.
                        foreach (ObjectId curVertId in cPoly3D)
                        {
                            // A new array is created for each vertex because the list stores
                            // references; reusing one array would make every item the last point
                            // read.
                            double[] darrPts = new double[3];

                            Object pObject = tr.GetObject(curVertId, OpenMode.ForRead);
                            PolylineVertex3d pVertex = pObject as PolylineVertex3d;
                            if (pVertex != null)
                            {
                                darrPts[0] = pVertex.Position.X;
                                darrPts[1] = pVertex.Position.Y;
                                darrPts[2] = pVertex.Position.Z;

                                cPolyLinePoints.Add(darrPts);
                            }
                        }

                        // Commits and disposes through CommitTransaction before returning true.
                        CommitTransaction(tr);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ((Transaction)tr).Commit();
                        // In the catch, the transaction is still committed, the error is shown
                        // both in a message box and on the command line, and false is returned.
                        // Points read before the failure stay in the list.
                        MessageBox.Show(ex.ToString());

                        Editor edEditor = Program.Document.ActiveEditor;
                        edEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static bool GetPointsFromPolyFaceMesh(PolyFaceMesh cPolyFace, out List<Point3d> cPoints)
        {
            // Reads the vertex coordinates through the mesh's COM object instead of a transaction,
            // so it takes no document lock and makes no DocumentDestroyed check. It returns true
            // whenever the loop completes, and a COM failure propagates as an exception.
            cPoints = new List<Point3d>();

            AcadPolyfaceMesh poly = cPolyFace.AcadObject as AcadPolyfaceMesh;

            poly.get_Coordinate(0);
            // NumberOfVertices is read on every pass; get_Coordinate(i) returns the i-th vertex as
            // an array of three doubles, X, Y and Z.
            for (int i = 0; i < poly.NumberOfVertices; i++)
            {
                double[] darrCoords = (double[])poly.get_Coordinate(i);

                Point3d cPt = new Point3d(darrCoords[0], darrCoords[1], darrCoords[2]);
                cPoints.Add(cPt);
            }

            return true;
        }

        public static bool GetTrianglesFromPolyFaceMesh(PolyFaceMesh cPolyFace, out List<Face> cTriangles)
        {
            // Explode fills dbObjs with new Face objects that are not in the database, so the
            // caller owns them. False is returned only when the explode yields nothing, and
            // four-sided faces are kept as well; GetPointsFromFace separates triangles from quads.
            cTriangles = new List<Face>();

            //Extract each face from the Polyface.
            DBObjectCollection dbObjs = new DBObjectCollection();
            cPolyFace.Explode(dbObjs);

            if (dbObjs == null || dbObjs.Count == 0) return false;

            foreach (DBObject dbObject in dbObjs)
            {
                // Pieces of the exploded mesh that are not Face objects are skipped.
                Face face = dbObject as Face;
                if (face != null)
                {
                    cTriangles.Add(face);
                }
            }

            return true;
        }

        public static bool GetPointsFromFace(DBObject cEntity, out List<Point3d> cTrianglePoints)
        {
            // Accepts a face as a triangle when its fourth vertex repeats the third or the first,
            // and then returns vertices 0, 1 and 2. Corners A, B, C, C or A, B, C, A both give A,
            // B, C. Four distinct corners A, B, C, D, an object that is not a Face, or a fourth
            // corner equal only to the second all give false with an empty list.
            cTrianglePoints = new List<Point3d>();

            Face face = cEntity as Face;
            if (face == null) return false;

            if (face.GetVertexAt(2) == face.GetVertexAt(3) ||
                face.GetVertexAt(0) == face.GetVertexAt(3))
            {
                cTrianglePoints.Add(face.GetVertexAt(0));
                cTrianglePoints.Add(face.GetVertexAt(1));
                cTrianglePoints.Add(face.GetVertexAt(2));
            }
            else return false;

            return true;
        }

        // Get Vertex Xyz Points from a 3D Polyline
        public static bool GetPoints3DFromPolyline3D(Polyline3d cPoly3D, out ArrayList cPolyLinePoints)
        {
            // Uses the same checks, locking and error path as GetPointsFrom3DPolyLine, but the
            // items are boxed Point3d, which SplitPolyArray needs; ConvertPoints3DinXYZ turns this
            // output into the double[3] form.
            cPolyLinePoints = new ArrayList();

            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cPoly3D.ObjectId.IsValid || cPoly3D.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDB = ApplicationServices.DocumentManager.MdiActiveDocument.Database;
                Transaction tr = pDB.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        foreach (ObjectId curVertId in cPoly3D)
                        {
                            Object pObject = tr.GetObject(curVertId, OpenMode.ForRead);
                            PolylineVertex3d pVertex = pObject as PolylineVertex3d;
                            if (pVertex != null)
                            {
                                // Position is copied into a new Point3d, which is a struct, so the
                                // list item does not follow later edits of the vertex.
                                Point3d pPt = new Point3d(pVertex.Position.X, pVertex.Position.Y, pVertex.Position.Z);
                                cPolyLinePoints.Add(pPt);
                            }
                        }

                        CommitTransaction(tr);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ((Transaction)tr).Commit();
                        MessageBox.Show(ex.ToString());

                        Editor edEditor = Program.Document.ActiveEditor;
                        edEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static bool GetPointsFromPolyline2D(Polyline2d cPoly2D, out ArrayList cPolyLinePoints)
        {
            // Reads the vertex objects of a Polyline2d into double[3] items, taking Z from each
            // Position, with the same false results and error path as the 3D readers. Every
            // Vertex2d that the enumeration yields is included.
            cPolyLinePoints = new ArrayList();
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cPoly2D.ObjectId.IsValid || cPoly2D.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDB = ApplicationServices.DocumentManager.MdiActiveDocument.Database;
                Transaction tr = pDB.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        foreach (ObjectId curVertId in cPoly2D)
                        {
                            Object pObject = tr.GetObject(curVertId, OpenMode.ForRead);
                            Vertex2d pVertex = pObject as Vertex2d;
                            if (pVertex != null)
                            {
                                double[] pPt = new double[] { pVertex.Position.X, pVertex.Position.Y, pVertex.Position.Z };
                                cPolyLinePoints.Add(pPt);
                            }

                        }

                        CommitTransaction(tr);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ((Transaction)tr).Commit();
                        MessageBox.Show(ex.ToString());

                        Editor edEditor = Program.Document.ActiveEditor;
                        edEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        public static Acad3DPolyline Create3DPolyLine(ArrayList cPointsLine, string csLayerName, bool bLayerIsHidden)
        {
            // Returns null only for a destroyed document. Each item of cPointsLine must be a
            // double[3], because the flat array has exactly Count * 3 slots filled in order; for
            // example, items {0,0,0} and {1,2,3} become [0,0,0,1,2,3].
            if (Program.Document.DocumentDestroyed)
                return null;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {

                double[] vertices = new double[cPointsLine.Count * 3];

                // Fill the vertices array with the values
                int j = 0;
                foreach (double[] darrVtx in cPointsLine)
                {
                    foreach (double dVtxNum in darrVtx)
                    {
                        double ptTemp = (double)dVtxNum;
                        vertices[j] = ptTemp;
                        j++;
                    }
                }

                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                // The polyline is added to model space through the COM API, so no transaction is
                // involved and the object exists as soon as Add3DPoly returns.
                Acad3DPolyline acad3Dpl = AcadDb.ModelSpace.Add3DPoly(vertices);

                // With a layer name, SgLayerMng.Create is called first with bLayerIsHidden, and
                // only then is the layer assigned; an empty name leaves the polyline on the layer
                // the COM add gave it.
                if (!String.IsNullOrEmpty(csLayerName))
                {
                    ObjectId idLayerPoly;

                    SgLayerMng layerMng = new SgLayerMng();
                    layerMng.Create(csLayerName, true, null, bLayerIsHidden, out idLayerPoly);
                    acad3Dpl.Layer = csLayerName;
                }

                return acad3Dpl;
            }
        }

        public static void ConvertPoints3DinXYZ(ArrayList cPointsIn, out ArrayList cPointsOut)
        {
            // Converts between the two point forms: each boxed Point3d becomes a new double[3] {X,
            // Y, Z} in the same order. An item that is not a Point3d makes the typed foreach throw
            // an InvalidCastException.
            cPointsOut = new ArrayList();
            double[] darrPts;
            foreach (Point3d darrVtx in cPointsIn)
            {
                darrPts = new double[3];
                darrPts[0] = darrVtx.X;
                darrPts[1] = darrVtx.Y;
                darrPts[2] = darrVtx.Z;

                cPointsOut.Add(darrPts);
            }

        }

        // Create a polyline from an array of double
        public static AcadPolyline CreatePolyLine(ArrayList cPointsLine, string csLayerName)
        {
            // Uses the same flattening rule as Create3DPolyLine, three doubles per item, but adds
            // the polyline through COM AddPolyline. When a layer name is given, SgLayerMng.Create
            // is called with false where Create3DPolyLine passes bLayerIsHidden.
            if (Program.Document.DocumentDestroyed)
                return null;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                double[] vertices = new double[cPointsLine.Count * 3];

                // Fill the vertices array with the values
                int j = 0;
                foreach (double[] darrVtx in cPointsLine)
                {
                    foreach (double dVtxNum in darrVtx)
                    {
                        double ptTemp = (double)dVtxNum;
                        vertices[j] = ptTemp;
                        j++;
                    }
                }

                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadPolyline polyLine = AcadDb.ModelSpace.AddPolyline(vertices);

                if (!String.IsNullOrEmpty(csLayerName))
                {
                    ObjectId idLayerPoly;

                    SgLayerMng layerMng = new SgLayerMng();
                    layerMng.Create(csLayerName, true, null, false, out idLayerPoly);
                    polyLine.Layer = csLayerName;
                }

                return polyLine;
            }
        }

        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            // Draws a COM line in model space between two double[3] points; no layer is set, and
            // nothing is drawn for a destroyed document.
            if (Program.Document.DocumentDestroyed)
                return;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {

                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadLine curLine = AcadDb.ModelSpace.AddLine(cPoint1, cPoint2);
            }
        }

        /// <summary>
        /// Same as the two-point overload plus an optional layer; an empty layer name keeps the
        /// line's default layer.
        /// </summary>
        public static void DrawLine(string csCurLayer, double[] cPoint1, double[] cPoint2)
        {
            if (Program.Document.DocumentDestroyed)
                return;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadLine objLine = AcadDb.ModelSpace.AddLine(cPoint1, cPoint2);

                if (!String.IsNullOrEmpty(csCurLayer)) objLine.Layer = csCurLayer;
            }
        }

        public static AcadText DrawText(string csText, Point3d cPointCenter, double dHeight, string csLayer)
        {
            // Copies the Point3d into the double[3] form and delegates to the array overload,
            // which takes the lock and repeats the DocumentDestroyed check.
            if (Program.Document.DocumentDestroyed)
                return null;
            double[] cPoint1;
            double[] vertices = new double[3];
            vertices[0] = cPointCenter.X;
            vertices[1] = cPointCenter.Y;
            vertices[2] = cPointCenter.Z;
            cPoint1 = vertices;
            return SgPromptMng2.DrawText(csText, cPoint1, dHeight, csLayer);
        }

        public static AcadText DrawText(string csText, double[] cPoint1, double dHeight, string csLayer)
        {
            // COM AddText receives cPoint1 as the text's insertion point and dHeight as its
            // height; the method returns null only for a destroyed document.
            if (Program.Document.DocumentDestroyed)
                return null;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadText curLine = AcadDb.ModelSpace.AddText(csText, cPoint1, dHeight);

                if (!String.IsNullOrEmpty(csLayer)) curLine.Layer = csLayer;
                return curLine;
            }
        }

        // -------------- Draw a 3D Face --------------

        public static void DrawFace(string csCurLayer, double[] cPoint1, double[] cPoint2, double[] cPoint3, double[] cPoint4)
        {
            // Adds a COM 3D face from four double[3] corners. Repeating the third corner as the
            // fourth gives the triangle form that GetPointsFromFace recognises.
            if (Program.Document.DocumentDestroyed)
                return;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {

                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                Acad3DFace current3DFace = AcadDb.ModelSpace.Add3DFace(cPoint1, cPoint2, cPoint3, cPoint4);

                if (!String.IsNullOrEmpty(csCurLayer)) current3DFace.Layer = csCurLayer;
            }
        }

        // -------------- Polyline from ObjectId --------------

        public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline cPolyLine)
        {
            // Returns false when the document is destroyed, the id is invalid or erased, or the
            // object is not a lightweight Polyline. The as cast turns any other type into null
            // instead of throwing.
            cPolyLine = null;

            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cPolyId.IsValid || cPolyId.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDB = Program.Document.ActiveDatabase;
                Transaction TR = pDB.TransactionManager.StartTransaction();
                using (TR)
                {
                    cPolyLine = TR.GetObject(cPolyId, OpenMode.ForRead) as Polyline;
                    TR.Commit();

                    if (cPolyLine == null) return false;
                    return true;
                }
            }
        }

        // -------------- Entity from ObjectId --------------

        public static bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            // Opens an object of any type read-only. True means the open succeeded, because
            // GetObject failures are not caught here and reach the caller as exceptions.
            cEntity = null;
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDB = Program.Document.ActiveDatabase;
                Transaction TR = pDB.TransactionManager.StartTransaction();
                using (TR)
                {
                    cEntity = TR.GetObject(cObjectId, OpenMode.ForRead);
                    TR.Commit();

                    return true;
                }
            }
        }

        // Get all the entities id with a type
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {
            // On every false return objIdArray is null, unlike GetBlockIdArrayByName, which leaves
            // an empty array.
            objIdArray = null;
            if (Program.Document.DocumentDestroyed)
                return false;
            Editor pEd = Program.Document.ActiveEditor;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                try
                {
                    TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, (string)csEntType) };
                    SelectionFilter SelFilter = new SelectionFilter(tvs);
                    // SelectAll asks the user nothing: it applies the type filter to the whole
                    // drawing, and its Value is null when nothing matches, which gives false.
                    PromptSelectionResult selRes = pEd.SelectAll(SelFilter);

                    SelectionSet selSet = selRes.Value;
                    if (selSet == null) return false;

                    objIdArray = selSet.GetObjectIds();

                }
                catch (Exception eError)
                {
                    MessageBox.Show(eError.ToString());
                    pEd.WriteMessage("Unexpected Error: " + eError.ToString());
                    return false;
                }

                return true;
            }
        }

        // Rotate an entity
        public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
        {
            // Validation and locking happen here, while the rotation itself is done by
            // DOTNETARX.Tools.Rotate with the base point and angle passed through unchanged. Any
            // exception from that call is written to the command line and turns into false.
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                try
                {
                    DOTNETARX.Tools.Rotate(cObjectId, cPoint, dAngle);
                }
                catch (Exception eError) 
                {
                    Editor pEditor = Program.Document.ActiveEditor;
                    pEditor.WriteMessage("Unexpected Error: " + eError.ToString());
                    return false; 
                }

                return true;
            }
        }

        // Scale an entity
        public static bool ScaleByEntityId(ObjectId cObjectId, Point3d cPoint, double dScale)
        {
            // Mirrors RotateByEntityId, passing the base point and factor to
            // DOTNETARX.Tools.Scale; exceptions are reported on the command line and give false.
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return false;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                try
                {
                    DOTNETARX.Tools.Scale(cObjectId, cPoint, dScale);
                }
                catch (Exception eError)
                {
                    Editor pEditor = Program.Document.ActiveEditor;
                    pEditor.WriteMessage("Unexpected Error: " + eError.ToString());
                    return false;
                }

                return true;
            }
        }

        // Write a message on the console
        public static void EditorWriteMessage(string csText)
        {
            // WriteMessage adds no line break, so the text starts on a new command line only if
            // csText begins with a newline; nothing is written for a destroyed document.
            if (Program.Document.DocumentDestroyed)
                return;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Editor pEditor = Program.Document.ActiveEditor;
                pEditor.WriteMessage(csText);
            }
        }

        // Create a Split-Polyline
        public static ArrayList CreateSplitPolyLine(Polyline cPoly, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex)
        {
            // Reads the polyline's vertices as Point3d with Z = 0, resamples them with
            // SplitPolyArray, converts the result to double[3] items, and draws it with
            // Create3DPolyLine. The new points are returned in Point3d form, and the created COM
            // polyline is not returned.
            ArrayList cPolyArray = SgPromptMng2.GetPointsFromPolyline(cPoly);
            ArrayList cPolyArrayNew = null;

            bool bOut = SgPromptMng2.SplitPolyArray(dLen, cPolyArray, bVertex, out cPolyArrayNew);
            // SplitPolyArray fails only for an empty vertex list, in which case its empty result
            // is returned and nothing is drawn.
            if (!bOut) return cPolyArrayNew;

            ArrayList cArrayPts = new ArrayList();
            foreach (Point3d cVtx in cPolyArrayNew)
            {
                double[] cPoint = new double[] { cVtx.X, cVtx.Y, cVtx.Z };
                cArrayPts.Add(cPoint);
            }

            SgPromptMng2.Create3DPolyLine(cArrayPts, csLayer, bLayerIsHidden);

            return cPolyArrayNew; 
        }

        // Create a Split-Polyline from a 3d Polyline
        public static ArrayList CreateSplit3DPolyLine(Polyline3d cPoly3D, double dLen, string csLayer, bool bLayerIsHidden, bool bVertex, out Acad3DPolyline cPolySplit)
        {
            // cPolySplit stays null unless a polyline is drawn, and it is also null when
            // Create3DPolyLine returns null for a destroyed document.
            cPolySplit = null;

            ArrayList cPolyArray;
            // The reader's bool result is not checked. When the read fails the list is empty, or
            // partial after an exception, and an empty list makes SplitPolyArray return false
            // below.
            SgPromptMng2.GetPoints3DFromPolyline3D(cPoly3D, out cPolyArray);

            ArrayList cPolyArrayNew = null;

            bool bOut = SgPromptMng2.SplitPolyArray(dLen, cPolyArray, bVertex, out cPolyArrayNew);
            if (!bOut) return cPolyArrayNew;

            ArrayList cArrayPts = new ArrayList();
            foreach (Point3d cVtx in cPolyArrayNew)
            {
                double[] cPoint = new double[] { cVtx.X, cVtx.Y, cVtx.Z }; 
                cArrayPts.Add(cPoint);
            }

            cPolySplit = SgPromptMng2.Create3DPolyLine(cArrayPts, csLayer, bLayerIsHidden);

            return cPolyArrayNew;
        }

        // Split a Polyline vertex Array
        public static bool SplitPolyArray(double dLen, ArrayList cArrayVtx, bool bVertex, out ArrayList cArrayNewVtx)
        {
            // Resamples a polyline given as boxed Point3d items so that new points lie every dLen
            // along the path, with distance carried across vertices. With bVertex false only the
            // first and last original vertices survive; with bVertex true every original vertex is
            // kept. dLen must be positive, because with zero the while loop below never advances.
            // An empty list returns false; a single vertex gives that point twice when bVertex is
            // false and once when it is true.
            cArrayNewVtx = new ArrayList();
            if (cArrayVtx.Count == 0) return false;

            Point3d cPointInit, cPointEnd;
            if (!bVertex) // the first point of the polyline is added
            {
                cPointInit = (Point3d)cArrayVtx[0];
                cArrayNewVtx.Add(cPointInit);
            }

            double dDistCount = 0;
            // Take vertices (0,0,0), (10,0,0) and (10,5,0) with dLen 3. With bVertex true the
            // result is (0,0,0), (3,0,0), (6,0,0), (9,0,0), (10,0,0), (10,2,0), (10,5,0). With
            // bVertex false the corner (10,0,0) is dropped and the rest is the same.
            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                cPointInit = (Point3d)cArrayVtx[i];
                cPointEnd = (Point3d)cArrayVtx[i + 1];
                if (bVertex)
                {
                    cArrayNewVtx.Add(cPointInit);
                }

                LineSegment3d LineSeg = new LineSegment3d(cPointInit, cPointEnd);

                // dDistCount carries the length covered since the last point across segments, so
                // the next point falls dLen after it.
                double dIp = dLen - dDistCount;
                double dSegLen = cPointInit.DistanceTo(cPointEnd);

                // Points are placed at fractions dIp/dSegLen of the current segment; for a
                // segment of length 10 with dLen 3 the points fall at 0.3, 0.6 and 0.9 of the
                // segment, and no point is placed exactly at the segment end.
                while (dIp < dSegLen)
                {
                    Point3d cIpPoint = LineSeg.BaryComb(dIp / dSegLen);
                    cArrayNewVtx.Add(cIpPoint);

                    dIp += dLen;
                }
                // This is the leftover length after the last placed point. With a segment of 10
                // and dLen 3, points sit at 3, 6 and 9, the loop exits with dIp 12, and the carry
                // becomes 10 - 9 = 1, so the next segment starts at dIp 2. When a segment gets no
                // point, the carry grows by the whole segment length, and a zero-length segment
                // leaves it unchanged.
                dDistCount = dSegLen - (dIp - dLen);
            }
            // The last original vertex is appended on every non-empty input, even when a placed
            // point lies just before it.
            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);

            return true;
        }

        public static bool SplitPolyArray(double dLen, double dLen2, ArrayList cArrayVtx, bool bVertex, out ArrayList cArrayNewVtx)
        {
            // This variant uses two alternating step lengths and carries no distance between
            // segments. Each segment restarts at dLen2 from its own start vertex, and the steps
            // then alternate between dLen and dLen2. Because iAlt is not reset per segment, the
            // step after a segment's first point depends on how many points came before. The
            // first-vertex, last-vertex and bVertex rules are the same as in the single-length
            // overload.
            cArrayNewVtx = new ArrayList();
            if (cArrayVtx.Count == 0) return false;

            Point3d cPointInit, cPointEnd;
            if (!bVertex) // the first point of the polyline is added
            {
                cPointInit = (Point3d)cArrayVtx[0];
                cArrayNewVtx.Add(cPointInit);
            }

            int iAlt = 0;
            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                cPointInit = (Point3d)cArrayVtx[i];
                cPointEnd = (Point3d)cArrayVtx[i + 1];
                if (bVertex)
                {
                    cArrayNewVtx.Add(cPointInit);
                }

                LineSegment3d LineSeg = new LineSegment3d(cPointInit, cPointEnd);

                double dIp = dLen2;
                // Here dDistCount holds the current segment's length, not a carried distance as in
                // the other overload.
                double dDistCount =  cPointInit.DistanceTo(cPointEnd);
                while (dIp < dDistCount)
                {
                    Point3d cIpPoint = LineSeg.BaryComb(dIp / dDistCount);
                    cArrayNewVtx.Add(cIpPoint);

                    // On a segment of length 10 with dLen 3, dLen2 1 and iAlt starting at 0, the
                    // points fall at 1, 4, 5, 8 and 9. dIp then reaches 12 and iAlt is 5, so on
                    // the next segment the first point at 1 is followed by a step of dLen2.
                    if (iAlt % 2 == 0) dIp += dLen;
                    else dIp += dLen2;
                    iAlt++;
                }
            }
            cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);

            return true;
        }

        // -------------- Delete Entity --------------
        public static bool DeleteEntity(ObjectId cObjectId)
        {
            // An invalid or already erased id returns true because there is nothing left to erase;
            // false comes only from a destroyed document or an exception.
            if (Program.Document.DocumentDestroyed)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return true;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDB = ApplicationServices.DocumentManager.MdiActiveDocument.Database;
                Transaction TR = pDB.TransactionManager.StartTransaction();
                using (TR)
                {
                    try
                    {
                        // This call comes before the ForWrite open below, because AutoCAD refuses
                        // to open an entity on a locked layer for write.
                        SgLayerMng.SetLockedByObject(cObjectId, false);

                        // If the object is not an Entity, the as cast gives null and Erase throws;
                        // the catch then returns false without a commit, so nothing is erased.
                        Entity pEntity = TR.GetObject(cObjectId, OpenMode.ForWrite) as Entity; // Open transaction as write
                        pEntity.Erase();

                        TR.Commit();

                        return true;
                    }
                    catch (Exception eError)
                    {
                        MessageBox.Show(eError.ToString());
                        Editor pEditor = Program.Document.ActiveEditor;
                        pEditor.WriteMessage("Unexpected Error: " + eError.ToString());
                        return false;
                    }
                }
            }
        }

        public static bool ObjectIsUsed(ObjectId cId)
        {
            // Checks five xdata entries stored under one application name and returns true at the
            // first that holds a non-empty string. A failed read or an empty value moves on to the
            // next entry, so false means all five were absent or empty. No DocumentDestroyed check
            // or lock is taken here.
            string csRes;

            if (Program.Document.Database.GetXData(cId, "VIRTUAL", "PLBUILDINGS", out csRes))
                if (!String.IsNullOrEmpty(csRes)) return true;

            if (Program.Document.Database.GetXData(cId, "VIRTUAL", "REGIONPID", out csRes))
                if (!String.IsNullOrEmpty(csRes)) return true;

            if (Program.Document.Database.GetXData(cId, "VIRTUAL", "TREEPATHPID", out csRes))
                if (!String.IsNullOrEmpty(csRes)) return true;

            if (Program.Document.Database.GetXData(cId, "VIRTUAL", "STRIPESPID", out csRes))
                if (!String.IsNullOrEmpty(csRes)) return true;

            if (Program.Document.Database.GetXData(cId, "VIRTUAL", "STRIPESPEDPID", out csRes))
                if (!String.IsNullOrEmpty(csRes)) return true;

            return false;
        }

        internal static void GetAcadBlockById(ObjectId objectId, out AcadBlock cBlock)
        {
            // Leaves cBlock null for a destroyed document, an invalid or erased id, or an object
            // that is not an AcadBlock, because the as cast gives null instead of throwing.
            cBlock = null;
            if (Program.Document.DocumentDestroyed)
                return;
            if (!objectId.IsValid || objectId.IsErased) return;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase acadDatabase = Program.Document.ActiveAcadDatabase;
                // The COM database looks objects up by the id taken from OldIdPtr, kept whole
                // (64 bit) so that a pointer beyond the int range still fits.
                long newp = objectId.OldIdPtr.ToInt64();
                cBlock = acadDatabase.ObjectIdToObject(newp) as AcadBlock;
            }
        }

        internal static Acad3DFace Get3DFaceById(ObjectId id)
        {
            // Returns null for a destroyed document or an invalid or erased id; otherwise it looks
            // up the COM object for the managed id while the document lock is held.
            if (Program.Document.DocumentDestroyed)
                return null;
            if (!id.IsValid || id.IsErased) return null;

            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase acadDb = Program.Document.ActiveAcadDatabase;
                // Same id lookup as the block getter; a non-face object gives null rather
                // than an exception.
                Acad3DFace ac3d = acadDb.ObjectIdToObject(id.OldIdPtr.ToInt64()) as Acad3DFace;
                return ac3d;
            }
        }

        public static AcadBlocks GetBlocks()
        {
            // Returns the COM Blocks collection of the active drawing without a DocumentDestroyed
            // check or a document lock.
            AcadDatabase acadDb = Program.Document.ActiveAcadDatabase;
            AcadBlocks acadBlcs = acadDb.Blocks;

            return acadBlcs;
        }

        public static bool GetBlockIdArrayByName(string csBlockName, out ObjectId[] objIdArray)
        {
            // Starts with an empty array, so on false the caller gets length zero rather than
            // null. The editor is fetched before the DocumentDestroyed check.
            objIdArray = new ObjectId[0];

            Editor pEd = Program.Document.ActiveEditor;
            if (Program.Document.DocumentDestroyed)
                return false;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                try
                {
                    // DxfCode.BlockName is group code 2. SelectAll applies this name filter across
                    // the drawing without prompting, so for block references it collects every
                    // insert named csBlockName, and a null Value, when nothing matches, returns
                    // false.
                    TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.BlockName, (string)csBlockName) };
                    SelectionFilter SelFilter = new SelectionFilter(tvs);
                    PromptSelectionResult selRes = pEd.SelectAll(SelFilter);

                    SelectionSet selSet = selRes.Value;
                    if (selSet == null) return false;

                    objIdArray = selSet.GetObjectIds();
                }
                catch (Exception eError)
                {
                    MessageBox.Show(eError.ToString());
                    pEd.WriteMessage("Unexpected Error: " + eError.ToString());
                    return false;
                }

                return true;
            }

        }

        // Region extrusion
        public static void ExtrudePolylineToSolid(Acad3DPolyline c3dPolyline, string csLayerName, double nHeight)
        {
            // Builds a region from the 3D polyline, extrudes it by nHeight with a taper angle of 0
            // into a solid, puts both objects on csLayerName, and then deletes the region, leaving
            // the source polyline and the new solid. There is no DocumentDestroyed check and no
            // catch. A COM failure therefore propagates, for example when AddRegion gets a curve
            // that does not form a closed planar loop.
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadEntity[] ents = new AcadEntity[1];
                ents[0] = c3dPolyline as AcadEntity;

                object objReg = Program.Document.ActiveAcadDatabase.ModelSpace.AddRegion(ents);

                // AddRegion returns its regions as an object array, and only the first one is
                // extruded.
                object[] objs = objReg as object[];
                AcadRegion cRegion = objs[0] as AcadRegion;
                cRegion.Layer = csLayerName;

                //Create solid
                Acad3DSolid solid = Program.Document.ActiveAcadDatabase.ModelSpace.AddExtrudedSolid(cRegion, nHeight, 0);
                solid.Layer = csLayerName;

                // The region is deleted only after the solid exists, because AddExtrudedSolid uses
                // it as the profile.
                cRegion.Delete();
            }
        }

        // --------------  Arc  --------------

        public static AcadArc DrawArc(Point3d cPointCenter, double dRafius, double dStartAngle, double dEndAngle)
        {
            // COM AddArc takes the centre as a double[3] and the start and end angles in radians;
            // no layer is set, and there is no DocumentDestroyed check.
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadArc objLine = AcadDb.ModelSpace.AddArc(new double[3] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius, dStartAngle, dEndAngle);

                return objLine;
            }
        }
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius)
        {

            // Adds a circle on the default layer with no DocumentDestroyed check; the next two
            // overloads add an optional layer and then a colour.
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadCircle objLine = AcadDb.ModelSpace.AddCircle(new double[3] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius);

                return objLine;
            }
        }
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, string csLayer)
        {
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadCircle objCircle = AcadDb.ModelSpace.AddCircle(new double[3] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius);

                if (!String.IsNullOrEmpty(csLayer)) objCircle.Layer = csLayer;

                return objCircle;
            }
        }
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, string csLayer, short nColorIndex)
        {
            // nColorIndex is cast directly to the ACAD_COLOR enum, so it is read as an AutoCAD
            // colour index, for example 1 for acRed; the colour is set even when no layer is
            // given.
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                AcadDatabase AcadDb = Program.Document.ActiveAcadDatabase;
                AcadCircle objCircle = AcadDb.ModelSpace.AddCircle(new double[3] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius);

                if (!String.IsNullOrEmpty(csLayer)) objCircle.Layer = csLayer;
                objCircle.color = (ACAD_COLOR)nColorIndex;

                return objCircle;
            }
        }

        // ----- Get objectid by handle -----

        public static bool GetObjectIdByHandle(long val, out ObjectId cObjectId)
        {
            // Looks up a handle in the active database without creating anything, since
            // GetObjectId's false argument forbids a new id for an unknown handle. Returns false
            // for ObjectId.Null, an invalid or erased result, or any exception, and on those paths
            // cObjectId may still hold the rejected id.
            cObjectId = ObjectId.Null;
            Document pDoc = Program.Document.ActiveDocument;

            DocumentLock pDocLock = pDoc.LockDocument();
            using (pDocLock)
            {
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.Database curDb = Program.Document.ActiveDatabase;
                    Handle ahandle = new Handle(val);

                    cObjectId = curDb.GetObjectId(false, ahandle, 0);
                    if (cObjectId == ObjectId.Null) return false;
                    if (!cObjectId.IsValid || cObjectId.IsErased) return false;

                }
                catch { return false; }
            }

            return true;
        }

        public static bool GetObjectIdByHandle(string csVal, out ObjectId cObjectId)
        {
            // Tries the text as decimal first and, if that parse or lookup fails, as hexadecimal.
            // For example, "123" is looked up as 123 and then as 0x123 = 291, while "1A3" fails
            // the decimal parse and is looked up as 419. AllowHexSpecifier alone rejects a 0x
            // prefix and surrounding spaces, and null or empty input fails both parses and returns
            // false.
            cObjectId = ObjectId.Null;
            long val;

            // we first handle a standard decimal number, 
            // which is considered to be the default
            bool gotVal = Int64.TryParse(csVal, out val);
            if (gotVal)
            {
                if (GetObjectIdByHandle(val, out cObjectId))
                    return true;
            }

            // Otherwise the handle is read as a hexadecimal number
            gotVal = Int64.TryParse(csVal,
                                     NumberStyles.AllowHexSpecifier,
                                     CultureInfo.CurrentCulture.NumberFormat,
                                     out val);
            if (gotVal)
            {
                if (GetObjectIdByHandle(val,out cObjectId))
                    return true;
            }
            return false;
        }

        #endregion

        #endregion

    }
}
