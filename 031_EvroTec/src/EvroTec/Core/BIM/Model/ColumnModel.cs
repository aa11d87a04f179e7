namespace EvroTec.Core.BIM.Model
{
    // ═══════════════════════════════════════════════════════════════════════════
    //  ColumnModel — Modello dati per pilastri parametrici
    //
    //  Un pilastro è definito da:
    //   - StyleName: tipo (es. "PIL_30x50"), vedi ColumnStyleManager
    //   - BaseOffset / TopOffset: scostamenti alla base e in sommità
    //   - Rotation: rotazione del pilastro
    // ═══════════════════════════════════════════════════════════════════════════

    public class ColumnModel
    {
        /// <summary>
        /// Name used to tag column log messages. A column with a null or empty StyleName has
        /// IsParametric false.
        /// </summary>
        public const string TAG = "PILASTRO";
        // ─── Identity (REQUIRED) ───────────────────────────────────────────

        /// <summary>Stile del pilastro (es. "PIL_30x50")</summary>
        public string StyleName { get; set; }


        // ─── Parametric overrides (OPTIONAL) ───────────────────────────────

        /// <summary>Scostamento alla base del pilastro.</summary>
        public double BaseOffset { get; set; }

        /// <summary>Scostamento in sommità del pilastro.</summary>
        public double TopOffset { get; set; }

        /// <summary>Rotazione del pilastro.</summary>
        public double Rotation { get; set; }

        // ─── Metadata ──────────────────────────────────────────────────────

        /// <summary>
        /// True se al pilastro è assegnato uno stile (StyleName non vuoto).
        /// </summary>
        public bool IsParametric => !string.IsNullOrEmpty(StyleName);
    }
}
