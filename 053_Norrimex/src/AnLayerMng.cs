/*
 * Manages layers of the active AutoCAD drawing. It can erase or detach a Modified handler from all
 * entities on a layer, create or update layer records with colour and frozen/locked/off flags, and
 * list the entity ids on a layer. The document is looked up through MdiActiveDocument at each
 * access, so work always targets whichever drawing is active at call time. Methods that change the
 * drawing lock the document and work inside a transaction, which is committed only at the end of a
 * successful path. GetEntIdArrayFromLayer is the common selection step for Clear,
 * RemoveModifiedEventOnEntities and GetEntitiesArrayFromLayer. GetLayerTableRecord is the common
 * lookup for Create and Modify. Ids handed to callers are turned into long values by the prompt
 * manager.
 */
using System.Collections.Generic;
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;



namespace Norrimex
{
#region Classe AnLayerMng

    internal partial class AnLayerMng : IAnLayerMng
    {
#region Proprietà
        /// <summary>
        /// Read anew on each access, so Editor and Database below always follow the currently
        /// active drawing.
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            }
        }
        public Editor ActiveEditor
        {
            get
            {
                return ActiveDocument.Editor;
            }
        }
        public Database ActiveDatabase
        {
            get
            {
                return ActiveDocument.Database;
            }
        }

        /// <summary>
        /// Used by Create and Modify for colour-index and id-to-long conversion.
        /// GetEntitiesArrayFromLayer and RemoveModifiedEventOnEntities use Program.PromptMng
        /// instead.
        /// </summary>
        private AnPromptMng m_cPromptMng = new AnPromptMng();
#endregion

#region construttore

        /// <summary>
        /// Construttore AnLayerMng
        /// </summary>
        public AnLayerMng()
        {
        }

#endregion
        /// <summary>
        /// Elimina tutte le geometrie su un Layer.
        /// </summary>
        /// <param name="csLayer"></param>
        /// <returns></returns>
        public bool Clear(string csLayer)
        {
            // An empty layer name returns false without touching the drawing.
            if (String.IsNullOrEmpty(csLayer))
            {
                return false;
            }
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock cLock = doc.LockDocument())
                {
                    ObjectId[] objIdArray;
                    // The return value is not checked. If selection fails, the array stays empty,
                    // nothing is erased, and Clear still returns true.
                    GetEntIdArrayFromLayer(csLayer, "", out objIdArray);

                    Database db = ActiveDatabase;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId id in objIdArray)
                        {
                            // Ids that do not open as an Entity are skipped. Erasing needs write
                            // access, so the entity is upgraded from read to write first.
                            Entity ent = ta.GetObject(id, OpenMode.ForRead) as Entity;
                            if (ent != null)
                            {
                                ent.UpgradeOpen();
                                ent.Erase();
                                ent.Dispose();
                            }//end if
                        }
                        ta.Commit();
                    }
                }
            }
            catch
            {
                // An exception inside the transaction leaves it uncommitted when it is disposed,
                // so no entity on the layer is erased and the method returns false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rimuove dagli eventi le geometrie presenti su un layer.
        /// </summary>
        /// <param name="csLayer"></param>
        /// <returns></returns>
        public bool RemoveModifiedEventOnEntities(string csLayer)
        {
            // Returns false only for an empty name. Exceptions below are swallowed, and the result
            // is true in every other case.
            if (String.IsNullOrEmpty(csLayer))
            {
                return false;
            }
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock cLock = doc.LockDocument())
                {
                    ObjectId[] objIdArray;
                    GetEntIdArrayFromLayer(csLayer, "", out objIdArray);

                    Database db = ActiveDatabase;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId id in objIdArray)
                        {
                            Entity ent = ta.GetObject(id, OpenMode.ForRead) as Entity;
                            if (ent != null)
                            {
                                // Delegates compare equal by target and method, so this newly
                                // built EventHandler still detaches the handler attached earlier
                                // with the same Program.PromptMng method.
                                ent.Modified -= new System.EventHandler(Program.PromptMng.cEntity_Modified);
                            }
                        }
                        ta.Commit();
                    }
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// ottiene la lista degli Idetifcativi (ObjectId) di tutte le geometrie
        /// add una determinato layer.
        /// </summary>
        /// <param name="csLayer"></param>
        /// <param name="csEntType"></param>
        /// <param name="objIdArray"></param>
        /// <returns></returns>
        public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
        {
            // Starts as an empty array, so callers get a non-null array even when the selection
            // fails.
            objIdArray = new ObjectId[] { };

            Editor ed = ActiveEditor;
            Document doc = ActiveDocument;

            using (DocumentLock cLock = doc.LockDocument())
            {
                PromptSelectionResult psr = null;

                try
                {
                    // With a type name, the filter matches both the DXF entity type (the Start
                    // code) and the layer. Without one, it matches every entity on the layer.
                    // SelectAll scans the whole drawing without prompting the user.
                    if (!String.IsNullOrEmpty(csEntType))
                    {
                        TypedValue[] tValueList = new TypedValue[2] 
                    { 
                        new TypedValue((int)DxfCode.Start, csEntType), 
                        new TypedValue((int)DxfCode.LayerName, csLayer) 
                    };
                        SelectionFilter filter = new SelectionFilter(tValueList);
                        psr = ed.SelectAll(filter);
                    }
                    else
                    {
                        TypedValue[] tValueList = new TypedValue[1] 
                    { 
                        new TypedValue((int)DxfCode.LayerName, csLayer) 
                    };
                        SelectionFilter filter = new SelectionFilter(tValueList);
                        psr = ed.SelectAll(filter);
                    }

                    SelectionSet sset = psr.Value;
                    // A null selection set, as when nothing matches, returns false and leaves the
                    // array empty.
                    if (sset == null)
                    {
                        return false;
                    }

                    objIdArray = sset.GetObjectIds();
                    return true;
                }
                catch (Exception exc)
                {
                    // Errors are shown in a message box and also echoed on the command line, then
                    // reported as false.
                    Program.MessageBox(exc.ToString());
                    // We don't expect this to ever get hit, but just in case
                    ed.WriteMessage("Unexpected Error: " + exc.ToString());
                    return false;
                }
            }
        }

        #region Private

        /// <summary>
        /// LayerTable.Has is checked first. The loop then opens each record for write until the
        /// name matches ignoring case, so the caller gets the matched record already writable. It
        /// returns false with a null record when the layer does not exist.
        /// </summary>
        private bool GetLayerTableRecord(string csLayer, Transaction ta, LayerTable layerTable, out LayerTableRecord cLayerTableRecord)
        {
            cLayerTableRecord = null;
            if (layerTable.Has(csLayer))
            {
                foreach (ObjectId item in layerTable)
                {
                    LayerTableRecord ltr = (LayerTableRecord)ta.GetObject(item, OpenMode.ForWrite);
                    if (String.Equals(ltr.Name, csLayer, StringComparison.OrdinalIgnoreCase))
                    {
                        cLayerTableRecord = ltr;
                        break;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion

#region Crea Modifica un Layer
        /// <summary>
        /// If the layer exists, only its colour is updated and its id returned. Otherwise a new
        /// record is added with that colour. Any exception shows a message and returns false
        /// without committing.
        /// </summary>
        public bool Create(string csLayer, short nIndexColor, out long nObjectId)
        {
            nObjectId = 0;
            try
            {
                Document doc = ActiveDocument;

                using (DocumentLock cLock = doc.LockDocument())
                {
                    Database db = ActiveDatabase;

                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        LayerTable layerTable = ta.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        LayerTableRecord cNewLayer;
                        if (GetLayerTableRecord(csLayer, ta, layerTable, out cNewLayer))
                        {
                            nObjectId = m_cPromptMng.GetObjectIdValue(cNewLayer.ObjectId);
                            cNewLayer.Color = m_cPromptMng.GetColorFromIndex(nIndexColor);
                            ta.Commit();
                            return true;
                        }

                        cNewLayer = new LayerTableRecord();
                        cNewLayer.Name = csLayer;
                        cNewLayer.Color = m_cPromptMng.GetColorFromIndex(nIndexColor);
                        layerTable.UpgradeOpen();
                        layerTable.Add(cNewLayer);
                        // The ObjectId exists only after Add puts the record into the table, so it
                        // is read after that call. AddNewlyCreatedDBObject ties the new record to
                        // the transaction, so the commit keeps it.
                        nObjectId = m_cPromptMng.GetObjectIdValue(cNewLayer.ObjectId);
                        ta.AddNewlyCreatedDBObject(cNewLayer, true);
                        ta.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                Program.MessageBox(exc.ToString());
                ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like the colour-only overload, but it also sets frozen, locked and off. For an existing
        /// layer, each flag is written only when it differs, and the colour is always rewritten.
        /// Only the creation branch is inside try, so exceptions while updating an existing layer
        /// reach the caller.
        /// </summary>
        public bool Create(string csLayer, bool bIsFrozen, bool bIsLocked, bool bIsOff, short nIndexColor, out long nObjectId)
        {
            nObjectId = 0;
            Document doc = ActiveDocument;

            using (DocumentLock cLock = doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    // The table is opened for read and upgraded only when a new record has to be
                    // added.
                    LayerTable layerTable = ta.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    LayerTableRecord cNewLayer;
                    if (GetLayerTableRecord(csLayer, ta, layerTable, out cNewLayer))
                    {
                        nObjectId = m_cPromptMng.GetObjectIdValue(cNewLayer.ObjectId);
                        if (cNewLayer.IsLocked != bIsLocked)
                        {
                            cNewLayer.IsLocked = bIsLocked;
                        }
                        if (cNewLayer.IsFrozen != bIsFrozen)
                        {
                            cNewLayer.IsFrozen = bIsFrozen;
                        }
                        if (cNewLayer.IsOff != bIsOff)
                        {
                            cNewLayer.IsOff = bIsOff;
                        }
                        cNewLayer.Color = m_cPromptMng.GetColorFromIndex(nIndexColor);
                        ta.Commit();
                        return true;
                    }


                    try
                    {
                        cNewLayer = new LayerTableRecord();
                        cNewLayer.Name = csLayer;
                        cNewLayer.IsLocked = bIsLocked;
                        cNewLayer.IsFrozen = bIsFrozen;
                        cNewLayer.IsOff = bIsOff;
                        cNewLayer.Color = m_cPromptMng.GetColorFromIndex(nIndexColor);
                        layerTable.UpgradeOpen();
                        layerTable.Add(cNewLayer);
                        nObjectId = m_cPromptMng.GetObjectIdValue(cNewLayer.ObjectId);
                        ta.AddNewlyCreatedDBObject(cNewLayer, true);
                        ta.Commit();
                    }
                    catch (Exception exc)
                    {
                        Program.MessageBox(exc.ToString());
                        ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Visibility is mapped to the Off flag (visible true means IsOff false). Null flags and
        /// colour -1 tell Modify to leave the frozen state, lock and colour unchanged.
        /// </summary>
        public bool SetVisible(string csLayer, bool bIsVisible)
        {
            long nObjId;
            return this.Modify(csLayer, null, null, (!bIsVisible), -1, out nObjId);
        }

        /// <summary>
        /// Only the lock flag changes. The other flags and the colour are left as they are.
        /// </summary>
        public bool SetLocked(string csLayer, bool bIsLocked)
        {
            long nObjId;
            return Modify(csLayer, null, bIsLocked, null, -1, out nObjId);
        }

        /// <summary>
        /// Updates an existing layer only. A null flag leaves that property unchanged, and colour
        /// -1 keeps the current colour. If the layer is not found, it returns false and the
        /// uncommitted transaction is discarded.
        /// </summary>
        public bool Modify(string csLayer, bool? bIsFrozen, bool? bIsLocked, bool? bIsOff, short nIndexColor, out long nObjectId)
        {
            nObjectId = 0;
            Document doc = ActiveDocument;
            using (DocumentLock cLock = doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    LayerTable layerTable = ta.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    LayerTableRecord cCurrLayer;
                    if (GetLayerTableRecord(csLayer, ta, layerTable, out cCurrLayer))
                    {
                        nObjectId = m_cPromptMng.GetObjectIdValue(cCurrLayer.ObjectId);
                        // Each flag is written only when a value is given and it differs from the
                        // layer's current setting.
                        if (bIsLocked.HasValue == true)
                        {
                            if (cCurrLayer.IsLocked != bIsLocked || bIsLocked == null)
                            {
                                cCurrLayer.IsLocked = bIsLocked.Value;
                            }
                        }
                        if (bIsFrozen.HasValue == true)
                        {
                            if (cCurrLayer.IsFrozen != bIsFrozen || bIsFrozen == null)
                            {
                                cCurrLayer.IsFrozen = bIsFrozen.Value;
                            }
                        }

                        if (bIsOff.HasValue == true)
                        {
                            if (cCurrLayer.IsOff != bIsOff || bIsOff == null)
                            {
                                cCurrLayer.IsOff = bIsOff.Value;
                            }
                        }

                        // -1 is the "keep colour" value passed by SetVisible and SetLocked.
                        if (nIndexColor != -1)
                        {
                            cCurrLayer.Color = m_cPromptMng.GetColorFromIndex(nIndexColor);
                        }

                        ta.Commit();
                        return true;
                    }
                    return false;
                }
            }
        }
#endregion

#region leggi

        /// <summary>
        /// Turns each selected ObjectId into a long with Program.PromptMng.GetObjectIdValue. It
        /// returns false with an empty list when the selection fails or nothing matches. The
        /// document lock is taken inside GetEntIdArrayFromLayer.
        /// </summary>
        public bool GetEntitiesArrayFromLayer(string csLayer, string csEntType, out List<long> cObjectList)
        {
            cObjectList = new List<long>();

            ObjectId[] objIdArray;
            bool bRet = GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
            if (bRet == false)
            {
                return false;
            }

            foreach (ObjectId objId in objIdArray)
            {
                long nObjId = Program.PromptMng.GetObjectIdValue(objId);
                cObjectList.Add(nObjId);
            }
            return true;
        }

#endregion
    }

#endregion
}
