/*
 * Describes a named node by latitude, longitude, altitude and zone, plus projected X and Y.
 * SolveUtm fills X and Y by passing Long and then Lat to AnGdalNet.ApplyTrasform. Position must
 * therefore come after SolveUtm, or X and Y are still 0.
 */
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.InfraPro
{
    public class AnpInfraProNode
    {
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Alt { get; set; }
        public int Zone { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        internal Point3d Position()
        {
            return new Point3d(X, Y, Alt);
        }

        internal void SolveUtm()
        {
            AnGdalNet.AnGdalNet.ApplyTrasform(Long, Lat, out var dX, out var dY);
            X = dX;
            Y = dY;
        }
    }
}
