using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Salva e legge RoofModel come XRecord "BIM_TETTO" su un'entità 2D del disegno.
    /// </summary>
    public static class RoofRepository
    {
        /// <summary>
        /// This key must match across Save, Load, HasRoofData and Remove. It is separate from the
        /// ramp key BIM_RAMP.
        /// </summary>
        private const string BIM_KEY = "BIM_TETTO";

        /// <summary>
        /// Salva (o sovrascrive) i dati Tetto come XRecord sull'entità indicata.
        /// [0]=double LowerOffset | [1]=double UpperOffset | [2]=double Thickness | [3]=double SlopeFactor | [4]=string MaterialName
        /// </summary>
        public static void Save(Transaction tr, ObjectId entityId, RoofModel model)
        {
            // Values are read back by position. Index 4, the material, is optional on load, so
            // older four-value records still load with "CLS".
            var rb = new ResultBuffer(
                new TypedValue(40, model.LowerOffset),
                new TypedValue(40, model.UpperOffset),
                new TypedValue(40, model.Thickness),
                new TypedValue(40, model.SlopeFactor),
                new TypedValue(1, model.MaterialName ?? "CLS")
            );
            BimLayerUtils.WriteXRecord(tr, entityId, BIM_KEY, rb);
        }

        /// <summary>
        /// Legge i dati Tetto dall'XRecord. Ritorna null se non presente.
        /// </summary>
        public static RoofModel? Load(Transaction tr, ObjectId entityId)
        {
            try
            {
                var rb = BimLayerUtils.ReadXRecord(tr, entityId, BIM_KEY);
                if (rb == null) return null;

                var tvs = rb.AsArray();
                // Four values is the minimum, because a missing material falls back to "CLS".
                if (tvs.Length < 4) return null;

                return new RoofModel
                {
                    LowerOffset  = Convert.ToDouble(tvs[0].Value),
                    UpperOffset  = Convert.ToDouble(tvs[1].Value),
                    Thickness    = Convert.ToDouble(tvs[2].Value),
                    SlopeFactor  = Convert.ToDouble(tvs[3].Value),
                    MaterialName = tvs.Length >= 5 ? (tvs[4].Value as string) ?? "CLS" : "CLS",
                };
            }
            catch { return null; }
        }

        /// <summary>True se l'entità ha già i dati Tetto.</summary>
        public static bool HasRoofData(ObjectId entityId, Transaction tr)
            => BimLayerUtils.HasXRecord(tr, entityId, BIM_KEY);

        /// <summary>Rimuove l'XRecord BIM_TETTO dall'entità.</summary>
        public static bool Remove(Transaction tr, ObjectId entityId)
            => BimLayerUtils.RemoveXRecord(tr, entityId, BIM_KEY);

        /// <summary>
        /// Ritorna tutti gli oggetti 2D chiusi (Polyline closed, Circle, Spline chiusa) del
        /// model space che hanno un RoofModel, con il relativo layer.
        /// </summary>
        public static List<(ObjectId Id, RoofModel Model, string Layer)> GetAll(Database db, Transaction tr)
        {
            var results = new List<(ObjectId, RoofModel, string)>();
            // This scans only model space, unlike the ramp search, which uses the current space.
            var ms = (BlockTableRecord)tr.GetObject(
                Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices.GetBlockModelSpaceId(db),
                OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                try
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;

                    // Accetta Polyline closed, Circle, Spline closed
                    bool isValidShape = ent is Autodesk.AutoCAD.DatabaseServices.Polyline pl && pl.Closed
                                     || ent is Autodesk.AutoCAD.DatabaseServices.Circle
                                     || ent is Autodesk.AutoCAD.DatabaseServices.Spline s && s.Closed;
                    // Open polylines, open splines and other entity types are skipped even if they
                    // carry BIM_TETTO data.
                    if (!isValidShape) continue;

                    var model = Load(tr, id);
                    if (model != null)
                        results.Add((id, model, ent.Layer));
                }
                catch { }
            }
            return results;
        }
    }
}
