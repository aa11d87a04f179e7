using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        #region Superficie a triangoli dai layer

        //Triangolazione dei punti e delle polilinee dei layer del modello (lato massimo 500)
        public bool CreaSurfaceTriangle(string csLayerName, short nColorIndex, AnpModel cModel, ObjectId cGroupId, ref List<AcadEntity> cEntitiesList)
        {
            return new AnpTerrainMngExt().CreaSurfaceTriangle(csLayerName, nColorIndex, cModel, cGroupId, 500, ref cEntitiesList);
        }

        public bool CreaSurfaceTriangle(string csLayerName, short nColorIndex, List<AnpLayer> cLayers, ObjectId cGroupId, double dMaxLato, ref List<AcadEntity> cEntitiesList)
        {
            return new AnpTerrainMngExt().CreaSurfaceTriangle(csLayerName, nColorIndex, cLayers, cGroupId, dMaxLato, ref cEntitiesList);
        }

        //Come CreaSurfaceTriangle nella transazione corrente: i punti appena disegnati (cPointIds) si aggiungono a quelli dei layer, cBorder è il contorno
        public bool CreaSurfaceTriangleTr(List<ObjectId> cPointIds, string csLayerName, short nColorIndex, List<AnpLayer> cLayers, ObjectId cGroupId, double dMaxLato,
            ref List<AcadEntity> cEntitiesList, AnpBorder cBorder)
        {
            if (cGroupId != ObjectId.Null)
                AnpGroupMng.ClearGroup(cGroupId);
            List<Point3d> cPointsList = new List<Point3d>();
            HashSet<ObjectId> cDone = new HashSet<ObjectId>();
            foreach (ObjectId cId in cPointIds ?? new List<ObjectId>())
            {
                if (cDone.Add(cId) && AnpPromptMng.GetEntityByIdTr(cId, out DBObject cObj) && cObj is DBPoint cPoint)
                    cPointsList.Add(cPoint.Position);
            }
            List<AnpLine> cLinesList = new List<AnpLine>();
            foreach (AnpLayer cLay in cLayers)
            {
                AnpLayerMng.GetEntIdArrayFromLayerTr(cLay.Name, "POINT", out ObjectId[] cIds);
                foreach (ObjectId cId in cIds ?? new ObjectId[0])
                    if (cDone.Add(cId) && AnpPromptMng.GetEntityByIdTr(cId, out DBObject cObj) && cObj is DBPoint cPoint)
                        cPointsList.Add(cPoint.Position);
                AnpLayerMng.GetEntIdArrayFromLayerTr(cLay.Name, "LWPOLYLINE,POLYLINE", out cIds);
                foreach (ObjectId cId in cIds ?? new ObjectId[0])
                {
                    if (cBorder != null && cId == cBorder.PolyId) continue;
                    if (AnpPolylineMng.GetPoints3DFromPolylineTr(cId).GetLinesFromPolyline(true, out List<AnpLine> cLines))
                        cLinesList.AddRange(cLines);
                }
            }
            if (cPointsList.Count <= 1 && cLinesList.Count <= 1)
                return false;
            return TriangulateTr(csLayerName, nColorIndex, cPointsList, cLinesList, cBorder, null, dMaxLato, true, ref cEntitiesList);
        }
        #endregion

        //Triangolazione nella transazione corrente con i bordi dei buchi come polilinee
        public bool TriangulateTr(string csLayerName, short nColorIndex, List<Point3d> cPoints, List<AnpLine> cLines, List<Point3d> cPointsBorder,
            bool bIsBorder2d, List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect, ref List<AcadEntity> cEntitiesList,
            bool bProcessViewPoint = true, bool bDrawDirect = false, bool bNoPeel = false)
        {
            List<List<Point3d>> cPolysHidesEX = new List<List<Point3d>>();
            foreach (AnpBorder cHide in cBordersHide ?? new List<AnpBorder>())
            {
                if (cHide.PolyId.IsValid && !cHide.PolyId.IsErased)
                    cPolysHidesEX.Add(AnpPolylineMng.GetPoints3DFromPolylineTr(cHide.PolyId));
            }
            return TriangulateFadeTr(csLayerName, nColorIndex, cPoints, cLines, cPointsBorder, bIsBorder2d, cPolysHidesEX, dMaxLato, bVerifyIntersect,
                ref cEntitiesList, bProcessViewPoint, bDrawDirect, bNoPeel) == AnpCommon.Status.Ok;
        }
    }
}
