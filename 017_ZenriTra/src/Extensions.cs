using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    // Operazioni sulle polilinee richiamate dai comandi (FILLETRAD)
    internal static class Extensions
    {
        /// <summary>
        /// Raccorda con archi di raggio dRadius tutti i vertici fra due segmenti rettilinei della polilinea
        /// (anche quelli di chiusura se la polilinea è chiusa). Un vertice il cui raccordo non sta nei
        /// segmenti adiacenti resta com'è.
        /// </summary>
        public static void FilletAll(this Polyline cPoly, double dRadius)
        {
            if (dRadius <= 0) return;
            int n = cPoly.NumberOfVertices;
            int nStart = cPoly.Closed ? 0 : 1;
            int nEnd = cPoly.Closed ? n - 1 : n - 2;
            // dall'ultimo al primo, così gli indici dei vertici ancora da trattare non cambiano
            for (int i = nEnd; i >= nStart; i--)
            {
                int iPrev = (i - 1 + n) % n;
                if (cPoly.GetBulgeAt(iPrev) != 0 || cPoly.GetBulgeAt(i) != 0) continue;
                Point2d pPrev = cPoly.GetPoint2dAt(iPrev);
                Point2d pV = cPoly.GetPoint2dAt(i);
                Point2d pNext = cPoly.GetPoint2dAt((i + 1) % n);
                Vector2d u1 = pV - pPrev, u2 = pNext - pV;
                double l1 = u1.Length, l2 = u2.Length;
                if (l1 == 0 || l2 == 0) continue;
                u1 = u1 / l1; u2 = u2 / l2;
                // angolo di deviazione (con segno: positivo a sinistra)
                double dDefl = Math.Atan2(u1.X * u2.Y - u1.Y * u2.X, u1.X * u2.X + u1.Y * u2.Y);
                if (Math.Abs(dDefl) < 1e-9 || Math.Abs(dDefl) > Math.PI - 1e-9) continue;
                double t = dRadius * Math.Tan(Math.Abs(dDefl) / 2.0);
                if (t > l1 || t > l2) continue;
                Point2d p1 = pV - u1 * t, p2 = pV + u2 * t;
                cPoly.SetPointAt(i, p1);
                cPoly.SetBulgeAt(i, Math.Tan(dDefl / 4.0));
                cPoly.AddVertexAt(i + 1, p2, 0, 0, 0);
            }
        }
    }
}
