/*
 * Reads and edits the layer table and the layer contents of the active AutoCAD drawing through
 * Program.AnDocument. The class keeps no fields of its own. Most methods first return early if the
 * document has been destroyed. They then take a document lock, open a fresh transaction and report
 * a bool or an out value. Layer records are found with LayerTable.Has or by scanning the table and
 * comparing names. Entity sets come from iterating the current space or from an Editor.SelectAll
 * with a type and layer filter. Several methods build on one another: IsLayerLocked uses
 * GetLayerFromName, GetLayersId uses GetLayers, and GetNewLayerName calls Exist repeatedly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Analist
{
    public class AnLayerMngr
    {

        /// <summary>
        /// Collects the ids of current-space objects that carry the extended-data entry csBlockdata
        /// under the "ANALIST_P" application and lie on layer csLayer. The list starts empty and
        /// fills in the space's iteration order. False is returned only when the document is gone,
        /// so true with an empty list means nothing matched.
        /// </summary>
        public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out ArrayList cObjIdList)
        {
            cObjIdList = new ArrayList();

            if (Program.AnDocument.DocumentDestroyed) return false;
            // The lock is held for the whole transaction, so the database can be read even when
            // this is called from outside a command, such as from a modeless window.
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Program.AnDocument.ActiveDatabase;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    BlockTableRecord BlockTableRecord = lcTransaction.GetObject(lcDatabase.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                    // Each object is examined in its own try block. An exception on one object is
                    // written to the command line and the scan moves on, instead of ending the
                    // whole call.
                    foreach (ObjectId objId in BlockTableRecord)
                    {
                        try
                        {
                            string csValue;
                            // The XData lookup runs on the id alone. Only objects for which it
                            // reports a value are opened, and the value itself is not used here.
                            if (Program.AnDocument.Database.GetXData(objId, "ANALIST_P", csBlockdata, out csValue)) 
                            {
                                BlockReference blkRef = lcTransaction.GetObject(objId, OpenMode.ForRead) as BlockReference;
                                // The layer comparison is exact and case-sensitive, so an entity
                                // on "Wall" is not collected for csLayer "WALL".
                                if (blkRef.Layer == csLayer) cObjIdList.Add(blkRef.ObjectId);
                                blkRef.Dispose();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the database's current layer id (Clayer) through AnPromptMng.GetEntityById. The
        /// result is null when that lookup yields nothing or yields an object that is not a layer
        /// record.
        /// </summary>
        public LayerTableRecord GetCurrentLayer()
        {
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                DBObject graph_obj;
                AnPromptMng.GetEntityById(Program.AnDocument.ActiveDatabase.Clayer, out graph_obj);
                return graph_obj as LayerTableRecord;
            }
        }

        /// <summary>
        /// Reports the lock state of the current layer by dereferencing GetCurrentLayer directly,
        /// so it expects the current layer to resolve to a record.
        /// </summary>
        public bool IsCurrentLayerLocked()
        {
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                return GetCurrentLayer().IsLocked;
            }
        }

        /// <summary>
        /// Returns false both when the layer is unlocked and when no layer has exactly this name.
        /// Callers cannot tell those two cases apart from the result alone.
        /// </summary>
        public bool IsLayerLocked(string csName)
        {
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                AnLayer cLayer;
                if (!GetLayerFromName(csName, out cLayer)) return false;
                else return cLayer.IsLocked;
            }
        }

        /// <summary>
        /// Deletes every entity of the given DXF type name on csLayer, one id at a time through
        /// AnPromptMng.DeleteEntity. The bool from GetEntIdArrayFromLayer is ignored. On failure
        /// the array stays empty, so nothing is deleted and no error reaches the caller.
        /// </summary>
        public void DeleteEntities(string csLayer, string csEntType)
        {
            ObjectId[] objIdArray;
            GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
            foreach (ObjectId objId in objIdArray)
            {
                AnPromptMng.DeleteEntity(objId);
            }
        }

        /// <summary>
        /// Finds every entity whose DXF type name (group 0, for example "LINE" or "INSERT") and
        /// layer both match, using Editor.SelectAll with a two-entry filter. The out array is set
        /// to an empty array first, so it is never null even when false is returned.
        /// </summary>
        public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[] { };
            Editor edt = Program.AnDocument.ActiveEditor;
            if (Program.AnDocument.DocumentDestroyed) return false;
            
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
                try
                {
                    // Both filter entries must match: the type name goes in DxfCode.Start and the
                    // layer name in DxfCode.LayerName.
                    SelectionFilter filter = new SelectionFilter(
                        new TypedValue[2]{
                            new TypedValue((int)DxfCode.Start, csEntType),
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        }
                    );

                    SelectionSet lcSSet = edt.SelectAll(filter).Value;
                    // SelectAll leaves Value null when nothing passes the filter. An empty result
                    // is therefore reported as false, not as true with a zero-length array.
                    if (lcSSet == null) return false;

                    objIdArray = lcSSet.GetObjectIds();
                    return true;
                }
                catch (System.Exception ex)
                {
                    // Failures are reported twice, in a modal message box and on the command line,
                    // and the out array keeps its empty value.
                    MessageBox.Show(ex.ToString());
                    edt.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
        }

        /// <summary>
        /// Runs the same selection as GetEntIdArrayFromLayer, but the first filter entry is the
        /// block name (DxfCode.BlockName, group 2) instead of the entity type. The result is the
        /// references to one named block on csLayer.
        /// </summary>
        public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[] { };
            Editor edt = Program.AnDocument.ActiveEditor;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
                try
                {
                    SelectionFilter filter = new SelectionFilter(
                        new TypedValue[2]{
                            new TypedValue((int)DxfCode.BlockName, csBlockName),
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        }
                    );

                    SelectionSet lcSSet = edt.SelectAll(filter).Value;
                    if (lcSSet == null) return false;

                    objIdArray = lcSSet.GetObjectIds();
                    return true;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    edt.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
        }
        
        /// <summary>
        /// Counts references to csBlockName on csLayer. A failed or empty selection returns 0, so
        /// zero covers both "none placed" and "selection failed". For example, three matching
        /// inserts give 3.
        /// </summary>
        public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
        {
            ObjectId[] objIdArray;
            if (GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray)) return objIdArray.Length;
            return 0;
        }

        /// <summary>
        /// A null or empty name returns false without touching the database. Otherwise the answer
        /// comes from LayerTable.Has. GetNewLayerName calls this once per candidate name.
        /// </summary>
        public bool Exist(string csLayer)
        {
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (Ltable.Has(csLayer)) return true;
                        else return false;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Ensures a layer named csLayer exists and returns its id. For an existing layer, bModify
        /// decides whether its properties are adjusted. A new layer is created with the given
        /// visibility and colour and left unlocked. Returns false only when the document is gone or
        /// adding the new record throws.
        /// </summary>
        public bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
        {
            cLayerId = ObjectId.Null;
            if (Program.AnDocument.DocumentDestroyed) return false;
            
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;

                    // For an existing layer, every record is opened for write while the table is
                    // scanned, until the one with the exact name is reached; the loop breaks
                    // there.
                    if (Ltable.Has(csLayer))
                    {
                        foreach (ObjectId Id in Ltable)
                        {
                            LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForWrite);
                            if (ltrec.Name == csLayer)
                            {
                                // The try covers only these assignments. An exception from any of
                                // them is swallowed by the empty catch and the assignments after
                                // it are skipped, but the scan still breaks and the commit below
                                // still runs.
                                try
                                {
                                    cLayerId = ltrec.ObjectId;
                                    // Without bModify the id is returned at once and the
                                    // transaction ends uncommitted, so no record opened for write
                                    // here is changed.
                                    if (!bModify) return true;
                                    if (ltrec.IsOff != bIsHidden) ltrec.IsOff = bIsHidden;
                                    // The colour is replaced only while the layer still has colour
                                    // index 7. A layer already on another colour, say index 1,
                                    // keeps it, and a null colour leaves the colour untouched.
                                    if ((cLayerColor != null) && ltrec.Color.ColorIndex == 7) ltrec.Color = cLayerColor;
                                    // In the bModify path an existing layer is always unlocked and
                                    // thawed, regardless of its previous state.
                                    if (ltrec.IsLocked) ltrec.IsLocked = false;
                                    if (ltrec.IsFrozen) ltrec.IsFrozen = false;
                                }
                                catch { }
                                break;
                            }
                        }
                        // If no record's name equals csLayer exactly, the commit still runs:
                        // cLayerId stays ObjectId.Null and true is returned.
                        lcTransaction.Commit();
                        return true;
                    }

                    try
                    {
                        // The new record is filled in before it is added. The table is upgraded to
                        // write only at this point, so the lookup above ran on a read-only table.
                        LayerTableRecord NewLtabrec = new LayerTableRecord();
                        NewLtabrec.Name = csLayer;
                        NewLtabrec.IsOff = bIsHidden;
                        NewLtabrec.IsLocked = false;
                        if (cLayerColor != null) NewLtabrec.Color = cLayerColor;
                        Ltable.UpgradeOpen();
                        // Add gives the record its ObjectId, which is why cLayerId is read right
                        // after it. AddNewlyCreatedDBObject then registers the new record with the
                        // transaction so that the commit keeps it.
                        Ltable.Add(NewLtabrec);
                        cLayerId = NewLtabrec.ObjectId;
                        lcTransaction.AddNewlyCreatedDBObject(NewLtabrec, true);
                        lcTransaction.Commit();

                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets a layer's visibility, lock and freeze flags to exactly the values passed. When
        /// cLayerColor is not null it replaces the colour unconditionally, unlike Create, which
        /// only overrides colour index 7. Returns false when no layer is named csLayer.
        /// </summary>
        public bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor, bool bIsHidden)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {

                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (Ltable.Has(csLayer))
                    {
                        foreach (ObjectId Id in Ltable)
                        {
                            LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForWrite);
                            if (ltrec.Name == csLayer)
                            {
                                try
                                {
                                    // Each flag is written only when it differs from the stored
                                    // value. As in Create, an exception from any assignment is
                                    // swallowed, the later ones in the block are skipped, and the
                                    // transaction is still committed.
                                    if (ltrec.IsOff != bIsHidden) ltrec.IsOff = bIsHidden;
                                    if (cLayerColor != null) ltrec.Color = cLayerColor;
                                    if (ltrec.IsLocked != bIsLocked) ltrec.IsLocked = bIsLocked;
                                    if (ltrec.IsFrozen != bIsFrozen) ltrec.IsFrozen = bIsFrozen;
                                }
                                catch { }
                                break;
                            }
                        }
                        lcTransaction.Commit();
                        return true;
                    }
                }
            }
            // Reached only when Has reports no such layer; the transaction is disposed without any
            // change.
            return false;
        }

        /// <summary>
        /// Short form of Create. An existing layer is unlocked and its id returned. A new layer is
        /// added with default properties apart from being unlocked. Visibility, colour and freeze
        /// state are not touched.
        /// </summary>
        public bool Create(string csLayer, out ObjectId cLayerId)
        {
            cLayerId = ObjectId.Null;
            if (Program.AnDocument.DocumentDestroyed) return false;
            
            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (Ltable.Has(csLayer))
                    {
                        foreach (ObjectId Id in Ltable)
                        {
                            LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForWrite);
                            if (ltrec.Name == csLayer)
                            {
                                cLayerId = ltrec.ObjectId;
                                // Unlike the bModify overload, this unlock is unconditional and
                                // not wrapped in a try, so an exception from it leaves the method.
                                ltrec.IsLocked = false;
                                break;
                            }
                        }
                        lcTransaction.Commit();
                        return true;
                    }

                    try
                    {
                        LayerTableRecord NewLtabrec = new LayerTableRecord();
                        NewLtabrec.Name = csLayer;
                        NewLtabrec.IsLocked = false;
                        Ltable.UpgradeOpen();
                        Ltable.Add(NewLtabrec);
                        cLayerId = NewLtabrec.ObjectId;
                        lcTransaction.AddNewlyCreatedDBObject(NewLtabrec, true);
                        lcTransaction.Commit();

                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Erases every entity in the current space whose layer matches csLayer, ignoring case: the
        /// argument and each entity's layer are upper-cased before comparing, so "wall" clears
        /// entities on "Wall". Returns false for a null or empty name, a missing layer, or an error
        /// outside the per-entity handling.
        /// </summary>
        public bool Clear(string csLayer)
        {
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!Ltable.Has(csLayer)) return false;

                    try
                    {
                        // Only the current space is scanned, so entities on this layer in other
                        // layouts or inside block definitions stay. Erased or invalid ids are
                        // skipped before opening. Each entity has its own try, so a failure on one
                        // is only written to the command line and the others are still erased
                        // before the single commit.
                        foreach (ObjectId objId in lcTransaction.GetObject(lcDatabase.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
                            if (objId.IsValid && !objId.IsErased)
                                try
                                {
                                    Entity ent = lcTransaction.GetObject(objId, OpenMode.ForWrite) as Entity;
                                    if (ent.Layer.ToUpper() == csLayer)
                                    {
                                        ent.UpgradeOpen();
                                        ent.Erase();
                                        ent.Dispose();
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                                }
                        lcTransaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works like the single-layer Clear, except that the entity cIdEsclude is kept. There is
        /// no per-entity catch here. One failing entity aborts the loop, and because the
        /// transaction is then disposed uncommitted, none of the erasures take effect.
        /// </summary>
        public bool Clear(string csLayer, ObjectId cIdEsclude)
        {
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!Ltable.Has(csLayer)) return false;

                    try
                    {
                        foreach (ObjectId id in lcTransaction.GetObject(lcDatabase.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
                        {
                            // Passing ObjectId.Null excludes nothing, since no entity id equals
                            // it, and the whole layer is cleared.
                            if (id == cIdEsclude) continue;

                            Entity ent = lcTransaction.GetObject(id, OpenMode.ForWrite) as Entity;
                            if (ent.Layer.ToUpper() == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        lcTransaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works like the single-id overload, but every id in cIdEscludeList is kept. Each element
        /// is cast to ObjectId in the inner foreach, so a list holding any other type throws. That
        /// exception is caught and the call returns false with nothing erased.
        /// </summary>
        public bool Clear(string csLayer, ArrayList cIdEscludeList)
        {
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!Ltable.Has(csLayer)) return false;

                    try
                    {
                        foreach (ObjectId id in lcTransaction.GetObject(lcDatabase.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
                        {
                            bool bEscluded = false;
                            // The whole exclusion list is scanned for every entity in the space.
                            // For example, 1,000 entities and 50 exclusions make 50,000
                            // comparisons. An empty list excludes nothing.
                            foreach (ObjectId eraseId in cIdEscludeList)
                                if (id == eraseId) bEscluded = true;
                            if (bEscluded) continue;

                            Entity ent = lcTransaction.GetObject(id, OpenMode.ForWrite) as Entity;
                            if (ent.Layer.ToUpper() == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        lcTransaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Erases entities on csLayer, ignoring case, whose runtime type is exactly cObjectType.
        /// Each object is opened for read first and upgraded to write only when it will be erased.
        /// </summary>
        public bool Clear(string csLayer, Type cObjectType)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!Ltable.Has(csLayer)) return false;

                    try
                    {
                        foreach (ObjectId id in lcTransaction.GetObject(lcDatabase.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
                        {
                            var dxfObj = lcTransaction.GetObject(id, OpenMode.ForRead) as DBObject;
                            // GetType() is compared for exact equality, so base types never match.
                            // typeof(Curve) selects nothing because a line reports Line, whereas
                            // typeof(Line) selects lines but no other curve type.
                            if (dxfObj.GetType() != cObjectType) continue;

                            Entity ent = dxfObj as Entity;
                            if (ent.Layer.ToUpper() == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                            }
                        }
                        lcTransaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Erases the entities returned by SelectAll with a type-name and layer filter, skipping
        /// objIdEsclude. Unlike the current-space overloads, it neither checks that csLayer is
        /// non-empty nor checks that the layer exists. Its layer test below is also case-sensitive.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            Editor edt = Program.AnDocument.ActiveEditor;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                using (Transaction tr = Program.AnDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        SelectionFilter filter = new SelectionFilter(
                            new TypedValue[2]{
                                new TypedValue((int)DxfCode.Start, csEntType),
                                new TypedValue((int)DxfCode.LayerName, csLayer)
                            }
                        );

                        SelectionSet lcSSet = edt.SelectAll(filter).Value;
                        // An empty selection leaves Value null; false is returned and nothing is
                        // erased.
                        if (lcSSet == null)
                        {
                            tr.Dispose();
                            return false;
                        }
                        ObjectId[] objIdArray = lcSSet.GetObjectIds();

                        foreach (ObjectId objId in objIdArray) 
                        {
                            if (objId == objIdEsclude) continue;

                            Entity ent = tr.GetObject(objId, OpenMode.ForWrite) as Entity;
                            // This second layer test compares exactly, with case, against entities
                            // the filter already returned. An entity whose stored layer name
                            // differs from csLayer only in case is skipped.
                            if (ent.Layer == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        tr.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like the previous overload, with a list of ids to keep instead of one. Each list
        /// element is cast to ObjectId. An exception anywhere in the loop reports the error and
        /// returns false with nothing committed.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            Editor edt = Program.AnDocument.ActiveEditor;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                using (Transaction tr = Program.AnDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        SelectionFilter filter = new SelectionFilter(
                            new TypedValue[2]{
                                new TypedValue((int)DxfCode.Start, csEntType),
                                new TypedValue((int)DxfCode.LayerName, csLayer)
                            }
                        );

                        SelectionSet lcSSet = edt.SelectAll(filter).Value;
                        if (lcSSet == null) return false;
                        ObjectId[] objIdArray = lcSSet.GetObjectIds();

                        foreach (ObjectId objId in objIdArray)
                        {
                            bool bEscluded = false;
                            // Each selected id is compared with every list entry; an empty list
                            // keeps nothing back.
                            foreach (ObjectId objIdDel in objIdEscludeList)
                                if (objId == objIdDel) bEscluded = true;
                            if (bEscluded) continue;

                            Entity ent = tr.GetObject(objId, OpenMode.ForWrite) as Entity;
                            if (ent.Layer == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        tr.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the id of the layer whose name equals csLayer exactly. Has rules out missing
        /// names before the table is scanned record by record. If Has succeeds but no name equals
        /// csLayer exactly, the loop ends, the read-only transaction is committed and false is
        /// returned.
        /// </summary>
        public bool GetLayerObjectId(string csLayer, out ObjectId cId)
        {
            cId = ObjectId.Null;
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!Ltable.Has(csLayer)) return false;
                    else
                        foreach (ObjectId Id in Ltable)
                        {
                            LayerTableRecord ltrec = (LayerTableRecord) lcTransaction.GetObject(Id, OpenMode.ForRead);
                            if( csLayer == ltrec.Name)
                            {
                                cId = ltrec.ObjectId;
                                return true;
                            }
                        }
                    lcTransaction.Commit();
                }
            }
            return false;
        }

        /// <summary>
        /// Fills an AnLayer snapshot of the layer record behind cLayerId. The out value is built
        /// from the id before any check, so it is never null even when false is returned. In that
        /// case only what the AnLayer constructor sets is present.
        /// </summary>
        public bool GetLayerFromObjectId(ObjectId cLayerId, out AnLayer cLayer)
        {
            cLayer = new AnLayer(cLayerId);
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (!cLayerId.IsValid || cLayerId.IsErased) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                DBObject graph_obj;
                // The record is fetched through AnPromptMng.GetEntityById, not through a
                // transaction opened by this method.
                AnPromptMng.GetEntityById(cLayerId, out graph_obj);

                LayerTableRecord ltrec = graph_obj as LayerTableRecord;
                if (graph_obj != null)
                {
                    cLayer.Name = ltrec.Name;
                    cLayer.ColorIndex = ltrec.Color.ColorIndex;
                    cLayer.IsHidden = ltrec.IsHidden;
                    cLayer.IsLocked = ltrec.IsLocked;
                    cLayer.IsFrozen = ltrec.IsFrozen;
                    return true;
                }
            }
            return false;
            
        }

        /// <summary>
        /// Builds one AnLayer per record, in layer-table order, copying name, id, colour index and
        /// the hidden, locked and frozen flags. Returns false only when the document is gone,
        /// leaving the list empty.
        /// </summary>
        public bool GetLayers(out List<AnLayer> cLayersList)
        {
            cLayersList = new List<AnLayer>();
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId Id in Ltable)
                    {
                        LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForRead);
                        AnLayer cLayer = new AnLayer(ltrec.Name, ltrec.ObjectId);
                        cLayer.ColorIndex = ltrec.Color.ColorIndex;
                        cLayer.IsHidden = ltrec.IsHidden;
                        cLayer.IsLocked = ltrec.IsLocked;
                        cLayer.IsFrozen = ltrec.IsFrozen;
                        cLayersList.Add(cLayer);
                    }
                    lcTransaction.Commit();
                    return true;
                }
            }
        }

        /// <summary>
        /// Scans the table for a record whose name equals csLayerName exactly, with case, and
        /// copies the first match into a new AnLayer. When nothing matches, cLayerOut stays null
        /// and false is returned; IsLayerLocked depends on that false.
        /// </summary>
        public bool GetLayerFromName(string csLayerName, out AnLayer cLayerOut)
        {
            cLayerOut = null;
            if (Program.AnDocument.DocumentDestroyed) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId Id in Ltable)
                    {
                        LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForRead);
                        if (ltrec.Name == csLayerName)
                        {
                            cLayerOut = new AnLayer(ltrec.Name, ltrec.ObjectId);
                            cLayerOut.ColorIndex = ltrec.Color.ColorIndex;
                            cLayerOut.IsHidden = ltrec.IsHidden;
                            cLayerOut.IsLocked = ltrec.IsLocked;
                            cLayerOut.IsFrozen = ltrec.IsFrozen;
                            lcTransaction.Commit();
                            return true;
                        }
                    }
                    lcTransaction.Commit();
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlocks the named layer but refuses the current layer: if csLayerName equals the current
        /// layer's name, false is returned and nothing changes. Otherwise true means a matching
        /// record was found and unlocked, and false means no exact name match.
        /// </summary>
        public bool SetLayerUnLocked(string csLayerName)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (GetCurrentLayer().Name == csLayerName) return false;

            using (DocumentLock docLock = Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database lcDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction lcTransaction = lcDatabase.TransactionManager.StartTransaction())
                {
                    LayerTable Ltable = lcTransaction.GetObject(lcDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId Id in Ltable)
                    {
                        LayerTableRecord ltrec = (LayerTableRecord)lcTransaction.GetObject(Id, OpenMode.ForRead);
                        if (ltrec.Name == csLayerName)
                        {
                            // Records are opened for read during the scan and only the matching
                            // one is upgraded to write, so the layers passed over are never opened
                            // for write.
                            ltrec.UpgradeOpen();
                            ltrec.IsLocked = false;
                            lcTransaction.Commit();
                            return true;
                        }
                    }
                    lcTransaction.Commit();
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Maps GetLayers onto ids in the same order. For example, a table with layers 0, WALL and
        /// DOORS gives a three-element array in that order. On failure the array stays empty.
        /// </summary>
        public bool GetLayersId(out ObjectId[] cLayersArray)
        {
            cLayersArray = new ObjectId[] { };
            List<AnLayer> cLayerList;
            if (!GetLayers(out cLayerList)) return false;

            cLayersArray = new ObjectId[cLayerList.Count];
            for (int i = 0; i < cLayerList.Count; i++) cLayersArray[i] = cLayerList[i].ObjectId;
            return true;
        }

        /// <summary>
        /// Builds csPrefix plus the upper-cased csName. If a layer by that name exists, it appends
        /// "(n)" with n counting from 1 until Exist reports a free name. For example, prefix "AN_"
        /// and name "wall" give "AN_WALL"; if that and "AN_WALL(1)" both exist, the result is
        /// "AN_WALL(2)". The suffix is always added to the base name, not to the previous
        /// candidate.
        /// </summary>
        public string GetNewLayerName(string csPrefix, string csName)
        {
            string csTemp = "";
            string csLayer = "";

            csLayer = csPrefix + csName.ToUpper();
            int iControl = 0;
            if (Exist(csLayer))
            {
                do
                {
                    iControl++;
                    csTemp = csLayer + "(" + iControl.ToString() + ")";
                } while (Exist(csTemp));
            // csTemp holds the last name tried, and the do-while loop only exits once Exist
            // reports that name as free.
            csLayer = csTemp;
            }
            return csLayer;
        }

        /// <summary>
        /// Prompts for entities through AnPromptMng.SelectEntities and returns the distinct layer
        /// names they lie on, in first-seen order. For example, entities on A, B, A give ["A",
        /// "B"]. Layer names are compared case-sensitively.
        /// </summary>
        public void GetLayersByEntities(string csType, string csPrompt, out List<string> csLayers)
        {
            ObjectId [] objIdArray;
            AnPromptMng.SelectEntities(csType, csPrompt, out objIdArray);

            csLayers = new List<string>();
            foreach (ObjectId objId in objIdArray)
            {
                DBObject graph_obj;
                AnPromptMng.GetEntityById(objId, out graph_obj);
                Entity ent = graph_obj as Entity;
                if (!csLayers.Contains(ent.Layer)) csLayers.Add(ent.Layer);
            }
        }

    }
}
