using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.IO;

namespace IxriVo.Helpers
{
    /// <summary>
    /// Manages the working directory structure for the currently active AutoCAD drawing.
    ///
    /// For a saved drawing the folder is <c>&lt;drawingName&gt;_promesh</c>
    /// placed directly next to the saved DWG file.  Because the name already contains
    /// the project identifier all sub-paths are flat — no extra "project/" level.
    ///
    /// For a drawing without a real path the files live in
    /// <c>%TEMP%\ProMesh\</c>.
    /// </summary>
    public static class ProjectPaths
    {
        private const string ProjectSuffix = "_promesh";
        private const string TempFolderName = "ProMesh";

        // ── Public API ───────────────────────────────────────────────────────────

        /// <summary>
        /// Returns (and creates) the project folder for the active document.
        /// The folder sits next to the drawing: e.g. <c>Drawing.dwg → Drawing_promesh\</c>
        /// </summary>
        public static string GetProjectDir()
        {
            // Any failure reaching the AutoCAD document manager falls through to the temp folder,
            // so this method never throws for API reasons; only GetTempProjectDir can still throw.
            try
            {
                Document? doc = Application.DocumentManager.MdiActiveDocument;
                if (doc != null && doc.IsNamedDrawing)
                {
                    // An unsaved drawing is not a named drawing (its database filename may point
                    // at the template), so it skips this block and the temp folder is used instead.
                    var dir = TryGetProjectDirForDwg(doc.Database.Filename);
                    if (dir != null)
                        return dir;
                }
            }
            catch { /* AutoCAD API not always available */ }

            return GetTempProjectDir();
        }

        /// <summary>
        /// Returns the project folder derived from <paramref name="dwgPath"/>,
        /// or <c>null</c> when the path is unusable (e.g. “Drawing1.dwg”).
        /// </summary>
        public static string? TryGetProjectDirForDwg(string? dwgPath)
        {
            if (string.IsNullOrEmpty(dwgPath)) return null;

            string? dwgDir = Path.GetDirectoryName(dwgPath);
            // Requiring the DWG's own folder to exist keeps CreateDirectory from building a whole
            // missing tree from a stale or unreachable path.
            if (string.IsNullOrEmpty(dwgDir) || !Directory.Exists(dwgDir)) return null;

            string dwgStem = Path.GetFileNameWithoutExtension(dwgPath);
            // For C:\Work\Plan.dwg this yields C:\Work\Plan_promesh, a sibling of the drawing
            // rather than a sub-level under it.
            string projectDir = Path.Combine(dwgDir, dwgStem + ProjectSuffix);

            try
            {
                // CreateDirectory is a no-op when the folder already exists; a read-only or denied
                // location yields null so callers fall back to temp.
                Directory.CreateDirectory(projectDir);
                return projectDir;
            }
            catch { return null; }
        }

        /// <summary>Returns the fallback project folder inside the system temp directory.</summary>
        public static string GetTempProjectDir()
        {
            // Every unsaved or unusable drawing shares this one temp folder, so their textures,
            // sections and diagnostics land side by side.
            string dir = Path.Combine(Path.GetTempPath(), TempFolderName);
            Directory.CreateDirectory(dir);
            return dir;
        }

        // ── Sub-folders — flat, directly inside the project dir ─────────────

        /// <summary>Sub-folder for textures extracted from the loaded mesh.</summary>
        public static string GetTexturesDir() => EnsureSubDir(GetProjectDir(), "textures");

        /// <summary>Sub-folder for user-created section SVG files.</summary>
        public static string GetSectionsDir() => EnsureSubDir(GetProjectDir(), "sections");

        /// <summary>Sub-folder for diagnostic logs.</summary>
        public static string GetDiagnosticsDir() => EnsureSubDir(GetProjectDir(), "diagnostics");

        // ── Convenience overloads that work without an active document ───────

        /// <summary>Sub-folder for textures; explicit DWG path version.</summary>
        public static string GetTexturesDir(string? dwgPath) =>
            EnsureSubDir(TryGetProjectDirForDwg(dwgPath) ?? GetTempProjectDir(), "textures");

        /// <summary>Sub-folder for sections; explicit DWG path version.</summary>
        public static string GetSectionsDir(string? dwgPath) =>
            EnsureSubDir(TryGetProjectDirForDwg(dwgPath) ?? GetTempProjectDir(), "sections");

        // ── Helpers ──────────────────────────────────────────────────────────────

        private static string EnsureSubDir(string parent, string name)
        {
            // Each call re-creates the sub-folder, so callers can write into the returned path
            // without checking it first.
            string full = Path.Combine(parent, name);
            Directory.CreateDirectory(full);
            return full;
        }
    }
}
