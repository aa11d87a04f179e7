// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A 3D face: four vertices (a triangle repeats its third vertex as the fourth) and the visibility of its four edges.</summary>
    public partial class Face : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        private Point3d[] vertices = new Point3d[4];
        private bool[] edgeVisible = { true, true, true, true };

        public Face() { }
        /// <summary>A triangle: the fourth vertex is the third; the flags tell which edges are visible.</summary>
        public Face(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d1, Autodesk.AutoCAD.Geometry.Point3d point3d2, bool flag, bool flag4, bool flag5, bool flag6)
        {
            vertices = new[] { point3d, point3d1, point3d2, point3d2 };
            edgeVisible = new[] { flag, flag4, flag5, flag6 };
        }
        public virtual double Area { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.BoundBlock3d BoundBlock { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Brep Brep { get; set; }
        public virtual double GetArea() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Surface GetSurface() { return default; }
        /// <summary>Vertex 0..3.</summary>
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetVertexAt(int index) { return vertices[index]; }
        public virtual bool IsEdgeVisibleAt { get; set; }
        public virtual bool IsOrientToSurface { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.FaceLoopCollection Loops { get; set; }
        public virtual void MakeEdgeInvisibleAt() { }
        public virtual void MakeEdgeVisibleAt() { }
        public virtual void SetVertexAt(int index, Autodesk.AutoCAD.Geometry.Point3d point) { vertices[index] = point; NotifyModified(); }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath SubentityPath { get; set; }

        internal override IEnumerable<Point3d> ExtentsPoints() => vertices;
        public override void TransformBy(Matrix3d m)
        {
            for (int i = 0; i < 4; i++) vertices[i] = vertices[i].TransformBy(m);
            NotifyModified();
        }
        protected override void CloneMembers(DBObject source)
        {
            base.CloneMembers(source);
            vertices = (Point3d[])vertices.Clone();
            edgeVisible = (bool[])edgeVisible.Clone();
        }
    }
}
