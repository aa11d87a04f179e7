/*
 * Plain data holder for a named point, with its sub-assembly name and X, Y, Z coordinates.
 */
namespace Virtual
{
    public class RensavikCorrPoint
    {
        public string CodeName;
        public string SubAssemblyName;
        public double X;
        public double Y;
        public double Z;
    }
}
