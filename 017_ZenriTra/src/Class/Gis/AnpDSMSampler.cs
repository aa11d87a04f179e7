using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Text;

namespace ZenriTra.Class.Gis
{
    /// <summary>
    /// Samples band 1 of one GDAL dataset at a time and keeps it open between calls until the file
    /// name changes.
    /// </summary>
    internal class AnpDSMSampler
    {
        // Stato del DataSet (cache nativa + stato C#)

        private static bool s_bDataSetOpen = false;

        private static string s_csCurFile = null;

        // Geotransform con formato GDAL:
        //   [0] UpperLeftX        (X dell'angolo in alto a sinistra)
        //   [1] pixelWidth        (dimensione pixel in X, sempre positiva)
        //   [2] rotation X        (termine di rotazione, tipicamente 0)
        //   [3] UpperLeftY        (Y dell'angolo in alto a sinistra)
        //   [4] rotation Y        (termine di rotazione, tipicamente 0)
        //   [5] pixelHeight       (dimensione pixel in Y, NEGATIVA per
        //                          convenzione GDAL -> Y decresce salendo)
        private static double[] s_gt;              // geotransform GDAL (6 valori)
        private static bool s_bHasRotation;        // true se esistono termini di rotazione
        private static double s_invDet;            // inverso del determinante

        private static int s_nXSize;               // larghezza raster (pixel)
        private static int s_nYSize;               // altezza raster (pixel)
        private static double s_noData;             // valore di no-data

        // Tolleranza per il confronto col valore di no-data
        private const float NoDataTolerance = 0.001f;
        /// <summary>
        /// Opens csMapFileName if it is not already the cached file and loads its geotransform,
        /// inverse determinant and size. Every failure after opening closes the dataset again and
        /// leaves the cache flag false.
        /// </summary>
        private static AnpCommon.Status EnsureDataSet(string csMapFileName)
        {
            if (string.IsNullOrEmpty(csMapFileName))
            {
                LastError = "DSM path vuoto";
                return AnpCommon.Status.InvalidInput;
            }
            // Cache hit
            if (s_bDataSetOpen && s_csCurFile == csMapFileName)
                return AnpCommon.Status.Ok;
            // Chiudi il dataset precedente
            if (s_bDataSetOpen)
            {
                AnGdalNet.AnGdalNet.DataSetClose();
                s_bDataSetOpen = false;
            }
            // Apri il nuovo dataset GDAL (banda 1)
            var status = AnGdalNet.AnGdalNet.DataSetOpen(csMapFileName, AnGdalNet.GBand.One);
            if (status != AnGdalNet.Status.Ok)
            {
                LastError = AnGdalNet.AnGdalNet.LastError;
                return AnpCommon.Status.Error;
            }
            // GeoTransform
            if (!AnGdalNet.AnGdalNet.GetGeoTransform(csMapFileName, out s_gt) || s_gt == null || s_gt.Length != 6)
            {
                LastError = "GetGeoTransform non disponibile per " + csMapFileName;
                AnGdalNet.AnGdalNet.DataSetClose();
                return AnpCommon.Status.Error;
            }
            // Determinante della trasformazione world -> pixel:
            //   det = gt1*gt5 - gt2*gt4
            // Se è ~0:
            //   Matrice di trasformazione singolare: no pixel grid utilizzabile -> errore fatale.
            //   Verifichiamo prima di calcolare l inverso per evitare divisioni per zero.
            double det = s_gt[1] * s_gt[5] - s_gt[2] * s_gt[4];
            if (Math.Abs(det) < 1e-12)
            {
                LastError = "Geotransform degenere (det=0)";
                AnGdalNet.AnGdalNet.DataSetClose();
                return AnpCommon.Status.Error;
            }
            s_invDet = 1.0 / det;

            s_bHasRotation = AnGdalNet.AnGdalNet.GeoTransformHasRotation(s_gt);
            if (!AnGdalNet.AnGdalNet.GetRasterSizeEx(csMapFileName, out s_nXSize, out s_nYSize) || s_nXSize <= 0 || s_nYSize <= 0)
            {
                LastError = "Dimensioni raster non valide";
                AnGdalNet.AnGdalNet.DataSetClose();
                return AnpCommon.Status.Error;
            }
            // No-data is fixed at -9999 rather than read from the file.
            s_noData = -9999.0;
            // Aggiorna cache
            s_csCurFile = csMapFileName;
            s_bDataSetOpen = true;
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Returns the band-1 value in dQuota. A point outside the raster gives InvalidInput; a
        /// no-data cell gives Error with dQuota left at 0.
        /// </summary>
        public static AnpCommon.Status SampleDSMPoint(string csMapFileName, Point3d cWorldPoint, out double dQuota)
        {
            dQuota = 0;
            try
            {
                // Assicura che il DataSet sia aperto per il file corrente
                var status = EnsureDataSet(csMapFileName);
                if (status != AnpCommon.Status.Ok)
                    return status;
                // World -> pixel
                if (!WorldToPixel(cWorldPoint.X, cWorldPoint.Y, out int nCol, out int nRow))
                    return AnpCommon.Status.InvalidInput;
                // GDAL indices here are 1-based, while WorldToPixel returns 0-based ones.
                float v = AnGdalNet.AnGdalNet.DataSetGetValue(nCol + 1, nRow + 1);
                // A float value within 0.001 of -9999 counts as no-data.
                if (Math.Abs(v - s_noData) <= NoDataTolerance)
                {
                    return AnpCommon.Status.Error;
                }
                dQuota = v;
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Drops the cache so the next call reopens the file.
        /// </summary>
        public static void Reset()
        {
            // Chiude il dataset corrente in modo pulito
            if (s_bDataSetOpen)
            {
                AnGdalNet.AnGdalNet.DataSetClose();
            }
            s_bDataSetOpen = false;
            s_csCurFile = null;
            s_gt = null;
        }

        public static string LastError { get; private set; } = string.Empty;
        /// <summary>
        /// Diagnostica affiancata: griglia REALE del dato (GDAL) contro quella
        /// che vede il vecchio path (RasterImage). Da usare in un comando debug.
        /// Se le due griglie NON coincidono -> il metodo RasterImage e' rotto
        /// (ed e' questo che produce le porzioni sfasate di dati).
        /// </summary>
        public static string DiagnoseGrid(string csMapFileName, RasterImage cImage)
        {
            var sb = new StringBuilder();
            if (EnsureDataSet(csMapFileName) != AnpCommon.Status.Ok)
                return $"EnsureDataSet fallito: {LastError}";
            sb.AppendLine("== Griglia DATO (GDAL, autorevole) ==");
            sb.AppendLine($"  buffer       : {s_nXSize} x {s_nYSize} px");
            sb.AppendLine($"  geotransform : [{s_gt[0]}, {s_gt[1]}, {s_gt[2]}, {s_gt[3]}, {s_gt[4]}, {s_gt[5]}]");
            sb.AppendLine($"  rotazione    : {s_bHasRotation}");
            sb.AppendLine($"  nodata       : {s_noData}");
            sb.AppendLine($"  estensione   : X[{s_gt[0]} .. {s_gt[0] + s_nXSize * s_gt[1]}]  " +
                          $"Y[{s_gt[3] + s_nYSize * s_gt[5]} .. {s_gt[3]}]");
            if (cImage != null)
            {
                sb.AppendLine("== Griglia DISPLAY (AutoCAD, usata dal vecchio path) ==");
                sb.AppendLine($"  ImageWidth/Height : {cImage.ImageWidth} x {cImage.ImageHeight} px");
                sb.AppendLine($"  Width/Height (wld): {cImage.Width} x {cImage.Height}");
                sb.AppendLine("  -> se queste dimensioni NON coincidono con il buffer GDAL,");
                sb.AppendLine("     il vecchio GetPixelCoord mappava su pixel sbagliati = porzioni.");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps a world point to 0-based column and row and returns false outside 0..size-1. For
        /// example, with origin (1000, 2000) and pixel 0.5/-0.5, the point (1001.2, 1999.1) gives
        /// column 2, row 1.
        /// </summary>
        private static Boolean WorldToPixel(double wx, double wy, out Int32 col, out Int32 row)
        {
            col = 0;
            row = 0;

            // Vettore tra il punto e l'angolo dell'origine del raster
            double dx = wx - s_gt[0];          // distanza X dall'origine
            double dy = wy - s_gt[3];          // distanza Y dall'origine

            double colF, rowF;

            if (!s_bHasRotation)
            {
                // -------------------------------------------------------
                // CASO NORTH-UP (rotazione 0): il caso normale di un DSM
                // in proiezione UTM.
                //
                // Buffer GDAL una riga dopo l'altra (riga 0 = nord).
                // Indici 0..nXSize-1 e 0..nYSize-1, cella che contiene
                // il punto = floor().
                // -------------------------------------------------------
                colF = dx / s_gt[1];            // dx / pixelWidth
                rowF = dy / s_gt[5];            // dy / pixelHeight (negativo)
            }
            else
            {
                // -------------------------------------------------------
                // CASO RUOTATO: raro nei DSM "pronti", ma GDAL lo
                // permette. Si risolve il sistema 2x2 per l'inverso
                // di:
                //   X_geo = gt0 + col*gt1 + row*gt2
                //   Y_geo = gt3 + col*gt4 + row*gt5
                //
                // det = gt1*gt5 - gt2*gt4 (precalcolato in s_invDet).
                // -------------------------------------------------------
                colF = (s_gt[5] * dx - s_gt[2] * dy) * s_invDet;
                // Uses the precomputed 1/det, which EnsureDataSet guarantees is finite.
                rowF = (-s_gt[4] * dx + s_gt[1] * dy) * s_invDet;
            }

            // floor (NON round): il punto appartiene alla cella la cui
            // FINESTRA contiene il punto. Con round si caccerebbe il
            // punto nella cella vicina nella metà bassa/destra.
            col = (int)Math.Floor(colF);
            row = (int)Math.Floor(rowF);

            // Fuori dal raster -> inutile campionare
            if (col < 0 || col >= s_nXSize) return false;
            if (row < 0 || row >= s_nYSize) return false;

            return true;
        }

    }

}
