using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace EvroTec.Core.BIM.Model
{
    // ============================================================
    // LANDING MODEL (PIANEROTTOLO)
    // ============================================================

    /// <summary>
    /// Classe che gestisce i parametri di un pianerottolo.
    /// </summary>
    public class LandingModel
    {
        /// <summary>Nome del pianerottolo (es. "P1", "P2")</summary>
        public string LandingName { get; set; } = "P1";

        /// <summary>Quota TOP del pianerottolo (= upper source of truth, world Z, m)</summary>
        public double TopZ { get; set; }

        /// <summary>Spessore del pianerottolo</summary>
        public double Thickness { get; set; } = 0.2;

        /// <summary>Quota BOTTOM calcolata: TopZ - Thickness</summary>
        public double BottomZ => TopZ - Thickness;

        /// <summary>Handle AutoCAD della scala collegata a questo pianerottolo</summary>
        public string ConnectedStairHandle { get; set; } = "";

        /// <summary>Se true, TopZ è stata inherited dalla scala (source of truth = scala)</summary>
        public bool TopZInherited { get; set; }

        /// <summary>Layer AutoCAD dove risiede il pianerottolo</summary>
        public string SourceLayer { get; set; } = "";
    }
}
