using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Norrimex
{
    internal partial class AnLayerMng
    {
        /// <summary>
        /// I layer del disegno con il loro stato, con il layer corrente segnato.
        /// </summary>
        public bool GetLayers(out List<AnLayer> cLayers)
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

        /// <summary>
        /// Rende corrente il layer con quell'identificativo.
        /// </summary>
        public bool SetCurrentLayer(long nLayerId)
        {
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    ObjectId id = m_cPromptMng.GetObjectId(nLayerId);
                    if (id.IsNull)
                        return false;
                    doc.Database.Clayer = id;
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
