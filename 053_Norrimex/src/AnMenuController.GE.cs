using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using AnJobs;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    /// <summary>
    /// Comandi della palette degli Strumenti (AnPaletteTools): coordinate WGS84, Cxf, immagini Tif/Tfw, parametratura,
    /// e l'esportazione per AnalistMobile.
    /// </summary>
    public static partial class AnMenuController
    {
        /// <summary>
        /// Esporta su file di testo le coordinate WGS84 (e le loro trasformate) del libretto, con le colonne scelte.
        /// </summary>
        internal static void ExpCoordWgs84()
        {
            AnExportWgs84Dlg dlg = new AnExportWgs84Dlg();
            if (!Program.ShowDialog(dlg))
                return;

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "File di testo (*.txt)|*.txt|CSV (*.csv)|*.csv|All files|*.*";
            if (sfd.ShowDialog() != true)
                return;

            ExpCoordWgs84(sfd.FileName, dlg.ExportWgs84);
        }

        /// <summary>
        /// Una riga per punto (stazioni e punti, come AnWgs84CoordMng.GetCoordsWgs84Libretto), le colonne nell'ordine
        /// scelto, separate da Separator; nei valori sessagesimali il simbolo dei gradi diventa SostGradi (se dato).
        /// </summary>
        internal static bool ExpCoordWgs84(string csPath, AnExportWgs84 cExport)
        {
            List<AnGlobalStationGPS> cPointsGpsList;
            if (!AnWgs84CoordMng.GetCoordsWgs84Libretto(out cPointsGpsList))
                return false;

            StringBuilder sb = new StringBuilder();
            foreach (AnGlobalStationGPS cPnt in cPointsGpsList)
            {
                List<string> cValues = new List<string>();
                foreach (string csColumn in cExport.Columns)
                    cValues.Add(GetWgs84Column(cPnt, csColumn, cExport));
                sb.AppendLine(string.Join(cExport.Separator, cValues));
            }
            File.WriteAllText(csPath, sb.ToString());
            return true;
        }

        static string GetWgs84Column(AnGlobalStationGPS cPnt, string csColumn, AnExportWgs84 cExport)
        {
            double dX, dY, dZ;
            switch (csColumn)
            {
                case "Name":
                    return cPnt.Name;
                case "Comment":
                    return cPnt.Commento;
                case "Lat":
                    return cPnt.Latitudine.ToString();
                case "Long":
                    return cPnt.Longitudine.ToString();
                case "LatSess":
                    return SostGradi(cPnt.LatSess, cExport.SostGradi);
                case "LongSess":
                    return SostGradi(cPnt.LongSess, cExport.SostGradi);
                case "Alt":
                    return cPnt.Altitudine.ToString("f3");
                case "HAnt":
                    return cPnt.HAntenna.ToString("f3");
                case "NGauss":
                case "EGauss":
                    AnConvertCoord.ConvertWGS84ToGaussBoaga(cPnt.Longitudine, cPnt.Latitudine, cExport.FusoGB, out dX, out dY);
                    return (csColumn == "NGauss" ? dY : dX).ToString("f3");
                case "NUTM":
                case "EUTM":
                    AnConvertCoord.ConvertWGS84ToUTM(cPnt.Longitudine, cPnt.Latitudine, cExport.FusoUTM, out dX, out dY);
                    return (csColumn == "NUTM" ? dY : dX).ToString("f3");
                case "XCart":
                case "YCart":
                case "ZCart":
                    AnConvertCoord.ConvertWGS84ToCartesiane(AnConvertCoord.GetRadianti(cPnt.Longitudine), AnConvertCoord.GetRadianti(cPnt.Latitudine), cPnt.Altitudine, out dX, out dY, out dZ);
                    return (csColumn == "XCart" ? dX : csColumn == "YCart" ? dY : dZ).ToString("f3");
                default:
                    // "Altro": colonna vuota.
                    return "";
            }
        }

        static string SostGradi(string csValue, string csSostGradi)
        {
            if (string.IsNullOrEmpty(csSostGradi))
                return csValue;
            return csValue.Replace("°", csSostGradi);
        }

        /// <summary>
        /// Importa il file Cxf (frazionamento) scelto.
        /// </summary>
        internal static bool ImportCxfFile()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Cxf files|*.cxf|All files|*.*";
            bool? result = dlg.ShowDialog();
            if (result != true)
                return false;
            bool bOk = AnCxfMng.ImportCxfFile(dlg.FileName);
            if (bOk)
                Program.PromptMng.ZoomExtents();
            return bOk;
        }

        /// <summary>
        /// Parametratura: croci di lunghezza LenCroci ai multipli di PassoX e PassoY nell'estensione del disegno.
        /// </summary>
        internal static void Parametratura()
        {
            AnParametraturaDlg dlg = new AnParametraturaDlg();
            if (!Program.ShowDialog(dlg))
                return;
            Parametratura(dlg.PassoX, dlg.PassoY, dlg.LenCroci);
        }

        internal static int Parametratura(double dPassoX, double dPassoY, double dLenCroci)
        {
            Database db = Program.PromptMng.ActiveDocument.Database;
            db.UpdateExt(true);
            Point3d cMin = db.Extmin;
            Point3d cMax = db.Extmax;
            if (cMin.X > cMax.X || cMin.Y > cMax.Y)
                return 0;

            long nLayerId;
            string csLayer = "ANP_PARAMETRATURA";
            Program.LayerMng.Create(csLayer, 1, out nLayerId);

            int nCroci = 0;
            double dMezza = dLenCroci / 2;
            for (double dX = Math.Ceiling(cMin.X / dPassoX) * dPassoX; dX <= cMax.X; dX += dPassoX)
            {
                for (double dY = Math.Ceiling(cMin.Y / dPassoY) * dPassoY; dY <= cMax.Y; dY += dPassoY)
                {
                    long nId;
                    Program.PromptMng.AddLine(dX - dMezza, dY, 0, dX + dMezza, dY, 0, csLayer, out nId);
                    Program.PromptMng.AddLine(dX, dY - dMezza, 0, dX, dY + dMezza, 0, csLayer, out nId);
                    nCroci++;
                }
            }
            return nCroci;
        }

        /// <summary>
        /// Inserisce un'immagine Tif georiferita dal suo file Tfw (world file) sul layer delle immagini.
        /// </summary>
        internal static bool ImportTifTfwFile()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Tif files|*.tif;*.tiff|All files|*.*";
            bool? result = dlg.ShowDialog();
            if (result != true)
                return false;
            return ImportTifTfwFile(dlg.FileName);
        }

        /// <summary>
        /// Il world file (stesso nome, estensione .tfw) dà per riga: dimensione del pixel in X, rotazioni, dimensione
        /// (negativa) del pixel in Y, centro del pixel in alto a sinistra (X, Y). L'immagine va dal suo angolo in basso
        /// a sinistra, con i lati larghezza e altezza in pixel per le dimensioni del pixel.
        /// </summary>
        internal static bool ImportTifTfwFile(string csTifPath)
        {
            string csTfwPath = Path.ChangeExtension(csTifPath, ".tfw");
            if (!File.Exists(csTifPath) || !File.Exists(csTfwPath))
            {
                Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csTfwPath + " " + LanguageRes.Language.msgNotFound + ".");
                return false;
            }

            string[] acLines = File.ReadAllLines(csTfwPath);
            if (acLines.Length < 6)
                return false;
            double[] ad = new double[6];
            for (int i = 0; i < 6; i++)
                ad[i] = double.Parse(acLines[i].Trim(), CultureInfo.InvariantCulture);
            double A = ad[0], D = ad[1], B = ad[2], E = ad[3], C = ad[4], F = ad[5];

            int nWidth, nHeight;
            using (System.Drawing.Image cImage = System.Drawing.Image.FromFile(csTifPath))
            {
                nWidth = cImage.Width;
                nHeight = cImage.Height;
            }

            long nLayerId;
            string csLayer = "ANP_ESTRATTI_IMG";
            Program.LayerMng.Create(csLayer, 7, out nLayerId);
            long nImageId;
            if (!Program.PromptMng.InsertRasterImage(csTifPath, new AnPoint3d(), csLayer, 1, 1, out nImageId))
                return false;

            // Angolo in alto a sinistra del primo pixel e lati dell'immagine.
            Point3d cUpLeft = new Point3d(C - A / 2 - B / 2, F - D / 2 - E / 2, 0);
            Vector3d cXaxis = new Vector3d(A * nWidth, D * nWidth, 0);
            Vector3d cYaxis = new Vector3d(-B * nHeight, -E * nHeight, 0);
            Point3d cLowLeft = cUpLeft - cYaxis;

            Document doc = Program.PromptMng.ActiveDocument;
            using (Program.PromptMng.LockIfNeeded(doc))
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                RasterImage cRaster = tr.GetObject(Program.PromptMng.GetObjectId(nImageId), OpenMode.ForWrite) as RasterImage;
                if (cRaster == null)
                    return false;
                cRaster.Orientation = new CoordinateSystem3d(cLowLeft, cXaxis, cYaxis);
                tr.Commit();
            }
            Program.PromptMng.ZoomExtents();
            return true;
        }

        /// <summary>
        /// Scala un'immagine raster (comando SCALA).
        /// </summary>
        internal static void ScaleImage()
        {
            Program.PromptMng.ScaleImage();
        }

        /// <summary>
        /// Esportazione per AnalistMobile: il libretto va su file come con ExportFilePregeoWizard; le righe 0 e 9 si
        /// chiedono solo se mancano (bNew). Senza Proposta si chiede conferma di esportare il solo Libretto.
        /// </summary>
        internal static bool ExportFileAnalistMobile(bool bNew, bool bThereIsProposta)
        {
            if (!bThereIsProposta && !Program.MessageBox("Attenzione nessuna Proposta di aggiornamento trovata. Esportare il solo Libretto?", true))
                return false;
            List<AnObject> cLibretto;
            if (!Program.EngineMng.GetLibretto(out cLibretto))
            {
                Program.MessageBox(LanguageRes.Language.msgNoBlocketFound);
                return false;
            }
            if (bNew && !SetRiga0Riga9())
                return false;

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "Dat files|*.dat|All files|*.*";
            if (sfd.ShowDialog() != true)
                return false;
            return Program.EngineMng.SaveFilePregeo(sfd.FileName);
        }
    }
}
