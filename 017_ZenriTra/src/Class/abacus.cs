/*
 * Collects surveyed points, routed by their uppercase comment codes, into windows, rays, contour
 * polygons, sections, projections, generator polylines and a vertical repetition matrix, and draws
 * them on layers of their own. Process grows the projection extent with every point and hands
 * commented points to the manager, while the private Push methods build shapes from successive
 * points using small counters, closing a contour or section on a repeated point or closing code.
 * CreatePlane has to run before contour points coded C1 or C2, Flush closes what is still open,
 * and Draw renders everything and fills DetailPolygons for DrawDetails. A static command also cuts
 * a polyline into per-segment cross-sections saved as DXF files.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ZenriTra;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using System.IO;
namespace ZenriTra.Class
{
    public class Abacus
    {



        /// <summary>
        /// First point of a pending projection pair, held until the second point arrives.
        /// </summary>
        Point3d P1Temp;
        /// <summary>
        /// Points received for the pending projection pair: 1 after the first point, reset to 0
        /// once the pair is stored.
        /// </summary>
        int ProjCount;
        /// <summary>
        /// Generator that later points are appended to; replaced each time a GenI point opens a new
        /// one.
        /// </summary>
        AbacGen CurGen;

        /// <summary>
        /// Width and height given to every window pushed afterwards, both set by the three-point
        /// dimension sequence in PushDim.
        /// </summary>
        public double WinW { get; set; }
        public double WinH { get; set; }

        /// <summary>
        /// Position within the three-point dimension sequence; it is 0, 1 or 2 between calls.
        /// </summary>
        public int DimCount { get; set; }

        public Point3d DimP1 { get; set; }

        public Point3d DimP2 { get; set; }

        public string LayerGen { get; set; }

        public string LayerWin { get; set; }
        public string LayerRay { get; set; }

        public string LayerCounturs { get; set; }
        public string LayerSection { get; set; }

        public string LayerProjections { get; set; }

        public string LayerOrg { get; set; }

        public short ColWin { get; set; }
        public short ColRay { get; set; }

        public short ColCountur { get; set; }
        public short ColSection { get; set; }
        public short ColProjections { get; set; }

        /// <summary>
        /// Polygons holds the closed contours; DetailPolygons receives flattened copies of the
        /// planar ones each time Draw runs.
        /// </summary>
        public List<AbacPolygon> Polygons = new List<AbacPolygon>();
        public List<AbacPolygon> DetailPolygons = new List<AbacPolygon>();

        List<AbacProj> Projections = new List<AbacProj>();

        List<AbacGen> Gens = new List<AbacGen>();

        public List<AbacWindow> Windows = new List<AbacWindow>();

        List<AbacRay> Rays = new List<AbacRay>();

        List<AnpPoint> Counturs = new List<AnpPoint>();

        /// <summary>
        /// Once a fix level is pushed, every later window is snapped to CurY with Z set to 0.
        /// </summary>
        public bool FixIsOn { get; set; }

        public double CurY { get;set; }

        /// <summary>
        /// Base and Direction give the section line; CloseSection rotates section points about Base
        /// so this line runs along X.
        /// </summary>
        public Point3d Base { get; set; }
        public Point3d Direction { get; set; }

        /// <summary>
        /// Insertion point for plane projections and for the start of each drawn section.
        /// </summary>
        public Point3d Plot { get; set; }

        /// <summary>
        /// The first point is the reference level; each later point makes Draw repeat all windows
        /// shifted by its Y difference from that reference.
        /// </summary>
        List<Point3d> AbacMatrix = new List<Point3d>();

        /// <summary>
        /// Points collected for the current three-point arc, from 0 to 2.
        /// </summary>
        private int CurArc { get; set; }

        private List<AnpPoint> Sections = new List<AnpPoint>();  
        private AbacMngr abacMngr = new AbacMngr();   

        public Point3d PrjBase { get;  set; }

        Point3d ArcP1;
        Point3d ArcP2;

        /// <summary>
        /// Box around every processed point; both corners at the origin are read as not yet set.
        /// </summary>
        Extents3d PrjExtent;

        Autodesk.AutoCAD.Geometry.Plane PlanePrj;

        /// <summary>
        /// Lengths of the two 10-unit legs used to build PlanePrj, multiplied into its parameters
        /// by ProjPoint.
        /// </summary>
        double PrjParamX;
        double PrjParamY;

        string PrevState;

        /// <summary>
        /// Only the window and contour layers are created here; the other layers are created when
        /// something is drawn on them.
        /// </summary>
        public Abacus()
        {
            this.DimCount = 0;
            this.ColWin = 50;
            this.LayerWin = "ABAC_OPEN";
            AnpLayerMng.CreateEmpty(this.LayerWin, this.ColWin, false);
            this.ColRay = 70;
            this.LayerRay = "ABAC_RAY";
            this.ColCountur = 111;
            this.LayerCounturs = "ABAC_POLY";
            AnpLayerMng.CreateEmpty(this.LayerCounturs, this.ColCountur, false);
            this.ColProjections = 115;
            this.LayerProjections = "ABAC_PROJ";

            this.LayerOrg = "ABAC_ORG";
            this.LayerGen = "ABAC_GEN";
            this.ColSection =210;
            this.LayerSection = "ABAC_SEC";
            this.FixIsOn = false;
            this.CurY = 0;
            this.CurArc = 0;
        }
        /// <summary>
        /// Stores a ray point with its status, drawn later by Draw on the ray layer.
        /// </summary>
        private void PushRay(Point3d cP,int nMode)
        {
            AbacRay cRay = new AbacRay();
            cRay.Point = cP;
            cRay.Status = nMode;
            this.Rays.Add(cRay);
        }
        /// <summary>
        /// Three clicks define a window: a start corner, a second corner and a third point. With
        /// (0,0), (1.2,0), (1.2,-1.5), the first two are mostly horizontal, so WinW is 1.2, WinH is
        /// 0-(-1.5)=1.5 and ModeR is false because 1.2 is not left of 0. With (0,0), (0,-1.5),
        /// (-1.2,-1.5), the first pair is mostly vertical, so WinW is |0-(-1.2)|=1.2, WinH is
        /// 0-(-1.5)=1.5 and ModeR is true because -1.2 is left of 0.
        /// </summary>
        private void PushDim(Point3d cP)
        {
            this.DimCount++;
            if (this.DimCount==1)
            {
                this.DimP1 = cP;
                return;
            }
            if (this.DimCount==2)
            {
                this.WinW = Math.Abs(cP.X - this.DimP1.X);
                this.DimP2 = cP;
                return;
                
            }
            if (this.DimCount==3)
            {
                bool bMode = false;
                this.DimCount = 0;
                // Default height for the horizontal case; the vertical branch below replaces both
                // sizes.
                this.WinH = this.DimP2.Y - cP.Y;
                if (Math.Abs(this.DimP2.X - this.DimP1.X) < Math.Abs(this.DimP2.Y - this.DimP1.Y))
                {
                    this.WinW = Math.Abs(this.DimP2.X - cP.X);
                    this.WinH = this.DimP1.Y - DimP2.Y;
                    bMode = (cP.X < this.DimP2.X) ? true : false ;

                }
                else
                {
                    bMode = (this.DimP2.X < this.DimP1.X) ? true : false ;
                }
                // apertura di partenza
                this.PushWindow(this.DimP1,bMode).Master = true;
                return;
            }            
        }

        public Plane Plane { get; set; }

        public double PlaneX { get; set; }
        public double PlaneY { get; set; }

        /// <summary>
        /// Requires CreatePlane first. Returns the distance from the point to Plane and gives the
        /// foot point on the plane. The plane parameters, multiplied by PlaneX and PlaneY and
        /// offset by Plot, give a 2D point with Z 0, and dH is the scaled vertical parameter.
        /// </summary>
        public double PlaneSolve(Point3d cPointIN, out Point3d cLocPoint, out Point3d cProjPoint, out double dH)
        {
            cLocPoint = this.Plane.ClosestPointTo(cPointIN);
            double dDist = cLocPoint.DistanceTo(cPointIN);

            Point2d uv = this.Plane.ParameterOf(cLocPoint);

            dH = uv.Y * this.PlaneY;

            cProjPoint = new Point3d(uv.X * this.PlaneX + this.Plot.X, uv.Y * this.PlaneY + this.Plot.Y, 0);
            return dDist;
        }
        /// <summary>
        /// A point within 0.01 of the last stored one closes the contour without being added, but
        /// only once at least two points are stored. CC adds the point and closes. C1 adds the
        /// plane projection and then the point, so the contour steps onto the elevation. C2 adds
        /// the point and then its projection, and closes. Any other code simply appends.
        /// </summary>
        private void PushCountour(AnpPoint cP)
        {
            
            if (this.Counturs.Count > 1)
            {
                if (this.Counturs[this.Counturs.Count - 1].PointLocal.DistanceTo(cP.PointLocal) <= 0.01 )
                {
                    CloseCountur();
                    return;
                }
            }

            if (cP.Commento.ToUpper() == "CC")
            {
                Counturs.Add(cP);
                CloseCountur();
                return;
            }
            if (cP.Commento.ToUpper()=="C1" || cP.Commento.ToUpper() =="C2")
            {
                if (cP.Commento.ToUpper() == "C2")
                {
                    Counturs.Add(cP);
                }

                Point3d cLocPoint;
                Point3d cProjPoint;
                double dH;
                this.PlaneSolve(cP.PointLocal, out cLocPoint, out cProjPoint, out dH);

                // The projected vertex keeps the source name with "-P" added, the foot point on
                // the plane as PointLocal, and the scaled height as QuotaProj.
                var cPvert = new AnpPoint(cP.Name + "-P", cProjPoint, AnpPointType.MODELPOINT);
                cPvert.PointLocal = cLocPoint;
                cPvert.Commento = cP.Commento;
                cPvert.QuotaProj = dH;

                this.Counturs.Add(cPvert);
                if (cP.Commento.ToUpper() == "C1")
                {
                    this.Counturs.Add(cP);
                }
                if (cP.Commento.ToUpper()=="C2" )
                {
                    CloseCountur();
                }
                return;

            }
            this.Counturs.Add(cP);
        }
        /// <summary>
        /// Fewer than two points cannot form a polygon, so they are discarded.
        /// </summary>
        private void CloseCountur()
        {
            if (Counturs.Count() < 2)
            {
                Counturs.Clear();
                return;
            }
            var cCountur = new AbacPolygon(Counturs, AbacPolygon.AbacPolyType.eCountur);
            Polygons.Add(cCountur);
            this.Counturs.Clear();
        }

        private void PushMatrix(Point3d cP)
        {
            AbacMatrix.Add(cP);
        }
        /// <summary>
        /// From here on, every window takes this point's Y.
        /// </summary>
        private void PushFixLevel(Point3d cP)
        {
            this.FixIsOn = true;
            this.CurY = cP.Y;
        }
        /// <summary>
        /// Same closing rule as contours: a point within 0.01 of the last one ends the section once
        /// two points are stored.
        /// </summary>
        private void PushSection(AnpPoint cP)
        {
            if (this.Sections.Count>1)
            {
                if (this.Sections[this.Sections.Count - 1].PointLocal.DistanceTo(cP.PointLocal) <= 0.01)
                {
                    this.CloseSection();
                    return;
                }
            }
            this.Sections.Add(cP);
        }
        /// <summary>
        /// True within π/40 (4.5 degrees) of a right angle.
        /// </summary>
        private bool IsPer(double dAngle)
        {
            if (Math.Abs(dAngle - Math.PI / 2) < Math.PI / 40)
            {
                return true;

            }
            return false;

        }
        /// <summary>
        /// Because of the two tests, an angle counts as horizontal anywhere from -π/40 up to π/20
        /// (9 degrees). A segment pointing left, with an angle near π, is not horizontal here.
        /// </summary>
        private bool IsHrz(double dAngle)
        {
            if (Math.Abs(dAngle) < Math.PI / 40)
            {
                return true;

            }
            if (Math.Abs(dAngle - Math.PI / 40) < Math.PI / 40)
            {
                return true;

            }
            return false;

        }
        /// <summary>
        /// When Base and Direction differ only in Z, the block below is skipped and cInList stays
        /// empty. Otherwise points are flattened to Z 0 and rotated about Base by the angle from
        /// the Base-to-Direction vector to the X axis, then squared into steps. A horizontal
        /// segment keeps its end point. Non-horizontal segments alternate: the first adds a riser
        /// at the previous X, and the next adds a tread point then the current point. A(0,0),
        /// B(1,1), C(2,1.5) gives A, (0,1), (2,1), (2,1.5), so B itself is not kept.
        /// </summary>
        private void CloseSection()
        {
            if (this.Sections.Count() < 2)
            {
                this.Sections.Clear();
                return;
            }
            List<Point3d> cOutList = new List<Point3d>();
            List<Point3d> cInList = new List<Point3d>();

            Point3d cPointBase = this.Base;
            Point3d cPointDir = this.Direction;
            if (cPointBase.DistanceTo(cPointDir) > Math.Abs(cPointBase.Z - cPointDir.Z))
            {
                Vector3d cV1 = new Vector3d(cPointBase.X, cPointBase.Y, 0);
                Vector3d cV2 = new Vector3d(cPointDir.X, cPointDir.Y, 0);
                Vector3d cDelta = cV2 - cV1;
                var Ang = cDelta.GetAngleTo(Vector3d.XAxis, Vector3d.ZAxis);
                Point3d cPointNew;
                foreach (AnpPoint cPs in this.Sections)
                {
                    cPointNew = new Point3d(cPs.PointLocal.X, cPs.PointLocal.Y, 0);
                    cPointNew = cPointNew.TransformBy(Matrix3d.Rotation(Ang, Vector3d.ZAxis, cPointBase));
                    cInList.Add(cPointNew);
                }
                bool bSw = false;
                cOutList.Add(cInList[0]);
                double dDH = 0;
                for (int i = 1; i < cInList.Count; i++)
                {

                    var cLine = new Line3d(cInList[i - 1], cInList[i]);
                    double dAng = cLine.Direction.GetAngleTo(Vector3d.XAxis);
                    if (IsHrz(dAng))
                    {
                        cOutList.Add(cInList[i]);
                        bSw = false;

                    }
                    else
                    {
                        if (bSw)
                        {
                            dDH = cInList[i].Y - cInList[i - 1].Y;
                            Point3d cP1 = new Point3d(cInList[i].X, cInList[i].Y - dDH, 0);
                            cOutList.Add(cP1);
                            Point3d cP2 = new Point3d(cInList[i].X, cInList[i].Y, 0);
                            cOutList.Add(cP2);
                            dDH = 0;
                            bSw = false;
                        }
                        else
                        {
                            dDH = cInList[i].Y - cInList[i - 1].Y;
                            Point3d cP2 = new Point3d(cInList[i - 1].X, cInList[i - 1].Y + dDH, 0);
                            cOutList.Add(cP2);
                            bSw = true;
                        }

                    }
                }
                // cInList is reused to hold the output moved so its first point lands on Plot.
                cInList.Clear();
                var cDelta1 = Plot - cOutList[0];
                foreach (var p in cOutList)
                {
                    var v = p.TransformBy(Matrix3d.Displacement(cDelta1));
                    cInList.Add(v);
                }
            }
            AnpLayerMng.CreateEmpty(this.LayerSection, this.ColSection, false);
            AnpPromptMng.DrawPolyline(cInList, LayerSection, 0, false);
             
            this.Sections.Clear();
        }
        /// <summary>
        /// The third point triggers drawing; the counter resets so the next point starts a new arc.
        /// </summary>
        private void PushArc(Point3d cP)
        {
            this.CurArc++;
            if (this.CurArc==1)
            {
                this.ArcP1 = cP;
                return;
            }
            if (this.CurArc==2)
            {
                this.ArcP2 = cP;
                return;
                
            }
            this.CurArc = 0;
            // draw

            AnpLayerMng.CreateEmpty(this.LayerCounturs, this.ColCountur, false);
            AnpPromptMng.DrawArc(this.ArcP1, this.ArcP2, cP, this.LayerCounturs);

        }
        /// <summary>
        /// Pairs two points into a projection of the given type; an odd point waits in P1Temp.
        /// </summary>
        private void PushProjection(Point3d cP, AbacProj.AbType eType)
        {
            this.ProjCount++;
            if (this.ProjCount == 1)
            {
                this.P1Temp = cP;
                return;
            }

            this.ProjCount = 0;
            var cA = new AbacProj();
            cA.Type = eType;
            cA.P1 = this.P1Temp;
            cA.P2 = cP;
            this.Projections.Add(cA);

        }
        public enum AbProj
        {
            eZ,
            Append
        }

        /// <summary>
        /// Only eZ builds a plane; Append leaves PlanePrj unchanged. The new plane is horizontal at
        /// PrjBase.Z, spanned by legs 10 units along X and Y from (0,0,Z), and any earlier plane is
        /// disposed first.
        /// </summary>
        private void CreateProjPlane(AbProj eType)
        {
            if (eType == AbProj.eZ)

            {
                if (this.PlanePrj != null)
                {
                    this.PlanePrj.Dispose();

                }

                Point3d p1 = new Point3d(0, 0, this.PrjBase.Z);
                Point3d p2 = new Point3d(10, 0, this.PrjBase.Z);
                Point3d p3 = new Point3d(0, 10, this.PrjBase.Z);
                this.PlanePrj = new Plane(p2, p1, p3);
                this.PrjParamX = p1.DistanceTo(p2);
                this.PrjParamY = p1.DistanceTo(p3);
            }
        }
        /// <summary>
        /// Gives the distance from the point to PlanePrj, and the plane parameters of its foot
        /// point scaled into a 2D point with Z 0.
        /// </summary>
        private void ProjPoint(Point3d cStPoint, out Point3d cPtOut, out double dDist)
        {
            cPtOut = new Point3d();
            dDist = 0.0;
            cPtOut = this.PlanePrj.ClosestPointTo(cStPoint);

            dDist = cPtOut.DistanceTo(cStPoint);
            var cp = this.PlanePrj.ParameterOf(cPtOut);
            var x = cp.X * this.PrjParamX;
            var y = cp.Y * this.PrjParamY;
            cPtOut = new Point3d(x, y, 0);

        }
        /// <summary>
        /// The type is picked from the pair. Points (0,0) and (0.5,3) have a larger Y change, so
        /// the projection is vertical, and equal changes fall to horizontal.
        /// </summary>
        private void PushProjection(Point3d cP)
        {
            this.ProjCount++;
            if (this.ProjCount == 1)
            {
                this.P1Temp = cP;
                return;
            }

            AbacProj.AbType eType = AbacProj.AbType.eH;
            if (Math.Abs(this.P1Temp.Y - cP.Y) > Math.Abs(this.P1Temp.X - cP.X))
            {
                eType = AbacProj.AbType.eV;
            }
            ProjCount = 0;
            var cA = new AbacProj();
            cA.Type = eType;
            cA.P1 = this.P1Temp;
            cA.P2 = cP;
            this.Projections.Add(cA);


        }

        /// <summary>
        /// True when no previous state is stored or its first character differs from c.
        /// </summary>
        private bool DiffPrevState(char c)
        {
            if (string.IsNullOrEmpty( this.PrevState))
            {
                return true;

            }
            if (c!=this.PrevState[0])
            {
                return true;
            }
            return false;


        }


        /// <summary>
        /// Every point grows the extent, even one with no comment, and only commented points reach
        /// the manager, with the code upper-cased. The first point initialises the extent because
        /// the default extent has both corners at the origin.
        /// </summary>
        public void Process(AnpPoint cAP)
        {
            if (this.PrjExtent.MaxPoint.Equals(Point3d.Origin)
                && this.PrjExtent.MinPoint.Equals(Point3d.Origin))
            {
                this.PrjExtent.Set(cAP.Point, cAP.Point);
            }
            else
            {
                this.PrjExtent.AddPoint(cAP.Point);
            }

            Point3d cP = cAP.Point;

            string sText = cAP.Commento;
            if (string.IsNullOrEmpty(sText))
            {
                return;
            }
            sText = sText.ToUpper();
            this.abacMngr.Process(cP,sText);
        }
        /// <summary>
        /// Returns the stored window so a caller can flag it, as PushDim does with Master.
        /// </summary>
        private AbacWindow PushWindow(Point3d cP, bool bMode)
        {
            if (this.FixIsOn )
            {
                cP = new Point3d(cP.X, this.CurY, 0);

            }
            var cW = new AbacWindow();
            cW.Point = cP;

            cW.W = this.WinW;
            cW.H = this.WinH;
            cW.ModeR = bMode;
            this.Windows.Add(cW);
            return cW;
        }
        private void PushOrigin(Point3d cP)
        {
            AnpLayerMng.CreateEmpty(this.LayerOrg, this.ColWin, false);
            AnpPromptMng.DrawPoint(cP, this.LayerOrg);
        }

        /// <summary>
        /// A point that is not GenI extends the current generator, so a GenI point must come first.
        /// </summary>
        private void PushGen(Point3d cP, AbStatus eMode)
        {
            if (eMode == AbStatus.GenI)
            {
                this.CurGen = new AbacGen();
                this.Gens.Add(CurGen);
            }
            this.CurGen.Points.Add(cP);
        }

        /// <summary>
        /// Layers are drawn in a fixed order: generators, windows plus their matrix copies, rays,
        /// contours, then projections. Each call appends to DetailPolygons again.
        /// </summary>
        public void Draw()
        {
            AnpLayerMng.CreateEmpty(this.LayerGen, this.ColCountur, false);
            foreach (var cG in this.Gens)
            {
                AnpPromptMng.DrawPolyline(cG.Points, LayerGen, false, 0);
            }
            AnpLayerMng.CreateEmpty(this.LayerWin, this.ColWin, false);

            foreach (var cW in this.Windows)
            {
                cW.Draw(LayerWin);
            }
            int Cont = 0;
            double dPrevY=0.0;
            // With matrix Y values 0, 3 and 6, all windows are drawn again with offsets 3 and 6.
            // OffsetY is reset after each copy so later draws start from the true position.
            foreach (var cMl in this.AbacMatrix)
            {
                if (Cont==0)
                {
                    dPrevY = cMl.Y;
                    Cont++;
                }
                else
                {
                    Cont++;
                    foreach (var cW in this.Windows)
                    {
                        double ZY = cMl.Y - dPrevY;
                        cW.OffsetY = ZY;
                        cW.Draw(LayerWin);
                        cW.OffsetY = 0.0;
                    }
                }

            }

            AnpLayerMng.CreateEmpty(this.LayerRay, this.ColRay, false);

            foreach (var cW in this.Rays)
            {
                cW.Draw(this.LayerRay);
                
            }
            AnpLayerMng.CreateEmpty(this.LayerCounturs, this.ColCountur, false);

            foreach (var cCout in this.Polygons)
            {
                // Both branches draw the contour; planar ones are also projected to Z and get area
                // and length for the detail list.
                if (!cCout.IsPlanar())
                {

                    cCout.Draw(LayerCounturs, 0);
                }
                else
                {
                    cCout.Draw(LayerCounturs, 0);
                    var cPz = cCout.ProjectOnZ();
                    AbacPolygon cPnew = new AbacPolygon(cPz, AbacPolygon.AbacPolyType.eCountur);
                    cPnew.Area = AnpPolylineMng.GetArea(cPz);
                    cPnew.Length = AnpPolylineMng.Length(cPz);
                    this.DetailPolygons.Add(cPnew);
                }
            }
            AnpLayerMng.CreateEmpty(this.LayerProjections, this.ColProjections, false);
            foreach (var cCout in this.Projections)
            {
                cCout.Draw(this.PrjExtent ,this.LayerProjections);
            }

        }
        /// <summary>
        /// Closes a contour or section still open after the last point, so Draw sees every shape.
        /// </summary>
        public void Flush()
        {
            CloseCountur();
            CloseSection();

        }
        /// <summary>
        /// Stacks detail polygons downward from cPlot and returns their total height. With heights
        /// 2 and 3 and cPlot.Y of 10, the first goes to Y 8, the second to Y 5, and 5 is returned.
        /// </summary>
        public double DrawDetails(Point3d cPlot)
        {
            double dY = 0;

            foreach (var cCout in this.DetailPolygons)
            {
                Extents3d ext = cCout.GetExtent();
                double dDY = ext.MaxPoint.Y - ext.MinPoint.Y;
                Point3d cPmove = new Point3d(cPlot.X, cPlot.Y - dDY - dY, 0);
                dY = dY + dDY;
                AnpPromptMng.DrawPolyline(cCout.MoveAt(cPmove), LayerCounturs, false, 0);
            }
            return dY;
        }
        /// <summary>
        /// Draws a single detail polygon placed its own height below cPlot; an index past the end
        /// draws nothing.
        /// </summary>
        public void DrawDetails(int nIndex, Point3d cPlot)
        {
            if (nIndex > this.DetailPolygons.Count - 1)
            {
                return;
            }
            var cCout = this.DetailPolygons[nIndex];
            double dY = 0;
            Extents3d ext = cCout.GetExtent();
            double dDY = ext.MaxPoint.Y - ext.MinPoint.Y;
            Point3d cPmove = new Point3d(cPlot.X, cPlot.Y - dDY - dY, 0);
            dY = dY + cPlot.Y - dDY;
            AnpPromptMng.DrawPolyline(cCout.MoveAt(cPmove), LayerCounturs, false, 0);
        }
        /// <summary>
        /// Builds a vertical plane through cPntRif holding the direction to cPntTo and a 10-unit
        /// upward leg. PlaneX is the length to cPntTo and PlaneY is 10, which PlaneSolve multiplies
        /// into parameters.
        /// </summary>
        public void CreatePlane( Point3d cPntRif, Point3d cPntTo)
        {
            Point3d cPntMeRif = new Point3d(cPntRif.X, cPntRif.Y, cPntRif.Z + 10);
            this.Plane = new Plane(cPntTo, cPntRif, cPntMeRif);
            this.Plane.ParameterOf(cPntRif);
            this.PlaneX = cPntRif.DistanceTo(cPntTo);
            this.PlaneY = cPntRif.DistanceTo(cPntMeRif);
        }


        /// <summary>
        /// Gathers the entities found along p1-p2 and builds a frame on the plane at p1 whose
        /// normal runs from p2 to p1. Clones of the entities are moved from that frame into one
        /// built on the world axes through the current UCS, then saved with a label of dZ to the
        /// DXF path. Only AutoCAD runtime exceptions are caught, and they are written to the
        /// command line.
        /// </summary>
        public static void CalcAligment(Transaction trans, Editor ed, 
            Point3d p1, Point3d p2, double dZ,string csDxfPath)
        {

            try
            {

                // query objs


                var corsiePoly = AnpPromptMng.GetObjectsFromSegment(p1, p2, p1, 10, 0.2);
                // get current ucs props

                Vector3d cVsec = (p1 - p2).GetNormal();
                var planeSec = new Plane(p1, cVsec);
                CoordinateSystem3d csSec = planeSec.GetCoordinateSystem();
                CoordinateSystem3d cs0 = new CoordinateSystem3d(new Point3d (0,0,0),new Vector3d (1,0,0), new Vector3d(0,1,0));

                Point3d origin2 = csSec.Origin;

                Point3d frXUcs = csSec.Origin + csSec.Xaxis * 1;
                Point3d frYUcs = csSec.Origin + csSec.Yaxis * 1;
                Point3d frZUcs = csSec.Origin + csSec.Xaxis.CrossProduct(csSec.Yaxis);

                Point3d f = cs0.Origin + cs0.Xaxis * 1;
                Point3d f1 = cs0.Origin + cs0.Yaxis * 1;
                Point3d f2 = cs0.Origin + cs0.Zaxis * 1;


                // Unit points of both frames go through the current UCS matrix, so the result
                // follows the UCS active when the command runs.
                Matrix3d ucs = ed.CurrentUserCoordinateSystem;

                // transform ucs points to WCS

                Point3d xWcs = frXUcs.TransformBy(ucs);
                Point3d yWcs = frYUcs.TransformBy(ucs);
                Point3d zWcs = frZUcs.TransformBy(ucs);

                Point3d xWcs1 = f.TransformBy(ucs);
                Point3d yWcs1 = f1.TransformBy(ucs);
                Point3d zWcs1 = f2.TransformBy(ucs);




                // Create robust coordinate system with our 3 points ( in WCS)
                CoordinateSystem3d ucsNew = CreateCoordinateSystem(xWcs, yWcs, zWcs);



                CoordinateSystem3d ucsNew1 = CreateCoordinateSystem(xWcs1, yWcs1, zWcs1);



                // define transformation matrix ucsNew -> ucsOld
                Matrix3d alignment = Matrix3d.AlignCoordinateSystem(xWcs,
                                                                 ucsNew.Xaxis,
                                                                 ucsNew.Yaxis,
                                                                 ucsNew.Zaxis,
                                                                 Point3d.Origin,
                                                                                    ucsNew1.Xaxis,
                                                                                    ucsNew1.Yaxis,
                                                                                    ucsNew1.Zaxis);
                // Both distances join the tips of two unit axes, so for a length-preserving UCS
                // the ratio is √2/√2 = 1.
                Matrix3d scale = Matrix3d.Scaling(xWcs1.DistanceTo(yWcs1) / xWcs.DistanceTo(yWcs), origin2);

                var matrix = alignment*scale;

                // apply transformation to all objectid



                List<Entity> cList = new List<Entity>();
                foreach (var ol in corsiePoly )
                {
                    // Clones are transformed so the drawing's own entities stay unchanged; the
                    // clones are disposed after the DXF is written.
                    Entity ent = (Entity)trans.GetObject(ol, OpenMode.ForRead).Clone();
                    ent.TransformBy(matrix);
                    cList.Add(ent);
                }

                DBText txt = new DBText();
                // Three decimals in the "N3" format of the current culture, so group separators
                // can appear.
                txt.TextString = dZ.ToString("N3");
                txt.Position = new Point3d(0, -0.5, 0);
                txt.Height = 0.1;

                cList.Add(txt);
                AnpPromptMng.SaveDxf(cList, csDxfPath);

                foreach (var item in cList)
                {
                    item.Dispose();
                }
                cList.Clear();


            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                ed.WriteMessage("\n" + ex.Message);
            }

        }
        /// <summary>
        /// Picks a polyline and writes one DXF section per segment into a "Sections" folder beside
        /// the drawing, ten per subfolder. Subfolders are named "(01) 1-10", "(02) 11-20" and so
        /// on.
        /// </summary>
        [CommandMethod("BRAN")]
        public static  void Matrix_ProjectEntOntoPlane_Method()
        {

            Entity pl;
            if  (! AnpPromptMng.SelectPolyline(out pl,""))
            {
                return;
                
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc =
           ZenriTra.Program.AnpDocument.ActiveDocument;
            // Get the current document path

            string docPath =
                System.IO.Path.GetDirectoryName(doc.Name);

            string strFloderPath = Path.Combine(docPath, "Sections");
            Directory.CreateDirectory(strFloderPath);

            int iStartArea = 1;
            int iStep = 10;
            int iContSec = 0;
            int iCountFolder = 1;

            string strFloderSubName = string.Format("({0}) {1}-{2}", iCountFolder.ToString("D2"), iStartArea.ToString(), (iStartArea + iStep - 1).ToString());
            string strFloderSubPath = Path.Combine(strFloderPath, strFloderSubName);
            Directory.CreateDirectory(strFloderSubPath);

            Editor ed = doc.Editor;

            try
            {
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    List<Point3d> pl2Points = AnpPolylineMng.GetPoints3DFromPolyline(pl.ObjectId);

                    for (int i = 1; i < pl2Points.Count; i++)
                    {
                        iContSec ++;
                        // A new subfolder starts at sections 11, 21, 31 and so on: with 11,
                        // (11-1)%10 is 0, giving "(02) 11-20".
                        if (iContSec!= 1 && (iContSec-1) % iStep == 0 )
                        {
                            iCountFolder++;
                            iStartArea += iStep;
                            strFloderSubName = string.Format("({0}) {1}-{2}", iCountFolder.ToString("D2") , iStartArea.ToString(), (iStartArea + iStep - 1).ToString());
                            strFloderSubPath = Path.Combine(strFloderPath, strFloderSubName);
                            Directory.CreateDirectory(strFloderSubPath);
                        }
                        Point3d p1Current = pl2Points[i - 1];
                        Point3d p2Current = pl2Points[i];

                        CalcAligment(trans, ed, p1Current, p2Current, p1Current.Z,strFloderSubPath + @"\sec" + iContSec.ToString() + ".dxf");
                    }
                    // After the loop the last segment is exported again under the next number,
                    // labelled with its end-point Z. With three vertices this writes sec1, sec2
                    // and sec3.
                    int nCont = pl2Points.Count;
                    iContSec++;
                    CalcAligment(trans, ed, pl2Points[nCont - 2], pl2Points[nCont - 1],pl2Points[nCont-1].Z, strFloderSubPath + @"\sec"+iContSec.ToString() + ".dxf");

                    trans.Commit();

                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                ed.WriteMessage(e.ToString());
            }
        }

        /// <summary>
        /// Builds a right-handed orthonormal frame at pt1 with X toward pt2 and Y on pt3's side. It
        /// throws InvalidInput when pt3 lies on the X line.
        /// </summary>
        private static CoordinateSystem3d CreateCoordinateSystem(Point3d pt1, Point3d pt2, Point3d pt3)
        {
            Vector3d xAxis = pt1.GetVectorTo(pt2).GetNormal();
            Vector3d pt1pt3 = pt1.GetVectorTo(pt3);
            if (xAxis.IsParallelTo(pt1pt3))
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput);
            Vector3d zAxis = xAxis.CrossProduct(pt1pt3).GetNormal();
            Vector3d yAxis = zAxis.CrossProduct(xAxis).GetNormal();
            return new CoordinateSystem3d(pt1, xAxis, yAxis);
        }
    }
}
