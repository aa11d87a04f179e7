using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Norrimex
{
    internal partial class AnLayerMng
    {
        /// <summary>
        /// Il layer con quel nome, con il suo stato (visibile, congelato, bloccato, colore).
        /// </summary>
        public bool GetLayerByName(string csLayer, out AnLayer cLayer)
        {
            cLayer = null;
            List<AnLayer> cLayers;
            if (!GetAllLayers(out cLayers))
                return false;
            cLayer = cLayers.Find(l => string.Equals(l.Name, csLayer, StringComparison.OrdinalIgnoreCase));
            return cLayer != null;
        }

        /// <summary>
        /// Tutti i layer del disegno con il loro stato.
        /// </summary>
        public bool GetAllLayers(out List<AnLayer> cLayers)
        {
            cLayers = new List<AnLayer>();
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    Database db = doc.Database;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        LayerTable table = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                        foreach (ObjectId id in table)
                        {
                            LayerTableRecord layer = (LayerTableRecord)ta.GetObject(id, OpenMode.ForRead);
                            AnLayer cLayer = new AnLayer();
                            cLayer.Name = layer.Name;
                            cLayer.Id = m_cPromptMng.GetObjectIdValue(id);
                            cLayer.IsCorrente = id == db.Clayer;
                            cLayer.IsVisible = !layer.IsOff;
                            cLayer.IsFrozen = layer.IsFrozen;
                            cLayer.IsLocked = layer.IsLocked;
                            cLayer.ColorIndex = layer.Color.ColorIndex.ToString();
                            cLayers.Add(cLayer);
                        }
                        ta.Commit();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
