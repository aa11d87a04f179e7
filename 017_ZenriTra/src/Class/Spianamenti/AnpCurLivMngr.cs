using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    /// <summary>
    /// Volumi da curve di livello per categoria: un confine chiuso (la base, alla sua quota) e
    /// le curve chiuse al suo interno danno il volume per sezioni ragguagliate (media delle aree
    /// di due livelli successivi per il dislivello). Confine e curve portano la categoria in
    /// XData, il confine anche il volume; l'elenco delle categorie è in un file XML.
    /// </summary>
    public class AnpCurLivMngr
    {
        public const string XKeyCategory = "ANP_CURLIV_CAT";
        public const string XKeyVolume = "ANP_CURLIV_VOL";
        public const string LayerText = "AN_VOLUME_TEXT";

        private readonly List<Curve> m_cCurves = new List<Curve>();
        private Curve m_cBorder;

        public static string LastError = string.Empty;

        /// <summary>File XML delle categorie.</summary>
        public static string CategoriesFile => Path.Combine(AnpCommon.LocalFolderPath, "AnVolumeCategories.xml");

        #region Categorie
        public bool LoadCats(out List<string> cCats)
        {
            cCats = new List<string>();
            if (!File.Exists(CategoriesFile))
                return false;
            try
            {
                cCats = XDocument.Load(CategoriesFile).Root.Elements("Category").Select(e => (string)e.Attribute("Name")).Where(s => !string.IsNullOrEmpty(s)).ToList();
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        private static void SaveCats(List<string> cCats)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CategoriesFile));
            new XDocument(new XElement("Categories", cCats.Distinct().Select(c => new XElement("Category", new XAttribute("Name", c))))).Save(CategoriesFile);
        }

        public void AddCat(string csCategory)
        {
            LoadCats(out List<string> cCats);
            if (!cCats.Contains(csCategory))
            {
                cCats.Add(csCategory);
                SaveCats(cCats);
            }
        }

        public void RemoveCat(string csCategory)
        {
            LoadCats(out List<string> cCats);
            if (cCats.Remove(csCategory))
                SaveCats(cCats);
        }

        public void RemoveAllCat()
        {
            SaveCats(new List<string>());
        }
        #endregion

        #region Volume
        public void GetPolyExtend(Entity cEntity, ref Extents3d cExt)
        {
            cExt = cEntity.GeometricExtents;
        }

        public void Add(Curve cCurve)
        {
            m_cCurves.Add(cCurve);
        }

        public void SetBorder(Curve cBorder)
        {
            m_cBorder = cBorder;
        }

        private static double Elevation(Curve c)
        {
            return c is Polyline pl ? pl.Elevation : c.StartPoint.Z;
        }

        /// <summary>
        /// Volume tra la base (area e quota del confine) e i livelli delle curve chiuse: i
        /// livelli, ordinati per distanza dalla base, hanno per area la somma delle aree delle
        /// loro curve.
        /// </summary>
        public double Volume()
        {
            if (m_cBorder == null)
                return 0;
            double dBase = Elevation(m_cBorder);
            var cLevels = new List<(double Z, double Area)> { (dBase, Math.Abs(m_cBorder.Area)) };
            cLevels.AddRange(m_cCurves.Where(c => c.Closed)
                .GroupBy(c => Math.Round(Elevation(c), 6))
                .Select(g => (g.Key, g.Sum(c => Math.Abs(c.Area)))));
            return VolumeFromLevels(dBase, cLevels);
        }

        /// <summary>Sezioni ragguagliate sui livelli (quota, area) a partire dalla base.</summary>
        public static double VolumeFromLevels(double dBase, IEnumerable<(double Z, double Area)> cLevels)
        {
            var cSorted = cLevels.OrderBy(l => Math.Abs(l.Z - dBase)).ToList();
            double dVol = 0;
            for (int i = 0; i + 1 < cSorted.Count; i++)
                dVol += (cSorted[i].Area + cSorted[i + 1].Area) / 2.0 * Math.Abs(cSorted[i + 1].Z - cSorted[i].Z);
            return dVol;
        }
        #endregion

        #region Disegno e XData
        public void AssignXDataToChild(string csCategory)
        {
            foreach (Curve c in m_cCurves)
                Program.AnpDocument.Database.SetXData(c.ObjectId, AnpCommon.AppXDataName, XKeyCategory, csCategory);
        }

        /// <summary>Categoria e volume sul confine; la categoria entra nell'elenco.</summary>
        public void AssignXData(string csCategory, double dVolume)
        {
            if (m_cBorder == null)
                return;
            Program.AnpDocument.Database.SetXData(m_cBorder.ObjectId, AnpCommon.AppXDataName, XKeyCategory, csCategory);
            Program.AnpDocument.Database.SetXData(m_cBorder.ObjectId, AnpCommon.AppXDataName, XKeyVolume, dVolume.ToString(CultureInfo.InvariantCulture));
            AddCat(csCategory);
        }

        public void Draw(int nColorIndex)
        {
            SetColor(m_cCurves.Select(c => c.ObjectId), nColorIndex);
        }

        public void DrawBorder(int nColorIndex)
        {
            if (m_cBorder != null)
                SetColor(new[] { m_cBorder.ObjectId }, nColorIndex);
        }

        private static void SetColor(IEnumerable<ObjectId> cIds, int nColorIndex)
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            using (cDoc.LockDocument())
            using (Transaction tr = cDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId cId in cIds)
                    ((Entity)tr.GetObject(cId, OpenMode.ForWrite)).ColorIndex = nColorIndex;
                tr.Commit();
            }
        }

        /// <summary>Testo "categoria: volume" al centro del confine, sul layer dei testi.</summary>
        public void DrawLabel(string csCategory, double dVolume)
        {
            if (m_cBorder == null)
                return;
            Extents3d cExt = m_cBorder.GeometricExtents;
            Point3d ptCenter = cExt.MinPoint + (cExt.MaxPoint - cExt.MinPoint) / 2;
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId cLayer = GetLayer(db, tr, LayerText);
                double dHeight = Math.Max(0.1, Math.Min(cExt.MaxPoint.X - cExt.MinPoint.X, cExt.MaxPoint.Y - cExt.MinPoint.Y) / 20);
                var cText = new DBText { Position = ptCenter, Height = dHeight, TextString = csCategory + ": " + dVolume.ToString("F1", CultureInfo.InvariantCulture) + " m3", LayerId = cLayer };
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                ms.AppendEntity(cText);
                tr.AddNewlyCreatedDBObject(cText, true);
                tr.Commit();
            }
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

        /// <summary>Le polilinee dello spazio modello con la loro categoria e volume (XData).</summary>
        private static List<(ObjectId Id, string Category, double? Volume)> ReadTagged()
        {
            var cIds = new List<ObjectId>();
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = cDoc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId cId in ms)
                    if (tr.GetObject(cId, OpenMode.ForRead) is Curve)
                        cIds.Add(cId);
                tr.Commit();
            }
            var cResult = new List<(ObjectId, string, double?)>();
            foreach (ObjectId cId in cIds)
            {
                if (!Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, XKeyCategory, out string csCat) || string.IsNullOrEmpty(csCat))
                    continue;
                double? dVol = null;
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, XKeyVolume, out string csVol) &&
                    double.TryParse(csVol, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    dVol = d;
                cResult.Add((cId, csCat, dVol));
            }
            return cResult;
        }

        /// <summary>Somma dei volumi dei confini della categoria.</summary>
        public bool ProcessVolumeFromCategory(string csCategory, out double dVolTot)
        {
            dVolTot = 0;
            try
            {
                dVolTot = ReadTagged().Where(t => t.Category == csCategory && t.Volume.HasValue).Sum(t => t.Volume.Value);
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>Report CSV (categoria; confini; volume) accanto al disegno, poi aperto.</summary>
        public bool CreateReport()
        {
            try
            {
                var cTagged = ReadTagged().Where(t => t.Volume.HasValue).ToList();
                var sb = new StringBuilder("Category;Borders;Volume\r\n");
                foreach (var g in cTagged.GroupBy(t => t.Category).OrderBy(g => g.Key))
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0};{1};{2:F1}\r\n", g.Key, g.Count(), g.Sum(t => t.Volume.Value));
                string csDwg = Application.DocumentManager.MdiActiveDocument.Name;
                string csFolder = Path.GetDirectoryName(csDwg);
                if (string.IsNullOrEmpty(csFolder) || !Directory.Exists(csFolder))
                    csFolder = Path.GetTempPath();
                string csFile = Path.Combine(csFolder, Path.GetFileNameWithoutExtension(csDwg) + "_volumes.csv");
                File.WriteAllText(csFile, sb.ToString());
                Process.Start(new ProcessStartInfo(csFile) { UseShellExecute = true });
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Porta sul layer della propria categoria ("AN_VOLUME_" + categoria) le entità
        /// classificate che non vi stanno; restituisce quante ne ha spostate.
        /// </summary>
        public int RelocatePoly()
        {
            var cTagged = ReadTagged();
            int nMoved = 0;
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (var t in cTagged)
                {
                    string csLayer = "AN_VOLUME_" + t.Category;
                    var cEnt = (Entity)tr.GetObject(t.Id, OpenMode.ForRead);
                    if (cEnt.Layer == csLayer)
                        continue;
                    ObjectId cLayer = GetLayer(db, tr, csLayer);
                    cEnt.UpgradeOpen();
                    cEnt.LayerId = cLayer;
                    nMoved++;
                }
                tr.Commit();
            }
            return nMoved;
        }
        #endregion
    }
}
