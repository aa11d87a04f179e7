/*
 * Holds the data for a layer-based extrusion. It has an init-only parameter record whose defaults
 * can come from the drawing's current layer. The other classes are mutable holders for per-layer
 * info, section profiles, per-entity jobs, reference lines, an aggregate plan, a nesting matrix
 * and one build result. The plan gathers lists of these holders, and every list field starts empty
 * so later code can append without null checks. No geometry is computed here; these types only
 * carry state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using ShApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Properties are init-only, so values are fixed once built; any property not set keeps its
    /// default, giving metre scale and FlipDown false.
    /// </summary>
    public sealed record LayerExtrudeParams
    {
        /// <summary>
        /// Model units per millimetre when the drawing is in metres.
        /// </summary>
        public const double UnitsPerMmMeters = 0.001;

        /// <summary>
        /// Layer to extrude.
        /// </summary>
        public string SourceLayer { get; init; } = null!;

        /// <summary>Composite scale: model units per millimetre. 1.0 = mm, 0.001 = m.</summary>
        public double UnitsPerMm { get; init; } = UnitsPerMmMeters;

        public bool FlipDown { get; init; }

        /// <summary>Defaults derived from the drawing's current layer.</summary>
        public static LayerExtrudeParams FromCurrentLayer(Document doc)
        {
            // Only SourceLayer is assigned, so UnitsPerMm stays at 0.001 and FlipDown at false;
            // the current layer's name becomes the layer to extrude.
            string current = LayerExtrudeCommand.ReadCurrentLayerName(doc.Database);
            return new LayerExtrudeParams { SourceLayer = current };
        }
    }

    internal sealed class LayerExtrudeLayerInfo
    {
        public string Name = "", N = "";
        public double XMm, YMm, ZDeg;
        public Color Color = null!;
    }

    internal sealed class LayerExtrudeSection
    {
        public ObjectId Id;
        public bool IsHole;
        public List<Point2d> Verts = [];
        public string Layer = "";
        public List<ObjectId> HoleIds = [];
    }

    internal sealed class LayerExtrudeJob
    {
        public ObjectId SourceId;
        public string SourceHandle = "", EntityType = "Polyline";
        public double XMm, YMm, TaperDeg;
        public Color Color = null!;
        public bool IsClosed;
        public string Layer = "", LeadHandle = "";
        public Point2d PathStart;
        public List<ObjectId> MemberIds = [];
        public List<ObjectId> HoleIds = [];
        public bool IsHole;
        public bool IsMerged;

        public ObjectId SectionId = ObjectId.Null;
        public double SectionDistance;

        public string SectionLayer = "";
        /// <summary>
        /// The -1 vertex index and ObjectId.Null section id are placeholders until a section is
        /// assigned to the job.
        /// </summary>
        public int SectionVertex = -1;
        public List<ObjectId> SectionHoleIds = [];

        public string? SkipReason;
        /// <summary>
        /// True only if all three checks pass; for example a job with SkipReason null but IsMerged
        /// true yields false, as does any job with a SkipReason set.
        /// </summary>
        public bool ProducesSolid => SkipReason == null && !IsHole && !IsMerged;
    }

    internal sealed class LayerExtrudeRefLine
    {
        public string Handle = "";
        public Point3d Start, End;
    }

    internal sealed class LayerExtrudePlan
    {
        public string Prefix = "";
        public string TargetLayer = "";
        public string VoidLayerName = "";
        public bool VoidLayerExists;
        public Color VoidColor = null!;
        public List<ObjectId> VoidIds = [];
        public string RefLayerName = "";
        public bool RefLayerExists;
        public List<LayerExtrudeRefLine> RefLines = [];
        public List<LayerExtrudeLayerInfo> MainLayers = [];
        public List<string> SectionLayers = [];
        public List<LayerExtrudeSection> Sections = [];
        public List<LayerExtrudeJob> Jobs = [];
        public int Ignored;
        public List<string> IgnoredInfo = [];
    }

    internal sealed class LayerExtrudeNesting
    {
        /// <summary>
        /// Starts as a 0×0 matrix and empty arrays, so they must be reallocated to the needed size
        /// before any indexing.
        /// </summary>
        public bool[,] Contains = new bool[0, 0];
        public bool[] IsHole = [];
        public int[] Root = [];
    }

    internal sealed class LayerExtrudeBuild
    {
        /// <summary>
        /// Every member is nullable, so a result may carry a Solid, an Error or both unset; readers
        /// must check each before use.
        /// </summary>
        public Solid3d? Solid;
        public string? Error;
        public string? Note;
        public double? PrismVolume;
        public Extents3d? ProfileExtents;
        public Point3d? Start;
        public Vector3d? Tangent;
    }
}
