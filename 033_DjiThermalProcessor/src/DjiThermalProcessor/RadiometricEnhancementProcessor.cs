using MaxRev.Gdal.Core;
using OSGeo.GDAL;
using System.Runtime.Versioning;

namespace DjiThermalProcessor
{
    /// <summary>
    /// Stateless helpers that read band 1 of a single raster and write a one-band GeoTIFF with the
    /// same georeference and projection.
    /// </summary>
    public class RadiometricEnhancementProcessor
    {
        /// <summary>
        /// Applica una curva gamma preservando al 100% il dato radiometrico grezzo.
        /// Legge il PrimaryBuffer, applica la trasformazione scientifica e lo scrive come banda Float32 valida.
        /// </summary>
        /// <param name="inputPath">Percorso del raster termico grezzo.</param>
        /// <param name="outputPath">Percorso del raster processato.</param>
        /// <param name="gamma">Valore gamma da applicare (es. 0.5 schiarisce i valori sotto la media, 2.0 li scurisce).</param>
        public static void ApplicaGammaSenzaPerdita(string inputPath, string outputPath, double gamma = 1.0)
        {
            // Abilita la configurazione nativa di GDAL su Windows
            GdalBase.ConfigureAll();

            float noData = -9999.0f;
            float[] rasterData;
            int width, height;
            // Six coefficients of the GDAL affine geotransform.
            double[] geoTransform = new double[6];
            string projection;

            // --- FASE 1: LEGGI IL RASTER GREZZO SENZA LIMITARLO A 256 COLORI ---
            using (Dataset inDataset = Gdal.Open(inputPath, Access.GA_ReadOnly))
            {
                if (inDataset == null || inDataset.RasterCount == 0)
                    throw new Exception("Raster non valido o privo di bande termiche.");

                width = inDataset.RasterXSize;
                height = inDataset.RasterYSize;
                rasterData = new float[width * height];

                // Leggi la banda 1 (il Float32 della temperatura)
                using (Band band = inDataset.GetRasterBand(1))
                {
                    band.ReadRaster(0, 0, width, height, rasterData, width, height, 0, 0);

                    // Ottieni il tag di NoData in modo sicuro
                    band.GetNoDataValue(out double nVal, out int hasNVal);
                    // Without a NoData tag, -9999 is assumed, matching the value ConvertToTiff
                    // writes.
                    noData = hasNVal != 0 ? (float)nVal : -9999.0f;
                }

                // Estrai il georiferimento e la proiezione per mantenere la compatibilità spaziale
                inDataset.GetGeoTransform(geoTransform);
                projection = inDataset.GetProjection();
            }

            // --- FASE 2: TROVA IL VALORI MINIMO E MASSIMO VALidi ---
            var validPixels = rasterData.Where(v => v != noData).ToArray();
            // An all-NoData image would make Min/Max throw, so it is rejected explicitly.
            if (validPixels.Length == 0)
                throw new Exception("L'immagine termica è vuota o completamente NoData.");

            float minTemp = validPixels.Min();
            float maxTemp = validPixels.Max();
            float range = maxTemp - minTemp;

            // --- FASE 3: APPLICA LA CURVA GAMMA PIXEL PER PIXEL ---
            float[] processedData = new float[width * height];

            // Il ciclo naturalmente rispetta l'ordine delle righe originarie del sensore.
            for (int i = 0; i < rasterData.Length; i++)
            {
                // Exact equality works because NoData pixels hold the sentinel written exactly.
                if (rasterData[i] == noData)
                {
                    processedData[i] = noData;
                    continue;
                }

                // A flat image would divide by zero, so values are copied unchanged.
                if (range == 0)
                {
                    processedData[i] = rasterData[i];
                    continue;
                }

                // Normalizza tra 0.0 e 1.0
                double normalized = (rasterData[i] - minTemp) / range;

                // Applica la correzione Gamma: normalized ^ (1 / gamma)
                double correctedNormalized = Math.Pow(normalized, 1.0 / gamma);

                // Riporta il valore nello stesso range di temperatura originale preservando la fisica dei gradi
                processedData[i] = (float)(correctedNormalized * range + minTemp);
            }

            // --- FASE 4: CREA IL NUOVO GEOTIFF 32-BIT ---
            using (Driver driver = Gdal.GetDriverByName("GTiff"))
            using (Dataset outDataset = driver.Create(outputPath, width, height, 1, DataType.GDT_Float32, null))
            {
                // Clona il georiferimento dell'immagine originale
                outDataset.SetGeoTransform(geoTransform);
                outDataset.SetProjection(projection);

                using (Band outBand = outDataset.GetRasterBand(1))
                {
                    outBand.WriteRaster(0, 0, width, height, processedData, width, height, 0, 0);
                    outBand.SetNoDataValue(noData);
                    outBand.FlushCache();
                }

                outDataset.FlushCache();
            }
        }
        /// <summary>
        /// Applica un linear stretch preservando al 100% il dato radiometrico grezzo.
        /// </summary>
        /// <param name="inputPath">Percorso del raster termico grezzo.</param>
        /// <param name="outputPath">Percorso del raster processato.</param>
        /// <param name="cutPercent">Percentuale di pixel da tagliare ai due estremi (es. 2.0 taglia il 2% sotto e il 2% sopra).</param>
        public static void ApplicaLinearStretchSenzaPerdita(string inputPath, string outputPath, double cutPercent = 2.0)
        {
            GdalBase.ConfigureAll();

            float noData = -9999.0f;
            float[] rasterData;
            int width, height;
            double[] geoTransform = new double[6];
            string projection;

            // --- FASE 1: LEGGI IL RASTER GREZZO ---
            using (Dataset inDataset = Gdal.Open(inputPath, Access.GA_ReadOnly))
            {
                if (inDataset == null || inDataset.RasterCount == 0)
                    throw new Exception("Raster non valido o privo di bande termiche.");

                width = inDataset.RasterXSize;
                height = inDataset.RasterYSize;
                rasterData = new float[width * height];

                using (Band band = inDataset.GetRasterBand(1))
                {
                    band.ReadRaster(0, 0, width, height, rasterData, width, height, 0, 0);

                    // Lettura sicura dell'header NoData
                    band.GetNoDataValue(out double nVal, out int hasNVal);
                    noData = hasNVal != 0 ? (float)nVal : -9999.0f;
                }

                inDataset.GetGeoTransform(geoTransform);
                projection = inDataset.GetProjection();
            }

            // --- FASE 2: CALCOLA I VALORI MIN / MAX E I PERCENTILI PER IL TAGLIO ---
            var validPixels = rasterData.Where(v => v != noData).ToArray();
            if (validPixels.Length == 0)
                throw new Exception("L'immagine termica è vuota o completamente NoData.");

            float minTemp = validPixels.Min();
            float maxTemp = validPixels.Max();
            float range = maxTemp - minTemp;

            // Ordina i valori per trovare le soglie percentili di contrasto
            Array.Sort(validPixels);
            // Example: 10,001 valid pixels with cut 2 gives lowIdx 200 and highIdx 9,800.
            int lowIdx = (int)Math.Round((validPixels.Length - 1) * (cutPercent / 100.0));
            int highIdx = (int)Math.Round((validPixels.Length - 1) * ((100.0 - cutPercent) / 100.0));

            // Difesa da array index out of bounds
            lowIdx = Math.Max(0, Math.Min(validPixels.Length - 1, lowIdx));
            highIdx = Math.Max(0, Math.Min(validPixels.Length - 1, highIdx));

            float lowCut = validPixels[lowIdx];
            float highCut = validPixels[highIdx];
            float cutRange = highCut - lowCut;

            // --- FASE 3: APPLICA LA TRASFORMAZIONE LINEARE SENSIBILE ALLE RIGHE ---
            float[] processedData = new float[width * height];

            // Il ciclo scorre sequenzialmente rispettando l'ordine acquisito dalla videocamera termica
            for (int i = 0; i < rasterData.Length; i++)
            {
                if (rasterData[i] == noData)
                {
                    processedData[i] = noData;
                    continue;
                }

                // A zero cut window would divide by zero, so those pixels are copied unchanged.
                if (cutRange <= 0 || range <= 0)
                {
                    processedData[i] = rasterData[i];
                    continue;
                }

                // Calcola la normalizzazione amplificando solo la finestra di interesse
                float normalized = (rasterData[i] - lowCut) / cutRange;
                normalized = Math.Max(0.0f, Math.Min(1.0f, normalized));

                // Riporta nel range temperature assoluto di base, preservando le sfumature più calde/fredde
                processedData[i] = normalized * range + minTemp;
            }

            // --- FASE 4: CREA IL GEOTIFF 32-BIT ---
            using (Driver driver = Gdal.GetDriverByName("GTiff"))
            using (Dataset outDataset = driver.Create(outputPath, width, height, 1, DataType.GDT_Float32, null))
            {
                outDataset.SetGeoTransform(geoTransform);
                outDataset.SetProjection(projection);

                using (Band outBand = outDataset.GetRasterBand(1))
                {
                    outBand.WriteRaster(0, 0, width, height, processedData, width, height, 0, 0);
                    outBand.SetNoDataValue(noData);
                    outBand.FlushCache();
                }

                outDataset.FlushCache();
            }
        }
        /// <summary>
        /// Genera un proxy visivo termico a 8 bit preservando l'orientamento e usando stretch percentile
        /// </summary>
        public static void CreaProxyVisivoTermico(string inputPath, string outputPath, double cutPercent = 2.0)
        {
            GdalBase.ConfigureAll();

            float noData = -9999.0f;
            float[] rasterData;
            int width, height;
            double[] geoTransform = new double[6];
            string projection;

            // --- FASE 1: LEGGI IL RASTER TERMICO GREZZO ---
            using (Dataset inDataset = Gdal.Open(inputPath, Access.GA_ReadOnly))
            {
                if (inDataset == null || inDataset.RasterCount == 0)
                    throw new Exception("Raster non valido o privo di bande.");

                width = inDataset.RasterXSize;
                height = inDataset.RasterYSize;
                rasterData = new float[width * height];

                using (Band band = inDataset.GetRasterBand(1))
                {
                    band.ReadRaster(0, 0, width, height, rasterData, width, height, 0, 0);
                    band.GetNoDataValue(out double nVal, out int hasNVal);
                    noData = hasNVal != 0 ? (float)nVal : -9999.0f;
                }

                inDataset.GetGeoTransform(geoTransform);
                projection = inDataset.GetProjection();
            }

            // --- FASE 2: CALCOLA I PERCENTILI PER IL TAGLIO ---
            var validPixels = rasterData.Where(v => v != noData).ToArray();
            if (validPixels.Length == 0)
                throw new Exception("L'immagine termica è vuota o completamente NoData.");

            Array.Sort(validPixels);
            // Same percentile indices as the linear stretch, clamped into the array.
            int lowIdx = Math.Max(0, Math.Min(validPixels.Length - 1, (int)Math.Round((validPixels.Length - 1) * (cutPercent / 100.0))));
            int highIdx = Math.Max(0, Math.Min(validPixels.Length - 1, (int)Math.Round((validPixels.Length - 1) * ((100.0 - cutPercent) / 100.0))));

            float lowCut = validPixels[lowIdx];
            float highCut = validPixels[highIdx];
            float cutRange = highCut - lowCut;

            // --- FASE 3: QUANTIZZA I DATI A 8-BIT (0-255) ---
            byte[] processedData = new byte[width * height];

            for (int i = 0; i < rasterData.Length; i++)
            {
                if (rasterData[i] == noData)
                {
                    // Valid pixels are mapped to 1-255, so 0 marks only NoData in the output.
                    processedData[i] = 0; // NoData rimane a 0
                    continue;
                }

                if (cutRange <= 0)
                {
                    // A zero cut window would divide by zero, so every valid pixel gets mid-gray.
                    processedData[i] = 128; // Grigio statico
                    continue;
                }

                // Normalizza il valore in scala 0.0 - 1.0 tagliando gli estremi
                float normalized = (rasterData[i] - lowCut) / cutRange;
                normalized = Math.Max(0.0f, Math.Min(1.0f, normalized));

                // Converte da float in byte reale 1-255
                processedData[i] = (byte)(1 + Math.Round(normalized * 254.0f));
            }

            // --- FASE 4: CREA IL GEOTIFF BASE 8-BIT ---
            using (Driver driver = Gdal.GetDriverByName("GTiff"))
            using (Dataset outDataset = driver.Create(outputPath, width, height, 1, DataType.GDT_Byte, null))
            {
                outDataset.SetGeoTransform(geoTransform);
                outDataset.SetProjection(projection);

                using (Band outBand = outDataset.GetRasterBand(1))
                {
                    outBand.WriteRaster(0, 0, width, height, processedData, width, height, 0, 0);
                    outBand.SetNoDataValue(0.0);
                    outBand.FlushCache();
                }

                outDataset.FlushCache();
            }
        }
    }
}
