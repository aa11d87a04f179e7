/*
 * Holds a polyline's logical color and line pattern, and derives from them the AutoCAD color code
 * and linetype name used for rendering.
 */
namespace Norrimex.Class.JIG_Interactive
{
    public class PolylineStyleModel
    {
        // Colore logico
        public LineColorMode ColorMode { get; set; }

        // Line type logico (NON AutoCAD diretto)
        public LinePattern LinePattern { get; set; }

        // ✅ derivati (supporto rendering)
        public string ColorCode
        {
            get
            {
                return ColorMode == LineColorMode.Red
                    ? "ACI:1"
                    : "ACI:7"; // AutoCAD auto contrast
            }
        }

        public string LinetypeName
        {
            get
            {
                // Dashed and Dotted map to their named linetypes, and any other pattern value
                // falls back to Continuous.
                return LinePattern switch
                {
                    LinePattern.Dashed => "DASHED",
                    LinePattern.Dotted => "DOTTED",
                    _ => "Continuous"
                };
            }
        }
    }
}
