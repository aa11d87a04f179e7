/*
 * Reads and edits the layers of the active AutoCAD drawing. It looks layers up, creates or updates
 * layer table records, lists layers with their colors as RGB text, finds entities or block
 * references on a layer, and erases entities on a layer with optional exclusions or type filters.
 * Each method that reads the database itself returns false at once when Program.LandDocument
 * reports the document destroyed, then holds a document lock for the whole operation, usually
 * together with a transaction. Results come back through out parameters plus a bool status, and
 * most failures are caught, shown in a message box and echoed to the command line.
 */
using System;
using System.Collections.Generic;


namespace Virtual
{
	/// <summary>
	/// The class keeps no fields, so every call works on the drawing as it is at that moment and an
	/// instance carries nothing from one call to the next.
	/// </summary>
	public class RensavikLayerMngr
	{
        /// <summary>
        /// Collects into a new ArrayList the ids of current-space entities that carry the requested
        /// "VIRTUAL" extended data and sit on csLayer. It returns false only when the document is
        /// destroyed. Otherwise it returns true, even if the list stays empty or some entities
        /// failed and were logged.
        /// </summary>
        public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out System.Collections.ArrayList cObjIdList)
        {
            // The list is created before any check, so the caller never receives null, even on the
            // false return.
            cObjIdList = new System.Collections.ArrayList();

            // A destroyed document ends the call before any lock is requested, and the list is
            // still empty.
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            // The editor is looked up only inside the catch, when there is something to report.
            Autodesk.AutoCAD.EditorInput.Editor oEditor = null;
            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            // The lock covers the whole scan. The using blocks release the transaction and the
            // lock even if an exception escapes.
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurrDb = Program.LandDocument.ActiveDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurrDb.TransactionManager.StartTransaction())
                {
                    // CurrentSpaceId is the block table record of model space or of the current
                    // layout, so only entities placed directly there are scanned. Entities inside
                    // block definitions are not visited.
                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec = acTrans.GetObject(acCurrDb.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                    // Enumerating a BlockTableRecord yields the ObjectId of each entity it owns
                    // without opening them.
                    foreach ( Autodesk.AutoCAD.DatabaseServices.ObjectId objId in acBlkTblRec)
                    {
                        // The try sits inside the loop, so a failure on one entity is written to
                        // the command line and the scan continues with the next.
                        try 
                        {
                            string csRcData;

                            // The extended-data test comes first, through the helper on
                            // Program.LandDocument.Database with the application name "VIRTUAL"
                            // and csBlockdata. The object is opened through the transaction only
                            // when that test reports true. The returned csRcData is not used here.
                            if (Program.LandDocument.Database.GetXData(objId, "VIRTUAL", csBlockdata, out csRcData))
                            {
                                using (Autodesk.AutoCAD.DatabaseServices.BlockReference acBlkRef = 
                                    acTrans.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as 
                                    Autodesk.AutoCAD.DatabaseServices.BlockReference)
                                {
                                    // Plain string equality is ordinal and case-sensitive, so
                                    // csLayer "Roads" does not match an entity on "ROADS". The
                                    // first four Clear overloads upper-case both sides instead.
                                    if ( acBlkRef.Layer == csLayer )
                                        cObjIdList.Add(acBlkRef.ObjectId);

                                }
                            }
                        }
                        catch (System.Exception Ex)
                        {
                            oEditor = Program.LandDocument.ActiveEditor;
                            oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        }
                    }
                }
            }
            // The transaction is never committed. It only read data, so disposing it discards
            // nothing.
            return true;
        }

        /// <summary>
        /// Returns the ids of entities of DXF type csEntType on layer csLayer, found through an
        /// editor SelectAll with a two-entry filter. No transaction is needed because only ids are
        /// read. For example, csEntType "LWPOLYLINE" with csLayer "ROADS" returns the lightweight
        /// polylines on ROADS. A false return covers a destroyed document, an empty selection and
        /// an exception alike, and in each case the out array stays empty.
        /// </summary>
        public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out Autodesk.AutoCAD.DatabaseServices.ObjectId[] objIdArray)
        {
            // Define a new array with no objects
            objIdArray = new Autodesk.AutoCAD.DatabaseServices.ObjectId[0];

            // The editor is fetched before the destroyed check and is reused both for the
            // selection and for error output.
            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                try
                {
                    // DxfCode.Start is group 0, the entity type name, and DxfCode.LayerName is
                    // group 8; both must match. Filter strings are matched as wildcard patterns,
                    // so a * or a comma-separated list in either argument widens the match.
                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2] {
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csEntType ),
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName,  csLayer )
                            };
                    Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt;

                    // SelectAll does not prompt the user; it applies the filter to the drawing
                    // directly.
                    acSSPrompt = oEditor.SelectAll(acSelFtr);
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    // When nothing matches, the result carries no selection set and Value is null.
                    // So "no such entities" comes back as false, not as true with an empty array.
                    if (acSSet == null)
                        return false;

                    // Define an array of entity identifiers
                    objIdArray = acSSet.GetObjectIds();
                    return true;
                }
                catch (System.Exception Ex)
                {
                    // The message box is modal, so the command waits for the user to close it
                    // before the same text goes to the command line.
                    System.Windows.Forms.MessageBox.Show(Ex.ToString());
                    oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Works like GetEntIdArrayFromLayer, but the first filter entry is DxfCode.BlockName,
        /// group 2, which for a block reference is the name of its block. With csBlockName "VALVE"
        /// and csLayer "PIPES", it yields the ids of the VALVE inserts on PIPES. False again stands
        /// for both no match and failure.
        /// </summary>
        public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out Autodesk.AutoCAD.DatabaseServices.ObjectId[] objIdArray)
        {
            // Define a new array with no objects
            objIdArray = new Autodesk.AutoCAD.DatabaseServices.ObjectId[0];

            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2] {
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.BlockName, csBlockName ),
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName,  csLayer )
                            };
                    Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

                    Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt;

                    acSSPrompt = oEditor.SelectAll(acSelFtr);
                    Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                    // As in GetEntIdArrayFromLayer, an empty selection leaves Value null and
                    // returns false with the empty array.
                    if (acSSet == null)
                        return false;

                    // Define an array of entity identifiers
                    objIdArray = acSSet.GetObjectIds();
                    return true;
                }
                catch (System.Exception Ex)
                {
                    System.Windows.Forms.MessageBox.Show(Ex.ToString());
                    oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Counts the matches found by GetBlockIdArrayFromLayer. That method returns false when
        /// nothing matches, so both an empty result and a failure come out as 0. Three VALVE
        /// inserts on PIPES return 3.
        /// </summary>
        public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId[] objIdArray;
            bool boSts;

            boSts = this.GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray);
            if ( boSts )
            {
                return objIdArray.Length;
            }
            return 0;
        }
        /// <summary>
        /// Reports whether the layer table has an entry named csLayer. A null or empty name returns
        /// false before the document is touched, and so do a destroyed document and any exception.
        /// So false does not always mean the layer is absent.
        /// </summary>
        public bool Exist(string csLayer)
        {
            if ( string.IsNullOrEmpty(csLayer) )
                return false;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                // The database comes from Application.DocumentManager.MdiActiveDocument, while the
                // lock above is taken on Program.LandDocument.ActiveDocument. Most methods in this
                // class read the database the same way.
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl =	acTran.GetObject(acCurDb.LayerTableId, 
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                        // Returning from inside the using blocks disposes the transaction
                        // uncommitted, which changes nothing for this read-only lookup.
                        if ( acLyrTbl.Has( csLayer ) )
                            return true;
                        return false;
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                        oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
		}

        /// <summary>
        /// Ensures a layer named csLayer exists and returns its id. When bModify is false, an
        /// existing layer is left untouched. When bModify is true, its off state is set from
        /// bIsHidden and its color from cLayerColor if not null. A missing layer is created with
        /// those settings. Create("Roads", true, null, true, out id) with "ROADS" present sets id,
        /// turns the layer off, keeps its color and returns true. False comes only from a destroyed
        /// document or a failed creation; errors while updating an existing layer are not caught
        /// here.
        /// </summary>
        public bool Create(string csLayer, bool bModify, Autodesk.AutoCAD.Colors.Color cLayerColor, bool bIsHidden, out Autodesk.AutoCAD.DatabaseServices.ObjectId cLayerId)
        {
            // cLayerId stays ObjectId.Null on every early false return.
            cLayerId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    // The table is opened only for read here. It is upgraded further down, just
                    // before a new record is added.
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl =	acTran.GetObject(acCurDb.LayerTableId, 
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if (acLyrTbl.Has(csLayer))
                    {
                        // Every record is opened for write during the search, so the matching one
                        // can be changed without reopening it.
                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                        {
                            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = 
                                acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.LayerTableRecord;
                            // The comparison ignores case, so csLayer "roads" finds a record named
                            // "ROADS".
                            if (string.Equals(acLyrTblRec.Name, csLayer, StringComparison.OrdinalIgnoreCase))
                            {
                                cLayerId = acLyrTblRec.ObjectId;

                                // Returning here disposes the transaction without a commit, and
                                // the records opened for write are released unchanged.
                                if (!bModify)
                                    return true;

                                // IsOff true turns the layer off. The record stays in the table,
                                // and its entities are only not displayed.
                                acLyrTblRec.IsOff = bIsHidden;
                                // A null color keeps the layer's current color.
                                if (cLayerColor != null)
                                    acLyrTblRec.Color = cLayerColor;
                            }
                        }
                        // The loop does not stop at the match, so every record is visited before
                        // the commit saves the change.
                        acTran.Commit();
                        return true;
                    }
                    else
                    {
                        // Only creation is guarded by try. On failure the error is reported, false
                        // is returned, and the transaction is disposed without a commit.
                        try
                        {
                            // The new record gets its name, state and optional color before it is
                            // attached to the table.
                            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = new Autodesk.AutoCAD.DatabaseServices.LayerTableRecord();
                            acLyrTblRec.Name = csLayer;
                            acLyrTblRec.IsOff = bIsHidden;
                            if (cLayerColor != null)
                                acLyrTblRec.Color = cLayerColor;

                            // UpgradeOpen switches the table from read to write, which Add
                            // requires.
                            acLyrTbl.UpgradeOpen();
                            acLyrTbl.Add(acLyrTblRec);
                            // The id is read after Add, because the record gets its database id
                            // only once it has been added.
                            cLayerId = acLyrTblRec.ObjectId;
                            // Registering the new record with the transaction lets the commit save
                            // it and lets the transaction close it.
                            acTran.AddNewlyCreatedDBObject(acLyrTblRec, true);
                            acTran.Commit();
                        }
                        catch (System.Exception Ex)
                        {
                            System.Windows.Forms.MessageBox.Show(Ex.ToString());
                            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                            oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                            return false;
                        }
                    }
                }
            }
            // Reached only after a new layer was created and committed.
            return true;
        }

        /// <summary>
        /// Same as the overload with bIsHidden, except that the layer's on or off state is never
        /// touched. An existing layer keeps its state, and a new layer keeps the default of a fresh
        /// LayerTableRecord. With bModify true, only cLayerColor is applied, and only when it is
        /// not null.
        /// </summary>
        public bool Create(string csLayer, bool bModify, Autodesk.AutoCAD.Colors.Color cLayerColor, out Autodesk.AutoCAD.DatabaseServices.ObjectId cLayerId)
        {
            cLayerId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl =	acTran.GetObject(acCurDb.LayerTableId, 
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if (acLyrTbl.Has(csLayer))
                    {
                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                        {
                            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = 
                                acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.LayerTableRecord;
                            if (string.Equals(acLyrTblRec.Name, csLayer, StringComparison.OrdinalIgnoreCase))
                            {
                                cLayerId = acLyrTblRec.ObjectId;

                                // Returning without a commit releases the records opened for write
                                // unchanged.
                                if (!bModify)
                                    return true;

                                if (cLayerColor != null)
                                    acLyrTblRec.Color = cLayerColor;
                            }
                        }
                        acTran.Commit();
                        return true;
                    }
                    else
                    {
                        try
                        {
                            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = new Autodesk.AutoCAD.DatabaseServices.LayerTableRecord();
                            acLyrTblRec.Name = csLayer;
                            if (cLayerColor != null)
                                acLyrTblRec.Color = cLayerColor;

                            // The table must be open for write before Add.
                            acLyrTbl.UpgradeOpen();
                            acLyrTbl.Add(acLyrTblRec);
                            cLayerId = acLyrTblRec.ObjectId;
                            acTran.AddNewlyCreatedDBObject(acLyrTblRec, true);
                            acTran.Commit();
                        }
                        catch (System.Exception Ex)
                        {
                            System.Windows.Forms.MessageBox.Show(Ex.ToString());
                            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                            oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                            return false;
                        }
                    }
                    // Reached after the new layer was created and committed.
                    return true;
                }
            }
        }

		/// <summary>
		/// Erases every current-space entity whose layer name equals csLayer, ignoring case. It
		/// returns false for an empty name, a destroyed document, a layer missing from the table,
		/// or an error outside the per-entity loop. Errors on single entities are logged and
		/// skipped, and the remaining erasures are still committed.
		/// </summary>
		public bool Clear(string csLayer)
		{
            if (string.IsNullOrEmpty(csLayer))
            	return false;
			
			// csLay holds the upper-cased layer of the entity under test.
			string csLay;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                // Upper-casing here and on each entity's layer makes the comparison
                // case-insensitive. "Roads" becomes "ROADS" and matches entities on "roads" or
                // "ROADS".
                csLayer = csLayer.ToUpper();
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl =	acTran.GetObject(acCurDb.LayerTableId, 
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    // The existence check runs before the current space is opened, so a missing
                    // layer returns false without any scan.
                    if (!acLyrTbl.Has(csLayer))
                        return false;

                    try
                    {
                        // Only current-space entities are visited. Entities using the same layer
                        // in other layouts or inside block definitions are left as they are.
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec =
                            acTran.GetObject(acCurDb.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acBlkTblRec)
                        {
                            // Erased or invalid ids are skipped before GetObject, which by default
                            // refuses to open an erased object.
                            if (acObjId.IsValid && !acObjId.IsErased)
                            {
                                try
                                {
                                    Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                    acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as
                                    Autodesk.AutoCAD.DatabaseServices.Entity;
                                    csLay = acEnt.Layer.ToUpper();
                                    if (csLay == csLayer)
                                    {
                                        // Erase needs the entity open for write, so it is upgraded
                                        // only once it is known to match.
                                        acEnt.UpgradeOpen();
                                        acEnt.Erase();
                                        acEnt.Dispose();
                                    }
                                }
                                catch (System.Exception Ex)
                                {
                                    // A failing entity is only logged. The loop carries on, and
                                    // the commit below still applies the other erasures.
                                    Autodesk.AutoCAD.EditorInput.Editor oEditorLoop = Program.LandDocument.ActiveEditor;
                                    oEditorLoop.WriteMessage("Unexpected Error: " + Ex.ToString());
                                }
                            }
                        }
                        // Without this commit, disposing the transaction would undo every erasure
                        // made in the loop.
                        acTran.Commit();

                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                        oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
            return true;
		
		}
        /// <summary>
        /// Like Clear(csLayer), but the entity with id cIdEsclude is never erased; passing
        /// ObjectId.Null spares nothing. This overload has no validity check and no per-entity try.
        /// So any failure while opening or erasing lands in the outer catch and returns false, and
        /// the uncommitted transaction drops every erasure made so far.
        /// </summary>
        public bool Clear(string csLayer, Autodesk.AutoCAD.DatabaseServices.ObjectId cIdEsclude)
		{
            if (string.IsNullOrEmpty(csLayer))
                return false;
			
			string csLay;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                // Upper-cased once here so each entity's upper-cased layer can be compared with
                // plain equality.
                csLayer = csLayer.ToUpper();
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTran.GetObject(acCurDb.LayerTableId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if (!acLyrTbl.Has(csLayer))
                        return false;

                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec =
                            acTran.GetObject(acCurDb.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acBlkTblRec)
                        {
                            // ObjectId equality identifies the same database object, so only that
                            // one entity is spared.
                            if (acObjId != cIdEsclude)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                    acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as
                                    Autodesk.AutoCAD.DatabaseServices.Entity;
                                csLay = acEnt.Layer.ToUpper();
                                if (csLay == csLayer)
                                {
                                    acEnt.UpgradeOpen();
                                    acEnt.Erase();
                                    acEnt.Dispose();
                                }
                            }
                        }
                        acTran.Commit();
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                        oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
            return true;
		}

        /// <summary>
        /// Like Clear(csLayer, cIdEsclude), but with a list of ids to spare. The foreach casts each
        /// element of cIdEscludeList to ObjectId, so the list must hold only ObjectId values. An
        /// empty list spares nothing, and a null list fails into the outer catch and returns false.
        /// Every entity is checked against the whole list, so the work grows with the entity count
        /// times the list length.
        /// </summary>
        public bool Clear(string csLayer, System.Collections.ArrayList cIdEscludeList)
        {
            if (string.IsNullOrEmpty(csLayer))
                return false;

            string csLay;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                csLayer = csLayer.ToUpper();
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTran.GetObject(acCurDb.LayerTableId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if (!acLyrTbl.Has(csLayer))
                        return false;

                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec =
                            acTran.GetObject(acCurDb.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acBlkTblRec)
                        {
                            // boErase starts true, and any matching id turns it false; the inner
                            // loop does not stop early.
                            bool boErase = true;
                            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId cIdEscl in cIdEscludeList)
                            {
                                if (acObjId == cIdEscl)
                                    boErase = false;
                            }
                            // Spared entities are skipped before they are opened.
                            if (!boErase)
                                continue;
                            Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as
                                Autodesk.AutoCAD.DatabaseServices.Entity;
                            csLay = acEnt.Layer.ToUpper();
                            if (csLay == csLayer)
                            {
                                acEnt.UpgradeOpen();
                                acEnt.Erase();
                                acEnt.Dispose();
                            }
                        }
                        acTran.Commit();
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                        oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Erases the current-space entities on csLayer, ignoring case, whose runtime type is
        /// exactly cObjectType. The test uses GetType() equality, so derived types do not count:
        /// typeof(Line) erases lines, but typeof(Curve) does not match a Line. Unlike the other
        /// Clear overloads, the destroyed check comes before the empty-name check, and there is no
        /// per-entity try.
        /// </summary>
        public bool Clear(string csLayer, System.Type cObjectType)
        {
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            if (string.IsNullOrEmpty(csLayer))
                return false;

            string csLay;


            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                // Upper-cased so the per-entity comparison below ignores case.
                csLayer = csLayer.ToUpper();
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTran.GetObject(acCurDb.LayerTableId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if (!acLyrTbl.Has(csLayer))
                        return false;

                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec =
                            acTran.GetObject(acCurDb.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acBlkTblRec)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                acTran.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as
                                Autodesk.AutoCAD.DatabaseServices.Entity;
                            // The type test comes first, so layer names are read only for entities
                            // of the requested type.
                            if (acEnt.GetType() == cObjectType)
                            {
                                csLay = acEnt.Layer.ToUpper();
                                if (csLay == csLayer)
                                {
                                    acEnt.UpgradeOpen();
                                    acEnt.Erase();
                                }
                            }
                        }
                        acTran.Commit();
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;
                        oEditor.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Erases the entities of DXF type csEntType on csLayer, except the one with id
        /// objIdEsclude. They are found by SelectAll with the same filter as
        /// GetEntIdArrayFromLayer. An empty selection returns false with nothing erased. Otherwise
        /// all erasures are committed together, or none are after an exception.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, Autodesk.AutoCAD.DatabaseServices.ObjectId objIdEsclude)
        {
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {

                // Here the database comes from Program.LandDocument.ActiveDatabase, the same
                // source GetBlocksFromLayer uses.
                Autodesk.AutoCAD.DatabaseServices.Database acCurrDb = Program.LandDocument.ActiveDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurrDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2] {
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csEntType ),
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName,  csLayer )
                            };
                        Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

                        Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt;

                        // The selection runs while the transaction is open, and only the ids it
                        // returns are then opened through that transaction.
                        acSSPrompt = oEditor.SelectAll(acSelFtr);
                        Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                        if (acSSet == null)
                        {
                            acTrans.Dispose();
                            return false;
                        }

                        Autodesk.AutoCAD.DatabaseServices.ObjectId[] objIdArray = acSSet.GetObjectIds();

                        // Step through the objects in the selection set
                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in objIdArray)
                        {
                            if (acObjId != objIdEsclude)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                    acTrans.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                                        as Autodesk.AutoCAD.DatabaseServices.Entity;
                                string csLay = acEnt.Layer;
                                // The filter already restricts layers; this exact, case-sensitive
                                // comparison is a further condition before an entity is erased.
                                if (csLay == csLayer)
                                {
                                    acEnt.UpgradeOpen();
                                    acEnt.Erase();
                                    acEnt.Dispose();
                                }
                            }
                        }
                        acTrans.Commit();
                        return true;
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditorErr = Program.LandDocument.ActiveEditor;
                        oEditorErr.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
            }
        /// <summary>
        /// Same as the single-exclusion overload, but any id found in objIdEscludeList is spared.
        /// The list is walked in full for each selected entity and must hold only ObjectId values.
        /// </summary>
        public bool Clear(string csLayer, string csEntType, System.Collections.ArrayList objIdEscludeList)
        {
            if (Program.LandDocument.DocumentDestroyed)
               return false;

            Autodesk.AutoCAD.EditorInput.Editor oEditor = Program.LandDocument.ActiveEditor;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {

                Autodesk.AutoCAD.DatabaseServices.Database acCurrDb = Program.LandDocument.ActiveDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurrDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.TypedValue[] acTypValAr = new Autodesk.AutoCAD.DatabaseServices.TypedValue[2] {
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csEntType ),
                                new Autodesk.AutoCAD.DatabaseServices.TypedValue( (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayerName,  csLayer )
                            };
                        Autodesk.AutoCAD.EditorInput.SelectionFilter acSelFtr = new Autodesk.AutoCAD.EditorInput.SelectionFilter(acTypValAr);

                        Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt;

                        acSSPrompt = oEditor.SelectAll(acSelFtr);
                        Autodesk.AutoCAD.EditorInput.SelectionSet acSSet = acSSPrompt.Value;

                        // When nothing matches, false is returned before any entity is opened, and
                        // the using block disposes the transaction.
                        if (acSSet == null)
                            return false;

                        Autodesk.AutoCAD.DatabaseServices.ObjectId[] objIdArray = acSSet.GetObjectIds();

                        // Step through the objects in the selection set
                        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in objIdArray)
                        {
                            // boErase stays true unless some id in the list equals this entity's
                            // id.
                            bool boErase = true;
                            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId cIdEscl in objIdEscludeList)
                            {
                                if (acObjId == cIdEscl)
                                    boErase = false;
                            }
                            if ( boErase )
                            {
                                Autodesk.AutoCAD.DatabaseServices.Entity acEnt =
                                    acTrans.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                                        as Autodesk.AutoCAD.DatabaseServices.Entity;
                                string csLay = acEnt.Layer;
                                if (csLay == csLayer)
                                {
                                    acEnt.UpgradeOpen();
                                    acEnt.Erase();
                                    acEnt.Dispose();
                                }
                            }
                        }
                        acTrans.Commit();
                        return true;
                    }
                    catch (System.Exception Ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor oEditorErr = Program.LandDocument.ActiveEditor;
                        oEditorErr.WriteMessage("Unexpected Error: " + Ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the id of the layer named csLayer. After Has confirms an entry, the records are
        /// walked, and the first whose Name equals csLayer exactly, case included, supplies cId. If
        /// no record matches with the same letter case, the loop ends and false is returned with
        /// cId still ObjectId.Null.
        /// </summary>
        public bool GetLayerObjectId(string csLayer, out Autodesk.AutoCAD.DatabaseServices.ObjectId cId)
        {
            cId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
			
            if (Program.LandDocument.DocumentDestroyed)
                return false;

            if (string.IsNullOrEmpty(csLayer))
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl =	acTran.GetObject(acCurDb.LayerTableId, 
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    if ( !acLyrTbl.Has( csLayer ) )
                        return false;

                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                    {
                        Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = 
                            (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord) acTran.GetObject(acObjId, 
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        if ( csLayer == acLyrTblRec.Name )
                        {
                            cId = acLyrTblRec.ObjectId;
                            // Returning inside the using blocks disposes the read-only transaction
                            // without a commit, which changes nothing.
                            return true;
                        }
                    }
                    acTran.Commit();
                    return false;
                }
            }
        }

        /// <summary>
        /// Fills a RensavikLayer for the layer whose table record has id cLayerId. The out object
        /// is created with that id at once, so even on a false return the caller gets it, with Name
        /// not set here. False covers a destroyed document, an invalid or erased id, and an id not
        /// among the layer table's records.
        /// </summary>
        public bool GetLayerFromObjectId(Autodesk.AutoCAD.DatabaseServices.ObjectId cLayerId, out RensavikLayer cLayer)
        {
            cLayer = new RensavikLayer();
            cLayer.ObjectId = cLayerId;

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            // An invalid or erased id is rejected before any lock or transaction is taken.
            if (!cLayerId.IsValid || cLayerId.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTran.GetObject(acCurDb.LayerTableId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                    {
                        Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec =
                            (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)acTran.GetObject(acObjId,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        // Ids are compared directly, and the record's name is copied only for the
                        // match.
                        if ( acObjId == cLayerId )
                        {
                            cLayer.Name = acLyrTblRec.Name;
                            return true;
                        }
                    }
                    acTran.Commit();
                    return false;
                }
            }
        }
        /// <summary>
        /// Builds one RensavikLayer per layer table record, with its name, id and color, in the
        /// table's enumeration order. The color is the red, green and blue bytes of the record's
        /// ACI color joined by spaces, so color index 1 yields "255 0 0". It returns false only for
        /// a destroyed document; exceptions are not caught here.
        /// </summary>
        public bool GetLayers(out System.Collections.Generic.List<RensavikLayer> cLayersList)
        {
            cLayersList = new System.Collections.Generic.List<RensavikLayer>();

            if (Program.LandDocument.DocumentDestroyed)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.LandDocument.ActiveDocument;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = oDoc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction acTran = acCurDb.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTran.GetObject(acCurDb.LayerTableId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;

                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                    {
                        Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec =
                            (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)acTran.GetObject(acObjId,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                        RensavikLayer cLayer = new RensavikLayer();
                        cLayer.Name = acLyrTblRec.Name;
                        cLayer.ObjectId = acLyrTblRec.ObjectId;
                        // Only ColorIndex is read, and GetColor turns that index into RGB.
                        System.Drawing.Color cLayerColor = this.GetColor(acLyrTblRec.Color.ColorIndex);
                        cLayer.Color = (System.Convert.ToString(cLayerColor.R) + " " +
                            System.Convert.ToString(cLayerColor.G) + " " +
                            System.Convert.ToString(cLayerColor.B));
                        cLayersList.Add(cLayer);
                    }
                    // The commit ends a transaction that only read, so nothing in the drawing
                    // changes.
                    acTran.Commit();
                }
            }
            return true;
        }
        /// <summary>
        /// Converts an AutoCAD Color Index into a System.Drawing.Color by building an ACI color and
        /// reading its ColorValue; index 1 gives pure red. No range check is done here, so nIndex
        /// must be a value that Color.FromColorIndex accepts.
        /// </summary>
        public System.Drawing.Color GetColor(short nIndex)
        {
            Autodesk.AutoCAD.Colors.Color oColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex( Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nIndex );
            return oColor.ColorValue;
        }
        /// <summary>
        /// Returns the ids of all layers by calling GetLayers and copying each entry's ObjectId
        /// into an array of the same length and order. On a false status from GetLayers, the out
        /// array stays empty.
        /// </summary>
        public bool GetLayersId(out Autodesk.AutoCAD.DatabaseServices.ObjectId[] cLayersArray)
        {
            cLayersArray = new Autodesk.AutoCAD.DatabaseServices.ObjectId[0];
            System.Collections.Generic.List<RensavikLayer> cLayersList;
            bool boSts = this.GetLayers(out cLayersList);
            if (!boSts )
                return false;
            cLayersArray = new Autodesk.AutoCAD.DatabaseServices.ObjectId[cLayersList.Count];
            for (int i = 0; i < cLayersList.Count; i++)
            {
                 cLayersArray[i] = cLayersList[i].ObjectId;
            }
            return true;
        }
        /// <summary>
        /// Builds a layer name from csPrefix and the upper-cased csName, then appends a counter in
        /// parentheses until Exist reports the name unused. With prefix "P_" and name "road", it
        /// returns "P_ROAD" if that is free; if "P_ROAD" and "P_ROAD(1)" exist, it returns
        /// "P_ROAD(2)". The prefix keeps its case. Exist also returns false on a destroyed document
        /// or error, so the loop stops there too. No layer is created.
        /// </summary>
        public string GetNewLayerName(string csPrefix, string csName)
        {
            string csName2 = "";
            string csNameUp = "";
            csNameUp = csPrefix + csName.ToUpper();
            int nCount = 0;
            if ( Exist(csNameUp) )
            {
                do
                {
                    nCount++;
                    // The counter is appended to the base name each time, not to the previous
                    // candidate, so names read "X(3)" and never "X(1)(2)".
                    csName2 = csNameUp + "(" + nCount.ToString() + ")";
                }
                while (Exist(csName2));
                csNameUp = csName2;
            }
            return csNameUp;
        }
    
        /// <summary>
        /// Lets the user pick entities through RensavikPromptMng.SelectEntities, passing csType and
        /// csPrompt on unchanged. It returns the distinct layer names of the picked entities in
        /// first-seen order. Each id is fetched again through RensavikPromptMng.GetEntityById and
        /// cast to Entity to read its layer.
        /// </summary>
        public void GetLayersByEntities(string csType, string csPrompt, out System.Collections.Generic.List<string> csLayers)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId[] cIdEntitiesSelected;
            RensavikPromptMng.SelectEntities(out cIdEntitiesSelected, csType, csPrompt);
            // The list is created after the prompt has returned.
            csLayers = new System.Collections.Generic.List<string>();
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId cId in cIdEntitiesSelected)
            {
                Autodesk.AutoCAD.DatabaseServices.DBObject cObj;
                RensavikPromptMng.GetEntityById(cId, out cObj);
                Autodesk.AutoCAD.DatabaseServices.Entity cEnt = cObj as Autodesk.AutoCAD.DatabaseServices.Entity;
                // List.Contains uses case-sensitive string equality, so each exact layer string is
                // added once.
                if (!csLayers.Contains(cEnt.Layer))
                    csLayers.Add(cEnt.Layer);
            }
        }
        /// <summary>
        /// Lets the user pick one entity through RensavikPromptMng.SelectEntity and returns its
        /// layer name. When no entity comes back, csLayer stays the empty string and the result is
        /// false.
        /// </summary>
        public bool GetLayerByEntity(string csType, string csPrompt, out string csLayer)
        {
            csLayer = "";
            Autodesk.AutoCAD.DatabaseServices.Entity acEnt;
            RensavikPromptMng.SelectEntity(out acEnt, csType, csPrompt);
            if (acEnt != null)
            {
                csLayer = acEnt.Layer;
                return true;
            }
            return false;
        }
    }
}
