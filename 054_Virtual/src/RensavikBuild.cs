using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    /// <summary>
    /// Un edificio: la polilinea d'impronta (XData PLBUILDINGS*), il layer, l'altezza, il colore,
    /// la polilinea 3D creata sulla superficie e se la base e' stata presa dalla superficie.
    /// </summary>
    public class RensavikBuild
    {
        public ObjectId ObjectId;
        public String LayerName = "";
        public decimal Height;
        public String Color = "";
        public ObjectId IdPolyline3D;
        public int IsOnSurface;
    }
}
