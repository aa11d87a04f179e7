namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// With the default offsets (Upper 0, Lower -0.30) Thickness is 0.30; it turns negative if
    /// LowerOffset is set above UpperOffset.
    /// </summary>
    public class CeilingModel
    {
        public const string TAG = "SOFFITTO";

        /// <summary>Quota estradosso rispetto all'elevazione piano [m].</summary>
        public double UpperOffset { get; set; }

        /// <summary>
        /// Quota intradosso [m]. Negativo = spessore verso il basso (caso tipico).
        /// </summary>
        public double LowerOffset { get; set; } = -0.30;

        /// <summary>Spessore calcolato.</summary>
        public double Thickness => UpperOffset - LowerOffset;

        /// <summary>Nome materiale.</summary>
        public string MaterialName { get; set; } = "CLS";
    }
}
