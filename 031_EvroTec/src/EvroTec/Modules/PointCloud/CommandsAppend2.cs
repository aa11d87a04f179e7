/*
 * Holds two unrelated pieces that share no state. PointCloudNativeLoader loads a native library at
 * most once, thread-safely. It looks next to the plugin assembly first and then next to the host
 * executable, and reports the result on the command line. PointCloudCropper's TranciaNuvolaZ
 * command turns a picked polyline, a base Z and a thickness into a volume-state Section object in
 * model space. That object only limits the view once the user activates live sectioning by hand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Modules.PointCloud
{
    internal static class PointCloudNativeLoader
    {
        private const string NativeDllName = "PointCloudNative.dll";
        /// <summary>
        /// Set only after a successful load; failed lookups or loads are not remembered, so every
        /// later call tries again.
        /// </summary>
        private static bool _loaded;
        private static readonly object _lock = new object();

        public static bool IsLoaded => _loaded;

        // Carica la libreria nativa una sola volta
        public static bool EnsureLoaded()
        {
            // Fast path without the lock; the second check under the lock stops two threads that
            // both passed it from loading the library twice.
            if (_loaded) return true;

            lock (_lock)
            {
                if (_loaded) return true;

                string path = ResolvePath();
                // No file was found in either location, so the method returns false and logs a
                // message about a fallback without loading anything.
                if (path == null)
                {
                    Logger.Write("[EvroTec] PointCloudNative.dll not found — plan crops will use SendStringToExecute fallback.");
                    return false;
                }

                try
                {
                    // NativeLibrary.Load throws if loading fails, so _loaded is set only after it
                    // returns; the handle it returns is not kept.
                    NativeLibrary.Load(path);
                    _loaded = true;
                    Logger.Write("[EvroTec] PointCloudNative.dll loaded from " + path);
                    return true;
                }
                catch (System.Exception ex)
                {
                    Logger.Write("[EvroTec] Failed to load PointCloudNative.dll: " + ex.Message);
                    return false;
                }
            }
        }

        // Cerca la libreria accanto al plugin, poi accanto all'eseguibile
        private static string ResolvePath()
        {
            // If the directory comes back null, Combine yields just the file name, which
            // File.Exists resolves against the current working directory.
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, NativeDllName);
            if (File.Exists(path)) return path;

            // MainModule can be null, so both null cases fall back to an empty directory before
            // the file name is appended.
            path = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule?.FileName ?? string.Empty) ?? string.Empty, NativeDllName);
            if (File.Exists(path)) return path;

            return null;
        }

        /// <summary>
        /// Writes to the active document's command line when there is one; with no document nothing
        /// is printed, and any exception is swallowed so logging never breaks loading.
        /// </summary>
        private static class Logger
        {
            internal static void Write(string msg)
            {
                try
                {
                    AcApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + msg);
                }
                catch
                {
                }
            }
        }
    }

    public class PointCloudCropper
    {
        // =================================================================
        // TRANCIA DELLA NUVOLA LUNGO Z TRAMITE PIANO DI SEZIONE
        // =================================================================
        [CommandMethod("TranciaNuvolaZ")]
        public void CreateSectionVolume()
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            var entityOptions = new PromptEntityOptions("\nSeleziona la Polilinea di perimetro per la trancia:");
            entityOptions.SetRejectMessage("\nEntità non valida. Seleziona una Polyline.");
            // Passing true makes the match exact, so only lightweight Polyline entities are
            // accepted, not subclasses or other polyline classes.
            entityOptions.AddAllowedClass(typeof(Polyline), true);
            PromptEntityResult entityResult = ed.GetEntity(entityOptions);
            if (entityResult.Status != PromptStatus.OK) return;

            // No limits are set on the base, so any Z, negative included, is accepted.
            var baseOptions = new PromptDoubleOptions("\nInserisci la quota di base della sezione (Z):");
            PromptDoubleResult baseResult = ed.GetDouble(baseOptions);
            if (baseResult.Status != PromptStatus.OK) return;
            double baseZ = baseResult.Value;

            var thicknessOptions = new PromptDoubleOptions("\nInserisci lo spessore della trancia (Delta Z):");
            thicknessOptions.AllowZero = false;
            thicknessOptions.AllowNegative = false;
            PromptDoubleResult thicknessResult = ed.GetDouble(thicknessOptions);
            if (thicknessResult.Status != PromptStatus.OK) return;
            double thickness = thicknessResult.Value;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var poly = tr.GetObject(entityResult.ObjectId, OpenMode.ForRead) as Polyline;
                // A failed cast returns before Commit, so nothing is added.
                if (poly == null) return;

                var points = new Point3dCollection();
                // Only the 2D vertex positions are used: bulges are dropped, so arcs become
                // straight segments, and the polyline's own elevation is replaced by baseZ.
                for (int i = 0; i < poly.NumberOfVertices; i++)
                {
                    Point2d pt = poly.GetPoint2dAt(i);
                    points.Add(new Point3d(pt.X, pt.Y, baseZ));
                }

                // A closed polyline gets its first point repeated at the end unless the last point
                // already lies within 1e-6 of it; a closed 4-vertex rectangle gives 5 points.
                if (poly.Closed && points.Count > 0 && points[0].DistanceTo(points[points.Count - 1]) > 1e-06)
                {
                    points.Add(points[0]);
                }

                var section = new Section(points, Vector3d.ZAxis);

                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                // The volume spans thickness above the section line and nothing below it; e.g.
                // baseZ 3 and thickness 0.5 give Z 3 to 3.5.
                section.State = SectionState.Volume;
                section.SetHeight(SectionHeight.HeightAboveSectionLine, thickness);
                section.SetHeight(SectionHeight.HeightBelowSectionLine, 0.0);
                // The suffix is the time as hours, minutes and seconds, so two runs in the same
                // second produce the same name.
                section.Name = "TranciaNuvola_" + DateTime.Now.ToString("HHmmss");

                // The section is appended to model space and registered with the transaction
                // before Commit, so it becomes part of the database.
                modelSpace.AppendEntity(section);
                tr.AddNewlyCreatedDBObject(section, true);
                tr.Commit();

                ed.WriteMessage($"\nOggetto 'Piano di Sezione' creato con successo alla quota Z = {baseZ} con spessore {thickness}.");
                ed.WriteMessage("\nSeleziona il piano creato e clicca su 'Sezione Live' (Live Section) nella Ribbon per attivare il taglio visivo.");
            }
        }
    }
}
