using Autodesk.AutoCAD.Colors;

namespace ZenriTra.Class.AnpBase
{
    /// <summary>
    /// contiene info sulla gestione del colore in autocad
    /// </summary>
    public class AnpColorMngr
    {
        /// <summary>
        /// AutoCAD colour, colour index and a flag for whether the colour applies.
        /// </summary>
        public Color AcColor { get; set; }
        public int ColorIndex { get; set; }
        public bool UseColor { get; set; }
    }


}
