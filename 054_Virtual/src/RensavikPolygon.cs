using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    /// <summary>
    /// Poligono in pianta ricavato dai vertici di una polilinea, per sapere se un punto cade
    /// all'interno (la Z e' ignorata; la polilinea e' considerata chiusa).
    /// </summary>
    public class RensavikPolygon
    {
        private List<Point2d> m_cVertices = new List<Point2d>();

        public void CreateFromPoly(Polyline cPoly)
        {
            m_cVertices.Clear();
            for (int i = 0; i < cPoly.NumberOfVertices; i++)
            {
                m_cVertices.Add(cPoly.GetPoint2dAt(i));
            }
        }

        /// <summary>True se il punto e' dentro il poligono (regola pari/dispari).</summary>
        public bool PointIn(Point3d cPoint)
        {
            bool bIn = false;
            int n = m_cVertices.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Point2d a = m_cVertices[i];
                Point2d b = m_cVertices[j];
                if ((a.Y > cPoint.Y) != (b.Y > cPoint.Y) &&
                    cPoint.X < (b.X - a.X) * (cPoint.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    bIn = !bIn;
                }
            }
            return bIn;
        }
    }
}
