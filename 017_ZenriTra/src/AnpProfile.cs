using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Profilo longitudinale: polilinea del tracciato, polilinea del profilo disegnato, gruppi e parametri di disegno
    //(i dati sono salvati come XData sul blocco del profilo, vedi AnpDatabase.LoadProfilefromDb)
    public partial class AnpProfile
    {
        //Costruttore
        public AnpProfile(string csName)
        {
            Name = csName;
        }

        //Costruttore dal blocco del profilo
        public AnpProfile(ObjectId cId, string csName)
        {
            ObjectId = cId;
            Name = csName;
        }

        #region Identificazione
        public string Name { get; set; }
        public string Description { get => Name; set => Name = value; }
        public ObjectId ObjectId { get; set; }
        public long Handle { get; set; }
        public ObjectId GroupId { get; set; }
        public string GroupName { get; set; } = "";
        public bool IsTracciatoProfile { get; set; }
        public bool IsFromFile { get; set; }
        public bool IsProfileEnel { get; set; }
        public bool IsProfileEvvanix { get; set; }
        public bool IsProfileDraw { get; set; } = true;
        public bool RebuildStatus { get; set; }
        public AnpTracciato Tracciato { get; set; }
        #endregion

        #region Modelli e polilinee
        public long ModelHandle { get; set; }
        public long ModelProjHandle { get; set; }
        public long ModelHandleSurfaceBorder { get; set; }
        //polilinea 3D del tracciato in pianta
        public ObjectId PolylineId { get; set; }
        public ObjectId Polyline2DId { get; set; }
        //polilinea del profilo disegnato
        public ObjectId PolylineProfileId { get; set; }
        //polilinea di progetto
        public ObjectId PolylineProjId { get; set; }
        public List<ObjectId> OtherPolylinesProj { get; set; } = new List<ObjectId>();
        public ObjectId PolylinePendenzeId { get; set; }
        public ObjectId PolylineFognaturaId { get; set; }
        public string PolylinePoints { get; set; } = "";
        public ObjectId PendenzeGroupId { get; set; }
        public ObjectId TextPendMinId { get; set; }
        public ObjectId TextPendMaxId { get; set; }
        public ObjectId TextPendMediaId { get; set; }
        public ObjectId PointRefId { get; set; }
        public ObjectId CorridorModelId { get; set; }
        public ObjectId CorridorId { get; set; }
        public ObjectId CorridorGroupId { get; set; }
        public ObjectId CorridorElementsGroupId { get; set; }
        public ObjectId SurfaceProjGroupId { get; set; }
        public ObjectId SurfaceProjPolyId { get; set; }
        public double SurfaceProjCamp { get; set; }
        public double SurfaceProjAngle { get; set; }
        public short SurfaceExtColorIndex { get; set; }
        public short SurfaceProjColorIndex { get; set; }
        public ObjectId PointsProjGroupId { get; set; }
        public ObjectId PointsProjTraccGroupId { get; set; }
        public ObjectId BordoProjGroupId { get; set; }
        public ObjectId PointsIntersGroupId { get; set; }
        public ObjectId AreeStRipGroupId { get; set; }
        public ObjectId FutureLinesGroupId { get; set; }
        #endregion

        #region Parametri di disegno
        public short ColorIndex { get; set; }
        public short ColorProjIndex { get; set; }
        public double FontSize { get; set; }
        public double FontSizeDraw { get; set; }
        public double HeightFinche { get; set; } = 12.5;
        public double HeightFincheDraw { get; set; }
        public double LenghtTitleFinche { get; set; } = 25;
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double ScaleXDraw { get; set; } = 1;
        public double ScaleYDraw { get; set; } = 1;
        public Point3d PlotPoint { get; set; }
        //estremi del riquadro del profilo disegnato
        public Point3d PointH1 { get; set; }
        public Point3d PointH2 { get; set; }
        public Point3d PointQuotaRif { get; set; }
        public double QuotaRif { get; set; }
        public double ProgrRif { get; set; }
        public double HeightPicchetti { get; set; }
        public double Campionatura { get; set; }
        public bool IsIntCampionatura { get; set; }
        public double FoglioHeight { get; set; }
        public double FoglioWidth { get; set; }
        public int FoglioIndex { get; set; }
        public bool DrawVertexComm { get; set; }
        public bool ProfiloPendenze { get; set; }
        public bool DrawTableRiepilogo { get; set; }
        public bool DrawAreeStRp { get; set; }
        public bool GetAxePoints { get; set; }
        public bool CreateBox { get; set; }
        public bool NumeraPicchetti { get; set; }
        public bool DrawPicchettiPlan { get; set; }
        public bool DrawVerticiPlan { get; set; }
        public bool DrawPicchettiProj { get; set; }
        public bool ProjOnTerrain { get; set; }
        public bool DrawFincheSections { get; set; }
        public bool DrawProfileSections { get; set; }
        //Finche del profilo
        public AnpProfileFinche Finche { get; set; } = new AnpProfileFinche();
        //Gruppo delle sezioni del profilo
        internal AnpSectionGroup Sections { get; set; } = new AnpSectionGroup();
        #endregion

        //Vertici della polilinea 3D del tracciato
        public List<Point3d> GetPoints3DFromPolyline3D()
        {
            return AnpPolylineMng.GetPoints3DFromPolyline(PolylineId);
        }

        //Distanza in pianta, lungo il tracciato, dall'origine al punto
        public bool GetDistFromOrigin(Point3d cPoint, out double dDist)
        {
            dDist = 0;
            List<Point3d> cPoints = GetPoints3DFromPolyline3D();
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point2d p1 = new Point2d(cPoints[i - 1].X, cPoints[i - 1].Y);
                Point2d p2 = new Point2d(cPoints[i].X, cPoints[i].Y);
                Point2d p = new Point2d(cPoint.X, cPoint.Y);
                double dSeg = p1.GetDistanceTo(p2);
                if (Math.Abs(p1.GetDistanceTo(p) + p.GetDistanceTo(p2) - dSeg) < 1e-6)
                {
                    dDist += p1.GetDistanceTo(p);
                    return true;
                }
                dDist += dSeg;
            }
            dDist = -1;
            return false;
        }

        //La polilinea appartiene al progetto del profilo
        public bool IsPolyProject(ObjectId cPolyId)
        {
            return cPolyId == PolylineProjId || OtherPolylinesProj.Contains(cPolyId);
        }

        //Modello del terreno del profilo
        public bool GetModel(out AnpModel cModel)
        {
            return AnpModelMng.GetModelByHandle(ModelHandle, out cModel);
        }

        public bool GetModelTr(out AnpModel cModel)
        {
            return AnpModelMng.GetModelByHandleTr(ModelHandle, out cModel);
        }
    }
}
