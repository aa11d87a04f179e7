/*
 * Geometry helpers for terrain surfaces built on AutoCAD types. Grid points are averaged into cell
 * centres or densified along rows, and loose segments are chained into ordered point lists.
 * CreateRegion turns a point border into a Region, ExplodeRegion turns a Region back into line
 * segments, and TriangulateRegion consumes those segments to build faces. Failures come back as
 * bool results, and CreateRegion also writes exception text to the static LastError.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System;
using System.Linq;
using static ZenriTra.AnpCommon;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Treats each point as the lower-left corner of a grid cell and looks up its right, upper
        /// and diagonal neighbours at dGridSample spacing within tolerance. For every complete cell
        /// it emits the mean of the four corners. For example, with dGridSample 10, the corners
        /// (0,0,1), (10,0,3), (0,10,5) and (10,10,7) give (5,5,4). Each lookup is a linear search,
        /// so the cost grows with the square of the point count.
        /// </summary>
        public static List<Autodesk.AutoCAD.Geometry.Point3d> CalculateAveragedPoints(List<Autodesk.AutoCAD.Geometry.Point3d> points, double dGridSample, double tolerance = 0.001)
        {
            List<Autodesk.AutoCAD.Geometry.Point3d> cResult = new List<Autodesk.AutoCAD.Geometry.Point3d>();
            // Keys of cells already emitted, so repeated input points do not yield the same cell
            // centre twice.
            HashSet<string> processedKeys = new HashSet<string>();

            foreach (var p1 in points)
            {
                var p2 = points.FirstOrDefault(p => Math.Abs(p.X - (p1.X + dGridSample)) < tolerance && Math.Abs(p.Y - p1.Y) < tolerance);
                var p3 = points.FirstOrDefault(p => Math.Abs(p.X - p1.X) < tolerance && Math.Abs(p.Y - (p1.Y + dGridSample)) < tolerance);
                var p4 = points.FirstOrDefault(p => Math.Abs(p.X - (p1.X + dGridSample)) < tolerance && Math.Abs(p.Y - (p1.Y + dGridSample)) < tolerance);

                // FirstOrDefault returns the default Point3d, which equals Point3d.Origin, when
                // nothing matches, so this test means all three neighbours were found.
                if (p2 != Point3d.Origin && p3 != Point3d.Origin && p4 != Point3d.Origin)
                {
                    string squareKey = CreateSquareKey(p1, p2, p3, p4);
                    if (!processedKeys.Contains(squareKey))
                    {
                        processedKeys.Add(squareKey);

                        double averagedX = (p1.X + p2.X + p3.X + p4.X) / 4.0;
                        double averagedY = (p1.Y + p2.Y + p3.Y + p4.Y) / 4.0;
                        double averagedZ = (p1.Z + p2.Z + p3.Z + p4.Z) / 4.0;

                        cResult.Add(new Autodesk.AutoCAD.Geometry.Point3d(averagedX, averagedY, averagedZ));
                    }
                }
            }

            return cResult;
        }

        /// <summary>
        /// Sorts the four corners on X, then Y, then Z and joins their coordinates, giving a key
        /// that does not depend on corner order; the key compares exact coordinate text.
        /// </summary>
        private static string CreateSquareKey(Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2, Autodesk.AutoCAD.Geometry.Point3d p3, Autodesk.AutoCAD.Geometry.Point3d p4)
        {
            var orderedPoints = new List<Autodesk.AutoCAD.Geometry.Point3d> { p1, p2, p3, p4 }
                .OrderBy(p => p.X)
                .ThenBy(p => p.Y)
                .ThenBy(p => p.Z)
                .ToList();

            return string.Join(";", orderedPoints.Select(p => $"{p.X},{p.Y},{p.Z}"));
        }


        /// <summary>
        /// Chains unordered segments into one point list by growing both ends. A segment touching
        /// the current start is prepended, a segment touching the current end is appended, and
        /// every matched segment is removed from cLines, so the caller's list is consumed. X and Y
        /// must agree within 1e-6, and Z within 1e-5. Example: A (0,0)-(1,0), B (1,0)-(1,1) and C
        /// (0,0)-(1,1) give (1,1), (0,0), (1,0), (1,1), a closed loop whose first and last points
        /// coincide. Returns false when cLines is empty.
        /// </summary>
        public static bool OrderLines(List<AnpLine> cLines, out List<Point3d> cPoints)
        {
            // Inizializzo la lista dei punti ordinati
            cPoints = new List<Autodesk.AutoCAD.Geometry.Point3d>();
            if (cLines.Count < 1)
            {
                return false;
            }

            AnpLine cInitialLine = cLines[0];
            cLines.RemoveAt(0);
            Autodesk.AutoCAD.Geometry.Point3d start = cInitialLine.PointStart;
            Autodesk.AutoCAD.Geometry.Point3d end = cInitialLine.PointEnd;
            cPoints.Add(start);
            cPoints.Add(end);
            int i = 0;
            int j = 0;
            double tolerance = 0.000001;
            double toleranceZ = 0.00001;

            // uso una roba con j perchè se non trovo punti dopo aver fatto un primo giro them == dico basta e ho chiuo il poligono!!
            while (true)
            {
                if (cLines.Count == 0 || cLines.Count <= i)
                {
                    break;
                }
                AnpLine cActualLine = cLines[i];
                Autodesk.AutoCAD.Geometry.Point3d actStart = cActualLine.PointStart;
                Autodesk.AutoCAD.Geometry.Point3d actEnd = cActualLine.PointEnd;
                // A segment may touch the open start with either endpoint, so stored direction
                // does not matter; its far endpoint becomes the new start.
                if ((Math.Abs(start.X - actStart.X) < tolerance && Math.Abs(start.Y - actStart.Y) < tolerance && Math.Abs(start.Z - actStart.Z) < toleranceZ))
                {
                    start = (actEnd);
                    cPoints.Insert(0, (actEnd));
                    cLines.RemoveAt(i);
                    // The scan restarts from the first remaining segment after each match, because
                    // a segment skipped earlier may now connect to the moved end.
                    i = 0;
                    j = 0;
                }
                else if ((Math.Abs(start.X - actEnd.X) < tolerance && Math.Abs(start.Y - actEnd.Y) < tolerance && Math.Abs(start.Z - actEnd.Z) < toleranceZ))
                {
                    start = (actStart);
                    cPoints.Insert(0, (actStart));
                    cLines.RemoveAt(i);
                    i = 0;
                    j = 0;
                }
                else if (Math.Abs(end.X - actStart.X) < tolerance && Math.Abs(end.Y - actStart.Y) < tolerance && Math.Abs(end.Z - actStart.Z) < toleranceZ)
                {
                    end = (actEnd);
                    cPoints.Add(end);
                    cLines.RemoveAt(i);
                    j = 0;
                    i = 0;
                }
                else if ((Math.Abs(end.X - actEnd.X) < tolerance && Math.Abs(end.Y - actEnd.Y) < tolerance && Math.Abs(end.Z - actEnd.Z) < toleranceZ))
                {
                    end = (actStart);
                    cPoints.Add((actStart));
                    cLines.RemoveAt(i);
                    i = 0;
                    j = 0;
                }
                else
                {
                    // No match, so move on; j counts full passes over the remaining segments
                    // without any match.
                    i++;
                    if (i == cLines.Count)
                    {
                        i = 0;
                        j++;
                    }
                    // Stop after two unmatched passes, or when the open ends meet and the loop has
                    // closed; segments still in cLines are not part of the chain.
                    if (j == 2 || start.DistanceTo(end) < tolerance)
                    {
                        // ho chiuso il primo poligono quindi punto cPoints[0] e cPoints[cPoints.Count-1] sono uguali
                        break;
                    }
                }
            }

            if (cPoints.Count < 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Explodes the region into its boundary entities and keeps only Line objects, so arcs and
        /// other curves are dropped; returns false if exploding throws.
        /// </summary>
        public static bool ExplodeRegion(Region region, out List<Line> cLines)
        {
            cLines = new List<Line>();
            try
            {
                DBObjectCollection cEntityCollection = new DBObjectCollection();
                region.Explode(cEntityCollection);
                foreach (Curve curve in cEntityCollection)
                {
                    if (curve is Line)
                    {
                        cLines.Add(curve as Line);
                    }
                }
                cEntityCollection.Dispose();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like the Line overload but copies each line's start and end points into a new
        /// AnpLine, the form that OrderLines and TriangulateRegion take.
        /// </summary>
        public static bool ExplodeRegion(Region region, out List<AnpLine> cLines)
        {
            cLines = new List<AnpLine>();
            try
            {
                DBObjectCollection cEntityCollection = new DBObjectCollection();
                region.Explode(cEntityCollection);
                foreach (Curve curve in cEntityCollection)
                {
                    if (curve is Line)
                    {
                        Line line = curve as Line;
                        AnpLine cLine = new AnpLine(line.StartPoint, line.EndPoint);
                        cLines.Add(cLine);
                    }
                }
                cEntityCollection.Dispose();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a polyline from the X and Y of each border point, with zero bulge and width, so Z
        /// is discarded. AutoCAD then makes regions from it, and the first one is returned. On an
        /// exception the message goes to LastError; when no region results, the method returns
        /// false without setting LastError.
        /// </summary>
        public static bool CreateRegion(List<Point3d> cPointsBorder2D, out Autodesk.AutoCAD.DatabaseServices.Region region)
        {
            region = new Autodesk.AutoCAD.DatabaseServices.Region();
            try
            {
                Polyline polyline = new Polyline(cPointsBorder2D.Count);
                int i = 0;
                foreach (Autodesk.AutoCAD.Geometry.Point3d point in cPointsBorder2D)
                {
                    polyline.AddVertexAt(i++, new Autodesk.AutoCAD.Geometry.Point2d(point.X, point.Y), 0, 0, 0);
                }
                DBObjectCollection cObjectCollection = new DBObjectCollection();
                cObjectCollection.Add(polyline);
                DBObjectCollection regions = new DBObjectCollection();
                regions = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(cObjectCollection);
                if (regions.Count == 0)
                {
                    polyline.Dispose();
                    return false;
                }
                region = (Autodesk.AutoCAD.DatabaseServices.Region)regions[0];
                polyline.Dispose();
                return true;
            }
            catch (System.Exception e)
            {
                AnpSurfacesMng.LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Triangulates through the boundary lines. A region with exactly three lines becomes one
        /// FACE, and anything else goes to AnpTerrainMng.TriangulateEx with an empty point list.
        /// </summary>
        public static bool TriangulateRegion(Region cClone, out List<AnpEntity> cEntList)
        {
            cEntList = new List<AnpEntity>();
            List<AnpLine> cLineList;
            if (ExplodeRegion(cClone, out cLineList) == false)
            {
                return false;
            }
            if(cLineList.Count == 3)
            {
                AnpEntity cEnt = new AnpEntity();
                cEnt.EntityType = AnpEntityType.FACE;
                cEnt.Points.Add(new Point3d(cLineList[0].PointStart.ToArray()));
                cEnt.Points.Add(new Point3d(cLineList[0].PointEnd.ToArray()));
                cEnt.Points.Add(new Point3d(cLineList[1].PointStart.ToArray()));
                cEnt.Points.Add(new Point3d(cLineList[1].PointEnd.ToArray()));
                cEnt.Points.Add(new Point3d(cLineList[2].PointStart.ToArray()));
                cEnt.Points.Add(new Point3d(cLineList[2].PointEnd.ToArray()));
                // Three lines give six endpoints, and each corner appears twice; Distinct keeps
                // the three corners by exact point equality.
                cEnt.Points = cEnt.Points.Distinct().ToList();
                cEntList.Add(cEnt);
                return true;
            }
            return AnpTerrainMng.TriangulateEx(new List<Point3d>(), null, cLineList, ref cEntList, false);
        }

        /// <summary>
        /// Densifies gridded terrain points row by row. Points are grouped by Y rounded to six
        /// decimals, rows run from highest Y down, and each row is sorted by X. Between neighbours,
        /// three evenly spaced points are interpolated linearly in X, Y and Z. Example: (0,0,0) and
        /// (4,0,8) give (0,0,0), (1,0,2), (2,0,4), (3,0,6), then (4,0,8). A row of n points yields
        /// 4(n-1)+1 points.
        /// </summary>
        public static List<Autodesk.AutoCAD.Geometry.Point3d> InterpolaTerreno(List<Autodesk.AutoCAD.Geometry.Point3d> points)
        {
            var righe = points.GroupBy(p => Math.Round(p.Y, 6))
                              .OrderByDescending(g => g.Key)
                              .Select(g => g.OrderBy(p => p.X).ToList())
                              .ToList();

            int numDivisioni = 4; // discretizzazione fitta per effetto terreno naturale
            List<Autodesk.AutoCAD.Geometry.Point3d> punti3DInterpolati = new List<Autodesk.AutoCAD.Geometry.Point3d>();

            foreach (var riga in righe)
            {
                for (int i = 0; i < riga.Count - 1; i++)
                {
                    var pStart = riga[i];
                    var pEnd = riga[i + 1];

                    punti3DInterpolati.Add(pStart);

                    for (int s = 1; s < numDivisioni; s++)
                    {
                        double t = (double)s / numDivisioni;
                        // interpolazione lineare 3D tradizionale
                        var interpolato = new Autodesk.AutoCAD.Geometry.Point3d(
                            pStart.X + t * (pEnd.X - pStart.X),
                            pStart.Y + t * (pEnd.Y - pStart.Y),
                            pStart.Z + t * (pEnd.Z - pStart.Z)
                        );
                        punti3DInterpolati.Add(interpolato);
                    }
                }
                // Aggiunge l'ultimo punto della riga per sicurezza
                punti3DInterpolati.Add(riga.Last());
            }

            return punti3DInterpolati;
        }

        /// <summary>
        /// Holds the message of the last exception caught by CreateRegion. It is static, so all
        /// callers share it, and it is not cleared on success.
        /// </summary>
        public static string LastError { get; set; }

        private List<List<Autodesk.AutoCAD.Geometry.Point3d>> m_cPolySt = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();
        private List<List<Autodesk.AutoCAD.Geometry.Point3d>> m_cPolyRp = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();
        private List<List<Autodesk.AutoCAD.Geometry.Point3d>> m_cPolyStTot = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();
        private List<List<Autodesk.AutoCAD.Geometry.Point3d>> m_cPolyRpTot = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();

    }
}
