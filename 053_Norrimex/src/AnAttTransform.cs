/*
 * Applies a 2D affine transform to a point passed by reference, with one pair of coefficients for
 * each output axis plus an offset.
 */
using System.Windows;
using System.Windows.Controls;
using Norrimex.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Controls.Primitives;

namespace Norrimex
{
    class AnAttTransform
    {
        public double fAXx;
        public double fAXy;
        public double fAYx;
        public double fAYy;
        public double fBX = 0;
        public double fBY = 0;

        public void ApplyTo(ref double dX, ref double dY)
        {
            // If any of the four coefficients is NaN, the point is returned unchanged; the offsets
            // fBX and fBY are not tested.
            if (double.IsNaN(fAXx) || double.IsNaN(fAXy) || double.IsNaN(fAYx) || double.IsNaN(fAYy))
                return;

            double dRetX = 0;
            double dRetY = 0;

            // Both results read the original dX and dY, so they go to temporaries first. With
            // fAXx=fAYy=1, fAXy=fAYx=0 and fBX=10, the point (2,3) becomes (12,3).
            dRetX = fAXx * dX + fAXy * dY + fBX;
            dRetY = fAYx * dX + fAYy * dY + fBY;

            dX = dRetX;
            dY = dRetY;
        }
    } // class AnAttTransform
} // namespace Norrimex
