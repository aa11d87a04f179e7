/*
 * Stores one point as a public, fixed three-element array of doubles.
 */
namespace ZenriTra
{
    public class MyPoint
    {
        public double[] coordinates;

        public MyPoint()
        {
            // All three entries start at zero.
            this.coordinates = new double[3];
        }
    }
}
