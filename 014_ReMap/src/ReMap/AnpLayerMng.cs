/*
 * Wraps layer work on the active AutoCAD drawing: testing whether layers exist or are locked,
 * creating and changing layer records, copying them into AnpLayer snapshots, collecting entity ids
 * by layer, and erasing a layer's entities. Most methods return early when
 * Program.Document.DocumentDestroyed is set, then lock the active document and run one transaction
 * against its database. Entities are found either with Editor.SelectAll and a DXF filter, or by
 * scanning the current space and comparing each entity's Layer string. Out parameters are set
 * before any early exit, so callers always get a defined value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using Acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ReMap
{
    /// <summary>
    /// Stateless helper: every method works on whichever document is active at call time, and three
    /// members (GetEntIdArrayFromLayer, the five-argument Create and GetLayersByEntities) are
    /// static, so they can be called without an instance.
    /// </summary>
    public class AnpLayerMng
    {
        /// <summary>
        /// Collects ids of current-space entities that carry the given xdata and sit on csLayer. It
        /// returns false only when the document is destroyed; an empty list with true means nothing
        /// matched.
        /// </summary>
        public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out ArrayList cObjIdList)
        {
            // Assigned before the destroyed-document check so the caller gets an empty list, not
            // null, on every path.
            cObjIdList = new ArrayList();
            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                // The database comes from Program.Document.ActiveDatabase while the xdata is read
                // through Program.Document.Database; both are used inside the same lock.
                Database db = Program.Document.ActiveDatabase;
                {
                    using (Transaction ObjTrans = db.TransactionManager.StartTransaction())
                    {
                        BlockTableRecord curspace = (BlockTableRecord)ObjTrans.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                        // Each id in the current space record is examined one at a time, so cost
                        // grows with the number of entities in that space, not with the size of
                        // the layer.
                        foreach (ObjectId id in curspace)
                        {
                            try
                            {
                                string csData;
                                // Only entities for which GetXData returns true for the
                                // application name "ANALIST_P" and the csBlockdata key are opened;
                                // csData itself is not used afterwards.
                                if (Program.Document.Database.GetXData(id, "ANALIST_P", csBlockdata, out csData))
                                {
                                    // The reference is opened for read since only its layer is
                                    // read; the transaction is never committed, so nothing is
                                    // saved.
                                    BlockReference pBlock = (BlockReference)ObjTrans.GetObject(id, OpenMode.ForRead); // open entity for read
                                    // The layer test is an exact, case-sensitive string
                                    // comparison, so "Walls" does not match "WALLS".
                                    if (pBlock.Layer == csLayer) cObjIdList.Add(pBlock.ObjectId);
                                    // Disposing the wrapper is done inside the transaction; the
                                    // transaction still owns the open object and ends it when its
                                    // using block exits.
                                    pBlock.Dispose();
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // The catch is per entity: if an entity with matching xdata is not
                                // a BlockReference, the cast throws, the error is written to the
                                // command line and the scan moves on to the next id.
                                Editor ed = Program.Document.ActiveEditor;
                                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                            }
                        }
                    }
                }
            }
            // Reached whether or not anything matched, so true here only means the scan ran.
            return true;
        }


        /// <summary>
        /// Reads the CLAYER id from the active database and resolves it through
        /// AnpPromptMng.GetEntityById. The `as` cast yields null if the resolved object is not a
        /// LayerTableRecord. This method does not check DocumentDestroyed.
        /// </summary>
        public LayerTableRecord GetCurrentLayer()
        {
            Document doc = Program.Document.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                DBObject pObject;
                // Clayer holds the ObjectId of the current layer record, not its name.
                ObjectId cLayerId = Program.Document.ActiveDatabase.Clayer;
                AnpPromptMng.GetEntityById(cLayerId, out pObject);
                LayerTableRecord pLayer = pObject as LayerTableRecord;
                return pLayer;
            }
        }
        /// <summary>
        /// Returns the IsLocked flag of the record that GetCurrentLayer resolves; the document lock
        /// is taken here as well as inside GetCurrentLayer.
        /// </summary>
        public bool IsCurrentLayerLocked()
        {
            Document doc = Program.Document.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                LayerTableRecord pLayer = GetCurrentLayer();
                return pLayer.IsLocked;
            }
        }
        /// <summary>
        /// Reads the lock state from an AnpLayer snapshot built by GetLayerFromName. A name that is
        /// empty, unknown or not matched exactly yields false, the same as an unlocked layer.
        /// </summary>
        public bool IsLayerLocked(string csName)
        {
            Document doc = Program.Document.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                AnpLayer cLayer = null;
                bool b = GetLayerFromName(csName, out cLayer);
                // This false means "not found", yet the caller cannot tell it apart from "found
                // and unlocked".
                if (!b) return false;
                return cLayer.IsLocked;
            }
        }
        /// <summary>
        /// Erases every entity that GetEntIdArrayFromLayer finds, one AnpPromptMng.DeleteEntity
        /// call per id. Its bool result is ignored: on failure the out array stays empty, so the
        /// loop simply does nothing.
        /// </summary>
        public void DeleteEntities(string csLayer, string csEntType)
        {
            ObjectId[] pObjectIds;
            GetEntIdArrayFromLayer(csLayer, csEntType, out pObjectIds);
            foreach (ObjectId Id in pObjectIds) AnpPromptMng.DeleteEntity(Id);
        }
        /// <summary>
        /// Uses SelectAll with a selection filter instead of walking a block table record. The
        /// filter pairs DxfCode.Start (the entity type name, group 0) with DxfCode.LayerName (group
        /// 8). For example, csEntType "LINE" and csLayer "WALLS" select every line on WALLS. It
        /// returns true with the ids, or false with an empty array.
        /// </summary>
        public static bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
        {
            // Set before the destroyed-document check so that callers such as DeleteEntities can
            // iterate the result on every path.
            objIdArray = new ObjectId[] { };
            Editor ed = Program.Document.ActiveEditor;

            if (Program.Document.DocumentDestroyed) return false;
            Document doc = Program.Document.ActiveDocument;// Safety locking

            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    PromptSelectionResult psr = null;
                    // An empty or null csEntType drops the type condition, so the filter keeps
                    // only the layer test and every entity type on that layer is selected.
                    if (!String.IsNullOrEmpty(csEntType))
                    {
                        TypedValue[] tvsEnt = new TypedValue[]
                        {
                            new TypedValue((int)DxfCode.Start, csEntType),
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        };
                        SelectionFilter sfEnt = new SelectionFilter(tvsEnt);
                        psr = ed.SelectAll(sfEnt);
                    }
                    else
                    {
                        TypedValue[] tvsEnt = new TypedValue[]
                        {
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        };
                        SelectionFilter sfEnt = new SelectionFilter(tvsEnt);
                        psr = ed.SelectAll(sfEnt);
                    }
                    // When nothing passes the filter, SelectAll does not return OK and Value is
                    // null, so "no entities" and "selection failed" both come back as false.
                    SelectionSet ss = psr.Value;
                    if (ss == null) return false;

                    // Retrieve an array containing all object ids
                    objIdArray = ss.GetObjectIds();
                    return true;
                }
                catch (System.Exception ex)
                {
                    // The error is shown twice: once in a modal dialog that blocks until
                    // dismissed, and once on the command line.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Same pattern as GetEntIdArrayFromLayer, but the filter uses DxfCode.BlockName (group 2)
        /// together with the layer, so it selects block references of the named block on that
        /// layer. An empty array with false means nothing matched or an error occurred.
        /// </summary>
        public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[] { };
            Editor ed = Program.Document.ActiveEditor;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    // The two TypedValues are combined as an AND: an entity must satisfy both the
                    // block name and the layer condition.
                    TypedValue[] tvsEnt = new TypedValue[2]
                    {
                        new TypedValue((int)DxfCode.BlockName, csBlockName),
                        new TypedValue((int)DxfCode.LayerName, csLayer)
                    };
                    SelectionFilter sfEnt = new SelectionFilter(tvsEnt);
                    PromptSelectionResult psr = ed.SelectAll(sfEnt);
                    SelectionSet ss = psr.Value;
                    if (ss == null)
                    {
                        return false;
                    }

                    // Retrieve an array containing all object ids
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
        /// <summary>
        /// Counts matching block references by asking GetBlockIdArrayFromLayer for their ids. For
        /// example, three references to block "VALVE" on layer "PIPES" give 3. Any false result,
        /// including "none found", maps to 0.
        /// </summary>
        public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
        {
            ObjectId[] objIdArray;
            bool b = GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray);
            if (b) return objIdArray.Length;
            else return 0;
        }

        /// <summary>
        /// Tests whether the layer table holds csLayer. Empty names, a destroyed document and any
        /// exception all give false. The transaction is never committed because nothing is changed.
        /// </summary>
        public bool Exist(string csLayer)
        {
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                // The database here comes from Acad.DocumentManager.MdiActiveDocument rather than
                // Program.Document.ActiveDatabase; the lock above is taken on
                // Program.Document.ActiveDocument.
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                        // LayerTable.Has looks the name up in the symbol table and does not open
                        // any record.
                        if (lt.Has(csLayer))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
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
        /// <summary>
        /// Create a new laeyer or Modify the values to an existing one
        /// </summary>
        /// <param name="csLayer">Layer to create of change</param> 
        /// <param name="bModify">if the layer exist, then modify or no</param> 
        /// <param name="cLayerColor">If != null, change layer's colorid property</param> 
        /// <param name="bIsHidden">If it's true, then hided the layer</param> 

        // Create a new Layer. 
        public static bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
        {
            // Finds or creates the layer and returns its id. With bModify false, an existing layer
            // is left untouched: the method returns before Commit, so the transaction is rolled
            // back when disposed. A new layer gets csLayer as its name, is switched off when
            // bIsHidden is true, is unlocked, and gets cLayerColor when that is non-null.
            cLayerId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                // get the database of the drawing
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (lt.Has(csLayer))
                    {
                        // The loop opens each record ForWrite until it reaches the one whose Name
                        // equals csLayer exactly; records visited before the match are opened for
                        // write but not changed.
                        foreach (ObjectId item in lt)
                        {
                            LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(item, OpenMode.ForWrite);

                            if (ltr.Name == csLayer)
                            {
                                // this line backup the Id
                                try
                                {
                                    // The id is stored before the bModify test so that even the
                                    // "no change" path returns it.
                                    cLayerId = ltr.ObjectId;
                                    if (!bModify) return true;

                                    // if the current state are not correct, update the layer.
                                    if (ltr.IsOff != bIsHidden) ltr.IsOff = bIsHidden;
                                    // The color is replaced only while the layer still has color
                                    // index 7. For example, a layer with index 7 takes
                                    // cLayerColor, while one already set to index 3 keeps it.
                                    if (cLayerColor != null && ltr.Color.ColorIndex == 7) ltr.Color = cLayerColor;
                                    // When bModify is true the layer is always unlocked and
                                    // thawed, whatever its state was, so entities can be added to
                                    // it afterwards.
                                    if (ltr.IsLocked) ltr.IsLocked = false;
                                    if (ltr.IsFrozen) ltr.IsFrozen = false;
                                }catch { }

                                break;
                            }
                        }
                        // Commits whatever was changed and returns true, even if no record name
                        // matched exactly and cLayerId is still Null.
                        tr.Commit();
                        return true;
                    }

                    try
                    {
                        // if no layer has it, try to create an new layer
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = csLayer;
                        ltr.IsOff = bIsHidden;// bisHidden
                        ltr.IsLocked = false;
                        if (cLayerColor != null) ltr.Color = cLayerColor;

                        // The table was opened ForRead for the Has check; UpgradeOpen switches it
                        // to write so that Add is allowed.
                        lt.UpgradeOpen();
                        lt.Add(ltr);
                        // Add assigns the new record its ObjectId, so the id can be read before
                        // AddNewlyCreatedDBObject registers the record with the transaction. That
                        // registration must come after Add and before Commit.
                        cLayerId = ltr.ObjectId;
                        tr.AddNewlyCreatedDBObject(ltr, true);
                        tr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // A bad name, for example one containing characters invalid in a symbol
                        // name, makes a setter or Add throw. The transaction is then disposed
                        // without Commit, so no layer is added.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.Document.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

            }
            return true;
        }
        /// <summary>
        /// Sets all four states on an existing layer: off, frozen and locked match the arguments,
        /// and color is replaced whenever cLayerColor is non-null. Unlike Create, no color-index
        /// condition applies. It returns false only when the layer is missing or the document is
        /// destroyed.
        /// </summary>
        public bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor, bool bIsHidden)
        {
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                // get the database of the drawing
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (lt.Has(csLayer))
                    {
                        foreach (ObjectId item in lt)
                        {
                            // Each record is opened ForWrite during the search, as in Create, and
                            // the search stops at the first exact name match.
                            LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(item, OpenMode.ForWrite);

                            if (ltr.Name == csLayer)
                            {
                                try
                                {
                                    // if the current state are not correct, update the layer.
                                    if (ltr.IsOff != bIsHidden) ltr.IsOff = bIsHidden;
                                    if (cLayerColor != null) ltr.Color = cLayerColor;
                                    if (ltr.IsLocked != bIsLocked) ltr.IsLocked = bIsLocked;
                                    if (ltr.IsFrozen != bIsFrozen) ltr.IsFrozen = bIsFrozen;
                                }
                                catch { }

                                break;
                            }
                        }
                        tr.Commit();
                        return true;
                    }
                }

            }
            // Reached only when the layer table does not hold csLayer; the transaction was
            // disposed uncommitted.
            return false;
        }

        // Create a new Layer. 
        public bool Create(string csLayer, out ObjectId cLayerId)
        {
            // Like the five-argument Create without color or visibility. An existing layer is
            // always unlocked and committed, and a new one is added with default properties and
            // unlocked.
            cLayerId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                // get the database of the drawing
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (lt.Has(csLayer))
                    {
                        foreach (ObjectId item in lt)
                        {
                            LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(item, OpenMode.ForWrite);
                            if (ltr.Name == csLayer)
                            {
                                cLayerId = ltr.ObjectId;
                                // Unlocking here is committed below even when the caller only
                                // wanted the id.
                                ltr.IsLocked = false;
                                break;
                            }
                        }
                        tr.Commit();
                        return true;
                    }
                    try
                    {
                        // if no layer has it, try to create an new layer
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = csLayer;
                        ltr.IsLocked = false;

                        // The upgrade to write is needed before Add, since the table was opened
                        // ForRead for the Has check.
                        lt.UpgradeOpen();
                        lt.Add(ltr);
                        cLayerId = ltr.ObjectId;
                        tr.AddNewlyCreatedDBObject(ltr, true);
                        tr.Commit();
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
            return true;
        }

        /// <summary>
        /// Delete all entities of the layer
        /// </summary>
        /// <param name="csLayer">Layer to clean</param>
        public bool Clear(string csLayer)
        {
            // Erases every current-space entity whose layer name matches csLayer, ignoring case:
            // both sides are upper-cased. For example, csLayer "walls" becomes "WALLS", and an
            // entity on "Walls" also gives "WALLS", so it is erased. It returns false when the
            // layer does not exist.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                // The Has test below runs on this upper-cased name as well.
                csLayer = csLayer.ToUpper();
                string csTemp;
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (!lt.Has(csLayer))
                    {
                        return false;
                    }

                    try
                    {
                        Entity ent;
                        // The current space is opened ForWrite although only its entities, not the
                        // record itself, are changed.
                        BlockTableRecord curspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        foreach (ObjectId entId in curspace)
                        {
                            // Ids that are not valid or are already erased are skipped before
                            // opening, so GetObject is never asked for them here.
                            if (!entId.IsValid || entId.IsErased) continue;
                            try
                            {
                                // Each entity is opened ForRead first and upgraded only when it is
                                // on the target layer, so the others are never opened for write.
                                ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                                csTemp = ent.Layer.ToUpper();
                                if (csTemp == csLayer)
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
                        // A true result does not imply that anything was erased; an empty layer
                        // also gives true.
                        tr.Commit();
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
        /// <summary>
        /// Delete all entsties but exclude all intities with id equals to cIdEsclude
        /// </summary>
        /// <param name="csLayer">Layer to clean</param>
        /// <param name="cIdEsclude">ID of the entity to exclude</param>
        public bool Clear(string csLayer, ObjectId cIdEsclude)
        {
            // Same case-insensitive clear, but the entity whose id equals cIdEsclude survives.
            // This overload has no per-entity try, so any single failure reaches the outer catch:
            // the transaction is then disposed without Commit and no erasure is kept.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csTemp;
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (!lt.Has(csLayer))
                    {
                        return false;
                    }

                    try
                    {
                        Entity ent;
                        BlockTableRecord curspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        foreach (ObjectId entId in curspace)
                        {
                            // ObjectId equality compares the database handle of the object. An
                            // excluded entity on another layer is skipped as well, which changes
                            // nothing.
                            if (entId == cIdEsclude) continue;
                            ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                            csTemp = ent.Layer.ToUpper();
                            if (csTemp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        tr.Commit();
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
        /// <summary>
        /// Delete all entsties but exclude all intities with id contained in cIdEscludeList
        /// </summary>
        /// <param name="csLayer">Layer to clean</param>
        /// <param name="cIdEscludeList">IDs of the entities to exclude</param>
        public bool Clear(string csLayer, ArrayList cIdEscludeList)
        {
            // Same case-insensitive clear, but every id held in cIdEscludeList survives. As in the
            // single-id overload, any exception rolls back all erasures and returns false.
            if (String.IsNullOrEmpty(csLayer)) return false;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csTemp;
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (!lt.Has(csLayer))
                    {
                        return false;
                    }

                    try
                    {
                        Entity ent;
                        BlockTableRecord curspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        foreach (ObjectId entId in curspace)
                        {
                            // ArrayList.Contains scans the list with Equals for every entity, so
                            // cost is entities × excluded ids. A null list throws here and ends in
                            // the outer catch with false.
                            if (cIdEscludeList.Contains(entId)) continue;
                            ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                            csTemp = ent.Layer.ToUpper();
                            if (csTemp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        tr.Commit();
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
        /// <summary>
        /// Clears entities of one exact runtime type from the layer, again ignoring case in the
        /// layer name. The test uses GetType() equality, not "is", so subclasses do not match. For
        /// example, typeof(Entity) matches nothing, because Entity is abstract and every instance
        /// has a concrete type.
        /// </summary>
        public bool Clear(string csLayer, Type cObjectType)
        {
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            if (String.IsNullOrEmpty(csLayer)) return false;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csTemp;
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified backup the layer
                    if (!lt.Has(csLayer))
                    {
                        return false;
                    }

                    try
                    {
                        Entity ent;
                        BlockTableRecord curspace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        foreach (ObjectId entId in curspace)
                        {
                            ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                            // The type is checked before the layer name, so entities of other
                            // types are never compared by layer.
                            if (ent.GetType() != cObjectType) continue;
                            csTemp = ent.Layer.ToUpper();
                            if (csTemp == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                            }
                        }
                        tr.Commit();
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

        /// <summary>
        /// Uses a SelectAll filter on type and layer, then erases the selected entities except
        /// objIdEsclude. Each one is re-checked with an exact, case-sensitive comparison, so only
        /// entities whose Layer string equals csLayer character for character are erased. All
        /// erasures are committed together or, on any exception, discarded.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
        {
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Editor ed = Program.Document.ActiveEditor;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.Document.ActiveDatabase;
                using (Transaction objTrans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] tvsEnt = new TypedValue[2]
                        {
                            new TypedValue((int)DxfCode.Start, csEntType),
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        };
                        SelectionFilter sfEnt = new SelectionFilter(tvsEnt);
                        PromptSelectionResult psr = ed.SelectAll(sfEnt);
                        SelectionSet ss = psr.Value;
                        if (ss == null)
                        {
                            // The transaction is disposed here before returning false; the
                            // enclosing using block also disposes it on the way out.
                            objTrans.Dispose();
                            return false;
                        }

                        // Retrieve an array containing all object ids
                        ObjectId[] objIdArray = ss.GetObjectIds();
                        foreach (ObjectId id in objIdArray)
                        {
                            // The excluded id is skipped before the entity is opened.
                            if (id == objIdEsclude) continue;
                            Entity pEnt = (Entity)objTrans.GetObject(id, OpenMode.ForRead); // open entity for read
                            string csLayerName = pEnt.Layer;
                            if (csLayerName == csLayer)
                            {
                                pEnt.UpgradeOpen();
                                pEnt.Erase();
                                pEnt.Dispose();
                            }
                        }
                        objTrans.Commit();
                        // True only when the selection found at least one entity, even if the
                        // exclusion or the layer re-check leaves nothing to erase.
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
        /// <summary>
        /// List form of the filter-based clear: ids in objIdEscludeList are kept, the rest of the
        /// selection is erased after the exact layer-name re-check. Any exception, including one
        /// from a null exclusion list, rolls back all erasures and returns false.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
        {
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Editor ed = Program.Document.ActiveEditor;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.Document.ActiveDatabase;
                using (Transaction objTrans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] tvsEnt = new TypedValue[2]
                        {
                            new TypedValue((int)DxfCode.Start, csEntType),
                            new TypedValue((int)DxfCode.LayerName, csLayer)
                        };
                        SelectionFilter sfEnt = new SelectionFilter(tvsEnt);
                        PromptSelectionResult psr = ed.SelectAll(sfEnt);
                        SelectionSet ss = psr.Value;
                        if (ss == null)
                        {
                            // Returning here leaves the transaction to the using block, which
                            // disposes it without Commit.
                            return false;
                        }

                        // Retrieve an array containing all object ids
                        ObjectId[] objIdArray = ss.GetObjectIds();
                        foreach (ObjectId id in objIdArray)
                        {
                            // Contains runs a linear Equals scan of the list for each selected id.
                            if (objIdEscludeList.Contains(id)) continue;
                            Entity pEnt = (Entity)objTrans.GetObject(id, OpenMode.ForRead); // open entity for read
                            string csLayerName = pEnt.Layer;
                            if (csLayerName == csLayer)
                            {
                                pEnt.UpgradeOpen();
                                pEnt.Erase();
                                pEnt.Dispose();
                            }
                        }
                        objTrans.Commit();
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

        /// <summary>
        /// Returns the id of the record whose Name equals csLayer exactly. The early return inside
        /// the loop leaves the transaction uncommitted, which is harmless because nothing is
        /// changed. If Has succeeds but no name matches exactly, the loop ends and false comes back
        /// with cId still Null.
        /// </summary>
        public bool GetLayerObjectId(string csLayer, out ObjectId cId)
        {
            cId = ObjectId.Null;

            if (Program.Document.DocumentDestroyed) return false;
            if (String.IsNullOrEmpty(csLayer)) return false;

            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    // Check if a layer with the name specified exist
                    if (!lt.Has(csLayer))
                    {
                        return false;
                    }

                    // The table is walked record by record rather than indexed, so each record is
                    // opened ForRead until the match is found.
                    foreach (ObjectId itId in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(itId, OpenMode.ForRead);
                        if (csLayer == ltr.Name)
                        {
                            cId = ltr.ObjectId;
                            return true;
                        }
                    }
                    tr.Commit();
                }
            }

            return false;
        }
        /// <summary>
        /// Fills an AnpLayer snapshot from the record behind cLayerId. The out value is built from
        /// the id before any check, so on a false return the caller still gets a non-null AnpLayer
        /// with only its id set.
        /// </summary>
        public bool GetLayerFromObjectId(ObjectId cLayerId, out AnpLayer cLayer)
        {
            cLayer = new AnpLayer(cLayerId);
            if (Program.Document.DocumentDestroyed) return false;//return if the document is destroyed
            // Null, invalid and erased ids are rejected before the document is locked or any
            // object is opened.
            if (!cLayerId.IsValid || cLayerId.IsErased) return false;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                DBObject pObject;
                // The object is resolved through AnpPromptMng.GetEntityById rather than this
                // class's own transactions.
                AnpPromptMng.GetEntityById(cLayerId, out pObject);
                LayerTableRecord pLayer = pObject as LayerTableRecord;
                if (pObject != null)
                {
                    cLayer.Name = pLayer.Name;
                    cLayer.ColorIndex = pLayer.Color.ColorIndex;
                    // IsHidden is copied from the record's IsHidden, which is a separate property
                    // from IsOff, the one that Create and Modify set.
                    cLayer.IsHidden = pLayer.IsHidden;
                    cLayer.IsLocked = pLayer.IsLocked;
                    cLayer.IsFrozen = pLayer.IsFrozen;
                    return true;
                }
            }
            return false;
        }
        //Optained all layers
        public bool GetLayers(out System.Collections.Generic.List<AnpLayer> cLayersList)
        {
            // Builds one AnpLayer snapshot per layer table record in table order, copying name,
            // id, color index and the hidden, locked and frozen flags. The list is a copy, so
            // later changes to the drawing do not show in it.
            cLayersList = new System.Collections.Generic.List<AnpLayer>();
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                    foreach (ObjectId Id in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(Id, OpenMode.ForRead);
                        AnpLayer newLayer = new AnpLayer(ltr.Name, ltr.ObjectId);
                        newLayer.ColorIndex = ltr.Color.ColorIndex;
                        newLayer.IsHidden = ltr.IsHidden;
                        newLayer.IsLocked = ltr.IsLocked;
                        newLayer.IsFrozen = ltr.IsFrozen;
                        cLayersList.Add(newLayer);
                    }
                    // Commit only ends the read-only transaction; no record was opened for write.
                    tr.Commit();
                    return true;
                }
            }
        }
        //optain one layer data from name
        public bool GetLayerFromName(string csLayerName, out AnpLayer cLayerOut)
        {
            // Linear search for the first record whose Name equals csLayerName exactly
            // (case-sensitive), returned as an AnpLayer snapshot. cLayerOut stays null when the
            // name is empty, the document is destroyed or no record matches.
            cLayerOut = null;
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            if (String.IsNullOrEmpty(csLayerName)) return false;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                    foreach (ObjectId objId in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(objId, OpenMode.ForRead);
                        if (ltr.Name == csLayerName)
                        {
                            cLayerOut = new AnpLayer(ltr.Name, ltr.ObjectId);
                            cLayerOut.ColorIndex = ltr.Color.ColorIndex;
                            cLayerOut.IsHidden = ltr.IsHidden;
                            cLayerOut.IsLocked = ltr.IsLocked;
                            cLayerOut.IsFrozen = ltr.IsFrozen;
                            tr.Commit();
                            return true;
                        }
                    }
                    tr.Commit();
                    return false;
                }
            }
        }
        /// <summary>
        /// Unlocks the named layer unless it is the current layer, in which case it returns false
        /// at once. GetCurrentLayer is called before this method takes its own lock, and it locks
        /// the document itself.
        /// </summary>
        public bool SetLayerUnLocked(string csLayerName)
        {
            if (Program.Document.DocumentDestroyed) return false; //return if the document is destroyed
            if (GetCurrentLayer().Name == csLayerName) return false;
            Document doc = Program.Document.ActiveDocument;// Safety locking
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Acad.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                    foreach (ObjectId objId in lt)
                    {
                        // Records are opened ForRead while searching and only the matching one is
                        // upgraded to write.
                        LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(objId, OpenMode.ForRead);
                        if (ltr.Name == csLayerName)
                        {
                            ltr.UpgradeOpen();
                            ltr.IsLocked = false;
                            tr.Commit();
                            return true;
                        }
                    }
                    // No record matched exactly, so nothing changed and false is returned.
                    tr.Commit();
                    return false;
                }
            }
        }

        /// <summary>
        /// Projects the ids out of the GetLayers snapshots, keeping table order. A failure leaves
        /// the empty array set at the start.
        /// </summary>
        public bool GetLayersId(out ObjectId[] cLayersArray)
        {
            cLayersArray = new ObjectId[] { };
            List<AnpLayer> cLayers;
            bool b = GetLayers(out cLayers);
            if (!b) return false;
            cLayersArray = new ObjectId[cLayers.Count];
            for (int x = 0; x < cLayers.Count; x++)
            {
                cLayersArray[x] = cLayers[x].ObjectId;
            }
            return true;
        }
        /// <summary>
        /// Builds an unused layer name from csPrefix plus the upper-cased csName, appending "(n)"
        /// from 1 upward until Exist reports the name free. For example, prefix "RM_" and name
        /// "roads" give "RM_ROADS"; if that and "RM_ROADS(1)" both exist, the result is
        /// "RM_ROADS(2)". No layer is created, so the name is only free at the moment of the check.
        /// </summary>
        public string GetNewLayerName(string csPrefix, string csName)
        {
            string csTemp = "";
            string csLayerName = "";
            csLayerName = csPrefix + csName.ToUpper();
            int index = 0;
            // Each probe is a full Exist call with its own lock and transaction. Exist also
            // returns false for a destroyed document or an error, which ends the loop at that
            // suffix.
            if (Exist(csLayerName)) while (true)
                {
                    index++;
                    csTemp = csLayerName + "(" + index.ToString() + ")";
                    if (!Exist(csTemp))
                    {
                        csLayerName = csTemp;
                        break;
                    }
                }
            return csLayerName;
        }

        /// <summary>
        /// Prompts the user through AnpPromptMng.SelectEntities, filtered by csType and showing
        /// csPrompt, and returns the distinct layer names of the picked entities in the order they
        /// are first seen. A cancelled or empty selection leaves the list empty.
        /// </summary>
        public static void GetLayersByEntities(string csType, string csPrompt, out List<string> csLayers)
        {
            csLayers = new List<string>();
            ObjectId[] pObjectIds;
            AnpPromptMng.SelectEntities(csType, csPrompt, out pObjectIds);
            if (pObjectIds == null || pObjectIds.Length == 0) return;
            foreach (ObjectId id in pObjectIds)
            {
                DBObject pObject;
                AnpPromptMng.GetEntityById(id, out pObject);
                Entity pEntity = pObject as Entity;
                // List.Contains uses ordinal string equality, so names differing only in case are
                // both kept.
                if (!csLayers.Contains(pEntity.Layer)) csLayers.Add(pEntity.Layer);
            }
        }
        /// <summary>
        /// Lets the user pick one entity through AnpPromptMng.SelectEntity and returns its layer
        /// name. Any result greater than zero is taken as no valid pick, and csLayer stays an empty
        /// string.
        /// </summary>
        public void GetLayerByEntity(string csType, string csPrompt, out string csLayer)
        {
            csLayer = "";
            Entity pEnt;
            // Zero or a negative result from SelectEntity is the only case in which pEnt is read.
            int x = AnpPromptMng.SelectEntity(out pEnt, csType, csPrompt);
            if (x > 0) return;
            csLayer = pEnt.Layer;
        }
    }
}
