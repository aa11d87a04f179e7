/*
 * Value-type bundle of text height, radius and scale factor, copied on assignment.
 */
namespace Norrimex.Class.Utility
{
    public struct ViewportParams
    {
        public double TextHeight;
        public double Radius;
        public double ScaleFactor;
    }
}
