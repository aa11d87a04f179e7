/*
 * Pairs a name with a distance from origin. Both can be set only through Create, and they stay
 * null and 0.0 until it runs.
 */
namespace ZenriTra
{
    public class AnpRemarkablePoint
    {
        public double DistFromOrigin { get; private set; }

        public string Name { get; private set; }

        internal void Create(double distFromOrigin, string v)
        {
            this.DistFromOrigin = distFromOrigin;
            this.Name = v;
        }
    }

}
