using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Funzioni di AnpUtil che passano per AnpPoint e AnpPromptMng
    public static partial class AnpUtil
    {
        //Riporta il focus alla finestra del disegno prima di un prompt
        public static void AcSetFocus()
        {
            AnpPromptMng.SetFocusToActiveDocument();
        }

        public static void GetPoints(List<AnpPoint> cAnpPoints, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            foreach (AnpPoint cPoint in cAnpPoints)
                cPoints.Add(cPoint.Point);
        }

        public static void GetAnpPoints(List<Point3d> cPoints, AnpPointType nType, out List<AnpPoint> cAnpPoints)
        {
            cAnpPoints = new List<AnpPoint>();
            foreach (Point3d cPoint in cPoints)
                cAnpPoints.Add(new AnpPoint("", cPoint, nType));
        }
    }
}
