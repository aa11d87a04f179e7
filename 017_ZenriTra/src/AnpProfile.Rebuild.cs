using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpProfile
    {
        #region Parametri salvati nei dati del profilo
        public bool DrawSurfaceExt { get; set; }
        public bool IncludeModelBorder { get; set; }
        public bool IsCorridorSurfaceLoft { get; set; }
        public bool IsSectionCreate { get; set; }
        public bool IsIntCampionaturaPichetti { get; set; }
        public double CampionaturaPicchetti { get; set; }
        //Volumi totali del computo sulle sezioni
        public double VolSterroTot { get; set; }
        public double VolRiportoTot { get; set; }
        public double VolEccedenzaTot { get; set; }
        //Nomi della prima e dell'ultima sezione del computo
        public string SectionsName { get; set; } = "";
        #endregion

        //Lunghezza in pianta del tracciato
        public double Length()
        {
            List<Point3d> cPoints = GetPoints3DFromPolyline3D();
            double dLen = 0;
            for (int i = 1; i < cPoints.Count; i++)
                dLen += new Point2d(cPoints[i - 1].X, cPoints[i - 1].Y).GetDistanceTo(new Point2d(cPoints[i].X, cPoints[i].Y));
            return dLen;
        }

        //Svuota il gruppo del profilo
        public void ClearGroup()
        {
            if (GroupId.IsValid && !GroupId.IsErased)
                AnpGroupMng.ClearGroup(GroupId);
        }

        //Svuota il gruppo del profilo lasciando il punto d'inserimento
        public void ClearGroupExPointPlot()
        {
            if (GroupId.IsValid && !GroupId.IsErased)
                AnpGroupMng.ClearGroup(GroupId, PointRefId);
        }

        //Polilinea 2D del tracciato (spezzata dei vertici) su cui si costruiscono le sezioni
        public void GetSplitPolylineFromTracciato()
        {
            if (Polyline2DId.IsValid && !Polyline2DId.IsErased) return;
            List<Point3d> cPoints = GetPoints3DFromPolyline3D();
            if (cPoints.Count < 2) return;
            Polyline cPoly = new Polyline();
            for (int i = 0; i < cPoints.Count; i++)
                cPoly.AddVertexAt(i, new Point2d(cPoints[i].X, cPoints[i].Y), 0, 0, 0);
            if (AnpPolylineMng.AddPolyline(cPoly, AnpCommon.LayerSezioniTracce) != null)
                Polyline2DId = cPoly.ObjectId;
        }

        //Ridisegna il profilo dai punti del tracciato con le intersezioni delle sezioni
        public bool Rebuild(List<AnpPoint> cPointsInters, bool bDrawSections, out List<AnpPoint> cPointsSectProf, ref List<string> cTxtExport)
        {
            return RebuildEx(cPointsInters, bDrawSections, out cPointsSectProf, ref cTxtExport, false);
        }

        public bool Rebuild(bool bAskPoint, bool bDrawSections)
        {
            List<string> cTxtExport = new List<string>();
            return RebuildEx(null, bDrawSections, out _, ref cTxtExport, false);
        }

        public bool RebuildTr(bool bAskPoint, bool bDrawSections)
        {
            List<string> cTxtExport = new List<string>();
            return RebuildEx(null, bDrawSections, out _, ref cTxtExport, true);
        }

        private bool RebuildEx(List<AnpPoint> cPoints, bool bDrawSections, out List<AnpPoint> cPointsSectProf, ref List<string> cTxtExport, bool bTr)
        {
            cPointsSectProf = new List<AnpPoint>();
            AnpModel cModel;
            if (!(bTr ? GetModelTr(out cModel) : GetModel(out cModel))) return false;
            if (cPoints == null)
            {
                Program.AnpDocument.Database.LoadSectionsProfileFromDb(this, out List<AnpSection> cSections);
                cPoints = new AnpSectionsMng().GetPolyAndIntersectPoints(cSections ?? new List<AnpSection>(), this, bDrawSections);
            }
            if (cPoints.Count < 2) return false;
            ClearGroupExPointPlot();
            AnpProfileMng cMng = new AnpProfileMng();
            ObjectId cGroupId = GroupId;
            bool bOk;
            ObjectId cPointRefId, cPolyProfileId, cPoly2DId;
            if (bTr)
                bOk = cMng.DrawProfileTr(this, cModel, cPoints, PolylineProjId, PlotPoint, Name, ColorIndex, ColorProjIndex, Sections.ColorIndex, ScaleXDraw, ScaleYDraw,
                    ref cGroupId, out cPointRefId, out cPointsSectProf, out cPolyProfileId, out cPoly2DId, ref cTxtExport);
            else
                bOk = cMng.DrawProfile(this, cModel, cPoints, PolylineProjId, PlotPoint, Name, ColorIndex, ColorProjIndex, Sections.ColorIndex, ScaleXDraw, ScaleYDraw,
                    ref cGroupId, out cPointRefId, out cPointsSectProf, out cPolyProfileId, out cPoly2DId, ref cTxtExport);
            if (!bOk) return false;
            GroupId = cGroupId;
            if (cPointRefId.IsValid) PointRefId = cPointRefId;
            PolylineProfileId = cPolyProfileId;
            if (cPoly2DId.IsValid) Polyline2DId = cPoly2DId;
            // il disegno nuovo nei dati del profilo, da cui lo rileggono gli altri lavori
            foreach (var (csKey, cId) in new[] { ("ANP_PROFILE_PLPROFILEID", PolylineProfileId), ("ANP_PROFILE_AGID", GroupId), ("ANP_PROFILE_PNT", PointRefId), ("ANP_PROFILE_PL2DID", Polyline2DId) })
                if (bTr) Program.AnpDocument.Database.SetXDataTransaction(ObjectId, AnpCommon.AppXDataName, csKey, cId.Handle.Value.ToString());
                else Program.AnpDocument.Database.SetXData(ObjectId, AnpCommon.AppXDataName, csKey, cId.Handle.Value.ToString());
            return true;
        }

        //Cancella il profilo: polilinea del tracciato, disegno del profilo, sezioni, tracce delle sezioni
        public bool Delete(bool bDeletePoly, bool bDeleteProfile, bool bDeleteSections, bool bDeleteTracce)
        {
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(this, out List<AnpSection> cSections);
            cSections = cSections ?? new List<AnpSection>();
            if (bDeleteSections || bDeleteTracce)
            {
                AnpSectionsMng cSectMng = new AnpSectionsMng();
                if (bDeleteSections)
                    cSectMng.DeleteSections(this, cSections, bDeleteTracce);
                else
                    foreach (AnpSection cSection in cSections)
                        if (cSection.LineId.IsValid) AnpPromptMng.DeleteEntity(cSection.LineId);
            }
            if (bDeleteProfile)
            {
                ClearGroup();
                if (PolylineProfileId.IsValid) AnpPromptMng.DeleteEntity(PolylineProfileId);
                if (PointRefId.IsValid) AnpPromptMng.DeleteEntity(PointRefId);
            }
            if (bDeletePoly && PolylineId.IsValid)
                AnpPromptMng.DeleteEntity(PolylineId);
            return true;
        }

        //Disegna la polilinea del tracciato (e la sua traccia 2D se richiesta); restituisce i layer usati
        public bool DrawProfiloTracciato(bool bDrawTrace, ref List<string> cLayerNames)
        {
            List<Point3d> cPoints = GetPoints3DFromPolyline3D();
            if (cPoints.Count < 2) return false;
            string csLayer = AnpCommon.LayerSezioniTracce;
            if (AnpPolylineMng.AddPolyline3dTr(cPoints, csLayer) == null) return false;
            cLayerNames.Add(csLayer);
            if (bDrawTrace)
            {
                Polyline2DId = ObjectId.Null;
                GetSplitPolylineFromTracciato();
            }
            return true;
        }
    }
}
