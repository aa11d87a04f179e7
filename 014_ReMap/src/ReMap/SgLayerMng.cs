/*
 * Wraps AutoCAD layer work on the active drawing: finding entities or block references on a layer,
 * creating or updating layers, erasing a layer's entities with optional exclusions, locking
 * layers, and copying layer data into AnLayer records. Most methods stand alone: they return false
 * when Program.Document reports the document destroyed, lock the document, and do their work
 * inside a transaction of their own, so no state is shared and no call order is needed. A few
 * build on others: the block count uses the block id query, GetLayersId uses GetLayers and
 * GetNewLayerName uses Exist. Failures usually come back as false, with the exception text written
 * to the command line and often shown in a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ReMap
{
    /// <summary>
    /// Holds no fields, so every instance behaves the same; only SetLocked and SetLockedByObject
    /// are static and can be called without an instance.
    /// </summary>
    public class SgLayerMng
    {
        /// <summary>
        /// Collects the ids of block references on csLayer by walking the objects of the current
        /// space only, not the whole drawing. The layer test is exact and case-sensitive, so an
        /// insert on "Walls" is not collected for "WALLS". Returns false only when the document is
        /// gone; otherwise it returns true, even with an empty list.
        /// </summary>
        public bool GetBlocksFromLayer(string csLayer, out List<ObjectId> cObjIdList)
        {
            cObjIdList = new List<ObjectId>();
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {
                Database db = Program.Document.ActiveDatabase;

                // This transaction is never committed; it only reads, so ending it uncommitted
                // loses nothing.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                    foreach (ObjectId id in space)
                    {

                        try
                        {
                            // Objects that are not block references come back null from the
                            // as-cast and are skipped. A failure on one object is logged to the
                            // command line and the loop goes on to the next one.
                            BlockReference foundRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                            if (foundRef == null)
                            {
                                continue;
                            }

                            if (foundRef.Layer == csLayer) cObjIdList.Add(foundRef.ObjectId);
                            foundRef.Dispose();
                        }
                        catch (System.Exception ex)
                        {
                            Editor ed = Program.Document.ActiveEditor;
                            ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Uses a SelectAll filter instead of walking a space. With a null or empty csEntType only
        /// the layer condition applies; otherwise DxfCode.Start also restricts the entity type
        /// name, so "LINE" with layer "A" selects only lines on A. The out array stays empty
        /// whenever false is returned.
        /// </summary>
        public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
        {

            objIdArray = new ObjectId[0];
            Editor ed = Program.Document.ActiveEditor;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                    TypedValue[] filList;
                    if (string.IsNullOrEmpty(csEntType)) filList = new TypedValue[] { new TypedValue((int)DxfCode.LayerName, csLayer) };
                    else filList = new TypedValue[] { new TypedValue((int)DxfCode.Start, csEntType), new TypedValue((int)DxfCode.LayerName, csLayer) };
                    SelectionFilter filter = new SelectionFilter(filList);
                    PromptSelectionResult psr = ed.SelectAll(filter);

                    SelectionSet ss = psr.Value;

                    // Value is null when the selection did not succeed, which includes the case
                    // where no entity matches the filter, so "nothing found" and a failed
                    // selection both return false.
                    if (ss == null)
                    {

                        return false;

                    }

                    // Only ids are returned; nothing is opened here, so the caller opens the
                    // objects in its own transaction.
                    objIdArray = ss.GetObjectIds();
                    return true;
                }
                catch (System.Exception ex)
                {
                    // Errors are shown in a message box and also echoed to the command line before
                    // false is returned.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
        {

            // Same flow as the entity query above, but the filter always has two conditions: the
            // block name and the layer. The out array stays empty when false is returned.
            objIdArray = new ObjectId[0];
            Editor ed = Program.Document.ActiveEditor;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                    // DxfCode.BlockName matches the name of the inserted block, so the filter
                    // picks inserts of csBlockName that sit on csLayer.
                    TypedValue[] filList = new TypedValue[] 
                        { 
                            new TypedValue((int)DxfCode.BlockName, csBlockName), 
                            new TypedValue((int)DxfCode.LayerName, csLayer) 
                        };

                    SelectionFilter filter = new SelectionFilter(filList);
                    PromptSelectionResult psr = ed.SelectAll(filter);

                    SelectionSet ss = psr.Value;

                    if (ss == null)
                    {

                        return false;

                    }

                    objIdArray = ss.GetObjectIds();
                    return true;
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
        {
            // Counts inserts of csBlockName on csLayer. Every false from the lookup, including no
            // match at all, yields 0, so a result of 0 cannot tell "none placed" from "lookup
            // failed".
            ObjectId[] objIdArray;
            int iNum = 0;
            bool bRes = GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray);
            if (bRes) return objIdArray.Length;
            return iNum;
        }
        //
        //******************************************************************
        //
        public bool Exist(string csLayer)
        {

            // A null or empty name is reported as missing without touching the drawing. The lookup
            // reads the database of the MDI-active document.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    try
                    {

                        // Any exception while opening or querying the table is shown and turned
                        // into false, so false also covers errors and not only a missing layer.
                        LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                        if (lTable.Has(csLayer))
                        {

                            return true;

                        }

                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
        //
        //******************************************************************
        //
        public bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
        {

            // Makes sure a layer named csLayer exists and returns its id in cLayerId. If it exists
            // and bModify is false, the record is left untouched. If bModify is true, its on/off
            // state is set from bIsHidden and its color from cLayerColor when that is not null. A
            // new layer gets the same settings. cLayerId stays ObjectId.Null when false is
            // returned early.
            cLayerId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (lTable.Has(csLayer))
                    {

                        // Each record is opened for write while scanning, matched or not. When
                        // modifying, the loop does not stop at the match, so every record is
                        // visited before the commit.
                        foreach (ObjectId id in lTable)
                        {

                            LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                            // Has ignores case, so the record is located ignoring case too.
                            if (string.Equals(layerTableRec.Name, csLayer, StringComparison.OrdinalIgnoreCase))
                            {
                                cLayerId = layerTableRec.ObjectId;

                                if (!bModify)
                                {
                                    // Returning here leaves the transaction uncommitted; nothing
                                    // was changed, so there is nothing to keep.
                                    return true;
                                }
                                else
                                {
                                    layerTableRec.IsOff = bIsHidden;
                                    if (cLayerColor != null) layerTableRec.Color = cLayerColor;
                                }

                            }
                        }
                        // Exceptions in this branch for an existing layer are not caught here and
                        // pass on to the caller.
                        trans.Commit();
                        return true;
                    }

                    // Create our new layer table record...
                    try
                    {
                        LayerTableRecord ltrec = new LayerTableRecord();
                        // ... and set its properties
                        ltrec.Name = csLayer;
                        ltrec.IsOff = bIsHidden;
                        if (cLayerColor != null) ltrec.Color = cLayerColor;
                        // Add the new layer to the layer table
                        lTable.UpgradeOpen();
                        // Add assigns the record its ObjectId, which is why cLayerId is read only
                        // afterwards. The table was upgraded to write just above because it was
                        // first opened for read.
                        lTable.Add(ltrec);
                        cLayerId = ltrec.ObjectId;
                        // Registering the new record with the transaction makes the commit keep
                        // it; if an exception comes before the commit, disposing the transaction
                        // discards the new layer.
                        trans.AddNewlyCreatedDBObject(ltrec, true);
                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // A failure while creating is shown and logged, and false is returned with
                        // no layer added. If the failure comes after Add, cLayerId still holds the
                        // id that Add assigned.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
                // Reached only after the new layer was committed.
                return true;
            }
        }
        //
        //******************************************************************
        //
        public bool Create(string csLayer, bool bModify, Color cLayerColor, out ObjectId cLayerId)
        {

            // Same flow as the overload above, but without a visibility argument. An existing
            // layer only gets its color changed when bModify is true, and a new layer keeps the
            // on/off state that a new LayerTableRecord starts with.
            cLayerId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (lTable.Has(csLayer))
                    {

                        foreach (ObjectId id in lTable)
                        {

                            LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                            if (string.Equals(layerTableRec.Name, csLayer, StringComparison.OrdinalIgnoreCase))
                            {
                                cLayerId = layerTableRec.ObjectId;

                                if (!bModify)
                                {
                                    return true;
                                }
                                else
                                {
                                    // A null cLayerColor leaves the current color as it is, so
                                    // bModify with a null color changes nothing but still commits.
                                    if (cLayerColor != null) layerTableRec.Color = cLayerColor;
                                }

                            }
                        }
                        trans.Commit();
                        return true;
                    }

                    // Create our new layer table record...
                    try
                    {
                        LayerTableRecord ltrec = new LayerTableRecord();
                        // ... and set its properties
                        ltrec.Name = csLayer;
                        if (cLayerColor != null) ltrec.Color = cLayerColor;
                        // Add the new layer to the layer table
                        lTable.UpgradeOpen();
                        lTable.Add(ltrec);
                        cLayerId = ltrec.ObjectId;
                        trans.AddNewlyCreatedDBObject(ltrec, true);
                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
                return true;
            }
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer)
        {

            // Erases every entity on csLayer in the current space, ignoring case: the given name
            // and each entity's layer are both upper-cased, so "walls" clears entities on "Walls".
            // Returns false for an empty name, a destroyed document, an unknown layer, or a
            // failure outside the per-entity loop. Otherwise it returns true, even when nothing
            // was erased.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                csLayer = csLayer.ToUpper();

                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                // The transaction is created without a using block; the finally below disposes it
                // on every path, including the early returns.
                Transaction trans = db.TransactionManager.StartTransaction();

                try
                {
                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {
                        // Returning here disposes the uncommitted transaction through the finally;
                        // nothing has been changed yet.
                        return false;
                    }

                    // Open the current space block table record for write
                    try
                    {
                        Entity ent;
                        // The space is opened for write, but each entity is opened for read and
                        // upgraded only when it is to be erased, so entities on other layers are
                        // never opened for write.
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                        string sTmp;
                        foreach (ObjectId id in space)
                        {

                            // Invalid or erased ids are skipped before they are opened.
                            if (!id.IsValid) continue;
                            if (id.IsErased) continue;

                            // A failure on a single entity, such as an object that is not an
                            // Entity and leaves ent null, is logged and skipped, so the rest of
                            // the layer is still cleared.
                            try
                            {
                                ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                                sTmp = ent.Layer.ToUpper();
                                if (sTmp == csLayer)
                                {
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                    ent.Dispose();
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Editor ed = Program.Document.ActiveEditor;
                                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                            }

                        }
                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // A failure here returns false. The finally disposes the uncommitted
                        // transaction, so the erasures made in this call are rolled back.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

                finally
                {
                    if (trans != null) trans.Dispose();
                }
            }
            return true;
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer, ObjectId cIdEsclude)
        {

            // Like the single-argument Clear, but the entity whose id equals cIdEsclude is kept.
            // Unlike that method, there is no per-entity try and no skip of invalid or erased ids.
            // Any exception inside the loop therefore reaches the outer catch and rolls back every
            // erasure of the call.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                csLayer = csLayer.ToUpper();

                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                try
                {
                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {
                        return false;
                    }

                    // Open the current space block table record for write
                    try
                    {
                        Entity ent;
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                        string sTmp;
                        foreach (ObjectId id in space)
                        {

                            // An ObjectId.Null exclusion equals no entity id in the space, so in
                            // that case everything on the layer is erased.
                            if (id == cIdEsclude) continue;

                            ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                            sTmp = ent.Layer.ToUpper();
                            if (sTmp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }

                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

                finally
                {
                    if (trans != null) trans.Dispose();
                }
                return true;
            }
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer, ArrayList cIdEscludeList)
        {

            // Same as the overload above, but with a list of ids to keep. ArrayList.Contains
            // compares the boxed ids with Equals and scans the whole list for each entity, so the
            // cost grows with list length times entity count.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                csLayer = csLayer.ToUpper();

                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                try
                {
                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {
                        return false;
                    }

                    // Open the current space block table record for write
                    try
                    {
                        Entity ent;
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                        string sTmp;
                        foreach (ObjectId id in space)
                        {

                            // A null cIdEscludeList throws on the first entity. That ends in the
                            // outer catch with false, and nothing is erased.
                            if (cIdEscludeList.Contains(id)) continue;

                            ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                            sTmp = ent.Layer.ToUpper();
                            if (sTmp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }

                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

                finally
                {
                    if (trans != null) trans.Dispose();
                }
            }
            return true;
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer, Type cObjectType)
        {

            // Erases entities on csLayer whose runtime type equals cObjectType exactly. Because
            // GetType() is compared with !=, a base type passed as cObjectType does not match
            // entities of a derived type. The name is upper-cased and matched ignoring case, as in
            // the other space-walking overloads.
            if (Program.Document.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                csLayer = csLayer.ToUpper();

                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                try
                {
                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {
                        return false;
                    }

                    // Open the current space block table record for write
                    try
                    {
                        Entity ent;
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

                        string sTmp;
                        foreach (ObjectId id in space)
                        {

                            ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                            // The type is checked before the layer, so every entity in the space
                            // is opened, whatever its layer.
                            if (ent.GetType() != cObjectType) continue;

                            sTmp = ent.Layer.ToUpper();
                            if (sTmp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                            }
                        }

                        // Commit the changes and dispose of the transaction
                        trans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

                finally
                {
                    if (trans != null) trans.Dispose();
                }
            }
            return true;
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
        {

            // Erases entities of type name csEntType on csLayer, except objIdEsclude. Candidates
            // come from a SelectAll filter rather than a walk of the current space. After
            // filtering, the layer is compared again with an exact, case-sensitive ==, so only
            // entities whose layer name matches csLayer character for character are erased. No
            // emptiness check is made on csLayer or csEntType.
            if (Program.Document.DocumentDestroyed) return false;
            Editor ed = Program.Document.ActiveEditor;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Program.Document.ActiveDatabase;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] filList = new TypedValue[] 
                        { 
                            new TypedValue((int)DxfCode.Start, csEntType), 
                            new TypedValue((int)DxfCode.LayerName, csLayer) 
                        };
                        SelectionFilter filter = new SelectionFilter(filList);
                        PromptSelectionResult psr = ed.SelectAll(filter);

                        SelectionSet ss = psr.Value;

                        // When nothing matches the filter, false is returned and nothing is
                        // erased.
                        if (ss == null)
                        {

                            trans.Dispose();
                            return false;

                        }

                        ObjectId[] objIdArray = ss.GetObjectIds();

                        string csLay;
                        foreach (ObjectId id in objIdArray)
                        {
                            if (id == objIdEsclude) continue;

                            Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                            csLay = ent.Layer;
                            if (csLay == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }

                        }
                        // The commit keeps all erasures at once; an exception before it leaves the
                        // transaction uncommitted, so none of them take effect.
                        trans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed2 = Program.Document.ActiveEditor;
                        ed2.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
        //
        //******************************************************************
        //
        public bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
        {

            // Same as the overload above, but with a list of ids to keep; Contains scans the list
            // once for each selected id.
            if (Program.Document.DocumentDestroyed) return false;
            Editor ed = Program.Document.ActiveEditor;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Program.Document.ActiveDatabase;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] filList = new TypedValue[] 
                        { 
                            new TypedValue((int)DxfCode.Start, csEntType), 
                            new TypedValue((int)DxfCode.LayerName, csLayer) 
                        };
                        SelectionFilter filter = new SelectionFilter(filList);
                        PromptSelectionResult psr = ed.SelectAll(filter);

                        SelectionSet ss = psr.Value;

                        if (ss == null)
                        {
                            // Returning here lets the using block dispose the uncommitted
                            // transaction; nothing has been erased yet.
                            return false;
                        }

                        ObjectId[] objIdArray = ss.GetObjectIds();

                        string csLay;
                        foreach (ObjectId id in objIdArray)
                        {

                            if (objIdEscludeList.Contains(id)) continue;

                            Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;

                            csLay = ent.Layer;
                            if (csLay == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }

                        }
                        trans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed2 = Program.Document.ActiveEditor;
                        ed2.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
        //
        //******************************************************************
        //
        public static void SetLockedByObject(ObjectId cObjectId, bool bIsLocked)
        {
            // Locks or unlocks the layer of the given object. If SgPromptMng.GetEntityById reports
            // failure, nothing happens; the cast throws InvalidCastException when the object is
            // not an Entity. The result of SetLocked is dropped, so callers cannot learn whether
            // the lock changed.
            DBObject cObj;
            bool bRes = SgPromptMng.GetEntityById(cObjectId, out cObj);
            if (!bRes) return;
            Entity cEnt = (Entity)cObj;

            SetLocked(cEnt.Layer, bIsLocked);
        }
        //
        //******************************************************************
        //
        public static bool SetLocked(string csLayer, bool bIsLocked)
        {
            // Sets the lock flag of layer csLayer. The name test in the loop is a case-sensitive
            // ==, so a name that passes Has only because case is ignored finds no record. For
            // "walls" when the layer is named "Walls", the loop ends, commits with no change and
            // returns false.
            if (Program.Document.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {

                        return false;

                    }

                    foreach (ObjectId id in lTable)
                    {

                        // Records are opened for write while searching, but only the matched one
                        // is changed before the commit.
                        LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                        if (csLayer == layerTableRec.Name)
                        {

                            layerTableRec.IsLocked = bIsLocked;
                            trans.Commit();
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetLayerObjectId(string csLayer, out ObjectId cId)
        {

            // Looks up the id of csLayer by an exact-case name match after the Has check, and
            // returns true with cId set or false with ObjectId.Null. The return on a match skips
            // Commit, which loses nothing because the transaction only reads.
            cId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {

                        return false;

                    }

                    foreach (ObjectId id in lTable)
                    {

                        LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (csLayer == layerTableRec.Name)
                        {

                            cId = layerTableRec.ObjectId;

                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetLayerByName(string csLayer, out AnLayer cLayer)
        {
            // Fills an AnLayer with the record's id as a 64-bit number, its name and its color
            // index. Name matching is exact-case, as in GetLayerObjectId. On false, the out value
            // is a fresh AnLayer with none of these fields set here.
            cLayer = new AnLayer();
            if (Program.Document.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    if (!lTable.Has(csLayer))
                    {

                        return false;

                    }

                    foreach (ObjectId id in lTable)
                    {

                        LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (csLayer == layerTableRec.Name)
                        {

                            // OldIdPtr.ToInt64() turns the id into a plain number, which
                            // GetLayersId later turns back into an ObjectId.
                            cLayer.ObjectId = layerTableRec.ObjectId.OldIdPtr.ToInt64();
                            cLayer.Name = layerTableRec.Name;
                            cLayer.ColorIndex = layerTableRec.Color.ColorIndex;
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetLayerFromObjectId(ObjectId cLayerId, out AnLayer cLayer)
        {

            // Reads the name and color index of the layer whose id is cLayerId. The numeric id is
            // stored before any check, so even a false result carries it. The method walks the
            // whole table and opens each record until the ids match; a valid id that belongs to no
            // layer record gives false.
            cLayer = new AnLayer();
            cLayer.ObjectId = cLayerId.OldIdPtr.ToInt64();

            if (Program.Document.DocumentDestroyed) return false;
            if (!cLayerId.IsValid || cLayerId.IsErased) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    foreach (ObjectId id in lTable)
                    {

                        LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (id == cLayerId)
                        {

                            cLayer.Name = layerTableRec.Name;
                            cLayer.ColorIndex = layerTableRec.Color.ColorIndex;
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetLayers(out List<AnLayer> cLayersList)
        {

            // Copies every layer in the table into an AnLayer, in table order. Color becomes
            // space-separated RGB text: red 255, green 128 and blue 0 give "255 128 0". BIsVisible
            // is the inverse of IsHidden and BIsEnabled the inverse of IsOff, so a layer that is
            // switched off has BIsEnabled false. Returns false only when the document is gone.
            cLayersList = new List<AnLayer>();
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;

            using (doc.LockDocument())
            {

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    LayerTable lTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    foreach (ObjectId id in lTable)
                    {
                        LayerTableRecord layerTableRec = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        AnLayer cTmp = new AnLayer();
                        cTmp.Name = layerTableRec.Name;
                        cTmp.ObjectId = layerTableRec.ObjectId.OldIdPtr.ToInt64();
                        cTmp.Color = layerTableRec.Color.Red.ToString() + " " + layerTableRec.Color.Green.ToString() + " " + layerTableRec.Color.Blue.ToString();
                        cTmp.BIsVisible = !layerTableRec.IsHidden;
                        cTmp.BIsFrozen = layerTableRec.IsFrozen;
                        cTmp.BIsEnabled = !layerTableRec.IsOff;
                        cLayersList.Add(cTmp);
                    }
                    trans.Commit();
                    return true;
                }
            }
        }
        //
        //******************************************************************
        //
        public bool GetLayersId(out ObjectId[] cLayersArray)
        {
            // Builds layer ids by turning each AnLayer's Int64 ObjectId back into an IntPtr and
            // then an ObjectId, the reverse of OldIdPtr.ToInt64() in GetLayers. The array has one
            // entry per layer, in the same order as the list.
            cLayersArray = new ObjectId[0];
            List<AnLayer> cLayersList;
            bool bRes = GetLayers(out cLayersList);
            if (!bRes) return false;

            cLayersArray = new ObjectId[cLayersList.Count];
            for (int i = 0; i < cLayersList.Count; i++)
            {
                cLayersArray[i] = new ObjectId(new System.IntPtr(cLayersList[i].ObjectId));
            }
            return true;
        }
        //
        //******************************************************************
        //
        public string GetNewLayerName(string csPrefix, string csName)
        {
            // Returns a layer name not yet in the table, built from csPrefix plus the upper-cased
            // csName; csPrefix keeps its own case. If that name exists, a counter in parentheses
            // is appended and increased until Exist returns false. With prefix "R_" and name
            // "pipe", and R_PIPE and R_PIPE(1) present, the result is R_PIPE(2). A null csName
            // throws, since ToUpper is called on it.
            string csRes = "";
            string csTmp = "";

            csTmp = csPrefix + csName.ToUpper();

            int iR = 0;

            // Exist also returns false when the document is destroyed, so in that case the base
            // name is returned without any check.
            if (Exist(csTmp))
            {
                do
                {
                    iR++;
                    csRes = csTmp + "(" + iR.ToString() + ")";
                }
                while (Exist(csRes));
                csTmp = csRes;
            }

            return csTmp;
        }
        //
        //******************************************************************
        //
        public SgLayerMng()
        {

        }
    }
}
