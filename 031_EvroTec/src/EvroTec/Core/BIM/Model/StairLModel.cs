using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System;

namespace EvroTec.Core.BIM.Model
{
    // ============================================================
    // STAIR L-DWG MODEL
    // ============================================================

    /// <summary>
    /// Lato della scala: Destra o Sinistra.
    /// </summary>
    public enum StairSide { Right, Left }

    /// <summary>
    /// Classe che gestisce i parametri di una scala a L.
    /// </summary>
    public class StairLModel
    {
        /// <summary>Nome della scala (es. "S1")</summary>
        public string StairName { get; set; } = "S1";

        /// <summary>Lato della scala: Destra o Sinistra rispetto alla direzione di salita</summary>
        public StairSide Side { get; set; } = StairSide.Right;

        /// <summary>Quota assoluta di inizio scala — SOURCE OF TRUTH (world Z, m)</summary>
        public double BaseZAbsolute { get; set; } = 0.0;

        /// <summary>Quota assoluta di arrivo scala — SOURCE OF TRUTH (world Z, m)</summary>
        public double TopZAbsolute { get; set; } = 0.0;

        /// <summary>Larghezza della scala</summary>
        public double Width { get; set; } = 1.2;

        /// <summary>Numero di gradini — user-defined (default 10)</summary>
        public int StepsCount { get; set; } = 10;

        /// <summary>Profondità della pedata senza aggetto (default 0.3 m)</summary>
        public double TreadDepth { get; set; } = 0.3;

        /// <summary>Aggetto della pedata (default 0.02 m)</summary>
        public double Overhang { get; set; } = 0.02;

        /// <summary>Spessore visivo della pedata (default 0.04 m)</summary>
        public double TreadThickness { get; set; } = 0.04;

        /// <summary>Spessore soletta estremità inferiore (base)</summary>
        public double SlabThicknessStart { get; set; }

        /// <summary>Spessore soletta estremità superiore (top)</summary>
        public double SlabThicknessEnd { get; set; }

        /// <summary>Layer AutoCAD dove risiede la scala</summary>
        public string SourceLayer { get; set; } = "";

        /// <summary>Handle AutoCAD del pianerottolo collegato</summary>
        public string ConnectedLandingHandle { get; set; } = "";

        // ============================================================
        // CALCOLI DERIVATI
        // ============================================================

        /// <summary>Alzata = (TopZ - BaseZ) / StepsCount — SEMPRE uniforme</summary>
        public double RiserHeight
        {
            // Example: base 0.0, top 2.8, 16 steps gives a riser of 0.175 m, and with a tread
            // thickness of 0.04 the riser thickness is 0.135 m.
            get
            {
                // A zero or negative step count yields a riser of 0 rather than a division by zero
                // or a negative height.
                if (StepsCount <= 0) return 0;
                // Inverted quotes (TopZ below BaseZ) give a negative riser, e.g. base 3.0, top
                // 0.0, 10 steps gives -0.3.
                return (TopZAbsolute - BaseZAbsolute) / StepsCount;
            }
        }

        /// <summary>Spessore alzata = RiserHeight - TreadThickness (si aggiusta se RiserHeight cambia)</summary>
        public double RiserThickness => Math.Max(0, RiserHeight - TreadThickness);

        /// <summary>Salita totale = TopZ - BaseZ</summary>
        public double TotalRise => TopZAbsolute - BaseZAbsolute;
    }
}
