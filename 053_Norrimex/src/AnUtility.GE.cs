using System;
using System.Collections.Generic;
using AnJobs;

namespace Norrimex
{
   partial class AnUtility
   {
      /// <summary>
      /// nPoints punti della circonferenza (il primo e l'ultimo coincidono, la polilinea è chiusa);
      /// nDirection 1 antiorario, -1 orario.
      /// </summary>
      public static List<AnPoint3d> GetCirclePoints(int nPoints, AnPoint3d cCenter, double dRadius, int nDirection)
      {
         List<AnPoint3d> cPoints = new List<AnPoint3d>();
         double dStep = 2 * Math.PI / (nPoints - 1) * (nDirection < 0 ? -1 : 1);
         for (int i = 0; i < nPoints; i++)
         {
            double dAngle = i * dStep;
            cPoints.Add(new AnPoint3d(cCenter.X + dRadius * Math.Cos(dAngle), cCenter.Y + dRadius * Math.Sin(dAngle), cCenter.Z));
         }
         return cPoints;
      }

      /// <summary>
      /// Colore Kml (aabbggrr, opaco) dell'indice colore AutoCAD.
      /// </summary>
      public static string GetHexColorFrom(int nColorIndex)
      {
         var aColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)nColorIndex);
         System.Drawing.Color cColor = aColor.ColorValue;
         return string.Format("ff{0:x2}{1:x2}{2:x2}", cColor.B, cColor.G, cColor.R);
      }
   }
}
