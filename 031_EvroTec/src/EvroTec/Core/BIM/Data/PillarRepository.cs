using System;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Lettura e scrittura dei dati del pilastro da blocco (PIL_*) nel dizionario estensioni del
    /// riferimento di blocco, come ColumnRepository per i pilastri da sezione.
    /// </summary>
    public static class PillarRepository
    {
        /// <summary>Chiave dell'XRecord del pilastro da blocco.</summary>
        private const string KEY = "BIM_PILLAR";

        /// <summary>Prefisso dei nomi dei blocchi pilastro.</summary>
        private const string BLOCK_PREFIX = "PIL_";

        /// <summary>Carica il modello; null se l'entità non ha dati di pilastro.</summary>
        public static PillarModel Load(Transaction tr, ObjectId id)
        {
            Entity obj = (Entity)tr.GetObject(id, OpenMode.ForRead);
            ResultBuffer rb = obj.GetXRecordData(tr, KEY);
            if (rb == null) return null;
            TypedValue[] data = rb.AsArray();
            rb.Dispose();

            // Struttura: [String TAG, String Material, String BlockName, double BaseOffset, double TopOffset, short Source]
            if (data.Length < 6 || (string)data[0].Value != PillarModel.TAG) return null;
            return new PillarModel
            {
                MaterialName = (string)data[1].Value,
                BlockName = (string)data[2].Value,
                BaseOffset = (double)data[3].Value,
                TopOffset = (double)data[4].Value,
                Source = (PillarSource)Convert.ToInt32(data[5].Value)
            };
        }

        /// <summary>Scrive il modello nell'XRecord dell'entità.</summary>
        public static void Save(Transaction tr, ObjectId id, PillarModel model)
        {
            Entity obj = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            using (var rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, PillarModel.TAG),
                new TypedValue((int)DxfCode.Text, model.MaterialName ?? ""),
                new TypedValue((int)DxfCode.Text, model.BlockName ?? ""),
                new TypedValue((int)DxfCode.Real, model.BaseOffset),
                new TypedValue((int)DxfCode.Real, model.TopOffset),
                new TypedValue((int)DxfCode.Int16, (short)model.Source)))
            {
                obj.SetXRecord(tr, KEY, rb);
            }
        }

        /// <summary>Vero se l'entità ha già i dati di pilastro.</summary>
        public static bool HasPillarData(ObjectId id, Transaction tr)
        {
            var rb = ((Entity)tr.GetObject(id, OpenMode.ForRead)).GetXRecordData(tr, KEY);
            if (rb != null) { rb.Dispose(); return true; }
            return false;
        }

        /// <summary>Vero se il riferimento è di un blocco pilastro (nome effettivo "PIL_...").</summary>
        public static bool IsPillarBlock(BlockReference br, Transaction tr)
        {
            if (br == null) return false;
            ObjectId defId = br.IsDynamicBlock ? br.DynamicBlockTableRecord : br.BlockTableRecord;
            var btr = (BlockTableRecord)tr.GetObject(defId, OpenMode.ForRead);
            return btr.Name.StartsWith(BLOCK_PREFIX, StringComparison.OrdinalIgnoreCase);
        }
    }
}
