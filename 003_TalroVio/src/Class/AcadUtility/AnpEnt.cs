using Autodesk.AutoCAD.DatabaseServices;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>Misure delle entità: lengths and areas the take-off reads from the drawing.</summary>
    public static class AnpEnt
    {
        /// <summary>Length of a curve, or the measured value of a dimension; 0 for other entities.</summary>
        public static double Length(Entity cEntity)
        {
            var dim = cEntity as Dimension;
            if (dim != null) return dim.Measurement;
            var curve = cEntity as Curve;
            if (curve != null) return curve.GetDistanceAtParameter(curve.EndParam) - curve.GetDistanceAtParameter(curve.StartParam);
            return 0;
        }

        /// <summary>Area of a closed curve or of a hatch; 0 for other entities.</summary>
        public static double Area(Entity cEntity)
        {
            var hatch = cEntity as Hatch;
            if (hatch != null) return hatch.Area;
            var curve = cEntity as Curve;
            if (curve != null) return curve.Area;
            return 0;
        }
    }
}
