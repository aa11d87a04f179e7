/*
 * Manages layers in the active AutoCAD drawing: it creates, looks up, modifies, locks, hides,
 * renames, clears and deletes layers, and collects the entities that lie on them. Most operations
 * come in two forms. One form locks the active document and runs and commits its own transaction.
 * The Tr, Transaction and OneTr forms instead work inside a transaction owned by the caller,
 * either the shared AnpTransactionMng.m_ta over AnpTransactionMng.m_cCurDB or one passed in, and
 * leave the commit to that caller. Lookups of entities by layer go through Editor.SelectAll with a
 * DXF filter on layer name and, optionally, entity type; a wildcard name is first expanded against
 * the layer list and joined into a comma-separated list of names. Failures are mostly shown in a
 * message box or on the editor and returned as false, an empty string or an error status rather
 * than thrown.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using event_1 = System.EventHandler;

using eventargs = System.EventArgs;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Xml.Serialization;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.LayerManager;
using db = Autodesk.AutoCAD.DatabaseServices;

using ed = Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
	public partial class AnpLayerMng
	{

		/// <summary>
		/// Holds the message of an exception caught by CreateLayerTr, which is where it is set; a
		/// later successful call does not reset it, so it can describe an earlier failure.
		/// </summary>
		public static string LastError
		{
			get;
			private set;
		}

		/// <summary>
		/// Ensures a layer exists and, unless bClear is false, erases every entity on it. The layer
		/// is found or created through Create with bModify false, so an existing layer keeps its
		/// colour and state; Clear then turns it on, unlocks and thaws it before erasing. Returns
		/// false only when Create fails, and Clear's own result is ignored.
		/// </summary>
		public static bool CreateEmpty(string csLayer, short nColor, bool bClear = true)
		{
			ObjectId cLyrId;
			Color color = null;
			// A colour index of zero or below leaves color null, which Create takes as "no colour"
			// for a new layer. For example, nColor 1 gives ACI colour 1, while nColor 0 gives no
			// colour.
			if (nColor > 0)
			{
				color = Color.FromColorIndex(ColorMethod.ByAci, nColor);
			}

			if (Create(csLayer, false, color, false, out cLyrId) == false)
			{
				return false;
			}

			if (bClear)
				Clear(csLayer, true);
			return true;
		}

		/// <summary>
		/// Adds the layer inside the shared transaction AnpTransactionMng.m_ta, which the caller
		/// must already have started and must commit. Failures, including a null or empty name, are
		/// caught; their message is stored in LastError and false is returned.
		/// </summary>
		public static bool CreateLayerTr(string layerName, short nColor, out ObjectId cLyrId)
		{
			cLyrId = ObjectId.Null; // presume failure
			try
			{
				if (string.IsNullOrEmpty(layerName))
				{
					throw new System.Exception("Invali layer name");
				}
				LayerTable layerTable = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId,
															  OpenMode.ForRead) as LayerTable;
				// When the layer already exists nothing is touched and the method returns true
				// with cLyrId still ObjectId.Null, so a caller that needs the id of an existing
				// layer has to look it up separately.
				if (!layerTable.Has(layerName))
				{
					LayerTableRecord ltr = new LayerTableRecord();
					ltr.Name = layerName;
					ltr.IsFrozen = false;
					ltr.IsOff = false;
					ltr.IsLocked = false;
					// This overload uses ByAci, as do the ones that call Create when they build the
					// colour from the same index.
					ltr.Color = Color.FromColorIndex(ColorMethod.ByAci, nColor);

					// The table was opened for read, so it must be upgraded to write before Add;
					// the new record only gets its ObjectId once Add has run, which is why the id
					// is read after it.
					layerTable.UpgradeOpen();
					layerTable.Add(ltr);
					cLyrId = ltr.ObjectId;
					// Registering the record with the shared transaction ties it to that
					// transaction: if the caller aborts instead of committing, the layer is not
					// kept.
					AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(ltr, true);
				}
				return true;
			}
			catch (System.Exception ex)
			{
				LastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// Same steps as CreateEmpty, but it also hands back the layer id found or created by
		/// Create; here bClear has no default and must be given.
		/// </summary>
		public static bool CreateLayer(string csLayer, short nColor, out ObjectId cLyrId, bool bClear)
		{
			cLyrId = ObjectId.Null;
			Color color = null;
			if (nColor > 0)
			{
				color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, nColor);
			}

			if (Create(csLayer, false, color, false, out cLyrId) == false)
			{
				return false;
			}

			if (bClear)
				Clear(csLayer,true);
			return true;
		}
		/// <summary>
		/// Collects, in an ArrayList of ObjectIds, the block references in the current space that
		/// pass the GetXData test for csBlockdata and lie on csLayer. Only objects that pass that
		/// test are opened as BlockReference. The layer comparison is exact and case-sensitive. The
		/// transaction is only read from and is not committed, so disposing it loses nothing.
		/// </summary>
		public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out ArrayList cObjIdList)
		{
			cObjIdList = new ArrayList();

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = Program.AnpDocument.ActiveDatabase;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{
					// Open the Block table record Model space for read
					BlockTableRecord acBlkTblRec;

					acBlkTblRec = acTrans.GetObject(acCurDb.CurrentSpaceId,
					OpenMode.ForRead) as BlockTableRecord;

					// Step through each object in Model space
					foreach (ObjectId acObjId in acBlkTblRec)
					{
						try
						{
							string csData;
							// The data returned in csData is not used; only the true result
							// decides whether the object is examined further.
							if (Program.AnpDocument.Database.GetXData(acObjId, "ANALIST_P", csBlockdata, out csData))
							{
								BlockReference acEnt;
								acEnt = acTrans.GetObject(acObjId, OpenMode.ForRead) as BlockReference;
								// Objects that pass the XData test but are not block references
								// are skipped.
								if (acEnt == null)
									continue;

								if (acEnt.Layer == csLayer)
								{
									cObjIdList.Add(acEnt.ObjectId);
								}
								acEnt.Dispose();
							}
						}
						catch (System.Exception ex)
						{
							// A failure on one object is written to the editor and the loop moves
							// on to the next object, so the method still returns true.
							Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " +
								ex.ToString());
						}
					} // for each

				} // using transaction
			} // using docklock


			// True means the scan ran, not that anything was found; false is returned only when
			// the document has been destroyed.
			return true;
		}
		/// <summary>
		/// Builds one AnpLayer entry per layer record. It takes each record's name and looks it up
		/// again through GetLayerFromName, which takes its own document lock and transaction and
		/// copies the colour index and the on, locked and frozen flags. Any exception gives
		/// Status.Error, and lstlay may then hold the entries gathered so far.
		/// </summary>
		public static AnpCommon.Status GetAllLayer(out List<AnpLayer> lstlay)
		{
			lstlay = new List<AnpLayer>();
			Document doc = Program.AnpDocument.ActiveDocument;
			try
			{
				Database db = doc.Database;
				using (DocumentLock acLckDoc = doc.LockDocument())
				{
					using (Transaction tran = db.TransactionManager.StartOpenCloseTransaction())
					{
						// Open the Layer table for read
						LayerTable lyrTbl = tran.GetObject(db.LayerTableId,
																	  OpenMode.ForRead) as LayerTable;
							foreach (ObjectId objid in lyrTbl)
							{
							AnpLayer layAnp;
							LayerTableRecord lyrTblRec = (LayerTableRecord)
								tran.GetObject(objid, OpenMode.ForWrite) as LayerTableRecord;


							// GetLayerFromName leaves layAnp null when it finds no match or the
							// document is gone; such names are left out rather than added as null.
							GetLayerFromName(lyrTblRec.Name, out layAnp);
							if (layAnp != null)
							{
								lstlay.Add(layAnp);
							}
						}
					}
				}

				return AnpCommon.Status.Ok;
			}
			catch (System.Exception exAll)
			{
				return AnpCommon.Status.Error;
			}
		}
		/// <summary>
		/// Same as GetAllLayer, but everything, including each per-name lookup through
		/// GetLayerFromNameTransaction, runs in the shared transaction AnpTransactionMng.m_ta over
		/// m_cCurDB, which must already be active. The lookup compares names exactly, so each
		/// record finds itself.
		/// </summary>
		public static AnpCommon.Status GetAllLayerTransaction(out List<AnpLayer> lstlay)
		{
			lstlay = new List<AnpLayer>();
			try
			{
				// Open the Layer table for read
				LayerTable lyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId,
															  OpenMode.ForRead) as LayerTable;
				foreach (ObjectId objid in lyrTbl)
				{
					AnpLayer layAnp;
					LayerTableRecord lyrTblRec = (LayerTableRecord)
						AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite) as LayerTableRecord;


					GetLayerFromNameTransaction(lyrTblRec.Name, out layAnp);
					if (layAnp != null)
					{
						lstlay.Add(layAnp);
					}
				}

				return AnpCommon.Status.Ok;
			}
			catch (System.Exception exAll)
			{
				return AnpCommon.Status.Error;
			}
		}
		/// <summary>
		/// Returns the record of the drawing's current layer (Database.Clayer), read through
		/// AnpPromptMng.GetEntityById under a document lock.
		/// </summary>
		public static LayerTableRecord GetCurrentLayer()
		{
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database db = Program.AnpDocument.ActiveDatabase;
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				DBObject cLayer;
				AnpPromptMng.GetEntityById(db.Clayer, out cLayer);
				LayerTableRecord cLayerTableRec = cLayer as LayerTableRecord;
				// If the current-layer id does not resolve to a layer record, layer "0" is made
				// current and the lookup is run again.
				if (cLayerTableRec == null)
				{
					SetCurrentLayer("0");
					GetCurrentLayer();
				}
				return cLayerTableRec;
			}
		}
		/// <summary>
		/// Reads Clayer through AnpPromptMng.GetEntityByIdTr without a document lock of its own.
		/// Its fallback makes layer "0" current through the shared-transaction SetCurrentLayerTr.
		/// </summary>
		public static LayerTableRecord GetCurrentLayerTr()
		{
			DBObject cLayer;
			AnpPromptMng.GetEntityByIdTr(Program.AnpDocument.ActiveDatabase.Clayer, out cLayer);
			LayerTableRecord cLayerTableRec = cLayer as LayerTableRecord;
			if (cLayerTableRec == null)
			{
				SetCurrentLayerTr("0");
			}
			return cLayerTableRec;
		}
		/// <summary>
		/// Makes the named layer current. The name is resolved through GetLayerFromName, so the
		/// match ignores case; a null or empty name does nothing.
		/// </summary>
		public static void SetCurrentLayer(string csLayerName)
		{
			if (string.IsNullOrEmpty(csLayerName))
			{
				return;
			}
			try
			{
				Document acDoc = Program.AnpDocument.ActiveDocument;
				Database acCurDb = Program.AnpDocument.ActiveDatabase;
				using (DocumentLock acLckDoc = acDoc.LockDocument())
				{
					AnpLayer cLayer;
					GetLayerFromName(csLayerName, out cLayer);
					// When no layer matches, cLayer is null and this line throws; the catch shows
					// the message in a message box and Clayer keeps its old value.
					acCurDb.Clayer = cLayer.ObjectId;
				}
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Shared-transaction form of SetCurrentLayer. It resolves the name with
		/// GetLayerFromNameTransaction, whose comparison is exact, so here "Wall" does not match a
		/// layer named "WALL".
		/// </summary>
		public static void SetCurrentLayerTr(string csLayerName)
		{
			if (string.IsNullOrEmpty(csLayerName))
			{
				return;
			}
			try
			{
				AnpLayer cLayer;
				GetLayerFromNameTransaction(csLayerName, out cLayer);
				Program.AnpDocument.ActiveDatabase.Clayer = cLayer.ObjectId;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Reports whether the current layer is locked, reading it through GetCurrentLayer under a
		/// document lock.
		/// </summary>
		public static bool IsCurrentLayerLocked()
		{
			Document acDoc = Program.AnpDocument.ActiveDocument;
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				return GetCurrentLayer().IsLocked;
			}
		}
		/// <summary>
		/// Same check read through GetCurrentLayerTr, so it relies on the caller's shared
		/// transaction context and takes no lock.
		/// </summary>
		public static bool IsCurrentLayerLockedOneTr()
		{
			return GetCurrentLayerTr().IsLocked;
		}
		/// <summary>
		/// Looks the layer up through GetLayerFromName, ignoring case; an unknown or empty name
		/// gives false, the same answer as an unlocked layer.
		/// </summary>
		public static bool IsLayerLocked(string csName)
		{
			Document acDoc = Program.AnpDocument.ActiveDocument;
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				AnpLayer cLayer;
				if (GetLayerFromName(csName, out cLayer) == false)
				{
					return false;
				}
				return cLayer.IsLocked;
			}
		}
		/// <summary>
		/// Erases each entity on csLayer, optionally limited to the DXF type names in csEntType,
		/// one id at a time through AnpPromptMng.DeleteEntity. A failed or empty selection leaves
		/// objIdArray empty, so nothing is deleted.
		/// </summary>
		public static void DeleteEntities(string csLayer, string csEntType)
		{
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
			foreach (ObjectId objid in objIdArray)
			{
				AnpPromptMng.DeleteEntity(objid);
			}
		}
		/// <summary>
		/// Shared-transaction form: the ids come from GetEntIdArrayFromLayerTr and each is removed
		/// with AnpPromptMng.DeleteEntityTr.
		/// </summary>
		public static void DeleteEntitiesTr(string csLayer, string csEntType)
		{
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayerTr(csLayer, csEntType, out objIdArray);
			foreach (ObjectId objid in objIdArray)
			{
				AnpPromptMng.DeleteEntityTr(objid);
			}
		}
		/// <summary>
		/// Appends, layer by layer in list order, the ids found for each layer's Name; an id is
		/// added twice if the same layer appears twice in cLayers. Only the Name of each AnpLayer
		/// is used.
		/// </summary>
		public static void GetEntitiesArrayFromLayers(List<AnpLayer> cLayers, string csEntType, out List<ObjectId> cObjectList)
		{
			cObjectList = new List<ObjectId>();
			foreach (AnpLayer layerAnp in cLayers)
			{
				List<ObjectId> objIdList;
				GetEntitiesArrayFromLayer(layerAnp.Name, csEntType, out objIdList);
				cObjectList.AddRange(objIdList);
			}
		}
		/// <summary>
		/// Selects the ids on the layer and keeps those that AnpPromptMng.GetEntityById can open.
		/// It returns true whatever happens, so an empty list is the only sign that nothing was
		/// found.
		/// </summary>
		public static bool GetEntitiesArrayFromLayer(string csLayer, string csEntType, out List<ObjectId> cObjectList)
		{
			cObjectList = new List<ObjectId>();
			DBObject cObj;
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
			for (int nIndex = 0; nIndex < objIdArray.Length; nIndex++)
			{
				if (AnpPromptMng.GetEntityById(objIdArray[nIndex], out cObj))
				{
					cObjectList.Add(cObj.ObjectId);
				}
			}
			return true;
		}
		/// <summary>
		/// Same as the id overload, but it keeps the opened DBObject itself.
		/// </summary>
		public static bool GetEntitiesArrayFromLayer(string csLayer, string csEntType, out List<DBObject> cObjectList)
		{
			cObjectList = new List<DBObject>();
			DBObject cObj;
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
			for (int nIndex = 0; nIndex < objIdArray.Length; nIndex++)
			{
				if (AnpPromptMng.GetEntityById(objIdArray[nIndex], out cObj))
				{
					cObjectList.Add(cObj);
				}
			}
			return true;
		}
		/// <summary>
		/// Shared-transaction variant: the ids come from GetEntIdArrayFromLayerTransaction and each
		/// object is opened through GetEntityByIdOneTr with AnpTransactionMng.m_ta, so the objects
		/// belong to that transaction.
		/// </summary>
		public static bool GetEntitiesArrayFromLayerTransaction(string csLayer, string csEntType, out List<DBObject> cObjectList)
		{
			cObjectList = new List<DBObject>();
			DBObject cObj;
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayerTransaction(csLayer, csEntType, out objIdArray);
			for (int nIndex = 0; nIndex < objIdArray.Length; nIndex++)
			{
				if (AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, objIdArray[nIndex], out cObj))
				{
					cObjectList.Add(cObj);
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the ids of entities on csLayer, optionally limited to csEntType, which may be a
		/// comma-separated list of DXF type names such as "LWPOLYLINE,POLYLINE,3DFACE". A name
		/// containing '*' is treated as a substring pattern over all layers; any other name goes
		/// straight into a SelectAll filter. objIdArray starts empty and stays empty on every false
		/// return.
		/// </summary>
		public static bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			// All asterisks are removed and the rest is matched with Contains. So "WALL*" and
			// "*WALL" both select the layers "WALL", "WALL_A" and "OLDWALL". A bare "*" becomes an
			// empty string, which every name contains, so it selects every layer.
			if (csLayer.Contains("*"))
			{
				List<AnpLayer> cLayers=new List<AnpLayer>();
				csLayer= csLayer.Replace("*", "");
				List<AnpLayer> cLayerList;
				if (GetAllLayer(out cLayerList) != AnpCommon.Status.Ok)
				{
					return false;
				}
				ObjectId cId = ObjectId.Null;
				foreach (AnpLayer layAnp in cLayerList)
				{
					if (layAnp.Name.Contains(csLayer))
					{
						// Only the name is used further on, so the AnpLayer is built with
						// ObjectId.Null instead of the layer's real id.
						cLayers.Add(new AnpLayer(layAnp.Name, cId));
					}
				}
				// The wildcard branch passes csEntType on and selects objects of that type on the
				// matching layers. If no layer matches, cLayers is empty, objIdArray stays empty
				// and the method still returns true.
				GetEntIdArrayFromLayers(cLayers,csEntType, out objIdArray);
				return true;
			}
			// The destroyed-document check comes after the wildcard branch; a wildcard call
			// reaches GetEntIdArrayFromLayers, which makes the same check itself.
			Editor acDocEd = Program.AnpDocument.ActiveEditor;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;

			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				try
				{
					PromptSelectionResult psr = null;

					// With a type, the filter requires both the DXF start code (entity type) and
					// the layer name; without one, only the layer name is filtered. SelectAll
					// requires every code in the filter to match, and a comma-separated value in a
					// code matches any of its items.
					if (!string.IsNullOrEmpty(csEntType))
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.Start,csEntType),
											new TypedValue((int)DxfCode.LayerName,csLayer)});

						psr = acDocEd.SelectAll(filter);
					}
					else
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.LayerName,csLayer)});

						psr = acDocEd.SelectAll(filter);
					}


					// SelectAll yields a null Value when nothing matches, so false here covers
					// both an empty layer and a failed selection.
					SelectionSet acSSet = psr.Value;
					if (acSSet == null)
						return false;

					objIdArray = acSSet.GetObjectIds();
					return true;
				}
				catch (System.Exception exc)
				{
					// Errors are shown twice, in a message box and on the command line, and the
					// method returns false with an empty array.
					MessageBox.Show(exc.ToString());
					acDocEd.WriteMessage("Unexpected Error: " + exc.ToString());
					return false;
				}
			} // using docklock
		}

        /// <summary>
        /// Walks model space of the active drawing and returns the entities whose layer name is in
        /// allowedLayers and whose runtime type is exactly one of allowedTypes; a derived type does
        /// not match its base type. Layer matching follows the comparer of the HashSet passed in.
        /// The transaction is disposed without a commit when the method returns, and the entities
        /// were opened read-only in it.
        /// </summary>
        public static List<DBObject> GetEntitiesByTypeAndLayer(
                                                            HashSet<string> allowedLayers,
                                                            HashSet<Type> allowedTypes)
        {
            var result = new List<DBObject>();

            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                BlockTableRecord ms = (BlockTableRecord)
                    tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                foreach (ObjectId id in ms)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null)
                        continue;

                    if (!allowedLayers.Contains(ent.Layer))
                        continue;

                    if (!allowedTypes.Contains(ent.GetType()))
                        continue;

                    result.Add(ent);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same filter as GetEntitiesByTypeAndLayer, but reads model space of
        /// AnpTransactionMng.m_cCurDB through the shared transaction m_ta, so the returned entities
        /// stay open for as long as that transaction does.
        /// </summary>
        public static List<DBObject> GetEntitiesByTypeAndLayerTr(
                                                            HashSet<string> allowedLayers,
                                                            HashSet<Type> allowedTypes)
		{
			var result = new List<DBObject>();

			BlockTable bt = (BlockTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead);

			BlockTableRecord ms = (BlockTableRecord)
				AnpTransactionMng.m_ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

			foreach (ObjectId id in ms)
			{
				Entity ent = AnpTransactionMng.m_ta.GetObject(id, OpenMode.ForRead) as Entity;
				if (ent == null)
					continue;

				if (!allowedLayers.Contains(ent.Layer))
					continue;

				if (!allowedTypes.Contains(ent.GetType()))
					continue;

				result.Add(ent);
			}

			return result;
		}

		/// <summary>
		/// Shared-transaction counterpart of GetEntIdArrayFromLayer. The wildcard branch reads the
		/// layer list through GetAllLayerTransaction and selects through
		/// GetEntIdArrayFromLayersTransaction. The plain branch runs SelectAll without taking a
		/// document lock.
		/// </summary>
		public static bool GetEntIdArrayFromLayerTr(string csLayer, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			if (csLayer.Contains("*"))
			{
				List<AnpLayer> cLayers = new List<AnpLayer>();
				csLayer = csLayer.Replace("*", "");
				List<AnpLayer> cLayerList;
				if (GetAllLayerTransaction(out cLayerList) != AnpCommon.Status.Ok)
				{
					return false;
				}
				ObjectId cId = ObjectId.Null;
				foreach (AnpLayer layAnp in cLayerList)
				{
					if (layAnp.Name.Contains(csLayer))
					{
						cLayers.Add(new AnpLayer(layAnp.Name, cId));
					}
				}
				GetEntIdArrayFromLayersTransaction(cLayers, "", out objIdArray);
				return true;
			}
			Editor acDocEd = Program.AnpDocument.ActiveEditor;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

				try
				{
					PromptSelectionResult psr = null;

					if (!string.IsNullOrEmpty(csEntType))
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.Start,csEntType),
											new TypedValue((int)DxfCode.LayerName,csLayer)});

						psr = acDocEd.SelectAll(filter);
					}
					else
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.LayerName,csLayer)});

						psr = acDocEd.SelectAll(filter);
					}


					SelectionSet acSSet = psr.Value;
					if (acSSet == null)
						return false;

					objIdArray = acSSet.GetObjectIds();
					return true;
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(exc.ToString());
					acDocEd.WriteMessage("Unexpected Error: " + exc.ToString());
					return false;
				}
		}
		/// <summary>
		/// Same steps as GetEntIdArrayFromLayerTr; GetEntIdArrayFromLayersTransaction comes back
		/// here with the comma-joined list of layer names.
		/// </summary>
		public static bool GetEntIdArrayFromLayerTransaction(string csLayer, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			if (csLayer.Contains("*"))
			{
				List<AnpLayer> cLayers = new List<AnpLayer>();
				csLayer = csLayer.Replace("*", "");
				List<AnpLayer> cLayerList;
				if (GetAllLayerTransaction(out cLayerList) != AnpCommon.Status.Ok)
				{
					return false;
				}
				ObjectId cId = ObjectId.Null;
				foreach (AnpLayer layAnp in cLayerList)
				{
					if (layAnp.Name.Contains(csLayer))
					{
						cLayers.Add(new AnpLayer(layAnp.Name, cId));
					}
				}
				GetEntIdArrayFromLayersTransaction(cLayers, "", out objIdArray);
				return true;
			}
			Editor acDocEd = Program.AnpDocument.ActiveEditor;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			try
			{
				PromptSelectionResult psr = null;

				if (!string.IsNullOrEmpty(csEntType))
				{
					SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.Start,csEntType),
											new TypedValue((int)DxfCode.LayerName,csLayer)});

					psr = acDocEd.SelectAll(filter);
				}
				else
				{
					SelectionFilter filter = new SelectionFilter(new TypedValue[]{
											new TypedValue((int)DxfCode.LayerName,csLayer)});

					psr = acDocEd.SelectAll(filter);
				}


				SelectionSet acSSet = psr.Value;
				if (acSSet == null)
					return false;

				objIdArray = acSSet.GetObjectIds();
				return true;
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.ToString());
				acDocEd.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}
		}
		/// <summary>
		/// Joins the layer names into one comma-separated string and selects on it through
		/// GetEntIdArrayFromLayer, so a single SelectAll covers every layer. An empty list returns
		/// false with an empty array.
		/// </summary>
		public static bool GetEntIdArrayFromLayers(List<AnpLayer> cLayers, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			if (cLayers.Count == 0)
			{
				return false;
			}
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			string csLayer = cLayers[0].Name;
			// For layers A, B and C the loop builds "A,B,C"; the first name is taken before the
			// loop, so no leading comma appears.
			for (int nIndex = 1; nIndex < cLayers.Count; nIndex++)
			{
				csLayer = csLayer + "," + cLayers[nIndex].Name;
			}
			return GetEntIdArrayFromLayer(csLayer, csEntType, out objIdArray);
		}
		/// <summary>
		/// Shared-transaction form: the joined names go to GetEntIdArrayFromLayerTransaction.
		/// </summary>
		public static bool GetEntIdArrayFromLayersTransaction(List<AnpLayer> cLayers, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			if (cLayers.Count == 0)
			{
				return false;
			}
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			string csLayer = cLayers[0].Name;
			for (int nIndex = 1; nIndex < cLayers.Count; nIndex++)
			{
				csLayer = csLayer + "," + cLayers[nIndex].Name;
			}
			return GetEntIdArrayFromLayerTransaction(csLayer, csEntType, out objIdArray);
		}
		/// <summary>
		/// Selects block references whose block name is csBlockName and whose layer is csLayer,
		/// using the DXF block-name code alongside the layer code in one SelectAll filter. False
		/// covers a destroyed document, an empty selection and an exception alike.
		/// </summary>
		public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];

			Editor acDocEd = Program.AnpDocument.ActiveEditor;

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;

			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				try
				{
					SelectionFilter filter = new SelectionFilter(new TypedValue[]{
									new TypedValue((int)DxfCode.BlockName,csBlockName),
									new TypedValue((int)DxfCode.LayerName,csLayer)});

					SelectionSet acSSet = acDocEd.SelectAll(filter).Value;
					if (acSSet == null)
						return false;

					objIdArray = acSSet.GetObjectIds();
					return true;
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(exc.ToString());
					acDocEd.WriteMessage("Unexpected Error: " + exc.ToString());
					return false;
				}
			} // using docklock
		}
		/// <summary>
		/// Counts the ids found by GetBlockIdArrayFromLayer. Every false result from it, including
		/// an empty selection, counts as 0.
		/// </summary>
		public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
		{
			ObjectId[] objIdArray;
			if (GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray))
				return objIdArray.Length;

			return 0;
		}

         /// <summary>
         /// Checks the active drawing's layer table with LayerTable.Has inside its own lock and
         /// transaction; a null or empty name, or a destroyed document, gives false.
         /// </summary>
         public static bool Exist(string csLayer)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{

					try
					{
						// Open the Layer table for read
						LayerTable acLyrTbl;
						acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

						if (acLyrTbl.Has(csLayer) == false)
						{
							return false;
						}
						return true;
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
		}

        /// <summary>
        /// Same check using the database and transaction passed in, so it can run inside a caller's
        /// transaction; unlike Exist, it reports errors only in a message box.
        /// </summary>
        public static bool ExistOneTr(Database cCurDB, Transaction ta, string csLayer)
        {
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			try
			{
				// Open the Layer table for read
				LayerTable acLyrTbl;
				acLyrTbl = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

				if (acLyrTbl.Has(csLayer) == false)
				{
					return false;
				}
				return true;
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.ToString());
				return false;
			}
		}
		/// <summary>
		/// Same check through the shared AnpTransactionMng.m_ta and m_cCurDB, without a document
		/// lock.
		/// </summary>
		public static bool ExistTr(string csLayer)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			try
			{
				// Open the Layer table for read
				LayerTable acLyrTbl;
				acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

				if (acLyrTbl.Has(csLayer) == false)
				{
					return false;
				}
				return true;
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.ToString());
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}

		}

		/// <summary>
		/// Crea il layer se non esiste e ristabilisce alcune carateristiche per farlo visualizzare
		/// </summary>
		/// <param name="csLayer">Nome layer</param>
		/// <param name="bModify">Modifica il layer se esiste</param>
		/// <param name="cLayerColor">colore layer</param>
		public static bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsOff, out ObjectId cLayerId)
		{
			// Returns true with cLayerId set to the found or new layer, or true with ObjectId.Null
			// for a null or empty name. It returns false when the document is missing or a new
			// layer cannot be added. The name is first cleaned by CleanLayerName, so cLayerId can
			// belong to a layer whose name differs from csLayer.
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument == null || Program.AnpDocument.DocumentDestroyed == true)
				return false;
			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}
			string nomeLayer;
			// For example, " Wall:1 " becomes "Wall1", and that is the name looked up and created.
			CleanLayerName(csLayer, out nomeLayer);

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for write
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForWrite) as LayerTable;

					if (acLyrTbl.Has(nomeLayer) == true)
					{
						// Records are visited until one whose Name equals nomeLayer exactly is
						// found; each record is opened for write as it is visited.
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == nomeLayer)
							{
								try
								{
									cLayerId = acLyrTblRec.ObjectId;
									// Without bModify the existing layer is only reported. The
									// method returns before Commit, and since nothing was changed,
									// ending the transaction on dispose loses nothing.
									if (bModify == false)
									{
										return true;
									}
									acLyrTbl.UpgradeOpen();
									// With bModify the layer is made usable: its on/off state is
									// set to bIsOff, then it is unlocked and thawed.
									if (acLyrTblRec.IsOff != bIsOff)
									{
										acLyrTblRec.IsOff = bIsOff;
									}
									if (cLayerColor != null)
									{
										// The colour is replaced only while the layer still has
										// ACI colour 7. A layer whose colour was changed to, say,
										// index 3 keeps it, while a layer at 7 takes cLayerColor.
										if (acLyrTblRec.Color.ColorIndex == 7)
											acLyrTblRec.Color = cLayerColor;
									}
									if (acLyrTblRec.IsLocked)
									{
										acLyrTblRec.IsLocked = false;
									}
									if (acLyrTblRec.IsFrozen)
									{
										acLyrTblRec.IsFrozen = false;
									}
									break;
								}
								catch
								{
									// An exception while changing the record ends the search.
									// Whatever was already set stays and is committed below, and
									// the method still returns true.
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}

					try
					{
						// A new layer gets the cleaned name and the requested on/off state, is
						// unlocked, and takes cLayerColor only when one is given.
						LayerTableRecord acLyrTblRec = new LayerTableRecord();
						acLyrTblRec.Name = nomeLayer;

						acLyrTblRec.IsOff = bIsOff;
						acLyrTblRec.IsLocked = false;
						if (cLayerColor != null)
						{
							acLyrTblRec.Color = cLayerColor;
						}
						acLyrTbl.UpgradeOpen();
						acLyrTbl.Add(acLyrTblRec);
						cLayerId = acLyrTblRec.ObjectId;
						acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						// The failure is shown in a message box, prefixed by the resource text and
						// the cleaned name, written to the editor, and returned as false.
						MessageBox.Show(Properties.AnpCustomResource.msgErrLayerCreate + nomeLayer + ": " + exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
			return true;
		}
		/// <summary>
		/// Crea e raritorna il layer se non esiste e ristabilisce alcune carateristiche per farlo visualizzare
		/// </summary>
		/// <param name="csLayer">Nome layer</param>
		/// <param name="bModify">Modifica il layer se esiste</param>
		public static string CreateEx(string csLayer, bool bModify=false, bool bIsOff=false)
		{
			// Follows the same flow as Create but has no colour parameter. It returns the cleaned
			// layer name on success, and an empty string when the document is missing, csLayer is
			// null or empty, or the new layer cannot be added. The cleaned name is returned even
			// when the layer already existed and bModify is false.
			ObjectId cLayerId = ObjectId.Null;
			if (Program.AnpDocument == null || Program.AnpDocument.DocumentDestroyed == true)
				return "";
			if (string.IsNullOrEmpty(csLayer))
			{
				return "";
			}
			string nomeLayer;
			CleanLayerName(csLayer, out nomeLayer);

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for write
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForWrite) as LayerTable;

					if (acLyrTbl.Has(nomeLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == nomeLayer)
							{
								try
								{
									cLayerId = acLyrTblRec.ObjectId;
									if (bModify == false)
									{
										return nomeLayer;
									}
									acLyrTbl.UpgradeOpen();
									if (acLyrTblRec.IsOff != bIsOff)
									{
										acLyrTblRec.IsOff = bIsOff;
									}
									if (acLyrTblRec.IsLocked)
									{
										acLyrTblRec.IsLocked = false;
									}
									if (acLyrTblRec.IsFrozen)
									{
										acLyrTblRec.IsFrozen = false;
									}
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return nomeLayer;
					}

					try
					{
						LayerTableRecord acLyrTblRec = new LayerTableRecord();
						acLyrTblRec.Name = nomeLayer;

						acLyrTblRec.IsOff = bIsOff;
						acLyrTblRec.IsLocked = false;
						acLyrTbl.UpgradeOpen();
						acLyrTbl.Add(acLyrTblRec);
						cLayerId = acLyrTblRec.ObjectId;
						acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(Properties.AnpCustomResource.msgErrLayerCreate + nomeLayer + ": " + exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return "";
					}
				}
			} // using docklock
			return nomeLayer;
		}

        /// <summary>
        /// Shared-transaction form of Create. It works inside AnpTransactionMng.m_ta over m_cCurDB,
        /// takes no document lock and does not commit, so the caller's commit or abort decides
        /// whether any change is kept. Unlike Create, it checks for an empty name before checking
        /// the document state.
        /// </summary>
        public static bool CreateTransaction(string csLayer, bool bModify, Color cLayerColor, bool bIsOff, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			string nomeLayer;
			CleanLayerName(csLayer, out nomeLayer);

			// Open the Layer table for read
			LayerTable acLyrTbl;
			// The table is opened for read and each record is opened for write as it is visited;
			// the table itself is upgraded only when a new record must be added.
			acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(nomeLayer) == true)
			{
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite);

					if (acLyrTblRec.Name == nomeLayer)
					{
						try
						{
							cLayerId = acLyrTblRec.ObjectId;
							if (bModify == false)
							{
								return true;
							}
							if (acLyrTblRec.IsOff != bIsOff)
							{
								acLyrTblRec.IsOff = bIsOff;
							}
							if (cLayerColor != null)
							{
								if (acLyrTblRec.Color.ColorIndex == 7)
									acLyrTblRec.Color = cLayerColor;
							}
							if (acLyrTblRec.IsLocked)
							{
								acLyrTblRec.IsLocked = false;
							}
							if (acLyrTblRec.IsFrozen)
							{
								acLyrTblRec.IsFrozen = false;
							}
							break;
						}
						catch
						{
							break;
						}
					}
				}
				// True here covers an unmodified match, a modified match and a modification cut
				// short by an exception.
				return true;
			}

			try
			{
				LayerTableRecord acLyrTblRec = new LayerTableRecord();
				acLyrTblRec.Name = nomeLayer;

				acLyrTblRec.IsOff = bIsOff;
				acLyrTblRec.IsLocked = false;
				if (cLayerColor != null)
				{
					acLyrTblRec.Color = cLayerColor;
				}
				acLyrTbl.UpgradeOpen();
				acLyrTbl.Add(acLyrTblRec);
				cLayerId = acLyrTblRec.ObjectId;
				AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acLyrTblRec, true);
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(Properties.AnpCustomResource.msgErrLayerCreate + nomeLayer + ": " + exc.ToString());
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same as CreateTransaction, but with the database and transaction supplied by the caller,
		/// who owns the commit. The destroyed-document check comes before the empty-name check.
		/// </summary>
		public static bool CreateOneTr(Database cCurDB,Transaction ta, string csLayer, bool bModify, Color cLayerColor, bool bIsOff, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}
			string nomeLayer;
			CleanLayerName(csLayer, out nomeLayer);

			// Open the Layer table for read
			LayerTable acLyrTbl;
			acLyrTbl = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(nomeLayer) == true)
			{
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)ta.GetObject(objid, OpenMode.ForWrite);

					if (acLyrTblRec.Name == nomeLayer)
					{
						try
						{
							cLayerId = acLyrTblRec.ObjectId;
							if (bModify == false)
							{
								return true;
							}
							if (acLyrTblRec.IsOff != bIsOff)
							{
								acLyrTblRec.IsOff = bIsOff;
							}
							if (cLayerColor != null)
							{
								if (acLyrTblRec.Color.ColorIndex == 7)
									acLyrTblRec.Color = cLayerColor;
							}
							if (acLyrTblRec.IsLocked)
							{
								acLyrTblRec.IsLocked = false;
							}
							if (acLyrTblRec.IsFrozen)
							{
								acLyrTblRec.IsFrozen = false;
							}
							break;
						}
						catch
						{
							break;
						}
					}
				}
				return true;
			}

			try
			{
				LayerTableRecord acLyrTblRec = new LayerTableRecord();
				acLyrTblRec.Name = nomeLayer;

				acLyrTblRec.IsOff = bIsOff;
				acLyrTblRec.IsLocked = false;
				if (cLayerColor != null)
				{
					acLyrTblRec.Color = cLayerColor;
				}
				acLyrTbl.UpgradeOpen();
				acLyrTbl.Add(acLyrTblRec);
				cLayerId = acLyrTblRec.ObjectId;
				ta.AddNewlyCreatedDBObject(acLyrTblRec, true);
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(Properties.AnpCustomResource.msgErrLayerCreate + nomeLayer + ": " + exc.ToString());
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds a usable layer name by trimming the input, then dropping control characters and
		/// each character in forbiddenChars. Null, blank or fully stripped input gives "Layer"; for
		/// example, " a&lt;b&gt;c " becomes "abc" and "*?" becomes "Layer".
		/// </summary>
		public static string SanitizeLayerName(string layerName)
		{
			if (string.IsNullOrWhiteSpace(layerName))
				return "Layer";

			var sb = new System.Text.StringBuilder(layerName.Length);
			string forbiddenChars = "<>/\\\":;?*|=,";

			string trimmed = layerName.Trim();
			for (int i = 0; i < trimmed.Length; i++)
			{
				char c = trimmed[i];

				// Exclusions: control chars, forbidden chars
				if (char.IsControl(c)) continue;
				if (forbiddenChars.IndexOf(c) >= 0) continue;

				sb.Append(c);
			}

			return sb.Length > 0 ? sb.ToString() : "Layer";
		}

		/// <summary>
		/// After trimming, removes the same characters as SanitizeLayerName plus the backtick. It
		/// keeps control characters and has no fallback, so "*" comes out as an empty string.
		/// csLayerNameIn must not be null; each caller checks for null or empty first.
		/// </summary>
		private static void CleanLayerName(string csLayerNameIn, out string csLayerNameOut)
		{
			csLayerNameOut = string.Empty;
			csLayerNameOut = csLayerNameIn.Trim();
			csLayerNameOut = csLayerNameOut.Replace("<", "");
			csLayerNameOut = csLayerNameOut.Replace(">", "");
			csLayerNameOut = csLayerNameOut.Replace("/", "");
			csLayerNameOut = csLayerNameOut.Replace("\\", "");
			csLayerNameOut = csLayerNameOut.Replace("\"", "");
			csLayerNameOut = csLayerNameOut.Replace("\"", "");
			csLayerNameOut = csLayerNameOut.Replace(":", "");
			csLayerNameOut = csLayerNameOut.Replace(";", "");
			csLayerNameOut = csLayerNameOut.Replace("?", "");
			csLayerNameOut = csLayerNameOut.Replace("*", "");
			csLayerNameOut = csLayerNameOut.Replace("|", "");
			csLayerNameOut = csLayerNameOut.Replace(",", "");
			csLayerNameOut = csLayerNameOut.Replace("=", "");
			csLayerNameOut = csLayerNameOut.Replace("`", "");
		}
		/// <summary>
		/// Sets the locked state of the named layer in its own transaction. Returns true when the
		/// layer table has the name, even if setting the flag threw; returns false when the name is
		/// missing or the document is gone.
		/// </summary>
		public static bool Lock(string csLayer, bool bLock)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			// Start a transaction
			using (DocumentLock acLckDoc = Program.AnpDocument.ActiveDocument.LockDocument())
			{
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									acLyrTblRec.IsLocked = bLock;
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}
		/// <summary>
		/// Freezes or thaws the named layer, with the same return rules as Lock.
		/// </summary>
		public static bool Frozen(string csLayer, bool bIsFrozen)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			using (DocumentLock acLckDoc = Program.AnpDocument.ActiveDocument.LockDocument())
			{
				// Get the current document and database
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									acLyrTblRec.IsFrozen = bIsFrozen;
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}
		/// <summary>
		/// Turns the named layer on or off. Unless bForceVisibility is set, a request to hide the
		/// current layer is refused and returns false without touching the layer. Otherwise true
		/// means the name was found and false that it was not.
		/// </summary>
		public static bool SetVisibility(string csLayer, bool bIsVisible, bool bForceVisibility=false)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			using (DocumentLock acLckDoc =Program.AnpDocument.ActiveDocument.LockDocument())
			{
				// GetCurrentLayer is called only when both flags are false, because && stops at
				// the first false operand.
				if (bForceVisibility==false &&  bIsVisible==false && GetCurrentLayer().Name == csLayer)
				{
					return false;
				}

				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									acLyrTblRec.IsOff = !bIsVisible;
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}

		/// <summary>
		/// Moves one entity onto the layer cLayerId in its own transaction. A null, invalid or
		/// erased layer id returns false before anything is opened; other failures are not caught
		/// here and reach the caller.
		/// </summary>
		public static bool SetLayerToEntity(ObjectId cLayerId, Entity cEntity)
		{
			if (cLayerId.IsNull || cLayerId.IsValid == false || cLayerId.IsErased == true)
			{
				return false;
			}

			using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
			{
				Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction();
				using (acTrans)
				{
					Entity acEnt;
					acEnt = acTrans.GetObject(cEntity.ObjectId, OpenMode.ForWrite) as Entity;
					acEnt.SetLayerId(cLayerId, true);
					acTrans.Commit();
				}
			} // using docklock
			return true;
		}
		/// <summary>
		/// Moves each listed object onto cLayerId in one transaction. The commit comes after the
		/// loop, so any exception aborts every change and returns false. An empty list returns
		/// false at once.
		/// </summary>
		public static bool SetLayerToEntities(List<DBObject> cEntitiesIds, ObjectId cLayerId)
		{
			if (cEntitiesIds.Count == 0)
				return false;

			try
			{
				using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
				{
					Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction();
					using (acTrans)
					{
						foreach (DBObject obj in cEntitiesIds)
						{
							Entity acEnt;
							acEnt = acTrans.GetObject(obj.ObjectId, OpenMode.ForWrite) as Entity;
							acEnt.SetLayerId(cLayerId, true);
						}
						acTrans.Commit();
					}
				} // using docklock
				return true;
			}
			catch (System.Exception exLay)
			{
				return false;
			}
		}
		/// <summary>
		/// Sets the colour of the named layer. A null colour leaves it unchanged, but the call
		/// still returns true when the layer exists; a null or empty name returns true without
		/// doing anything.
		/// </summary>
		public static bool SetColor(string csLayer, Color cLayerColor)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									if (cLayerColor != null)
									{
										acLyrTblRec.Color = cLayerColor;
									}
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}
		/// <summary>
		/// Renames the named layer to newName, which is not checked here. If the assignment throws,
		/// the exception is swallowed and the method still commits and returns true, so the result
		/// only says that the old name was found.
		/// </summary>
		public static bool Rename(string csLayer, string newName)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									acLyrTblRec.Name = newName;
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}
		/// <summary>
		/// Sets four properties of the named layer at once: on/off, colour (only when cLayerColor
		/// is not null), lock and freeze. They are set in that order, so if one throws, the earlier
		/// ones are kept and committed and the method still returns true. A null or empty name
		/// returns true; a missing document, layer or active document returns false.
		/// </summary>
		public static bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor, bool bIsOff)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			if (acDoc == null)
				return false;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								try
								{
									acLyrTblRec.IsOff = bIsOff;
									if (cLayerColor != null)
									{
										acLyrTblRec.Color = cLayerColor;
									}
									acLyrTblRec.IsLocked = bIsLocked;
									acLyrTblRec.IsFrozen = bIsFrozen;
									break;
								}
								catch
								{
									break;
								}
							}
						}
						acTrans.Commit();
						return true;
					}
				}
			} // using docklock
			return false;
		}
		/// <summary>
		/// Shared-transaction form of Modify, with the same order and return rules, but no lock and
		/// no commit.
		/// </summary>
		public static bool ModifyTransaction(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor, bool bIsOff)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return true;
			}
			// Open the Layer table for read
			LayerTable acLyrTbl;
			acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(csLayer) == true)
			{
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite);
					if (acLyrTblRec.Name == csLayer)
					{
						try
						{
							acLyrTblRec.IsOff = bIsOff;
							if (cLayerColor != null)
							{
								acLyrTblRec.Color = cLayerColor;
							}
							acLyrTblRec.IsLocked = bIsLocked;
							acLyrTblRec.IsFrozen = bIsFrozen;
							break;
						}
						catch
						{
							break;
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds or creates a layer under the exact name given, without cleaning it. An existing
		/// layer is unlocked and committed; a new one gets default properties. Returns false when
		/// the document is gone or the add fails.
		/// </summary>
		public static bool Create(string csLayer, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								cLayerId = acLyrTblRec.ObjectId;
								acLyrTblRec.IsLocked = false;
								break;
							}
						}
						acTrans.Commit();
						return true;
					}

					try
					{
						LayerTableRecord acLyrTblRec = new LayerTableRecord();
						acLyrTblRec.Name = csLayer;

						acLyrTblRec.IsLocked = false;
						acLyrTbl.UpgradeOpen();
						acLyrTbl.Add(acLyrTblRec);
						cLayerId = acLyrTblRec.ObjectId;
						acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
			return true;
		}
		/// <summary>
		/// Shared-transaction form of the previous overload: it unlocks an existing layer or adds a
		/// new one inside AnpTransactionMng.m_ta and leaves the commit to the caller.
		/// </summary>
		public static bool CreateTransaction(string csLayer, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Open the Layer table for read
			LayerTable acLyrTbl;
			acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(csLayer) == true)
			{
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite);
					if (acLyrTblRec.Name == csLayer)
					{
						cLayerId = acLyrTblRec.ObjectId;
						acLyrTblRec.IsLocked = false;
						break;
					}
				}
				return true;
			}

			try
			{
				LayerTableRecord acLyrTblRec = new LayerTableRecord();
				acLyrTblRec.Name = csLayer;

				acLyrTblRec.IsLocked = false;
				acLyrTbl.UpgradeOpen();
				acLyrTbl.Add(acLyrTblRec);
				cLayerId = acLyrTblRec.ObjectId;
				AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acLyrTblRec, true);
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.ToString());
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Like Create(string, out ObjectId), but a new layer gets ACI colour nColorIndex; an
		/// existing layer keeps its colour and is only unlocked.
		/// </summary>
		public static bool Create(string csLayer, short nColorIndex, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == true)
					{
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayer)
							{
								cLayerId = acLyrTblRec.ObjectId;
								acLyrTblRec.IsLocked = false;
								break;
							}
						}
						acTrans.Commit();
						return true;
					}

					try
					{
						LayerTableRecord acLyrTblRec = new LayerTableRecord();
						acLyrTblRec.Name = csLayer;

						acLyrTblRec.IsLocked = false;
						acLyrTblRec.Color = Color.FromColorIndex(ColorMethod.ByAci, nColorIndex);
						acLyrTbl.UpgradeOpen();
						acLyrTbl.Add(acLyrTblRec);
						cLayerId = acLyrTblRec.ObjectId;
						acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock

			return true;
		}

		/// <summary>
		/// Shared-transaction form of Create(string, short, out ObjectId); the new layer's colour
		/// is built from nColorIndex, and nothing is committed here.
		/// </summary>
		public static bool CreateTransaction(string csLayer, short nColorIndex, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Open the Layer table for read
			LayerTable acLyrTbl;
			acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(csLayer) == true)
			{
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite);
					if (acLyrTblRec.Name == csLayer)
					{
						cLayerId = acLyrTblRec.ObjectId;
						acLyrTblRec.IsLocked = false;
						break;
					}
				}
				return true;
			}

			try
			{
				LayerTableRecord acLyrTblRec = new LayerTableRecord();
				acLyrTblRec.Name = csLayer;

				acLyrTblRec.IsLocked = false;
				acLyrTblRec.Color = Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex);
				acLyrTbl.UpgradeOpen();
				acLyrTbl.Add(acLyrTblRec);
				cLayerId = acLyrTblRec.ObjectId;
				AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(acLyrTblRec, true);
			}
			catch (System.Exception exc)
			{
				MessageBox.Show(exc.ToString());
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Erases every entity on csLayer. The layer is first turned on, unlocked and thawed
		/// through Modify, since entities on a locked layer cannot be opened for write. The
		/// entities are then found with GetEntIdArrayFromLayer and deleted through
		/// AnpPromptMng.DeleteEntity in transactions of up to dimBlock deletions each, with
		/// optional progress reports. Returns true whenever the document is present and the name is
		/// not empty.
		/// </summary>
		public static bool Clear(string csLayer, bool bShowProgressbar= true)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			Modify(csLayer, false, false, null, false);
			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;
				// The transaction is managed by hand instead of with using, because it is
				// committed and replaced during the loop.
				Transaction ta = TMPacCurDB.TransactionManager.StartTransaction();
				
				ObjectId[] objIdArray;
				GetEntIdArrayFromLayer(csLayer, "", out objIdArray);
				int nLen = objIdArray.Length;
				// With 32000 ids, commits happen after the 15000th and 30000th deletion, each
				// preceded by a progress update when enabled, and the last 2000 are committed
				// after the loop.
				const int dimBlock = 15000;
				if(bShowProgressbar)
					Program.ProgressBarChanged(Properties.AnpCustomResource.msgDelEntitiesInProgr, true, nLen);
				int nNum = 0;
				foreach (ObjectId objid in objIdArray)
				{
					AnpPromptMng.DeleteEntity(objid, ta);
					if (++nNum % dimBlock == 0)
					{
						if (bShowProgressbar)
							Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDelEntitiesInProgr + " (" + nNum.ToString() + " " + Properties.AnpCustomResource.m_msgOf + " " + nLen.ToString() + ")", false, nNum);
						ta.Commit();
						ta.Dispose();
						ta = acDoc.Database.TransactionManager.StartTransaction();
					}
				}
				ta.Commit();
				ta.Dispose();

			} // using docklock
			return true;
		}
		/// <summary>
		/// Inside the shared transaction, erases each model-space entity whose LayerId is the named
		/// layer's id. Ids are collected in a first pass over model space and erased in a second.
		/// Errors are written to the command line and return false; erasures made before the error
		/// stay pending in the shared transaction for the caller to commit or abort.
		/// </summary>
		public static bool ClearExTr(string nomeLayer)
		{
			try
			{
				// Open the Layer table for read
				LayerTable lyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId,
															  OpenMode.ForRead) as LayerTable;
				if (!lyrTbl.Has(nomeLayer))
				{
					AnpPromptMng.WriteMessage("\nthe layer '" + nomeLayer + "' doesn't exist.");
					return false;
				}
				ObjectId idLay = lyrTbl[nomeLayer];

				// Open the Block table record
				BlockTable btable =AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId,
															OpenMode.ForRead) as BlockTable;
				BlockTableRecord msRecord = AnpTransactionMng.m_ta.GetObject(btable[BlockTableRecord.ModelSpace],OpenMode.ForWrite) as BlockTableRecord;

				List<ObjectId> lstObj=new List<ObjectId>();
				foreach (ObjectId oID in msRecord)
				{
					Entity ent=AnpTransactionMng.m_ta.GetObject(oID, OpenMode.ForRead) as Entity;
					if(ent != null && ent.LayerId==idLay)
					{
						lstObj.Add(oID);
					}
				}
				foreach (ObjectId oID in lstObj)
				{
					Entity ent=AnpTransactionMng.m_ta.GetObject(oID, OpenMode.ForWrite) as Entity;
					ent.Erase();
				}

			}
			catch(System.Exception ex)
			{
				AnpPromptMng.WriteMessage(ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shared-transaction form of Clear. The layer is made usable through ModifyTransaction,
		/// each entity found by GetEntIdArrayFromLayerTransaction is deleted with
		/// DeleteEntityOneTr, and progress is reported every dimBlock deletions. Nothing is
		/// committed here, so all deletions stay in AnpTransactionMng.m_ta.
		/// </summary>
		public static bool ClearTr(string csLayer, bool bShowProgressbar = true) 
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			ModifyTransaction(csLayer, false, false, null, false);

			ObjectId[] objIdArray;
			GetEntIdArrayFromLayerTransaction(csLayer, "", out objIdArray);
			int nLen = objIdArray.Length;
			const int dimBlock = 15000;
			if (bShowProgressbar)
				Program.ProgressBarChanged(Properties.AnpCustomResource.msgDelEntitiesInProgr, true, nLen);
			int nNum = 0;
			foreach (ObjectId objid in objIdArray)
			{
				AnpPromptMng.DeleteEntityOneTr(AnpTransactionMng.m_ta,objid);
				if (++nNum % dimBlock == 0)
				{
					if (bShowProgressbar)
						Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDelEntitiesInProgr + " (" + nNum.ToString() + " " + Properties.AnpCustomResource.m_msgOf + " " + nLen.ToString() + ")", false, nNum);
				}
			}

			return true;
		}
		/// <summary>
		/// Erases the entities on csLayer in the current space, except the one with id cIdEsclude.
		/// Returns false for an empty name, a destroyed document, a name the layer table does not
		/// have, or an exception. Unlike Clear(string, bool), it does not unlock or thaw the layer
		/// first.
		/// </summary>
		public static bool Clear(string csLayer, ObjectId cIdEsclude)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				// Both csLayer and each entity's layer name are upper-cased before comparing, so
				// an entity on "Wall" matches csLayer "wall".
				csLayer = csLayer.ToUpper();
				// Get the current document and database
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDB.TransactionManager.StartTransaction())
				{
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
					if (acLyrTbl.Has(csLayer) == false)
					{
						return false;
					}
					try
					{
						// Open the Block table record Model space for write
						BlockTableRecord acBlkTblRec;
						acBlkTblRec = acTrans.GetObject(TMPacCurDB.CurrentSpaceId,
							OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId acObjId in acBlkTblRec)
						{
							// An ObjectId.Null exclusion matches no entity in the space, so every
							// entity on the layer is then erased.
							if (acObjId == cIdEsclude)
							{
								continue;
							}
							Entity acEnt;
							acEnt = acTrans.GetObject(acObjId, OpenMode.ForRead) as Entity;
							if (acEnt.Layer.ToUpper() == csLayer)
							{
								acEnt.UpgradeOpen();
								acEnt.Erase();
								acEnt.Dispose();
							}
						}
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
			return true;
		}

		/// <summary>
		/// Same as the single-exclusion overload, but any id in cIdEscludeList is spared. Each
		/// entity's id is searched linearly in the list, so the cost grows with entities times
		/// exclusions. Every list element must be an ObjectId, or the cast in the inner foreach
		/// throws and the method returns false.
		/// </summary>
		public static bool Clear(string csLayer, System.Collections.ArrayList cIdEscludeList)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;
			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				csLayer = csLayer.ToUpper();
				// Get the current document and database
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDB.TransactionManager.StartTransaction())
				{
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
					if (acLyrTbl.Has(csLayer) == false)
					{
						return false;
					}
					try
					{
						// Open the Block table record Model space for write
						BlockTableRecord acBlkTblRec;
						acBlkTblRec = acTrans.GetObject(TMPacCurDB.CurrentSpaceId,
							OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId acObjId in acBlkTblRec)
						{
							bool bExcluded = false;
							foreach (ObjectId cId in cIdEscludeList)
							{
								if (acObjId == cId)
								{
									bExcluded = true;
									break;
								}
							}
							if (bExcluded)
							{
								continue;
							}
							Entity acEnt;
							acEnt = acTrans.GetObject(acObjId, OpenMode.ForRead) as Entity;
							if (acEnt.Layer.ToUpper() == csLayer)
							{
								acEnt.UpgradeOpen();
								acEnt.Erase();
								acEnt.Dispose();
							}
						}
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
			return true;
		}

		/// <summary>
		/// Erases the current-space entities on csLayer whose runtime type is exactly cObjectType,
		/// with the same upper-case layer comparison and return rules as the exclusion overloads;
		/// an instance of a subclass of cObjectType is not erased.
		/// </summary>
		public static bool Clear(string csLayer, System.Type cObjectType)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				csLayer = csLayer.ToUpper();
				// Get the current document and database
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDB.TransactionManager.StartTransaction())
				{
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
					if (acLyrTbl.Has(csLayer) == false)
					{
						return false;
					}

					try
					{
						// Open the Block table record Model space for write
						BlockTableRecord acBlkTblRec;
						acBlkTblRec = acTrans.GetObject(TMPacCurDB.CurrentSpaceId,
							OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId acObjId in acBlkTblRec)
						{
							Entity ent;
							ent = acTrans.GetObject(acObjId, OpenMode.ForRead) as Entity;
							if (ent.GetType() != cObjectType)
								continue;
							if (ent.Layer.ToUpper() == csLayer)
							{
								ent.UpgradeOpen();
								ent.Erase();
							}
						}
						acTrans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
			return true;
		}

		/// <summary>
		/// Erases the entities of DXF type csEntType on csLayer that SelectAll finds, except
		/// objIdEsclude. After selection, each entity's Layer is compared again, exactly and
		/// case-sensitively, with csLayer before it is erased. Returns false when nothing is
		/// selected or on an exception, and true after the commit.
		/// </summary>
		public static bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = Program.AnpDocument.ActiveDatabase;

			Editor acDocEd = Program.AnpDocument.ActiveEditor;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{
					try
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
									new TypedValue((int)DxfCode.Start,csEntType),
									new TypedValue((int)DxfCode.LayerName,csLayer)});

						SelectionSet acSSet = acDocEd.SelectAll(filter).Value;
						if (acSSet == null)
						{
							acTrans.Dispose();
							return false;
						}
						foreach (ObjectId objid in acSSet.GetObjectIds())
						{
							if (objid == objIdEsclude)
							{
								continue;
							}
							Entity acEnt;
							acEnt = acTrans.GetObject(objid, OpenMode.ForRead) as Entity;
							if (acEnt.Layer == csLayer)
							{
								acEnt.UpgradeOpen();
								acEnt.Erase();
								acEnt.Dispose();
							}
						}
						acTrans.Commit();
						return true;
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
		}

		/// <summary>
		/// List-exclusion form of the previous overload; each element of objIdEscludeList is
		/// compared one by one with each selected id.
		/// </summary>
		public static bool Clear(string csLayer, string csEntType, System.Collections.ArrayList objIdEscludeList)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = Program.AnpDocument.ActiveDatabase;

			Editor acDocEd = Program.AnpDocument.ActiveEditor;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{
					try
					{
						SelectionFilter filter = new SelectionFilter(new TypedValue[]{
									new TypedValue((int)DxfCode.Start,csEntType),
									new TypedValue((int)DxfCode.LayerName,csLayer)});

						SelectionSet acSSet = acDocEd.SelectAll(filter).Value;
						if (acSSet == null)
							return false;

						foreach (ObjectId objid in acSSet.GetObjectIds())
						{
							bool bExcluded = false;
							foreach (ObjectId oID in objIdEscludeList)
							{
								if (objid == oID)
								{
									bExcluded = true;
									break;
								}
							}
							if (bExcluded)
							{
								continue;
							}
							Entity acEnt;
							acEnt = acTrans.GetObject(objid, OpenMode.ForRead) as Entity;
							if (acEnt.Layer == csLayer)
							{
								acEnt.UpgradeOpen();
								acEnt.Erase();
								acEnt.Dispose();
							}
						}
						acTrans.Commit();
						return true;
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			} // using docklock
		}

		/// <summary>
		/// Returns the id of the layer whose Name equals csLayer exactly. Has is checked first; if
		/// it finds the name but no record's Name equals csLayer character for character, the
		/// method still returns false with cId Null.
		/// </summary>
		public static bool GetLayerObjectId(string csLayer, out ObjectId cId)
		{
			cId = ObjectId.Null;
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					if (acLyrTbl.Has(csLayer) == false)
					{
						acTrans.Commit();
						return false;
					}

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (csLayer == acLyrTblRec.Name)
						{
							acTrans.Commit();
							cId = acLyrTblRec.ObjectId;
							return true;
						}
					}
					acTrans.Commit();
					return false;
				}
			} // using docklock
		}


		/// <summary>
		/// Shared-transaction form of GetLayerObjectId; it takes no lock and opens the records in
		/// AnpTransactionMng.m_ta.
		/// </summary>
		public static bool GetLayerObjectIdTransaction(string csLayer, out ObjectId cId)
		{
			cId = ObjectId.Null;
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}

			Transaction acTrans = AnpTransactionMng.m_ta;

			// Open the Layer table for read
			LayerTable acLyrTbl;
			acLyrTbl = acTrans.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

			if (acLyrTbl.Has(csLayer) == false)
			{
				return false;
			}

			foreach (ObjectId objid in acLyrTbl)
			{
				LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
				if (csLayer == acLyrTblRec.Name)
				{
					cId = acLyrTblRec.ObjectId;
					return true;
				}
			}
			return false;

		}

		/// <summary>
		/// Deletes the named layer if Purge reports it as removable. Returns false when the
		/// document is gone, the name is empty or missing, Purge keeps the layer, or an exception
		/// occurs; the exception's message is written to the editor.
		/// </summary>
		public static bool DeleteLayer(string csLayer)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			try
			{
				// Get the current document and database
				// Start a transaction
				using (DocumentLock acLckDoc = Program.AnpDocument.ActiveDocument.LockDocument())
				{
					Autodesk.AutoCAD.DatabaseServices.Database cCurDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
					using (Transaction ta = cCurDB.TransactionManager.StartTransaction())
					{
						LayerTable acLyrTbl;
						acLyrTbl = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForWrite) as LayerTable;
						if (acLyrTbl.Has(csLayer) == false)
						{
							return false;
						}
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)ta.GetObject(objid, OpenMode.ForWrite);
							if (csLayer == acLyrTblRec.Name)
							{
								// AutoCAD refuses to erase some layers, such as layer "0" or the
								// current layer; the exception ends up in the catch below and is
								// reported as false. A layer still in use is kept (Purge leaves it out).
								ObjectIdCollection ids = new ObjectIdCollection();
								ids.Add(objid);
								cCurDB.Purge(ids);
								if (ids.Count == 0) return false;
								acLyrTblRec.Erase();
								ta.Commit();
								return true;
							}
						}
						ta.Commit();
						return false;
					}
				}
			}
			catch (System.Exception e)
			{
				AnpPromptMng.EditorWriteMessage(e.Message);
				return false;
			}
		}   // Delete Layers

		/// <summary>
		/// Shared-transaction form of DeleteLayer. The erase is left pending in
		/// AnpTransactionMng.m_ta, so it takes effect only when the caller commits.
		/// </summary>
		public static bool DeleteLayerTr(string csLayer)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			try
			{
				LayerTable acLyrTbl;
				acLyrTbl = (LayerTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForWrite);
				if (acLyrTbl.Has(csLayer) == false)
				{
					return false;
				}
				foreach (ObjectId objid in acLyrTbl)
				{
					LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForWrite);
					if (csLayer == acLyrTblRec.Name)
					{
						ObjectIdCollection ids = new ObjectIdCollection();
						ids.Add(objid);
						AnpTransactionMng.m_cCurDB.Purge(ids);
						if (ids.Count == 0) return false;
						acLyrTblRec.Erase();
						return true;
					}
				}
				return false;
			}
			catch (System.Exception e)
			{
				AnpPromptMng.EditorWriteMessage(e.Message);
				return false;
			}
		}   // Delete Layers

		/// <summary>
		/// Fills an AnpLayer with the name, colour index and on, locked and frozen flags of the
		/// record that cLayerId points to. cLayer is not null on return: on failure it still holds
		/// the AnpLayer built from the id, with only what that constructor set.
		/// </summary>
		public static bool GetLayerFromObjectId(ObjectId cLayerId, out AnpLayer cLayer)
		{
			cLayer = new AnpLayer(cLayerId);

			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			// An invalid or erased id gives false before any object is opened.
			if (cLayerId.IsValid == false || cLayerId.IsErased == true)
			{
				return false;
			}

			Document acDoc = Program.AnpDocument.ActiveDocument;
			bool bEnd = false;
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				DBObject dbo;
				AnpPromptMng.GetEntityById(cLayerId, out dbo);
				LayerTableRecord cLayerTableRec = dbo as LayerTableRecord;
				if (dbo != null && cLayerTableRec != null)
				{
					cLayer.Name = cLayerTableRec.Name;
					cLayer.ColorIndex = cLayerTableRec.Color.ColorIndex;
					cLayer.IsOff = cLayerTableRec.IsOff;
					cLayer.IsLocked = cLayerTableRec.IsLocked;
					cLayer.IsFrozen = cLayerTableRec.IsFrozen;
					bEnd = true;
				}
			}
			return bEnd;
		}

		/// <summary>
		/// Copies the same fields through GetEntityByIdOneTr in the shared transaction. It skips
		/// the destroyed-document check and takes no lock.
		/// </summary>
		public static bool GetLayerFromObjectIdTransaction(ObjectId cLayerId, out AnpLayer cLayer)
		{
			cLayer = new AnpLayer(cLayerId);

			if (cLayerId.IsValid == false || cLayerId.IsErased == true)
			{
				return false;
			}

			DBObject dbo;
			AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, cLayerId, out dbo);
			LayerTableRecord cLayerTableRec = dbo as LayerTableRecord;
			if (dbo != null && cLayerTableRec != null)
			{
				cLayer.Name = cLayerTableRec.Name;
				cLayer.ColorIndex = cLayerTableRec.Color.ColorIndex;
				cLayer.IsOff = cLayerTableRec.IsOff;
				cLayer.IsLocked = cLayerTableRec.IsLocked;
				cLayer.IsFrozen = cLayerTableRec.IsFrozen;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Legge tutti i Layer del documento con le loro caratteristiche principali.
		/// </summary>
		/// <param name="cLayersList">Array di layer</param>
		/// <returns>False se si è verificato un errore</returns>
		public static bool GetAllLayers(out List<AnpLayer> cLayersList)
		{
			// Reads each layer in one read-only transaction, copying the name, id, colour index
			// and on, locked and frozen flags, and sorts the list by name. Any exception is
			// written to the command line and returns false with whatever was read so far,
			// unsorted.
			cLayersList = new List<AnpLayer>();
			try
			{
				if (Program.AnpDocument.DocumentDestroyed == true)
					return false;

				// Get the current document and database
				Document acDoc = Program.AnpDocument.ActiveDocument;
				using (DocumentLock acLckDoc = acDoc.LockDocument())
				{
					Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
					Database TMPacCurDb = TMPacDoc.Database;

					// Start a transaction
					using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
					{

						// Open the Layer table for read
						LayerTable acLyrTbl;
						acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId,
																	  OpenMode.ForRead) as LayerTable;
						foreach (ObjectId objid in acLyrTbl)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid,
																		  OpenMode.ForRead);
							AnpLayer acAnpLay = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
							acAnpLay.ColorIndex = acLyrTblRec.Color.ColorIndex;
							acAnpLay.IsOff = acLyrTblRec.IsOff;
							acAnpLay.IsLocked = acLyrTblRec.IsLocked;
							acAnpLay.IsFrozen = acLyrTblRec.IsFrozen;
							cLayersList.Add(acAnpLay);
						}
						// Names are ordered with string.CompareTo, which is culture-aware and
						// compares character by character rather than by number, so "Layer10"
						// sorts before "Layer2".
						cLayersList.Sort(
							delegate (AnpLayer x, AnpLayer y)
							{
								return x.Name.CompareTo(y.Name);
							}
						);
					}
				}
				return true;
			}
			catch (System.Exception exAll)
			{
				AnpPromptMng.WriteMessage(exAll.Message);
				return false;
			}
		}
		/// <summary>
		/// Collects the layers whose names start with csLayerName, using String.StartsWith(string),
		/// which is culture-sensitive and case-sensitive: "WALL" matches "WALL_A" but not "Wall_A".
		/// Any early exit leaves the list empty.
		/// </summary>
		public static void GetLayersFromName(string csLayerName, out List<AnpLayer> cLayersOut)
		{
			cLayersOut = new List<AnpLayer>();
			if (Program.AnpDocument.DocumentDestroyed == true)
				return;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (acLyrTblRec.Name.StartsWith(csLayerName) == true)
						{
							AnpLayer acAnpLay = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
							acAnpLay.ColorIndex = acLyrTblRec.Color.ColorIndex;
							acAnpLay.IsOff = acLyrTblRec.IsOff;
							acAnpLay.IsLocked = acLyrTblRec.IsLocked;
							acAnpLay.IsFrozen = acLyrTblRec.IsFrozen;
							cLayersOut.Add(acAnpLay);
						}
					}
					acTrans.Commit();
					return;
				}
			} // using docklock
		}
		/// <summary>
		/// Collects layers the same way but with String.Contains, which is ordinal and
		/// case-sensitive, so "ALL" matches "WALL" and "ALLEY" but not "wall". Returns false only
		/// for a destroyed document or an empty name.
		/// </summary>
		public static bool GetLayersFromSubName(string csLayerName, out List<AnpLayer> cLayersOut)
		{
			cLayersOut = new List<AnpLayer>();
			if(Program.AnpDocument.DocumentDestroyed==true)
				return false;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (acLyrTblRec.Name.Contains(csLayerName) == true)
						{
							AnpLayer acAnpLay = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
							acAnpLay.ColorIndex = acLyrTblRec.Color.ColorIndex;
							acAnpLay.IsOff = acLyrTblRec.IsOff;
							acAnpLay.IsLocked = acLyrTblRec.IsLocked;
							acAnpLay.IsFrozen = acLyrTblRec.IsFrozen;
							cLayersOut.Add(acAnpLay);
						}
					}
					acTrans.Commit();
					return true;
				}
			} // using docklock
		}

		/// <summary>
		/// Looks a layer up by name, ignoring case. Both names are lower-cased before comparing, so
		/// "wall" finds "WALL", and the first matching record in table order is returned. cLayerOut
		/// is null whenever the result is false.
		/// </summary>
		public static bool GetLayerFromName(string csLayerName, out AnpLayer cLayerOut)
		{
			cLayerOut = null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}

			using (DocumentLock acLckDoc = Program.AnpDocument.ActiveDocument.LockDocument())
			{
				// Get the current document and database
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDB.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (acLyrTblRec.Name.ToLower() == csLayerName.ToLower())
						{
							cLayerOut = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
							cLayerOut.ColorIndex = acLyrTblRec.Color.ColorIndex;
							cLayerOut.IsOff = acLyrTblRec.IsOff;
							cLayerOut.IsLocked = acLyrTblRec.IsLocked;
							cLayerOut.IsFrozen = acLyrTblRec.IsFrozen;
							acTrans.Commit();
							return true;
						}
					}
					acTrans.Commit();
					return false;
				}
			} // using docklock
		}

		/// <summary>
		/// Exact, case-sensitive lookup using the caller's database and transaction; nothing is
		/// committed here.
		/// </summary>
		public static bool GetLayerFromNameOneTr(Database cCurDB,Transaction ta, string csLayerName, out AnpLayer cLayerOut)
		{
			cLayerOut = null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}

			LayerTable acLyrTbl;
			acLyrTbl = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
			foreach (ObjectId objid in acLyrTbl)
			{
				LayerTableRecord acLyrTblRec = (LayerTableRecord)ta.GetObject(objid, OpenMode.ForRead);
				if (acLyrTblRec.Name == csLayerName)
				{
					cLayerOut = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
					cLayerOut.ColorIndex = acLyrTblRec.Color.ColorIndex;
					cLayerOut.IsOff = acLyrTblRec.IsOff;
					cLayerOut.IsLocked = acLyrTblRec.IsLocked;
					cLayerOut.IsFrozen = acLyrTblRec.IsFrozen;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Exact, case-sensitive lookup in the shared AnpTransactionMng.m_ta, used by the Tr and
		/// Transaction forms such as SetCurrentLayerTr and GetAllLayerTransaction.
		/// </summary>
		public static bool GetLayerFromNameTransaction(string csLayerName, out AnpLayer cLayerOut)
		{
			cLayerOut = null;
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}

			LayerTable acLyrTbl;
			acLyrTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
			foreach (ObjectId objid in acLyrTbl)
			{
				LayerTableRecord acLyrTblRec = (LayerTableRecord)AnpTransactionMng.m_ta.GetObject(objid, OpenMode.ForRead);
				if (acLyrTblRec.Name == csLayerName)
				{
					cLayerOut = new AnpLayer(acLyrTblRec.Name, acLyrTblRec.ObjectId);
					cLayerOut.ColorIndex = acLyrTblRec.Color.ColorIndex;
					cLayerOut.IsOff = acLyrTblRec.IsOff;
					cLayerOut.IsLocked = acLyrTblRec.IsLocked;
					cLayerOut.IsFrozen = acLyrTblRec.IsFrozen;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Scans the layer table for a record whose Name equals csLayerName exactly, in its own
		/// locked transaction, instead of calling LayerTable.Has as Exist does.
		/// </summary>
		public static bool HasLayer(string csLayerName)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (acLyrTblRec.Name == csLayerName)
						{
							acTrans.Commit();
							return true;
						}
					}
					acTrans.Commit();
					return false;
				}
			} // using docklock
		}

		/// <summary>
		/// Unlocks the named layer, matched exactly; if it is the current layer, it returns false
		/// without changing anything.
		/// </summary>
		public bool SetLayerUnLocked(string csLayerName)
		{
			if (Program.AnpDocument.DocumentDestroyed == true)
				return false;

			if (GetCurrentLayer().Name == csLayerName)
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDB = TMPacDoc.Database;

				// Start a transaction
				using (Transaction acTrans = TMPacCurDB.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
						if (acLyrTblRec.Name == csLayerName)
						{
							acLyrTblRec.IsLocked = false;
							acTrans.Commit();
							return true;
						}
					}
					acTrans.Commit();
					return false;
				}
			} // using docklock
		}
		/// <summary>
		/// Returns the colour of the layer whose name matches exactly. For an empty or unknown name
		/// it returns the colour built with ColorMethod.ByLayer and index 0.
		/// </summary>
		public static Color GetColor(string csLayerName)
		{
			if (string.IsNullOrEmpty(csLayerName))
			{
				return Color.FromColorIndex(ColorMethod.ByLayer, 0);
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;

				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl;
					acLyrTbl = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForRead);
						if (acLyrTblRec.Name == csLayerName)
						{
							Color cColor = acLyrTblRec.Color;
							acTrans.Commit();
							return cColor;
						}
					}
					acTrans.Commit();
					return Color.FromColorIndex(ColorMethod.ByLayer, 0);
				}
			} // using docklock
		}
		/// <summary>
		/// Returns the ids of all layers in the name order produced by GetAllLayers; a false result
		/// from GetAllLayers leaves the array empty.
		/// </summary>
		public bool GetLayersId(out ObjectId[] cLayersArray)
		{
			cLayersArray = new ObjectId[0];
			List<AnpLayer> layAnpList;
			if (!GetAllLayers(out layAnpList))
			{
				return false;
			}
			cLayersArray = new ObjectId[layAnpList.Count];
			for (int nIndex = 0; nIndex < layAnpList.Count; nIndex++)
			{
				cLayersArray[nIndex] = layAnpList[nIndex].ObjectId;
			}
			return true;
		}

		/// <summary>
		/// Makes a layer name that does not exist yet: csPrefix plus csName in upper case, or, if
		/// that is taken, the same with "(n)" appended for the smallest free n counting from 1. For
		/// prefix "P_" and name "wall", with P_WALL and P_WALL(1) present, the result is
		/// "P_WALL(2)". Each probe goes through Exist, with one lock and transaction per try.
		/// </summary>
		public static string GetNewLayerName(string csPrefix, string csName)
		{
			string csNewName = "";
			string csLayer = "";
			csLayer = csPrefix + csName.ToUpper();
			int nProg = 0;
			if (Exist(csLayer) == true)
			{
				do
				{
					nProg = nProg + 1;
					csNewName = csLayer + "(" + nProg.ToString() + ")";
				}
				while (Exist(csNewName));

				csLayer = csNewName;
			}
			return csLayer;
		}
		/// <summary>
		/// Lets the user select entities of csType with the prompt csPrompt and returns their
		/// distinct layer names in the order first seen. The lookups run inside the shared
		/// transaction, which is started here before the loop and stopped after it; nothing is
		/// started when the selection is empty.
		/// </summary>
		public static void GetLayersByEntities(string csType, string csPrompt, out List<string> csLayers)
		{
			csLayers = new List<string>();

			ObjectId[] objIdAr;
			AnpPromptMng.SelectEntities(csType,csPrompt, out objIdAr);
			if (objIdAr == null || objIdAr.Length == 0)
				return;
			AnpTransactionMng.StartTransaction();
			foreach (ObjectId objId in objIdAr)
			{
				DBObject obj;
				if (AnpPromptMng.GetEntityByIdTr(objId, out obj))
				{
					Entity ent = obj as Entity;
					// List.Contains keeps each name once; the check is linear, so its cost grows
					// with the number of distinct layers.
					if (csLayers.Contains(ent.Layer) == false)
					{
						csLayers.Add(ent.Layer);
					}
				}
			}
			AnpTransactionMng.StopTransaction();
		}
		/// <summary>
		/// Asks the user for one entity; a positive code from SelectEntity is taken as no selection
		/// and returns false with an empty name.
		/// </summary>
		public static bool GetLayersByEntity(string csType, string csPrompt, out string csLayer)
		{
			csLayer = "";
			Entity ent;
			if (AnpPromptMng.SelectEntity(out ent, csType, csPrompt, "") > 0)
				return false;

			csLayer = ent.Layer;
			return true;
		}
		/// <summary>
		/// Same prompt without a result flag; csLayer stays empty when SelectEntity returns a
		/// positive code.
		/// </summary>
		public static void GetLayerByEntity(string csType, string csPrompt, out string csLayer)
		{
			csLayer = "";
			Entity ent;
			if (AnpPromptMng.SelectEntity(out ent, csType, csPrompt, "") > 0)
				return;
			csLayer = ent.Layer;
		}
		/// <summary>
		/// Returns the layer name of the object with id cObjId, opened through
		/// AnpPromptMng.GetEntityById; false leaves csLayer empty.
		/// </summary>
		public static bool GetLayerByEntity(ObjectId cObjId, out string csLayer)
		{
			csLayer = "";
			DBObject obj;
			if (!AnpPromptMng.GetEntityById(cObjId, out obj))
				return false;
			Entity ent = obj as Entity;
			csLayer = ent.Layer;
			return true;
		}
		/// <summary>
		/// Same lookup through GetEntityByIdTr, for use inside the shared transaction.
		/// </summary>
		public static bool GetLayerByEntityTr(ObjectId cObjId, out string csLayer)
		{
			csLayer = "";
			DBObject obj;
			if (!AnpPromptMng.GetEntityByIdTr(cObjId, out obj))
				return false;
			Entity ent = obj as Entity;
			csLayer = ent.Layer;
			return true;
		}
		/// <summary>
		/// Returns the layer names of the given objects in input order, with duplicates kept. The
		/// first id that cannot be opened stops the loop and returns false with the names gathered
		/// before it.
		/// </summary>
		public static bool GetLayersByEntities(List<ObjectId> cObjIds,out List<string> csLayers)
		{
			csLayers = new List<string>();
			DBObject obj;
			foreach(ObjectId objId in cObjIds)
			{
				if(!AnpPromptMng.GetEntityById(objId,out obj))
					return false;
				Entity ent = obj as Entity;
				csLayers.Add(ent.Layer);
			}
			return true;
		}
		/// <summary>
		/// Selects polylines, old-style polylines and 3D faces on csLayer with one comma-separated
		/// DXF type list, and passes the opened objects to AnpFacesMng.GetFaces3D, whose result is
		/// returned.
		/// </summary>
		public static bool GetFaces3DFromLayer(string csLayer, out List<AnpEntity> cFacesList)
		{
			List<DBObject> cObjList = new List<DBObject>();
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayer(csLayer,"LWPOLYLINE,POLYLINE,3DFACE",out objIdArray);
			foreach (ObjectId objId in objIdArray)
			{
				DBObject obj;
				AnpPromptMng.GetEntityById(objId, out obj);
				cObjList.Add(obj);
			}
			return AnpFacesMng.GetFaces3D(cObjList, out cFacesList);
		}


		/// <summary>
		/// Does the same with the shared-transaction selection and lookups, ending in
		/// AnpFacesMng.GetFaces3DTransaction.
		/// </summary>
		public static bool GetFaces3DFromLayerTr(string csLayer, out List<AnpEntity> cFacesList)
		{
			List<DBObject> cObjList = new List<DBObject>();
			ObjectId[] objIdArray;
			GetEntIdArrayFromLayerTr(csLayer, "LWPOLYLINE,POLYLINE,3DFACE", out objIdArray);
			foreach (ObjectId objId in objIdArray)
			{
				DBObject obj;
				AnpPromptMng.GetEntityByIdTr(objId, out obj);
				cObjList.Add(obj);
			}
			return AnpFacesMng.GetFaces3DTransaction(cObjList, out cFacesList);
		}

		/// <summary>
		/// Prints the top-level layer filters of the active drawing, numbered from 1, with whether
		/// each may be deleted.
		/// </summary>
		public static void ListLayerFilters()
		{
			// Get the current document editor
			Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database acCurDb1 = TMPacDoc.Database;
			Editor ed = TMPacDoc.Editor;
			// Iterate the collection of LayerFilters
			LayerFilterCollection lfc = acCurDb1.LayerFilters.Root.NestedFilters;
			for (int i = 0; i < lfc.Count; i++)
			{
				LayerFilter lf = lfc[i];
				// The third argument fills "can{2}", so an undeletable filter prints as "2 - Name
				// (cannot be deleted)" and a deletable one ends in "(can be deleted)".
				ed.WriteMessage(
					"\n{0} - {1} (can{2} be deleted)",
					i + 1, lf.Name, (lf.AllowDelete ? "" : "not")
				);
			}
		}
		public static void CreateLayerFilters()
		{
		}
		/// <summary>
		/// Lists the top-level layer filters, asks for an index and removes that filter if it
		/// allows deletion, then lists them again. Exceptions are written to the command line.
		/// </summary>
		public static void DeleteLayerFilter()
		{
			// Get the current document and database
			Autodesk.AutoCAD.ApplicationServices.Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database acCurDb = TMPacDoc.Database;
			Editor ed = TMPacDoc.Editor;

			ListLayerFilters();
			try
			{
				LayerFilterTree lft = acCurDb.LayerFilters;
				LayerFilterCollection lfc2 = lft.Root.NestedFilters;

				PromptIntegerOptions pio =
					new PromptIntegerOptions("\n\nEnter index of filter to delete");
				pio.LowerLimit = 1;
				pio.UpperLimit = lfc2.Count;
				PromptIntegerResult pir = ed.GetInteger(pio);
				// The answer is 1-based, matching the numbering printed by ListLayerFilters, so
				// entering 1 picks element 0.
				LayerFilter lf = lfc2[pir.Value - 1];
				if (!lf.AllowDelete)
				{
					ed.WriteMessage("\nLayer filter cannot be deleted.");
				}
				else
				{
					lfc2.Remove(lf);
					// Removing the filter only changes the tree object; assigning the tree back to
					// Database.LayerFilters stores the change in the drawing.
					acCurDb.LayerFilters = lft;
					ListLayerFilters();
				}
			}
			catch (System.Exception ex)
			{
				ed.WriteMessage("\nException: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Sets the transparency of the named layer from a percentage between 0 and 90; values
		/// above 90 return false. The layer is found by exact name in one transaction, and false
		/// also means it was not found.
		/// </summary>
		public static bool SetLayerTransparency(string csLayerName, byte nTransparency)
		{
			if (string.IsNullOrEmpty(csLayerName))
			{
				return false;
			}
			if (nTransparency < 0 || nTransparency > 90)
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document acDoc1 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database acCurDb1 = acDoc1.Database;
				// Start a transaction
				using (Transaction acTrans1 = acCurDb1.TransactionManager.StartTransaction())
				{

					// Open the Layer table for read
					LayerTable acLyrTbl1;
					acLyrTbl1 = acTrans1.GetObject(acCurDb1.LayerTableId, OpenMode.ForRead) as LayerTable;

					foreach (ObjectId objid in acLyrTbl1)
					{
						LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans1.GetObject(objid, OpenMode.ForWrite);
						if (acLyrTblRec.Name == csLayerName)
						{
							// The percentage becomes an alpha value where 255 is opaque: 0% gives
							// 255, 50% gives 255*50/100 = 127 after integer division, and 90%
							// gives 25.
							byte al1 = (byte)(255 * (100 - nTransparency) / 100);
							Transparency t = new Transparency(al1);
							acLyrTblRec.Transparency = t;
							acTrans1.Commit();
							return true;
						}
					}
					acTrans1.Commit();
					return false;
				}
			} // using docklock
		}

		/// <summary>
		/// Applies one transparency percentage, converted as in SetLayerTransparency, to several
		/// layers in one transaction. Names with no matching layer are skipped silently, so true
		/// only means the list was not empty and the value was in range.
		/// </summary>
		public static bool SetLayersTransparency(List<string> cLayerNames, byte nTransparency)
		{
			if (cLayerNames == null || cLayerNames.Count<=0)
			{
				return false;
			}
			if (nTransparency < 0 || nTransparency > 90)
			{
				return false;
			}

			// Get the current document and database
			Document acDoc = Program.AnpDocument.ActiveDocument;
			Database acCurDb = acDoc.Database;

			// Start a transaction
			using (DocumentLock acLckDoc = acDoc.LockDocument())
			{
				Document TMPacDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				Database TMPacCurDb = TMPacDoc.Database;
				// Start a transaction
				using (Transaction acTrans = TMPacCurDb.TransactionManager.StartTransaction())
				{
					LayerTable acLyrTbl1 = acTrans.GetObject(TMPacCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
					foreach (string csLayerName in cLayerNames)
					{
						foreach (ObjectId objid in acLyrTbl1)
						{
							LayerTableRecord acLyrTblRec = (LayerTableRecord)acTrans.GetObject(objid, OpenMode.ForWrite);
							if (acLyrTblRec.Name == csLayerName)
							{
								byte al1 = (byte)(255 * (100 - nTransparency) / 100);
								Transparency t = new Transparency(al1);
								acLyrTblRec.Transparency = t;
								break;
							}
						}
					}
					acTrans.Commit();
					return true;
				}
			} // using docklock
		}
		/// <summary>
		/// With an empty name, every layer is turned on. Otherwise the named layer must exist; it
		/// is made current and every other layer is turned off, which SetVisibility allows once the
		/// named layer is the current one.
		/// </summary>
		public static void ActivateOnly(string csLayer2D)
		{
			ObjectId layStart;
			List<AnpLayer> layersList;

			if (string.IsNullOrEmpty(csLayer2D))
			{
				if (GetAllLayer(out layersList) != AnpCommon.Status.Ok)
				{
					return;
				}
				// SetCurrentLayer returns at once for an empty name, so the current layer is not
				// changed on this path.
				SetCurrentLayer(csLayer2D);
				foreach (AnpLayer lay in layersList)
				{
					SetVisibility(lay.Name, true);
				}
				return;
			}
			else
				if (!GetLayerObjectId(csLayer2D, out layStart))
			{
				return;
			}

			if (GetAllLayer(out layersList) != AnpCommon.Status.Ok)
			{
				return;
			}
			SetCurrentLayer(csLayer2D);
			foreach (AnpLayer lay in layersList)
			{
				if (lay.Name == csLayer2D)
				{
					continue;
				}
				SetVisibility(lay.Name, false);
			}
		}
		/// <summary>
		/// Returns the layer's colour as an HTML string built from the red, green and blue of its
		/// ColorValue; for example, 255, 128, 0 gives "#FF8000". An unknown name goes through
		/// GetColor's fallback colour.
		/// </summary>
		public static string GetColorAsString(string name)
		{
			Color lcolor = GetColor(name);
			return System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(lcolor.ColorValue.R, lcolor.ColorValue.G, lcolor.ColorValue.B));

		}
	}
}
