using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.IO;

namespace EvroTec.Support.Manager
{
	internal class AnBlockMngr
	{
		/// <summary>
		/// Copies every named, non-layout block definition from a chosen DWG into the document's
		/// block table.
		/// </summary>
		public static void Import2DBlock(Document doc)
		{
			if (doc == null) return;
			// Usare FileDialog per scegliere il file. Non l'ho fatto perchè il FileDlog è nullo durante il caricamento di Autocad
			PromptOpenFileOptions fileOptions = new PromptOpenFileOptions(EvroTec.Properties.Resource.msgTemplateBlock ?? string.Empty)
			{
				Filter = "DWG (*.dwg)|*.dwg",
				InitialDirectory = AnDirectoryMngr.Block2DResourceDirectory()
			};
			// Prompts through the editor command line and not a Windows file dialog.
			PromptFileNameResult fileResult = doc.Editor.GetFileNameForOpen(fileOptions);
			if (fileResult.Status != PromptStatus.OK) return;

			if (!File.Exists(fileResult.StringResult))
			{
				doc.Editor.WriteMessage("\n " + EvroTec.Properties.Resource.msgImportBlockFailedNoFile + " " + fileResult);
				return;
			}

			using (Database sourceDb = new Database(false, true))
			{
				// The last argument makes missing xrefs and fonts get ignored instead of aborting
				// the read.
				sourceDb.ReadDwgFile(fileResult.StringResult, FileOpenMode.OpenForReadAndAllShare, true, string.Empty);
				ObjectIdCollection idColl = new ObjectIdCollection();

				using (Transaction tr = sourceDb.TransactionManager.StartTransaction())
				{
					var bt = (BlockTable)tr.GetObject(sourceDb.BlockTableId, OpenMode.ForRead);
					foreach (ObjectId id in bt)
					{
						BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
						// Layout records (*Model_Space, *Paper_Space) and anonymous or starred
						// blocks are skipped; only user-named definitions are cloned.
						if (!btr.IsLayout && !btr.IsAnonymous && !btr.Name.StartsWith("*"))
							idColl.Add(id);
					}

					tr.Commit();
				}
				// A file with no user blocks leaves the document unchanged.
				if (idColl.Count == 0) return;

				// Writing to the active document from outside a command context requires a
				// document lock.
				using (doc.LockDocument())
				{
					Database destDb = doc.Database;
					IdMapping idMap = new IdMapping();
					// Replace overwrites any existing definition that has the same name.
					sourceDb.WblockCloneObjects(idColl, destDb.BlockTableId, idMap, DuplicateRecordCloning.Replace, false);
				}
			}
		}

	}
}
