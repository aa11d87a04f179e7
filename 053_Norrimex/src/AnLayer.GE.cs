namespace Norrimex
{
    /// <summary>
    /// Lo stato del layer del disegno che legge l'esportazione KML (AnWgs84CoordMng): visibile, congelato,
    /// bloccato e colore (indice AutoCAD, come testo).
    /// </summary>
    public partial class AnLayer
    {
        public bool IsVisible { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public string ColorIndex { get; set; }
    }
}
