using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using ADBX = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Colors = Autodesk.AutoCAD.Colors;
using App = Autodesk.AutoCAD.ApplicationServices;
using ACINT = Autodesk.AutoCAD.Interop;
using ACADBX = Autodesk.AutoCAD.Interop.Common;
using ACADCOMMON = Autodesk.AutoCAD.Interop.Common;

namespace DorbeVan
{
	/// <summary>
	/// Classe statica di interazione con il prompt di AutoCAD.;
	/// contiene metodi per la visualizzazione di messaggi  e per gestire istruzioni su documento CAD
	/// in particolare per disegnare e gestire dati di tipo grafico.;
	/// </summary>
	class SgPromptMng
	{
		#region  Prompt AutoCAD - funzioni

		/// <summary>
		/// restituisce un punto selezionato.;
		/// </summary>
		/// <param name="cPoint">il punto selezionato.;</param>
		/// <param name="csPrompt">stringa di richiesta.;</param>
		/// <returns>returns:
		/// 0   = SUCCESS;
		/// 1   = ERROR
		/// 2   = NOTFORWHATEVER
		/// 3   = NORMALINEND (sta per rorzare l'input del punto)
		/// </returns>
		public int SelectPoint(out SgPoint3d cPoint, string csPrompt)
		{
			// check prompt text;
			if (string.IsNullOrEmpty(csPrompt))
			{
				csPrompt = "\nSelect a single point";
			}
			// cPoint is always assigned, so on any non-zero return it holds a default point.
			cPoint = new SgPoint3d();

			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return 1;

			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				// header di richiesta da prompt;
				PromptPointOptions cPointOptions = new PromptPointOptions(csPrompt);
				// AllowNone lets the user press Enter with no point, which gives PromptStatus.None
				// and return code 3.
				cPointOptions.AllowNone = true;

				// esegue richiesta del punto da prompt;
				Editor cEd = Program.Document.ActiveEditor;
				PromptPointResult cPointRes = cEd.GetPoint(cPointOptions);
				if (cPointRes.Status == PromptStatus.Error)
				{
					return 1;
				}
				else if (cPointRes.Status == PromptStatus.Cancel)
				{
					return 2;
				}
				else if (cPointRes.Status == PromptStatus.None)
				{
					return 3;
				}
				// A point is returned only for statuses other than Error, Cancel and None.
				cPoint = new SgPoint3d(cPointRes.Value.X, cPointRes.Value.Y, cPointRes.Value.Z);
			}

			return 0;
		}
		/// <summary>
		/// seleziona un entità (filtro per tipo) dal documento CAD restituendo il suo ident.;
		/// </summary>
		/// <param name="csType">stringa del tipo dell'entità da selezionare (nullo se tutti).;</param>
		/// <param name="csPrompt">stringa di richiesta nel prompt.;</param>
		/// <returns>ritorna:
		/// 0   = SUCCESS;
		/// 1   = ERROR
		/// 2   = NOTFORWHATEVER
		/// </returns>
		public static int SelectEntity(string csType, string csPrompt, out long nObjectId)
		{
			nObjectId = 0;

			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return 1;

			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				if (string.IsNullOrEmpty(csPrompt))
				{
					csPrompt = "Select a single entity";
				}

				// imposta la selezione dell'entità (single only)
				Editor cEd = Program.Document.ActiveEditor;
				PromptSelectionOptions cSelOptions = new PromptSelectionOptions();
				cSelOptions.MessageForAdding = csPrompt;
				cSelOptions.SingleOnly = true;

				// crea il filtro;
				PromptSelectionResult cSelRes;
				if (!string.IsNullOrEmpty(csType))
				{
					// DXF group code 0 filters by entity type name, for example "LINE" or
					// "LWPOLYLINE".
					TypedValue[] pTypes = new TypedValue[1] { new TypedValue(0, csType) };
					SelectionFilter cTypeFilter = new SelectionFilter(pTypes);

					// esegue la selezione dell'entità (op. con il filtro predefinito);
					cSelRes = cEd.GetSelection(cSelOptions, cTypeFilter);
				}
				else
				{
					// ... oppure senza filtro;
					cSelRes = cEd.GetSelection(cSelOptions);
				}
				if (cSelRes.Status == PromptStatus.Error)
				{
					return 1;
				}
				else if (cSelRes.Status == PromptStatus.Cancel)
				{
					return 2;
				}

				// preleva l'id entità dal SelectionSet;
				SelectionSet cSelSet = cSelRes.Value;
				// An empty selection is reported with the same code as a cancel.
				if (cSelSet == null)
				{
					return 2;
				}

				// ritorna l'entità ispezionata;
				Database cDb = Program.Document.ActiveDatabase;
				using (Transaction myT = cDb.TransactionManager.StartTransaction())
				{
					try
					{
						ObjectId[] pObjId = cSelSet.GetObjectIds();
						foreach (ADBX.ObjectId cId in pObjId)
						{
							// Only the first id is used: the loop returns at once. The pointer is
							// kept whole, so it stays valid on a 64-bit process.
							nObjectId = cId.OldIdPtr.ToInt64();
							myT.Commit();
							return 0;
						}
						myT.Commit();
					}
					catch
					{
						return 1;
					}
				}
			}

			// Reached when the selection set holds no ids.
			return 2;
		}
		/// <summary>
		/// estrae molteplici entità da un documento (con filtro eventuale sul tipo).;
		/// </summary>
		/// <param name="csType">stringa del tipo di entità.;</param>
		/// <param name="csPrompt">stringa di prompt da documento.;</param>
		/// <param name="cEntitiesId">parametro di output dove si estrarranno le entità.;</param>
		/// <returns>ritorna :
		/// 0   = SUCCESS;
		/// 1   = ERROR
		/// 2   = NOTFORWHATEVER
		/// </returns>
		public static int SelectEntities(string csType, string csPrompt, out List<long> cEntitiesId)
		{
			cEntitiesId = new List<long>();

			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return 1;

			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				if (string.IsNullOrEmpty(csPrompt))
				{
					csPrompt = "Select a single entity";
				}

				// imposta la selezione multietntità;
				PromptSelectionOptions cSelOptions = new PromptSelectionOptions();
				cSelOptions.MessageForAdding = csPrompt;
				cSelOptions.SingleOnly = false;
				// With AllowDuplicates off, picking the same entity twice adds it only once.
				cSelOptions.AllowDuplicates = false;

				// esegue la selezione dell'entità (op. con il filtro predefinito);
				Editor cEd = Program.Document.ActiveEditor;
				PromptSelectionResult cSelRes;
				if (!string.IsNullOrEmpty(csType))
				{
					TypedValue[] pTypes = new TypedValue[1] { new TypedValue(0, csType) };
					SelectionFilter cTypeFilter = new SelectionFilter(pTypes);
					cSelRes = cEd.GetSelection(cSelOptions, cTypeFilter);// seleziona tutti gli elementi de tipo ...
				}
				else
				{
					cSelRes = cEd.GetSelection(cSelOptions);// senza filtro;
				}

				if (cSelRes.Status == PromptStatus.Error)
				{
					return 1;
				}
				else if (cSelRes.Status == PromptStatus.Cancel)
				{
					return 2;
				}

				// preleva l'id entità dal SelectionSet;
				SelectionSet cSelSet = cSelRes.Value;
				if (cSelSet == null)
				{
					return 2;
				}

				// ritorna l'entità ispezionata;
				try
				{
					ObjectId[] pObjId = cSelSet.GetObjectIds();
					foreach (ADBX.ObjectId cId in pObjId)
					{
						// Each id pointer is kept whole, the same as in SelectEntity.
						cEntitiesId.Add(cId.OldIdPtr.ToInt64());
					}
					return 0;
				}
				catch (System.Exception ex)
				{
					Editor ed = Program.Document.ActiveEditor;
					ed.WriteMessage("Unexpected Error: " + ex.ToString());
					return 1;
				}
			}
		}
		/// <summary>
		/// restituisce l'oggetto entità DBObject in corrispondenza di un ident entità.;
		/// </summary>
		/// <param name="cObjectId">ObjectId di ingresso.;</param>
		/// <param name="cEntity">DBObject di uscita.;</param>
		/// <returns>ritorna <b>false</b> se qualcosa è andato male.;</returns>
		public static bool GetEntityById(ADBX.ObjectId cObjectId, out ADBX.DBObject cEntity)
		{
			cEntity = null;

			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return false;

			// These checks come before the lock and transaction, so an invalid or erased id never
			// opens a transaction.
			if ((cObjectId.IsValid == false) || (cObjectId.IsErased == true))
			{
				return false;
			}
			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				Database cDb = Program.Document.ActiveDatabase;
				using (Transaction myT = cDb.TransactionManager.StartTransaction())
				{
					// The object is returned after the transaction ends, so callers should read
					// only simple values such as Handle and not keep it open.
					cEntity = myT.GetObject(cObjectId, OpenMode.ForRead);
					myT.Commit();
					return true;
				}
			}
		}
		/// <summary>
		/// Inserisce a documento un oggetto immagine.
		/// </summary>
		/// <param name="csFileName">percorso dell'immagine.;</param>
		/// <param name="cPoint1">punto dove inserire l'immagine.;</param>
		/// <param name="csCurLayer">nome del layer in cui inserire l'immagine.;</param>
		/// <param name="dScaleFactor">fattore di scala dell'immagine.;</param>
		/// <param name="dRotation">rotazione dell'immagine (in radianti).;</param>
		/// <returns>ritorna Id univoco dell'immagine inserita.;</returns>
		public static long InsertRasterImage(string csFileName, SgPoint3d cPoint1, string csCurLayer, double dScaleFactor, double dRotation)
		{
			long nHandle = 0;

			try
			{
				// istanzia l'oggetto documento ed effettua il lock del documento;
				Document cDoc = Program.Document.ActiveDocument;
				using (DocumentLock cLock = cDoc.LockDocument())
				{
					ACADBX.AcadDatabase pAcDb = Program.Document.ActiveAcadDatabase;
					// Insertion uses the COM model space of the active database; scale and
					// rotation are passed straight through, with rotation in radians.
					ACADBX.AcadRasterImage pAcRaster = pAcDb.ModelSpace.AddRaster(csFileName, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dScaleFactor, dRotation);
					if (!string.IsNullOrEmpty(csCurLayer))
					{
						pAcRaster.Layer = csCurLayer;
					}
					// Zero also stands for failure, since every exception is mapped to it.
					nHandle = pAcRaster.ObjectID;
				}
			}
			catch
			{
				nHandle = 0;
			}

			return nHandle;
		}
		/// <summary>
		/// restituisce il manico (handle) di un'entità dato il suo Id;
		/// </summary>
		/// <param name="cId">Id di entità.;</param>
		/// <param name="nHandle">manico di output.;</param>
		/// <returns>ritorna <b>false</b> se qualcosa è andato male.;</returns>
		public static bool GetHandleByObjectId(long cId, out long nHandle)
		{
			nHandle = 0;

			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return false;

			ADBX.DBObject cEntity;
			// The id is the OldIdPtr taken above, turned back into a pointer to rebuild the
			// ObjectId.
			bool bIsOk = GetEntityById(cId, out cEntity);
			if (bIsOk == false)
			{
				return false;
			}
			nHandle = cEntity.Handle.Value;
			return true;
		}
		/// <summary>
		/// restituisce un'entità data la sua ObjectId Autocad.;
		/// </summary>
		/// <param name="cObjectId">Id di input.;</param>
		/// <param name="cEntity">entità DBObject.;</param>
		/// <returns>ritorna <b>false</b> se qualcosa è andato male.;</returns>
		public static bool GetEntityById(long cObjectId, out ADBX.DBObject cEntity)
		{
			ADBX.ObjectId dObjId = new ObjectId((System.IntPtr)cObjectId);// assegna il valore all'ObjectId (v.doc. ADN www.autodesk.com)
			return GetEntityById(dObjId, out cEntity);
		}
		/// <summary>
		/// esegue la rigenerazione del documento.;
		/// </summary>
		public static void Regen()
		{
			Program.Document.ActiveDocument.Editor.Regen();
		}
		/// <summary>
		/// Stampa una stringa nel prompt di AutoCAD.;
		/// </summary>
		/// <param name="csText">testo del messaggio.;</param>
		public static void EditorWriteMessage(string csText)
		{
			// check if doc is destroyed
			if (Program.Document.DocumentDestroyed)
				return;

			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				// scrive nell'editor di AutoCAD;
				Editor cEd = Program.Document.ActiveEditor;
				cEd.WriteMessage(csText);
			}
		}
		/// <summary>
		/// intervallo di zoom di AutoCAD.;
		/// </summary>
		public static void ZoomExt()
		{
			ACINT.AcadApplication cAcApp = (ACINT.AcadApplication)App.Application.AcadApplication;
			cAcApp.Application.ZoomExtents();
		}
		/// <summary>
		/// intervallo di zoom di AutoCAD con specifica del punto centrale.;
		/// </summary>
		/// <param name="cPoint">Punto di input.;</param>
		public static void Zoom(Point3d cPoint)
		{
			double[] pPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };
			ACINT.AcadApplication cAcApp = (ACINT.AcadApplication)App.Application.AcadApplication;
			// 60 is passed as the magnification or height for ZoomCenter, in drawing units.
			cAcApp.Application.ZoomCenter(pPt, 60);
		}
		/// <summary>
		/// intervallo di zoom di AutoCAD con specifica del punto centrale e fattore di scala.;
		/// </summary>
		/// <param name="cPoint">punto di input.;</param>
		/// <param name="nZoom">fattore di zoom.;</param>
		public static void Zoom(Point3d cPoint, int nZoom)
		{
			double[] pPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };
			ACINT.AcadApplication cAcApp = (ACINT.AcadApplication)App.Application.AcadApplication;
			cAcApp.Application.ZoomCenter(pPt, nZoom);
		}
		/// <summary>
		/// disegna una campitura di ingresso (polilinea di id <b>pPolyId</b> colore associato all'int <b>nColorIndex</b> tipo di campitura <b>csHatchType</b> layer <b>csLayer</b>).;
		/// </summary>
		/// <param name="pPolyId">id della Polilinea.;</param>
		/// <param name="csLayer">layer su cui metter ela polilinea.;</param>
		/// <param name="nColorIndex">tinta di tipo ACAD standard (0 - 255) da applicare alla campitura.;</param>
		/// <param name="csHatchType">tipo di tratteggio AutoCAD (ANSI31, Solid).;</param>
		/// <returns>-</returns>
		public static ACADBX.AcadHatch DrawHatch(ADBX.ObjectId pPolyId, string csLayer, int nColorIndex, string csHatchType)
		{
			// fattore di modifica del verso della normale alla campitura;
			int nMult = 1;
			if (string.IsNullOrEmpty(csHatchType))
			{
				csHatchType = "SOLID";// di default imposta campitura SOLID;
			}
			if (pPolyId.IsErased || !pPolyId.IsValid)
			{
				return null;
			}
			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				// istanza il database di riferimento ed inizia una transazione;
				Database cDb = HostApplicationServices.WorkingDatabase;
				Transaction cTransaction = cDb.TransactionManager.StartTransaction();
				// istanzia l'oggetto editor;
				Editor cEd = App.Application.DocumentManager.MdiActiveDocument.Editor;
				using (cTransaction)
				{
					try
					{
						// apri la tabella dei blocchi in scrittura;
						BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cDb.BlockTableId, OpenMode.ForWrite);
						// apri la tabella dei blocchi su record di modello in scrittura;
						BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

						// istanzia le collezioni di oggetti necessari;
						Point2d cPtCollection = new Point2d(0, 0);
						ObjectIdCollection cObjectIdCollection = new ObjectIdCollection();
						cObjectIdCollection.Add(pPolyId);

						// istanzia l'oggetto campitura;
						Hatch cHatch = new Hatch();
						// nMult is always 1 here, so the normal is always +Z.
						Vector3d cVectNormal = new Vector3d(0 * nMult, 0 * nMult, 1 * nMult);
						cHatch.Normal = cVectNormal;
						cHatch.Elevation = 0;
						cHatch.ColorIndex = nColorIndex;
						cHatch.SetHatchPattern(HatchPatternType.PreDefined, csHatchType);
						if (!string.IsNullOrEmpty(csLayer))
						{
							cHatch.Layer = csLayer;
						}

						// aggiungi campitura al database;
						cBlockTableRecord.AppendEntity(cHatch);
						cTransaction.AddNewlyCreatedDBObject(cHatch, true);

						// collega la campitura alla geometria emendata e valuta hatch;
						cHatch.Associative = true;
						// The loop is built from the polyline id; the boundary must be closed or
						// AppendLoop throws, which returns null.
						cHatch.AppendLoop(HatchLoopTypes.Default, cObjectIdCollection);
						cHatch.EvaluateHatch(true);

						// The downgrade comes after the entity is appended, since appending needs
						// the record open for write.
						cBlockTableRecord.DowngradeOpen();// riapre il record in sola lettura;

						// metti polilinea e campitura in background;
						cObjectIdCollection.Add(cHatch.ObjectId);
						DrawOrderTable cDrawOrderTable = (DrawOrderTable)cTransaction.GetObject(cBlockTableRecord.DrawOrderTableId, OpenMode.ForWrite);
						cDrawOrderTable.MoveToBottom(cObjectIdCollection);

						// commit della transazione e ritorno dell'oggetto campitura;
						cTransaction.Commit();
						// AcadObject is read after Commit, so the COM wrapper refers to the
						// committed hatch.
						ACADBX.AcadHatch pAcHatch = cHatch.AcadObject as ACADBX.AcadHatch;
						return pAcHatch ?? null;// ritorna l'oggetto di campitura;
					}
					catch
					{
						return null;
					}
				}
			}
		}
		/// <summary>
		/// Imposta il colore di un'entità tramite il valore di indice colore;
		/// </summary>
		/// <param name="cObjectId">Id dell'entità di cui cambiare il colore.;</param>
		/// <param name="nColorIndex">valore dell'indice colore (da AutoCAD).;</param>
		/// <returns>ritorna <b>false</b> se qualcosa è andato male.;</returns>
		public static bool SetColorEntity(ADBX.ObjectId cObjectId, short nColorIndex)
		{
			ADBX.DBObject cEntity = null;

			// eseguo controlli di tipo;
			if ((cObjectId == ADBX.ObjectId.Null) || (cObjectId.IsValid == false) || (cObjectId.IsErased == true))
			{
				return false;
			}
			// istanzia l'oggetto documento ed effettua il lock del documento;
			Document cDoc = Program.Document.ActiveDocument;
			using (DocumentLock cLock = cDoc.LockDocument())
			{
				// preleva entità spaziale;
				Database cDb = Program.Document.ActiveDatabase;
				try
				{
					Transaction myT = cDb.TransactionManager.StartTransaction();
					using (myT)
					{
						cEntity = myT.GetObject(cObjectId, OpenMode.ForWrite);// open entity;
						// A DBObject that is not an Entity gives null, and setting Color then
						// throws; the catch turns that into false.
						Entity cEnt = cEntity as Entity;// converte a entità tramite cast;
						// ByAci takes indices 0 to 256, where 0 means ByBlock and 256 means
						// ByLayer; other values throw and return false.
						cEnt.Color = Colors.Color.FromColorIndex(ColorMethod.ByAci, nColorIndex);// cambia il colore con l'indice;
						myT.Commit();
						return true;
					}
				}
				catch
				{
					return false;
				}
			}
		}
		#endregion
	}
}
