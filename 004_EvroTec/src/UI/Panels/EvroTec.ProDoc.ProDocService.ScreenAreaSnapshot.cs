/*
 * Contract for saving the area between two drawing corners to a file, reporting success and the
 * captured content size.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

#pragma warning disable CA1416

namespace EvroTec.UI.Panels;

public interface IAreaSnapshot
{
    bool TrySnapshot(Autodesk.AutoCAD.Geometry.Point3d corner1, Autodesk.AutoCAD.Geometry.Point3d corner2,
        string path, out Size contentSize);
}
