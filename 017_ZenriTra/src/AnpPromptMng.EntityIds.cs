/*
 * Helpers for the active AutoCAD drawing that turn object ids into numeric handles, collect the
 * ids of entities by DXF type (optionally also by layer or by an XData tag pair) through
 * Editor.SelectAll, append new entities to model space, and let the user pick a 3D polyline and
 * build a flat inward offset of it. Most operations come in pairs. The plain form locks the active
 * document and, when it adds entities, opens and commits its own transaction. The "Tr" or
 * "Transaction" form takes no lock and works on the shared AnpTransactionMng fields (m_ta,
 * m_cCurDB, m_btr), so the caller must have set those up and must commit them itself.
 * Select3dPolyline returns an object whose transaction has already ended, which is why
 * Polyline3dCreateInnerOffset reopens it by its ObjectId.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Resolves the id through GetEntityByIdTr and returns the raw 64-bit value of the object's
        /// handle. If the lookup fails, nHandle stays 0 and the result is false.
        /// </summary>
        public static bool GetHandleByObjectIdTr(ObjectId cId, out long nHandle)
        {
            nHandle = 0;

            DBObject cEnt;

            if (!GetEntityByIdTr(cId, out cEnt))
                return false;

            nHandle = cEnt.Handle.Value;

            return true;
        }

        /// <summary>
        /// Same lookup as above, but it runs in the shared transaction AnpTransactionMng.m_ta, so
        /// that transaction must already be open when this is called.
        /// </summary>
        public static bool GetHandleByObjectIdTransaction(ObjectId cId, out long nHandle)
        {
            nHandle = 0;

            DBObject cEnt;

            if (!GetEntityByIdOneTr(AnpTransactionMng.m_ta, cId, out cEnt))
                return false;

            nHandle = cEnt.Handle.Value;

            return true;
        }

        /// <summary>
        /// Takes an id in its Int64 form and rebuilds an ObjectId from it as a native pointer. The
        /// number must therefore come from a live ObjectId of this session. Once the document is
        /// flagged as destroyed, it returns false without touching the database.
        /// </summary>
        public static bool GetHandleByObjectId(Int64 cId, out long nHandle)
        {
            nHandle = 0;


            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            DBObject cEnt;

            if (!GetEntityById(new ObjectId(new System.IntPtr(cId)), out cEnt))
                return false;

            nHandle = cEnt.Handle.Value;

            return true;
        }

        /// <summary>
        /// Int64 counterpart of the ObjectId overload above: same destroyed-document guard, with
        /// the lookup done by GetEntityByIdTr.
        /// </summary>
        public static bool GetHandleByObjectIdTr(Int64 cId, out long nHandle)
        {
            nHandle = 0;


            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            DBObject cEnt;

            if (!GetEntityByIdTr(new ObjectId(new System.IntPtr(cId)), out cEnt))
                return false;

            nHandle = cEnt.Handle.Value;

            return true;
        }

        /// <summary>
        /// Always returns true. When the lookup fails, lHandle keeps 0 and csHandle becomes "0".
        /// The text is the decimal form of the handle value; for example, a handle value of 255
        /// gives "255".
        /// </summary>
        public static bool GetHandleByObjectId(ObjectId cId, out string csHandle)
        {
            csHandle = string.Empty;
            long lHandle = 0;
            GetHandleByObjectId(cId, out lHandle);
            csHandle = lHandle.ToString();
            return true;
        }

        /// <summary>
        /// Same as the overload above, but the lookup goes through the shared transaction. It also
        /// returns true and "0" when nothing is found.
        /// </summary>
        public static bool GetHandleByObjectIdTransaction(ObjectId cId, out string csHandle)
        {
            csHandle = string.Empty;
            long lHandle = 0;
            GetHandleByObjectIdTransaction(cId, out lHandle);
            csHandle = lHandle.ToString();
            return true;
        }

        /// <summary>
        /// Returns the ids of all entities whose DXF type name (group code 0) matches csEntType,
        /// for example "LINE". The array is empty and the result is false both when nothing matches
        /// and when an exception occurs. An exception is also shown in a message box and written to
        /// the command line.
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;

            // The lock is released when the using block ends, including on the early return when
            // nothing matched.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {

                // Build a filter list so that only entities
                // of the desired type are selected

                try
                {
                    // The DxfCode.Start entry matches the entity type name; AutoCAD filter strings
                    // also accept comma-separated lists such as "LINE,ARC" and wildcards.
                    SelectionFilter filter = new SelectionFilter(new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType) });
                    PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                    SelectionSet drawingElements = csDrawingElements.Value;
                    // SelectAll leaves Value null when no entity passes the filter, so an empty
                    // drawing or an unmatched type ends here.
                    if (drawingElements == null)
                        return false;
                    objIdArray = drawingElements.GetObjectIds();
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.ToString());
                    ed.WriteMessage("Unexpected Error: " + exp.ToString());
                    return false;
                }


                return true;
            }
        }
        /// <summary>
        /// Same selection as GetEntitiesIdByType, but without the document lock. The bare block
        /// only groups statements and does not change behaviour.
        /// </summary>
        public static bool GetEntitiesIdByTypeTr(string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;

            {

                // Build a filter list so that only entities
                // of the desired type are selected

                try
                {
                    SelectionFilter filter =
                        new SelectionFilter(new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType) });
                    PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                    SelectionSet drawingElements = csDrawingElements.Value;
                    if (drawingElements == null)
                        return false;
                    objIdArray = drawingElements.GetObjectIds();
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.ToString());
                    ed.WriteMessage("Unexpected Error: " + exp.ToString());
                    return false;
                }


                return true;
            }
        }
        /// <summary>
        /// Selects entities by type, then keeps only those that have XData under csTAG1/csTAG2 and
        /// that GetEntityByIdTr resolves to a non-null object. No document lock is taken.
        /// </summary>
        public static bool GetEntitiesIdByTypeXDataTr(string csEntType, string csTAG1, string csTAG2, out ObjectId[] objIdArray)
        {
            List<ObjectId> objIdArrayTmp = new List<ObjectId>();

            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;

            try
            {
                // Build a filter list so that only entities
                // of the desired type are selected
                SelectionFilter filter =
                    new SelectionFilter(new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType) });
                PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                SelectionSet drawingElements = csDrawingElements.Value;
                if (drawingElements == null)
                    return false;
                // This is the unfiltered selection; it is replaced by the filtered list once the
                // loop finishes.
                objIdArray = drawingElements.GetObjectIds();

                string csXData;

                foreach (ObjectId objId in objIdArray)
                {
                    DBObject cEnt;
                    // Only the bool result is used to decide; the XData text in csXData is
                    // discarded.
                    if (Program.AnpDocument.Database.GetXDataTransaction(objId, csTAG1, csTAG2, out csXData))
                    {
                        if (GetEntityByIdTr(objId, out cEnt))
                        {
                            if (cEnt != null)
                            {
                                objIdArrayTmp.Add(objId);
                            }
                        }
                    }
                }

                // If no selected entity carries the tag pair, the result is true with an empty
                // array.
                objIdArray = objIdArrayTmp.ToArray();
            }
            catch (System.Exception exp)
            {
                MessageBox.Show(exp.ToString());
                ed.WriteMessage("Unexpected Error: " + exp.ToString());
                return false;
            }

            return true;
        }
        /// <summary>
        /// Locked counterpart of GetEntitiesIdByTypeXDataTr. It uses GetXData and GetEntityById
        /// instead of their transaction-based forms.
        /// </summary>
        public static bool GetEntitiesIdByTypeXData(string csEntType, string csTAG1, string csTAG2, out ObjectId[] objIdArray)
        {
            List<ObjectId> objIdArrayTmp = new List<ObjectId>();

            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;


            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {

                // Build a filter list so that only entities
                // of the desired type are selected

                try
                {
                    SelectionFilter filter = new SelectionFilter(new Autodesk.AutoCAD.DatabaseServices.TypedValue[] { new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType) });
                    PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                    SelectionSet drawingElements = csDrawingElements.Value;
                    if (drawingElements == null)
                        return false;
                    objIdArray = drawingElements.GetObjectIds();

                    string csXData;

                    foreach (ObjectId objId in objIdArray)
                    {
                        DBObject cEnt;
                        // Presence of the XData under the two tags is all that counts; its content
                        // is not compared with anything.
                        if (Program.AnpDocument.Database.GetXData(objId, csTAG1, csTAG2, out csXData))
                        {
                            if (GetEntityById(objId, out cEnt))
                            {
                                if (cEnt != null)
                                {
                                    objIdArrayTmp.Add(objId);
                                }
                            }   
                        }
                    }

                    objIdArray = objIdArrayTmp.ToArray();
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.ToString());
                    ed.WriteMessage("Unexpected Error: " + exp.ToString());
                    return false;
                }


                return true;
            }
        }
        /// <summary>
        /// Type selection with an optional layer condition. Filter entries are combined with AND.
        /// For example, type "LINE" with layer "0" gives [(0,"LINE"), (8,"0")], while a null or
        /// empty layer gives the type entry alone.
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, string csLayer, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {

                // Build a filter list so that only entities
                // of the desired type are selected
                try
                {
                    // The array is sized to the exact number of conditions, so the filter never
                    // holds an unset default entry.
                    int nLayer = 1;
                    if (!string.IsNullOrEmpty(csLayer))
                        nLayer = 2;

                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] filterlist = new Autodesk.AutoCAD.DatabaseServices.TypedValue[nLayer];
                    filterlist[0] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType);

                    if (!string.IsNullOrEmpty(csLayer))
                        filterlist[1] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.LayerName, csLayer);

                    SelectionFilter filter = new SelectionFilter(filterlist);
                    PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                    SelectionSet drawingElements = csDrawingElements.Value;
                    if (drawingElements == null)
                        return false;
                    objIdArray = drawingElements.GetObjectIds();
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.ToString());
                    ed.WriteMessage("Unexpected Error: " + exp.ToString());
                    return false;
                }


                return true;
            }
        }
        /// <summary>
        /// Lock-free counterpart of the layer-aware GetEntitiesIdByType, with the same one- or
        /// two-entry filter.
        /// </summary>
        public static bool GetEntitiesIdByTypeTr(string csEntType, string csLayer, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor ed = Program.AnpDocument.ActiveEditor;

            {

                // Build a filter list so that only entities
                // of the desired type are selected
                try
                {
                    int nLayer = 1;
                    if (!string.IsNullOrEmpty(csLayer))
                        nLayer = 2;

                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] filterlist = new Autodesk.AutoCAD.DatabaseServices.TypedValue[nLayer];
                    filterlist[0] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start, csEntType);

                    if (!string.IsNullOrEmpty(csLayer))
                        filterlist[1] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.LayerName, csLayer);

                    SelectionFilter filter = new SelectionFilter(filterlist);
                    PromptSelectionResult csDrawingElements = ed.SelectAll(filter);
                    SelectionSet drawingElements = csDrawingElements.Value;
                    if (drawingElements == null)
                        return false;
                    objIdArray = drawingElements.GetObjectIds();
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.ToString());
                    ed.WriteMessage("Unexpected Error: " + exp.ToString());
                    return false;
                }


                return true;
            }
        }

        /// <summary>
        /// Appends a new, non-resident entity to model space of the active database in its own
        /// locked transaction. Any exception during the append or commit returns false. The
        /// transaction is then disposed uncommitted, which rolls the append back. Errors while
        /// opening the block table are not caught here.
        /// </summary>
        public static bool AddEntityToDatabase(Entity cEntity)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Program.AnpDocument.ActiveDatabase;

                using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId,
                        OpenMode.ForRead);
                    BlockTableRecord btr =
                        (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite);

                    try
                    {
                        btr.AppendEntity(cEntity);
                        // Registers the new object with the transaction so that it is closed and
                        // kept on commit, or discarded on abort.
                        db.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                        ta.Commit();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Appends every entity in one transaction, so a failure on any of them rolls back the
        /// whole batch. For each appended entity, cAcadEntities receives its COM wrapper in list
        /// order.
        /// </summary>
        public static bool AddEntitiesToDatabase(List<Entity> cEntities, ref List<AcadEntity> cAcadEntities)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Program.AnpDocument.ActiveDatabase;

                using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId,
                        OpenMode.ForRead);
                    BlockTableRecord btr =
                        (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite);
                    try
                    {
                        foreach (Entity cEntity in cEntities)
                        {
                            btr.AppendEntity(cEntity);
                            db.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                            // AcadObject is read only after the entity is database-resident. The
                            // `as` cast adds null if the wrapper is not an AcadEntity.
                            cAcadEntities.Add(cEntity.AcadObject as AcadEntity);
                        }
                        ta.Commit();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Batch append into model space through the shared AnpTransactionMng.m_ta and m_cCurDB,
        /// with no lock and no commit. The entities persist only when the owner of m_ta commits.
        /// Exceptions while opening the tables propagate to the caller.
        /// </summary>
        public static bool AddEntitiesToDatabaseTr(List<Entity> cEntities, ref List<AcadEntity> cAcadEntities)
        {
            BlockTable bt = (BlockTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            try
            {
                foreach (Entity cEntity in cEntities)
                {
                    btr.AppendEntity(cEntity);
                    AnpTransactionMng.m_cCurDB.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                    cAcadEntities.Add(cEntity.AcadObject as AcadEntity);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Like the single-entity AddEntityToDatabase, but it also sets the layer and returns the
        /// new ObjectId. A null or empty csLayerName keeps the entity's current layer. A layer name
        /// that is not in the layer table makes the Layer setter throw, which returns false with
        /// cEntityId still Null.
        /// </summary>
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            cEntityId = ObjectId.Null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Program.AnpDocument.ActiveDatabase;

                using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId,
                        OpenMode.ForRead);
                    BlockTableRecord btr =
                        (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite);

                    try
                    {
                        if (!string.IsNullOrEmpty(csLayerName))
                        {
                            cEntity.Layer = csLayerName;
                        }
                        btr.AppendEntity(cEntity);
                        db.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                        // The id is assigned by AppendEntity and does not change when the
                        // transaction commits.
                        cEntityId = cEntity.ObjectId;
                        ta.Commit();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Appends to whatever block table record AnpTransactionMng.m_btr holds, which must already
        /// be open for write in the shared transaction. The append becomes permanent only when that
        /// transaction is committed elsewhere.
        /// </summary>
        public static bool AddEntityToDatabaseTr(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            cEntityId = ObjectId.Null;

            try
            {
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    cEntity.Layer = csLayerName;
                }
                AnpTransactionMng.m_btr.AppendEntity(cEntity);
                AnpTransactionMng.m_cCurDB.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                cEntityId = cEntity.ObjectId;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Linear scan for the vertex with the smallest Z. The strict &lt; keeps the first of
        /// several vertices at equal height, and a polyline with no vertices gives null. The
        /// returned vertex is opened in tr and is usable only while tr is alive.
        /// </summary>
        public static PolylineVertex3d GetLowestVertex(Polyline3d polyline, Transaction tr)
        {
            PolylineVertex3d lowestVertex = null; // Initialize for comparison
            foreach (ObjectId vertexId in polyline)
            {
                PolylineVertex3d vertex = (PolylineVertex3d)tr.GetObject(vertexId, OpenMode.ForRead);
                if (lowestVertex == null || vertex.Position.Z < lowestVertex.Position.Z)
                {
                    lowestVertex = vertex;
                }
            }
            return lowestVertex;
        }

        /// <summary>
        /// Projects a closed Polyline3d onto XY, rebuilds it as a lightweight Polyline at elevation
        /// quota, offsets it inward by distanzaOffset, and returns the largest resulting curve on
        /// the source's layer. The result is not in the database; the caller owns it and must
        /// append it or dispose it. Invalid input throws. A failure while picking the result,
        /// including the no-candidate case, returns null. Everything here is read-only, and the
        /// transaction simply ends uncommitted.
        /// </summary>
        public static Polyline Polyline3dCreateInnerOffset(Polyline3d polyline3d, double quota, double distanzaOffset = 0.1)
        {

            Document doc = Program.AnpDocument.ActiveDocument;
            Editor ed = doc.Editor;

            if (Program.AnpDocument.DocumentDestroyed)
            {
                ed.WriteMessage("\nNo active document.");
                return null;
            }

            // Start a transaction
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // The null check runs before polyline3d.ObjectId is read on the next line.
                if (polyline3d == null)
                    throw new System.ArgumentNullException("polyline3d");

                // The caller's object may come from a transaction that has already ended (see
                // Select3dPolyline), so it is opened again here, by its id, in this transaction.
                polyline3d = (Polyline3d)tr.GetObject(polyline3d.ObjectId, OpenMode.ForRead);

                if (!polyline3d.Closed)
                    throw new System.ArgumentException("Analist was not able to calc a valid polyline for this offset.", "polyline3d");

                if (distanzaOffset <= 0.0)
                    throw new System.ArgumentOutOfRangeException("distanzaOffset", "Analist was not able to calc a valid polyline for this offset.");

                List<Point2d> vertici = new List<Point2d>();
                // Only X and Y are kept, so vertex heights are dropped and the result is flat. The
                // `as` cast skips any child that is not a PolylineVertex3d.
                foreach (ObjectId vertexId in polyline3d)
                {
                    PolylineVertex3d vertex = tr.GetObject(vertexId, OpenMode.ForRead) as PolylineVertex3d;

                    if (vertex != null)
                    {
                        Point3d point = vertex.Position;
                        vertici.Add(new Point2d(point.X, point.Y));
                    }
                }

                // This counts points before any duplicated closing point is removed.
                if (vertici.Count < 3)
                    throw new System.InvalidOperationException("Analist was not able to calc a valid polyline for this offset.");

                // A closing point that repeats the first point is dropped because Closed = true
                // already draws that segment. For example, A,B,C,A becomes A,B,C.
                if (vertici[0].IsEqualTo(vertici[vertici.Count - 1], new Tolerance(1E-09, 1E-09)))
                    vertici.RemoveAt(vertici.Count - 1);

                // Every segment is straight (bulge 0) with zero width, matching the straight
                // segments read from the 3D vertices.
                Polyline polyline = new Polyline(vertici.Count);
                for (int i = 0; i < vertici.Count; i++)
                    polyline.AddVertexAt(i, vertici[i], 0.0, 0.0, 0.0);

                polyline.Closed = true;
                // With Normal set to the Z axis, Elevation places every vertex at world Z = quota.
                polyline.Elevation = quota;
                polyline.Normal = Vector3d.ZAxis;

                // The shoelace sum gives twice the signed area. For the square
                // (0,0),(1,0),(1,1),(0,1) the terms are 0, 1, 1, 0, so area2x = 2: the area is 1
                // and the winding is counterclockwise.
                double area2x = 0.0;
                for (int i = 0; i < vertici.Count; i++)
                {
                    Point2d a = vertici[i];
                    Point2d b = vertici[(i + 1) % vertici.Count];
                    area2x += a.X * b.Y - b.X * a.Y;
                }

                // Collinear points, or only two distinct points, give a sum of zero. With points a
                // and b, the two terms cancel exactly, so no inside direction exists.
                if (System.Math.Abs(area2x) < 1e-12)
                {
                    polyline.Dispose();
                    throw new System.InvalidOperationException("Analist was not able to calc a valid polyline for this offset.");
                }

                // Positivo = counterclockwise, negativo = clockwise.
                // Con segno negativo l'offset va verso l'interno in entrambi i casi.
                double offsetSigned = area2x > 0.0 ? -distanzaOffset : distanzaOffset;

                DBObjectCollection offsetCollection;

                // The finally block disposes the temporary source polyline even if GetOffsetCurves
                // throws. That polyline is never added to the database, and the offset curves are
                // separate new objects.
                try
                {
                    offsetCollection = polyline.GetOffsetCurves(offsetSigned);
                }
                finally
                {
                    polyline.Dispose();
                }

                // This case is reached when the offset distance is larger than the shape allows,
                // for example 1.0 on a unit square.
                if (offsetCollection == null || offsetCollection.Count == 0)
                    throw new System.InvalidOperationException("Analist was not able to calc a valid polyline for this offset.");

                Polyline risultato = null;

                try
                {
                    // An inward offset of a concave outline can split into several pieces, so the
                    // piece with the largest absolute area is kept. The risultato == null test
                    // takes the first candidate, a strict > keeps the earlier one on ties, and an
                    // Area getter that throws counts as 0.
                    double maxAreaAbs = double.MinValue;

                    foreach (DBObject obj in offsetCollection)
                    {
                        Polyline candidate = obj as Polyline;

                        if (candidate != null)
                        {
                            candidate.Elevation = quota;
                            candidate.Normal = Vector3d.ZAxis;

                            double thisAreaAbs;
                            try
                            {
                                thisAreaAbs = System.Math.Abs(candidate.Area);
                            }
                            catch
                            {
                                thisAreaAbs = 0.0;
                            }

                            if (risultato == null || thisAreaAbs > maxAreaAbs)
                            {
                                risultato = candidate;
                                maxAreaAbs = thisAreaAbs;
                            }
                        }
                    }

                    // This exception is caught just below, so the caller receives null rather than
                    // this message.
                    if (risultato == null)
                        throw new System.InvalidOperationException("No valid polyline for this offset ");

                    // Every curve except the chosen one is disposed here; ownership of risultato
                    // passes to the caller.
                    foreach (DBObject obj in offsetCollection)
                    {
                        if (!object.ReferenceEquals(obj, risultato))
                            obj.Dispose();
                    }

                    risultato.Elevation = quota;
                    // polyline3d is still open in tr at this point, so reading its layer is valid.
                    risultato.Layer = polyline3d.Layer;
                    risultato.Normal = Vector3d.ZAxis;

                    return risultato;
                }
                catch
                {
                    // Every curve is disposed on this path, including risultato if one had already
                    // been chosen.
                    foreach (DBObject obj in offsetCollection)
                        obj.Dispose();

                    return null;
                }
            }
        }

        /// <summary>
        /// Prompts for one Polyline3d, returns it, and reports its lowest vertex position through
        /// cLowestPnt. On cancel, on a wrong pick or with no active document, it returns null.
        /// cLowestPnt stays at the origin when the result is null or the polyline has no vertices.
        /// The returned object belongs to a transaction that has already ended, so callers should
        /// reopen it by its ObjectId.
        /// </summary>
        public static Polyline3d Select3dPolyline(out Point3d cLowestPnt)
        {
            cLowestPnt = Point3d.Origin;

            Document doc = Program.AnpDocument.ActiveDocument;
            Editor ed = doc.Editor;

            if (Program.AnpDocument.DocumentDestroyed)
            {
                ed.WriteMessage("\nNo active document.");
                return null;
            }

            Database db = doc.Database;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {

                // Prompt the user to select an entity
                PromptEntityOptions options = new PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline3D);
                // AutoCAD requires SetRejectMessage to be called before AddAllowedClass.
                options.SetRejectMessage("\n" + Properties.AnpCustomResource.msgSelPolyline3D);
                // The true argument means an exact class match, so classes derived from Polyline3d
                // are rejected at the prompt.
                options.AddAllowedClass(typeof(Polyline3d), true);
                PromptEntityResult entityResult = ed.GetEntity(options);
                if (entityResult.Status != PromptStatus.OK)
                    return null;

                // Get Polyline3d entity from database
                Polyline3d? polyline = tr.GetObject(entityResult.ObjectId, OpenMode.ForRead) as Polyline3d;

                if (polyline == null)
                    return null;

                // Get lowest point from Polyline
                PolylineVertex3d lowestVertex = GetLowestVertex(polyline, tr);

                // lowestVertex is read while tr is still open; only the Point3d value leaves this
                // block.
                if (lowestVertex != null)
                    cLowestPnt = lowestVertex.Position;

                // Commit changes and dispose transaction
                tr.Commit();

                return polyline;
            }
        }

    }
}
