using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// La georeferenziazione baricentrica dell'estratto è il dialogo di 008_MasterMap
    /// (MasterMap.AnpGeorefBaricentricaDlg); qui solo le coppie di punti di ZenriTra passano nei
    /// tipi di MasterMap.
    /// </summary>
    public class AnpGeorefBaricentricaDlg : MasterMap.AnpGeorefBaricentricaDlg
    {
        public AnpGeorefBaricentricaDlg(ObjectId cBlockId, List<AnpPairPoints> cPairPoints, double dRotoAngolo, double dRotoScala)
            : base(cBlockId, ToMasterMap(cPairPoints), dRotoAngolo, dRotoScala)
        {
        }

        private static List<MasterMap.AnpPairPoints> ToMasterMap(List<AnpPairPoints> cPairPoints)
        {
            List<MasterMap.AnpPairPoints> cList = new List<MasterMap.AnpPairPoints>();
            foreach (AnpPairPoints cPair in cPairPoints ?? new List<AnpPairPoints>())
            {
                MasterMap.AnpPairPoints cNew = new MasterMap.AnpPairPoints(cPair.Name, ToMasterMap(cPair.PointFrom), ToMasterMap(cPair.PointTo));
                cNew.Checked = cPair.Checked;
                cList.Add(cNew);
            }
            return cList;
        }

        private static MasterMap.AnpPoint ToMasterMap(AnpPoint cPoint)
        {
            if (cPoint == null) return null;
            return new MasterMap.AnpPoint(cPoint.Name, cPoint.Point, MasterMap.AnpPointType.MODELPOINT) { PointLocal = cPoint.PointLocal, ObjectId = cPoint.ObjectId };
        }
    }
}
