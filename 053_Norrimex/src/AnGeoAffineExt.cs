using System.Collections.Generic;
using AnJobs;
using MasterMap;
using Autodesk.AutoCAD.Geometry;
using AnGeoAffine = ReMap.AnGeoAffine;

namespace Norrimex
{
    /// <summary>
    /// AnGeoAffine (014_ReMap, la rototraslazione con scala ai minimi quadrati) sui punti AnPoint3d del libretto:
    /// i punti passano come AnpPoint, con posizione nel disegno e locale uguali.
    /// </summary>
    static class AnGeoAffineExt
    {
        public static void CreateFrom(this AnGeoAffine cAffine, List<AnPoint3d> cPointsFrom)
        {
            cAffine.CreateFrom(ToAnpPoints(cPointsFrom));
        }

        public static void CreateToNew2(this AnGeoAffine cAffine, List<AnPoint3d> cPointsTo)
        {
            cAffine.CreateToNew2(ToAnpPoints(cPointsTo));
        }

        static List<AnpPoint> ToAnpPoints(List<AnPoint3d> cPoints)
        {
            List<AnpPoint> cOut = new List<AnpPoint>();
            for (int i = 0; i < cPoints.Count; i++)
                cOut.Add(new AnpPoint((i + 1).ToString(), new Point3d(cPoints[i].X, cPoints[i].Y, cPoints[i].Z), AnpPointType.MODELPOINT));
            return cOut;
        }
    }
}
