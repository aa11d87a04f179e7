using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EARTHLib;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    /// <summary>
    /// Importa nel disegno la superficie mostrata da Google Earth: una griglia di campioni
    /// dello schermo (latitudine, longitudine, quota) portata in coordinate locali con
    /// AnpWgsTrasf (base: i due angoli in alto), disegnata come punti e, a richiesta, come facce;
    /// l'immagine della vista è inserita come raster.
    /// </summary>
    public class AnpGoogleEarthMng
    {
        /// <summary>
        /// Dalla pagina web di Google Earth (script GetPointOnTerrainFromScreenCoords, coordinate
        /// di schermo 0..1, risposta "lat|long|alt"); la finestra è larga nLarghezza e alta
        /// nAltezza pixel, in (nLeft, nTop) sullo schermo.
        /// </summary>
        public void InportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle, HtmlDocument cWebDocument,
                                        int nLarghezza, int nAltezza, int nLeft, int nTop)
        {
            Func<double, double, double[]> fnSample = (x, y) =>
                ParseLatLongAlt(cWebDocument.InvokeScript("GetPointOnTerrainFromScreenCoords", new object[] { x, y })?.ToString());
            string csImage = null;
            if (bInportImage)
            {
                csImage = NewImageName();
                AnScreenShot.CaptureImage(new Point(nLeft, nTop), Point.Empty, new Rectangle(0, 0, nLarghezza, nAltezza), csImage);
            }
            ImportGrid(fnSample, 0, 1, numCampioni, bTriangle, csImage);
        }

        /// <summary>
        /// Dall'applicazione Google Earth (COM, coordinate di schermo -1..1). L'esagerazione
        /// verticale è azzerata durante la lettura e poi ripristinata.
        /// </summary>
        public void ImportSurfaceFromGoogleEarth(IApplicationGE pGEI, int nCampioni, bool bImportImage, bool bTriangle)
        {
            double dVerticalExaggeration = pGEI.ElevationExaggeration;
            pGEI.ElevationExaggeration = 0.001;
            try
            {
                // Attende che la vista sia caricata quasi del tutto
                while (pGEI.StreamingProgressPercentage < 90)
                    Thread.Sleep(100);
                string csImage = null;
                if (bImportImage)
                {
                    csImage = NewImageName();
                    pGEI.SaveScreenShot(csImage, 100);
                }
                ImportGrid((x, y) =>
                {
                    PointOnTerrainGE cPt = pGEI.GetPointOnTerrainFromScreenCoords(x, y);
                    return new[] { cPt.Latitude, cPt.Longitude, cPt.Altitude };
                }, -1, 1, nCampioni, bTriangle, csImage);
            }
            finally
            {
                pGEI.ElevationExaggeration = dVerticalExaggeration;
            }
        }

        private static string NewImageName()
        {
            string csFolder = Path.Combine(AnpCommon.LocalFolderPath, "GoogleImage");
            Directory.CreateDirectory(csFolder);
            AnpCommon.ImageGoogleId++;
            return Path.Combine(csFolder, "AN_GOOGLE_EARTH_IMG_" + AnpCommon.ImageGoogleId + ".jpg");
        }

        private static double[] ParseLatLongAlt(string csCoordinate)
        {
            string[] aParts = (csCoordinate ?? string.Empty).Split('|');
            if (aParts.Length != 3)
                throw new FormatException("Invalid Google Earth point: " + csCoordinate);
            return new[] { AnpCommon.ConvertToDouble(aParts[0]), AnpCommon.ConvertToDouble(aParts[1]), AnpCommon.ConvertToDouble(aParts[2]) };
        }

        /// <summary>
        /// Campiona (n+1) x (n+1) punti tra dMin e dMax su ogni asse (le righe dall'alto) e li
        /// disegna in coordinate locali; restituisce i punti, riga per riga.
        /// </summary>
        public static List<Point3d> ImportGrid(Func<double, double, double[]> fnSample, double dMin, double dMax, int n, bool bTriangle, string csImage)
        {
            double[] p1 = fnSample(dMin, dMax);
            double[] p2 = fnSample(dMax, dMax);
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpUtil.GetRadianti(p1[1]), AnpUtil.GetRadianti(p1[0]), p1[2], out double x1, out double y1, out double z1);
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpUtil.GetRadianti(p2[1]), AnpUtil.GetRadianti(p2[0]), p2[2], out double x2, out double y2, out double z2);
            // La base (i due angoli in alto) è lunga quanto la loro distanza
            double dScale = Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2) + Math.Pow(z1 - z2, 2));

            var cWgsTrasf = new AnpWgsTrasf();
            if (cWgsTrasf.Create(AnpUtil.GetRadianti(p1[0]), AnpUtil.GetRadianti(p1[1]), AnpUtil.GetRadianti(p2[0]), AnpUtil.GetRadianti(p2[1]),
                                 0, 0, dScale, 0, p1[2], p2[2]) != 0)
                return new List<Point3d>();

            double dStep = (dMax - dMin) / n;
            var cPoints = new List<Point3d>((n + 1) * (n + 1));
            for (int j = 0; j <= n; j++)
            {
                double y = dMax - j * dStep;
                for (int i = 0; i <= n; i++)
                {
                    double[] s = fnSample(dMin + i * dStep, y);
                    double dX = 0, dY = 0, dZ = 0;
                    cWgsTrasf.Wgs2Loc(AnpUtil.GetRadianti(s[0]), AnpUtil.GetRadianti(s[1]), s[2], ref dX, ref dY, ref dZ);
                    var cPt = new Point3d(dX, dY, s[2]);
                    cPoints.Add(cPt);
                    AnpPointsMng.DrawPoint(AnpCommon.LayerGooglePnts, cPt, 256);
                }
            }

            if (bTriangle)
                DrawGridFaces(cPoints, n, AnpCommon.LayerGoogleDtm);
            if (!string.IsNullOrEmpty(csImage) && File.Exists(csImage))
                AnpPromptMng.InsertRasterImage(csImage, Point3d.Origin, AnpCommon.LayerGoogleImg, dScale, dScale, out _);
            return cPoints;
        }

        /// <summary>
        /// Due facce triangolari per ogni cella della griglia (n+1) x (n+1) di punti.
        /// </summary>
        public static void DrawGridFaces(List<Point3d> cPoints, int n, string csLayer)
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!lt.Has(csLayer))
                {
                    lt.UpgradeOpen();
                    var ltr = new LayerTableRecord { Name = csLayer };
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                for (int j = 0; j < n; j++)
                {
                    for (int i = 0; i < n; i++)
                    {
                        Point3d a = cPoints[j * (n + 1) + i], b = cPoints[j * (n + 1) + i + 1];
                        Point3d c = cPoints[(j + 1) * (n + 1) + i + 1], d = cPoints[(j + 1) * (n + 1) + i];
                        foreach (Face f in new[] { new Face(a, b, c, true, true, true, true), new Face(a, c, d, true, true, true, true) })
                        {
                            f.Layer = csLayer;
                            ms.AppendEntity(f);
                            tr.AddNewlyCreatedDBObject(f, true);
                        }
                    }
                }
                tr.Commit();
            }
        }
    }
}
