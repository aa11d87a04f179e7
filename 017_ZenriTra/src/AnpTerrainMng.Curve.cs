using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Class;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        //Curve di livello dai triangoli di un layer: il gruppo delle curve precedenti è svuotato prima
        public bool CreateSurfaceCurveLivello(CtxContourLine cContext, double dQuotaMin, double dQuotaMax, string csLayerTriangoli, string csLayer, ObjectId cGroupId,
            double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot, double dIntTesti, bool bIsExtremeText, double dHeight,
            int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
        {
            if (cGroupId.IsValid && !cGroupId.IsErased)
                AnpGroupMng.ClearGroup(cGroupId);
            return CreateSurfaceCurveLivello(cContext, dQuotaMin, dQuotaMax, new List<string> { csLayerTriangoli }, csLayer, interfond, intercurv, nColorFOND, nColorINT,
                dSmooth, dArrot, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList);
        }
    }
}
