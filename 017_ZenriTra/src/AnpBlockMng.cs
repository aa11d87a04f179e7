using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
	// Indica le operazioni che è possibile eseguire sul block
	// (i blocchi ANP_* sono definizioni vuote, mai inserite, che portano i dati negli XData;
	//  la stessa classe sta in 014_ReMap, src/ReMap/AcadSdkUtils.cs, da cui vengono questi metodi)
	public partial class AnpBlockMng
	{
		/// <summary>
		/// Restituisce il blocco corrispondente all'ObjectId indicato
		/// </summary>
		/// <param name="objectId"></param>
		/// <param name="cBlock"></param>
		internal static void GetBlockById(ObjectId objectId, out AcadBlock cBlock)
		{
			cBlock = null;
			if (Program.AnpDocument.DocumentDestroyed) return;
			// l'ObjectId deve essere valido e non cancellato
			if (!objectId.IsValid || objectId.IsErased) return;

			Document Document = Program.AnpDocument.ActiveDocument;
			using (Document.LockDocument())
			{
				AcadDatabase adDatabase = Program.AnpDocument.ActiveAcadDatabase;
				Int64 nObjId = objectId.OldIdPtr.ToInt64();
				cBlock = adDatabase.ObjectIdToObject(nObjId) as AcadBlock;
			}
		}//Fine GetBlockById

		/// <summary>
		/// Inserisce un blocco vuoto nel database, il blocco è importante che non sia visibile e non inserito
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <param name="nHandleVal"></param>
		/// <returns></returns>
		public static bool CreateBlock(string csBlockName, out ObjectId cBlockId, out long nHandleVal)
		{
			cBlockId = ObjectId.Null;
			nHandleVal = 0;
			if (Program.AnpDocument.DocumentDestroyed) return false;

			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				// If a block with that name already exists, its id and handle are returned and
				// nothing is created.
				if (GetBlock(csBlockName, out cBlockId))
				{
					// Restituisco l'id in valore così lo posso inserire nel Plugin2D!!
					DBObject Tmp;
					AnpPromptMng.GetEntityById(cBlockId, out Tmp);
					nHandleVal = Tmp.Handle.Value;
					return true;
				}

				try
				{
					AcadDatabase adDatabase = Program.AnpDocument.ActiveAcadDatabase;
					AcadBlocks adBlocks = adDatabase.Blocks;
					double[] PointArr = new double[3] { 0, 0, 0 };
					// The block is added at the origin as a definition only; no reference to it is
					// inserted.
					AcadBlock adBlock = adBlocks.Add(PointArr, csBlockName);
					cBlockId = new ObjectId(new IntPtr(adBlock.ObjectID));
					// Restituisco l'id in valore così lo posso inserire nel Plugin2D!!
					DBObject cTmp;
					AnpPromptMng.GetEntityById(cBlockId, out cTmp);
					nHandleVal = cTmp.Handle.Value;
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.AnpDocument.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}//Fine Create Block con ritorno handle

		/// <summary>
		/// Inserisce un blocco vuoto nel database, il blocco è importante che non sia visibile e non inserito
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <returns></returns>
		public static bool CreateBlock(string csBlockName, out ObjectId cBlockId)
		{
			cBlockId = ObjectId.Null;
			if (Program.AnpDocument.DocumentDestroyed) return false;

			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				if (GetBlock(csBlockName, out cBlockId))
				{
					return true;
				}

				try
				{
					AcadDatabase adDatabase = Program.AnpDocument.ActiveAcadDatabase;
					AcadBlocks adBlocks = adDatabase.Blocks;
					double[] PointArr = new double[3] { 0, 0, 0 };
					AcadBlock adBlock = adBlocks.Add(PointArr, csBlockName);
					// Only this overload marks new blocks as not explodable. Blocks that already
					// exist are returned unchanged.
					adBlock.Explodable = false;
					cBlockId = new ObjectId(new IntPtr(adBlock.ObjectID));
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.AnpDocument.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}//Fine Create Block

		/// <summary>
		/// Restituisce effettivametne true se è presente il blocco
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="cBlockId"></param>
		/// <returns></returns>
		public static bool GetBlock(string csBlockName, out ObjectId cBlockId)
		{
			cBlockId = ObjectId.Null;

			// Ottengo l'accesso esclusivo al database, no durante l'esecuzione di comandi
			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					AcadBlocks Blocks = GetBlocks();
					foreach (AcadBlock Block in Blocks)
					{
						// The comparison is an exact, case-sensitive string match.
						if (Block.Name == csBlockName)
						{
							long A = Block.ObjectID;
							cBlockId = new ObjectId(new IntPtr(A));
							return true;
						}
					}
					return false;
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.AnpDocument.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine GetBlock

		/// <summary>
		/// Restituisce gli id dei blocchi il cui nome inizia con csBlockType
		/// </summary>
		/// <param name="csBlockType"></param>
		/// <param name="cBlocksId"></param>
		/// <returns></returns>
		public static bool GetBlocks(string csBlockType, out List<ObjectId> cBlocksId)
		{
			cBlocksId = new List<ObjectId>();

			// Ottengo l'accesso esclusivo al database, no durante l'esecuzione di comandi
			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					AcadBlocks Blocks = GetBlocks();
					foreach (AcadBlock Block in Blocks)
					{
						// StartsWith(string) uses the current culture. An empty csBlockType
						// matches every block.
						if (!Block.Name.StartsWith(csBlockType)) continue;

						long A = Block.ObjectID;
						ObjectId idVal = new ObjectId(new IntPtr(A));
						cBlocksId.Add(idVal);
					}
				}
				catch (System.Exception ex)
				{
					Editor editor = Program.AnpDocument.ActiveEditor;
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
			return true;
		}//Fine GetBlocksByType

		/// <summary>
		/// Restituisce tutti i blocchi del documento attivo
		/// </summary>
		/// <returns></returns>
		public static AcadBlocks GetBlocks()
		{
			AcadDatabase adDatabase = Program.AnpDocument.ActiveAcadDatabase;
			AcadBlocks adBlocks = adDatabase.Blocks;
			return adBlocks;
		}//Fine GetBlocks

		/// <summary>
		/// Restituisce un array con gli id di tutti gli oggetti del documento che fanno
		/// riferimento al blocco con il nome indicato
		/// </summary>
		/// <param name="csBlockName"></param>
		/// <param name="objIdArray"></param>
		/// <returns></returns>
		public static bool GetBlockIdArrayByName(string csBlockName, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];

			Editor editor = Program.AnpDocument.ActiveEditor;
			if (Program.AnpDocument.DocumentDestroyed) return false;

			// Locka il documento per effettuare la ricerca
			Document Document = Program.AnpDocument.ActiveDocument;
			using (Document.LockDocument())
			{
				try
				{
					TypedValue[] tFilterList = new TypedValue[1]{
						new TypedValue((int)DxfCode.BlockName, csBlockName) };

					SelectionFilter filter = new SelectionFilter(tFilterList);

					// Seleziono tutti gli oggetti che rispettano il filtro
					PromptSelectionResult selRes = editor.SelectAll(filter);
					SelectionSet set = selRes.Value;

					if (set == null)
					{
						return false;
					}
					objIdArray = set.GetObjectIds();
					return true;
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.ToString());
					editor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine GetBlockIdArrayByName

		/// <summary>
		/// Elemina il blocco
		/// </summary>
		/// <param name="cBlockId"></param>
		public static bool Delete(ObjectId cBlockId)
		{
			Editor editor = Program.AnpDocument.ActiveEditor;

			if (Program.AnpDocument.DocumentDestroyed) return false;
			if (!cBlockId.IsValid || cBlockId.IsErased) return false;

			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				try
				{
					Database adDatabase = Program.AnpDocument.ActiveDatabase;

					using (Transaction trans = adDatabase.TransactionManager.StartTransaction())
					{
						// An id that is not a block definition returns false. The transaction is
						// then disposed without Commit, so nothing is erased.
						BlockTableRecord bt = trans.GetObject(cBlockId, OpenMode.ForWrite) as BlockTableRecord;
						if (bt == null) return false;
						bt.Erase();
						trans.Commit();
					}
					return true;
				}
				catch (System.Exception ex)
				{
					Editor editor1 = Program.AnpDocument.ActiveEditor;
					editor1.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}//Fine using
		}//Fine Delete
		public static string LastError = "";

		/// <summary>
		/// Come CreateBlock, attraverso una transazione sul database del documento attivo
		/// </summary>
		public static bool CreateBlockTr(string csBlockName, out ObjectId cBlockId, out long nHandleVal)
		{
			cBlockId = ObjectId.Null;
			nHandleVal = 0;
			if (Program.AnpDocument.DocumentDestroyed) return false;

			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				Database cCurDB = document.Database;
				using (Transaction ta = cCurDB.TransactionManager.StartTransaction())
				{
					bool bOk = CreateBlockOneTr(cCurDB, ta, csBlockName, out cBlockId, out nHandleVal);
					ta.Commit();
					return bOk;
				}
			}
		}

		public static bool CreateBlockTransaction(string csBlockName, out ObjectId cBlockId)
		{
			return CreateBlockTr(csBlockName, out cBlockId, out long _);
		}

		/// <summary>
		/// Crea (o ritrova) la definizione di blocco vuota nella transazione indicata
		/// </summary>
		public static bool CreateBlockOneTr(Database cCurDB, Transaction ta, string csBlockName, out ObjectId cBlockId, out long nHandleVal)
		{
			cBlockId = ObjectId.Null;
			nHandleVal = 0;
			try
			{
				BlockTable bt = (BlockTable)ta.GetObject(cCurDB.BlockTableId, OpenMode.ForRead);
				if (bt.Has(csBlockName))
				{
					cBlockId = bt[csBlockName];
				}
				else
				{
					BlockTableRecord btr = new BlockTableRecord();
					btr.Name = csBlockName;
					btr.Origin = Autodesk.AutoCAD.Geometry.Point3d.Origin;
					bt.UpgradeOpen();
					cBlockId = bt.Add(btr);
					ta.AddNewlyCreatedDBObject(btr, true);
				}
				nHandleVal = cBlockId.Handle.Value;
				return true;
			}
			catch (System.Exception ex)
			{
				LastError = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Come GetBlocks, attraverso una transazione: gli id delle definizioni il cui nome inizia con csBlockType
		/// </summary>
		public static bool GetBlocksTransaction(string csBlockType, out List<ObjectId> cBlocksId)
		{
			cBlocksId = new List<ObjectId>();
			if (!GetBlocksDBObjectTransaction(csBlockType, out List<DBObject> cBlocks)) return false;
			foreach (DBObject cBlock in cBlocks)
				cBlocksId.Add(cBlock.ObjectId);
			return true;
		}

		public static bool GetBlocksDBObjectTransaction(string csBlockType, out List<DBObject> cBlocks)
		{
			cBlocks = new List<DBObject>();
			if (Program.AnpDocument.DocumentDestroyed) return false;

			Document document = Program.AnpDocument.ActiveDocument;
			using (document.LockDocument())
			{
				Database cCurDB = document.Database;
				using (Transaction ta = cCurDB.TransactionManager.StartTransaction())
				{
					BlockTable bt = (BlockTable)ta.GetObject(cCurDB.BlockTableId, OpenMode.ForRead);
					foreach (ObjectId cId in bt)
					{
						BlockTableRecord btr = (BlockTableRecord)ta.GetObject(cId, OpenMode.ForRead);
						if (btr.Name.StartsWith(csBlockType))
							cBlocks.Add(btr);
					}
					ta.Commit();
				}
			}
			return true;
		}

		/// <summary>
		/// Come Delete, attraverso una transazione
		/// </summary>
		public static bool DeleteTr(ObjectId cBlockId)
		{
			return Delete(cBlockId);
		}
	}
}
