using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>Source layer of WALL_EXTEND_FALDA (the walls and the falda perimeters on it).</summary>
    public sealed class WallExtendFaldaParams
    {
        public string SourceLayer { get; init; } = "";

        public static WallExtendFaldaParams FromCurrentLayer(Document doc) =>
            new WallExtendFaldaParams { SourceLayer = WallParams.FromCurrentLayer(doc).SourceLayer };
    }

    public partial class Wall3DCommand
    {
        /// <summary>
        /// Extends the BIM walls of the layer up to the roof pitch above them: every wall whose axis midpoint lies
        /// inside a FALDA_TAG perimeter of the layer gets the height that brings its top to the pitch plane at that
        /// midpoint; the wall solids are then regenerated (WALL_3D). Returns the number of walls extended.
        /// </summary>
        public static int ExecuteWallExtendFalda(Document doc, WallExtendFaldaParams p)
        {
            Database db = doc.Database;
            var ed = doc.Editor;
            ed.WriteMessage($"\n{Resource.wallExtFaldaMsgWallLayer} {p.SourceLayer}");
            int extended = 0;
            LevelManager.EnsureLoaded(db);

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var faldas = new List<(List<Vec2> Polygon, Plane Plane)>();
                var walls = new List<ObjectId>();
                foreach (ObjectId id in ms)
                {
                    if (tr.GetObject(id, OpenMode.ForRead) is not Curve crv) continue;
                    if (!crv.Layer.Equals(p.SourceLayer, StringComparison.OrdinalIgnoreCase)) continue;
                    // The falda record sits in the same BIM dictionary as the wall data: pitches first.
                    var falda = crv.Closed ? SlopeCommands.ReadFaldaData(tr, crv) : null;
                    if (falda != null) { faldas.Add((Sample(crv), falda.Value.Plane)); continue; }
                    if (WallRepository.HasBimData(id, tr)) walls.Add(id);
                }
                if (faldas.Count == 0)
                {
                    ed.WriteMessage("\n" + Resource.wallExtFaldaErrNoFaldaOnLayer);
                    tr.Abort();
                    return 0;
                }
                ed.WriteMessage($"\n{Resource.wallExtFaldaMsgAutoOnLayer} {faldas.Count}");

                foreach (ObjectId id in walls)
                {
                    var spine = (Curve)tr.GetObject(id, OpenMode.ForRead);
                    WallModel wall = WallRepository.Load(tr, id);
                    if (wall == null) continue;
                    Point3d mid = spine.GetPointAtParameter((spine.StartParam + spine.EndParam) / 2.0);
                    foreach (var (polygon, plane) in faldas)
                    {
                        if (!PolygonMath.IsPointInPolygon(new Vec2(mid.X, mid.Y), polygon)) continue;
                        Vector3d n = plane.Normal;
                        if (Math.Abs(n.Z) < 1e-9) continue;
                        Point3d o = plane.PointOnPlane;
                        double zRoof = o.Z - (n.X * (mid.X - o.X) + n.Y * (mid.Y - o.Y)) / n.Z;
                        // Il muro parte dalla base del livello più BaseHeight (WALL_3D)
                        double height = zRoof - LevelManager.Get(p.SourceLayer).BaseElevation - wall.Params.BaseHeight;
                        if (height <= TOLL) continue;
                        wall.Params.WallHeight = height;
                        WallRepository.Save(tr, id, wall);
                        extended++;
                        break;
                    }
                }
                tr.Commit();
            }

            if (extended > 0)
                ExecuteWall3D(doc, new WallParams { SourceLayer = p.SourceLayer });
            ed.WriteMessage($"\n{Resource.wallExtFaldaMsgDone} {extended}");
            return extended;
        }

        private static List<Vec2> Sample(Curve crv)
        {
            var pts = new List<Vec2>();
            if (crv is Polyline pl && Enumerable.Range(0, pl.NumberOfVertices).All(i => pl.GetBulgeAt(i) == 0))
            {
                for (int i = 0; i < pl.NumberOfVertices; i++) { var q = pl.GetPoint2dAt(i); pts.Add(new Vec2(q.X, q.Y)); }
                return pts;
            }
            const int n = 64;
            for (int i = 0; i < n; i++)
            {
                var q = crv.GetPointAtParameter(crv.StartParam + (crv.EndParam - crv.StartParam) * i / n);
                pts.Add(new Vec2(q.X, q.Y));
            }
            return pts;
        }
    }
}
