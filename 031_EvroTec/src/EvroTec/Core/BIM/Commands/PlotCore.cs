/*
 * Plain mutable holders with no behaviour: ProspTagParams carries a boundary ObjectId,
 * ProspLineParams carries a WCS pick point, two axis vectors and two flags, and ProspResult
 * gathers created ObjectIds and messages.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
namespace EvroTec.Core.BIM.Commands;

public sealed class ProspTagParams
{
    public Autodesk.AutoCAD.DatabaseServices.ObjectId BoundaryId;
}

public sealed class ProspLineParams
{
    public Autodesk.AutoCAD.Geometry.Point3d PickWcs;
    public Autodesk.AutoCAD.Geometry.Vector3d AxisVertical;
    public Autodesk.AutoCAD.Geometry.Vector3d AxisHorizontal;
    public bool DoVertical;
    public bool DoHorizontal;
}

public sealed class ProspResult
{
    public int Created;
    /// <summary>
    /// The list fields are readonly, but the lists themselves can still be changed. Created is a
    /// separate counter and is not computed from CreatedIds.Count.
    /// </summary>
    public readonly List<ObjectId> CreatedIds = new List<ObjectId>();
    public readonly List<string> Messages = new List<string>();
}
