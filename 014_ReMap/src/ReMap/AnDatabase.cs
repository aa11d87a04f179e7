/*
 * Reads and writes extended entity data on objects in the active drawing. Each value is stored as
 * one string entry of the form key|value under a registered application name. SetXData and
 * GetXData check the document flag and the id, then open the object inside a document lock and a
 * transaction. They pass the object's result buffer to the private RB_ helpers, which scan entries
 * by type code (1001 for the application name, 1000 for strings) and split string entries at '|'.
 * SETXDATAIT is a separate interactive routine that draws one tagged circle.
 */
#region Using Directives

using System;
using System.Collections;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;

#endregion // Using Directives

namespace ReMap
{
	/// <summary>
	/// Holds no state; every method reaches the drawing afresh through Program.Document.
	/// </summary>
	class AnDatabase
	{
		/// <summary>
		/// Prompts for a center point, adds a circle of radius 5 to model space, registers the
		/// application name if needed and attaches one application group with a single string, all
		/// in one transaction. A cancelled prompt or any exception ends the command with nothing
		/// kept.
		/// </summary>
		public void SETXDATAIT()
		{
			if (Program.Document.DocumentDestroyed)
				return;

			// Get current doc
			Document doc = Program.Document.ActiveDocument;

			// The drawing is changed only while the document is locked; the using block releases
			// the lock on every exit path, including the early returns.
			using (doc.LockDocument())
			{
				Editor ed = Program.Document.ActiveEditor;

				PromptPointOptions PPO = new PromptPointOptions("\nEnter circle Center Point:");
				PromptPointResult PPR = ed.GetPoint(PPO);
				// Any status other than OK, such as a cancel, leaves before the database is
				// touched.
				if (PPR.Status != PromptStatus.OK)
					return;

				Database db = Program.Document.ActiveDatabase;

				ObjectId BTRid = db.BlockTableId;

				try
				{
					BlockTable bt;
					BlockTableRecord btr;
					Transaction tr = db.TransactionManager.StartTransaction();
					using (tr)
					{
						bt = (BlockTable)tr.GetObject(BTRid, OpenMode.ForRead);
						ObjectId btrId = bt[BlockTableRecord.ModelSpace];
						// Model space is opened for write because the circle is appended to it.
						btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForWrite);

						// Create a new circle and add it to the drawing
						Circle circ = new Circle();
						circ.Center = PPR.Value;
						circ.Radius = 5.0;
						btr.AppendEntity(circ);
						// The new circle is handed to the transaction so it is committed or
						// discarded together with it.
						tr.AddNewlyCreatedDBObject(circ, true);

						// Open the RegAppTable for write and add a new record
						RegAppTable regTab = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
						// The name must exist in the RegAppTable before xdata can refer to it;
						// checking first avoids adding a second record.
						if (!regTab.Has("MyApp"))
						{
							RegAppTableRecord regEntry = new RegAppTableRecord();
							regEntry.Name = "MyApp";
							regTab.Add(regEntry);
							tr.AddNewlyCreatedDBObject(regEntry, true);
						}

						// Create xdata for the entity
						// 1001 - RegApp name
						// 1000 - String value
						circ.XData = new ResultBuffer(new TypedValue(1001, "MYAPP"),
												  new TypedValue(1000, "MYSTRING1"));
						// Without Commit, disposing the transaction would undo both the circle and
						// the registration.
						tr.Commit();
					}
				}
				catch (System.Exception)
				{
					// The exception is swallowed; the using block has already disposed the
					// uncommitted transaction, so none of the changes remain.
					return;
				}
			}
		}

		/// <summary>
		/// True when some 1001 entry's text equals csApp exactly, with a case-sensitive comparison;
		/// type codes are compared through their decimal string form.
		/// </summary>
		private bool RB_ExistApp(ResultBuffer rb, string csApp)
		{
			foreach (TypedValue oCode in rb)
			{
				// 1001 = RegApp name
				// 1000 - String value
				// 1070 - 16-bit integer value
				// 1040 - Floating-point value
				// 1010 - Point

				string sTypeCode = oCode.TypeCode.ToString();
				string sValue = oCode.Value.ToString();

				if (sTypeCode == "1001" && sValue == csApp)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Searches 1000 entries for one whose text before the first '|' equals csKey, and returns
		/// the text between that '|' and any next one. Example: 'COLOR|red' with key COLOR gives
		/// 'red'. The scan covers the whole buffer, not only one application's group.
		/// </summary>
		private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
		{
			foreach (TypedValue oCode in rb)
			{
				// 1001 = RegApp name
				// 1000 - String value
				// 1070 - 16-bit integer value
				// 1040 - Floating-point value
				// 1010 - Point

				string sTypeCode = oCode.TypeCode.ToString();
				string sValue = oCode.Value.ToString();
				// An entry with no '|' gives its whole text as the key.
				string sKey = sValue.Split('|')[0];

				if (sTypeCode == "1000" && sKey == csKey)
				{
					csValue = sValue.Split('|')[1];
					return true;
				}
			}
			csValue = "";
			return false;
		}

		/// <summary>
		/// Returns the value part of the first 1000 entry that contains a '|', whatever its key.
		/// Example: entries 'A|1' and 'B|2' give '1'.
		/// </summary>
		private bool RB_ExistData(ResultBuffer rb, out string csValue)
		{
			foreach (TypedValue oCode in rb)
			{
				// 1001 = RegApp name
				// 1000 - String value
				// 1070 - 16-bit integer value
				// 1040 - Floating-point value
				// 1010 - Point

				string sTypeCode = oCode.TypeCode.ToString();
				string sValue = oCode.Value.ToString();
				string sKey = sValue.Split('|')[0];

				if (sTypeCode == "1000" && sValue.IndexOf('|') >= 0)
				{
					csValue = sValue.Split('|')[1];
					return true;
				}
			}
			csValue = "";
			return false;
		}

		/// <summary>
		/// Appends one key|value entry to the end of the buffer passed in; the caller then assigns
		/// the buffer to XData for it to reach the object.
		/// </summary>
		private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
		{
			rb.Add(new TypedValue(1000, (csKey + "|" + csValue)));
			return true;
		}

		/// <summary>
		/// Gives the matching tag its new value in place, then rebuilds the
		/// buffer and writes it to the entity. Example: A|1, B|2, C|3 with B set to 9 becomes A|1,
		/// B|9, C|3.
		/// </summary>
		private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
		{
			// Key | Value

			ArrayList oCodeList = new ArrayList();
			// Entries are copied into a list so that one can be replaced by index.
			oCodeList.AddRange(rb.AsArray());
			int nLen = oCodeList.Count;

			for (int i = 0; i < nLen; i++)
			{
				TypedValue oCode = (TypedValue)oCodeList[i];

				string sTypeCode    = oCode.TypeCode.ToString();
				string sValue       = oCode.Value.ToString();
				string sInnerKey    = sValue.Split('|')[0];

				// Only the first matching entry is replaced, because the method returns right
				// after rebuilding.
				if (sTypeCode == "1000" && sInnerKey == csKey)
				{
					// The count stays nLen because the entry is replaced in place.
					oCodeList[i] = new TypedValue(1000, csKey + "|" + csValue);

					// Create new result list
					rb.Dispose();
					// A fresh buffer is built from the list so the replaced entry keeps its
					// original position.
					rb = new ResultBuffer();
					// Reusing i is harmless here, since the method returns straight after this
					// loop.
					for (i = 0; i < nLen; i++)
					{
						TypedValue oCode2 = (TypedValue)oCodeList[i];
						rb.Add(oCode2);
					}

					// Add data to XData
					cEntity.XData = rb;
					return true;
				}
			}
			// With no matching key, neither the buffer nor the object is changed.
			return false;
		}

		/// <summary>
		/// Create an XDATA extension for an entity
		/// </summary>
		/// <param name="cObjId"></param>
		/// <returns></returns>
		public bool SetXData(int cObjId, string csApp, string csKey, string csData)
		{
			// Builds an ObjectId from a raw numeric id and forwards it to the ObjectId overload.
			ObjectId cObj = new ObjectId(new IntPtr((int)cObjId));
			return SetXData(cObj, csApp, csKey, csData);
		}

		/// <summary>
		/// Create an XDATA extension for an entity
		/// </summary>
		/// <param name="cObjId"></param>
		/// <returns></returns>
		public bool SetXData(long cObjId, string csApp, string csKey, string csData)
		{
			ObjectId cObj = new ObjectId(new IntPtr(cObjId));
			return SetXData(cObj, csApp, csKey, csData);
		}

		/// <summary>
		/// Create an XDATA extension for an entity
		/// </summary>
		/// <param name="cObj"></param>
		/// <param name="csApp"></param>
		/// <param name="csKey"></param>
		/// <param name="csData"></param>
		/// <returns></returns>
		public bool SetXData(ObjectId cObj, string csApp, string csKey, string csData)
		{
			// Returns false without touching the drawing when the document is flagged destroyed or
			// the id is invalid or erased.
			if (Program.Document.DocumentDestroyed)
				return false;

			if (!cObj.IsValid || cObj.IsErased)
				return false;
			Document doc = Program.Document.ActiveDocument;

			using (doc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;

				using (Transaction tr = db.TransactionManager.StartTransaction())
				{
					try
					{
						DBObject entity;
						// Opened for write because every branch below ends by assigning XData.
						entity = tr.GetObject(cObj, OpenMode.ForWrite);

						RegAppTable regTable;
						regTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);

						if (regTable.Has(csApp) == false)
						{
							RegAppTableRecord regEntry = new RegAppTableRecord();
							regEntry.Name = csApp;
							regTable.Add(regEntry);
							tr.AddNewlyCreatedDBObject(regEntry, true);
						}

						// An object with no xdata gets a buffer holding only this group. Example:
						// app APP, key K, data 5 gives (1001 APP)(1000 K|5).
						if (entity.XData == null)
						{
							ResultBuffer rb = new ResultBuffer(
								new TypedValue(1001, csApp),
								new TypedValue(1000, csKey + "|" + csData));

							entity.XData = rb;
						}
						else if (entity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
						{
							// When the existing xdata prints as exactly the single group tested
							// above, with its two empty strings, it is replaced by a buffer
							// holding only this application's group.
							ResultBuffer rb = new ResultBuffer(
								new TypedValue(1001, csApp),
								new TypedValue(1000, (csKey + "|" + csData)));

							entity.XData = rb;
						}
						else
						{
							// Otherwise the existing buffer is reused. If csApp is absent, a
							// buffer holding only a new 1001 entry for it is used instead, and the
							// key is then searched in that buffer.
							ResultBuffer rb = entity.XData;
							if (!RB_ExistApp(rb, csApp))
								rb = new ResultBuffer(new TypedValue(1001, csApp));

							string sValue;
							// A missing key is appended as a new entry; an existing key has its
							// value replaced in place by RB_ReplaceData, which assigns XData
							// itself.
							if (!RB_ExistData(rb, csKey, out sValue))
							{
								RB_AddData(rb, csKey, csData);
								entity.XData = rb;
							}
							else
							{
								RB_ReplaceData(entity, rb, csKey, csData);
							}
						}

						// Commit runs only when every step succeeded. An exception goes to the
						// catch, and disposing the uncommitted transaction discards the changes.
						tr.Commit();
					}
					catch (System.Exception e)
					{
						// Errors are shown in a message box and echoed to the command line, then
						// reported as false.
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor ed = Program.Document.ActiveEditor;
						ed.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Finds csApp among the object's 1001 entries, then returns the value of the entry whose
		/// key is csKey. Rely on the return value: on false, csData may hold the text of the last
		/// entry scanned.
		/// </summary>
		public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
		{
			csData = "";

			if (Program.Document.DocumentDestroyed)
				return false;

			if (!cObj.IsValid || cObj.IsErased)
				return false;

			Document doc = Program.Document.ActiveDocument;

			using (doc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;

				// The transaction is disposed in finally rather than by using, so every return
				// path, including the returns from inside the loop, releases it.
				Transaction tr = db.TransactionManager.StartTransaction();
				try
				{
					DBObject entity;
					entity = (DBObject)tr.GetObject(cObj, OpenMode.ForRead);
					ResultBuffer rb = entity.XData;

					if (rb != null)
					{
						foreach (TypedValue oCode in rb)
						{
							// 1001 = RegApp name
							// 1000 - String value
							// 1070 - 16-bit integer value
							// 1040 - Floating-point value
							// 1010 - Point

							string sTypeCode = oCode.TypeCode.ToString();
							// csData serves as scratch for each entry's text until the application
							// entry is found.
							csData = oCode.Value.ToString();
							if (sTypeCode == "1001" && csData == csApp)
							{
								// Once the application is found, the key is searched across the
								// whole buffer, not only in the entries after this 1001 entry.
								if (RB_ExistData(rb, csKey, out csData))
									return true;
								else
									return false;
							}
						}
					}
					// Reached only when the application is absent; the found paths return earlier
					// and leave disposal to finally.
					tr.Commit();
					return false;
				}
				catch (System.Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
					Editor ed = Program.Document.ActiveEditor;
					ed.WriteMessage("Unexpected Error: " + e.ToString());
					return false;
				}
				finally
				{
					tr.Dispose();
				}
			}
		}

		/// <summary>
		/// Same lookup as the keyed overload, but once the application is found it returns the
		/// value of the first key|value entry in the buffer, whatever its key.
		/// </summary>
		public bool GetXData(ObjectId cObj, string csApp, out string csData)
		{
			csData = "";

			if (Program.Document.DocumentDestroyed)
				return false;

			if (!cObj.IsValid || cObj.IsErased)
				return false;

			Document doc = Program.Document.ActiveDocument;

			using (doc.LockDocument())
			{
				Database db = Program.Document.ActiveDatabase;

				Transaction tr = db.TransactionManager.StartTransaction();
				try
				{
					DBObject entity;
					entity = (DBObject)tr.GetObject(cObj, OpenMode.ForRead);
					ResultBuffer rb = entity.XData;

					if (rb != null)
					{
						foreach (TypedValue oCode in rb)
						{
							// 1001 = RegApp name
							// 1000 - String value
							// 1070 - 16-bit integer value
							// 1040 - Floating-point value
							// 1010 - Point

							string sTypeCode = oCode.TypeCode.ToString();
							csData = oCode.Value.ToString();
							if (sTypeCode == "1001" && csData == csApp)
							{
								if (RB_ExistData(rb, out csData))
									return true;
								else
									return false;
							}
						}
					}
					tr.Commit();
					return false;
				}
				catch (System.Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
					Editor ed = Program.Document.ActiveEditor;
					ed.WriteMessage("Unexpected Error: " + e.ToString());
					return false;
				}
				finally
				{
					tr.Dispose();
				}
			}
		}
	}
}
