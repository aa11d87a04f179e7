using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace TalroVio.Class
{
    /// <summary>Blocchi del disegno attivo: names and counts of block references.</summary>
    public static class AnpBlockMng
    {
        /// <summary>The name of the block the reference inserts; empty when there is none.</summary>
        public static string GetBlockName(BlockReference cBlockRef)
        {
            if (cBlockRef == null) return "";
            return cBlockRef.Name ?? "";
        }

        /// <summary>The native pointer of the block definition (the same for every reference of the block).</summary>
        public static IntPtr GetBlockNameAsIntPtr(BlockReference cBlockRef)
        {
            if (cBlockRef == null) return IntPtr.Zero;
            return cBlockRef.BlockTableRecord.OldIdPtr;
        }

        /// <summary>How many references of the block are in model space.</summary>
        public static int ListBlocks(string csBlockName)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            int n = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    var br = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                    if (br != null && string.Equals(br.Name, csBlockName, StringComparison.OrdinalIgnoreCase)) n++;
                }
                tr.Commit();
            }
            return n;
        }
    }
}
