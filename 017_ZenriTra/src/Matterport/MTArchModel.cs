/*
 * Collects wall centerlines and free polylines, then draws them on three layers. Render first
 * turns each wall into a closed outline, offset half its width to each side, and replaces the
 * wall's points with that outline. Pass0 then hands every closed, unclaimed polyline whose
 * barycenter lies inside a wall outline to that wall, and keeps the rest. Finally, attached
 * polylines are drawn on the opening layer, leftovers go on the poly layer, and the list is
 * emptied. Pass0 must run after the wall outlines exist, because it tests against them.
 */
using ZenriTra;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra.Matterport
{
    public class MTArcContext
    {
        public string LayerWall { get; internal set; }
        public string LayerOpening { get; internal set; }
        public string LayerPoly { get; internal set; }
    }

    /// <summary>
    /// Handle is a sequence number set by MTArchModel, starting at 1. Processed marks polylines
    /// already claimed by a wall.
    /// </summary>
    public class MTArchEnt
    {
        public int Handle;
        public Entity Ent;
        public List<Point3d> Points = new List<Point3d>();
        public bool Processed;
        public Point3d Bary;
        public bool Closed;
    }

    public class MTArchPoly : MTArchEnt
    {
        public MTArchPoly(List<Point3d> polySvg)
        {
            var count = polySvg.Count;
            // Inputs under two points leave Points empty, Closed false and Bary at its default.
            // AddPoly already rejects such input.
            if (count < 2) return;
            Points.AddRange(polySvg);
            // A shape counts as closed only when its first and last points coincide within the
            // default tolerance.
            if (Points[0].IsEqualTo(Points[count - 1])) Closed = true;
            Bary = AnpUtil.GetBaryFromPoints(Points);
        }

        public void Render(MTArcContext Ctx)
        {
            AnpPromptMng.AddPolyline(Points, Ctx.LayerPoly, false, 0);
        }

        /// <summary>
        /// Used by MTArchWall.RenderInner to draw attached polylines on the opening layer.
        /// </summary>
        public void Render(string layerOpening)
        {
            AnpPromptMng.AddPolyline(Points, layerOpening, false, 0);
        }
    }

    public class MTArchWall : MTArchEnt
    {
        public MTArchWall(double dWidth, List<Point3d> polySvg)
        {
            this.Width = dWidth;
            Points.AddRange(polySvg);
            // Reads Points[0], so it needs a non-empty list; AddWall rejects lists with fewer than
            // two points.
            if (Points[0].IsEqualTo(Points[Points.Count - 1])) Closed=true;
            Bary = AnpUtil.GetBaryFromPoints(Points);
        }

        public double Width { get; set; }

        /// <summary>
        /// Offsets the centerline by +Width/2 and -Width/2 (for example ±0.15 for width 0.3) and
        /// joins both sides into one closed polyline on the wall layer. Points then becomes that
        /// outline's vertices, which Pass0 uses for its containment test.
        /// </summary>
        public void Render(MTArcContext cCtx)
        {
            var poly = AnpPolylineMng.CreatePolyFromArrays(Points, "");
            List<Point3d> ptA;
            AnpPolylineMng.GetOffsetPoints(poly, Width / 2, out ptA);
            List<Point3d> ptB;
            AnpPolylineMng.GetOffsetPoints(poly, -Width / 2, out ptB);
            poly.Dispose();
            var newPoly = AnpPolylineMng.CreateClosedPolyFromArrays(ptA, ptB, cCtx.LayerWall);
            Points.Clear();
            Points = AnpPolylineMng.GetPoints3DFromPolyline(newPoly);
        }

        /// <summary>
        /// Polylines claimed by this wall in Pass0. Only MTArchPoly items are added there, so the
        /// cast in RenderInner holds.
        /// </summary>
        List<MTArchEnt> Attached = new List<MTArchEnt>();
        public void RenderInner(MTArcContext cCtx)
        {
            foreach (MTArchPoly item in Attached)
            {
                item.Render(cCtx.LayerOpening);
            }
        }

        public void Add(MTArchEnt cEnt)
        {
            Attached.Add(cEnt);
        }
    }

    public class MTArchModel
    {
        /// <summary>
        /// Last handle given out. It is not reset when Render clears Db, so handles keep growing
        /// across batches.
        /// </summary>
        int Handle;
        MTArcContext Ctx;

        List<MTArchEnt> Db = new List<MTArchEnt>();

        string LAYER_WL = "ARC-WL";
        string LAYER_OP = "ARC-OP";
        string LAYER_PL = "ARC-PL";

        public MTArchModel()
        {
            Ctx = new MTArcContext();
            Ctx.LayerWall = LAYER_WL;
            Ctx.LayerOpening = LAYER_OP;
            Ctx.LayerPoly = LAYER_PL;
            // Makes sure all three layers exist before anything is drawn on them.
            Create();
            Handle = 0;
        }

        public void Create()
        {
            if (!AnpLayerMng.HasLayer(LAYER_WL))
            {
                AnpLayerMng.Create(LAYER_WL, 2, out var idww);
            }
            if (!AnpLayerMng.HasLayer(LAYER_OP))
            {
                AnpLayerMng.Create(LAYER_OP, 1, out var idww);
            }
            if (!AnpLayerMng.HasLayer(LAYER_PL))
            {
                AnpLayerMng.Create(LAYER_PL, 3, out var idww);
            }
        }

        public void AddWall(List<Point3d> polySvg, double dWidth)
        {
            if (polySvg.Count < 2) return;
            var o = new MTArchWall(dWidth, polySvg);
            o.Handle= ++Handle;
            Db.Add(o);
        }        
        
        public void AddPoly(List<Point3d> polySvg)
        {
            if (polySvg.Count < 2) return;
            var o = new MTArchPoly(polySvg);
            o.Handle = ++Handle;
            Db.Add(o);
        }
        /// <summary>
        /// Splines are drawn at once and never stored in Db, so Render and Pass0 never see them.
        /// </summary>
        public void AddSpPoly(List<Point3d> polySvg)
        {
            if (polySvg.Count < 2) return;
            AnpPromptMng.AddSpline(polySvg, LAYER_PL);
        }


        private void Pass0()
        {
            List<MTArchEnt> wallDb = new List<MTArchEnt>();
            List<MTArchEnt> vanityDb = new List<MTArchEnt>();

            foreach (MTArchEnt item in Db)
            {
                // Clears the claim flags, so a polyline can be claimed again if Pass0 runs more
                // than once.
                item.Processed = false;
                if(item is MTArchWall) wallDb.Add(item);
            }

            foreach (MTArchWall wall in wallDb)
            {
                // A temporary polyline built from the wall outline. It is disposed at the end of
                // each wall's loop.
                var poly = AnpPolylineMng.CreatePolyFromArrays(wall.Points, "");
                foreach (var item in Db)
                {
                    if (item is MTArchPoly)
                    {
                        // Only closed polylines not yet claimed are tested. A polyline inside two
                        // walls goes to the first wall in Db order.
                        if (!item.Processed && item.Closed)
                        {
                            if (AnpUtil.PointInPolygonEx(item.Bary, wall.Points))
                            {
                                var closestPoint = poly.GetClosestPointTo(item.Bary, false);
                                var distance = closestPoint.DistanceTo(item.Bary);
                                item.Processed = true;
                                wall.Add(item);
                            }
                        }
                    }
                }
                poly.Dispose();
            }

            // Polylines no wall claimed become the leftovers.
            foreach (MTArchEnt item in Db)
            {
                if (item.Processed) continue;
                if (item is MTArchWall) continue;
                vanityDb.Add(item);
            }

            // Db is rebuilt as walls first, then leftovers. Claimed polylines stay reachable only
            // through their wall's Attached list.
            Db.Clear();
            Db.AddRange(wallDb);
            Db.AddRange(vanityDb);

            wallDb.Clear();
            vanityDb.Clear();
        }

        public void Render()
        {
            // Walls are drawn before Pass0 so their Points hold outlines rather than centerlines.
            foreach (MTArchEnt item in Db)
            {
                if (item is MTArchWall)
                {
                    ((MTArchWall)item).Render(Ctx);
                }
            }

            Pass0();

            foreach (var item in Db)
            {
                if (item is MTArchWall)
                    ((MTArchWall)item).RenderInner(Ctx);
                else if (item is MTArchPoly)
                    ((MTArchPoly)item).Render(Ctx);
            }

            // Emptied after drawing, so the same model can take a new batch.
            Db.Clear();
        }
    }
}
