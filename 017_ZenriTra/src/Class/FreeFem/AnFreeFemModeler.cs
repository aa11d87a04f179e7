using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra.Class.FreeFem
{
    /// <summary>
    /// Scambio con FreeFem++: carica nel disegno una mesh 2D .msh (vertici, triangoli, lati di
    /// bordo) e salva le linee del disegno come bordi (border) di uno script .edp.
    /// </summary>
    public static class AnFreeFemModeler
    {
        public const string LayerMesh = "FREEFEM_MESH";
        public const string LayerBorder = "FREEFEM_BORDER";

        public static List<Point2d> Vertices { get; private set; } = new List<Point2d>();
        public static List<int[]> Triangles { get; private set; } = new List<int[]>();
        public static List<int[]> Edges { get; private set; } = new List<int[]>();
        public static string LastError = string.Empty;

        /// <summary>
        /// Legge il file .msh (prima riga: vertici, triangoli, lati; poi "x y etichetta", "i j k
        /// etichetta", "i j etichetta" con indici da 1).
        /// </summary>
        public static void ReadMsh(string csFile)
        {
            string[] aTok = File.ReadAllText(csFile).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int k = 0;
            int Next() => int.Parse(aTok[k++], CultureInfo.InvariantCulture);
            double NextD() => double.Parse(aTok[k++], CultureInfo.InvariantCulture);
            int nv = Next(), nt = Next(), ne = Next();
            var cVerts = new List<Point2d>(nv);
            for (int i = 0; i < nv; i++) { cVerts.Add(new Point2d(NextD(), NextD())); k++; }
            var cTri = new List<int[]>(nt);
            for (int i = 0; i < nt; i++) { cTri.Add(new[] { Next() - 1, Next() - 1, Next() - 1 }); k++; }
            var cEdges = new List<int[]>(ne);
            for (int i = 0; i < ne; i++) { cEdges.Add(new[] { Next() - 1, Next() - 1 }); k++; }
            Vertices = cVerts;
            Triangles = cTri;
            Edges = cEdges;
        }

        /// <summary>
        /// Carica la mesh e la disegna: triangoli (polilinee chiuse) e lati di bordo (linee).
        /// </summary>
        public static bool LoadMsh(string csFile)
        {
            try
            {
                ReadMsh(csFile);
                Document cDoc = Application.DocumentManager.MdiActiveDocument;
                Database db = cDoc.Database;
                using (cDoc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    ObjectId cMeshLayer = GetLayer(db, tr, LayerMesh);
                    ObjectId cBorderLayer = GetLayer(db, tr, LayerBorder);
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    foreach (int[] t in Triangles)
                    {
                        var pl = new Polyline();
                        for (int i = 0; i < 3; i++)
                            pl.AddVertexAt(i, Vertices[t[i]], 0, 0, 0);
                        pl.Closed = true;
                        pl.LayerId = cMeshLayer;
                        ms.AppendEntity(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);
                    }
                    foreach (int[] e in Edges)
                    {
                        var cLine = new Line(new Point3d(Vertices[e[0]].X, Vertices[e[0]].Y, 0), new Point3d(Vertices[e[1]].X, Vertices[e[1]].Y, 0)) { LayerId = cBorderLayer };
                        ms.AppendEntity(cLine);
                        tr.AddNewlyCreatedDBObject(cLine, true);
                    }
                    tr.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Script FreeFem++ con un border per ogni linea/polilinea (tratto per tratto) e la
        /// mesh costruita su tutti i bordi.
        /// </summary>
        public static string BuildBorders(IEnumerable<IList<Point2d>> cPolys, int nSegPerUnit = 1)
        {
            var ic = CultureInfo.InvariantCulture;
            var sb = new StringBuilder();
            var cNames = new List<string>();
            int n = 0;
            foreach (IList<Point2d> cPts in cPolys)
            {
                for (int i = 0; i + 1 < cPts.Count; i++)
                {
                    Point2d a = cPts[i], b = cPts[i + 1];
                    string csName = "b" + (++n);
                    sb.AppendLine(string.Format(ic, "border {0}(t=0,1){{x={1}+({2})*t; y={3}+({4})*t; label={5};}}",
                        csName, a.X, b.X - a.X, a.Y, b.Y - a.Y, n));
                    int nSeg = Math.Max(1, (int)Math.Ceiling(a.GetDistanceTo(b) * nSegPerUnit));
                    cNames.Add(csName + "(" + nSeg.ToString(ic) + ")");
                }
            }
            if (cNames.Count > 0)
                sb.AppendLine("mesh Th = buildmesh(" + string.Join(" + ", cNames) + ");");
            return sb.ToString();
        }

        /// <summary>
        /// Salva come script .edp (file scelto dall'utente) le linee e le polilinee del layer dei
        /// bordi (o di tutto il disegno se il layer non ne ha).
        /// </summary>
        public static bool ProcessLines()
        {
            try
            {
                Document cDoc = Application.DocumentManager.MdiActiveDocument;
                Database db = cDoc.Database;
                var cAll = new List<IList<Point2d>>();
                var cOnBorder = new List<IList<Point2d>>();
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                    foreach (ObjectId cId in ms)
                    {
                        var cEnt = tr.GetObject(cId, OpenMode.ForRead) as Entity;
                        IList<Point2d> cPts = null;
                        if (cEnt is Line l)
                            cPts = new[] { new Point2d(l.StartPoint.X, l.StartPoint.Y), new Point2d(l.EndPoint.X, l.EndPoint.Y) };
                        else if (cEnt is Polyline pl)
                        {
                            var cList = Enumerable.Range(0, pl.NumberOfVertices).Select(i => pl.GetPoint2dAt(i)).ToList();
                            if (pl.Closed && cList.Count > 2) cList.Add(cList[0]);
                            cPts = cList;
                        }
                        if (cPts == null || cPts.Count < 2)
                            continue;
                        cAll.Add(cPts);
                        if (cEnt.Layer == LayerBorder)
                            cOnBorder.Add(cPts);
                    }
                    tr.Commit();
                }
                var cUse = cOnBorder.Count > 0 ? cOnBorder : cAll;
                if (cUse.Count == 0)
                {
                    LastError = "No line to save.";
                    return false;
                }
                var cDlg = new SaveFileDialog { Filter = "FreeFem++ script (*.edp)|*.edp" };
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return false;
                File.WriteAllText(cDlg.FileName, BuildBorders(cUse));
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                MessageBox.Show(ex.Message);
                return false;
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
    }
}
