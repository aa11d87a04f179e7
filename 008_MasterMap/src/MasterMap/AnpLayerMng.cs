/*
 * Reads and changes the layers of the active AutoCAD drawing and the entities that sit on them.
 * Most methods first check Program.AnpDocument.DocumentDestroyed, then lock the document and run
 * one transaction on the layer table or the current space. A change persists only when that
 * transaction is committed, so a return taken before Commit lets disposal abort the work. Entities
 * are found in one of two ways: Editor.SelectAll with a DXF filter on entity type, block name and
 * layer, or a walk over the current space block record. Several helpers call each other:
 * SetCurrentLayer and IsLayerLocked use GetLayerFromName, DeleteEntities and Clear use
 * GetEntIdArrayFromLayer, and GetLayersId uses GetAllLayers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;

namespace MasterMap
{
    /// <summary>
    /// The class has no fields, so a fresh instance is enough for the instance methods, and calls
    /// in any order see only the drawing's current state. Most failures are reported in a message
    /// box, the editor, or both, and then turned into a false return instead of being thrown to the
    /// caller.
    /// </summary>
    public class AnpLayerMng
    {
        /// <summary>
        /// Walks every object in the current space and collects the ids of block references that
        /// pass the XData test for key csBlockdata and whose layer equals csLayer. It returns false
        /// only when the document is destroyed. An empty result still returns true, so callers must
        /// check the list's count.
        /// </summary>
        public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out ArrayList cObjIdList)
        {
            // The list is created before any early return, so the out parameter is never null,
            // even on false.
            cObjIdList = new ArrayList();
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // CurrentSpaceId is whichever of model or paper space is active, so block
                    // references placed in the other space are never found.
                    BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                    foreach (ObjectId obj in space)
                    {
                        try
                        {
                            string csData;
                            // The XData test runs before the object is opened, so only objects
                            // that pass it are opened through the transaction.
                            if (Program.AnpDocument.Database.GetXData(obj, "ANALIST_P", csBlockdata, out csData))
                            {
                                // Matching objects are opened for read, as they are only read.
                                // The transaction is never committed, so it is aborted when
                                // disposed.
                                BlockReference block = trans.GetObject(obj, OpenMode.ForRead) as BlockReference;
                                // The as-cast gives null for entities that are not block
                                // references but carry the same XData, and those are skipped.
                                if (block == null)
                                {
                                    continue;
                                }
                                // Plain string equality is case-sensitive: with csLayer "ROADS", a
                                // block on "Roads" is not collected.
                                if (block.Layer == csLayer) cObjIdList.Add(block.ObjectId);
                                block.Dispose();
                            }
                        }
                        catch (Exception exc)
                        {
                            // The catch sits inside the loop, so an error on one object is written
                            // to the editor and the scan goes on with the next object.
                            Editor adEditor = Program.AnpDocument.ActiveEditor;
                            adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Opens the record named by the database's current-layer id (Clayer) through
        /// AnpPromptMng.GetEntityById. The result is null when that lookup does not yield a
        /// LayerTableRecord. IsCurrentLayerLocked, SetVisibility and SetLayerUnLocked read Name or
        /// IsLocked directly from this result.
        /// </summary>
        public static LayerTableRecord GetCurrentLayer()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                DBObject layer;
                ObjectId idLayer = Program.AnpDocument.ActiveDatabase.Clayer;
                AnpPromptMng.GetEntityById(idLayer, out layer);
                LayerTableRecord layerTable = layer as LayerTableRecord;
                return layerTable;
            }
        }
        /// <summary>
        /// Finds the layer by exact name through GetLayerFromName and makes it current. An empty or
        /// unknown name leaves the current layer unchanged, and nothing reports it.
        /// </summary>
        public static void SetCurrentLayer(string csLayerName)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                AnpLayer layer;
                bool bOk = GetLayerFromName(csLayerName, out layer);
                if (!bOk) return;
                // The write to Clayer happens outside any transaction and relies on the document
                // lock taken above.
                Program.AnpDocument.ActiveDatabase.Clayer = layer.ObjectId;
            }
        }
        /// <summary>
        /// Takes its own document lock and reads IsLocked from the record that GetCurrentLayer
        /// returns.
        /// </summary>
        public static bool IsCurrentLayerLocked()
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                LayerTableRecord layer = GetCurrentLayer();
                return layer.IsLocked;
            }
        }
        /// <summary>
        /// Returns false both for an unlocked layer and for a name that GetLayerFromName cannot
        /// find, so false does not prove that the layer exists.
        /// </summary>
        public static bool IsLayerLocked(string csName)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                AnpLayer layer;
                bool bOk = GetLayerFromName(csName, out layer);
                if (!bOk) return false;
                return layer.IsLocked;
            }
        }
        /// <summary>
        /// Selects through GetEntIdArrayFromLayer with the same layer and type filter, then deletes
        /// each id through AnpPromptMng.DeleteEntity. When the selection fails or matches nothing,
        /// the id array stays empty and nothing is deleted.
        /// </summary>
        public static void DeleteEntities(string csLayer, string csEntType)
        {
            ObjectId[] idArray;
            GetEntIdArrayFromLayer(csLayer, csEntType, out idArray);
            foreach (ObjectId idEnt in idArray) AnpPromptMng.DeleteEntity(idEnt);
        }
        /// <summary>
        /// Always returns true. Ids for which GetEntityById reports failure are dropped, so the
        /// list can be shorter than the selection, and it is empty when the selection matched
        /// nothing.
        /// </summary>
        public static bool GetEntitiesArrayFromLayer(string csLayer, string csEntType, out List<DBObject> cObjectList)
        {
            cObjectList = new List<DBObject>();
            ObjectId[] idArray;
            GetEntIdArrayFromLayer(csLayer, csEntType, out idArray);
            for (int i = 0; i < idArray.Length; i++)
            {
                DBObject entity;
                bool bRes = AnpPromptMng.GetEntityById(idArray[i], out entity);
                if (bRes) cObjectList.Add(entity);
            }
            return true;
        }
        /// <summary>
        /// Builds a selection filter from the layer name (DXF group 8) and, when csEntType is
        /// given, the entity type (DXF group 0, for example "LINE"), then runs SelectAll. An empty
        /// csEntType filters on layer alone, which is how the single-argument Clear selects every
        /// entity on a layer.
        /// </summary>
        public static bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
        {
            // An empty array is assigned first, so every return path, including the exception
            // path, leaves a non-null array.
            objIdArray = new ObjectId[0];
            Editor adEditor = Program.AnpDocument.ActiveEditor;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            if (acDocument == null) return false;
            using (acDocument.LockDocument())
            {
                try
                {
                    PromptSelectionResult psr = null;
                    // Both branches differ only in whether the type pair is added. The layer pair
                    // is always the last entry of the filter.
                    if (!string.IsNullOrEmpty(csEntType))
                    {
                        TypedValue[] typedValue = { new TypedValue((int)DxfCode.Start, csEntType), new TypedValue((int)DxfCode.LayerName, csLayer) };

                        SelectionFilter filter = new SelectionFilter(typedValue);
                        psr = adEditor.SelectAll(filter);
                    }

                    else
                    { 
                        TypedValue[] typedValue = { new TypedValue((int)DxfCode.LayerName, csLayer) };

                        SelectionFilter filter = new SelectionFilter(typedValue);
                        psr = adEditor.SelectAll(filter);
                    }
                    
                    // When nothing matches, SelectAll's result has no Value. This returns false,
                    // not true with an empty array, so callers cannot tell "no entities" apart
                    // from an error by the return value alone.
                    SelectionSet res = psr.Value;
                    if (res == null) return false;
                    objIdArray = res.GetObjectIds();
                    return true;
                }
                catch (Exception exc)
                {
                    // The error is shown in a message box and also written to the editor, then
                    // turned into false with the empty array still in place.
                    MessageBox.Show(exc.ToString());
                    adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Same flow as GetEntIdArrayFromLayer, but it filters on block name (DXF group 2) and
        /// layer, so only block references of that block on that layer are selected. Finding no
        /// match also gives false.
        /// </summary>
        public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];
            Editor adEditor = Program.AnpDocument.ActiveEditor;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                try
                {
                    TypedValue[] typedValue = { new TypedValue((int)DxfCode.BlockName, csBlockName), new TypedValue((int)DxfCode.LayerName, csLayer) };
                    SelectionFilter filter = new SelectionFilter(typedValue);
                    PromptSelectionResult psr = adEditor.SelectAll(filter);
                    SelectionSet res = psr.Value;
                    if (res == null) return false;
                    objIdArray = res.GetObjectIds();
                    return true;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.ToString());
                    adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Counts the selected references. It returns 0 both when none match and when the selection
        /// fails, because the bool from GetBlockIdArrayFromLayer is folded into the count.
        /// </summary>
        public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
        {
            ObjectId[] itemsArray;
            bool bRes = GetBlockIdArrayFromLayer(csLayer, csBlockName, out itemsArray);
            if (bRes) return itemsArray.Length;
            else return 0;
        }
        /// <summary>
        /// Checks the layer table for csLayer. An empty name or a destroyed document gives false
        /// without opening anything, and any exception is reported and also gives false.
        /// </summary>
        public bool Exist(string csLayer)
        {
            if (string.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                // The database comes from the application's active MDI document rather than
                // Program.AnpDocument.ActiveDatabase, which most other methods in this class also
                // use.
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                        // Returning inside the using block disposes the transaction without a
                        // commit. Only a read was done, so nothing is lost.
                        if (layer_table.Has(csLayer)) return true;
                        else return false;
                    }
                    catch (System.Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Makes sure a layer exists and returns its id. With bModify set, an existing layer is
        /// also brought into the requested state: its off flag is set to bIsHidden, its color is
        /// set only in the case below, and it is unlocked and thawed. A new layer gets the name,
        /// off flag, unlocked state and, when given, the color.
        /// </summary>
        public static bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
        {
            cLayerId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            // An empty name returns true with cLayerId still ObjectId.Null, unlike the false
            // returned for a destroyed document, so callers must check the id as well as the
            // result.
            if (string.IsNullOrEmpty(csLayer)) return true;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    // Has tells whether any record matches. The loop below then finds the record
                    // by exact Name to get its id and open it for change.
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            // Each record is opened ForWrite while walking, until the exact name
                            // match ends the loop with break.
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                try
                                {
                                    cLayerId = layer.ObjectId;
                                    // When bModify is false, this returns before Commit. The
                                    // transaction is then disposed and aborted, so the records
                                    // opened ForWrite stay unchanged and only the id is handed
                                    // back.
                                    if (!bModify) return true;
                                    if (layer.IsOff != bIsHidden) layer.IsOff = bIsHidden;
                                    // The color is replaced only while the layer still has color
                                    // index 7. For example, a layer at index 7 takes cLayerColor,
                                    // while a layer set to index 1 keeps red.
                                    if((cLayerColor != null) && (layer.Color.ColorIndex == 7)) layer.Color = cLayerColor;
                                    // Locked and frozen layers are always released when bModify is
                                    // set, so entities can be drawn on the layer right after this
                                    // call.
                                    if (layer.IsLocked) layer.IsLocked = false;
                                    if (layer.IsFrozen) layer.IsFrozen = false;
                                }
                                catch { }
                                // Exceptions from the property setters above are swallowed by the
                                // empty catch, and the loop stops at the first exact match either
                                // way.
                                break;
                            }
                        }
                        // The commit stores whatever changes were made and returns true even when
                        // a setter failed.
                        trans.Commit();
                        return true;
                    }
                    try
                    {
                        // The new record gets its properties before it is added, so it enters the
                        // table already in its final state.
                        LayerTableRecord ltabrec = new LayerTableRecord();
                        ltabrec.Name = csLayer;
                        ltabrec.IsOff = bIsHidden;
                        ltabrec.IsLocked = false;
                        if(cLayerColor != null) ltabrec.Color= cLayerColor;
                        // The table was opened ForRead for the Has check, and Add needs it open
                        // for write, so it is upgraded only on this path.
                        layer_table.UpgradeOpen();
                        layer_table.Add(ltabrec);
                        // The id is read after Add, because the record receives its id when it is
                        // added to the table.
                        cLayerId = ltabrec.ObjectId;
                        // Registering the new record with the transaction makes the commit below
                        // store it and lets the transaction manage the object.
                        trans.AddNewlyCreatedDBObject(ltabrec, true);
                        trans.Commit();
                    }
                    catch (Exception exc)
                    {
                        // The message joins a resource text with the layer name and the exception.
                        // The method then returns false with cLayerId possibly already set by Add.
                        MessageBox.Show(AnpCustomResource.msgErrorCreateLayer + " " + csLayer + ": " + exc.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Sets the frozen state of the layer named exactly csLayer. It returns true whenever the
        /// layer table has that name, because any exception from the setter is swallowed, and false
        /// for a destroyed document or a missing layer.
        /// </summary>
        public static bool Frozen(string csLayer, bool bIsFrozen)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                try
                                {
                                    // Writing only on a real change leaves the record untouched
                                    // when it already has the requested state.
                                    if (layer.IsFrozen != bIsFrozen) layer.IsFrozen = bIsFrozen;
                                }
                                catch { }
                                break;
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Turns a layer on or off through IsOff, which is the inverse of bIsVisible. Turning off
        /// the current layer is refused with false before any transaction starts.
        /// </summary>
        public static bool SetVisibility(string csLayer, bool bIsVisible)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                // GetCurrentLayer takes its own lock inside this one. Only hiding is checked, so
                // making the current layer visible is still allowed.
                if (!bIsVisible &&  GetCurrentLayer().Name == csLayer) return false;
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                try
                                {
                                    // The same empty catch as in Frozen applies, so a true result
                                    // means the layer was found, not that the change took effect.
                                    layer.IsOff = !bIsVisible;
                                }
                                catch { }
                                break;
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Replaces the layer's color with no check of its current index, unlike Create. An empty
        /// name returns true without doing anything, and a null color leaves the layer as it is but
        /// still commits and returns true.
        /// </summary>
        public static bool SetColor(string csLayer, Color cLayerColor)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayer)) return true;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                try
                                {
                                    if (cLayerColor != null) layer.Color = cLayerColor;
                                }
                                catch { }
                                break;
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Applies the off, color, lock and frozen states in one pass. The setters share one try
        /// block, so if one throws, the ones after it are skipped while the earlier ones are still
        /// committed.
        /// </summary>
        public static bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor, bool bIsHidden)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayer)) return true;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                try
                                {
                                    // The order is off flag, then color, then lock, then freeze.
                                    // Each flag is written only when it differs, and color is
                                    // written whenever it is non-null.
                                    if (layer.IsOff != bIsHidden) layer.IsOff = bIsHidden;
                                    if (cLayerColor != null) layer.Color = cLayerColor;
                                    if (layer.IsLocked != bIsLocked) layer.IsLocked = bIsLocked;
                                    if (layer.IsFrozen != bIsFrozen) layer.IsFrozen = bIsFrozen;
                      
                                }
                                catch { }
                                break;
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A shorter form of Create. An existing layer is unlocked and its id is returned, and a
        /// missing layer is created with only its name set and the lock cleared. This overload has
        /// no empty-name check, so an empty string goes straight to Has and, if missing, to Add.
        /// </summary>
        public static bool Create(string csLayer, out ObjectId cLayerId)
        {
            cLayerId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction() )
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (layer_table.Has(csLayer))
                    {
                        foreach (ObjectId obj in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(obj, OpenMode.ForWrite);
                            if (layer.Name == csLayer)
                            {
                                cLayerId = layer.ObjectId;
                                // Every call on an existing layer unlocks it. Unlike the longer
                                // Create, this happens without any modify flag, and the commit
                                // below stores it.
                                layer.IsLocked = false;
                                break;
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                    try
                    {
                        LayerTableRecord ltabrec = new LayerTableRecord();
                        ltabrec.Name = csLayer;
                        ltabrec.IsLocked = false;
                        layer_table.UpgradeOpen();
                        layer_table.Add(ltabrec);
                        cLayerId = ltabrec.ObjectId;
                        trans.AddNewlyCreatedDBObject(ltabrec, true);
                        trans.Commit();
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + e.ToString());
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes every entity that GetEntIdArrayFromLayer selects on the layer, of any type. It
        /// returns true also when the selection failed or matched nothing.
        /// </summary>
        public static bool Clear(string csLayer)
        {
            if (string.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                // This transaction is not wrapped in using, because it is replaced after each
                // batch. It is committed and disposed by hand on the normal path.
                Transaction trans = db.TransactionManager.StartTransaction();

                ObjectId[] listEnt;
                // The empty type string makes GetEntIdArrayFromLayer filter on layer alone.
                GetEntIdArrayFromLayer(csLayer, "", out listEnt);
                int max = listEnt.Length;
                int count = 0;
                foreach (ObjectId idEnt in listEnt)
                {
                    AnpPromptMng.DeleteEntity(idEnt, trans);
                    // Every 15000 deletions the work is committed and a new transaction is
                    // started, which bounds how many objects one transaction holds. For example,
                    // 40000 entities give commits after 15000 and 30000, and the final commit
                    // below stores the last 10000.
                    if ((++count) % 15000 == 0)
                    {
                        trans.Commit();
                        trans.Dispose();
                        // Forcing a collection and waiting for finalizers between batches releases
                        // the managed wrappers left from the finished transaction before the next
                        // batch starts.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        trans = acDocument.Database.TransactionManager.StartTransaction();
                    }

                }

                // The final commit covers the rest after the last full batch, and also runs when
                // the list is empty.
                trans.Commit();
                trans.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Erases every entity in the current space whose layer matches csLayer, except the one
        /// with id cIdEsclude. The layer is compared in upper case on both sides, so "roads" also
        /// clears entities on "Roads" or "ROADS".
        /// </summary>
        public static bool Clear(string csLayer, ObjectId cIdEsclude)
        {
            if (string.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csLayerAux;
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction();
                try
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    // A return inside the outer try still runs the finally below, which disposes
                    // the uncommitted transaction.
                    if (!layer_table.Has(csLayer))
                    {
                        return false;
                    }
                    try
                    {
                        Entity ent;
                        // The current space is walked, not the whole database, so entities in
                        // other layouts or in block definitions stay untouched.
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                        foreach (ObjectId obj in space)
                        {
                            // The excluded id is skipped before it is opened, which also keeps it
                            // out of the layer comparison.
                            if (obj == cIdEsclude) continue;
                            ent = trans.GetObject(obj, OpenMode.ForRead) as Entity;
                            csLayerAux = ent.Layer.ToUpper();
                            if (csLayerAux == csLayer)
                            {
                                // Each entity is opened ForRead for the comparison and upgraded to
                                // write only when it is really erased.
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        // All erases are committed together. An exception anywhere in the loop
                        // jumps to the catch before this line, so the disposal in finally aborts
                        // the transaction and nothing is erased.
                        trans.Commit();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }

                finally
                {
                    if (trans != null)
                        trans.Dispose();
                }
                return true;
            }
        }
        /// <summary>
        /// Works like the overload with one excluded id, but skips every id held in cIdEscludeList.
        /// That ArrayList is searched linearly for each object in the space.
        /// </summary>
        public static bool Clear(string csLayer, ArrayList cIdEscludeList)
        {
            if (string.IsNullOrEmpty(csLayer)) return false;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csLayerAux;
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction();
                try
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!layer_table.Has(csLayer))
                    {
                        return false;
                    }
                    try
                    {
                        Entity ent;
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                        foreach (ObjectId obj in space)
                        {
                            // ArrayList.Contains compares entries with Equals, so the list must
                            // hold boxed ObjectId values for an entry to match.
                            if (cIdEscludeList.Contains(obj)) continue;
                            ent = trans.GetObject(obj, OpenMode.ForRead) as Entity;
                            csLayerAux = ent.Layer.ToUpper();
                            if (csLayerAux == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        trans.Commit();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
                finally
                {
                    if (trans != null)
                        trans.Dispose();
                }
            }
            return true;
        }
        /// <summary>
        /// Erases the entities in the current space that sit on the layer, compared in upper case,
        /// and whose runtime type is exactly cObjectType.
        /// </summary>
        public static bool Clear(string csLayer, System.Type cObjectType)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayer)) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                string csLayerAux;
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction();
                try
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!layer_table.Has(csLayer))
                    {
                        return false;
                    }
                    try
                    {
                        Entity ent;
                        BlockTableRecord space = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                        foreach (ObjectId obj in space)
                        {
                            ent = trans.GetObject(obj, OpenMode.ForRead) as Entity;
                            // GetType is compared for exact equality, so derived types do not
                            // count. For example, typeof(Curve) matches nothing, because every
                            // entity is a concrete subclass.
                            if (ent.GetType() != cObjectType) continue;
                            csLayerAux = ent.Layer.ToUpper();
                            if (csLayerAux == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                            }
                        }
                        trans.Commit();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor = Program.AnpDocument.ActiveEditor;
                        adEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
                finally
                {
                    if (trans != null)
                        trans.Dispose();
                }
            }
            return true;
        }
        /// <summary>
        /// Selects entities of type csEntType on csLayer with SelectAll, then erases each one whose
        /// Layer equals csLayer exactly, except objIdEsclude. An empty selection returns false and
        /// erases nothing.
        /// </summary>
        public static bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Editor adEditor = Program.AnpDocument.ActiveEditor;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Program.AnpDocument.ActiveDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] typedValue = { new TypedValue((int)DxfCode.Start, csEntType), new TypedValue((int)DxfCode.LayerName, csLayer) };
                        SelectionFilter filter = new SelectionFilter(typedValue);
                        PromptSelectionResult psr = adEditor.SelectAll(filter);
                        SelectionSet res = psr.Value;
                        // Nothing is opened yet at this point. The explicit Dispose ends the
                        // transaction before the return, and the using block would also do so.
                        if (res == null)
                        {
                            trans.Dispose();
                            return false;
                        }
                        ObjectId[] objIdArray = res.GetObjectIds();
                        foreach (ObjectId oId in objIdArray)
                        {
                            if (oId == objIdEsclude) continue;
                            Entity ent = trans.GetObject(oId, OpenMode.ForRead) as Entity;
                            string csLayerAux = ent.Layer;
                            // The layer is compared again against the entity's own Layer string
                            // with case-sensitive equality, so only an exact name erases the
                            // entity.
                            if (csLayerAux == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        // All erases are committed at once. An exception on any entity goes to the
                        // catch without a commit, so none of them are erased.
                        trans.Commit();
                        return true;
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor2 = Program.AnpDocument.ActiveEditor;
                        adEditor2.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as the overload above, but it skips every id found in objIdEscludeList,
        /// compared with Equals as in the other list overload.
        /// </summary>
        public static bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Editor adEditor = Program.AnpDocument.ActiveEditor;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Program.AnpDocument.ActiveDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        TypedValue[] typedValue = { new TypedValue((int)DxfCode.Start, csEntType), new TypedValue((int)DxfCode.LayerName, csLayer) };
                        SelectionFilter filter = new SelectionFilter(typedValue);
                        PromptSelectionResult psr = adEditor.SelectAll(filter);
                        SelectionSet res = psr.Value;
                        if (res == null)
                        {
                            return false;
                        }
                        ObjectId[] objIdArray = res.GetObjectIds();
                        foreach (ObjectId oId in objIdArray)
                        {
                            if (objIdEscludeList.Contains(oId)) continue;
                            Entity ent = trans.GetObject(oId, OpenMode.ForRead) as Entity;
                            string csLayerAux = ent.Layer;
                            if (csLayerAux == csLayer)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }
                        }
                        trans.Commit();
                        return true;
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.ToString());
                        Editor adEditor2 = Program.AnpDocument.ActiveEditor;
                        adEditor2.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Looks the layer up by exact name and returns its id in cId. It returns false for an
        /// empty name, a destroyed document or a missing layer, and cId then stays ObjectId.Null.
        /// </summary>
        public static bool GetLayerObjectId(string csLayer, out ObjectId cId)
        {
            cId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayer)) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (!layer_table.Has(csLayer))
                    {
                        return false;
                    }
                    foreach (ObjectId objId in layer_table)
                    {
                        // Records are opened ForRead only, so the commits on both return paths
                        // store no change.
                        LayerTableRecord layer = (LayerTableRecord)trans.GetObject(objId, OpenMode.ForRead);
                        if (csLayer == layer.Name)
                        {
                            trans.Commit();
                            cId = layer.ObjectId;
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        /// <summary>
        /// Erases the layer named exactly csLayer when the database reports it as purgeable. Any
        /// exception, including one from opening the table for write, is caught at the end and
        /// reported only as a message in the editor.
        /// </summary>
        public static bool DeleteLayer(string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayer)) return false;
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
                using (acDocument.LockDocument())
                {

                    Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        // Returning inside the using block disposes the write-opened table without
                        // committing. A layer that is still in use is not erased and gives false.
                        // Any error from Erase, for example on the current layer, is caught below
                        // and reported as false.
                        if (!layer_table.Has(csLayer)) return false;
                        foreach (ObjectId objId in layer_table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)trans.GetObject(objId, OpenMode.ForWrite);
                            if (csLayer == layer.Name)
                            {
                                ObjectIdCollection idsToPurge = new ObjectIdCollection();
                                idsToPurge.Add(objId);
                                // Purge erases nothing itself. It removes from the collection any
                                // id that cannot be purged, so an empty collection means the layer
                                // is still referenced, and the Erase below does the removal.
                                db.Purge(idsToPurge);
                                if (idsToPurge.Count == 0) return false;
                                layer.Erase();
                                trans.Commit();
                                return true;
                            }
                        }
                        // This line is reached only when Has found the name but no record matched
                        // it exactly. It commits nothing changed and returns false.
                        trans.Commit();
                        return false;
                    }
                }
            }
            catch (Exception exc)
            {
                // Only the exception's message is written, without a message box and without the
                // stack trace.
                AnpPromptMng.EditorWriteMessage(exc.Message);
                return false;
            }
        }
        /// <summary>
        /// The out value is always a new AnpLayer built from the id, even on false, so its name and
        /// flags are meaningful only when the method returns true.
        /// </summary>
        public static bool GetLayerFromObjectId(ObjectId cLayerId, out AnpLayer cLayer)
        {
            cLayer = new AnpLayer(cLayerId);
            if (Program.AnpDocument.DocumentDestroyed) return false;
            // Ids that are invalid or point to erased objects are rejected before anything is
            // opened.
            if (!cLayerId.IsValid || cLayerId.IsErased) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                DBObject layer;
                AnpPromptMng.GetEntityById(cLayerId, out layer);
                LayerTableRecord layerTable = layer as LayerTableRecord;
                if (layer == null)
                {
                    return false;
                }
                // The fields are copied once, so later changes to the layer are not seen in
                // cLayer. IsHidden is read from the record's IsHidden flag, which is a separate
                // property from the IsOff flag that SetVisibility and Modify change.
                cLayer.Name = layerTable.Name;
                cLayer.ColorIndex = layerTable.Color.ColorIndex;
                cLayer.IsHidden = layerTable.IsHidden;
                cLayer.IsLocked = layerTable.IsLocked;
                cLayer.IsFrozen = layerTable.IsFrozen;
                return true;
            }
        }
        /// <summary>
        /// Builds one AnpLayer snapshot for each record that enumerating the layer table yields, in
        /// table order, with name, id, color index and flags. It returns false only for a destroyed
        /// document.
        /// </summary>
        public static bool GetAllLayers(out List<AnpLayer> cLayersList)
        {
            cLayersList = new List<AnpLayer>();
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId id in layer_table)
                    {
                        LayerTableRecord layer = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        AnpLayer anpLayer = new AnpLayer(layer.Name, layer.ObjectId);
                        anpLayer.ColorIndex = layer.Color.ColorIndex;
                        anpLayer.IsHidden = layer.IsHidden;
                        anpLayer.IsLocked = layer.IsLocked;
                        anpLayer.IsFrozen = layer.IsFrozen;
                        cLayersList.Add(anpLayer);
                    }
                    trans.Commit();
                    return true;
                }
            }
        }
        /// <summary>
        /// Collects a snapshot of every layer whose name starts with csLayerName. StartsWith is
        /// case-sensitive, so "MM_" matches "MM_ROADS" but not "mm_roads". An empty prefix returns
        /// an empty list rather than every layer.
        /// </summary>
        public static void GetLayersFromName(string csLayerName, out List<AnpLayer> cLayersOut)
        {
            cLayersOut = new List<AnpLayer>();
            if (Program.AnpDocument.DocumentDestroyed) return;
            if (string.IsNullOrEmpty(csLayerName)) return;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId id in layer_table)
                    {
                        LayerTableRecord layer = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (layer.Name.StartsWith(csLayerName))
                        {
                            AnpLayer anpLayer = new AnpLayer(layer.Name, layer.ObjectId);
                            anpLayer.ColorIndex = layer.Color.ColorIndex;
                            anpLayer.IsHidden = layer.IsHidden;
                            anpLayer.IsLocked = layer.IsLocked;
                            anpLayer.IsFrozen = layer.IsFrozen;
                            cLayersOut.Add(anpLayer);
                        }
                    }
                    trans.Commit();
                    return;
                }
            }
        }
        /// <summary>
        /// Returns a snapshot of the first layer whose name equals csLayerName exactly. On a miss,
        /// an empty name or a destroyed document, cLayerOut stays null and the result is false.
        /// </summary>
        public static bool GetLayerFromName(string csLayerName, out AnpLayer cLayerOut)
        {
            cLayerOut = null;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (string.IsNullOrEmpty(csLayerName)) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId id in layer_table)
                    {
                        LayerTableRecord layer = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (layer.Name == csLayerName)
                        {
                            cLayerOut = new AnpLayer(layer.Name, layer.ObjectId);
                            cLayerOut.ColorIndex = layer.Color.ColorIndex;
                            cLayerOut.IsHidden = layer.IsHidden;
                            cLayerOut.IsLocked = layer.IsLocked;
                            cLayerOut.IsFrozen = layer.IsFrozen;
                            trans.Commit();
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        /// <summary>
        /// Unlocks the layer named exactly csLayerName and returns true. It refuses the current
        /// layer with false before locking the document, since GetCurrentLayer takes its own lock.
        /// </summary>
        public bool SetLayerUnLocked(string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (GetCurrentLayer().Name == csLayerName) return false;
            Autodesk.AutoCAD.ApplicationServices.Document acDocument = Program.AnpDocument.ActiveDocument;
            using (acDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layer_table = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId id in layer_table)
                    {
                        // Records are opened ForWrite while walking, until the match. The final
                        // commit on a miss saves no change.
                        LayerTableRecord layer = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                        if (layer.Name == csLayerName)
                        {
                            layer.IsLocked = false;
                            trans.Commit();
                            return true;
                        }
                    }
                    trans.Commit();
                    return false;
                }
            }
        }
        /// <summary>
        /// Copies the ids from GetAllLayers into an array in the same order. When that call fails,
        /// the out array stays empty and the result is false.
        /// </summary>
        public bool GetLayersId(out ObjectId[] cLayersArray)
        {
            cLayersArray = new ObjectId[0];
            List<AnpLayer> layersList;
            bool bOk = GetAllLayers(out layersList);
            if (!bOk) return false;
            cLayersArray = new ObjectId[layersList.Count];
            for (int i = 0; i < layersList.Count; i++)
            {
                cLayersArray[i] = layersList[i].ObjectId;
            }
            return true;
        }
        /// <summary>
        /// Builds a layer name from csPrefix and csName in upper case; the prefix itself is not
        /// changed. If that name exists, "(1)", "(2)" and so on are appended until Exist reports
        /// the name free. For example, with MM_ROADS and MM_ROADS(1) taken, the result is
        /// MM_ROADS(2). The name is not reserved, so the caller still has to create it.
        /// </summary>
        public string GetNewLayerName(string csPrefix, string csName)
        {
            string csName2 = "";
            string csName1 = "";
            csName1 = csPrefix + csName.ToUpper();
            int i = 0;
            // Exist also returns false for a destroyed document or an error, and that too ends the
            // search with the candidate name at that point.
            if (Exist(csName1))
                while (true)
                {
                    i = i + 1;
                    csName2 = csName1 + "(" + i.ToString() + ")";
                    if (!Exist(csName2))
                    {
                        csName1 = csName2;
                        break;
                    }
                }
            return csName1;
        }
        /// <summary>
        /// Lets the user pick entities through AnpPromptMng.SelectEntities with the given type and
        /// prompt, and returns each distinct layer name in the order first seen. List.Contains is
        /// case-sensitive, so "Roads" and "ROADS" are both kept.
        /// </summary>
        public static void GetLayersByEntities(string csType, string csPrompt, out List<string> csLayers)
        {
            csLayers = new List<string>();
            ObjectId[] ip;
            AnpPromptMng.SelectEntities(csType, csPrompt, out ip);
            if (ip == null || ip.Length == 0) return;
            foreach (ObjectId id in ip)
            {
                DBObject obj;
                AnpPromptMng.GetEntityById(id, out obj);
                Entity ent = obj as Entity;
                if (!csLayers.Contains(ent.Layer)) csLayers.Add(ent.Layer);
            }
        }
        /// <summary>
        /// Asks the user for one entity and returns its layer. Any status above zero counts as
        /// failure and returns false with an empty name; only statuses of zero or below read
        /// ent.Layer.
        /// </summary>
        public static bool GetLayersByEntity(string csType, string csPrompt, out string csLayer)
        {
            csLayer = "";
            Entity ent;
            int status = AnpPromptMng.SelectEntity(out ent, csType, csPrompt);
            if (status > 0) return false;
            csLayer = ent.Layer;
            return true;
        }
        /// <summary>
        /// Same selection and status rule as GetLayersByEntity, but without a result flag. The
        /// caller sees an empty csLayer when the pick failed.
        /// </summary>
        public static void GetLayerByEntity(string csType, string csPrompt, out string csLayer)
        {
            csLayer = "";
            Entity ent;
            int status = AnpPromptMng.SelectEntity(out ent, csType, csPrompt);
            if (status > 0) return;
            csLayer = ent.Layer;

        }
        /// <summary>
        /// Opens the object by id through AnpPromptMng.GetEntityById and returns its layer. It
        /// returns false with an empty name when that lookup reports failure.
        /// </summary>
        public static bool GetLayerByEntity(ObjectId cObjId, out string csLayer)
        {
            csLayer = "";
            DBObject obj;
            bool bOk = AnpPromptMng.GetEntityById(cObjId, out obj);
            if (!bOk) return false;
            csLayer = (obj as Entity).Layer;
            return true;
        }
        /// <summary>
        /// The constructor sets no state. An instance only gives access to the non-static helpers.
        /// </summary>
        public AnpLayerMng()
        {
        }
    }
}
