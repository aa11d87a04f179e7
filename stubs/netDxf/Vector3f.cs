// Stand-in for netDxf.Vector3f: a single-precision 3D point.
namespace netDxf
{
    public struct Vector3f
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
