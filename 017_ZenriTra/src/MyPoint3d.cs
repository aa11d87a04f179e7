using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Punto 3D semplice (coordinate modificabili) per gli estremi di un insieme di punti.
    /// </summary>
    public class MyPoint3d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public MyPoint3d()
        {
        }

        public MyPoint3d(double dX, double dY, double dZ)
        {
            X = dX;
            Y = dY;
            Z = dZ;
        }

        public MyPoint3d(Point3d cPoint) : this(cPoint.X, cPoint.Y, cPoint.Z)
        {
        }

        public Point3d ToPoint3d()
        {
            return new Point3d(X, Y, Z);
        }

        public static implicit operator Point3d(MyPoint3d cPoint) => cPoint.ToPoint3d();
        public static implicit operator MyPoint3d(Point3d cPoint) => new MyPoint3d(cPoint);
    }
}
