using Norrimex.Class.Support;
using Norrimex.Class.Utility;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex.Class.JIG_Interactive
{
    /// <summary>
    /// Colour choice for the preview line while a wall is being placed.
    /// </summary>
    public enum LineColorMode
    {
        /// <summary>Autocontrasto: colore opposto allo sfondo viewport</summary>
        AutoContrast,
        /// <summary>Rosso fisso</summary>
        Red
    }

    /// <summary>
    /// Stroke pattern for the preview line; Continuous is the default.
    /// </summary>
    public enum LinePattern
    {
        /// <summary>Continua (solido, default)</summary>
        Continuous,

        /// <summary>Tratteggiata</summary>
        Dashed,

        /// <summary>Punteggiata</summary>
        Dotted
    }
}
