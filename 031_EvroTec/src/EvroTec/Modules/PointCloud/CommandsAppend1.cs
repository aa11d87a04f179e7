/*
 * Lets the user cut a point cloud to a horizontal band tied to the current layer, and offers two
 * diagnostic commands. PCLOUDSEC_SET asks for a height above the level's base elevation and a
 * thickness, and turns them into a Z band. It stores that band in per-layer section data, then
 * hands the data to PointCloudSectionManager inside one locked transaction. PCLOUDSEC_TOGGLE flips
 * the active flag of data that already exists and repeats the same write steps. The current layer
 * name is the only key linking a layer, its level elevation and its section data. The diagnostic
 * commands list the public reflection members of the point cloud API types, and try a rectangular
 * crop inside a transaction that is always aborted.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Modules.PointCloud
{
    public static class PointCloudSectionCommands
    {
        // =================================================================
        // IMPOSTAZIONE SEZIONE DELLA NUVOLA PER IL LIVELLO CORRENTE
        // =================================================================
        [CommandMethod("PCLOUDSEC_SET")]
        public static void PCloudSecSet()
        {
            // MdiActiveDocument is null when no drawing is open, so the command then ends with no
            // message.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            ExecuteSet(doc);
        }

        /// <summary>
        /// Holds all the work of PCLOUDSEC_SET, so it can run against a given document as well as
        /// from the command entry.
        /// </summary>
        internal static void ExecuteSet(Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The layer name is read first because both the level lookup and the section data are
            // keyed by it.
            string layerName = ResolveCurrentLayerName(db);
            // EnsureLoaded runs before Get so the level table for this database is ready when the
            // layer's base elevation is read.
            LevelManager.EnsureLoaded(db);
            double baseElevation = LevelManager.Get(layerName).BaseElevation;
            ed.WriteMessage($"\n[EvroTec] Layer: {layerName}  |  Quota base livello: {baseElevation:F3}");

            // Zero is allowed here, as AllowZero keeps its default, but negative values are not,
            // so the band never starts below the level's base elevation; pressing Enter accepts
            // 1.0.
            var heightOptions = new PromptDoubleOptions($"\nAltezza nel livello (da quota base {baseElevation:F3}): ")
            {
                AllowNone = false,
                AllowNegative = false,
                DefaultValue = 1.0,
                UseDefaultValue = true
            };
            PromptDoubleResult heightResult = ed.GetDouble(heightOptions);
            if (heightResult.Status != PromptStatus.OK) return;
            double heightInLevel = heightResult.Value;

            // AllowZero is false, so the thickness is strictly positive and zTop is always greater
            // than zBottom.
            var thicknessOptions = new PromptDoubleOptions("\nSpessore della sezione: ")
            {
                AllowNone = false,
                AllowNegative = false,
                AllowZero = false,
                DefaultValue = 0.5,
                UseDefaultValue = true
            };
            PromptDoubleResult thicknessResult = ed.GetDouble(thicknessOptions);
            if (thicknessResult.Status != PromptStatus.OK) return;
            double thickness = thicknessResult.Value;

            // Example: a base elevation of 3.000, a height of 1.0 and a thickness of 0.5 give Z
            // [4.000 ÷ 4.500].
            double zBottom = baseElevation + heightInLevel;
            double zTop = zBottom + thickness;
            ed.WriteMessage($"\n[EvroTec] Intervallo sezione: Z [{zBottom:F3} ÷ {zTop:F3}]");

            // Data already saved for this layer is reused, so any fields not overwritten below
            // keep their values; when none exists, a new instance is filled in.
            PointCloudSectionData data = PointCloudSectionManager.EnsureLoaded(db, layerName) ?? new PointCloudSectionData();
            data.HeightInLevel = heightInLevel;
            data.Thickness = thickness;
            data.ZBottom = zBottom;
            data.ZTop = zTop;
            // SET always activates the section, whatever its earlier state.
            data.IsActive = true;
            data.LayerName = layerName;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId cloudId = PointCloudSectionManager.FindPointCloud(db, tr);
                // With no cloud, the method returns before Commit, so disposing the transaction
                // writes nothing to the drawing.
                if (cloudId.IsNull)
                {
                    ed.WriteMessage("\n[EvroTec] ERRORE: nessuna nuvola di punti trovata nel modello.");
                    return;
                }

                var cloud = (PointCloudEx)tr.GetObject(cloudId, OpenMode.ForRead);
                // Stores the cloud's handle as a string alongside the band, identifying which
                // cloud the section was set against.
                data.PointCloudHandle = cloud.Handle.ToString();
                // The marker handle is put into data before WriteXRecord, so the record written
                // next already carries the new marker.
                data.MarkerHandle = PointCloudSectionManager.CreateOrReplaceMarker(db, tr, layerName, data);
                PointCloudSectionManager.WriteXRecord(db, tr, layerName, data);
                // Crops are rebuilt after the record is written and in the same transaction, so
                // everything commits together or not at all.
                PointCloudSectionManager.RebuildAllCrops(db, tr, cloudId);
                tr.Commit();
            }

            ed.WriteMessage($"\n[EvroTec] Sezione impostata su [{layerName}] — " + $"Z [{zBottom:F3} ÷ {zTop:F3}] — ATTIVA");
        }

        // =================================================================
        // ATTIVA / DISATTIVA LA SEZIONE DEL LIVELLO CORRENTE
        // =================================================================
        [CommandMethod("PCLOUDSEC_TOGGLE")]
        public static void PCloudSecToggle()
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            ExecuteToggle(doc);
        }

        /// <summary>
        /// Shares its transaction steps with ExecuteSet but never prompts; it only flips IsActive
        /// on data that already exists.
        /// </summary>
        internal static void ExecuteToggle(Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string layerName = ResolveCurrentLayerName(db);
            PointCloudSectionData data = PointCloudSectionManager.EnsureLoaded(db, layerName);
            // Null means no section was ever set for this layer, so there is nothing to flip.
            if (data == null)
            {
                ed.WriteMessage("\n[EvroTec] Nessuna sezione configurata per il livello corrente. Eseguire prima PCLOUDSEC_SET.");
                return;
            }

            // The flip happens only on the in-memory object; the drawing keeps the old state
            // unless the transaction below commits.
            data.IsActive = !data.IsActive;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId cloudId = PointCloudSectionManager.FindPointCloud(db, tr);
                // As in ExecuteSet, returning here leaves the transaction uncommitted, so neither
                // the marker nor the record changes.
                if (cloudId.IsNull)
                {
                    ed.WriteMessage("\n[EvroTec] ERRORE: nessuna nuvola di punti trovata nel modello.");
                    return;
                }

                // The marker is shown or hidden to match the new state before the record and crops
                // are updated.
                PointCloudSectionManager.SetMarkerVisibility(db, tr, data.MarkerHandle, data.IsActive);
                PointCloudSectionManager.WriteXRecord(db, tr, layerName, data);
                PointCloudSectionManager.RebuildAllCrops(db, tr, cloudId);
                tr.Commit();
            }

            string state = data.IsActive ? "ATTIVA" : "DISATTIVATA";
            ed.WriteMessage($"\n[EvroTec] Sezione [{layerName}] {state} — " + $"Z [{data.ZBottom:F3} ÷ {data.ZTop:F3}]");
        }

        /// <summary>
        /// Uses an OpenCloseTransaction, so the read of the current layer's record (db.Clayer) is
        /// independent of any outer transaction; the name is returned before the transaction is
        /// disposed.
        /// </summary>
        private static string ResolveCurrentLayerName(Database db)
        {
            using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var layer = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                return layer.Name;
            }
        }
    }

    /// <summary>
    /// Commands that only print information or test cropping; neither of them leaves a change in
    /// the drawing.
    /// </summary>
    public static class PointCloudDiagnosticCommands
    {
        // =================================================================
        // DIAGNOSTICA: ELENCO MEMBRI DELLE API DELLA NUVOLA DI PUNTI
        // =================================================================
        [CommandMethod("PCLOUD_REFLECT")]
        public static void PCloudReflect()
        {
            Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            var sb = new StringBuilder();

            // Each section header is followed by the members DumpType finds through reflection.
            sb.AppendLine("=== PointCloudEx members ===");
            DumpType(typeof(PointCloudEx), sb);
            sb.AppendLine();

            sb.AppendLine("=== PointCloudCrop members ===");
            DumpType(typeof(PointCloudCrop), sb);
            sb.AppendLine();

            sb.AppendLine("=== PointCloudCropType enum values ===");
            foreach (string name in Enum.GetNames(typeof(PointCloudCropType)))
            {
                // Enum.Parse turns each name back into its value, and the int cast prints the
                // underlying number next to it.
                sb.AppendLine($"  {name} = {(int)Enum.Parse(typeof(PointCloudCropType), name)}");
            }

            // AppendLine ends lines with Environment.NewLine; splitting on '\n' and trimming the
            // end drops the leftover '\r', so each line goes out as one separate WriteMessage.
            foreach (string line in sb.ToString().Split('\n', StringSplitOptions.None))
            {
                ed.WriteMessage("\n" + line.TrimEnd());
            }
        }

        private static void DumpType(Type t, StringBuilder sb)
        {
            // Without FlattenHierarchy, public static members of base types are left out, while
            // public instance members of base types are included.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

            foreach (ConstructorInfo ctor in t.GetConstructors(flags))
            {
                string args = string.Join(", ", ctor.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name));
                sb.AppendLine($"  CTOR  ({args})");
            }

            // Lists static methods whose return type is exactly t, such as a Create method
            // returning PointCloudCrop; these methods also appear again in the METHOD list below.
            foreach (MethodInfo factory in t.GetMethods(flags).Where(m => m.IsStatic && m.ReturnType == t))
            {
                sb.AppendLine($"  FACTORY  {factory.Name}({ArgsOf(factory)})");
            }

            foreach (PropertyInfo prop in t.GetProperties(flags).OrderBy(p => p.Name))
            {
                // Prints two characters, for example "rw" for a read-write property or "r-" for a
                // read-only one.
                string access = (prop.CanRead ? "r" : "-") + (prop.CanWrite ? "w" : "-");
                sb.AppendLine($"  PROP [{access}]  {prop.PropertyType.Name}  {prop.Name}");
            }

            // IsSpecialName drops property accessors and operators, and the DeclaringType checks
            // hide methods inherited from object and DBObject, so the list is limited to t and its
            // other bases.
            var methods = t.GetMethods(flags)
                .Where(m => !m.IsSpecialName && m.DeclaringType != typeof(object) && m.DeclaringType != typeof(DBObject))
                .OrderBy(m => m.Name);
            foreach (MethodInfo method in methods)
            {
                sb.AppendLine($"  METHOD  {method.ReturnType.Name}  {method.Name}({ArgsOf(method)})");
            }
        }

        /// <summary>
        /// Formats the parameters as "TypeName name" pairs joined by commas, e.g. "Int32 index,
        /// Boolean flag"; an empty list gives an empty string.
        /// </summary>
        private static string ArgsOf(MethodInfo mi)
        {
            return string.Join(", ", mi.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name));
        }

        // =================================================================
        // DIAGNOSTICA: PROVA DI RITAGLIO (TRANSAZIONE ANNULLATA)
        // =================================================================
        [CommandMethod("PCLOUD_CROPTEST")]
        public static void PCloudCropTest()
        {
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ObjectId cloudId = ObjectId.Null;
            // Scans model space in a read-only OpenCloseTransaction and keeps only the first
            // PointCloudEx found.
            using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (tr.GetObject(id, OpenMode.ForRead) is PointCloudEx)
                    {
                        cloudId = id;
                        break;
                    }
                }
            }

            if (cloudId.IsNull)
            {
                ed.WriteMessage("\n[DIAG] Nessuna PointCloudEx trovata nel modelspace.");
                return;
            }
            ed.WriteMessage($"\n[DIAG] PointCloudEx trovata: {cloudId}");

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Opened ForWrite because clearCropping, addCroppingBoundary and ShowCropped all
                // modify the cloud.
                var cloud = (PointCloudEx)tr.GetObject(cloudId, OpenMode.ForWrite);

                int countBefore = cloud.getCroppingCount();
                ed.WriteMessage($"\n[DIAG] getCroppingCount() BEFORE clearCropping: {countBefore}");
                ed.WriteMessage($"\n[DIAG] ShowCropped BEFORE: {cloud.ShowCropped}");
                // Existing crops are cleared first, so the count after the test crop reflects only
                // that crop.
                cloud.clearCropping();
                ed.WriteMessage($"\n[DIAG] getCroppingCount() AFTER clearCropping: {cloud.getCroppingCount()}");

                PointCloudCrop crop = null;
                try
                {
                    // Create is called with a zero pointer inside a try block; if it throws, crop
                    // stays null and every crop step below is skipped.
                    crop = PointCloudCrop.Create(IntPtr.Zero);
                    ed.WriteMessage("\n[DIAG] PointCloudCrop.Create(IntPtr.Zero): " + (crop == null ? "NULL" : "OK"));
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage("\n[DIAG] PointCloudCrop.Create EXCEPTION: " + ex.Message);
                }

                if (crop != null)
                {
                    Extents3d ext;
                    // If reading GeomExtents throws, a 200-unit cube centred on the origin is used
                    // instead.
                    try
                    {
                        ext = cloud.GeomExtents;
                    }
                    catch
                    {
                        ext = new Extents3d(new Point3d(-100.0, -100.0, -100.0), new Point3d(100.0, 100.0, 100.0));
                    }

                    double centerX = (ext.MinPoint.X + ext.MaxPoint.X) / 2.0;
                    double centerY = (ext.MinPoint.Y + ext.MaxPoint.Y) / 2.0;
                    // Dividing the full span by 4 gives half of a half-width, so the test
                    // rectangle covers the middle half of the cloud; e.g. X [0, 40] gives centre
                    // 20, halfWidth 10 and corners at X 10 and 30.
                    double halfWidth = (ext.MaxPoint.X - ext.MinPoint.X) / 4.0;
                    double halfDepth = (ext.MaxPoint.Y - ext.MinPoint.Y) / 4.0;

                    ed.WriteMessage("\n[DIAG] Cloud extents: " +
                        $"X[{ext.MinPoint.X:F2},{ext.MaxPoint.X:F2}] " +
                        $"Y[{ext.MinPoint.Y:F2},{ext.MaxPoint.Y:F2}] " +
                        $"Z[{ext.MinPoint.Z:F2},{ext.MaxPoint.Z:F2}]");

                    // Both corners lie at Z 0, on the crop plane set below, which passes through
                    // the origin with a Z-axis normal.
                    var cornerMin = new Point3d(centerX - halfWidth, centerY - halfDepth, 0.0);
                    var cornerMax = new Point3d(centerX + halfWidth, centerY + halfDepth, 0.0);
                    ed.WriteMessage($"\n[DIAG] Test crop corners: {cornerMin} → {cornerMax}");

                    try
                    {
                        var vertices = new Point3dCollection();
                        vertices.Add(cornerMin);
                        vertices.Add(cornerMax);
                        crop.Vertices = vertices;
                        crop.CropPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);
                        crop.CropType = PointCloudCropType.Rectangular;
                        crop.Inside = false;
                        crop.Inverted = false;
                        ed.WriteMessage("\n[DIAG] crop properties set OK");

                        cloud.addCroppingBoundary(crop);
                        int countAfter = cloud.getCroppingCount();
                        ed.WriteMessage($"\n[DIAG] getCroppingCount() AFTER addCroppingBoundary: {countAfter}");
                        // A count of zero after adding means the call left the cloud unchanged,
                        // and it is reported as such.
                        if (countAfter == 0)
                            ed.WriteMessage("\n[DIAG] *** CROP NOT ADDED — addCroppingBoundary had no effect ***");
                        else
                            ed.WriteMessage("\n[DIAG] Crop added successfully.");

                        cloud.ShowCropped = true;
                        ed.WriteMessage($"\n[DIAG] ShowCropped SET to true, READ BACK: {cloud.ShowCropped}");
                    }
                    catch (System.Exception ex)
                    {
                        ed.WriteMessage("\n[DIAG] EXCEPTION during crop setup: " + ex.Message);
                    }
                }

                ed.WriteMessage("\n[DIAG] Aborting transaction (no permanent change).");
                // Aborting discards clearCropping, the added crop and ShowCropped, so the drawing
                // is left exactly as it was before the command.
                tr.Abort();
            }

            ed.WriteMessage("\n[DIAG] Done. Incolla l'output nel chat.");
        }
    }
}
