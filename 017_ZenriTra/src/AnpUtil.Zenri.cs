using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Funzioni di AnpUtil richieste dal resto del plug-in: geometria dei punti, stringhe, file e processi
    public static partial class AnpUtil
    {
        #region Stringhe e file

        public static string Base64Encode(string csText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(csText ?? ""));
        }

        //Toglie dall'array i valori nulli o vuoti
        public static string[] ClearValuesNull(string[] arr)
        {
            return arr.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
        }

        //Nome valido per layer/blocchi: i caratteri non ammessi diventano '_'
        public static string GetCorrectName(string csName)
        {
            if (string.IsNullOrEmpty(csName)) return csName;
            StringBuilder sb = new StringBuilder(csName.Length);
            foreach (char c in csName.Trim())
                sb.Append("<>/\\\":;?*|,=`".IndexOf(c) >= 0 ? '_' : c);
            return sb.ToString();
        }

        //Identificativo del marker per MapMob ricavato dall'ObjectId
        public static string GetMrkid(string csObjectId)
        {
            return (csObjectId ?? "").Trim('(', ')');
        }

        public static bool DecompressZip(string csZipFile, string csOutFolder)
        {
            try
            {
                Directory.CreateDirectory(csOutFolder);
                using (ZipArchive zip = ZipFile.OpenRead(csZipFile))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        string csDest = Path.GetFullPath(Path.Combine(csOutFolder, e.FullName));
                        if (string.IsNullOrEmpty(e.Name)) { Directory.CreateDirectory(csDest); continue; }
                        Directory.CreateDirectory(Path.GetDirectoryName(csDest));
                        e.ExtractToFile(csDest, true);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }

        public static void DeleteFolder(string csFolder)
        {
            if (Directory.Exists(csFolder)) Directory.Delete(csFolder, true);
        }

        public static void OpenLinkWeb(string csUrl)
        {
            Process.Start(new ProcessStartInfo(csUrl) { UseShellExecute = true });
        }

        //Avvia il programma (nella cartella csDir) e, con bWait, ne attende la fine
        public static void LaunchProcessWait(string csDir, string csExe, string csParam, bool bWait)
        {
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(csDir ?? "", csExe), csParam);
            if (!string.IsNullOrEmpty(csDir)) psi.WorkingDirectory = csDir;
            psi.UseShellExecute = false;
            using (Process p = Process.Start(psi))
                if (bWait) p.WaitForExit();
        }

        public static void LaunchProcessWait(string csExe, string csParam, bool bWait)
        {
            LaunchProcessWait(Path.GetDirectoryName(csExe), Path.GetFileName(csExe), csParam, bWait);
        }

        //Aggiorna il disegno (display) prima di proseguire
        public static void Flush()
        {
            Program.AnpDocument.ActiveEditor.UpdateScreen();
        }

        #endregion

        #region Geometria

        public static LineSegment2d CreateLineSeg(Point3d cStart, Point3d cEnd)
        {
            return new LineSegment2d(new Point2d(cStart.X, cStart.Y), new Point2d(cEnd.X, cEnd.Y));
        }

        //Area in pianta del triangolo (formula di Erone sui tre lati in XY): la base del prisma nel calcolo dei volumi,
        //i cui vertici portano la quota del terreno o zero
        public static double GetArea(Point3d cP1, Point3d cP2, Point3d cP3)
        {
            cP1 = new Point3d(cP1.X, cP1.Y, 0);
            cP2 = new Point3d(cP2.X, cP2.Y, 0);
            cP3 = new Point3d(cP3.X, cP3.Y, 0);
            double a = cP1.DistanceTo(cP2), b = cP2.DistanceTo(cP3), c = cP3.DistanceTo(cP1);
            double s = (a + b + c) / 2.0;
            return Math.Sqrt(Math.Abs(s * (s - a) * (s - b) * (s - c)));
        }

        public static Point3d GetBaryFromPoints(List<Point3d> cPoints)
        {
            return GetBaricentro(cPoints);
        }

        public static void GetMinMaxFromPoints(List<Point3d> cPoints, out double dMin, out double dMax)
        {
            dMin = cPoints.Count == 0 ? 0 : cPoints.Min(p => p.Z);
            dMax = cPoints.Count == 0 ? 0 : cPoints.Max(p => p.Z);
        }

        //Punto di quota minima dopo la trasformazione cMat
        public static Point3d GetMinPointZEx(List<Point3d> cPoints, Matrix3d cMat)
        {
            return GetMinPointZ(cPoints.Select(p => p.TransformBy(cMat)).ToList());
        }

        //Simmetrico di cPoint rispetto a cCentre
        public static Point3d GetSpecularPoint(Point3d cPoint, Point3d cCentre)
        {
            return new Point3d(2 * cCentre.X - cPoint.X, 2 * cCentre.Y - cPoint.Y, 2 * cCentre.Z - cPoint.Z);
        }

        //Angolo in cPRif fra le direzioni verso cP1 e cP2 (radianti, 0..PI)
        public static double GetAngleFromTwoLine(Point3d cP2, Point3d cP1, Point3d cPRif)
        {
            Vector2d v1 = new Vector2d(cP1.X - cPRif.X, cP1.Y - cPRif.Y);
            Vector2d v2 = new Vector2d(cP2.X - cPRif.X, cP2.Y - cPRif.Y);
            if (v1.Length == 0 || v2.Length == 0) return 0;
            return v1.GetAngleTo(v2);
        }

        /// <summary>
        /// Segmento perpendicolare (in pianta) alla direzione cPPrec-cPSucc, centrato in cPoint, con gli estremi a dLength da cPoint.
        /// </summary>
        public static bool GetPerpendicolare(Point3d cPPrec, Point3d cPSucc, Point3d cPoint, double dLength, out Point3d cP1, out Point3d cP2)
        {
            cP1 = cP2 = cPoint;
            Vector3d v = new Vector3d(cPSucc.X - cPPrec.X, cPSucc.Y - cPPrec.Y, 0);
            if (v.Length < 1e-12) return false;
            Vector3d n = new Vector3d(-v.Y, v.X, 0).GetNormal() * dLength;
            cP1 = cPoint + n;
            cP2 = cPoint - n;
            return true;
        }

        //Poligono regolare di nSides lati inscritto nel cerchio, partendo dall'angolo dStartAngle
        public static List<Point3d> GetPolygonRegular(int nSides, Point3d cCenter, double dRadius, double dStartAngle)
        {
            List<Point3d> cPoints = new List<Point3d>();
            for (int i = 0; i < nSides; i++)
            {
                double a = dStartAngle + 2 * Math.PI * i / nSides;
                cPoints.Add(new Point3d(cCenter.X + dRadius * Math.Cos(a), cCenter.Y + dRadius * Math.Sin(a), cCenter.Z));
            }
            if (cPoints.Count > 0) cPoints.Add(cPoints[0]);
            return cPoints;
        }

        public static AnpCommon.Status HashTableToList(Hashtable cTable, out List<Point3d> cList)
        {
            cList = new List<Point3d>();
            if (cTable == null) return AnpCommon.Status.InvalidInput;
            foreach (object k in cTable.Keys)
                if (k is Point3d p) cList.Add(p);
            return AnpCommon.Status.Ok;
        }

        //Punto sul segmento AB (in pianta, estremi compresi)
        public static bool PointInSegment(Point3d cP, Point3d cA, Point3d cB)
        {
            return PointInSegmentAndVertex(cP, cA, cB);
        }

        //Punto interno al poligono o sul suo bordo
        public static bool PointInPolygon2(Point3d cP, List<Point3d> cPolygon)
        {
            return PointInPolygon(cP, cPolygon) || PointOnPolygon(cP, cPolygon);
        }

        //Punto interno al poligono (regola del numero di avvolgimento)
        public static bool PointInPolygonAI(Point3d cP, List<Point3d> cPolygon)
        {
            int nWinding = 0;
            for (int i = 0; i < cPolygon.Count; i++)
            {
                Point3d a = cPolygon[i], b = cPolygon[(i + 1) % cPolygon.Count];
                double dCross = (b.X - a.X) * (cP.Y - a.Y) - (cP.X - a.X) * (b.Y - a.Y);
                if (a.Y <= cP.Y) { if (b.Y > cP.Y && dCross > 0) nWinding++; }
                else if (b.Y <= cP.Y && dCross < 0) nWinding--;
            }
            return nWinding != 0;
        }

        public static bool PointInPolygonEx(Point3d cP, List<Point3d> cPolygon)
        {
            return PointInPolygon(cP, cPolygon);
        }

        //Tutti i vertici della polilinea interni (o sul bordo) al poligono
        public static bool PolyLineInPolygon(List<Point3d> cPoly, List<Point3d> cPolygon)
        {
            return cPoly.Count > 0 && cPoly.All(p => PointInPolygon2(p, cPolygon));
        }

        public static bool PolyLineInPolygon(Polyline cPoly, List<Point3d> cPolygon)
        {
            return PolyLineInPolygon(GetVertices(cPoly), cPolygon);
        }

        //La polilinea attraversa il bordo del poligono (alcuni vertici dentro e altri fuori, o segmenti che si incrociano)
        public static bool PolyLineOnPolygon(List<Point3d> cPoly, List<Point3d> cPolygon)
        {
            bool bIn = cPoly.Any(p => PointInPolygon2(p, cPolygon));
            bool bOut = cPoly.Any(p => !PointInPolygon2(p, cPolygon));
            if (bIn && bOut) return true;
            for (int i = 1; i < cPoly.Count; i++)
                for (int j = 1; j < cPolygon.Count; j++)
                    if (LineSegmentIntersects(cPoly[i - 1], cPoly[i], cPolygon[j - 1], cPolygon[j])) return true;
            return false;
        }

        public static bool PolyLineOnPolygon(Polyline cPoly, List<Point3d> cPolygon)
        {
            return PolyLineOnPolygon(GetVertices(cPoly), cPolygon);
        }

        public static bool IsPointOnPolyline(Polyline cPoly, Point3d cPoint)
        {
            List<Point3d> cVert = GetVertices(cPoly);
            if (cPoly.Closed && cVert.Count > 0) cVert.Add(cVert[0]);
            for (int i = 1; i < cVert.Count; i++)
                if (PointInSegmentAndVertex(cPoint, cVert[i - 1], cVert[i])) return true;
            return false;
        }

        private static List<Point3d> GetVertices(Polyline cPoly)
        {
            List<Point3d> cPoints = new List<Point3d>();
            for (int i = 0; i < cPoly.NumberOfVertices; i++) cPoints.Add(cPoly.GetPoint3dAt(i));
            return cPoints;
        }

        public static void TransformBy(ref List<Point3d> cPoints, Matrix3d cMat)
        {
            for (int i = 0; i < cPoints.Count; i++) cPoints[i] = cPoints[i].TransformBy(cMat);
        }

        public static void TransformBy(ref List<AnpEntity> cEntities, Matrix3d cMat)
        {
            foreach (AnpEntity e in cEntities) e.TransformBy(cMat);
        }

        //Aggiunge il punto alla lista se non c'è già un punto nella stessa posizione
        public static void AddAnpPoint(AnpPoint cPoint, ref List<AnpPoint> cPointsList)
        {
            foreach (AnpPoint p in cPointsList)
                if (p.Point.IsEqualTo(cPoint.Point)) return;
            cPointsList.Add(cPoint);
        }

        /// <summary>
        /// Punti di cPoints compresi (in pianta) fra le proiezioni di cStart e cEnd sulla retta cStart-cEnd,
        /// ordinati dalla partenza; cAnpPoints riporta gli stessi punti come AnpPoint.
        /// </summary>
        public static List<Point3d> FindPointsInterval(Point3d cStart, Point3d cEnd, List<AnpPoint> cPoints, out List<AnpPoint> cAnpPoints)
        {
            Vector2d v = new Vector2d(cEnd.X - cStart.X, cEnd.Y - cStart.Y);
            double dLen = v.Length;
            cAnpPoints = new List<AnpPoint>();
            if (dLen > 0)
            {
                Vector2d u = v / dLen;
                cAnpPoints = cPoints
                    .Select(p => new { p, t = (p.Point.X - cStart.X) * u.X + (p.Point.Y - cStart.Y) * u.Y })
                    .Where(x => x.t >= 0 && x.t <= dLen)
                    .OrderBy(x => x.t)
                    .Select(x => x.p).ToList();
            }
            return cAnpPoints.Select(p => p.Point).ToList();
        }

        /// <summary>
        /// Segmento perpendicolare (in pianta) alla direzione cPStart-cPEnd passante per cPoint:
        /// dLeft a sinistra della direzione (cP1) e dRight a destra (cP2).
        /// </summary>
        public static bool GetPerpendicolare(Point3d cPStart, Point3d cPoint, Point3d cPEnd, double dLeft, double dRight, out Point3d cP1, out Point3d cP2)
        {
            cP1 = cP2 = cPoint;
            Vector3d v = new Vector3d(cPEnd.X - cPStart.X, cPEnd.Y - cPStart.Y, 0);
            if (v.Length < 1e-12) return false;
            Vector3d n = new Vector3d(-v.Y, v.X, 0).GetNormal();
            cP1 = cPoint + n * dLeft;
            cP2 = cPoint - n * dRight;
            return true;
        }

        //Avvia il programma, ne attende la fine (con bWait) e ne riporta l'output e gli errori
        public static void LaunchProcessWait(string csDir, string csExe, string csParam, out string csOutput, out string csError, bool bWait)
        {
            csOutput = csError = "";
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(csDir ?? "", csExe), csParam);
            if (!string.IsNullOrEmpty(csDir)) psi.WorkingDirectory = csDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            using (Process p = Process.Start(psi))
            {
                if (!bWait) return;
                var tErr = p.StandardError.ReadToEndAsync();
                csOutput = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                csError = tErr.Result;
            }
        }

        #endregion

        #region Immagini e vista

        //Matrici della vista corrente: dal sistema utente (UCS) al mondo e inversa
        public static void GetViewPortMatrix(out Matrix3d cUcsToWcs, out Matrix3d cWcsToUcs)
        {
            cUcsToWcs = Program.AnpDocument.ActiveEditor.CurrentUserCoordinateSystem;
            cWcsToUcs = cUcsToWcs.Inverse();
        }

        //Immagini raster dello spazio modello (con bOnlyVisible solo quelle visibili)
        public static List<RasterImage> GetListImageInDrawing(bool bOnlyVisible)
        {
            List<RasterImage> cImages = new List<RasterImage>();
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    RasterImage cImage = ta.GetObject(id, OpenMode.ForRead) as RasterImage;
                    if (cImage == null || cImage.IsErased || (bOnlyVisible && !cImage.Visible)) continue;
                    cImages.Add(cImage);
                }
                ta.Commit();
            }
            return cImages;
        }

        public static List<RasterImage> GetRasterImages()
        {
            return GetListImageInDrawing(false);
        }

        //Immagine raster che contiene (in pianta) il punto; l'ultima inserita se più d'una
        public static AnpCommon.Status GetImageFromPoint(Point3d cPoint, out RasterImage cImage)
        {
            cImage = null;
            foreach (RasterImage cImg in GetListImageInDrawing(false))
            {
                Extents3d ext;
                try { ext = cImg.GeometricExtents; } catch (Exception) { continue; }
                if (cPoint.X >= ext.MinPoint.X && cPoint.X <= ext.MaxPoint.X && cPoint.Y >= ext.MinPoint.Y && cPoint.Y <= ext.MaxPoint.Y)
                    cImage = cImg;
            }
            return cImage != null ? AnpCommon.Status.Ok : AnpCommon.Status.InvalidInput;
        }

        #endregion
    }
}

namespace ZenriTra
{
    //Versioni di AnpUtil per AnpPoint3d e per i punti 2d
    public static partial class AnpUtil
    {
        public static bool PointInPolygon(AnpPoint3d cP, List<Point3d> cPolygon)
        {
            return PointInPolygon(cP.Point(), cPolygon);
        }

        public static bool PointInPolygonEx(Point3d cP, List<Point2d> cPolygon)
        {
            return PointInPolygon(cP, cPolygon.Select(p => new Point3d(p.X, p.Y, 0)).ToList());
        }

        //Toglie i punti consecutivi coincidenti
        public static void DeleteDoublePoints(ref List<Point2d> cPoints)
        {
            List<Point2d> cOut = new List<Point2d>();
            foreach (Point2d cPoint in cPoints)
            {
                if (cOut.Count == 0 || cOut[cOut.Count - 1].GetDistanceTo(cPoint) > TOL)
                    cOut.Add(cPoint);
            }
            cPoints = cOut;
        }
    }
}
