using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Converte tra metri (unità interne del codice) e unità del disegno AutoCAD.
    /// 
    /// Uso:
    ///   double u = DrawingUnitHelper.M(db, 3.5);   // 3.5 metri → unità disegno
    ///   double m = 1.75 / DrawingUnitHelper.GetFactor(db); // unità disegno → metri
    /// </summary>
    public static class DrawingUnitHelper
    {
        /// <summary>
        /// Fattore: unità del disegno per 1 metro.
        /// Mm → 1000, Cm → 100, Metri → 1, Inch → 39.3701, Piedi → 3.28084
        /// </summary>
        public static double GetFactor(Database db)
        {
            // Any INSUNITS value not listed here, including unitless drawings, falls back to 1.0,
            // so such a drawing is treated as if it were in metres. For example, M(db, 3.5)
            // returns 3.5 there, not 3500.
            switch (db.Insunits)
            {
                case UnitsValue.Millimeters: return 1000.0;
                case UnitsValue.Centimeters: return 100.0;
                case UnitsValue.Meters: return 1.0;
                // 1 / 0.0254, because one inch is exactly 0.0254 m. Using the full precision keeps
                // round trips through metres stable.
                case UnitsValue.Inches: return 39.37007874015748;
                // 1 / 0.3048, because one foot is exactly 0.3048 m.
                case UnitsValue.Feet: return 3.280839895013123;
                default: return 1.0;
            }
        }
        /// <summary>
        /// Suffisso leggibile dell'unità (per log e dialoghi).
        /// </summary>
        public static string GetSuffix(Database db)
        {
            // The cases must stay in step with GetFactor, so a formatted value never shows a
            // suffix that disagrees with the factor used. The generic "u" pairs with the 1.0
            // fallback.
            switch (db.Insunits)
            {
                case UnitsValue.Millimeters: return "mm";
                case UnitsValue.Centimeters: return "cm";
                case UnitsValue.Meters: return "m";
                case UnitsValue.Inches: return "in";
                case UnitsValue.Feet: return "ft";
                default: return "u";
            }
        }
        /// <summary>Converte metri → unità disegno.</summary>
        public static double M(Database db, double meters)
            => meters * GetFactor(db);
        /// <summary>Formatta un valore in unità disegno come stringa leggibile con il suffisso dell'unità.</summary>
        public static string Format(Database db, double drawingUnits)
            => $"{drawingUnits:F3} {GetSuffix(db)}";
    }
}
