using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// WALL_3D: genera i solidi 3D dei muri BIM di un layer sorgente sul layer "_W3D".
    /// Ogni solido porta nell'Extension Dictionary l'xrecord WALL_SRC con l'handle della
    /// curva sorgente, da cui <see cref="ResolveWallSourceFromSolid"/> risale al muro.
    /// </summary>
    public partial class Wall3DCommand
    {
        private const double TOLL = 0.001;

        /// <summary>Campioni lungo le spine curve (archi, spline).</summary>
        private const int CURVE_SAMPLES = 24;

        [CommandMethod("WALL_3D")]
        public void Wall3D()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            int created = ExecuteWall3D(doc, WallParams.FromCurrentLayer(doc));
            doc.Editor.WriteMessage($"\n  WALL_3D: {created} solidi");
            if (created > 0) doc.Editor.Regen();
        }

        /// <summary>
        /// Rigenera tutti i solidi dei muri con dati BIM sul layer <see cref="WallParams.SourceLayer"/>:
        /// i solidi precedenti sul layer 3D vengono cancellati e ricostruiti (spessore dallo stile,
        /// giustificazione e FlipNormal dal modello, quota dalla base del livello più BaseHeight, altezza da WallHeight).
        /// </summary>
        public static int ExecuteWall3D(Document doc, WallParams p)
        {
            Database db = doc.Database;
            string sourceLayer = p.SourceLayer;
            int created = 0;
            LevelManager.EnsureLoaded(db);

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                string targetLayer = BimLayerUtils.EnsureTargetLayer(db, tr, sourceLayer, BimLayerUtils.SUFFIX_WALL);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                BimLayerUtils.PurgeSolidsOnLayer(btr, tr, targetLayer);

                List<ObjectId> sources = [];
                foreach (ObjectId id in btr)
                {
                    if (tr.GetObject(id, OpenMode.ForRead) is not Curve crv) continue;
                    if (!crv.Layer.Equals(sourceLayer, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!WallRepository.HasBimData(id, tr)) continue;
                    sources.Add(id);
                }

                foreach (ObjectId id in sources)
                {
                    Curve spine = (Curve)tr.GetObject(id, OpenMode.ForRead);
                    WallModel wall = WallRepository.Load(tr, id);
                    if (wall == null || wall.Params.WallHeight < TOLL) continue;

                    var style = Core.Styles.StyleManager.Get(wall.Style.StyleName);
                    if (style == null || style.Thickness < TOLL) continue;

                    BimGeomUtils.ComputeOffsets(style.Thickness, wall.Params.JustificationOffset,
                        out double distL, out double distR);
                    if (wall.Params.FlipNormal)
                        BimGeomUtils.FlipOffsets(ref distL, ref distR);

                    // BaseHeight è l'offset dalla quota base del livello del layer
                    Polyline outline = BuildOutline(spine, distL, distR, LevelManager.Get(sourceLayer).BaseElevation + wall.Params.BaseHeight);
                    if (outline == null) continue;

                    Solid3d solid = new Solid3d();
                    try
                    {
                        solid.CreateExtrudedSolid(outline, new Vector3d(0, 0, wall.Params.WallHeight), new SweepOptions());
                    }
                    catch
                    {
                        solid.Dispose();
                        continue;
                    }
                    finally
                    {
                        outline.Dispose();
                    }

                    solid.Layer = targetLayer;
                    btr.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    WriteWallSrc(tr, solid, id.Handle.ToString());
                    created++;
                }

                tr.Commit();
            }

            // Ogni muro rigenerato è di nuovo pulito.
            BimDirtyTracker.EnsureLoaded(db);
            BimDirtyTracker.ClearLayer(db, sourceLayer);

            if (created > 0)
                TimelineManager.RecordStep(db, sourceLayer, new TimelineStep { Command = "WALL_3D" });
            return created;
        }

        /// <summary>Scrive nell'Extension Dictionary del solido il riferimento WALL_SRC al muro sorgente.</summary>
        private static void WriteWallSrc(Transaction tr, Solid3d solid, string srcHandle)
        {
            if (solid.ExtensionDictionary.IsNull)
                solid.CreateExtensionDictionary();
            DBDictionary extDict = (DBDictionary)tr.GetObject(solid.ExtensionDictionary, OpenMode.ForWrite);
            Xrecord srcRec = new Xrecord
            {
                Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, srcHandle))
            };
            extDict.SetAt(BimRegenPlan.WALL_SRC_KEY, srcRec);
            tr.AddNewlyCreatedDBObject(srcRec, true);
        }

        /// <summary>
        /// Dato un solido 3D di muro, risale all'ObjectId della curva sorgente tramite l'xrecord
        /// WALL_SRC. Restituisce ObjectId.Null se il collegamento manca o non si risolve.
        /// </summary>
        public static ObjectId ResolveWallSourceFromSolid(Transaction tr, Database db, Solid3d solid)
        {
            if (solid == null || solid.ExtensionDictionary.IsNull) return ObjectId.Null;
            DBDictionary extDict = (DBDictionary)tr.GetObject(solid.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(BimRegenPlan.WALL_SRC_KEY)) return ObjectId.Null;
            ResultBuffer data = ((Xrecord)tr.GetObject(extDict.GetAt(BimRegenPlan.WALL_SRC_KEY), OpenMode.ForRead)).Data;
            string handleStr = data?.AsArray().FirstOrDefault().Value as string;
            if (string.IsNullOrEmpty(handleStr)) return ObjectId.Null;
            try
            {
                Handle h = new Handle(Convert.ToInt64(handleStr, 16));
                if (db.TryGetObjectId(h, out ObjectId srcId))
                    return srcId;
            }
            catch { }
            return ObjectId.Null;
        }

        /// <summary>
        /// Contorno chiuso del muro a quota <paramref name="baseZ"/>: la faccia a distL lungo la
        /// normale sinistra della spine, poi la faccia a distR percorsa all'indietro.
        /// </summary>
        private static Polyline BuildOutline(Curve spine, double distL, double distR, double baseZ)
        {
            List<(Point3d P, Vector3d Left)> samples = [];
            if (spine is Line ln)
            {
                Vector3d dir = (ln.EndPoint - ln.StartPoint);
                if (dir.Length < TOLL) return null;
                Vector3d left = new Vector3d(-dir.Y, dir.X, 0).GetNormal();
                samples.Add((ln.StartPoint, left));
                samples.Add((ln.EndPoint, left));
            }
            else if (spine is Polyline pl && !HasBulges(pl))
            {
                int n = pl.NumberOfVertices;
                for (int i = 0; i < n; i++)
                {
                    // Ai vertici interni la normale è la bisettrice, allungata perché le facce restino parallele ai lati.
                    Vector3d? inL = i > 0 ? LeftOf(pl.GetPoint3dAt(i) - pl.GetPoint3dAt(i - 1)) : null;
                    Vector3d? outL = i < n - 1 ? LeftOf(pl.GetPoint3dAt(i + 1) - pl.GetPoint3dAt(i)) : null;
                    Vector3d left;
                    if (inL != null && outL != null)
                    {
                        Vector3d bis = inL.Value + outL.Value;
                        double cos = bis.Length / 2.0;
                        left = cos < 0.1 ? outL.Value : bis.GetNormal() / cos;
                    }
                    else left = (inL ?? outL) ?? Vector3d.XAxis;
                    samples.Add((pl.GetPoint3dAt(i), left));
                }
                if (samples.Count < 2) return null;
            }
            else
            {
                double p0 = spine.StartParam, p1 = spine.EndParam;
                for (int i = 0; i <= CURVE_SAMPLES; i++)
                {
                    double t = p0 + (p1 - p0) * i / CURVE_SAMPLES;
                    Vector3d d = spine.GetFirstDerivative(t);
                    if (d.Length < 1e-12) continue;
                    samples.Add((spine.GetPointAtParameter(t), LeftOf(d).Value));
                }
                if (samples.Count < 2) return null;
            }

            Polyline outline = new Polyline();
            int k = 0;
            foreach (var s in samples)
            {
                Point3d q = s.P + s.Left * distL;
                outline.AddVertexAt(k++, new Point2d(q.X, q.Y), 0, 0, 0);
            }
            for (int i = samples.Count - 1; i >= 0; i--)
            {
                Point3d q = samples[i].P + samples[i].Left * distR;
                outline.AddVertexAt(k++, new Point2d(q.X, q.Y), 0, 0, 0);
            }
            outline.Closed = true;
            outline.Elevation = baseZ;
            return outline;
        }

        private static Vector3d? LeftOf(Vector3d dir)
        {
            if (dir.Length < 1e-12) return null;
            return new Vector3d(-dir.Y, dir.X, 0).GetNormal();
        }

        private static bool HasBulges(Polyline pl)
        {
            for (int i = 0; i < pl.NumberOfVertices; i++)
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-9) return true;
            return false;
        }
    }
}
