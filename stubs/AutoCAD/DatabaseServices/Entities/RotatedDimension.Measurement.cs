// Stand-in for the AutoCAD API: members that part 003 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RotatedDimension
    {
        /// <summary>The distance between the two extension line points.</summary>
        public override double Measurement => XLine1Point.DistanceTo(XLine2Point);
    }
}
