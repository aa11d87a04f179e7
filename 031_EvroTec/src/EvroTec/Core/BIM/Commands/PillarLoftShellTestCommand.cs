/*
 * Runs ApplyShell from PillarLoftShellApplicator on one Solid3d that the user picks, and prints
 * the figures to the command line. The solid's extents are read once, read-only, to get its
 * height, centre and planar sizes. Those values feed a thickness guard that must pass before
 * ApplyShell receives the database, the solid's id and the thickness. After a successful call the
 * extents are read again so the heights before and after can be compared. The solid stays
 * modified, and only UNDO restores it.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Geometry;

#nullable enable

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comando diagnostico: applica la shell a un Solid3d selezionato tramite
    /// PillarLoftShellApplicator.ApplyShell, dopo aver verificato che lo spessore
    /// sia inferiore al 45% dell'altezza e della dimensione planare minima.
    /// </summary>
    public class PillarLoftShellTestCommand
    {
        [CommandMethod("PILLAR_LOFT_SHELL_TEST", CommandFlags.Modal)]
        public void PillarLoftShellTest()
        {
            Document doc  = Application.DocumentManager.MdiActiveDocument;
            Database db   = doc.Database;
            Editor   ed   = doc.Editor;

            ed.WriteMessage("\n════════════════════════════════════════════════════════");
            ed.WriteMessage("\n  PILLAR_LOFT_SHELL_TEST  (approccio: SOLIDEDIT nativo)");
            ed.WriteMessage("\n  AVVISO: modifica il solid — usare UNDO per ripristinare");
            ed.WriteMessage("\n════════════════════════════════════════════════════════");

            // ── SELEZIONE SOLID3D ─────────────────────────────────────────────
            var entOpts = new PromptEntityOptions("\n  Seleziona il Solid3d su cui testare la shell (_PI3D): ");
            // SetRejectMessage has to be called before AddAllowedClass, or AutoCAD throws when the
            // class filter is added.
            entOpts.SetRejectMessage("\n  Deve essere un Solid3d.");
            // The second argument is exactMatch, so only Solid3d itself is accepted and subclasses
            // are rejected.
            entOpts.AddAllowedClass(typeof(Solid3d), true);
            var entRes = ed.GetEntity(entOpts);
            if (entRes.Status != PromptStatus.OK) return;

            // ── SPESSORE ──────────────────────────────────────────────────────
            var thickOpts = new PromptDoubleOptions("\n  Spessore shell da testare <0.20>: ")
            {
                AllowNegative = false,
                AllowZero     = false,
                AllowNone     = true,
                DefaultValue  = 0.20,
                UseDefaultValue = true
            };
            var thickRes = ed.GetDouble(thickOpts);
            // AllowNone lets a bare Enter return None, which is treated as "use the default".
            // Cancel and any other status end the command before anything is read or changed.
            if (thickRes.Status != PromptStatus.OK && thickRes.Status != PromptStatus.None) return;
            // The literal fallback duplicates DefaultValue. Both must change together, or pressing
            // Enter will test a different thickness from the one the prompt shows.
            double t = (thickRes.Status == PromptStatus.OK) ? thickRes.Value : 0.20;

            // ── DIAGNOSTICA BBOX ─────────────────────────────────────────────
            ObjectId solidId = entRes.ObjectId;
            double minX, maxX, minY, maxY;
            double cX, cY, zMin, zMax, planarH;

            // The open-close transaction is only read from and never committed. Every value is
            // copied into locals so it is still available after the transaction is disposed.
            using (var txDiag = db.TransactionManager.StartOpenCloseTransaction())
            {
                var solidDiag = (Solid3d)txDiag.GetObject(solidId, OpenMode.ForRead);
                var ext = solidDiag.GeometricExtents;
                Point3d mx = ext.MaxPoint, mn = ext.MinPoint;
                minX = mn.X; maxX = mx.X;
                minY = mn.Y; maxY = mx.Y;
                zMin = mn.Z; zMax = mx.Z;
                // planarH holds the Z extent of the bounding box, which is the value the height
                // guard and the post-shell comparison use.
                planarH = Math.Abs(zMax - zMin);
                cX = (mn.X + mx.X) / 2.0;
                cY = (mn.Y + mx.Y) / 2.0;
            }

            double sizeX = maxX - minX;
            double sizeY = maxY - minY;
            ed.WriteMessage($"\n\n  [G] OUTER SOLID  Hnd:{solidId.Handle}");
            ed.WriteMessage($"\n      Zb={zMin:F4}  Zt={zMax:F4}  H={planarH:F4}");
            ed.WriteMessage($"\n      cX={cX:F4}  cY={cY:F4}");
            ed.WriteMessage($"\n      t={t:F4}m   facePt=({cX:F4},{cY:F4},{zMin:F4})");

            // ── GUARD ─────────────────────────────────────────────────────────
            bool haveH     = planarH > 1e-6;
            // Example: Z running from 0 to 3 gives planarH = 3, so t = 0.20 passes because it is
            // below 1.35. A zero-height box fails through haveH rather than through the
            // comparison.
            bool tThinH    = haveH && (t < planarH * 0.45);
            double minXY   = Math.Min(sizeX, sizeY);
            bool haveXY    = minXY > 1e-6;
            // Example: a 0.30 × 0.50 footprint gives minXY = 0.30 and a limit of 0.135, so the
            // default 0.20 fails and the command aborts.
            bool tThinXY   = haveXY && (t < minXY * 0.45);

            ed.WriteMessage($"\n\n  [P] Guard: H={planarH:F4} t<45%H:{(tThinH?"OK":"FAIL")}  minXY={Math.Min(sizeX,sizeY):F4} t<45%:{(tThinXY?"OK":"FAIL")}");
            // Either failed guard returns before ApplyShell, so the solid is left untouched in
            // that case.
            if (!tThinH || !tThinXY) { ed.WriteMessage("\n  ABORT: guard falliti."); ed.WriteMessage("\n════════════════════════════════════════════════════════\n"); return; }

            // ── APPLICAZIONE SHELL ────────────────────────────────────────────
            ed.WriteMessage($"\n\n  [C] ApplyShell → Solid3d.BooleanOperation (managed)");
            ed.WriteMessage($"\n      sf=1-2t/minXY  bottomFacePt=({cX:F4},{cY:F4},{zMin:F4})");
            ed.WriteMessage($"\n      t={t:F4}");

            // err is only read when ok is false.
            bool ok = PillarLoftShellApplicator.ApplyShell(doc.Database, solidId, t, out string err);
            if (ok)
            {
                // Reading the extents again after the solid has been modified may throw. That
                // failure is still reported as success, because ApplyShell itself returned true.
                try
                {
                    double postH;
                    using (var txPost = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        var solidPost = (Solid3d)txPost.GetObject(solidId, OpenMode.ForRead);
                        var extP = solidPost.GeometricExtents;
                        // Only the Z extent is compared, so an inner cavity leaves this value
                        // equal to planarH.
                        postH = Math.Abs(extP.MaxPoint.Z - extP.MinPoint.Z);
                    }
                    ed.WriteMessage($"\n      Risultato: OK (nessuna eccezione)");
                    ed.WriteMessage($"\n      PostShell H={postH:F4}  " +
                        $"PreShell H={planarH:F4}  " +
                        $"(identici = shell senza cavità visibile da extents — normale)");
                }
                catch { ed.WriteMessage("\n      Risultato: OK (extents non leggibili post-shell)"); }
            }
            else
                ed.WriteMessage("\n      Risultato: ERRORE — " + err);

            ed.WriteMessage("\n\n  NOTA: il solid è stato MODIFICATO. Usare UNDO (Ctrl+Z) se necessario.");
            ed.WriteMessage("\n════════════════════════════════════════════════════════\n");
        }
    }
}
