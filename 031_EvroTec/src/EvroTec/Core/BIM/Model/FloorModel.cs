namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Both offsets default to 0, so a new floor has zero Thickness until UpperOffset is raised.
    /// </summary>
    public class FloorModel
    {
        public const string TAG = "SOLAIO";

        /// <summary>Quota estradosso rispetto all'elevazione piano [m].</summary>
        public double UpperOffset { get; set; }

        /// <summary>Quota intradosso [m].</summary>
        public double LowerOffset { get; set; } = 0.00;

        /// <summary>Spessore calcolato.</summary>
        public double Thickness => UpperOffset - LowerOffset;

        /// <summary>Nome materiale del solaio.</summary>
        public string MaterialName { get; set; } = "CLS";

        /// <summary>Tipo BIM del solaio (Stratigraphy, strati isolanti).</summary>
        public FloorBimTypeRef BimType { get; set; } = new FloorBimTypeRef();
    }
}
