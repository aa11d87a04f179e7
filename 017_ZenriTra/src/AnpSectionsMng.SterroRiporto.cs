using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        //Classificazione iniziale del tratto fra cPointStart e cPointEnd: 2 sterro (terreno sopra il progetto), 1 riporto (terreno sotto), 0 indeciso.
        //Si confrontano i punti del terreno interni al tratto con la quota del progetto alla stessa ascissa (sezione disegnata: X distanza, Y quota)
        private int GetSterroRiportoValue(AnpPoint cPointStart, AnpPoint cPointEnd, List<Point3d> cProfPoints, List<AnpPoint> cPointsModel, List<AnpPoint> cPointsProj,
            List<Point3d> cPointsModelList, List<Point3d> cPointsProjList, List<Point3d> cPointsProfPoints, List<Point3d> cPointsFindIntProf, List<AnpPoint> cFindedPointsList,
            int nIndex, bool bFromProject)
        {
            double dApproximation = (double)Properties.Settings.Default.g_apprAree;
            double dXMin = Math.Min(cPointStart.Point.X, cPointEnd.Point.X);
            double dXMax = Math.Max(cPointStart.Point.X, cPointEnd.Point.X);
            List<double> cTestX = new List<double>();
            foreach (Point3d p in cPointsModelList)
                if (p.X > dXMin + dApproximation && p.X < dXMax - dApproximation) cTestX.Add(p.X);
            foreach (Point3d p in cPointsProjList)
                if (p.X > dXMin + dApproximation && p.X < dXMax - dApproximation) cTestX.Add(p.X);
            cTestX.Add((dXMin + dXMax) / 2);
            foreach (double dX in cTestX)
            {
                if (!InterpolaYAt(cPointsModelList, dX, out double dYTerr) || !InterpolaYAt(cPointsProjList, dX, out double dYProj)) continue;
                if (Math.Abs(dYTerr - dYProj) < dApproximation) continue;
                return dYTerr > dYProj ? 2 : 1;
            }
            return 0;
        }

        private static bool InterpolaYAt(List<Point3d> cPoints, double dX, out double dY)
        {
            dY = 0;
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i - 1], b = cPoints[i];
                if ((dX - a.X) * (dX - b.X) > 0) continue;
                dY = Math.Abs(b.X - a.X) < 1e-12 ? Math.Max(a.Y, b.Y) : a.Y + (b.Y - a.Y) * (dX - a.X) / (b.X - a.X);
                return true;
            }
            return false;
        }
    }
}
