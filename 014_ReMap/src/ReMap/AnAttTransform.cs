/*
 * Holds the six coefficients of a 2D affine map and applies it in place to an x, y pair: x' =
 * fAXx·x + fAXy·y + fBX, y' = fAYx·x + fAYy·y + fBY.
 */
using
   Autodesk.AutoCAD.DatabaseServices
   ;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

namespace ReMap
{
   //================================================//
   // Classe per la funziona di rototraslazione/scala.
   internal class AnAttTransform
   {
      public double fAXx;
      public double fAXy;
      public double fAYx;
      public double fAYy;
      public double fBX;
      public double fBY;

      public void ApplyTo(ref double dX, ref double dY)
      {
         // Controllo se è inizializzato
         if( double.IsNaN(fAXx) || double.IsNaN(fAXy) || double.IsNaN(fAYx) || double.IsNaN(fAYy))
            return;
         double ddX = 0;
         double ddY = 0;
         // Both results are built from the original dX and dY, so neither may be written back
         // until ddY is computed.
         ddX = fAXx * dX + fAXy * dY + fBX;
         ddY = fAYx * dX + fAYy * dY + fBY;
         dX = ddX;
         dY = ddY;
      }
   }
} // Fine Namespace
