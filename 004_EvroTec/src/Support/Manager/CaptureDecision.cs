using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

#pragma warning disable CA1416

namespace EvroTec.Support.Manager;

/// <summary>Decisione dell'utente nella preview di una cattura.</summary>
public enum CaptureDecision
{
    /// <summary>
    /// Continue is the default value, which matters because CapturePreviewForm relies on it as its
    /// initial accept decision.
    /// </summary>
    Continue,
    Cancel,
    /// <summary>
    /// Both replace members close the preview with Retry and tell the caller which source to use
    /// next.
    /// </summary>
    ReplaceFromCapture,
    ReplaceFromFile
}
