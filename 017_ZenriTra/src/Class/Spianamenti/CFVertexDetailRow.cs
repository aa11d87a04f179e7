/*
 * Records one vertex by index and planar X, Y, with its elevation before and after (ZBefore,
 * ZAfter). All five values come from the only constructor and stay settable afterwards.
 */
using Autodesk.AutoCAD.Geometry;
using System;

namespace ZenriTra.Class.Spianamenti
{
    public class CFVertexDetailRow
    {
        public int Index { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double ZBefore { get; set; }
        public double ZAfter { get; set; }

        public CFVertexDetailRow(int nIndex, double dX, double dY, double dZBefore, double dZAfter)
        {
            Index = nIndex;
            X = dX;
            Y = dY;
            ZBefore = dZBefore;
            ZAfter = dZAfter;
        }
    }
}
