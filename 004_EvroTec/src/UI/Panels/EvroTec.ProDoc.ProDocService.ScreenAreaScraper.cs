/*
 * Lists how a burst of area captures can end, including a retry of the selection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

#pragma warning disable CA1416

namespace EvroTec.UI.Panels;

public enum CaptureBurstEnd
{
    Completed,
    Cancelled,
    SelectionEnded,
    Busy,
    Failed,
    RetrySelection
}
