/*
 * Reads and changes layers and layer contents in the active AutoCAD drawing: it checks and creates
 * layers, erases entities on a layer, locks layers, and copies layer data into SgLayer values.
 * Each public method first returns a failure value if Program.Document.DocumentDestroyed is set.
 * It then locks the active document and opens a transaction on its database, or queries the editor
 * with SelectAll and a DXF filter. Results come back as a bool plus out parameters, which are set
 * before any early return. Caught exceptions are shown in a MessageBox and/or written to the
 * command line instead of being rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using DorbeVan;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace DorbeVan
{
	/// <summary>
	/// Holds no fields, so instances carry no state between calls and the two static members can be
	/// used without one.
	/// </summary>
	public class SgLayerMng
	{
		/// <summary>
		/// Scans the records of the current space one by one and compares each block reference's
		/// Layer with csLayer by exact, case-sensitive string equality. Returns true once the scan
		/// ends, even if some entities raised errors, because those are only written to the command
		/// line and skipped.
		/// </summary>
		public bool GetBlocksFromLayer(string csLayer, out List<ObjectId> cObjIdList)
		{
			// Assigned first so the caller gets an empty list, never null, on every return path.
			cObjIdList = new List<ObjectId>();
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					// CurrentSpaceId is the space that is active now, so when a layout tab is
					// current this walks paper space despite the variable name.
					BlockTableRecord modelSpace = trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;

					foreach (ObjectId objId in modelSpace)
					{
						try
						{
							// The as-cast yields null for every entity that is not a block
							// reference, and the null check below skips it.
							BlockReference obj = trans.GetObject(objId, OpenMode.ForRead) as BlockReference;
							if (obj == null)
							{
								continue;
							}
							if (obj.Layer == csLayer)
							{
								cObjIdList.Add(obj.ObjectId);
							}
							obj.Dispose();
						}
						catch (System.Exception exc)
						{
							Editor ed = Program.Document.ActiveEditor;
							ed.WriteMessage("Unexpected Error: " + exc.ToString());
						}
					}
				}
			}
			// The transaction is never committed, which is harmless here because objects were only
			// opened for read.
			return true;
		}

		/// <summary>
		/// Selects entities on a layer across the drawing through the editor's SelectAll, rather
		/// than by walking one space as GetBlocksFromLayer does. An empty csEntType filters by
		/// layer only. Otherwise the DXF start code restricts the selection to that entity type
		/// name as well.
		/// </summary>
		public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			Editor docEd = Program.Document.ActiveEditor;
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				TypedValue[] filterList = null;
				if (string.IsNullOrEmpty(csEntType))
				{
					filterList = new TypedValue[1]{
					new TypedValue((int)DxfCode.LayerName, csLayer)
				};
				}
				else
				{
					filterList = new TypedValue[2]{
					new TypedValue((int)DxfCode.Start, csEntType),
					new TypedValue((int)DxfCode.LayerName, csLayer)
				};
				}
				SelectionFilter selFilter = new SelectionFilter(filterList);

				try
				{
					PromptSelectionResult selection = docEd.SelectAll(selFilter);
					SelectionSet selSet = selection.Value;
					// SelectAll gives a null set when nothing matches. So an empty result and a
					// failure both return false with the empty array assigned above.
					if (selSet == null)
					{
						return false;
					}
					objIdArray = selSet.GetObjectIds();
					return true;
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(exc.ToString());
					docEd.WriteMessage("Unexpected Error: " + exc.ToString());
					return false;
				}
			}
		}

		/// <summary>
		/// Same selection as GetEntIdArrayFromLayer, but the second filter item is the DXF block
		/// name. Only block references whose definition matches csBlockName are returned. The
		/// filter always has both items, so csBlockName is passed to the filter even when empty.
		/// </summary>
		public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];
			Editor docEd = Program.Document.ActiveEditor;
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				TypedValue[] filterList = new TypedValue[2]{
					new TypedValue((int)DxfCode.BlockName, csBlockName),
					new TypedValue((int)DxfCode.LayerName, csLayer)
				};
				SelectionFilter selFilter = new SelectionFilter(filterList);

				try
				{
					PromptSelectionResult selection = docEd.SelectAll(selFilter);
					SelectionSet selSet = selection.Value;
					if (selSet == null)
					{
						return false;
					}
					objIdArray = selSet.GetObjectIds();
					return true;
				}
				catch (System.Exception exc)
				{
					MessageBox.Show(exc.ToString());
					docEd.WriteMessage("Unexpected Error: " + exc.ToString());
					return false;
				}
			}
		}

		/// <summary>
		/// Returns 0 both when no block matches and when the selection could not be made, so
		/// callers cannot tell those cases apart.
		/// </summary>
		public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
		{
			ObjectId[] objIdArray;
			bool gotSelection = GetBlockIdArrayFromLayer(csLayer, csBlockName, out objIdArray);
			if (!gotSelection)
			{
				return 0;
			}
			else
			{
				return objIdArray.Length;
			}
		}

		/// <summary>
		/// Reports whether the layer table of the active drawing holds a record named csLayer. Has
		/// compares symbol-table names without regard to case. Null, empty or a destroyed document
		/// all give false.
		/// </summary>
		public bool Exist(string csLayer)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document pDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = pDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					try
					{
						LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
						if (layerTable.Has(csLayer))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
		}


		/// <summary>
		/// Finds or creates the layer csLayer and returns its id. bIsHidden is written to IsOff, so
		/// true turns the layer off rather than hiding it in any other way. A null cLayerColor
		/// keeps the existing colour, or the default colour for a new layer.
		/// </summary>
		public bool Create(string csLayer, bool bModify, Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					// An existing layer is searched by name, ignoring case, after Has. With bModify false it
					// returns its id without committing, so nothing is changed. With bModify true
					// its on/off state and colour are updated and committed.
					if (layerTable.Has(csLayer))
					{
						// Each record is opened for write, not only the matching one, and with
						// bModify true the loop does not stop at the match. It visits the whole
						// table and commits once after it. Exceptions in this branch are not
						// caught here and reach the caller.
						foreach (ObjectId id in layerTable)
						{
							LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
							if (string.Equals(lyr.Name, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								cLayerId = lyr.ObjectId;
								if (bModify)
								{
									lyr.IsOff = bIsHidden;
									if (cLayerColor != null)
									{
										lyr.Color = cLayerColor;
									}
								}
								else
								{
									return true;
								}
							}
						}
						trans.Commit();
						return true;
					}
					else
					{
						try
						{
							// The record is filled in before it is added. Invalid names or a
							// failing Add throw into the catch below, which returns false without
							// committing, so no layer is created.
							LayerTableRecord lyr = new LayerTableRecord();
							lyr.Name = csLayer;
							lyr.IsOff = bIsHidden;
							if (cLayerColor != null)
							{
								lyr.Color = cLayerColor;
							}
							// The table was opened for read above, and Add needs it open for
							// write.
							layerTable.UpgradeOpen();
							layerTable.Add(lyr);
							// The id is read only after Add, because a record gets its id when it
							// joins the table.
							cLayerId = lyr.ObjectId;
							// Registers the new record with the transaction so it is committed
							// together with the table change.
							trans.AddNewlyCreatedDBObject(lyr, true);
							trans.Commit();
							return true;
						}
						catch (System.Exception exc)
						{
							MessageBox.Show(exc.ToString());
							Editor ed = Program.Document.ActiveEditor;
							ed.WriteMessage("Unexpected Error: " + exc.ToString());
							return false;
						}
					}
				}
			}
		}


		/// <summary>
		/// Same as the overload above, except that the on/off state is never touched. An existing
		/// layer keeps its IsOff value, and a new layer keeps the default state of a new
		/// LayerTableRecord.
		/// </summary>
		public bool Create(string csLayer, bool bModify, Color cLayerColor, out ObjectId cLayerId)
		{
			cLayerId = ObjectId.Null;
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					if (layerTable.Has(csLayer))
					{
						foreach (ObjectId id in layerTable)
						{
							LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
							if (string.Equals(lyr.Name, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								cLayerId = lyr.ObjectId;
								if (bModify)
								{
									if (cLayerColor != null)
									{
										lyr.Color = cLayerColor;
									}
								}
								else
								{
									return true;
								}
							}
						}
						trans.Commit();
						return true;
					}
					else
					{
						try
						{
							LayerTableRecord lyr = new LayerTableRecord();
							lyr.Name = csLayer;
							if (cLayerColor != null)
							{
								lyr.Color = cLayerColor;
							}
							layerTable.UpgradeOpen();
							layerTable.Add(lyr);
							cLayerId = lyr.ObjectId;
							trans.AddNewlyCreatedDBObject(lyr, true);
							trans.Commit();
							return true;
						}
						catch (System.Exception exc)
						{
							MessageBox.Show(exc.ToString());
							Editor ed = Program.Document.ActiveEditor;
							ed.WriteMessage("Unexpected Error: " + exc.ToString());
							return false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Erases every entity in the current space whose layer name matches csLayer without regard
		/// to case. Returns false if the layer does not exist. Returns true if it exists, even when
		/// nothing was erased.
		/// </summary>
		public bool Clear(string csLayer)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				// Both sides are upper-cased, so a request for "walls" also erases entities on
				// "Walls" or "WALLS".
				csLayer = csLayer.ToUpper();
				string csEnType;
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}

					try
					{
						BlockTableRecord modelSpace = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId objId in modelSpace)
						{
							// Invalid or already erased ids are skipped before opening, so erasing
							// is never attempted twice on the same object.
							if ((!objId.IsValid) || (objId.IsErased))
							{
								continue;
							}
							// Errors for single entities are only written out and the loop goes
							// on. The commit below then keeps every erasure that did succeed.
							try
							{
								Entity obj = trans.GetObject(objId, OpenMode.ForRead) as Entity;
								csEnType = obj.Layer.ToUpper();
								if (csEnType == csLayer)
								{
									// The entity is opened for read to test its layer and upgraded
									// to write only when it will actually be erased.
									obj.UpgradeOpen();
									obj.Erase();
									obj.Dispose();
								}
							}
							catch (System.Exception exc)
							{
								Editor ed = Program.Document.ActiveEditor;
								ed.WriteMessage("Unexpected Error: " + exc.ToString());
							}
						}
						trans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Like Clear(string) but never erases the entity cIdEsclude. Passing ObjectId.Null
		/// excludes nothing.
		/// </summary>
		public bool Clear(string csLayer, ObjectId cIdEsclude)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				csLayer = csLayer.ToUpper();
				string csEnType;
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}

					// There is no try per entity here. Any single failure jumps to the catch below
					// and returns before Commit, so the transaction is disposed uncommitted and
					// every erasure made so far in this call is undone.
					try
					{
						BlockTableRecord modelSpace = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId objId in modelSpace)
						{
							if (objId == cIdEsclude)
							{
								continue;
							}
							Entity obj = trans.GetObject(objId, OpenMode.ForRead) as Entity;
							csEnType = obj.Layer.ToUpper();
							if (csEnType == csLayer)
							{
								obj.UpgradeOpen();
								obj.Erase();
								obj.Dispose();
							}
						}
						trans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Like Clear(string, ObjectId) but skips every id in cIdEscludeList. Each entity is
		/// checked against the whole list, so 100 entities and 3 excluded ids cost up to 300
		/// comparisons.
		/// </summary>
		public bool Clear(string csLayer, ArrayList cIdEscludeList)
		{
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				csLayer = csLayer.ToUpper();
				string csEnType;
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}

					try
					{
						BlockTableRecord modelSpace = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId objId in modelSpace)
						{
							bool bExcluded = false;
							// Each list element is unboxed to ObjectId. A null list or an element
							// of another type throws, lands in the outer catch, and nothing is
							// erased.
							foreach (ObjectId idObjEscl in cIdEscludeList)
							{
								if (objId == idObjEscl)
								{
									bExcluded = true;
									break;
								}
							}
							if (bExcluded)
							{
								continue;
							}
							Entity obj = trans.GetObject(objId, OpenMode.ForRead) as Entity;
							csEnType = obj.Layer.ToUpper();
							if (csEnType == csLayer)
							{
								obj.UpgradeOpen();
								obj.Erase();
								obj.Dispose();
							}
						}
						trans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Erases entities in the current space that are on csLayer and whose runtime type equals
		/// cObjectType exactly.
		/// </summary>
		public bool Clear(string csLayer, Type cObjectType)
		{
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				csLayer = csLayer.ToUpper();
				string csEnType;
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}

					try
					{
						BlockTableRecord modelSpace = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId objId in modelSpace)
						{
							Entity obj = trans.GetObject(objId, OpenMode.ForRead) as Entity;
							// GetType() equality ignores inheritance. typeof(Line) erases lines,
							// but typeof(Curve) erases nothing, because no entity's runtime type
							// is the abstract base.
							if (obj.GetType() == cObjectType)
							{
								csEnType = obj.Layer.ToUpper();
								if (csEnType == csLayer)
								{
									obj.UpgradeOpen();
									obj.Erase();
								}
							}
						}
						trans.Commit();
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Finds candidates with SelectAll filtered by entity type name and layer, then erases them
		/// inside one transaction, skipping objIdEsclude. Returns false when the selection is
		/// empty, as well as on error.
		/// </summary>
		public bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
		{
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Editor docEd = Program.Document.ActiveEditor;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					// Unlike GetEntIdArrayFromLayer there is no branch for an empty csEntType, so
					// it always goes into the filter.
					TypedValue[] filterList = new TypedValue[2]{
						new TypedValue((int)DxfCode.Start, csEntType),
						new TypedValue((int)DxfCode.LayerName, csLayer)
					};
					SelectionFilter selFilter = new SelectionFilter(filterList);

					try
					{
						PromptSelectionResult selection = docEd.SelectAll(selFilter);
						SelectionSet selSet = selection.Value;
						if (selSet == null)
						{
							trans.Dispose();
							return false;
						}
						ObjectId[] objIdArray = selSet.GetObjectIds();
						foreach (ObjectId id in objIdArray)
						{
							if (id == objIdEsclude)
							{
								continue;
							}
							Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
							string _ldr = ent.Layer;
							// Each selected entity is checked again by exact, case-sensitive
							// equality. Only entities whose Layer string equals csLayer character
							// for character are erased.
							if (_ldr == csLayer)
							{
								ent.UpgradeOpen();
								ent.Erase();
								ent.Dispose();
							}
						}
						// All erasures become permanent together here. An exception before this
						// point leaves the drawing unchanged.
						trans.Commit();
						return true;
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						docEd.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Same as the overload above, but skips any id found in objIdEscludeList. Its elements
		/// must all be ObjectId, or the unboxing throws into the catch and nothing is erased.
		/// </summary>
		public bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
		{
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Editor docEd = Program.Document.ActiveEditor;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					TypedValue[] filterList = new TypedValue[2]{
						new TypedValue((int)DxfCode.Start, csEntType),
						new TypedValue((int)DxfCode.LayerName, csLayer)
					};
					SelectionFilter selFilter = new SelectionFilter(filterList);

					try
					{
						PromptSelectionResult selection = docEd.SelectAll(selFilter);
						SelectionSet selSet = selection.Value;
						if (selSet == null)
						{
							return false;
						}
						ObjectId[] objIdArray = selSet.GetObjectIds();
						foreach (ObjectId objId in objIdArray)
						{
							bool bExcluded = false;
							foreach (ObjectId idObjEscl in objIdEscludeList)
							{
								if (objId == idObjEscl)
								{
									bExcluded = true;
									break;
								}
							}
							if (bExcluded)
							{
								continue;
							}
							Entity ent = trans.GetObject(objId, OpenMode.ForRead) as Entity;
							string _ldr = ent.Layer;
							if (_ldr == csLayer)
							{
								ent.UpgradeOpen();
								ent.Erase();
								ent.Dispose();
							}
						}
						trans.Commit();
						return true;
					}
					catch (System.Exception exc)
					{
						MessageBox.Show(exc.ToString());
						docEd.WriteMessage("Unexpected Error: " + exc.ToString());
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Locks or unlocks the layer of the object with id cObjectId. It returns silently when
		/// SgPromptMng.GetEntityById reports failure, and it ignores the result of SetLocked.
		/// </summary>
		public static void SetLockedByObject(ObjectId cObjectId, bool bIsLocked)
		{
			DBObject cDbObject;
			bool result = SgPromptMng.GetEntityById(cObjectId, out cDbObject);
			if (!result)
			{
				return;
			}
			// The cast throws if the object found is not an Entity, because only entities carry a
			// Layer.
			SetLocked(((Entity)(object)cDbObject).Layer, bIsLocked);
		}

		/// <summary>
		/// Sets IsLocked on the layer named csLayer and commits. Has matches names without regard
		/// to case, but the loop below compares with ==. So "walls" against a layer named "Walls"
		/// passes Has, matches no record, commits with no change and returns false.
		/// </summary>
		public static bool SetLocked(string csLayer, bool bIsLocked)
		{
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}
					foreach (ObjectId id in layerTable)
					{
						// Records are opened for write one by one until the match, so only the
						// matching record is changed.
						LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
						if (csLayer == lyr.Name)
						{
							lyr.IsLocked = bIsLocked;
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
		/// Returns the layer's id through cId, which stays ObjectId.Null on any false return. It
		/// uses the same case-insensitive Has followed by a case-sensitive loop as SetLocked.
		/// </summary>
		public bool GetLayerObjectId(string csLayer, out ObjectId cId)
		{
			cId = new ObjectId();
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}
					foreach (ObjectId id in layerTable)
					{
						LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
						if (csLayer == lyr.Name)
						{
							cId = lyr.ObjectId;
							return true;
						}
					}
					trans.Commit();
					return false;
				}
			}
		}

		/// <summary>
		/// Fills cLayer with the id, name and colour index of the layer whose name equals csLayer
		/// exactly. On false, cLayer is a fresh SgLayer with nothing set.
		/// </summary>
		public bool GetLayerByName(string csLayer, out SgLayer cLayer)
		{
			cLayer = new SgLayer();
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			if (string.IsNullOrEmpty(csLayer))
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					bool bLyrExist = layerTable.Has(csLayer);
					if (!bLyrExist)
					{
						return false;
					}
					foreach (ObjectId id in layerTable)
					{
						LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
						if (csLayer == lyr.Name)
						{
							// The id is stored as the integer value of its old pointer.
							// GetLayersId turns such a value back into an ObjectId by casting it
							// to IntPtr.
							cLayer.ObjectId = lyr.ObjectId.OldIdPtr.ToInt32();
							cLayer.Name = lyr.Name;
							cLayer.ColorIndex = lyr.Color.ColorIndex;
							return true;
						}
					}
					trans.Commit();
					return false;
				}
			}
		}

		/// <summary>
		/// Looks the layer up by id rather than by name. cLayer.ObjectId is set before any check,
		/// so even on false it carries the id that was passed. Name and colour index are set only
		/// when the id is found in the layer table.
		/// </summary>
		public bool GetLayerFromObjectId(ObjectId cLayerId, out SgLayer cLayer)
		{
			cLayer = new SgLayer();
			cLayer.ObjectId = cLayerId.OldIdPtr.ToInt32();
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			// Rejects ids that are invalid or erased before any document lock or transaction is
			// taken.
			if (!cLayerId.IsValid || cLayerId.IsErased)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					foreach (ObjectId id in layerTable)
					{
						LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
						if (id == cLayerId)
						{
							cLayer.Name = lyr.Name;
							cLayer.ColorIndex = lyr.Color.ColorIndex;
							return true;
						}
					}
					trans.Commit();
					return false;
				}
			}
		}

		/// <summary>
		/// Lists every record of the layer table, including layers that are off or frozen, in table
		/// order. Returns true once the document exists, and any exception in the loop reaches the
		/// caller.
		/// </summary>
		public bool GetLayers(out List<SgLayer> cLayersList)
		{
			cLayersList = new List<SgLayer>();
			if (Program.Document.DocumentDestroyed)
			{
				return false;
			}
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock docLock = cDoc.LockDocument())
			{
				Database db = Application.DocumentManager.MdiActiveDocument.Database;
				using (Transaction trans = db.TransactionManager.StartTransaction())
				{
					LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
					foreach (ObjectId id in layerTable)
					{
						LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForRead);
						SgLayer cLayerRet = new SgLayer();
						cLayerRet.Name = lyr.Name;
						cLayerRet.ObjectId = lyr.ObjectId.OldIdPtr.ToInt32();
						// The colour is a text of red, green and blue separated by spaces.
						// Components 255, 128 and 0 give "255 128 0". ColorIndex is not set here,
						// unlike in GetLayerByName.
						cLayerRet.Color = lyr.Color.Red.ToString() + " " + lyr.Color.Green.ToString() + " " + lyr.Color.Blue.ToString();
						// Visible comes from IsHidden and Enabled from IsOff, so a layer that is
						// off still reports visible unless it is also hidden.
						cLayerRet.BIsVisible = !lyr.IsHidden;
						cLayerRet.BIsFrozen = lyr.IsFrozen;
						cLayerRet.BIsEnabled = !lyr.IsOff;
						cLayersList.Add(cLayerRet);
					}
					trans.Commit();
					return true;
				}
			}
		}

		/// <summary>
		/// Builds layer ids from the integer ids that GetLayers stored, one per layer and in the
		/// same order. On false the array stays empty.
		/// </summary>
		public bool GetLayersId(out ObjectId[] cLayersArray)
		{
			cLayersArray = new ObjectId[0];
			List<SgLayer> cLayers;
			bool result = GetLayers(out cLayers);
			if (!result)
			{
				return false;
			}
			cLayersArray = new ObjectId[cLayers.Count];
			for (int i = 0; i < cLayers.Count; i++)
			{
				cLayersArray[i] = new ObjectId((System.IntPtr)cLayers[i].ObjectId);
			}
			return true;
		}

		/// <summary>
		/// Builds a layer name that does not yet exist: csPrefix followed by csName in upper case,
		/// plus "(n)" if needed. With prefix "X_" and name "wall", if "X_WALL" and "X_WALL(1)"
		/// exist, the result is "X_WALL(2)".
		/// </summary>
		public string GetNewLayerName(string csPrefix, string csName)
		{
			string csUid = "";
			string csLayerName = "";
			// Only csName is upper-cased; the prefix keeps its case. A null csName throws here.
			csLayerName = csPrefix + csName.ToUpper();
			int iCons = 0;
			if (Exist(csLayerName))
			{
				do
				{
					iCons++;
					// The suffix is always appended to the base name, so names become "(1)", "(2)"
					// and so on, never "(1)(2)".
					csUid = csLayerName + "(" + iCons.ToString() + ")";
				}
				while (Exist(csUid));
				csLayerName = csUid;
			}
			// Exist returns false for a destroyed document, so in that case the base name comes
			// back without any check.
			return csLayerName;
		}
	}
}
