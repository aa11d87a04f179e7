/*
 * Entry point that runs in one of two modes. With exactly three arguments and a --radio1, --radio2
 * or --radio3 flag, it treats the first two arguments as single raster file paths and runs one
 * enhancement from RadiometricEnhancementProcessor on them. Otherwise it batch-converts the
 * top-level .jpg/.jpeg files of a folder in parallel. For each file it reads the EXIF GPS position
 * and runs dji_irp.exe to get a float32 temperature matrix. It writes that matrix to a GeoTIFF and
 * copies the JPG metadata onto it with exiftool. Positions gathered by all workers go into a
 * shared ConcurrentBag, which is written to coord.csv only after every file has finished.
 */
using DjiThermalProcessor;
using MaxRev.Gdal.Core;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using OSGeo.GDAL;
using System.Diagnostics;
using System.Globalization;

internal class Program
{
    static async Task Main(string[] args)
    {
        // Inizializza il binding Native per Windows e le variabili GDAL
        GdalBase.ConfigureAll();

        // Inizializza i driver in modo robusto
        Gdal.AllRegister();
        if (args.Length < 2)
        {
            Console.WriteLine("Uso: DjiThermalProcessor <CartellaInput> <CartellaOutput>");
            return;
        }

        string inputFolder = args[0];
        string outputFolder = args[1];

        // The mode flags are only checked when there are exactly three arguments, and this happens
        // before the directory checks, so here both arguments are file paths and no folder is
        // created.
        if (args.Length == 3 && args[2].Equals("--radio3", StringComparison.OrdinalIgnoreCase))
        {
            // A cut of 2 percent with 1001 valid pixels gives lowIdx = round(1000 × 0.02) = 20 and
            // highIdx = round(1000 × 0.98) = 980 in the sorted values.
            double p = 2;
            RadiometricEnhancementProcessor.CreaProxyVisivoTermico(inputFolder, outputFolder, p);
            return;
        }
        if (args.Length == 3 && args[2].Equals("--radio2", StringComparison.OrdinalIgnoreCase))
        {
            double p = 2;
            RadiometricEnhancementProcessor.ApplicaLinearStretchSenzaPerdita(inputFolder, outputFolder, p);
            return;
        }
        if (args.Length == 3 && args[2].Equals("--radio1", StringComparison.OrdinalIgnoreCase))
        {
            // With gamma 1 the exponent 1/gamma is 1, so values return essentially unchanged; for
            // example 30 with min 20 and range 20 normalizes to 0.5 and maps back to 30.
            double gamma = 1;
            RadiometricEnhancementProcessor.ApplicaGammaSenzaPerdita(inputFolder, outputFolder, gamma);
            return;
        }

        if (!System.IO.Directory.Exists(inputFolder))
        {
            Console.WriteLine($"Errore: La cartella di input '{inputFolder}' non esiste.");
            return;
        }

        // CreateDirectory does nothing if the folder already exists.
        System.IO.Directory.CreateDirectory(outputFolder);

        // Leggi tutti i file JPG nella cartella di input
        var files = System.IO.Directory.GetFiles(inputFolder, "*.*", SearchOption.TopDirectoryOnly)
                             .Where(f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                                         f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
                             .ToArray();

        if (files.Length == 0)
        {
            Console.WriteLine("Nessun file JPG trovato nella cartella di input.");
            return;
        }

        Console.WriteLine($"Trovati {files.Length} file da processare. Inizio elaborazione...");

        // Lista concorrente per salvare le coordinate (path;lat;lon;alt)
        var coordinatesList = new System.Collections.Concurrent.ConcurrentBag<string>();

        // Each worker launches external processes, so parallelism is capped at the processor
        // count.
        var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };

        await Parallel.ForEachAsync(files, parallelOptions, async (file, token) =>
        {
            try
            {
                // The output name drops the extension, so a.jpg and a.JPEG in the same folder both
                // target a.tiff.
                string fileName = Path.GetFileNameWithoutExtension(file);
                string tiffFileName = fileName + ".tiff";
                string outputPath = Path.Combine(outputFolder, tiffFileName);

                // 1. Estrai i metadati GPS dal JPG originale
                var gpsData = ReadGpsLocation(file);

                // 2. Applica al TIFF i riferimenti termici specifici tramite SDK DJI
                await ConvertToTiff(file, outputPath);

                // 3. Registra le coordinate nella lista
                if (gpsData != null)
                {
                    // The invariant culture keeps a dot as the decimal separator, so commas only
                    // separate fields, as in name.tiff,45.1,9.2,120.5.
                    string coordLine = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                        tiffFileName, gpsData.Value.Latitude, gpsData.Value.Longitude, gpsData.Value.Altitude);
                    coordinatesList.Add(coordLine);
                }
                else
                {
                    Console.WriteLine($"[Avviso] GPS mancante nel file: {Path.GetFileName(file)}");
                }

                Console.WriteLine($"Processato: {tiffFileName}");
            }
            catch (Exception ex)
            {
                // Errors are caught per file, so the other files continue, and a failed conversion
                // adds no coordinate line because Add comes after ConvertToTiff.
                Console.WriteLine($"[Errore] Fallita elaborazione di {Path.GetFileName(file)}: {ex.Message}");
            }
        });

        // Salva tutte le coordinate accumulate in un unico file CSV
        string coordsFilePath = Path.Combine(outputFolder, "coord.csv");
        // Lines come out in bag order, not input order; if no file had GPS, the CSV is written
        // empty.
        await File.WriteAllLinesAsync(coordsFilePath, coordinatesList);

        Console.WriteLine($"\nElaborazione completata. File coordinate salvato in: {coordsFilePath}");
    }

    /// <summary>
    /// Estrae Latitudine, Longitudine e Altitudine dai metadati EXIF del JPG.
    /// </summary>
    internal static (double Latitude, double Longitude, double Altitude)? ReadGpsLocation(string filePath)
    {
        try
        {
            // Returns null when there is no GPS directory or no location, or when reading throws;
            // altitude stays 0 if its tag is absent.
            var directories = ImageMetadataReader.ReadMetadata(filePath);
            var gpsDir = directories.OfType<GpsDirectory>().FirstOrDefault();

            if (gpsDir == null) return null;

            var location = gpsDir.GetGeoLocation();
            if (location == null) return null;

            double lat = location.Latitude;
            double lon = location.Longitude;
            double alt = 0;

            // GPS_ALTITUDE tag ID is 6
            if (gpsDir.TryGetRational(GpsDirectory.TagAltitude, out MetadataExtractor.Rational altRat))
            {
                alt = altRat.ToDouble();
                // GPS_ALTITUDE_REF tag ID is 5. Se vale 1, allora è sotto il livello del mare (negativo)
                if (gpsDir.TryGetByte(GpsDirectory.TagAltitudeRef, out byte altRef) && altRef == 1)
                {
                    // A reference byte of 1 marks altitude below sea level, so 12.5 becomes -12.5.
                    alt *= -1;
                }
            }

            return (lat, lon, alt);
        }
        catch { return null; }
    }

    /// <summary>
    /// Invoca dji_irp.exe per estrarre la matrice termica in memoria, 
    /// e la salva come singola banda Float32 GeoTIFF.
    /// </summary>
    internal static async Task ConvertToTiff(string sourceJpg, string destTiff)
    {
        // dji_irp.exe and exiftool.exe are looked up next to the running executable, not on PATH.
        string djiIrpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dji_irp.exe");
        // The temporary raw matrix sits beside the output TIFF with a .raw extension.
        string tempRawPath = Path.ChangeExtension(destTiff, ".raw");

        // 1. Avvia l'utility DJI per estrarre la matrice termica in modalità measure
        var startInfo = new ProcessStartInfo
        {
            FileName = djiIrpPath,
            ArgumentList = { "-s", sourceJpg, "-a", "measure", "-o", tempRawPath, "--measurefmt", "float32" },
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardError = true
        };

        using (var process = Process.Start(startInfo))
        {
            await process.WaitForExitAsync();
            // A nonzero exit turns the tool's stderr text into an exception, which the per-file
            // catch in Main prints.
            if (process.ExitCode != 0)
            {
                string error = await process.StandardError.ReadToEndAsync();
                throw new Exception($"Errore SDK DJI dji_irp.exe: {error}");
            }
        }

        // 2. Leggi la matrice termica binaria in memoria
        try
        {
            // This try begins only after dji_irp succeeds, so the finally block covers failures
            // from reading the raw file onward.
            byte[] rawBytes = await File.ReadAllBytesAsync(tempRawPath);

            // Ogni float è a 4 byte (float32)
            int pixelCount = rawBytes.Length / 4;
            float[] floatData = new float[pixelCount];
            Buffer.BlockCopy(rawBytes, 0, floatData, 0, rawBytes.Length);

            // Identifica la risoluzione (640x512 per modelli standard)
            int width = 640;
            int height = 512;

            // Size is inferred from the pixel count: 1280 × 1024 = 1,310,720 floats (5,242,880
            // bytes) selects that size, and any other count falls back to 640 × 512.
            if (pixelCount == 1280 * 1024) { width = 1280; height = 1024; }

            // 3. Crea il dataset GDAL formattato a 32-bit Float
            using (var driver = Gdal.GetDriverByName("GTiff"))
            using (var outDataset = driver.Create(destTiff, width, height, 1, DataType.GDT_Float32, null))
            {
                // La matrice DJI_THERMAL_BAND_T rappresenta al 100% la matrice DN/Temperature.
                using (var thermalBand = outDataset.GetRasterBand(1))
                {
                    thermalBand.WriteRaster(0, 0, width, height, floatData, width, height, 0, 0);
                    // -9999 matches the NoData fallback that the enhancement methods read back
                    // from band 1.
                    thermalBand.SetNoDataValue(-9999.0d);
                    outDataset.FlushCache();
                    // The dataset is flushed and closed here, before exiftool rewrites the file,
                    // so the raster data is on disk when exiftool opens it.
                    outDataset.Dispose();

                    // 4. Cloniamo i metadati EXIF/XMP originali di DJI direttamente sul file .tiff
                    // usando exiftool.exe, garantendo che Agisoft veda il Model="H20T_Thermal"
                    string exifToolPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "exiftool.exe");
                    if (File.Exists(exifToolPath))
                    {
                        // Copies every tag from the source JPG, clears the XMP-tiff group, sets
                        // Model to H20T_Thermal and rewrites the TIFF in place without keeping a
                        // backup.
                        var metaStartInfo = new ProcessStartInfo
                        {
                            FileName = exifToolPath,
                            ArgumentList = { "-TagsFromFile", sourceJpg, "-all:all", "-XMP-tiff:all=", "-Model=H20T_Thermal", "-overwrite_original", destTiff },
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardError = true
                        };
                        // Perl library variables are removed from the child process environment so
                        // exiftool does not inherit module paths from this process.
                        metaStartInfo.Environment.Remove("PERL5LIB");
                        metaStartInfo.Environment.Remove("PERLLIB");
                        metaStartInfo.Environment.Remove("PERL_5LIB");

                        using (var process = Process.Start(metaStartInfo))
                        {
                            await process.WaitForExitAsync();

                            // An exiftool failure is only logged, so the TIFF is kept and the file
                            // still counts as processed.
                            if (process.ExitCode != 0)
                            {
                                string errOut = await process.StandardError.ReadToEndAsync();
                                Console.WriteLine($"[Avviso] ExifTool Errore: {errOut}");
                            }
                        }
                    }
                    else
                    {
                        // Without exiftool the TIFF keeps only what GDAL wrote, with no copied
                        // EXIF/XMP metadata.
                        Console.WriteLine("[Errore] Impossibile trovare exiftool.exe!");
                    }
                }
            }
        }
        finally
        {
            // The raw file is deleted even when writing the GeoTIFF throws.
            if (File.Exists(tempRawPath)) File.Delete(tempRawPath);
        }
    }
}
