/*
 * Builds a profile between two picked polylines. The start of each segment of the first axis
 * defines a cross-section plane, and where the second axis crosses that plane sets a centre point
 * halfway between the two axes. The entities returned for a short segment across the section are
 * cut by a plane through that centre, and the highest cut point is kept. Three 3D polylines are
 * drawn: the top points, the centres, and the centres raised by the minimum-height setting. They
 * go into an AnpProfileCtx together with a list of (running XY distance, signed XY offset) points,
 * and DrawProfileFrom3dPoly plots that context at a picked point.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Colors = Autodesk.AutoCAD.Colors;


namespace ZenriTra
{
  public partial class AnpProfileMng : IDisposable
    {
        private static Point3d LocalPos = Point3d.Origin;
        [CommandMethod("PRORAIL")]
        public static void ProfileOnRail()
        {
            Entity csAx1;
            if (!AnpPromptMng.SelectPolyline(out csAx1, "Select Axis 1:"))
                return;
            Entity csAx2;
            if (!AnpPromptMng.SelectPolyline(out csAx2, "Select Axis 2:"))
                return;

            double ForcedMinHeigh = Settings.Default.g_RailHMinZ;
            List<Point3d> ax1Points = AnpPolylineMng.GetPoints3DFromPolyline(csAx1.ObjectId);
            List<Point3d> ax2Points = AnpPolylineMng.GetPoints3DFromPolyline(csAx2.ObjectId);

            List<Point3d> PointsOnPath = new List<Point3d>();
            List<Point3d> IntersCenPoint = new List<Point3d>();
            List<Point3d> IntersMinPoint = new List<Point3d>();
            List<Point3d> ProfileBase = new List<Point3d>();
            double D = 0;
            Point3d LastProfPoint = Point3d.Origin;
            bool Is1stLastProfPoint = false;

            // The loop runs over segments, so every point of axis 1 except the last serves as p0.
            // A section with no crossing on axis 2, or with no cut points, adds nothing to any
            // list, so the four lists always stay the same length.
            for (int i = 1; i < ax1Points.Count; i++)
            {
                Point3d p0 = ax1Points[i - 1];
                Vector3d n = (ax1Points[i] - p0).GetNormal();
                Vector3d vL = n.GetPerpendicularVector();
                // Plane through p0 normal to the segment, that is, the cross-section at the
                // segment start.
                Plane csPlaneSect = new Plane(p0, n);
                // p1 and p2 lie one unit either side of p0, across the segment, and bound the
                // entity search below.
                Point3d p1 = p0 + vL * 1;
                Point3d p2 = p0 - vL * 1;
                Point3d pIntersAx2 = Point3d.Origin;
                bool bRet = PlaneIntersectPoints(ax2Points, csPlaneSect, ref pIntersAx2);
                csPlaneSect.Dispose();
                if (bRet)
                {
                    // The centre is the midpoint between axis 1 and the axis 2 crossing. n1 points
                    // from it back to axis 1, and v2, perpendicular to n1, is the direction along
                    // which the minimum height is offset.
                    Point3d newCentralPoint = new LineSegment3d(p0, pIntersAx2).BaryComb(0.5);
                    Vector3d n1 = (p0 - newCentralPoint).GetNormal();
                    Vector3d v1 = n1.GetPerpendicularVector();
                    Vector3d v2 = n1.CrossProduct(v1);

                    List<ObjectId> ObjList = AnpPromptMng.GetObjectsFromSegment(p1, p2, p1, 0.1, 5, false);

                    // Second cut plane through the centre, normal to the line joining the two
                    // axes.
                    Plane vplane = new Plane(newCentralPoint, n1);
                    List<Point3d> PointsOnObj = PlaneIntersectEnts(ObjList, vplane);
                    vplane.Dispose();

                    ObjList.Clear();

                    if (PointsOnObj.Count() > 0)
                    {
                        // The highest cut point wins; Find with exact equality is reliable because
                        // MaxZ was taken from this same list.
                        double MaxZ = PointsOnObj.Max(o => o.Z);
                        Point3d pInt = PointsOnObj.Find(o => o.Z == MaxZ);
                        PointsOnPath.Add(pInt);
                        IntersCenPoint.Add(newCentralPoint);
                        Point3d MinPoint = newCentralPoint + v2 * ForcedMinHeigh;
                        AnpPromptMng.Add3DPoly(newCentralPoint, pInt, "0");
                        IntersMinPoint.Add(MinPoint);

                        // The offset is the XY distance from the centre to the top point. It is
                        // made negative when the ccw test of the centre, a point one unit along
                        // n1, and the top point is positive, so its sign tells which side of that
                        // line the top point lies on.
                        double deltaX = DistXY(newCentralPoint, pInt);
                        Point3d p3 = newCentralPoint + n1 * 1;

                        if (AnpUtil.ccw(newCentralPoint, p3, pInt) > 0) deltaX = -deltaX;
                        
                        // The first kept section seeds LastProfPoint with its own centre, so D
                        // starts at 0. After that, D adds the XY distance between consecutive
                        // centres; for example, centres 3 apart and then 4 apart give D values of
                        // 0, 3 and 7.
                        if(!Is1stLastProfPoint)
                            LastProfPoint = newCentralPoint;
                        Is1stLastProfPoint = true;

                        D += DistXY(LastProfPoint, newCentralPoint);
                        ProfileBase.Add(new Point3d(D, deltaX,0));

                            LastProfPoint = newCentralPoint;


                    }

                    PointsOnObj.Clear();
                }
            }

            // These polylines are created before the plot point is asked for, so they stay in the
            // drawing if that prompt is cancelled.
            ObjectId intArr = AnpPromptMng.Add3DPoly(PointsOnPath, "0");
            ObjectId minArr = AnpPromptMng.Add3DPoly(IntersCenPoint, "0");
            ObjectId corArr = AnpPromptMng.Add3DPoly(IntersMinPoint, "0");

            AnpProfileCtx csProfile = new AnpProfileCtx();
            csProfile.Items.Add(new AnpProfileExt() { ProPoly = AnpPromptMng.GetEntityById(intArr), LinkId = 1 });
            csProfile.Items.Add(new AnpProfileExt() { ProPoly = AnpPromptMng.GetEntityById(minArr), LinkId = 1 });
            csProfile.Items.Add(new AnpProfileExt() { ProPoly = AnpPromptMng.GetEntityById(corArr), LinkId = 0 });
            // The distance/offset points travel in their own item, while the other three items
            // carry the drawn polylines.
            csProfile.Items.Add(new AnpProfileExt() { Points = ProfileBase, LinkId = 10 });

            Point3d ptProfile;
            if (AnpPromptMng.SelectPoint(out ptProfile, "Select Point:") != 0) return;
            csProfile.PlotPoint = ptProfile;
            DrawProfileFrom3dPoly(csProfile);
        }
    }
    /// <summary>
    /// Profile item holding either a drawn entity in ProPoly or raw points in Points, tagged by
    /// LinkId.
    /// </summary>
    public class AnpProfileExt
    {
        public Entity ProPoly ;
        public int LinkId;
        public List<Point3d> Points;
    }

    /// <summary>
    /// Settings passed to DrawProfileFrom3dPoly; by default it asks for info and uses scales of 100
    /// on both axes.
    /// </summary>
    public class AnpProfileCtx
    {
        public List<AnpProfileExt> Items = new List<AnpProfileExt>();
        public AnpProfileCtx()
        {
            AskInfo = true;
            ScaleX = 100;
            ScaleY = 100;
        }
        public Entity PolyEntity { get; set; }
        public bool AskInfo { get; set; }
        public Point3d PlotPoint { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }
}
