using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Exception = System.Exception;
using ZenriTra.Class.AnpBase;

namespace ZenriTra.Class.AnpManagement
{
  /// <summary>
  /// Reads the external references of the active drawing.
  /// </summary>
  public class AnpXRefMng
  {
    /// <summary>
    /// elenca i riferimenti esterni del disegno attivo
    /// </summary>
    /// <param name="cReferences"> elenco dei riferimenti esterni trovati</param>
    /// <returns> true se l'elenco è stato letto</returns>
    public static bool ListExternalReferences(out List<AnpXRef> cReferences)
    {
      // The list is created before the try, so callers get an empty list, never null, even when
      // the method returns false.
      cReferences = new List<AnpXRef>();
      try
      {
        Autodesk.AutoCAD.ApplicationServices.Document oDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        Database db = oDoc.Database;

        // Get the BlockTable
        using (oDoc.LockDocument())
        {
          using (Transaction tr = db.TransactionManager.StartTransaction())
          {
            BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

            // Iterate through all block table records
            foreach (ObjectId objId in blockTable)
            {
              BlockTableRecord blockTableRecord = tr.GetObject(objId, OpenMode.ForRead) as BlockTableRecord;

              // Check if it's an external reference
              if (blockTableRecord.IsFromExternalReference)
              {
                // Unloaded references are still listed, flagged through IsUnloaded.
                cReferences.Add(new AnpXRef(blockTableRecord.Name, blockTableRecord.PathName, blockTableRecord.IsUnloaded));
              }
            }
            tr.Commit();
          }
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
