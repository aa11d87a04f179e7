using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Blocks
{
    /// <summary>
    /// Parametri dinamici letti da un blocco finestra; i parametri assenti restano null.
    /// </summary>
    public sealed class BlockParameterSnapshot
    {
        public double? Width { get; set; }
        public double? Height { get; set; }
        public double? Depth { get; set; }
        public double? SillHeight { get; set; }

        /// <summary>
        /// Vero se larghezza, altezza e davanzale coincidono (entro 1 mm) con lo stile e la profondità
        /// con lo spessore del muro; i parametri assenti non sono confrontati, uno spessore 0 non
        /// viene confrontato.
        /// </summary>
        public bool IsConsistentWith(WindowStyle style, double wallThickness)
        {
            const double tol = 1e-3;
            if (style == null) return false;
            if (Width.HasValue && Math.Abs(Width.Value - style.Width) > tol) return false;
            if (Height.HasValue && Math.Abs(Height.Value - style.Height) > tol) return false;
            if (SillHeight.HasValue && Math.Abs(SillHeight.Value - style.SillHeight) > tol) return false;
            if (Depth.HasValue && wallThickness > 0 && Math.Abs(Depth.Value - wallThickness) > tol) return false;
            return true;
        }
    }

    /// <summary>
    /// Inserimento e aggiornamento dei blocchi dinamici delle finestre: il blocco dello stile sta
    /// al centro del vano, sull'asse delle facce del muro, ruotato come la tangente; i parametri
    /// dinamici prendono larghezza, altezza, davanzale e profondità (spessore del muro).
    /// </summary>
    public static class DynamicBlockInserter
    {
        private static readonly string[] WidthNames  = { "Width", "Larghezza", "W", "L" };
        private static readonly string[] HeightNames = { "Height", "Altezza", "H" };
        private static readonly string[] DepthNames  = { "Depth", "Profondita", "Profondità", "Spessore", "D", "P" };
        private static readonly string[] SillNames   = { "SillHeight", "Sill", "Davanzale", "Parapetto" };

        private static bool Matches(string name, string[] names)
            => names.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>True per il parametro di ribaltamento (flip) del blocco.</summary>
        public static bool IsFlipProperty(DynamicBlockReferenceProperty prop)
        {
            string name = prop?.PropertyName ?? string.Empty;
            return name.IndexOf("flip", StringComparison.OrdinalIgnoreCase) >= 0
                || name.IndexOf("ribalt", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Parametri dinamici del blocco; null per un blocco non dinamico.</summary>
        public static BlockParameterSnapshot? ReadDynamicParameters(BlockReference br)
        {
            if (br == null || !br.IsDynamicBlock) return null;
            var props = br.DynamicBlockReferencePropertyCollection;
            if (props == null) return null;

            var snap = new BlockParameterSnapshot();
            foreach (DynamicBlockReferenceProperty p in props)
            {
                if (!TryGetDouble(p, out double v)) continue;
                if (Matches(p.PropertyName, WidthNames)) snap.Width = v;
                else if (Matches(p.PropertyName, HeightNames)) snap.Height = v;
                else if (Matches(p.PropertyName, DepthNames)) snap.Depth = v;
                else if (Matches(p.PropertyName, SillNames)) snap.SillHeight = v;
            }
            return snap;
        }

        /// <summary>
        /// Inserisce il blocco dello stile nel vano della finestra; ObjectId.Null se lo stile non ha
        /// blocco o il blocco non è nel disegno.
        /// </summary>
        public static ObjectId InsertWindowBlock(Transaction tr, Database db, BlockTableRecord space, Curve hostCurve,
            double wallThickness, WindowStyle style, double centerParam, double sillHeight,
            double justOffset, bool flipNormal, string layer, ObjectId ownerId, bool isOpening = false)
        {
            if (style == null || string.IsNullOrEmpty(style.BlockName) || hostCurve == null) return ObjectId.Null;
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            if (!bt.Has(style.BlockName)) return ObjectId.Null;

            var br = new BlockReference(Point3d.Origin, bt[style.BlockName]);
            if (!string.IsNullOrEmpty(layer)) br.Layer = layer;
            if (!space.IsWriteEnabled) space.UpgradeOpen();
            ObjectId id = space.AppendEntity(br);
            tr.AddNewlyCreatedDBObject(br, true);

            Place(br, hostCurve, centerParam, wallThickness, justOffset, flipNormal, sillHeight);
            ApplyParameters(br, style, wallThickness, flipNormal);
            return id;
        }

        /// <summary>Riporta un blocco già inserito sul nuovo parametro del muro e sui valori dello stile.</summary>
        public static void Reposition(Transaction tr, BlockReference br, Curve hostCurve, double centerParam,
            double wallThickness, double justOffset, bool flipNormal, double sillHeight,
            WindowStyle style, bool userFlip)
        {
            if (br == null || hostCurve == null) return;
            if (!br.IsWriteEnabled) br.UpgradeOpen();
            Place(br, hostCurve, centerParam, wallThickness, justOffset, flipNormal, sillHeight);
            if (style != null) ApplyParameters(br, style, wallThickness, flipNormal ^ userFlip);
        }

        /// <summary>Cancella i riferimenti di blocco dello spazio che stanno sul layer dato.</summary>
        public static int PurgeBlocksOnLayer(BlockTableRecord space, Transaction tr, string layerName)
        {
            int n = 0;
            foreach (ObjectId id in space)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is BlockReference br
                    && string.Equals(br.Layer, layerName, StringComparison.OrdinalIgnoreCase))
                {
                    br.UpgradeOpen();
                    br.Erase();
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Importa nel disegno le definizioni di blocco del DWG modello (tutte, o solo i nomi dati)
        /// che non ci sono ancora; restituisce quante ne ha importate.
        /// </summary>
        public static int ImportBlocksFromTemplate(Database db, string templatePath, IEnumerable<string>? names = null)
        {
            if (db == null || string.IsNullOrEmpty(templatePath) || !File.Exists(templatePath)) return 0;
            var wanted = names == null ? null : new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);

            using var src = new Database(false, true);
            src.ReadDwgFile(templatePath, FileShare.Read, true, "");
            var ids = new ObjectIdCollection();
            using (var str = src.TransactionManager.StartTransaction())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var sbt = (BlockTable)str.GetObject(src.BlockTableId, OpenMode.ForRead);
                var dbt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in sbt)
                {
                    var btr = (BlockTableRecord)str.GetObject(id, OpenMode.ForRead);
                    if (btr.IsLayout || btr.IsAnonymous || btr.IsFromExternalReference) continue;
                    if (wanted != null && !wanted.Contains(btr.Name)) continue;
                    if (dbt.Has(btr.Name)) continue;
                    ids.Add(id);
                }
                tr.Commit();
                str.Commit();
            }
            if (ids.Count == 0) return 0;
            var map = new IdMapping();
            src.WblockCloneObjects(ids, db.BlockTableId, map, DuplicateRecordCloning.Ignore, false);
            return ids.Count;
        }

        private static void Place(BlockReference br, Curve axis, double centerParam, double thickness,
            double justOffset, bool flipNormal, double sillHeight)
        {
            Point3d onAxis;
            Vector3d tangent;
            if (axis is Line line)
            {
                // On a line the window parameter is the distance from the start point.
                tangent = (line.EndPoint - line.StartPoint).GetNormal();
                onAxis = line.StartPoint + tangent * centerParam;
            }
            else
            {
                double p = Math.Max(axis.StartParam, Math.Min(axis.EndParam, centerParam));
                onAxis = axis.GetPointAtParameter(p);
                var d = axis.GetFirstDerivative(p);
                tangent = d.Length > 1e-9 ? d.GetNormal() : Vector3d.XAxis;
            }
            BimGeomUtils.ComputeOffsets(thickness, justOffset, out double distL, out double distR);
            if (flipNormal) BimGeomUtils.FlipOffsets(ref distL, ref distR);
            var normal = new Vector3d(-tangent.Y, tangent.X, 0);
            Point3d center = onAxis + normal * ((distL + distR) / 2.0);
            br.Position = new Point3d(center.X, center.Y, center.Z + sillHeight);
            br.Rotation = Math.Atan2(tangent.Y, tangent.X);
        }

        private static void ApplyParameters(BlockReference br, WindowStyle style, double thickness, bool flip)
        {
            if (!br.IsDynamicBlock) return;
            var props = br.DynamicBlockReferencePropertyCollection;
            if (props == null) return;
            foreach (DynamicBlockReferenceProperty p in props)
            {
                if (p.ReadOnly) continue;
                try
                {
                    if (Matches(p.PropertyName, WidthNames)) p.Value = style.Width;
                    else if (Matches(p.PropertyName, HeightNames)) p.Value = style.Height;
                    else if (Matches(p.PropertyName, SillNames)) p.Value = style.SillHeight;
                    else if (Matches(p.PropertyName, DepthNames) && thickness > 0) p.Value = thickness;
                    else if (IsFlipProperty(p)) p.Value = (short)(flip ? 1 : 0);
                }
                catch (global::System.Exception)
                {
                    // A value outside the parameter's allowed set is left as the block has it.
                }
            }
        }

        private static bool TryGetDouble(DynamicBlockReferenceProperty p, out double v)
        {
            switch (p.Value)
            {
                case double d: v = d; return true;
                case float f: v = f; return true;
                case int i: v = i; return true;
                case short s: v = s; return true;
                default: v = 0; return false;
            }
        }
    }
}
