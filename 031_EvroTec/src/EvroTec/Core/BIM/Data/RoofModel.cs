using System;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Parametri di configurazione di un Tetto.
    /// I dati vengono salvati come XRecord "BIM_TETTO" sulla curva chiusa 2D
    /// che ne definisce il perimetro (Polyline / Spline / Circle).
    /// </summary>
    public class RoofModel
    {
        /// <summary>Offset spessore sotto la curva.</summary>
        public double LowerOffset { get; set; } = 0.0;

        /// <summary>Offset spessore sopra la curva.</summary>
        public double UpperOffset { get; set; } = 0.0;

        /// <summary>Spessore del tetto.</summary>
        public double Thickness { get; set; }

        /// <summary>
        /// Fattore di pendenza della tavola: 1.0 = 45°, 0.2 = 11.3°, 1.5 = 56.3°.
        /// tan(angle) = SlopeFactor → angle = atan(SlopeFactor).
        /// </summary>
        public double SlopeFactor { get; set; } = 1.0;

        /// <summary>Pendenza in gradi, ricavata da SlopeFactor (tan⁻¹).</summary>
        public double SlopeDegrees => Math.Atan(SlopeFactor) * 180.0 / Math.PI;

        /// <summary>Nome materiale da usare nel Solid3d 3D.</summary>
        public string MaterialName { get; set; } = "CLS";
    }
}
