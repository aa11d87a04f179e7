/*
 * Adds an AutoCAD command that imports a Wavefront OBJ file into the active drawing. Execute asks
 * in turn for the file path, the insertion point and the scale, then passes the path to
 * ObjParser.Parse and prints the parsed counts and each material's maps. It then hands the model
 * and an options object to AcadObjImporter.Import while holding a document lock. Any exception
 * raised during these steps is caught and printed to the command line instead of reaching AutoCAD.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Diagnostics;
using System.IO;

namespace ObjImporter
{
    public class ObjImportCommand
    {
        public void Initialize()
        {
            // When there is no active document, Editor is null and the load message is skipped.
            var ed = Application.DocumentManager.MdiActiveDocument?.Editor;
            if (ed == null) return;
            ed.WriteMessage("\nOBJ Importer V4 caricato. Comando: IMPORTOBJ");
        }

        public void Terminate() { }

        /// <summary>
        /// Comando principale: _IMPORTOBJ
        /// </summary>
        [CommandMethod("IMPORTOBJ", CommandFlags.Modal)]
        public void Execute()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;

            try
            {
                // 1. File OBJ
                var openOpt = new PromptOpenFileOptions(
                    "\nPercorso OBJ Filed: ")
                {
                    Filter = "Obj (*.obj)|*.obj"
                };

                // If the file dialog is cancelled, or returns any status other than OK, the
                // command ends without touching the drawing.
                var result = ed.GetFileNameForOpen(openOpt);
                if (result.Status != PromptStatus.OK) return;

                string objPath = result.StringResult;

                // 2. Punto di inserimento
                var ptOpt = ed.GetPoint("\nSpecifica punto di inserimento <0,0,0>: ");
                // Any non-OK result, such as Enter or Esc, falls back to the world origin instead
                // of aborting the command.
                Point3d insertPt = ptOpt.Status == PromptStatus.OK
                    ? ptOpt.Value : Point3d.Origin;

                // 3. Scala
                var scOpt = new PromptDoubleOptions(
                    "\nFattore di scala <1.0>: ")
                { DefaultValue = 1.0, AllowNegative = false, AllowZero = false, AllowNone = true };
                var scResult = ed.GetDouble(scOpt);
                // With AllowNone set, pressing Enter gives a non-OK status, so this fallback
                // supplies 1.0. Zero and negative values are rejected by the prompt itself.
                double scale = scResult.Status == PromptStatus.OK ? scResult.Value : 1.0;

                // 4. Parsing OBJ
                var sw = Stopwatch.StartNew();
                ed.WriteMessage($"\n\nParsing '{Path.GetFileName(objPath)}'...");

                // The parse time below is read right after this call, so it covers the parse plus
                // the message written just before it.
                ObjModel model = ObjParser.Parse(objPath);
                ed.WriteMessage(
                    $"\n  Vertici:    {model.Positions.Count:N0}" +
                    $"\n  TexCoords:  {model.TexCoords.Count:N0}" +
                    $"\n  Normali:    {model.Normals.Count:N0}" +
                    $"\n  Facce:      {model.Faces.Count:N0}" +
                    $"\n  Materiali:  {model.Materials.Count:N0}" +
                    $"\n  Parse time: {sw.ElapsedMilliseconds}ms");

                // Mostra info materiali
                if (model.Materials.Count > 0)
                {
                    ed.WriteMessage("\n\n  Materiali trovati:");
                    foreach (var mat in model.Materials.Values)
                    {
                        ed.WriteMessage($"\n    [{mat.Name}]");
                        if (mat.DiffuseMapPath != null)
                            ed.WriteMessage($" diffuse='{System.IO.Path.GetFileName(mat.DiffuseMapPath)}'");
                        if (mat.BumpMapPath != null)
                            ed.WriteMessage($" bump='{System.IO.Path.GetFileName(mat.BumpMapPath)}'");
                        if (mat.SpecularMapPath != null)
                            ed.WriteMessage($" spec='{System.IO.Path.GetFileName(mat.SpecularMapPath)}'");
                        // Only opacities below 1.0 are shown, so fully opaque materials print no
                        // opacity value.
                        if (mat.Opacity < 1.0)
                            ed.WriteMessage($" opacity={mat.Opacity:F2}");
                    }
                }

                // 5. Layer
                string layerName = SanitizeLayerName(
                    "OBJ_" + Path.GetFileNameWithoutExtension(objPath));

                // The layer name is "OBJ_" plus the file name without its extension. For example,
                // casa;1.obj gives OBJ_casa;1, which sanitizing turns into OBJ_casa_1.
                // MaxFacesPerMesh is passed through as 500000 for the importer to apply.
                var opts = new ObjImportOptions
                {
                    ScaleFactor = scale,
                    InsertionPoint = insertPt,
                    ImportMaterials = true,
                    ImportTextures = true,   // Per il rendering Realistic
                    CreateNewLayer = true,
                    LayerName = layerName,
                    MaxFacesPerMesh = 500000
                };

                // 6. Importa
                ed.WriteMessage("\n\nFase 1: Creazione mesh (chunked) e materiali...");
                // Restarted so that the build time printed below measures only the import, not the
                // parse.
                sw.Restart();

                // The lock is held only around the database changes. The using block releases it
                // even if Import throws, so the catch below can still report the error.
                using (doc.LockDocument())
                {
                    AcadObjImporter.Import(model, db, opts);
                }

                sw.Stop();
                ed.WriteMessage($"\n\n=== IMPORTAZIONE COMPLETATA ===" +
                    $"\n  Layer:      {layerName}" +
                    $"\n  Build time: {sw.ElapsedMilliseconds}ms" +
                    $"\n  VSCURRENT -> Realistic per le texture." +
                    $"\n  MATERIALMAP per regolare il mapping UV.\n");

                // Queued to run after this command returns. Each space acts as Enter, so a regen
                // is followed by zoom extents, bringing the new geometry into view.
                doc.SendStringToExecute("_REGEN _ZOOM _E ", true, false, false);
            }
            catch (System.Exception ex)
            {
                // Only the exception type name and message are printed; the stack trace is not
                // shown.
                ed.WriteMessage($"\n\nERRORE: {ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Replaces every listed character with an underscore and cuts the result to 255
        /// characters. For example, "OBJ_a&lt;b&gt;" becomes "OBJ_a_b_".
        /// </summary>
        private static string SanitizeLayerName(string name)
        {
            char[] invalid = { '<', '>', '/', '\\', '"', ':', ';', '?', '*', '|', '=', '`', ',' };
            string clean = name;
            foreach (char c in invalid) clean = clean.Replace(c, '_');
            return clean.Length > 255 ? clean.Substring(0, 255) : clean;
        }
    }
}
