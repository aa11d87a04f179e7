using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Class.InfraPro;
using ZenriTra.Class;
using StatusI = ZenriTra.AnpCommon.Status;

namespace ZenriTra.Class.AnpManagement
{
    /// <summary>
    /// InfraPRO: the array of panel rectangles of a solar farm, divided in zones. A zone is a closed
    /// polyline on ZoneLayer carrying its number under XData key ZoneName; the panels of a zone are
    /// the closed polylines (not on ZoneLayer) whose vertices all lie inside it.
    /// </summary>
    public class IrRectArrayMngr
    {
        public const string ZoneName = "ZONE";

        public string ZoneLayer = "ANP_IR_ZONE";
        public string CurZone = string.Empty;
        public string LastError = string.Empty;

        public string PlantCode = string.Empty;
        public string FlightCode = string.Empty;
        public string ReportDate = string.Empty;
        public string ReportNote = string.Empty;
        public string ScreenPath = string.Empty;

        /// <summary>Other anomalies (leader and text labels) read from the drawing.</summary>
        public List<string> Singularity = new List<string>();

        /// <summary>Hot spots grouped by zone, filled by GetReportDataSource.</summary>
        public List<AnpHotspotZone> ZoneList = new List<AnpHotspotZone>();

        // Panels of the current zone: id and vertices, in drawing order.
        private readonly List<KeyValuePair<ObjectId, List<Point3d>>> m_cRects = new List<KeyValuePair<ObjectId, List<Point3d>>>();

        public int Count()
        {
            return m_cRects.Count;
        }

        private static Database CurDb => Application.DocumentManager.MdiActiveDocument.Database;

        // Closed polylines of model space with their vertices (layer filter: onZoneLayer true = only
        // ZoneLayer, false = all but ZoneLayer).
        private List<KeyValuePair<ObjectId, List<Point3d>>> ReadClosedPolylines(bool onZoneLayer)
        {
            var cList = new List<KeyValuePair<ObjectId, List<Point3d>>>();
            Database db = CurDb;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    if (!(tr.GetObject(id, OpenMode.ForRead) is Polyline cPoly) || !cPoly.Closed)
                        continue;
                    if ((cPoly.Layer == ZoneLayer) != onZoneLayer)
                        continue;
                    var cPts = new List<Point3d>();
                    for (int i = 0; i < cPoly.NumberOfVertices; i++)
                        cPts.Add(cPoly.GetPoint3dAt(i));
                    cList.Add(new KeyValuePair<ObjectId, List<Point3d>>(id, cPts));
                }
                tr.Commit();
            }
            return cList;
        }

        private static bool Inside(Point3d cP, List<Point3d> cPolygon)
        {
            return AnpUtil.PointInPolygon(cP, cPolygon);
        }

        /// <summary>The zone whose polyline holds the point.</summary>
        public StatusI IdentifyZone(Point3d cPoint, out string csZone)
        {
            csZone = string.Empty;
            foreach (var cZone in ReadClosedPolylines(true))
            {
                if (Inside(cPoint, cZone.Value) &&
                    Program.AnpDocument.Database.GetXData(cZone.Key, "INFRAPRO_ASSET", ZoneName, out csZone) &&
                    !string.IsNullOrEmpty(csZone))
                    return StatusI.Ok;
            }
            LastError = "Zone not found";
            return StatusI.Error;
        }

        /// <summary>Loads the panels of the zone and makes it the current one.</summary>
        public StatusI LoadArrayFromZone(string csZone)
        {
            m_cRects.Clear();
            List<Point3d> cZonePts = null;
            foreach (var cZone in ReadClosedPolylines(true))
            {
                if (Program.AnpDocument.Database.GetXData(cZone.Key, "INFRAPRO_ASSET", ZoneName, out string csLabel) && csLabel == csZone)
                {
                    cZonePts = cZone.Value;
                    break;
                }
            }
            if (cZonePts == null)
            {
                LastError = "Zone " + csZone + " not found";
                return StatusI.Error;
            }
            foreach (var cRect in ReadClosedPolylines(false))
            {
                if (cRect.Value.Count > 0 && cRect.Value.All(p => Inside(p, cZonePts)))
                    m_cRects.Add(cRect);
            }
            CurZone = csZone;
            return StatusI.Ok;
        }

        /// <summary>The panel of the current zone that holds the point.</summary>
        public StatusI GetRectangle(Point3d cPoint, out ObjectId cId)
        {
            cId = ObjectId.Null;
            foreach (var cRect in m_cRects)
            {
                if (Inside(cPoint, cRect.Value))
                {
                    cId = cRect.Key;
                    return StatusI.Ok;
                }
            }
            LastError = "Panel not found";
            return StatusI.Error;
        }

        /// <summary>Zone, row and column of the panel under the point ("Z:1 R:2 C:3").</summary>
        public StatusI GetPanelInfo(Point3d cPoint, out string csInfo)
        {
            csInfo = string.Empty;
            if (IdentifyZone(cPoint, out string csZone) != StatusI.Ok)
                return StatusI.Error;
            if ((csZone != CurZone || Count() == 0) && LoadArrayFromZone(csZone) != StatusI.Ok)
                return StatusI.Error;
            if (GetRectangle(cPoint, out ObjectId cId) != StatusI.Ok)
                return StatusI.Error;

            // Rows go from top to bottom, columns from left to right, by panel centre.
            Point3d Centre(List<Point3d> pts) => new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), 0);
            Point3d cMine = Centre(m_cRects.First(r => r.Key == cId).Value);
            var cCentres = m_cRects.Select(r => Centre(r.Value)).ToList();
            double dTol = m_cRects.Select(r => r.Value.Max(p => p.Y) - r.Value.Min(p => p.Y)).Average() / 2.0;
            int nRow = cCentres.Where(c => c.Y > cMine.Y + dTol).Select(c => Math.Round(c.Y / (2 * dTol))).Distinct().Count() + 1;
            int nCol = cCentres.Count(c => Math.Abs(c.Y - cMine.Y) <= dTol && c.X < cMine.X) + 1;
            csInfo = "Z:" + csZone + " R:" + nRow + " C:" + nCol;
            return StatusI.Ok;
        }

        /// <summary>The next zone number not yet used by a zone under the application csApp.</summary>
        public StatusI GetFreeZone(out int nZone, string csApp)
        {
            nZone = 1;
            foreach (var cZone in ReadClosedPolylines(true))
            {
                if (Program.AnpDocument.Database.GetXData(cZone.Key, csApp, ZoneName, out string csLabel) &&
                    int.TryParse(csLabel, out int nLabel))
                    nZone = Math.Max(nZone, nLabel + 1);
            }
            return StatusI.Ok;
        }

        /// <summary>Groups the sampled hot spots of the drawing by zone into ZoneList.</summary>
        public StatusI GetReportDataSource()
        {
            ZoneList = new List<AnpHotspotZone>();
            if (CIPReportMngr.IrReflectanceReportGetDatasource(out List<AnpHotspot> cHotspots) != StatusI.Ok)
            {
                LastError = CIPReportMngr.LastError;
                return StatusI.Error;
            }
            foreach (var cHotSpot in cHotspots)
            {
                var cZone = ZoneList.FirstOrDefault(z => z.Zone == cHotSpot.Zone);
                if (cZone == null)
                {
                    cZone = new AnpHotspotZone(cHotSpot.Zone);
                    ZoneList.Add(cZone);
                }
                cZone.AddHotSpot(cHotSpot);
            }
            return StatusI.Ok;
        }

        public int GetCountHotspotSampled()
        {
            return ZoneList.Sum(z => z.HotSpots.Count);
        }

        /// <summary>Stores the report data on the sampled hot spots and creates the report.</summary>
        public StatusI CreateReport()
        {
            foreach (var cHotSpot in ZoneList.SelectMany(z => z.HotSpots))
            {
                if (CIPReportMngr.GetHotSpotByObjectIdAsString(cHotSpot.Oid, out _) != StatusI.Ok)
                    continue;
                AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(cHotSpot.Oid), out ObjectId cId);
                Program.AnpDocument.Database.SetXData(cId, "INFRAPRO", "REFLECTANCE_PLANTCODE", PlantCode);
                Program.AnpDocument.Database.SetXData(cId, "INFRAPRO", "REFLECTANCE_FLIGHTCODE", FlightCode);
                Program.AnpDocument.Database.SetXData(cId, "INFRAPRO", "REFLECTANCE_FLIGHTDATA", ReportDate);
                Program.AnpDocument.Database.SetXData(cId, "INFRAPRO", "REFLECTANCE_NOTE", ReportNote);
            }
            if (CIPReportMngr.IrReflectanceReportCreate() != StatusI.Ok)
            {
                LastError = CIPReportMngr.LastError;
                return StatusI.Error;
            }
            return StatusI.Ok;
        }

        /// <summary>Fills the panel with a solid hatch, red for an anomaly, green otherwise.</summary>
        public static StatusI FillRectangle(ObjectId cRectId, string csClass)
        {
            try
            {
                Database db = CurDb;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity cRect = (Entity)tr.GetObject(cRectId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)tr.GetObject(cRect.OwnerId, OpenMode.ForWrite);
                    Hatch cHatch = new Hatch();
                    cHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    cHatch.Layer = cRect.Layer;
                    cHatch.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)(string.IsNullOrEmpty(csClass) ? 3 : 1));
                    ms.AppendEntity(cHatch);
                    tr.AddNewlyCreatedDBObject(cHatch, true);
                    cHatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection { cRectId });
                    cHatch.EvaluateHatch(true);
                    tr.Commit();
                }
            }
            catch (Exception)
            {
                return StatusI.Error;
            }
            return StatusI.Ok;
        }

        /// <summary>Writes the temperature label at the panel's centre (or at the picked point).</summary>
        public static StatusI DrawAVGTemp(ObjectId cRectId, string csText, double dHeight, string csLayer, Point3d cPoint, out AcadText cText)
        {
            cText = null;
            Point3d cAt = cPoint;
            Database db = CurDb;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                if (tr.GetObject(cRectId, OpenMode.ForRead) is Polyline cPoly && cPoly.NumberOfVertices > 0)
                {
                    var cPts = Enumerable.Range(0, cPoly.NumberOfVertices).Select(i => cPoly.GetPoint3dAt(i)).ToList();
                    cAt = new Point3d(cPts.Average(p => p.X), cPts.Average(p => p.Y), cPts.Average(p => p.Z));
                }
                tr.Commit();
            }
            cText = AnpPromptMng.DrawText(csText, cAt, dHeight, csLayer);
            return cText == null ? StatusI.Error : StatusI.Ok;
        }
    }
}
