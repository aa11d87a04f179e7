/*
 * Names and creates the layers that dimension entities are placed on. ResolveLayer joins a kind
 * prefix with DIM_H or DIM_V, creates the layer with the kind's ACI colour when it is missing, and
 * returns the name for BimDimEngine to assign. Openings share the wall prefix and colour.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;

namespace MelteRex.Core.BIM.Dimensioning {
    public static class BimDimLayerManager {
        private const short ColorWall = 3;
        private const short ColorGrid = 1;
        private const short ColorPillar = 5;
        private const short ColorColumn = 4;
        private const short ColorFloor = 6;
        private const short ColorGlobal = 7;

        /// <summary>
        /// For example, Opening with Vertical resolves to WALLS_DIM_V with colour index 3.
        /// </summary>
        public static string ResolveLayer(Database db, Transaction tr,
            BimEntityKind kind, DimDirection direction) {
            string layerName = BuildLayerName(kind, direction);
            short color = GetColor(kind);
            EnsureLayer(db, tr, layerName, color);
            return layerName;
        }

        /// <summary>
        /// Pre-creates ten layers, five kinds in both directions; openings need no entry because
        /// they map to the WALLS layers.
        /// </summary>
        public static void EnsureAllLayers(Database db, Transaction tr) {
            foreach (var kind in new[] { BimEntityKind.Wall, BimEntityKind.Grid,
                                          BimEntityKind.Pillar, BimEntityKind.Column,
                                          BimEntityKind.Floor }) {
                EnsureLayer(db, tr, BuildLayerName(kind, DimDirection.Horizontal), GetColor(kind));
                EnsureLayer(db, tr, BuildLayerName(kind, DimDirection.Vertical), GetColor(kind));
            }
        }

        public static void EnsureLayerByName(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            string layerName, short colorIndex) {
            EnsureLayer(db, tr, layerName, colorIndex);
        }

        public static short GetColorIndexForKind(BimEntityKind kind) => GetColor(kind);

        public static string BuildLayerName(BimEntityKind kind, DimDirection direction) {
            string prefix = kind switch {
                BimEntityKind.Wall => "WALLS",
                BimEntityKind.Grid => "GRID",
                BimEntityKind.Pillar => "PILLAR",
                BimEntityKind.Column => "COLUMN",
                BimEntityKind.Floor => "FLOOR",
                BimEntityKind.Opening => "WALLS", // aperture nella stessa hierarchy applicative
                _ => "BIM"
            };
            string dir = direction == DimDirection.Horizontal ? "DIM_H" : "DIM_V";
            return $"{prefix}_{dir}";
        }

        private static void EnsureLayer(Database db, Transaction tr, string layerName, short colorIndex) {
            var layerTable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // An existing layer is returned untouched, so its colour and lineweight are not reset
            // to the values below.
            if (layerTable.Has(layerName)) return;

            layerTable.UpgradeOpen();
            // New layers are plottable, with a 0.18 mm lineweight and the given ACI colour.
            var rec = new LayerTableRecord {
                Name = layerName,
                Color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex),
                IsPlottable = true,
                LineWeight = LineWeight.LineWeight018
            };
            layerTable.Add(rec);
            tr.AddNewlyCreatedDBObject(rec, add: true);
        }

        /// <summary>
        /// Unlisted kinds fall back to ColorGlobal, which matches the BIM prefix in BuildLayerName.
        /// </summary>
        private static short GetColor(BimEntityKind kind) => kind switch {
            BimEntityKind.Wall => ColorWall,
            BimEntityKind.Grid => ColorGrid,
            BimEntityKind.Pillar => ColorPillar,
            BimEntityKind.Column => ColorColumn,
            BimEntityKind.Floor => ColorFloor,
            BimEntityKind.Opening => ColorWall,
            _ => ColorGlobal
        };
    }
}
