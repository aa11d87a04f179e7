/*
 * Describes one surface triangle by its three vertices and area, plus DislivelloMedio,
 * VolumeSterro and VolumeRiporto values. The constructor leaves those three at zero, to be
 * assigned later through their setters.
 */
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.Spianamenti
{
    public class CFTriangleDetailRow
    {
        public int Id { get; set; }
        public double Area { get; set; }
        public double DislivelloMedio { get; set; }
        public double VolumeSterro { get; set; }
        public double VolumeRiporto { get; set; }
        public Point3d V1 { get; set; }
        public Point3d V2 { get; set; }
        public Point3d V3 { get; set; }

        public CFTriangleDetailRow() { }
        public CFTriangleDetailRow(double dArea, Point3d cV1, Point3d cV2, Point3d cV3)
        {
            Area = dArea;
            V1 = cV1;
            V2 = cV2;
            V3 = cV3;
        }
    }
}
