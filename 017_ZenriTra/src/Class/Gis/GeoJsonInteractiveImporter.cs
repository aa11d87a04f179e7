using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra.Class.Gis
{
    /// <summary>
    /// Draws the features of a GeoJSON model, after asking which property splits them into
    /// layers (one layer per value of that property). Polygons and lines become polylines,
    /// points become points; every entity carries the feature's properties as XData
    /// ("key=value" strings of the application GEOJSON).
    /// </summary>
    public class GeoJsonInteractiveImporter
    {
        public const string AppName = "GEOJSON";
        const string LayerPrefix = "GEOJSON";

        private readonly GeoJsonRoot m_cModel;

        public GeoJsonInteractiveImporter(GeoJsonRoot cModel)
        {
            m_cModel = cModel;
        }

        /// <summary>Names of the properties found in the features, in order of first appearance.</summary>
        public List<string> PropertyNames()
        {
            return m_cModel.Features
                .Where(f => f.Properties != null)
                .SelectMany(f => f.Properties.Properties().Select(p => p.Name))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Layer of the feature: the prefix, then the value of the property (when given and
        /// present), with the characters a layer name can't hold replaced by '_'.
        /// </summary>
        public static string LayerName(GeoJsonFeature cFeature, string csProperty)
        {
            string csValue = null;
            if (!string.IsNullOrEmpty(csProperty) && cFeature.Properties != null)
                csValue = cFeature.Properties[csProperty]?.ToString();
            if (string.IsNullOrWhiteSpace(csValue))
                return LayerPrefix;
            var sb = new StringBuilder(LayerPrefix + "_");
            foreach (char c in csValue.Trim())
                sb.Append("<>/\\\":;?*|,='`".IndexOf(c) >= 0 ? '_' : c);
            return sb.ToString();
        }

        /// <summary>
        /// Asks the property (empty answer: one layer for all) and draws every feature; returns
        /// the number of entities drawn.
        /// </summary>
        public int ImportWithPropertySelection()
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null)
                return 0;
            Editor ed = cDoc.Editor;
            List<string> cNames = PropertyNames();
            string csProperty = null;
            if (cNames.Count > 0)
            {
                ed.WriteMessage("\nProperties: " + string.Join(", ", cNames));
                PromptResult cRes = ed.GetString(new PromptStringOptions("\nProperty for the layers <none>: ") { AllowSpaces = true });
                if (cRes.Status == PromptStatus.Cancel)
                    return 0;
                if (cRes.Status == PromptStatus.OK && cNames.Contains(cRes.StringResult.Trim()))
                    csProperty = cRes.StringResult.Trim();
            }

            int nCount = 0;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
                if (!rat.Has(AppName))
                {
                    rat.UpgradeOpen();
                    var ratr = new RegAppTableRecord { Name = AppName };
                    rat.Add(ratr);
                    tr.AddNewlyCreatedDBObject(ratr, true);
                }
                var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                foreach (GeoJsonFeature cFeature in m_cModel.Features)
                {
                    if (cFeature.Geometry == null)
                        continue;
                    ObjectId cLayerId = GetLayer(db, tr, LayerName(cFeature, csProperty));
                    foreach (Entity cEnt in BuildEntities(cFeature.Geometry))
                    {
                        cEnt.SetDatabaseDefaults();
                        cEnt.LayerId = cLayerId;
                        btr.AppendEntity(cEnt);
                        tr.AddNewlyCreatedDBObject(cEnt, true);
                        SetXData(cEnt, cFeature.Properties);
                        nCount++;
                    }
                }
                tr.Commit();
            }
            ed.WriteMessage($"\n{nCount} entities imported.");
            return nCount;
        }

        /// <summary>Entities of a geometry (not yet in the database).</summary>
        public static List<Entity> BuildEntities(GeoJsonGeometry cGeom)
        {
            var cList = new List<Entity>();
            JToken c = cGeom.Coordinates;
            switch (cGeom.Type)
            {
                case "Point":
                    cList.Add(new DBPoint(ToPoint(c)));
                    break;
                case "MultiPoint":
                    foreach (JToken p in c) cList.Add(new DBPoint(ToPoint(p)));
                    break;
                case "LineString":
                    cList.Add(ToPolyline(c, false));
                    break;
                case "MultiLineString":
                    foreach (JToken l in c) cList.Add(ToPolyline(l, false));
                    break;
                case "Polygon":
                    foreach (JToken ring in c) cList.Add(ToPolyline(ring, true));
                    break;
                case "MultiPolygon":
                    foreach (JToken poly in c)
                        foreach (JToken ring in poly) cList.Add(ToPolyline(ring, true));
                    break;
                case "GeometryCollection":
                    foreach (GeoJsonGeometry g in cGeom.Geometries ?? new List<GeoJsonGeometry>())
                        cList.AddRange(BuildEntities(g));
                    break;
            }
            return cList;
        }

        private static Point3d ToPoint(JToken p)
        {
            double z = p.Count() > 2 ? p[2].ToObject<double>() : 0;
            return new Point3d(p[0].ToObject<double>(), p[1].ToObject<double>(), z);
        }

        private static Polyline ToPolyline(JToken cCoords, bool bClosed)
        {
            var pl = new Polyline();
            int i = 0;
            foreach (JToken p in cCoords)
                pl.AddVertexAt(i++, new Point2d(p[0].ToObject<double>(), p[1].ToObject<double>()), 0, 0, 0);
            // L'anello GeoJSON ripete il primo punto come ultimo: la polilinea chiusa non ne ha bisogno
            if (bClosed && pl.NumberOfVertices > 1 && pl.GetPoint2dAt(0).IsEqualTo(pl.GetPoint2dAt(pl.NumberOfVertices - 1)))
                pl.RemoveVertexAt(pl.NumberOfVertices - 1);
            pl.Closed = bClosed;
            return pl;
        }

        private static ObjectId GetLayer(Database db, Transaction tr, string csLayer)
        {
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (lt.Has(csLayer))
                return lt[csLayer];
            lt.UpgradeOpen();
            var ltr = new LayerTableRecord { Name = csLayer };
            ObjectId cId = lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
            return cId;
        }

        private static void SetXData(Entity cEnt, JObject cProperties)
        {
            if (cProperties == null)
                return;
            using (var rb = new ResultBuffer())
            {
                rb.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AppName));
                foreach (var prop in cProperties)
                    rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, $"{prop.Key}={prop.Value?.ToString() ?? ""}"));
                cEnt.XData = rb;
            }
        }
    }
}
