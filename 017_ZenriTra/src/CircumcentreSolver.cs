using System.Numerics;

namespace ZenriTra
{
    // Centro della circonferenza passante per tre punti nello spazio (circocentro del triangolo)
    internal static class CircumcentreSolver
    {
        /// <summary>
        /// Circocentro dei punti a, b, c (coordinate x, y, z): a + (|ac|²(n×ab) + |ab|²(ac×n)) / (2|n|²), n = ab×ac.
        /// Per punti allineati (n nullo) il risultato non è un numero.
        /// </summary>
        public static Vector3 CircleBariCenter3D(double[] a, double[] b, double[] c)
        {
            Vector3 A = new Vector3((float)a[0], (float)a[1], (float)a[2]);
            Vector3 ab = new Vector3((float)(b[0] - a[0]), (float)(b[1] - a[1]), (float)(b[2] - a[2]));
            Vector3 ac = new Vector3((float)(c[0] - a[0]), (float)(c[1] - a[1]), (float)(c[2] - a[2]));
            Vector3 n = Vector3.Cross(ab, ac);
            Vector3 toCentre = (ac.LengthSquared() * Vector3.Cross(n, ab) + ab.LengthSquared() * Vector3.Cross(ac, n)) / (2f * n.LengthSquared());
            return A + toCentre;
        }
    }
}
