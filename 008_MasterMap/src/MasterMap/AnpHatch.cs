using Autodesk.AutoCAD.DatabaseServices;

namespace MasterMap
{
    /// <summary>
    /// Contorno (polilinea), colore e retino di un tratteggio da scrivere in un DWG (AnpPromptMng.SaveDwg).
    /// </summary>
    public class AnpHatch
    {
        private Polyline m_cPoly;
        private short m_nColorIndex;
        private HatchPatternType m_cPatternType = HatchPatternType.PreDefined;
        private string m_csPatternName = "SOLID";

        public Polyline Polyline { get { return m_cPoly; } set { m_cPoly = value; } }
        public short ColorIndex { get { return m_nColorIndex; } set { m_nColorIndex = value; } }
        public HatchPatternType PatternType { get { return m_cPatternType; } set { m_cPatternType = value; } }
        public string PatternName { get { return m_csPatternName; } set { m_csPatternName = value; } }
    }
}
