/*
 * Static helpers that change entities in the active drawing: they pick entities by a boundary
 * polygon and either move them to a layer or erase them, and they erase, copy, mirror, move,
 * reorder and import entities. Most methods lock the active document and run their own
 * transaction, committing before they return. The methods ending in Tr instead open objects
 * through the shared AnpTransactionMng.m_ta transaction and do not commit, so they only work while
 * that transaction is open, and their edits last only if its owner commits it. MoveByEntityIdEx
 * records failures in LastError, and ImageImport reports them through an out string and a status.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenriTra
{
    public partial class AnpPromptMng // Manage all interactions with the User
    {
        #region DELETE
        /// <summary>
        /// Goes through each id and tests the entity against the boundary vertices in
        /// cPointsBorder. When bNascondi is true, a matching entity is moved to csLayer with
        /// SetLayerEntity; otherwise it is erased with DeleteEntity. Points, texts, circles and
        /// block references are tested by one reference point. Lines need both endpoints to pass.
        /// Faces and polylines are tested by their vertex lists. Entities of any other type are
        /// left unchanged. When bPointOnPoly is set, an entity that fails the inside test gets a
        /// second chance with the matching on-boundary test.
        /// </summary>
        public static void DeleteEntitiesInContourn(List<ObjectId> cEntitiesList, bool bNascondi, List<Point3d> cPointsBorder, String csLayer, bool bPointOnPoly)
        {
            // The two branches hold the same type tests and differ only in the action: reassigning
            // the layer here, erasing in the else branch.
            if (bNascondi)
            {
                DBObject acPointObj;

                foreach (ObjectId idPnt in cEntitiesList)
                {
                    // The object fetched here decides which of the type tests below applies; an
                    // object that matches none of them is skipped.
                    GetEntityById(idPnt, out acPointObj);

                    if (acPointObj is DBPoint)
                    {
                        DBPoint acPoint = acPointObj as DBPoint;
                        
                        // The inside test runs first, and the boundary test runs only when it
                        // fails, so an entity is handled at most once.
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }

                    }
                    else if (acPointObj is Line)
                    {
                        Line acPoint = acPointObj as Line;
                        
                        // Both endpoints must be inside, so a line that crosses the border with
                        // one endpoint outside stays as it is.
                        if (AnpUtil.PointInPolygon(acPoint.StartPoint, cPointsBorder) && AnpUtil.PointInPolygon(acPoint.EndPoint, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            // The boundary fallback also needs both endpoints, so a line with only
                            // one endpoint lying on the border is not matched by this test.
                            if ((AnpUtil.PointOnPolygon(acPoint.StartPoint, cPointsBorder) && AnpUtil.PointOnPolygon(acPoint.EndPoint, cPointsBorder)))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                    else if (acPointObj is Face)
                    {
                        List<Point3d> cPoints3D;
                        // The face's corner points are collected so that the same
                        // polyline-in-polygon test used for polylines can be applied to them.
                        AnpFacesMng.GetPointsFromFace(acPointObj, out cPoints3D, true);

                        if (AnpUtil.PolyLineInPolygon(cPoints3D, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PolyLineOnPolygon(cPoints3D, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                    else if (acPointObj is DBText)
                    {
                        DBText acPoint = acPointObj as DBText;
                        
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                    else if (acPointObj is Circle)
                    {
                        Circle acPoint = acPointObj as Circle;
                        // Only the centre is tested, so a circle of radius 10 whose centre is
                        // inside matches even when its edge crosses the border.
                        if (AnpUtil.PointInPolygon(acPoint.Center, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Center, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                    else if (acPointObj is Polyline || acPointObj is Polyline2d || acPointObj is Polyline3d)
                    {
                        // The vertices are read by id, so one path covers Polyline, Polyline2d and
                        // Polyline3d.
                        List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolyline(idPnt);
                        if (AnpUtil.PolyLineInPolygon(cPoly, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PolyLineOnPolygon(cPoly, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                    else if (acPointObj is BlockReference)
                    {
                        BlockReference acPoint = acPointObj as BlockReference;
                        
                        // Only the insertion position counts, so a block whose graphics reach
                        // outside the border still matches when that point is inside.
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            SetLayerEntity(idPnt, csLayer);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                SetLayerEntity(idPnt, csLayer);
                            }
                        }
                    }
                }
            }
            else
            {
                // Same selection rules as the branch above, but each matching entity is erased by
                // id instead of being moved to csLayer.
                DBObject acPointObj;

                foreach (ObjectId idPnt in cEntitiesList)
                {
                    GetEntityById(idPnt, out acPointObj);

                    if (acPointObj is DBPoint)
                    {
                        DBPoint acPoint = acPointObj as DBPoint;
                        
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            // The erase happens inside the loop while the rest of cEntitiesList is
                            // still being read, so later ids in the list must stay valid after
                            // earlier entities are removed.
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is Line)
                    {
                        Line acPoint = acPointObj as Line;
                        
                        // As in the layer branch, a line is erased only when both of its endpoints
                        // pass the same test.
                        if (AnpUtil.PointInPolygon(acPoint.StartPoint, cPointsBorder) && AnpUtil.PointInPolygon(acPoint.EndPoint, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.StartPoint, cPointsBorder) && AnpUtil.PointOnPolygon(acPoint.EndPoint, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is Face)
                    {
                        List<Point3d> cPoints3D;
                        // The face's vertices go through the same containment tests as a
                        // polyline's.
                        AnpFacesMng.GetPointsFromFace(acPointObj, out cPoints3D, true);

                        if (AnpUtil.PolyLineInPolygon(cPoints3D, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PolyLineOnPolygon(cPoints3D, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is DBText)
                    {
                        DBText acPoint = acPointObj as DBText;
                        
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is Circle)
                    {
                        Circle acPoint = acPointObj as Circle;
                        // As above, the circle's centre alone decides whether it is erased.
                        if (AnpUtil.PointInPolygon(acPoint.Center, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Center, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is Polyline || acPointObj is Polyline2d || acPointObj is Polyline3d)
                    {
                        // The polyline's vertices are read by id and tested as a whole against the
                        // boundary.
                        List<Point3d> cPoly = AnpPolylineMng.GetPoints3DFromPolyline(idPnt);
                        if (AnpUtil.PolyLineInPolygon(cPoly, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PolyLineOnPolygon(cPoly, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                    else if (acPointObj is BlockReference)
                    {
                        BlockReference acPoint = acPointObj as BlockReference;
                        
                        // A block reference is erased when its insertion point is inside, whatever
                        // the extent of its contents.
                        if (AnpUtil.PointInPolygon(acPoint.Position, cPointsBorder))
                        {
                            DeleteEntity(idPnt);
                        }
                        else if (bPointOnPoly)
                        {
                            if (AnpUtil.PointOnPolygon(acPoint.Position, cPointsBorder))
                            {
                                DeleteEntity(idPnt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// erase an object through its COM entity
        /// </summary>
        /// <param name="cObj">
        /// object to erase
        /// </param>
        /// <returns></returns>
        public static bool DeleteEntity(DBObject cObj)
        {
            // A destroyed document cannot be changed, so false is returned at once.
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            // Nothing to erase counts as success: a null object, an invalid id or an already
            // erased object all return true.
            if (cObj == null || !cObj.ObjectId.IsValid || cObj.ObjectId.IsErased)
                return true;

            // The document is locked because the erase changes the database, which needs the lock
            // when running outside a command's own context.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    // The erase goes through the object's COM wrapper. If that wrapper is not an
                    // AcadEntity, nothing is erased but the method still returns true.
                    AcadEntity pEntity = cObj.AcadObject as AcadEntity;

                    if (pEntity != null)
                        pEntity.Erase();

                    return true;
                }
                catch (Exception Ex)
                {
                    // Any failure is written to the command line and reported as false, so callers
                    // only see the result as a bool.
                    Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                    return false;
                }
            }
        }

        #endregion

        #region OTHER


        /// <summary>
        /// Clones the entity, puts the copy on csLayer in model space of the active document,
        /// optionally erases the original, and returns the copy. The copy and the erase share one
        /// transaction, so they are saved together on commit.
        /// </summary>
        public static Entity CopyEntity(ObjectId cId, bool bErase, string csLayer)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            using (acDoc.LockDocument())
            {
                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    Entity acromSel = acTrans.GetObject(cId, OpenMode.ForRead) as Entity;
                    // Clone makes an in-memory copy that does not belong to the database until it
                    // is appended below.
                    Entity acromTrans = acromSel.Clone() as Entity;

                    // Open the Block table record Model space for write
                    BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    
                    // The copy always goes to model space, even if the source entity lives in
                    // another block table record.
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // The layer is set before the entity is appended, so the copy reaches the
                    // database already on csLayer.
                    acromTrans.Layer = csLayer;

                    // Add the new object to the block table record and the transaction
                    acBlkTblRec.AppendEntity(acromTrans);
                    // Registering the new object with the transaction lets the commit save it and
                    // close it.
                    acTrans.AddNewlyCreatedDBObject(acromTrans, true);

                    // Erase the old object
                    if (bErase)
                    {
                        // The source was opened for read, and Erase needs write access, so it is
                        // upgraded first.
                        acromSel.UpgradeOpen();
                        acromSel.Erase();
                    }
                    // Commit the changes and dispose of the transaction
                    acTrans.Commit();

                    // The copy is returned after the commit, once it is part of the database.
                    return acromTrans;
                }
            }
        }





        /// <summary>
        /// Returns true when the current layer is not locked. When it is locked, true is returned
        /// only if AnpLayerMng.Create, called with that layer's name, finishes without throwing.
        /// Any exception from that call gives false.
        /// </summary>
        public static bool IsCurrentLayerDrawable()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (AnpLayerMng.IsCurrentLayerLocked())
            {
                try
                {
                    // idLayer is filled by Create but not used afterwards.
                    ObjectId idLayer = new ObjectId();
                    AnpLayerMng.Create(AnpLayerMng.GetCurrentLayer().Name, out idLayer);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Works the same way as IsCurrentLayerDrawable, but uses the single-transaction lock check
        /// and AnpLayerMng.CreateTransaction.
        /// </summary>
        public static bool IsCurrentLayerDrawableTr()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (AnpLayerMng.IsCurrentLayerLockedOneTr())
            {
                try
                {
                    ObjectId idLayer = new ObjectId();
                    AnpLayerMng.CreateTransaction(AnpLayerMng.GetCurrentLayer().Name, out idLayer);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a mirrored copy of the entity to model space of db and optionally erases the
        /// original, all in one transaction. The lock is taken on the active document, so db should
        /// be that document's database.
        /// </summary>
        static public void MirrorEntity(Database db, ObjectId id, Line3d line, bool erase)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            // Mirror matrix about the given line. For example, with a line along the Y axis
            // through the origin, the point (3,2,0) maps to (-3,2,0).
            Matrix3d curUCSMatrix = Matrix3d.Mirroring(line);
            using (acDoc.LockDocument())
            {
                // Start a transaction
                Transaction acTrans = db.TransactionManager.StartTransaction();
                // The transaction is created before the using block, but the using block still
                // disposes it, which rolls it back if Commit is not reached.
                using (acTrans)
                {

                    Entity acromSel = acTrans.GetObject(id, OpenMode.ForRead) as Entity;
                    Entity acromTrans = acromSel.Clone() as Entity;

                    // Only the clone is transformed, so the original stays where it is unless
                    // erase is true.
                    acromTrans.TransformBy(curUCSMatrix);

                    // Open the Block table record Model space for write
                    BlockTable bt = acTrans.GetObject((db).BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = acTrans.GetObject(bt[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite) as BlockTableRecord;

                    // Add the new object to the block table record and the transaction
                    btr.AppendEntity(acromTrans);
                    acTrans.AddNewlyCreatedDBObject(acromTrans, true);

                    // Erase the old object
                    if (erase)
                    {
                        // The read-opened original must be upgraded to write before Erase is
                        // allowed.
                        acromSel.UpgradeOpen();
                        acromSel.Erase();
                    }
                    // Commit the changes and dispose of the transaction
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// move object
        /// </summary>
        /// <param name="cId">
        /// map identifier</param>
        /// <param name="cPntStart">
        /// start point</param>
        /// <param name="cPntEnd">
        /// end point</param>
        public static void MoveObject(ObjectId cId, Point3d cPntStart, Point3d cPntEnd)
        {
            // The entity is moved in the active document's database, so cId must come from that
            // database.
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl;

                    acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                    // Open the Block table record Model space for write      
                    acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // The displacement is end minus start. For example, start (1,1,0) and end
                    // (4,5,0) give (3,4,0), a shift of 5 units.
                    Vector3d cVett = cPntStart.GetVectorTo(cPntEnd);

                    // The object is cast to Entity for TransformBy, so cId must refer to an entity
                    // and not to a plain database object.
                    DBObject acroObj = acTrans.GetObject(cId, OpenMode.ForWrite) as DBObject;

                    // Move the entity
                    Entity acRoomEnt = acroObj as Entity;
                    acRoomEnt.TransformBy(Matrix3d.Displacement(cVett));

                    // Commit the changes and dispose of the transaction
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Moves the entity inside the shared m_ta transaction, with no lock and no commit of its
        /// own. The move lasts only if the owner of that transaction commits it.
        /// </summary>
        public static void MoveObjectTr(ObjectId cId, Point3d cPntStart, Point3d cPntEnd)
        {
            Vector3d cVett = cPntStart.GetVectorTo(cPntEnd);

            // m_ta must already be started; the write-open here depends on it.
            DBObject acroObj = AnpTransactionMng.m_ta.GetObject(cId, OpenMode.ForWrite) as DBObject;

            // Move the entity
            Entity acRoomEnt = acroObj as Entity;
            acRoomEnt.TransformBy(Matrix3d.Displacement(cVett));
        }

        /// <summary>
        /// Moves the entity through its COM wrapper, from cPointFrom to cPointTo, in its own
        /// committed transaction. A null, invalid or erased id is ignored silently.
        /// </summary>
        public static void MoveByEntityId(ObjectId id, Point3d cPointFrom, Point3d cPointTo)
        {
            if (id.IsNull || !id.IsValid || id.IsErased)
                return;

            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock acLckDoc = acDoc.LockDocument())
            {

                // Start a transaction
                using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    // The entity is opened for write before its COM wrapper is used, so the COM
                    // Move works on an object that is already open for writing.
                    Entity acentNew = acTrans.GetObject(id, OpenMode.ForWrite) as Entity;

                    AcadEntity pIntent = acentNew.AcadObject as AcadEntity;
                    


                    // The COM Move call takes its points as three-element double arrays in X, Y, Z
                    // order, so each Point3d is copied into one.
                    double[] btPointFrom = new double[3];
                    btPointFrom[0] = cPointFrom.X;
                    btPointFrom[1] = cPointFrom.Y;
                    btPointFrom[2] = cPointFrom.Z;
                    double[] btPointTo = new double[3];
                    btPointTo[0] = cPointTo.X;
                    btPointTo[1] = cPointTo.Y;
                    btPointTo[2] = cPointTo.Z;

                    // Move shifts the entity by the difference of the two points, the same way as
                    // a displacement from cPointFrom to cPointTo.
                    pIntent.Move(btPointFrom, btPointTo);


                    // Commit the changes and dispose of the transaction
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// The COM move done inside the shared m_ta transaction. The caller must keep that
        /// transaction open and commit it, and invalid ids are skipped as in MoveByEntityId.
        /// </summary>
        public static void MoveByEntityIdTr(ObjectId id, Point3d cPointFrom, Point3d cPointTo)
        {
            if (id.IsNull || !id.IsValid || id.IsErased)
                return;

            Entity acentNew = AnpTransactionMng.m_ta.GetObject(id, OpenMode.ForWrite) as Entity;

            AcadEntity pIntent = acentNew.AcadObject as AcadEntity;

            double[] btPointFrom = new double[3];
            btPointFrom[0] = cPointFrom.X;
            btPointFrom[1] = cPointFrom.Y;
            btPointFrom[2] = cPointFrom.Z;
            double[] btPointTo = new double[3];
            btPointTo[0] = cPointTo.X;
            btPointTo[1] = cPointTo.Y;
            btPointTo[2] = cPointTo.Z;

            pIntent.Move(btPointFrom, btPointTo);
        }

       
        /// <summary>
        /// Moves the entity by the vector from acPt3d to cPointTo and reports the result. It
        /// returns false for an unusable id without setting LastError.
        /// </summary>
        public static bool MoveByEntityIdEx(ObjectId id, Point3d acPt3d, Point3d cPointTo)
        {
            if (id.IsNull || !id.IsValid || id.IsErased)
                return false;

            try
            {
                Document acDoc = Application.DocumentManager.MdiActiveDocument;

                using (acDoc.LockDocument())
                {
                    using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
                    {
                        Entity acentNew = acTrans.GetObject(id, OpenMode.ForWrite) as Entity;
                        // Same vector rule as MoveObject: the target point minus the start point.
                        Vector3d cVett = acPt3d.GetVectorTo(cPointTo);
                        acentNew.TransformBy(Matrix3d.Displacement(cVett));
                        acTrans.Commit();

                        return true;
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                // Only AutoCAD runtime exceptions are caught and stored in LastError. Other
                // exception types go up to the caller.
                LastError = e.Message;

                return false;
            }

        }

        /// <summary>
        /// Moves the entity by a given vector instead of two points. Unlike the point-based
        /// overloads, it does not check the id first.
        /// </summary>
        public static void MoveByEntityId(ObjectId id, Vector3d line)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            Matrix3d curUCSMatrix;
            // Displacement by the vector. For example, (0,-10,0) moves the entity 10 units down
            // along Y.
            curUCSMatrix = Matrix3d.Displacement(line);

            using (acDoc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;

                // Start a transaction
                using (Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    Entity acentNew = acTrans.GetObject(id, OpenMode.ForWrite) as Entity;
                    acentNew.TransformBy(curUCSMatrix);

                    // Open the Block table record Model space for write     
                    BlockTable acBlkTbl = acTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                    // Model space is opened for write and the result thrown away. The entity is
                    // moved through its own write-open above, not through this record.
                    _ = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // Commit the changes and dispose of the transaction
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Sends the entity to the back of model space's draw order, so other objects draw over it.
        /// It works on the working database while locking the program's active document, and all
        /// errors are swallowed.
        /// </summary>
        public static void MoveToBottom(ObjectId id)
        {

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The working database is used here, not the database of the document that was
                // locked, so the two should be the same document.
                Database acCurDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {

                    _ = Application.DocumentManager.MdiActiveDocument.Editor;

                    try
                    {

                        BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        // Only the DrawOrderTableId is read after this, so read access to model
                        // space is enough.
                        acBlkTblRec.DowngradeOpen();

                        // MoveToBottom takes a collection, so the single id is wrapped in one.
                        ObjectIdCollection objIds = new ObjectIdCollection();
                        objIds.Add(id);
                        // This is model space's draw order table, so the id must belong to an
                        // entity in model space.
                        DrawOrderTable dOrder = (DrawOrderTable)acTrans.GetObject(acBlkTblRec.DrawOrderTableId, OpenMode.ForWrite);
                        dOrder.MoveToBottom(objIds);

                        // If any step throws, the empty catch skips this commit. The transaction
                        // is then disposed without a commit and its changes are rolled back.
                        acTrans.Commit();

                    }
                    catch
                    {
                    }

                }
            }
        }

        /// <summary>
        /// Attaches the image at csPathImage at a point the user picks, on layer "0". Status and
        /// csError report the outcome: "Success" and Ok, or a message and InvalidInput.
        /// </summary>
        public static AnpCommon.Status ImageImport(string csPathImage, out string csError, double dResolution = 0)
        {

            try
            {
                // csError is set first, so the success path returns with "Success".
                csError = "Success";
                if (String.IsNullOrEmpty(csPathImage))
                {
                    csError = "Invalid Image path";
                    return AnpCommon.Status.InvalidInput;
                }

                Point3d _3dPnt = Point3d.Origin;
                // Any nonzero result from SelectPoint, such as a cancelled prompt, stops the
                // import before anything is attached.
                if (SelectPoint(out _3dPnt, "\n Select a point") != 0)
                {
                    csError = "Error on select point";
                    return AnpCommon.Status.InvalidInput;
                }

                ObjectId idImage;
                // dResolution is passed through unchanged, with 0 as its default. The id of the
                // new image is not used, and Ok follows unless AttachRasterImage throws.
                AttachRasterImage(csPathImage, _3dPnt, "0", out idImage, dResolution);

                return AnpCommon.Status.Ok;

            }
            catch (Exception cEx)
            {
                // Any exception, not only one from AutoCAD, is turned into InvalidInput carrying
                // the exception's message.
                csError = cEx.Message;
                return AnpCommon.Status.InvalidInput;
            }


        }
        #endregion


    }
}
