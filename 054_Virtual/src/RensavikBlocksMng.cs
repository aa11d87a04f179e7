/*
 * Places, finds and moves block references in the active drawing. The three InsertBlk overloads
 * take a block definition already in the drawing or build one from an external DWG, then add one
 * reference to model space. InsertBlkFromCollection copies only the definition from another file,
 * and GetBlocks and GetBlocksNumber find references by block name, layer and an xdata key under
 * the application name VIRTUAL. The setters and the two projection methods change one existing
 * reference, and the projection methods also record the pre-move Z in that xdata. Most methods
 * lock the active document and do all their work in one transaction, reporting caught errors in a
 * message box and on the command line rather than throwing.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;
using MACDOC = Autodesk.AutoCAD.ApplicationServices;
using System.IO;

namespace Virtual
{
    public class RensavikBlocksMng
    {
        /// <summary>
        /// Copies the definition named csBlockName from the drawing csDwg into the active drawing's
        /// block table and adds no reference. Returns false if the document is destroyed or the
        /// copy fails, and true otherwise.
        /// </summary>
        public bool InsertBlkFromCollection(string csDwg, string csBlockName)
        {
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Editor cEditor = Program.LandDocument.ActiveEditor;
            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                // A side database with no default objects, opened only to read the source file. It
                // is disposed here after the transaction closes.
                using (Database cXFRefDWGDataBase = new Database(false, true))
                {
                // This read is outside the try below, so a missing or unreadable file throws out
                // of this method instead of returning false.
                cXFRefDWGDataBase.ReadDwgFile(csDwg, FileShare.ReadWrite, true, "");
                ObjectIdCollection cInsertList = new ObjectIdCollection();
                using (Transaction cTransaction = cXFRefDWGDataBase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cXFRefDWGDataBase.BlockTableId, OpenMode.ForRead);
                    try
                    {
                        // The BlockTable indexer throws if csDwg has no block named csBlockName,
                        // which lands in the catch and returns false.
                        cInsertList.Add(cBlockTable[csBlockName]);

                        Database doc1Database = cEditor.Document.Database;
                        ObjectId doc1DestID = doc1Database.BlockTableId;
                        IdMapping cIdMap = new IdMapping();

                        // DuplicateRecordCloning.Ignore keeps a definition of the same name that
                        // already exists in the target. A second call with the same name therefore
                        // succeeds without replacing the block's geometry.
                        cXFRefDWGDataBase.WblockCloneObjects(cInsertList, doc1DestID, cIdMap, DuplicateRecordCloning.Ignore, false);
                        cTransaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
                }
            }

            return true;
        }
        /// <summary>
        /// Inserts one reference to csBlockName at cPoint on csLayer, with the given rotation and
        /// uniform scale, into model space. The definition is taken from the drawing if it exists,
        /// and otherwise built from csBlockFile.
        /// </summary>
        public bool InsertBlk(Point3d cPoint,
                                string csBlockName, string csBlockFile, string csLayer,
                                double nRotation, double nScale,
                                out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = MACDOC.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cDatabase.BlockTableId, OpenMode.ForRead);
                    // The reference always goes into model space, whichever space is current, so
                    // model space is opened for write before anything else.
                    BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        ObjectId cBlockTableRecordId = ObjectId.Null;
                        // The external file is read only when the drawing lacks the name, so a
                        // definition already in the drawing wins even if csBlockFile has since
                        // changed.
                        if (cBlockTable.Has(csBlockName) == false)
                        {
                            //  Load the block from a drawing file
                            Database cDWGDatabase = new Database();
                            cDWGDatabase.ReadDwgFile(csBlockFile, FileShare.ReadWrite, true, "");

                            //  Add the block from the new drawing to the current drawing
                            cBlockTableRecordId = cDatabase.Insert(csBlockName, cDWGDatabase, false);

                            //  Close the block file
                            cDWGDatabase.Dispose();
                        }
                        else
                        {
                            BlockTableRecord cSample = new BlockTableRecord();
                            // An existing definition is reused by its ObjectId. Only the id is
                            // needed to build the reference.
                            cSample = (BlockTableRecord)cTransaction.GetObject(cBlockTable[csBlockName], OpenMode.ForRead);
                            cBlockTableRecordId = cSample.Id;
                        }

                        //  Create a block referrence
                        BlockReference cBlockReference = new BlockReference(cPoint, cBlockTableRecordId);
                        cBlockReference.Layer = csLayer;

                        // BlockReference.Rotation is in radians about the block's normal, so 90
                        // degrees must be passed as about 1.5708.
                        cBlockReference.Rotation = nRotation;
                        // One value sets X, Y and Z alike, for example nScale 2 gives (2, 2, 2).
                        cBlockReference.ScaleFactors = new Scale3d(nScale);

                        // Add the block to the current space and add to the transaction
                        cBlockTableRecord.AppendEntity(cBlockReference);
                        cDatabase.TransactionManager.AddNewlyCreatedDBObject(cBlockReference, true);
                        // The ObjectId is only assigned once the reference is appended to model
                        // space. A failure before this line leaves cBlockRefId as ObjectId.Null.
                        cBlockRefId = cBlockReference.ObjectId;

                        //  Commit the transaction
                        cTransaction.Commit();
                        cBlockTable.Dispose();
                        cBlockTableRecord.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        // After an error the method still falls through to return true, so callers
                        // can only detect failure by finding cBlockRefId equal to ObjectId.Null.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor cEditor = Program.LandDocument.ActiveEditor;
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same as the overload above, but cMatRotation is applied to the finished reference after
        /// its position, rotation and scale are set.
        /// </summary>
        public bool InsertBlk(Point3d cPoint,
                                string csBlockName, string csBlockFile, string csLayer,
                                double nRotation, double nScale, Matrix3d cMatRotation,
                                out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = MACDOC.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cDatabase.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        ObjectId cBlockTableRecordId = ObjectId.Null;
                        if (cBlockTable.Has(csBlockName) == false)
                        {
                            //  Load the block from a drawing file
                            Database cDWGDatabase = new Database();
                            cDWGDatabase.ReadDwgFile(csBlockFile, FileShare.ReadWrite, true, "");

                            //  Add the block from the new drawing to the current drawing
                            cBlockTableRecordId = cDatabase.Insert(csBlockName, cDWGDatabase, false);

                            //  Close the block file
                            cDWGDatabase.Dispose();
                        }
                        else
                        {
                            BlockTableRecord cSample = new BlockTableRecord();
                            cSample = (BlockTableRecord)cTransaction.GetObject(cBlockTable[csBlockName], OpenMode.ForRead);
                            cBlockTableRecordId = cSample.Id;
                        }

                        //  Create a block referrence
                        BlockReference cBlockReference = new BlockReference(cPoint, cBlockTableRecordId);
                        cBlockReference.Layer = csLayer;

                        cBlockReference.Rotation = nRotation;
                        cBlockReference.ScaleFactors = new Scale3d(nScale);
                        // The matrix acts on the whole reference, including its insertion point.
                        // For example, a 90 degree rotation about the Z axis through the origin
                        // turns cPoint (10, 0, 0) into (0, 10, 0), so a matrix built about cPoint
                        // is needed to keep the reference in place.
                        cBlockReference.TransformBy(cMatRotation);


                        // Add the block to the current space and add to the transaction
                        cBlockTableRecord.AppendEntity(cBlockReference);
                        cDatabase.TransactionManager.AddNewlyCreatedDBObject(cBlockReference, true);
                        cBlockRefId = cBlockReference.ObjectId;

                        //  Commit the transaction
                        cTransaction.Commit();
                        cBlockTable.Dispose();
                        cBlockTableRecord.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor cEditor = Program.LandDocument.ActiveEditor;
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adds an AttributeReference to blockRef for each non-constant AttributeDefinition in
        /// blockDefinition. GetObject and AddNewlyCreatedDBObject go through tm, so a transaction
        /// must be open and blockRef must be open for write.
        /// </summary>
        void addBlockAttributes(BlockReference blockRef, BlockTableRecord blockDefinition, TransactionManager tm)
        {
            Matrix3d cMat = blockRef.BlockTransform;
            foreach (ObjectId id in blockDefinition)
            {

                DBObject dbobject = tm.GetObject(id, OpenMode.ForRead, false);
                // The exact type is compared, so only objects whose runtime type is
                // AttributeDefinition itself are handled and other entities of the definition are
                // skipped.
                if (dbobject.GetType() == typeof(AttributeDefinition))
                {

                    AttributeDefinition attdef = (AttributeDefinition)dbobject;

                    // Constant attributes get no reference, because their value is held only in
                    // the definition.
                    if (!attdef.Constant)
                    {

                        AttributeReference attref = new AttributeReference();


                        attref.SetAttributeFromBlock(attdef, blockRef.BlockTransform);

                        // The position is mapped from block space to drawing space with the
                        // reference's own transform. For example, a reference at (100, 50, 0) with
                        // scale 1 and no rotation puts a definition at (2, 1, 0) at (102, 51, 0).
                        attref.Position = attdef.Position.TransformBy(cMat);


                        blockRef.AttributeCollection.AppendAttribute(attref);
                        // The new attribute must also be registered with the transaction so it is
                        // committed with the reference.
                        tm.AddNewlyCreatedDBObject(attref, true);

                    }

                }

            }
        }
        /// <summary>
        /// Collects the references to csBlockName that carry xdata csBlockdata under VIRTUAL and
        /// lie on csLayer. Returns false only when the document is destroyed or the block is not
        /// defined, so an empty list with true means none matched.
        /// </summary>
        public bool GetBlocks( string csBlockName,
                                string csBlockdata, string csLayer,
                                out List<ObjectId> cObjIdList)
        {
            cObjIdList = new List<ObjectId>();
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = MACDOC.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cDatabase.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    try
                    {
                        if (cBlockTable.Has(csBlockName) == true)
                        {
                            BlockTableRecord cSample = new BlockTableRecord();
                            cSample = (BlockTableRecord)cTransaction.GetObject(cBlockTable[csBlockName], OpenMode.ForRead);
                            // The arguments ask for direct references only, with validity forced,
                            // so references inside other blocks' definitions are not returned.
                            ObjectIdCollection  cRefIdList = cSample.GetBlockReferenceIds(true, true);
                            foreach (ObjectId cObjId in cRefIdList)
                            {
                                try
                                {
                                    string csData;
                                    // Only the presence of the xdata entry counts. Its value in
                                    // csData is not compared.
                                    if (Program.LandDocument.Database.GetXData(cObjId, "VIRTUAL", csBlockdata, out csData) == true)
                                    {
                                        BlockReference cBlockRef = cTransaction.GetObject(cObjId, OpenMode.ForRead) as BlockReference;
                                        // Plain string equality is ordinal and case-sensitive, so
                                        // a csLayer that differs only in letter case matches
                                        // nothing.
                                        if (cBlockRef.Layer == csLayer)
                                            cObjIdList.Add(cBlockRef.ObjectId);
                                        cBlockRef.Dispose();
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // A failure on one reference is logged and skipped, so the
                                    // rest are still checked.
                                    Editor cEditor1 = Program.LandDocument.ActiveEditor;
                                    cEditor1.WriteMessage("Unexpected Error: " + ex.ToString());
                                }
                            }
                            // Returning here skips Commit, which aborts the transaction. Nothing
                            // was written in it.
                            return true;
                        }
                        else
                            return false;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor cEditor = Program.LandDocument.ActiveEditor;
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                }
            }
            // Also reached after the outer catch, so the list may hold only the matches found
            // before the error.
            return true;
        }
        /// <summary>
        /// Returns 0 both when nothing matches and when GetBlocks returns false. A caught outer
        /// error in GetBlocks still yields the count gathered until then.
        /// </summary>
        public int GetBlocksNumber(string csBlockName, string csBlockdata, string csLayer)
        {
            List<ObjectId> cObjIdList;
            bool bOk = GetBlocks(csBlockName, csBlockdata, csLayer, out cObjIdList);
            if(bOk==true)
                return cObjIdList.Count;
            return 0;
        }
        /// <summary>
        /// Same as the first InsertBlk overload, without rotation or scale. A new BlockReference
        /// starts with rotation 0 and scale 1.
        /// </summary>
        public bool InsertBlk(  Point3d cPoint, string csBlockName, string csBlockFile, string csLayer,
                                out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = MACDOC.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cDatabase.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        ObjectId cBlockTableRecordId = ObjectId.Null;
                        if (cBlockTable.Has(csBlockName) == false)
                        {
                            //  Load the block from a drawing file
                            Database cDWGDatabase = new Database();
                            cDWGDatabase.ReadDwgFile(csBlockFile, FileShare.ReadWrite, true, "");

                            //  Add the block from the new drawing to the current drawing
                            cBlockTableRecordId = cDatabase.Insert(csBlockName, cDWGDatabase, false);

                            //  Close the block file
                            cDWGDatabase.Dispose();
                        }
                        else
                        {
                            BlockTableRecord cSample = new BlockTableRecord();
                            cSample = (BlockTableRecord)cTransaction.GetObject(cBlockTable[csBlockName], OpenMode.ForRead);
                            cBlockTableRecordId = cSample.Id;
                        }

                        //  Create a block referrence
                        BlockReference cBlockReference = new BlockReference(cPoint, cBlockTableRecordId);
                        // Layer is the only property set besides the position and definition from
                        // the constructor.
                        cBlockReference.Layer = csLayer;


                        // Add the block to the current space and add to the transaction
                        cBlockTableRecord.AppendEntity(cBlockReference);
                        cTransaction.AddNewlyCreatedDBObject(cBlockReference, true);
                        cBlockRefId = cBlockReference.ObjectId;

                        //  Commit the transaction
                        cTransaction.Commit();
                        cBlockTable.Dispose();
                        cBlockTableRecord.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor cEditor = Program.LandDocument.ActiveEditor;
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Sets only the Z of the insertion point and leaves X and Y as they were.
        /// </summary>
        public void SetBlockElevation(ObjectId cBlockRefId, double dZ)
        {
            // A null or erased id returns before the document is locked, and the caller gets no
            // signal.
            if (cBlockRefId.IsValid == false || cBlockRefId.IsErased == true)
                return;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                try
                {
                    Database cDatabase = Program.LandDocument.ActiveDatabase;
                    using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                    {
                        BlockReference cBlockRef = cTransaction.GetObject(cBlockRefId, OpenMode.ForWrite) as BlockReference;
                        // Point3d is immutable, so a new point is built from the old X and Y. For
                        // example, (5, 7, 0) with dZ 12 becomes (5, 7, 12).
                        cBlockRef.Position = new Point3d(cBlockRef.Position.X, cBlockRef.Position.Y, dZ);
                        // If the id is not a block reference, the as-cast gives null and this
                        // throws. The catch then only logs it.
                        cBlockRef.Draw();
                        cTransaction.Commit();
                        cBlockRef.Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    Editor cEditor = Program.LandDocument.ActiveEditor;
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                }
            }

        }
        /// <summary>
        /// Replaces all three scale factors with dScale, which discards any earlier non-uniform
        /// scale. Errors are only logged, since there is no return value.
        /// </summary>
        public void SetBlockScale(ObjectId cBlockRefId, double dScale)
        {
            if (cBlockRefId.IsValid == false || cBlockRefId.IsErased == true)
                return;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                try
                {
                    Database cDatabase = Program.LandDocument.ActiveDatabase;
                    using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                    {
                        BlockReference cBlockRef = cTransaction.GetObject(cBlockRefId, OpenMode.ForWrite) as BlockReference;
                        cBlockRef.UpgradeOpen();
                        cBlockRef.ScaleFactors =  new Scale3d(dScale);
                        cBlockRef.Draw();
                        cTransaction.Commit();
                        cBlockRef.Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    Editor cEditor = Program.LandDocument.ActiveEditor;
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                }
            }

        }
        /// <summary>
        /// Returns true and the insertion point on success. On an invalid or erased id, or any
        /// error, it returns false and cPoint stays Point3d.Origin.
        /// </summary>
        public bool GetBlockPosition(ObjectId cBlockRefId, out Point3d cPoint)
        {
            cPoint = Point3d.Origin;
            if (cBlockRefId.IsValid == false || cBlockRefId.IsErased == true)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                try
                {
                    Database cDatabase = Program.LandDocument.ActiveDatabase;
                    using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                    {
                        BlockReference cBlockRef = cTransaction.GetObject(cBlockRefId, OpenMode.ForRead) as BlockReference;
                        // The value is copied out before the reference is disposed.
                        cPoint = cBlockRef.Position;
                        cTransaction.Commit();
                        cBlockRef.Dispose();
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor cEditor = Program.LandDocument.ActiveEditor;
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                }
            }
            return false;

        }
        /// <summary>
        /// Records the current Z in the xdata entry csXDATA first, then moves the block to the
        /// surface height at its XY. When the surface height is not above RensavikCommon.MinElevation
        /// the block stays where it was, dZ keeps the old Z and the method still returns true.
        /// </summary>
        public bool ProjectBlockOnSurface(ObjectId cBlockRefId, RensavikSurface cSurface, string csXDATA, out double dZ)
        {
            // Unlike the setters, this and ProjectBlock catch nothing, so an error propagates to
            // the caller. Because Commit is then not reached, the transaction aborts and the
            // position change is undone.
            dZ = 0;
            if (cBlockRefId.IsValid == false || cBlockRefId.IsErased == true)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = Program.LandDocument.ActiveDatabase;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    // dZ starts as 0 and is only meaningful when the method returns true.
                    BlockReference cBlockRef = cTransaction.GetObject(cBlockRefId, OpenMode.ForWrite) as BlockReference;
                    Point3d cPoint = cBlockRef.Position;
                    dZ = cPoint.Z;
                    // The old Z is stored as text with the current culture's number format, so a
                    // reader of this xdata must parse it with the same culture. For example, 12.5
                    // may be written as "12,5".
                    Program.LandDocument.Database.SetXData(cBlockRefId, "VIRTUAL",csXDATA, dZ.ToString());
                    // Only X and Y are passed, so the block's current Z does not affect the
                    // surface lookup.
                    double dZSurface = cSurface.FindElevationAtXY(cPoint.X, cPoint.Y);
                    // Heights at or below RensavikCommon.MinElevation are treated as having no surface
                    // at this XY, so the block is not moved.
                    if (dZSurface > RensavikCommon.MinElevation)
                    {
                        cBlockRef.Position = new Point3d(cPoint.X, cPoint.Y, dZSurface);
                        // Example: a block at Z 12.5 over a surface at 30.2 gets xdata "12.5",
                        // moves to 30.2 and returns dZ 30.2.
                        dZ = dZSurface;
                    }
                        
                    // The commit keeps the new position. When the surface test failed, only the
                    // xdata write has taken effect.
                    cTransaction.Commit();
                }
                return true;
            }
        }
        /// <summary>
        /// Same as ProjectBlockOnSurface, but the caller supplies the target height. A height at or
        /// below RensavikCommon.MinElevation is refused before anything is written, so the xdata stays
        /// untouched in that case.
        /// </summary>
        public bool ProjectBlock(ObjectId cBlockRefId, string csXDATA, double dZSurface)
        {
            // Returns false without writing anything for an invalid or erased id.
            if (cBlockRefId.IsValid == false || cBlockRefId.IsErased == true)
                return false;
            if (dZSurface <= RensavikCommon.MinElevation)
                return false;

            Document doc = Program.LandDocument.ActiveDocument;
            using (DocumentLock docLok = doc.LockDocument())
            {
                Database cDatabase = Program.LandDocument.ActiveDatabase;
                using (Transaction cTransaction = cDatabase.TransactionManager.StartTransaction())
                {
                    BlockReference cBlockRef = cTransaction.GetObject(cBlockRefId, OpenMode.ForWrite) as BlockReference;
                    Point3d cPoint = cBlockRef.Position;
                    // The Z before the move is stored, so the xdata always holds the height the
                    // block had before its most recent projection.
                    Program.LandDocument.Database.SetXData(cBlockRefId, "VIRTUAL", csXDATA, cPoint.Z.ToString());
                    // X and Y are kept, so only the height changes. For example, (5, 7, 3) with
                    // dZSurface 20 becomes (5, 7, 20).
                    cBlockRef.Position = new Point3d(cPoint.X, cPoint.Y, dZSurface);
                    
                    cTransaction.Commit();
                }
                return true;
            }
        }
    }
}
