using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    //Parametri della conversione dei tratteggi in polilinee (e solidi estrusi): layer di destinazione e soglie
    public class CAnHatch2PolyContext
    {
        //Layer delle polilinee 2D e dei solidi estrusi
        public string Layer2D { get; set; } = "MTP_PLANT2D";
        public string Layer3D { get; set; } = "MTP_PLANT3D";
        //Layer delle regioni: interni, aperture, stanze
        public string LayerINT { get; set; } = "MTP_INT";
        public string LayerOPN { get; set; } = "MTP_OPN";
        public string LayerROOM { get; set; } = "MTP_ROOM";
        //Altezza di estrusione (0: nessun solido)
        public double ExtrudeLen { get; set; }
        //Area oltre la quale l'oggetto piu' grande viene scartato
        public double BiggerArea { get; set; }
        //Fattore di forma sotto il quale la polilinea non e' una stanza
        public double FormFactor { get; set; }

        //Crea i layer di destinazione
        public void Create()
        {
            ObjectId cLayerId;
            foreach (string csLayer in new[] { Layer2D, Layer3D, LayerINT, LayerOPN, LayerROOM })
            {
                if (!string.IsNullOrEmpty(csLayer))
                    AnpLayerMng.Create(csLayer, out cLayerId);
            }
        }
    }
}
