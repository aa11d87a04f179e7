using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    /// <summary>
    /// Un albero della scena: il blocco inserito (XData BLOCKTREE*), la sua posizione e il file
    /// del modello nella libreria alberi (cartella e nome file).
    /// </summary>
    public class RensavikTree
    {
        public ObjectId BlockId;
        public String Name = "";
        public String FolderName = "";
        public String FileName = "";
        public double X;
        public double Y;
        public double Z;
    }
}
