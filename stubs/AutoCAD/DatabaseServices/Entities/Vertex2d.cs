// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A vertex of a heavy 2D polyline: its position in the polyline's plane (Z is the elevation), bulge and widths.</summary>
    public partial class Vertex2d : Autodesk.AutoCAD.DatabaseServices.Vertex
    {
        private Point3d position;

        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent)
        {
            this.position = position;
            Bulge = bulge;
            StartWidth = startWidth;
            EndWidth = endWidth;
            Tangent = tangent;
        }

        public virtual double Bulge { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Position { get => position; set { position = value; NotifyModified(); } }
        public virtual Autodesk.AutoCAD.DatabaseServices.Vertex2dType VertexType { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
        public double Tangent { get; set; }
        internal override IEnumerable<Point3d> ExtentsPoints() { yield return position; }
    }
}
