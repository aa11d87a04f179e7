using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace AcadSupport
{
    /// <summary>
    /// Accesso al disegno corrente di AutoCAD e ai suoi layer.
    /// </summary>
    public static class AnRasterAcad
    {
        public static Database AcadGetDatabase()
        {
            return Application.DocumentManager.MdiActiveDocument.Database;
        }

        /// <summary>
        /// Crea il layer csLayer (o lo aggiorna se esiste) con colore cColor, acceso se bOn e bloccato se bLocked;
        /// cLayerId riceve l'id del layer.
        /// </summary>
        public static bool Create(string csLayer, bool bOn, Color cColor, bool bLocked, ref ObjectId cLayerId)
        {
            Database db = AcadGetDatabase();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                LayerTableRecord ltr;
                if (lt.Has(csLayer))
                    ltr = (LayerTableRecord)tr.GetObject(lt[csLayer], OpenMode.ForWrite);
                else
                {
                    lt.UpgradeOpen();
                    ltr = new LayerTableRecord { Name = csLayer };
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                ltr.Color = cColor;
                ltr.IsOff = !bOn;
                ltr.IsLocked = bLocked;
                cLayerId = ltr.ObjectId;
                tr.Commit();
            }
            return true;
        }
    }

    /// <summary>
    /// Inserimento di blocchi nel disegno corrente.
    /// </summary>
    public static class AnBlockMng
    {
        /// <summary>
        /// Legge le linee di un file DXF (LINE, LWPOLYLINE, POLYLINE 3D) in una definizione di blocco csBlockName,
        /// la inserisce in cPosition sul layer csLayer e, con bExplode, la esplode lasciando nel model space solo
        /// le entità (i cui handle vanno in cEntitiesId). In csLogFile scrive il riepilogo della lettura.
        /// </summary>
        public static bool DxfInsert(string csBlockName, string csDxfFile, string csLogFile, string csLayer,
                                     ref Point3d cPosition, ref List<long> cEntitiesId, bool bExplode)
        {
            if (cEntitiesId == null)
                cEntitiesId = new List<long>();
            List<Point3dCollection> cLines = ReadDxfLines(csDxfFile);
            if (!string.IsNullOrEmpty(csLogFile))
                File.WriteAllText(csLogFile, $"{csDxfFile}: {cLines.Count} linee lette{Environment.NewLine}");

            Database db = AnRasterAcad.AcadGetDatabase();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                ObjectId blkId;
                if (bt.Has(csBlockName))
                    blkId = bt[csBlockName];
                else
                {
                    bt.UpgradeOpen();
                    BlockTableRecord btr = new BlockTableRecord { Name = csBlockName };
                    blkId = bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    foreach (Point3dCollection cPts in cLines)
                    {
                        Polyline3d pl = new Polyline3d(Poly3dType.SimplePoly, cPts, false);
                        btr.AppendEntity(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);
                    }
                }

                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                BlockReference br = new BlockReference(cPosition, blkId) { Layer = csLayer };
                ms.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);

                if (bExplode)
                {
                    DBObjectCollection objs = new DBObjectCollection();
                    br.Explode(objs);
                    foreach (Entity ent in objs)
                    {
                        ent.Layer = csLayer;
                        ms.AppendEntity(ent);
                        tr.AddNewlyCreatedDBObject(ent, true);
                        cEntitiesId.Add(ent.Handle.Value);
                    }
                    br.Erase();
                }
                else
                    cEntitiesId.Add(br.Handle.Value);

                tr.Commit();
            }
            return true;
        }

        /// <summary>Le linee della sezione ENTITIES di un DXF ASCII, come liste di punti 3D.</summary>
        private static List<Point3dCollection> ReadDxfLines(string csDxfFile)
        {
            string[] lines = File.ReadAllLines(csDxfFile);
            List<KeyValuePair<int, string>> pairs = new List<KeyValuePair<int, string>>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
                pairs.Add(new KeyValuePair<int, string>(int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture), lines[i + 1].Trim()));

            List<Point3dCollection> result = new List<Point3dCollection>();
            bool inEntities = false;
            Point3dCollection cur = null;
            string curType = null;
            double x = 0, y = 0, z = 0, elevation = 0;
            bool havePoint = false, inVertex = false;

            void FlushPoint()
            {
                if (cur != null && havePoint)
                    cur.Add(new Point3d(x, y, curType == "LWPOLYLINE" ? elevation : z));
                havePoint = false;
                z = 0;
            }
            void FlushEntity()
            {
                FlushPoint();
                if (cur != null && cur.Count > 1)
                    result.Add(cur);
                cur = null;
            }

            foreach (var p in pairs)
            {
                if (p.Key == 2 && p.Value == "ENTITIES") { inEntities = true; continue; }
                if (!inEntities) continue;
                if (p.Key == 0)
                {
                    if (p.Value == "ENDSEC") { FlushEntity(); break; }
                    // A POLYLINE's own 10/20/30 is a dummy point: only its VERTEX entities give points.
                    if (p.Value == "VERTEX" && curType == "POLYLINE") { FlushPoint(); inVertex = true; continue; }
                    if (p.Value == "SEQEND") { FlushEntity(); curType = null; continue; }
                    FlushEntity();
                    curType = p.Value;
                    elevation = 0;
                    inVertex = false;
                    if (curType == "LINE" || curType == "LWPOLYLINE" || curType == "POLYLINE")
                        cur = new Point3dCollection();
                    continue;
                }
                if (cur == null) continue;
                switch (p.Key)
                {
                    case 10: FlushPoint(); x = double.Parse(p.Value, CultureInfo.InvariantCulture); havePoint = curType != "POLYLINE" || inVertex; break;
                    case 20: y = double.Parse(p.Value, CultureInfo.InvariantCulture); break;
                    case 30: z = double.Parse(p.Value, CultureInfo.InvariantCulture); break;
                    case 38: elevation = double.Parse(p.Value, CultureInfo.InvariantCulture); break;
                    case 11:
                        FlushPoint();
                        x = double.Parse(p.Value, CultureInfo.InvariantCulture); havePoint = true; break;
                    case 21: y = double.Parse(p.Value, CultureInfo.InvariantCulture); break;
                    case 31: z = double.Parse(p.Value, CultureInfo.InvariantCulture); break;
                }
            }
            return result;
        }
    }
}
