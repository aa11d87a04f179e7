using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// Riallinea il riquadro (polilinea) delle finestre ai muri ospite dopo che asse, spessore o
    /// giustificazione del muro sono cambiati: centro sul parametro salvato (limitato alla curva),
    /// larghezza dello stile effettivo, facce del muro come lati lunghi.
    /// </summary>
    public static class WindowRepositioner
    {
        public static void Run(Database db, Transaction tr, List<ObjectId> wallIds,
            Dictionary<ObjectId, Curve> curves, Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, WallStyle> styles)
        {
            foreach (ObjectId wid in wallIds)
            {
                if (!curves.TryGetValue(wid, out var curve) || !models.TryGetValue(wid, out var wall)
                    || !styles.TryGetValue(wid, out var style)) continue;
                RepositionWallWindows(tr, curve, wall, style);
            }
        }

        internal static int RepositionWallWindows(Transaction tr, Curve axis, WallModel wall, WallStyle style)
        {
            int moved = 0;
            BimGeomUtils.ComputeOffsets(style.Thickness, wall.Params.JustificationOffset, out double distL, out double distR);
            if (wall.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref distL, ref distR);

            foreach (var entry in WindowRepository.GetWindowsForWall(axis.Handle.ToString()))
            {
                WindowStyle eff = WindowEffectiveStyleResolver.GetEffective(entry.Model);
                if (eff == null || entry.Id.IsNull || entry.Id.IsErased) continue;
                if (tr.GetObject(entry.Id, OpenMode.ForWrite) is not Polyline pl) continue;

                double center = WindowGeomUtils.ClampCenterParam(axis, entry.Model.CenterParam, eff.Width / 2.0);
                if (axis is Arc arc)
                {
                    using var curved = WindowGeomUtils.ComputeCurvedRectangle(arc, center, eff.Width, distL, distR);
                    for (int i = 0; i < curved.NumberOfVertices && i < pl.NumberOfVertices; i++)
                    {
                        pl.SetPointAt(i, curved.GetPoint2dAt(i));
                        pl.SetBulgeAt(i, curved.GetBulgeAt(i));
                    }
                }
                else
                {
                    WindowGeomUtils.UpdatePolyline(pl, WindowGeomUtils.ComputeRectangle(axis, center, eff.Width, distL, distR));
                }
                moved++;
            }
            return moved;
        }
    }

    /// <summary>Riallinea tutte le finestre del disegno ai rispettivi muri ospite.</summary>
    public static class WindowReposition
    {
        public static int RunAll(Database db)
        {
            int moved = 0;
            using var tr = db.TransactionManager.StartTransaction();
            var hostHandles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (!WindowRepository.HasWindowData(id, tr)) continue;
                var model = WindowRepository.Load(tr, id);
                if (!string.IsNullOrEmpty(model?.HostWallHandle)) hostHandles.Add(model!.HostWallHandle);
            }

            foreach (string h in hostHandles)
            {
                ObjectId wid = WindowRepository.HandleToObjectId(db, h);
                if (wid.IsNull || wid.IsErased) continue;
                if (tr.GetObject(wid, OpenMode.ForRead) is not Curve axis) continue;
                WallModel wall = WallRepository.Load(tr, wid);
                WallStyle style = StyleManager.Get(wall?.Style?.StyleName);
                if (wall == null || style == null) continue;
                moved += WindowRepositioner.RepositionWallWindows(tr, axis, wall, style);
            }
            tr.Commit();
            return moved;
        }
    }
}
