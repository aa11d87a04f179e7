// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Hatch : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Hatch() { }
        public virtual void AppendLoop(Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes hatchLoopTypes, Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { }
        public virtual void AppendLoop(int index, Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { }
        public virtual double Area { get; set; }
        public virtual bool Associative { get; set; }
        public virtual Autodesk.AutoCAD.Colors.Color BackgroundColor { get; set; }
        public virtual double Elevation { get; set; }
        public virtual void EvaluateHatch(bool flag) { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetAssociatedObjectIds() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchLoop GetLoopAt(int index) { return default; }
        public virtual double GradientAngle { get; set; }
        public virtual bool GradientOneColorMode { get; set; }
        public virtual double GradientShift { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchObjectType HatchObjectType { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchStyle HatchStyle { get; set; }
        public virtual void InsertLoopAt() { }
        public virtual bool IsGradient { get; set; }
        public virtual bool IsSolidFill { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes LoopTypeAt { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; }
        public virtual int NumberOfLoops { get; set; }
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
