// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Hatch : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        /// <summary>The loops appended, each built from its boundary objects when appended.</summary>
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.HatchLoop> loops = new System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.HatchLoop>();

        public Hatch() { }
        public virtual void AppendLoop(Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes hatchLoopTypes, Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection)
        {
            var loop = new Autodesk.AutoCAD.DatabaseServices.HatchLoop { LoopType = hatchLoopTypes, Curves = new Autodesk.AutoCAD.Geometry.Curve2dCollection() };
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in objectIdCollection)
            {
                switch (id.Target)
                {
                    // a lone polyline is a polyline loop: its vertices with their bulges
                    case Autodesk.AutoCAD.DatabaseServices.Polyline pl when objectIdCollection.Count == 1:
                        loop.IsPolyline = true;
                        loop.Polyline = new Autodesk.AutoCAD.DatabaseServices.BulgeVertexCollection();
                        for (int i = 0; i < pl.NumberOfVertices; i++) loop.Polyline.Add(new Autodesk.AutoCAD.DatabaseServices.BulgeVertex(pl.GetPoint2dAt(i), pl.GetBulgeAt(i)));
                        break;
                    case Autodesk.AutoCAD.DatabaseServices.Polyline pl:
                        for (int i = 0; i < pl.NumberOfVertices - (pl.Closed ? 0 : 1); i++)
                            loop.Curves.Add(new Autodesk.AutoCAD.Geometry.LineSegment2d(pl.GetPoint2dAt(i), pl.GetPoint2dAt((i + 1) % pl.NumberOfVertices)));
                        break;
                    case Autodesk.AutoCAD.DatabaseServices.Line l:
                        loop.Curves.Add(new Autodesk.AutoCAD.Geometry.LineSegment2d(new Autodesk.AutoCAD.Geometry.Point2d(l.StartPoint.X, l.StartPoint.Y), new Autodesk.AutoCAD.Geometry.Point2d(l.EndPoint.X, l.EndPoint.Y)));
                        break;
                    default:
                        throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "The AutoCAD stand-in builds hatch loops from polylines and lines only.");
                }
            }
            loops.Add(loop);
            NotifyModified();
        }
        public virtual void AppendLoop(int index, Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) => AppendLoop((Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes)index, objectIdCollection);
        public virtual double Area { get; set; }
        public virtual bool Associative { get; set; }
        public virtual Autodesk.AutoCAD.Colors.Color BackgroundColor { get; set; }
        public virtual double Elevation { get; set; }
        public virtual void EvaluateHatch(bool flag) { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetAssociatedObjectIds() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchLoop GetLoopAt(int index) => loops[index];
        public virtual double GradientAngle { get; set; }
        public virtual bool GradientOneColorMode { get; set; }
        public virtual double GradientShift { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchObjectType HatchObjectType { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchStyle HatchStyle { get; set; }
        public virtual void InsertLoopAt() { }
        public virtual bool IsGradient { get; set; }
        public virtual bool IsSolidFill { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes LoopTypeAt { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; } = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        public virtual int NumberOfLoops { get => loops.Count; set { } }
        public virtual double PatternAngle { get; set; }
        public virtual bool PatternDouble { get; set; }
        public virtual string PatternName { get; set; }
        public virtual double PatternScale { get; set; }
        public virtual double PatternSpace { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchPatternType PatternType { get; set; }
        public virtual void RemoveLoopAt() { }
        public virtual void SetGradient() { }
        public virtual void SetGradientColors() { }
        public virtual void SetHatchPattern(Autodesk.AutoCAD.DatabaseServices.HatchPatternType hatchPatternType, string name) { }
    }
}
