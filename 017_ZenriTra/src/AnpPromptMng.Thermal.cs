using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.InfraPro;

namespace ZenriTra
{
    /// <summary>
    /// Immagini termiche (InfraPRO) e multispettrali (AgroSense): dataset GDAL aperto, parametri dell'immagine corrente,
    /// classificazione dei punti caldi per delta di temperatura.
    /// </summary>
    public partial class AnpPromptMng
    {
        public const int ANP_INFRAPRO_SCOPE = 0;
        public const int ANP_AGROSENSE_SCOPE = 1;

        /// <summary>
        /// Posizione e dimensioni (disegno e pixel) dell'immagine di riflettanza corrente.
        /// </summary>
        public static CAnImageParameters gAnImageParameters = new CAnImageParameters();

        /// <summary>
        /// Dataset GDAL aperto (un solo handle alla volta) e il suo file.
        /// </summary>
        public static bool m_bDataSetOpen = false;
        public static string GDalCurDataSetFileName = string.Empty;

        /// <summary>
        /// Tif di riflettanza scelto dall'utente (InserisciIRtif).
        /// </summary>
        public static string m_csTifFilePath = string.Empty;

        /// <summary>
        /// Classi dei punti caldi: nome e delta di temperatura da cui la classe comincia.
        /// </summary>
        public static List<CIPClassificationObj> m_cListClassifications = new List<CIPClassificationObj>();

        private static string m_csIRReflectanceMap = string.Empty;
        private static int m_nTagHS = 1;

        /// <summary>
        /// Chiude (false) il dataset GDAL aperto, così che il prossimo campionamento lo riapra.
        /// </summary>
        public static void SetDataSetOpen(bool bOpen)
        {
            if (!bOpen && m_bDataSetOpen)
            {
                AnGdalNet.AnGdalNet.DataSetClose();
                GDalCurDataSetFileName = string.Empty;
                gAnImageParameters.Position = Point3d.Origin;
            }
            m_bDataSetOpen = bOpen;
        }

        /// <summary>
        /// Mappa di riflettanza corrente: quella impostata nella sessione, altrimenti REFLECTANCE_IMAGE_PATH del disegno.
        /// </summary>
        public static string GetIRReflectanceMap()
        {
            if (string.IsNullOrEmpty(m_csIRReflectanceMap))
            {
                string csPath = string.Empty;
                if (ReadFromDbDictionary("REFLECTANCE_IMAGE_PATH", ref csPath))
                    m_csIRReflectanceMap = csPath;
            }
            return m_csIRReflectanceMap;
        }

        public static void SetIRReflectanceMap(string csPath)
        {
            m_csIRReflectanceMap = csPath ?? string.Empty;
        }

        /// <summary>
        /// Nome di un file accanto a csFile: nIndex 0 = immagine (png) del grafico, altrimenti csFile_nIndex.png.
        /// </summary>
        public static string GetImageFileName(string csFile, int nIndex)
        {
            if (string.IsNullOrEmpty(csFile))
                return string.Empty;
            string csDir = Path.GetDirectoryName(csFile) ?? string.Empty;
            string csName = Path.GetFileNameWithoutExtension(csFile);
            return nIndex == 0
                ? Path.Combine(csDir, csName + ".png")
                : Path.Combine(csDir, csName + "_" + nIndex.ToString(CultureInfo.InvariantCulture) + ".png");
        }

        /// <summary>
        /// Fattore di proiezione (IEC 62446-3) che moltiplica ogni valore letto: la chiave IEC62446_PROJECTION_INDEX del
        /// disegno, 1 se manca o non è positiva.
        /// </summary>
        public static AnpCommon.Status GetIEC62446ProjectionIndex(out double dSignal)
        {
            dSignal = 1.0;
            double dValue = 0;
            if (ReadFromDbDictionaryAsDouble("IEC62446_PROJECTION_INDEX", ref dValue) && dValue > 0)
                dSignal = dValue;
            return AnpCommon.Status.Ok;
        }

        #region classificazione

        private static string ClassificationFile()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melbelix Group", "ThermalClassification.txt");
        }

        /// <summary>
        /// Carica le classi dei punti caldi (una riga "nome;delta" ciascuna).
        /// </summary>
        public static void LoadThermalClassification()
        {
            m_cListClassifications.Clear();
            string csFile = ClassificationFile();
            if (!File.Exists(csFile))
                return;
            foreach (string csLine in File.ReadAllLines(csFile))
            {
                int nSep = csLine.LastIndexOf(';');
                if (nSep <= 0)
                    continue;
                if (!double.TryParse(csLine.Substring(nSep + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double dTemp))
                    continue;
                m_cListClassifications.Add(new CIPClassificationObj { Name = csLine.Substring(0, nSep), Temperature = dTemp });
            }
        }

        public static void SaveThermalClassification()
        {
            string csFile = ClassificationFile();
            Directory.CreateDirectory(Path.GetDirectoryName(csFile));
            File.WriteAllLines(csFile, m_cListClassifications.Select(c => c.Name + ";" + c.Temperature.ToString("R", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Classe del delta di temperatura dDelta: quella con la soglia più alta non superiore a dDelta. nClass è la sua
        /// posizione in m_cListClassifications; false (e nulla cambia) se nessuna soglia è raggiunta.
        /// </summary>
        public static bool ClassifyByDeltaTemp(double dDelta, ref string csTemperature, ref int nClass, ref string csClass)
        {
            int nFound = -1;
            for (int i = 0; i < m_cListClassifications.Count; i++)
            {
                if (m_cListClassifications[i].Temperature <= dDelta
                    && (nFound < 0 || m_cListClassifications[i].Temperature > m_cListClassifications[nFound].Temperature))
                    nFound = i;
            }
            if (nFound < 0)
                return false;
            nClass = nFound;
            csClass = m_cListClassifications[nFound].Name;
            csTemperature = m_cListClassifications[nFound].Temperature.ToString("F2", CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Numerazione dei tag dei punti caldi: TagHSInit la riporta a 1, TagHSGet dà il numero corrente e avanza.
        /// </summary>
        public static void TagHSInit()
        {
            m_nTagHS = 1;
        }

        public static int TagHSGet()
        {
            return m_nTagHS++;
        }

        #endregion

        #region griglie

        /// <summary>
        /// Punti di una griglia di passo (dStepX, dStepY) interni al poligono cPolygon (Z = 0).
        /// </summary>
        public static AnpCommon.Status GridCalculate(Point3dCollection cPolygon, double dStepX, double dStepY, out Point3dCollection cGrid)
        {
            cGrid = new Point3dCollection();
            if (cPolygon == null || cPolygon.Count < 3 || dStepX <= 0 || dStepY <= 0)
                return AnpCommon.Status.InvalidInput;
            List<Point2d> cPoly = new List<Point2d>();
            foreach (Point3d p in cPolygon)
                cPoly.Add(new Point2d(p.X, p.Y));
            double dMinX = cPoly.Min(p => p.X), dMaxX = cPoly.Max(p => p.X);
            double dMinY = cPoly.Min(p => p.Y), dMaxY = cPoly.Max(p => p.Y);
            for (double y = dMinY; y <= dMaxY; y += dStepY)
            {
                for (double x = dMinX; x <= dMaxX; x += dStepX)
                {
                    if (PointInPolygon2d(cPoly, x, y))
                        cGrid.Add(new Point3d(x, y, 0));
                }
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Punti di griglia interni al rettangolo (polilinea) cRectId.
        /// </summary>
        public static AnpCommon.Status GridCalculate(ObjectId cRectId, double dStepX, double dStepY, out Point3dCollection cGrid)
        {
            cGrid = new Point3dCollection();
            List<Point3d> cVertices = AnpPolylineMng.GetPoints3DFromPolyline(cRectId);
            if (cVertices == null || cVertices.Count < 3)
                return AnpCommon.Status.InvalidInput;
            Point3dCollection cPolygon = new Point3dCollection();
            foreach (Point3d p in cVertices)
                cPolygon.Add(p);
            return GridCalculate(cPolygon, dStepX, dStepY, out cGrid);
        }

        private static bool PointInPolygon2d(List<Point2d> cPoly, double x, double y)
        {
            bool bInside = false;
            for (int i = 0, j = cPoly.Count - 1; i < cPoly.Count; j = i++)
            {
                if (((cPoly[i].Y > y) != (cPoly[j].Y > y))
                    && (x < (cPoly[j].X - cPoly[i].X) * (y - cPoly[i].Y) / (cPoly[j].Y - cPoly[i].Y) + cPoly[i].X))
                    bInside = !bInside;
            }
            return bInside;
        }

        #endregion

        #region campionamento

        /// <summary>
        /// Misura la temperatura in un punto scelto (segnata nel disegno) e ne scrive nel dizionario temperatura, posizione,
        /// colonna, riga e zona (CUR_REFLECTANCE_*).
        /// </summary>
        public static AnpCommon.Status SampleIrReflectance()
        {
            AnpCommon.Status cRes = SampleIrReflectanceEx(out double dTemp, true, out Point3d cPoint);
            if (cRes != AnpCommon.Status.Ok)
                return cRes;
            string csTemp = Math.Round(dTemp, 3).ToString("F1");
            WriteToDbDictionary("CUR_REFLECTANCE_TEMPERATURE", csTemp);
            WriteToDbDictionary("CUR_REFLECTANCE_POS", string.Format(CultureInfo.InvariantCulture, "{0:F3},{1:F3}", cPoint.X, cPoint.Y));
            if (AnpUtil.GetImageFromPoint(cPoint, out RasterImage cImage) == AnpCommon.Status.Ok && cImage != null)
            {
                Point3d cPt = new Point3d(cPoint.X - gAnImageParameters.Position.X, cPoint.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height, 0);
                if (gAnImageParameters.GetPixelCoord(cImage, cPt, out int nCol, out int nRow) == AnpCommon.Status.Ok)
                {
                    WriteToDbDictionary("CUR_REFLECTANCE_COL", nCol.ToString(CultureInfo.InvariantCulture));
                    WriteToDbDictionary("CUR_REFLECTANCE_ROW", nRow.ToString(CultureInfo.InvariantCulture));
                }
            }
            if (new IrRectArrayMngr().IdentifyZone(cPoint, out string csZone) == AnpCommon.Status.Ok)
                WriteToDbDictionary("CUR_REFLECTANCE_ZONE", csZone);
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Campionamento automatico dei punti caldi: un punto dopo l'altro (pannello, media, classe) finché l'utente non annulla.
        /// </summary>
        public static void SampleIrReflectanceAuto()
        {
            IrRectArrayMngr cRectArray = new IrRectArrayMngr();
            string csZone = string.Empty;
            while (true)
            {
                AnpCommon.Status cRes = SampleIrReflectanceEx(cRectArray, ref csZone);
                if (cRes != AnpCommon.Status.Ok)
                {
                    if (!string.IsNullOrEmpty(LastError))
                        EditorWriteMessage("\n" + LastError);
                    return;
                }
            }
        }

        /// <summary>
        /// Differenze (AgroSense): a coppie di punti scelti sull'immagine, disegna la linea che li unisce con la differenza
        /// dei valori; finisce quando l'utente annulla.
        /// </summary>
        public static void DoAgroFindDifferences()
        {
            const string csLayer = "ANP_AGRO_DIFF";
            AnpLayerMng.Create(csLayer, out ObjectId cLayerId);
            double dTextHeight = Convert.ToDouble(Settings.Default.g_cInfraProTextHeight);
            if (dTextHeight <= 0)
                dTextHeight = 0.1;
            while (true)
            {
                if (SampleIrReflectanceEx(out double dValue1, false, out Point3d p1) != AnpCommon.Status.Ok)
                    return;
                if (SampleIrReflectanceEx(out double dValue2, false, out Point3d p2) != AnpCommon.Status.Ok)
                    return;
                DrawLine(p1, p2, csLayer);
                string csDiff = Math.Round(dValue2 - dValue1, 3).ToString("F2");
                DrawText(csDiff, new Point3d((p1.X + p2.X) / 2.0, (p1.Y + p2.Y) / 2.0, 0), dTextHeight, csLayer);
            }
        }

        /// <summary>
        /// Isoterma: chiesto un valore, segna con un punto (layer ANP_IR_ISOTHERM o ANP_AGRO_ISOTHERM secondo nScope) le celle
        /// della mappa di riflettanza che lo raggiungono; al più 250 x 250 campioni.
        /// </summary>
        public static AnpCommon.Status IsothermalProcess(int nScope)
        {
            string csLayer = nScope == ANP_AGROSENSE_SCOPE ? "ANP_AGRO_ISOTHERM" : "ANP_IR_ISOTHERM";
            string csFileName = GetIRReflectanceMap();
            if (string.IsNullOrEmpty(csFileName) || !File.Exists(csFileName))
            {
                LastError = "Image not found";
                return AnpCommon.Status.Error;
            }
            if (!GetDoubleValue("Isotherm value:", out double dThreshold))
                return AnpCommon.Status.Ok;
            if (gAnImageParameters.Position == Point3d.Origin && !gAnImageParameters.ReadFromDictionary())
            {
                LastError = "gAnImageParameters.ReadFromDictionary()";
                return AnpCommon.Status.Error;
            }
            if (!AnGdalNet.AnGdalNet.GetRasterSizeEx(csFileName, out int nXSize, out int nYSize) || nXSize <= 0 || nYSize <= 0)
            {
                LastError = AnGdalNet.AnGdalNet.LastError;
                return AnpCommon.Status.Error;
            }
            if (!m_bDataSetOpen || GDalCurDataSetFileName != csFileName)
            {
                if (m_bDataSetOpen)
                    AnGdalNet.AnGdalNet.DataSetClose();
                if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                {
                    LastError = AnGdalNet.AnGdalNet.LastError;
                    return AnpCommon.Status.Error;
                }
                GDalCurDataSetFileName = csFileName;
                m_bDataSetOpen = true;
            }
            GetIEC62446ProjectionIndex(out double dSignal);
            AnpLayerMng.Create(csLayer, out ObjectId cLayerId);
            int nStepX = Math.Max(1, nXSize / 250);
            int nStepY = Math.Max(1, nYSize / 250);
            double dPixelW = gAnImageParameters.Width / nXSize;
            double dPixelH = gAnImageParameters.Height / nYSize;
            List<Point3d> cPoints = new List<Point3d>();
            for (int nRow = 0; nRow < nYSize; nRow += nStepY)
            {
                for (int nCol = 0; nCol < nXSize; nCol += nStepX)
                {
                    double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(nCol + 1, nRow + 1);
                    if (dValue == -10000f)
                        continue;
                    if (dValue * dSignal >= dThreshold)
                        cPoints.Add(new Point3d(gAnImageParameters.Position.X + (nCol + 0.5) * dPixelW,
                                                gAnImageParameters.Position.Y + gAnImageParameters.Height - (nRow + 0.5) * dPixelH, 0));
                }
            }
            DrawPoints(cPoints, csLayer);
            return AnpCommon.Status.Ok;
        }

        #endregion
    }
}
