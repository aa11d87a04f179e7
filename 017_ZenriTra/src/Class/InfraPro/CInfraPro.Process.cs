using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Flir.Atlas.Image;
using Flir.Atlas.Image.Palettes;
using FolderSelect;

namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// Elaborazione delle immagini termiche di un volo: dalle cartelle sorgente (ListPath) sceglie
    /// un'immagine ogni Each (la SelImage-esima del gruppo, o quella con la maggiore variazione di
    /// temperatura) e la salva colorata nella cartella di output.
    /// </summary>
    partial class CInfraPro
    {
        /// <summary>Cartella delle immagini del progetto corrente (prefisso dei nomi salvati).</summary>
        public static string ForceImgPath = string.Empty;

        public string SourcePath { get; set; } = string.Empty;
        public string OutputFolder { get; set; } = string.Empty;
        public List<string> ListPath { get; } = new List<string>();

        /// <summary>Ampiezza del gruppo di immagini da cui se ne prende una.</summary>
        public int Each { get; set; } = 5;
        /// <summary>Posizione (1..Each) dell'immagine presa in ogni gruppo.</summary>
        public int SelImage { get; set; } = 1;
        public bool Jpeg { get; set; } = true;
        public bool Png { get; set; }
        /// <summary>Quota di volo (m) per l'elaborazione fotogrammetrica.</summary>
        public double Altitude { get; set; } = 50;
        /// <summary>Sceglie nel gruppo l'immagine con la temperatura media più diversa dalla precedente.</summary>
        public bool SelOnVariation { get; set; }
        public bool BUseIronPalette { get; set; }

        /// <summary>
        /// L'immagine termica colorata con la sua palette.
        /// </summary>
        public static Bitmap Image(ThermalImageFile cImage)
        {
            return cImage.Image;
        }

        /// <summary>
        /// Cartella delle immagini: ForceImgPath se esiste, altrimenti (con bAsk) quella scelta
        /// dall'utente, che diventa ForceImgPath.
        /// </summary>
        public static bool GetImagesPath(ref string csFolder, bool bAsk)
        {
            if (!string.IsNullOrEmpty(ForceImgPath) && Directory.Exists(ForceImgPath))
            {
                csFolder = ForceImgPath;
                return true;
            }
            if (!bAsk)
                return false;
            var cDlg = new FolderSelectDialog();
            if (!cDlg.ShowDialog() || !Directory.Exists(cDlg.FileName))
                return false;
            csFolder = cDlg.FileName;
            ForceImgPath = csFolder.EndsWith("\\") || csFolder.EndsWith("/") ? csFolder : csFolder + Path.DirectorySeparatorChar;
            return true;
        }

        /// <summary>
        /// Le immagini scelte dalle cartelle di ListPath (in ordine di nome), nell'ordine delle
        /// cartelle.
        /// </summary>
        public List<string> SelectImages(Func<string, double> fnMeanTemp)
        {
            var cSel = new List<string>();
            int nEach = Math.Max(1, Each);
            int nPos = Math.Min(Math.Max(1, SelImage), nEach) - 1;
            double dLastMean = double.NaN;
            foreach (string csFolder in ListPath)
            {
                List<string> cFiles = Directory.EnumerateFiles(csFolder, "*.jpg")
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
                for (int i = 0; i < cFiles.Count; i += nEach)
                {
                    List<string> cGroup = cFiles.Skip(i).Take(nEach).ToList();
                    string csPick;
                    if (SelOnVariation && !double.IsNaN(dLastMean))
                    {
                        double dRef = dLastMean;
                        csPick = cGroup.OrderByDescending(f => Math.Abs(fnMeanTemp(f) - dRef)).First();
                    }
                    else
                        csPick = cGroup[Math.Min(nPos, cGroup.Count - 1)];
                    if (SelOnVariation)
                        dLastMean = fnMeanTemp(csPick);
                    cSel.Add(csPick);
                }
            }
            return cSel;
        }

        /// <summary>
        /// Salva in OutputFolder (ricreata) le immagini scelte, colorate con la palette Iron o
        /// grigia, in JPEG e/o PNG. csMaker è il modello della camera, scritto nel file
        /// infra.txt dell'output con la quota di volo.
        /// </summary>
        public InfraStatus ProcessImage(string csMaker)
        {
            if (ListPath.Count == 0 || string.IsNullOrEmpty(OutputFolder) || (!Jpeg && !Png))
                return InfraStatus.kBadParam;
            try
            {
                Directory.CreateDirectory(OutputFolder);
                string csPalette = BUseIronPalette ? "Iron" : "Gray";
                Palette cPalette = PaletteManager.Palettes.Find(p => p.Name == csPalette);
                List<string> cImages = SelectImages(f =>
                {
                    using (var cImg = new ThermalImageFile(f))
                        return cImg.GetMeanTemperature();
                });
                foreach (string csImage in cImages)
                {
                    using (var cImg = new ThermalImageFile(csImage))
                    {
                        cImg.Palette = cPalette;
                        using (Bitmap cBmp = cImg.Image)
                        {
                            string csName = Path.Combine(OutputFolder, Path.GetFileNameWithoutExtension(csImage));
                            if (Jpeg) cBmp.Save(csName + ".jpg", ImageFormat.Jpeg);
                            if (Png) cBmp.Save(csName + ".png", ImageFormat.Png);
                        }
                    }
                }
                File.WriteAllLines(Path.Combine(OutputFolder, "infra.txt"), new[]
                {
                    "Maker=" + csMaker,
                    "Altitude=" + Altitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    "Images=" + cImages.Count
                });
                return InfraStatus.kOk;
            }
            catch (Exception)
            {
                return InfraStatus.kError;
            }
        }
    }

    static class ThermalImageFileExt
    {
        /// <summary>Temperatura media dell'immagine.</summary>
        public static double GetMeanTemperature(this ThermalImageFile cImg)
        {
            double dSum = 0;
            for (int y = 0; y < cImg.Height; y++)
                for (int x = 0; x < cImg.Width; x++)
                    dSum += cImg.GetValueAt(new Point(x, y)).Value;
            return cImg.Width * cImg.Height == 0 ? 0 : dSum / (cImg.Width * cImg.Height);
        }
    }
}
