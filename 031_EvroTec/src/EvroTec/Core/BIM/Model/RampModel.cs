namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Rappresenta una rampa come volume solido classificato.
    /// 
    /// STRUTTURA:
    ///    SlabThicknessStart : spessore all'estremità bassa
    ///    SlabThicknessEnd   : spessore all'estremità alta
    ///    Side               : lato della rampa
    ///    WidthLeft/Right    : larghezze a sinistra e a destra
    /// </summary>
    public class RampModel
    {
        // =========================================================================
        //  CHIAVI XRECORD
        // =========================================================================

        public const string XREC_KEY = "BIM_RAMP";
        /// <summary>
        /// Key for the source data stored alongside the ramp's own record under XREC_KEY. Any code
        /// that reads or writes a ramp must use these same constants, or data saved earlier will no
        /// longer be found.
        /// </summary>
        public const string XREC_SRC = "RAMP_SRC";
        /// <summary>
        /// Format version of the stored ramp record. Raise it whenever the layout of stored values
        /// changes, so that readers can tell old records from new ones and skip or convert the ones
        /// they do not expect.
        /// </summary>
        public const int XREC_VERSION = 1;

        // =========================================================================
        //  Z ASSOLUTE
        // =========================================================================

        /// <summary>Z assoluta alla base della rampa</summary>
        public double BaseZAbsolute { get; set; } = 0.0;

        /// <summary>Z assoluta alla sommità della rampa</summary>
        public double TopZAbsolute { get; set; } = 0.0;

        // =========================================================================
        //  IDENTIFICAZIONE
        // =========================================================================

        /// <summary>Nome rampa es. RP1, RP2…</summary>
        public string RampName { get; set; } = "RP1";

        // =========================================================================
        //  TIPOLOGIA FORMA RAMPA
        // =========================================================================

        /// <summary>Lato della rampa</summary>
        public RampSide Side { get; set; } = RampSide.Axis;

        // =========================================================================
        //  LARGHEZZE
        // =========================================================================

        /// <summary>Larghezza a sinistra.</summary>
        public double WidthLeft { get; set; } = 0.6;

        /// <summary>Larghezza a destra.</summary>
        public double WidthRight { get; set; } = 0.6;

        // =========================================================================
        //  SPESSORI SOLETTA
        // =========================================================================

        /// <summary>Spessore soletta (verticale) all'estremità Z BASSA della Rampa</summary>
        public double SlabThicknessStart { get; set; }

        /// <summary>Spessore soletta (verticale) all'estremità Z ALTA della Rampa</summary>
        public double SlabThicknessEnd { get; set; }

        // =========================================================================
        //  PARAMETRI CALCOLATI
        // =========================================================================

        /// <summary>Lunghezza proiettata sul piano XY</summary>
        public double TransitionLength { get; set; } = 0.0;

        /// <summary>Dislivello tra i livelli in unità di disegno</summary>
        public double LevelInterval { get; set; } = 0.0;

        /// <summary>Dislivello totale = TopZAbsolute - BaseZAbsolute</summary>
        public double TotalRise => TopZAbsolute - BaseZAbsolute;

        /// <summary>Larghezza totale = WidthLeft + WidthRight</summary>
        public double TotalWidth => WidthLeft + WidthRight;

        // =========================================================================
        //  PROPRIETÀ COMPUTATE
        // =========================================================================

        /// <summary>True se geometria valida (dislivello sufficiente e larghezze &gt;0)</summary>
        public bool IsValid => TotalRise > 1e-6 &&
                               (Side == RampSide.Both || TotalWidth > 1e-6);

        // =========================================================================
        //  LAYER SORGENTE
        // =========================================================================

        /// <summary>Layer DWG secondario lungo il quale è stata rilevata la Rampa</summary>
        public string SourceLayer { get; set; } = "";

        // =========================================================================
        //  CONNESSIONE LANDING
        // =========================================================================

        /// <summary>Handle della curva destra</summary>
        public string RightCurveHandle { get; set; } = "";

        /// <summary>Handle del landing collegato</summary>
        public string ConnectedLandingHandle { get; set; } = "";
    }
}
