using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        //Disegna la curva di livello dai segmenti ordinati (stesso disegno di AnpTerrainMng)
        private void DrawSplit(List<AnpLine> cLines, bool bLabel, string csLayer, out List<Point3d> cPointsOut, double dSmooth, double dIntTesti, bool bIsExtremeText,
            double dHeighText, int nCifre, bool bCurve2D, double dCurve2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList)
        {
            new AnpTerrainMng().DrawSplitCurve(ANGOLOMASSIMO, cLines, bLabel, csLayer, out cPointsOut, dSmooth, dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dCurve2D,
                ref cEntitiesList, ref cTextList);
        }
    }
}
