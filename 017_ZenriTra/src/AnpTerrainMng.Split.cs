using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Class;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        //Curva di livello semplice (senza bande) con l'angolo massimo di arrotondamento del chiamante
        internal void DrawSplitCurve(double dAngoloMassimo, List<AnpLine> cLines, bool bLabel, string csLayer, out List<Point3d> cPointsOut, double dSmooth, double dIntTesti,
            bool bIsExtremeText, double dHeighText, int nCifre, bool bCurve2D, double dCurve2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList)
        {
            ANGOLOMASSIMO = dAngoloMassimo;
            DrawSplit(cLines, bLabel, csLayer, out cPointsOut, dSmooth, dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dCurve2D, ref cEntitiesList, ref cTextList,
                System.Drawing.Color.Empty, new CtxContourLine());
        }
    }
}
