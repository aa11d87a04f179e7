/*
 * Plain data holder for one node: a mode number, four 2D points and a bulge.
 */
using Autodesk.AutoCAD.Geometry;
using System;

namespace ZenriTra.Class.AnpBase
{
    public class AnpPolyNode
    {
        public Int32 Mode;
        public Point2d P1;
        public Point2d P2;
        public Point2d P3;
        public Point2d P4;
        public double Bulge;
    }
}
