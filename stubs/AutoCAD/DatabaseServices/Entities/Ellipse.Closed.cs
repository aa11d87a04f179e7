// Stand-in for the AutoCAD API: Ellipse.Closed, which part 031 reads to tell a full ellipse from an elliptical arc.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Ellipse
    {
        /// <summary>True for a full ellipse: the arc spans no angle (as kept by this stand-in) or a whole turn.</summary>
        public override bool Closed
        {
            get
            {
                double span = System.Math.Abs(EndAngle - StartAngle());
                return span < 1e-9 || System.Math.Abs(span - 2 * System.Math.PI) < 1e-9;
            }
        }
    }
}
