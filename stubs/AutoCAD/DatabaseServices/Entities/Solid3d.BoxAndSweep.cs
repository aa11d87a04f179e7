// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d
    {
        /// <summary>Box centred on the origin; the volume is the product of the three sides.</summary>
        public virtual void CreateBox(double xLen, double yLen, double zLen)
        {
            if (xLen <= 0 || yLen <= 0 || zLen <= 0)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateBox: the sides must be positive.");
            volume = xLen * yLen * zLen;
        }

        /// <summary>
        /// Sweeps a closed profile curve (or region) along the path: volume = profile area times path length,
        /// as for a profile kept perpendicular to the path.
        /// </summary>
        public virtual void CreateSweptSolid(Entity sweepEntity, Entity pathEntity, SweepOptions sweepOptions)
        {
            Curve path = pathEntity as Curve
                ?? throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateSweptSolid: the path must be a curve.");
            double area;
            if (sweepEntity is Region region) area = region.Area;
            else if (sweepEntity is Curve curve && curve.Closed) area = curve.Area;
            else throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateSweptSolid: the profile must be a closed curve or a region.");
            volume = System.Math.Abs(area) * path.Length;
        }
    }
}
