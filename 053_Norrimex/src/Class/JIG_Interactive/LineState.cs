/*
 * Declares three line styles, continuous, dashed and dotted; with no explicit values they are
 * numbered 0, 1 and 2 in that order.
 */
using Norrimex.Class.Diagnostic;
using Norrimex.Class.JIG_Interactive;
using Norrimex.Class.Support;
using Norrimex.Class.Utility;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Norrimex.Class.JIG_Interactive
{
    public enum LineState
    {
        Continuous,
        Dashed,
        Dotted
    }
}
