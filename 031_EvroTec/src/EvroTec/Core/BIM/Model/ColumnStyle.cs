using System.Collections.Generic;

namespace EvroTec.Core.BIM.Model
{
    // ═══════════════════════════════════════════════════════════════════════════
    //  ColumnStyle — Modello dati per tipi di pilastro
    //
    //  DEFINIZIONE:
    //   - StyleName: identificativo (es. "PIL_30x30")
    //   - Shape: geometria (Rectangular | Circular)
    //   - Width: larghezza (X per rettangolare, diametro per circolare)
    //   - Depth: profondità (Y per rettangolare, ignorato per circolare)
    //   - Material: tipo materiale (opzionale, per schedule)
    // ═══════════════════════════════════════════════════════════════════════════

    public class ColumnStyle
    {
        /// <summary>Nome univoco del tipo (es. "PIL_30x30", "PIL_R30")</summary>
        public string StyleName { get; set; }

        /// <summary>Forma geometrica del pilastro</summary>
        public ColumnShape Shape { get; set; }

        /// <summary>
        /// Dimensioni:
        /// - Rectangular: Width = asse X, Depth = asse Y
        /// - Circular: Width = diametro, Depth ignorato
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Ignored for circular shapes. The constructor sets it to Width when no positive value is
        /// given.
        /// </summary>
        public double Depth { get; set; }

        /// <summary>Materiale/calcestruzzo (opzionale, per schedule)</summary>
        public string Material { get; set; } = "CLS";

        public ColumnStyle() { }

        /// <summary>Shorthand constructor</summary>
        public ColumnStyle(string name, ColumnShape shape, double width,
                          double depth = 0, string material = "CLS")
        {
            StyleName = name;
            Shape = shape;
            Width = width;
            // A depth of zero or less means a square section, so ("PIL_30x30", 0.30) gives 0.30 x
            // 0.30. For circles this copies the diameter into Depth.
            Depth = depth > 0 ? depth : width;  // quadrato default
            Material = material;
        }
    }

    // ═══════════════════════════════════════════════════════════════════════════
    //  ColumnStyleManager — Registry dei tipi di pilastro
    //
    //  USAGE:
    //   ColumnStyle style = ColumnStyleManager.Get("PIL_30x30");
    //   ColumnStyle circular = ColumnStyleManager.Get("PIL_R30");
    // ═══════════════════════════════════════════════════════════════════════════

    public static class ColumnStyleManager
    {
        private static readonly Dictionary<string, ColumnStyle> _styles;

        static ColumnStyleManager()
        {
            // Default comparer, so names match case-sensitively here, unlike the window catalogue.
            _styles = new Dictionary<string, ColumnStyle>();

            // ─── RETTANGOLARI ─────────────────────────────────────────────
            Register(new ColumnStyle("PIL_30x30", ColumnShape.Rectangular, 0.30));
            // Width 0.30 on X and depth 0.50 on Y.
            Register(new ColumnStyle("PIL_30x50", ColumnShape.Rectangular, 0.30, 0.50));
            Register(new ColumnStyle("PIL_40x40", ColumnShape.Rectangular, 0.40));

            // ─── CIRCOLARI ────────────────────────────────────────────────
            Register(new ColumnStyle("PIL_R30", ColumnShape.Circular, 0.30));
            Register(new ColumnStyle("PIL_R40", ColumnShape.Circular, 0.40));
        }

        /// <summary>
        /// A later style with the same name replaces the earlier one, built-ins included.
        /// </summary>
        public static void Register(ColumnStyle style) =>
            _styles[style.StyleName] = style;

        /// <summary>
        /// A null name returns null instead of throwing from the dictionary lookup.
        /// </summary>
        public static ColumnStyle? Get(string name) =>
            name != null && _styles.TryGetValue(name, out var s) ? s : null;

        public static IEnumerable<string> StyleNames => _styles.Keys;
    }
}
