using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpModelMng
    {
        //Salva il modello sostituendo la lista dei layer
        public static bool SaveModel(string csModelName, List<AnpLayer> cLayersSel, ObjectId cBlockId)
        {
            return SaveModel(csModelName, cLayersSel, cBlockId, true);
        }

        //Aggiunge il layer al modello (se non c'è già) e salva il modello
        public bool UpdateModel(string csLayerName, AnpModel cModel)
        {
            if (cModel == null || string.IsNullOrEmpty(csLayerName)) return false;
            if (!cModel.Layers.Exists(l => l.Name == csLayerName))
            {
                AnpLayerMng.Create(csLayerName, out ObjectId cLayerId);
                cModel.Layers.Add(new AnpLayer(csLayerName, cLayerId));
            }
            return SaveModel(cModel.Name, cModel.Layers, cModel.ObjectId, true);
        }
    }
}
