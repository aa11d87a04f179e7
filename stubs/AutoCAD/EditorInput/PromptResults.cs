// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>Status and text of an answered prompt (StringResult holds the keyword or string).</summary>
    public partial class PromptResult
    {
        public PromptResult() { }
        internal PromptResult(PromptStatus status, string text) { Status = status; StringResult = text; }
        public PromptStatus Status { get; internal set; }
        public string StringResult { get; internal set; }
        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }

    public partial class PromptPointResult : PromptResult
    {
        public PromptPointResult() { }
        internal PromptPointResult(PromptStatus status, string text, Point3d value) : base(status, text) { Value = value; }
        public Point3d Value { get; internal set; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        public PromptEntityResult() { }
        internal PromptEntityResult(PromptStatus status, string text, ObjectId id, Point3d picked) : base(status, text) { ObjectId = id; PickedPoint = picked; }
        public ObjectId ObjectId { get; internal set; }
        public Point3d PickedPoint { get; internal set; }
    }

    public partial class PromptNestedEntityResult : PromptEntityResult
    {
        public PromptNestedEntityResult() { }
        public ObjectId[] GetContainers() => new ObjectId[0];
        public Matrix3d Transform => Matrix3d.Identity;
    }

    public partial class PromptDoubleResult : PromptResult
    {
        public PromptDoubleResult() { }
        internal PromptDoubleResult(PromptStatus status, string text, double value) : base(status, text) { Value = value; }
        public double Value { get; internal set; }
    }

    public partial class PromptIntegerResult : PromptResult
    {
        public PromptIntegerResult() { }
        internal PromptIntegerResult(PromptStatus status, string text, int value) : base(status, text) { Value = value; }
        public int Value { get; internal set; }
    }

    public partial class PromptFileNameResult : PromptResult
    {
        public PromptFileNameResult() { }
        internal PromptFileNameResult(PromptStatus status, string text) : base(status, text) { }
        public bool ReadOnly => false;
    }

    public partial class PromptSelectionResult
    {
        public PromptSelectionResult() { }
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }
}
